namespace GUILibraryInterfaces.Common
{
    /// <summary>
    /// How the service of an ActionProperty is run.
    /// </summary>
    public enum ActionType
    {
        Synchronous,
        Asynchronous,
        SyncProcessing,
        AsyncProcessing,
        Client,
        Custom,
        DoNothing,
        async_with_async_callback
    }
}
