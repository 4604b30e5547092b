using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RENLAVO.SysDev.Architecture;
using KernelInterfaces.Architecture;
using TeSysTUtilities;

namespace TeSysTSystemServices.Connect
{
    /// <summary>
    /// Service to Monitoring on parameter
    /// </summary>
    internal class MonitoreParametersProduct : ArchitectureLayer.Services.AsynchronousServiceLoop
    {
        #region constants

       /// <summary>
        /// MONITORING_SYNCHRO_SERVICE_ID constant.<br/>
        /// "Monitoring".
        /// </summary>
        private const string MONITORING_SYNCHRO_SERVICE_ID = "Monitoring";

        /// <summary>
        /// SUB_SERVICE_ID constant.<br/>
        /// "Monitoring".
        /// </summary>
        private const string SUB_SERVICE_ID = "Monitoring";


        /// <summary>
        /// systemDevice
        /// </summary>
        private readonly IDeviceBrick systemDevice;

        /// <summary>
        /// Current Device.
        /// </summary>
        private IDeviceBrick currentDevice;

        /// <summary>
        /// The Connected index of ConnexionStatus attribute.
        /// </summary>
        private const uint CONNECTED_STATE = 1;

        /// <summary>
        /// Path to find Attribut Connection Status
        /// "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        /// </summary>
        private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        #endregion constants
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitoreParametersProduct"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public MonitoreParametersProduct(IDeviceBrick serviceOwner)
            : base(SUB_SERVICE_ID, serviceOwner)
        {
            this.systemDevice = serviceOwner;
        } // MonitoreParametersProduct
        #endregion constructors

        #region service methods

        /// <summary>Start to monitorate parameters</summary>
        /// <param name="arguments">Arguments.</param>
        /// <returns>[true] for init true.</returns>
        public override bool BeforeRun(
            params object[] arguments)
        {
            // The status becomes connected before any sub-device monitoring is initialised, so the
            // connected state is visible as soon as the loop starts.
            this.systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).ChangeFrom(this, CONNECTED_STATE);


            // With no sub-devices, nothing is initialised and BeforeRun still returns true, so the
            // loop starts anyway.
            if ((this.systemDevice!=null)&&(this.systemDevice.SubDevices!=null))
            {
                foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
                {
                    // currentDevice is overwritten on each pass; after the loop it holds the last
                    // sub-device visited.
                    this.currentDevice = subDevice;

                    // Only sub-devices that offer a Monitoring service are initialised, and each
                    // one receives the same arguments given to BeforeRun.
                    if (this.currentDevice.SynchronousServiceExists("Monitoring"))
                    {
                        this.currentDevice.InitSynchronousDeviceService("Monitoring", arguments);
                    }
                }
            }
            
            return true;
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
            // Every sub-device gets EndSynchronousDeviceService, including those that had no
            // Monitoring service in BeforeRun.
            foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
            {
                this.currentDevice = subDevice;

                this.currentDevice.EndSynchronousDeviceService("Monitoring", arguments);
            }

            // The loop service returns no result values.
            return new object[0];
        } // AfterRun

        /// <summary>
        /// Executes the service.
        /// </summary>
        protected override void DoOneStep()
        {
            // Wait for the custom logic transaction to avoid a dead lock
            ThreadingUtilities.GetInstance().CustomLogicTransactionEvent.WaitOne();

            // Each step polls every sub-device once, in the order of the SubDevices dictionary.
            foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
            {
                this.currentDevice = subDevice;

                object[] results = this.currentDevice.ExecuteSynchronousDeviceService("Monitoring");

                // Only an explicit single false result stops the loop; a null result, one of
                // another length or a refused step's answer keeps it running.
                if ((results != null) && (results.Length == 1) && false.Equals(results[0]))
                {
                    // Stop does not break out of the foreach, so the remaining sub-devices are
                    // still polled during this step.
                    this.Stop();
                }
            }
       } // DoOneStep
       #endregion service methods
    } // MonitoreParametersProduct
}// TeSysTSystemServices.Connect
