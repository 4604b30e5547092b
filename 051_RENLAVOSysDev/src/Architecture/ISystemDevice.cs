namespace RENLAVO.SysDev.Architecture
{
    /// <summary>
    /// The system device, which SystemDeviceBrick implements and its device bricks and screens
    /// hold. Its members are those that their callers use.
    /// </summary>
    public interface ISystemDevice
    {
    }
}
