using ArchitectureLayer.Architecture;
using GUIManager.Architecture;

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>
    /// The port through which the devices of the topology join the system device.
    /// </summary>
    public interface ISystemDevicePort : IFunctionalPort
    {
        OwnerUI OwnerUI { get; }
        void RegisterDevice(IDeviceBrick newDevice);
        void UnregisterDevice(IDeviceBrick deviceToUnregister);
        void RegisterAdditionalModule(IAdditionalModule newModule);
        void UnregisterAdditionalModule(IAdditionalModule moduleToUnregister);
    }

    /// <summary>
    /// The system device's "SystemDevicePort": it hands each call on to the system device.
    /// </summary>
    public class SystemDevicePort : FunctionalPort, ISystemDevicePort
    {
        private readonly SystemDeviceBrick systemDevice;

        public SystemDevicePort(SystemDeviceBrick owner) : base(owner)
        {
            systemDevice = owner;
        }

        public OwnerUI OwnerUI { get { return systemDevice.OwnerUI; } }

        public void RegisterDevice(IDeviceBrick newDevice) { systemDevice.RegisterDevice(newDevice); }

        public void UnregisterDevice(IDeviceBrick deviceToUnregister) { systemDevice.UnregisterDevice(deviceToUnregister); }

        public void RegisterAdditionalModule(IAdditionalModule newModule) { systemDevice.RegisterAdditionalModule(newModule); }

        public void UnregisterAdditionalModule(IAdditionalModule moduleToUnregister) { systemDevice.UnregisterAdditionalModule(moduleToUnregister); }

        protected override void DoRelease()
        {
        }
    }
}
