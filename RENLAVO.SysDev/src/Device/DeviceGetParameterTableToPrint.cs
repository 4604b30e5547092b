using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.Device
{
    /// <summary>
    /// "DeviceGetParameterTableToPrint" of a device: the parameters table as the base class builds it.
    /// </summary>
    [DefaultService(true)]
    public class DeviceGetParameterTableToPrint : GetParameterTableToPrint
    {
        public DeviceGetParameterTableToPrint(DeviceBrick serviceOwner)
            : base(serviceOwner)
        {
        }
    }
}
