using ArchitectureLayer.Services;
using ParametersManager.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysUSystemServices.Common
{
    /// <summary>
    /// The parameters manager services of the TeSysU system device. It keeps the system device it is made for, which
    /// the sub-devices' services read (the upload reads the editing mode from its extra data).
    /// </summary>
    public class TeSysUParametersManagerServices : ParametersManagerServices
    {
        public static SystemDeviceBrick s_deviceBrick;

        public TeSysUParametersManagerServices(IServiceOwner serviceOwner)
            : base(serviceOwner)
        {
            s_deviceBrick = (SystemDeviceBrick)serviceOwner;
        }
    }
}
