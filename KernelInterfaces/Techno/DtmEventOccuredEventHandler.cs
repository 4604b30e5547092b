namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Events sent from the business side to the screens.
    /// </summary>
    public delegate void DtmEventOccuredEventHandler(UiEventMessage[] eventMessages);
}
