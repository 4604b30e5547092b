using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace SystemDevice.Tests
{
    /// <summary>
    /// A device service for the Modbus serial line, named in the test context's DeviceServices: it
    /// answers the protocol the device works with, so a test sees on which device and protocol it runs.
    /// </summary>
    public class ReadDeviceName : SynchronousService
    {
        private readonly IDeviceBrick device;

        public ReadDeviceName(DeviceBrick owner) : base("ReadDeviceName", owner)
        {
            device = owner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            return new object[] { device.DeviceId + "@" + device.ProtocolsManager.GetWorkingPhysicalProtocol() };
        }
    }
}
