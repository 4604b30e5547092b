/*
 * Builds a fixed export description. It creates one device structure with constant device id, slot
 * and compatibility data, holding one loader configuration named by a constant slot id. The
 * arguments do not change the result.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;

namespace TeSysTSystemServices.Loader
{
    public class GetDataToExport : SynchronousService
    {
        private const string _ConfigSlotID = "0";
        private const string _IOCDeviceID = "30801";
        private const string _IOCDeviceSlot = "0";
        private readonly SystemDeviceBrick systemDevice;

        public GetDataToExport(IArchitectureElement serviceOwner)
            : base("GetDataToExport", serviceOwner)
        {
            systemDevice = (SystemDeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // The loop exits on its first pass without using the device. The sub-devices therefore
            // have no effect on the returned structure.
            foreach(IDeviceBrick currDevice in systemDevice.SubDevices.Values)
            {
                break;
            }

            DeviceStructure deviceStructure = new DeviceStructure();
            LoaderConfigWrapper configuration = new LoaderConfigWrapper();
            configuration.ConfigName = _ConfigSlotID;
            deviceStructure.DeviceID = _IOCDeviceID;
            deviceStructure.Slot = _IOCDeviceSlot;
            deviceStructure.CompatibilityData = "00006941000000ff00ff00000000";
            deviceStructure.Configuration.Add(configuration);
            // The caller receives a one-element array whose only item is the structure.
            return new object[] { deviceStructure };
        }
    }
}
