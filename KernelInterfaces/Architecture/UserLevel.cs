namespace KernelInterfaces.Architecture
{
    /// <summary>
    /// Level of the user working with the device.
    /// </summary>
    public enum UserLevel
    {
        Observer,
        Operator,
        Maintenance,
        PlanningEngineer,
        ML9
    }
}
