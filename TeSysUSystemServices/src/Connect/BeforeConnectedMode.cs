/*
 * Prepares a device tree for connection by first setting the owner's applicative connection status
 * to CONNECTING_STATE. It then reads the IsPS3Fdt flag from a parameters manager brick found
 * through the kernel. When that flag is false, the root device and, recursively, every sub-device
 * run their UploadDevice service; when it is true, no upload happens.
 */
using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;

namespace TeSysUSystemServices.Connect
{
    class BeforeConnectedMode : SynchronousService
    {
        #region ServiceID
        private const string SERVICE_ID = "BeforeConnectedMode";
        #endregion

        #region Paths

        private const string CONNECTION_STATUS_ATTRIBUT_PATH =
            "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        private const string ISPS3FDT_ATTRIBUTE_PATH =
          "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt";

        private const string BRICK_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        #endregion

        #region Constantes

        const uint CONNECTING_STATE = 2;

        #endregion

        private readonly IDeviceBrick systemDevice;

        #region Constructors
        public BeforeConnectedMode(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            systemDevice = serviceOwner;
        }
        #endregion

        #region SynchronousService
        protected override object[] DoExecute(params object[] arguments)
        {
            IAttribute connectionStatus = systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH);
            // The status changes before any upload starts, and this service never sets it to any
            // other value afterwards.
            connectionStatus.ChangeFrom(this, CONNECTING_STATE);

            ParametersManagerBrick manager = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(BRICK_PATH);
            // The flag is read through the brick at BRICK_PATH, not through the owner's extra-data
            // manager that held the status above.
            bool newDevice = manager.parameterManagerPort.GetAttribute(ISPS3FDT_ATTRIBUTE_PATH).AsBoolean();
            if(newDevice == false)
                this.LaunchUpload(systemDevice);

            // The value LaunchUpload returns does not affect this result.
            return new object[] { true };
        }

        ///<summary>
        ///This function is used to upload the device and all its subdevices recursively
        ///</summary>
        private bool LaunchUpload(IDeviceBrick device)
        {
            // Uploading the device system parameters
            object[] resultArray = new object[] { true };
            // A device without an UploadDevice service keeps the default {true}, so it counts as a
            // successful upload.
            if (device.SynchronousServiceExists("UploadDevice"))
            {
                resultArray = device.ExecuteSynchronousDeviceService("UploadDevice", new object[0]);
            }
            bool result = (bool)resultArray[0];
            foreach (IDeviceBrick sub in device.SubDevices.Values)
            {
                // &= evaluates the recursive call every time, so every sub-device is uploaded even
                // after one fails; for example, root true and one sub false gives false.
                result &= LaunchUpload(sub);
            }
            return result;
        }
        #endregion
    }
}
