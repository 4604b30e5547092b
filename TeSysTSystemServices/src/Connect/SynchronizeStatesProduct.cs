using System;
using System.Collections.Generic;
using TeSysTUtilities;
using RENLAVO.SysDev.Architecture;

namespace TeSysTSystemServices.Connect
{
    /// <summary>
    /// Service SynchronizeStatesProduct
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
    public class SynchronizeStatesProduct : ArchitectureLayer.Services.AsynchronousServiceLoop
    {
        #region Constants

        /// <summary>
        /// SERVICE_ID constant.
        /// </summary>
        private const string SERVICE_ID = "StatesSynchro";

        /// <summary>
        /// SUB_SERVICE_ID constant.<br/>
        /// "StatesSynchro".
        /// </summary>
        private const string SUB_SERVICE_ID = "StatesSynchro";
        #endregion Constants

        #region Attributes

        /// <summary>
        /// systemDevice
        /// </summary>
        private IDeviceBrick systemDevice;

        /// <summary>
        /// Current Device.
        /// </summary>
        private IDeviceBrick currentDevice;
        #endregion Attributes

        /// <summary>
        /// The disconnecting index of ConnexionStatus attribute.
        /// </summary>
        private const uint DISCONNECTING_STATE = 3;

        /// <summary>
        /// Path to find Attribut Connection Status
        /// "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        /// </summary>
        private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizeStatesProduct"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public SynchronizeStatesProduct(IDeviceBrick serviceOwner)
            : base(SUB_SERVICE_ID, serviceOwner)
        {
            // The service id and the sub-service id are both "StatesSynchro", so the same id names
            // the system service and the per-device one.
            this.systemDevice = serviceOwner;
        } // SynchronizeStatesProduct
        #endregion constructors

        #region service methods

        /// <summary>Start to Synchronize States</summary>
        /// <param name="arguments">Arguments.</param>
        /// <returns>[true] for init true.</returns>
        public override bool BeforeRun(
            params object[] arguments)
        {
            bool result = false;

            if ((this.systemDevice != null) && (this.systemDevice.SubDevices != null))
            {
                foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
                {
                    this.currentDevice = subDevice;

                    if (this.currentDevice.SynchronousServiceExists(SUB_SERVICE_ID))
                    {
                        // BeforeRun's arguments are passed on to each sub-device's initialisation;
                        // only the last sub-device that has the service decides the result.
                        result = this.currentDevice.InitSynchronousDeviceService(SUB_SERVICE_ID, arguments);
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
            // The states service is ended on every sub-device before the status may change to
            // disconnecting.
            foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
            {
                this.currentDevice = subDevice;

                this.currentDevice.EndSynchronousDeviceService(SUB_SERVICE_ID);
            }

            ParametersManager.Valorizations.Attributes.IAttribute connected = this.systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH);

            // As in parameter synchronisation, an interrupted run does not move the status to
            // disconnecting.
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
            // Wait for the custom logic transaction to avoid a dead lock
            ThreadingUtilities.GetInstance().CustomLogicTransactionEvent.WaitOne();

            foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
            {
                this.currentDevice = subDevice;

                object[] results = this.currentDevice.ExecuteSynchronousDeviceService(SUB_SERVICE_ID);
                // Only an explicit single false stops the loop (a refused step's answer does not);
                // other sub-devices are still processed during this step.
                if ((results != null) && (results.Length == 1) && false.Equals(results[0]))
                {
                    this.Stop();
                }
            }
        }
        #endregion service methods
    } // SynchronizeStatesProduct
}// TeSysTSystemServices.Connect
