namespace RENLAVO.SysDev.Architecture
{
    /// <summary>
    /// The phase a device's "GetFunctionsIdToHideOrShow" service is asked about.
    /// </summary>
    public enum FdtDtmContextPhase
    {
        TopologyCreated,
        SwitchToConnectedMode,
        SwitchToDisconnectedMode,
        WorkingContext,
        OnLineContext,
        ControlPanelContext,
        // The phases TeSysUDeviceServices's TeSysU service lists its functions for.
        OFFLINE,
        ONLINE,
        OFFLINEONDEMAND
    }
}
