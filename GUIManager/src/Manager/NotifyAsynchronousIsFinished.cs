namespace GUIManager.Manager
{
    /// <summary>
    /// Called when the asynchronous service of an action has finished, with its result.
    /// </summary>
    public delegate void NotifyAsynchronousIsFinished(AsynchronousActionOwner aSyncOwner, object[] asyncResult);
}
