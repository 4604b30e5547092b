namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Events sent from the business side to the screens, and whether to send them asynchronously.
    /// </summary>
    public delegate void DtmEventOccuredSynchroEventHandler(UiEventMessage[] eventMessages, bool asynchronousCall);
}
