using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RENLAVO.SysDev.Architecture;
using KernelInterfaces.Architecture;
using TeSysTUtilities;


namespace TeSysTSystemServices.Connect
{
    /// <summary>
    ///  Service to can manage state machine before connected at the product
    /// </summary>
    internal class BeforeConnectedMode : ArchitectureLayer.Services.SynchronousService
    {
        #region constants

        /// <summary>
        /// Service Id
        /// </summary>
        private const string SERVICE_ID = "BeforeConnectedMode";

        /// systemDevice
        private readonly IDeviceBrick systemDevice;
        private RENLAVO.SysDev.Architecture.SystemDeviceBrick systemdevice;

        /// <summary>
        /// Path to find Attribut Connection Status
        /// "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        /// </summary>
        private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        /// <summary>
        /// Path to find attribut IsPS3Fdt
        /// "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt"
        /// </summary>
        private const string ISPS3FDT_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt";

        /// <summary>
        /// BRICK_PATH constant.<br/>
        /// "TeSysT#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel"
        /// </summary>
        private const string BRICK_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        /// <summary>
        /// The Connecting index of ConnexionStatus attribute.
        /// </summary>
        private const uint CONNECTING_STATE = 2;

        #endregion constants

        #region Constructors
        /// <summary>Initializes a new instance of the <see cref="BeforeConnectedMode" /> class.</summary>
        /// <param name="serviceOwner">The service owner.</param>
        public BeforeConnectedMode(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
          this.systemDevice = serviceOwner;
          systemdevice = (RENLAVO.SysDev.Architecture.SystemDeviceBrick)systemDevice;
        } // BeforeConnectedMode
        #endregion Constructors

        #region service methods

        /// <summary>
        /// Executes the service.
        /// </summary>
        /// <param name="arguments">Arguments list.</param>
        /// <returns>
        /// List of execution result values.
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {
          // The connection status moves to the connecting index first, so anything watching that
          // attribute sees the connecting state before any upload starts.
          this.systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).ChangeFrom(this, CONNECTING_STATE);

          // The IsPS3Fdt flag is read from the system parameter model, not from this device's own
          // extra data; it alone decides whether the device data is uploaded on connect.
          bool isPS3Fdt = this.systemDevice.Kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(BRICK_PATH).parameterManagerPort.GetAttribute(ISPS3FDT_ATTRIBUTE_PATH).AsBoolean();

          // When IsPS3Fdt is true, no upload is launched and the service still reports true.
          if (!isPS3Fdt)
          {
            LaunchUpload(this.systemDevice);
          }

            // The result is always true, whatever the upload returned; the upload result is not
            // passed back to the caller.
            return new object[] { true };
        }

        #endregion service methods
        /// <summary>
        /// Launchs the upload.
        /// </summary>
        /// <param name="device">The device.</param>
        private bool LaunchUpload(
            IDeviceBrick device)
        {
            // A device without an UploadDevice service counts as a success, so only devices that
            // offer the service can turn the result false.
            object[] results = new object[1] { true };

            // The existence check comes first, so a device that has no upload service is never
            // asked to run one.
            if (device.SynchronousServiceExists("UploadDevice"))
            {
              results = device.ExecuteSynchronousDeviceService("UploadDevice");
            }

            // The first result value is cast to bool, so an upload service must return a bool in
            // its first slot.
            bool allsucess = (bool)results[0];
            foreach (IDeviceBrick child in device.SubDevices.Values)
            {
              // Recurses through the whole sub-device tree. Because of &=, one failing child makes
              // the total false, and the remaining children are still uploaded rather than
              // skipped.
              allsucess &= LaunchUpload(child);
            }

            return allsucess;
        }  
    } // BeforeConnectedMode
} // TeSysTSystemServices.Connect
