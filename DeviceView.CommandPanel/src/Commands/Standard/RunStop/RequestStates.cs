namespace DeviceView.CommandPanel.Commands.Standard.RunStop
{
    /// <summary>
    /// The request states of a run/stop command, as its request data component holds them.
    /// </summary>
    public enum RequestStates
    {
        Error = -1,
        None = 0,
        Pending = 1,
        Acknowledged = 2
    }
}
