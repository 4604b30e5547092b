/*
 * Runs a system-wide configuration refresh by driving the sub-devices' own refresh service through
 * three phases. BeforeRun initialises that service on each sub-device that offers it. OnRun
 * executes it on each such sub-device in turn, and AfterRun ends it. currentDevice is overwritten
 * by every loop and holds the last sub-device visited.
 */
using System;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Services;

namespace TeSysUCANOpenSystemServices.Connect
{
    class RefreshConfigurationProduct : AsynchronousService
    {

        #region INVARIANTS

        private const string REFRESH_CONFIGURATION_SERVICE_ID = "RefreshConfigurationSystem";
        /// <summary>
        /// A sub-device takes part only if it offers this service; sub-devices without it are
        /// skipped in every phase.
        /// </summary>
        private const string SUB_REFRESH_CONFIGURATION_SERVICE_ID = "RefreshConfigurationDevice";

        #endregion INVARIANTS

        public RefreshConfigurationProduct(IDeviceBrick serviceOwner)
            : base(REFRESH_CONFIGURATION_SERVICE_ID, serviceOwner)
        {

            systemDevice = serviceOwner;
        }

        readonly IDeviceBrick systemDevice;
        IDeviceBrick currentDevice;

        public override bool BeforeRun(params object[] arguments)
        {
            bool success = false;

            if (systemDevice.SubDevices != null)
            {
                foreach (IDeviceBrick dev in systemDevice.SubDevices.Values)
                {
                    currentDevice = dev;
                    if (currentDevice.SynchronousServiceExists(SUB_REFRESH_CONFIGURATION_SERVICE_ID))
                    {
                        // Each initialising sub-device overwrites success, so the result reflects
                        // only the last sub-device that offers the service. It is false when there
                        // are none or SubDevices is null.
                        success = currentDevice.InitSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID, new object[] { });
                    }
                }
            }

            return success; ;
        }

        /// <summary>
        /// Ends the refresh on every sub-device that offers it and returns an empty result array.
        /// </summary>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            if (systemDevice.SubDevices == null)
                return new object[] { };
            foreach (IDeviceBrick dev in systemDevice.SubDevices.Values)
            {
                currentDevice = dev;
                if (currentDevice.SynchronousServiceExists(SUB_REFRESH_CONFIGURATION_SERVICE_ID))
                    currentDevice.EndSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID, new object[] { });
            }

            return new object[] { };
        }

        protected override void OnRun(params object[] arguments)
        {
            foreach (IDeviceBrick dev in systemDevice.SubDevices.Values)
            {
                currentDevice = dev;
                if (!currentDevice.SynchronousServiceExists(SUB_REFRESH_CONFIGURATION_SERVICE_ID))
                    continue;

                // The service is executed with null arguments and its result is cast to object[];
                // only a one-element result is unpacked, as a bool.
                Object[] reslt = (Object[])currentDevice.ExecuteSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID, null);
                if ((reslt != null) && (reslt.Length == 1))
                {
                    bool returnVal = (bool)reslt[0];
                }
            }//End For each
        }
    }
}
