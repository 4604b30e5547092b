/*
 * Asynchronous loop that drives the "StatesSynchro" service on the owner's sub-devices. BeforeRun
 * initializes the service on each sub-device that has it. Each loop step executes it on every
 * sub-device and stops the loop when one reports false. AfterRun ends it on all sub-devices.
 */
using System;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using TeSysUUtilities;
using RENLAVO.SysDev.Architecture;

namespace TeSysUSystemServices.Connect
{
    /// <summary>
    /// Periodically synchronizes the states of the sub-devices
    /// </summary>
    [DefaultServiceAttribute(true)]
    public class SynchronizeStatesProduct : AsynchronousServiceLoop
    {
        #region constants

        /// <summary>
        /// Service ID
        /// </summary>
        private const string SERVICE_ID = "StatesSynchro";

        /// <summary>
        /// ID of the service executed on the sub-devices
        /// </summary>
        private const string SUB_SERVICE_ID = "StatesSynchro";

        #endregion

        #region variables definition

        /// <summary>
        /// Device owning the service
        /// </summary>
        private IDeviceBrick systemDevice;

        /// <summary>
        /// Sub-device currently processed
        /// </summary>
        private IDeviceBrick currentDevice;

        #endregion

        #region constructor

        public SynchronizeStatesProduct(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        #endregion

        #region	methods

        public override bool BeforeRun(params object[] arguments)
        {
            // Returns the init result of the last sub-device offering the service, since earlier
            // results are overwritten; it is false when no sub-device has the service or the owner
            // has no sub-devices.
            bool statut = false;
            if (this.systemDevice != null && this.systemDevice.SubDevices != null)
            {
                foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
                {
                    this.currentDevice = device;
                    if (this.currentDevice.SynchronousServiceExists(SUB_SERVICE_ID ))
                    {
                        statut = this.currentDevice.InitSynchronousDeviceService(SUB_SERVICE_ID, arguments);
                    }
                }
            }
            return statut;
        }

        /// <summary>
        /// Calls EndSynchronousDeviceService on every sub-device, whether or not it exposes the
        /// service, and requires SubDevices to be non-null.
        /// </summary>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
            {
                this.currentDevice = device;
                this.currentDevice.EndSynchronousDeviceService(SUB_SERVICE_ID, new object[] {});
            }
            return new object[] { };
        }

        protected override void DoOneStep()
        {
             foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
            {
                this.currentDevice = device;
                Object[] res = (Object[])this.currentDevice.ExecuteSynchronousDeviceService(SUB_SERVICE_ID, new object[] { });
                // Only a one-element result is checked; null or any other shape lets the loop
                // continue. After Stop is requested, the remaining sub-devices in this step still
                // execute.
                if (res != null && res.Length == 1)
                {
                    bool stat = (bool)res[0];
                    if (!stat)
                    {
                        this.Stop();
                    }
                }
            }
        }

        #endregion
    }
}
