namespace DeviceView.ControlPanel.Common
{
    /// <summary>
    /// Raised by the polling service when a monitored state attribute takes a new value.
    /// </summary>
    public delegate void IStateValueChangedHandler(object sender, MonitoredState state);

    /// <summary>
    /// Raised by the polling service when a monitored command attribute asks for its command.
    /// </summary>
    public delegate void ICommandValueChangedHandler(object sender, MonitoredCommand command);

    /// <summary>
    /// Tells a zone that one of its states has a new value.
    /// </summary>
    public delegate void ZoneStateValueChangedHandler(object sender);

    /// <summary>
    /// Tells a zone that its command's service ran, with the service's result.
    /// </summary>
    public delegate void ZoneCommandValueChangedHandler(object sender, object[] serviceResult);
}
