namespace CommandFunctions
{
    /// <summary>
    /// Commands that are sent to device
    /// </summary>
	public enum DeviceCommand
	{
        /// <summary>
        /// Values are written as-is to the command register: single bits 10, 12, 13 and 14 (1024,
        /// 4096, 8192, 16384).
        /// </summary>
        RemoteLocal = 1024,
		RunForward = 4096,
		RunReverse = 8192,
        Stop = 16384
    }
    /// <summary>
    /// To specify the device state
    /// </summary>
    public enum ConfigState
    {
        Enter,
        Exit
    }
}
