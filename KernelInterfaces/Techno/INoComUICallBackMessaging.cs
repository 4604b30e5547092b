namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Receives the business side's events in the same process.
    /// </summary>
    public interface INoComUICallBackMessaging
    {
        string Id { get; }

        void DtmNoComEventOccured(UiEventMessage[] eventMessages);
    }
}
