/*
 * Hands out the business UI messaging object from the owning system device's GUI manager. It runs
 * as an input service whose decode and encode steps pass values through unchanged.
 */
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    [DefaultService(true)]
    class GetUIMessengerService : InputService
    {
        private SystemDeviceBrick systemDevice;

        // CONSTRUCTORS
        public GetUIMessengerService(DeviceBrick serviceOwner) : base("GetUIMessenger", serviceOwner) {
            systemDevice = (SystemDeviceBrick)serviceOwner;
        }

        // METHODS

        protected override object[] DecodeParameters(object[] parameters) {
            return parameters;
        }

        protected override object[] ExecuteService(object[] parameters) {
            ArchitectureLayer.Services.IServicesManager serviceManager = kernel.ServicesManager;
            object[] result;
            // Returns {true, messaging} when the GUI manager exists and provides a messaging
            // object, and just {false} otherwise; GetBusinessUiMessaging is called once for the
            // test and once for the result.
            if (systemDevice.guiManager != null
                && systemDevice.guiManager.GetBusinessUiMessaging() != null) {
                result = new object[] { true, systemDevice.guiManager.GetBusinessUiMessaging() };
            } else {
                result = new object[] { false };
            }
            return result;
        }

        protected override object[] EncodeResult(object[] parameters) {
            return parameters;
        }
    }
}
