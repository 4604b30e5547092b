namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Receives the business side's events in the same process.
    /// </summary>
    public interface INoComUICallBackMessaging
    {
        void DtmNoComEventOccured(UiEventMessage[] eventMessages);
    }
}
