using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RENLAVO.SysDev.Architecture;
using KernelInterfaces.Architecture;

namespace TeSysTSystemServices.Connect
{
    /// <summary>
    /// Service to Synchronize all parameters
    /// </summary>
    public class SynchronizeParametersProduct : ArchitectureLayer.Services.AsynchronousServiceLoop
    {
        #region constants

       /// <summary>
        /// PARAMETERS_SYNCHRO_SERVICE_ID constant.<br/>
        /// "ParametersSynchro".
        /// </summary>
        private const string PARAMETERS_SYNCHRO_SERVICE_ID = "ParametersSynchro";

        /// systemDevice
        private readonly IDeviceBrick systemDevice;

        /// <summary>
        /// Current Device.
        /// </summary>
        private IDeviceBrick currentDevice;

        /// <summary>
        /// SUB_SYNCHRO_SERVICE constant.<br/>
        /// "ParametersSynchro".
        /// </summary>
        private const string SUB_SYNCHRO_SERVICE = "ParametersSynchro";
        /// <summary>
        /// The messages executor.
        /// </summary>
        private IMessageExecutor messagesExecutor;


        /// <summary>
        /// The disconnecting index of ConnexionStatus attribute.
        /// </summary>
        private const uint DISCONNECTING_STATE = 3;

        /// <summary>
        /// Path to find Attribut Connection Status
        /// "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        /// </summary>
        private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        #endregion constants
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizeParametersProduct"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public SynchronizeParametersProduct(IDeviceBrick serviceOwner)
            : base(PARAMETERS_SYNCHRO_SERVICE_ID, serviceOwner)
        {
            this.systemDevice = serviceOwner;
        } // SynchronizeParametersProduct
        #endregion constructors

        #region service methods

        /// <summary>Start to synchronize parameters</summary>
        /// <param name="arguments">Arguments.</param>
        /// <returns>[true] for init true.</returns>
        public override bool BeforeRun(
            params object[] arguments)
        {
            bool result = false;
            // The message executor is captured when each run starts.
            this.messagesExecutor = this.kernel.MessageExecutor;

            if ((this.systemDevice != null) && (this.systemDevice.SubDevices != null))
            {
                foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
                {
                    this.currentDevice = subDevice;

                    if (this.currentDevice.SynchronousServiceExists(SUB_SYNCHRO_SERVICE))
                    {
                        // Only the last sub-device that has the service decides the result; it
                        // stays false when no sub-device offers ParametersSynchro.
                        result = this.currentDevice.InitSynchronousDeviceService(SUB_SYNCHRO_SERVICE);
                    }
                }
            }
            return result;
        } // BeforeRun

        /// <summary>
        /// Executes the service.
        /// </summary>
        /// <param name="interupted">Is interupted.</param>
        /// <param name="arguments">Arguments list.</param>
        /// <returns>
        /// List of execution result values.
        /// </returns>
        public override object[] AfterRun(
            bool interupted,
            params object[] arguments)
        {
            // The synchronisation service is ended on every sub-device before the connection
            // status changes.
            foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
            {
                this.currentDevice = subDevice;
                this.currentDevice.EndSynchronousDeviceService(SUB_SYNCHRO_SERVICE);
            }

            ParametersManager.Valorizations.Attributes.IAttribute connected = this.systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH);

            // Only a loop that ended by itself sets the status to disconnecting; an interrupted
            // run leaves the status unchanged.
            if (!interupted)
            {
                connected.ChangeFrom(this, DISCONNECTING_STATE);
            }

            return new object[0];
        } // AfterRun

        /// <summary>
        /// Executes the service.
        /// </summary>
        protected override void DoOneStep()
        {
            // Each step runs one synchronisation pass on every sub-device in turn.
            foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
            {
                this.currentDevice = subDevice;

                object[] results = this.currentDevice.ExecuteSynchronousDeviceService(SUB_SYNCHRO_SERVICE);
                // Stops only on an explicit single false; a null result keeps the loop alive. The
                // cast throws if the first value is not a bool.
                if ((results != null) && (results.Length == 1) && ((bool)results[0] == false))
                {
                    // Stop does not break out of the foreach, so the other sub-devices still run
                    // during this step.
                    this.Stop();
                }
            }
        }       
        #endregion service methods
    }// SynchronizeParametersProduct
}// TeSysTSystemServices.Connect
