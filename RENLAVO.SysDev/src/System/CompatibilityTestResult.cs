namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// The answer of a device's "CheckCompatibilityData" service on imported data.
    /// </summary>
    public enum CompatibilityTestResult
    {
        OK = 0,
        Pass = OK,
        Rejected = 1
    }
}
