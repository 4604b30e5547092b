namespace Operate.Model
{
    /// <summary>
    /// State of the operate tab's monitoring; the TeSysU model names its states NOT_STARTED and PAUSED, the TeSysT
    /// one SERVICE_NOT_RUNNING and SERVICE_PAUSED, for the same states.
    /// </summary>
    public enum MonitoringServiceState
    {
        NOT_STARTED,
        RUNNING,
        PAUSED,
        SERVICE_NOT_RUNNING = NOT_STARTED,
        SERVICE_PAUSED = PAUSED,
    }
}
