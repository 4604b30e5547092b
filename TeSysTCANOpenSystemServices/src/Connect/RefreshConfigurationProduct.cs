/*
 * Runs one refresh-configuration pass over every sub-device of the owning system device. BeforeRun
 * starts the synchronous sub-service on each sub-device that offers it, OnRun runs it once on
 * those devices, and AfterRun ends it again. The three methods share systemDevice and overwrite
 * the currentDevice field as they loop, so that field only holds the last sub-device visited.
 */
using ArchitectureLayer;
using TeSysTUtilities;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysTCANOpenSystemServices.Connect
{
    class RefreshConfigurationProduct : AsynchronousService
    {
        #region Members

        /// <summary>
        /// The owner passed to the constructor; every phase loops over its SubDevices dictionary.
        /// </summary>
        readonly IDeviceBrick systemDevice;
        IDeviceBrick currentDevice;
        const string REFRESH_CONFIGURATION_SERVICE_ID = "RefreshConfigurationSystem";
        const string SUB_REFRESH_CONFIGURATION_SERVICE_ID = "RefreshConfigurationDevice";
        #endregion

        #region Constructor

        public RefreshConfigurationProduct(IDeviceBrick serviceOwner) : base(REFRESH_CONFIGURATION_SERVICE_ID, serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        #endregion

        #region Services

        /// <summary>
        /// Only the last sub-device that offers the sub-service decides the result. If A starts
        /// with true and then B returns false, this returns false. Sub-devices without the service
        /// leave the flag unchanged, and no sub-devices at all gives false.
        /// </summary>
        public override bool BeforeRun(params object[] arguments)
        {
            bool isSuccesfull = false;

            if (systemDevice.SubDevices != null)
            {
                foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
                {
                    currentDevice = device;
                    if (currentDevice.SynchronousServiceExists(SUB_REFRESH_CONFIGURATION_SERVICE_ID))
                    {
                        isSuccesfull = currentDevice.InitSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID);
                    }
                }
            }
            return isSuccesfull;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Ends the sub-service on every sub-device that offers it.
            if (systemDevice.SubDevices == null)
                return new object[] { };
            foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
            {
                currentDevice = device;
                if (currentDevice.SynchronousServiceExists(SUB_REFRESH_CONFIGURATION_SERVICE_ID))
                    currentDevice.EndSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID);
            }

            return new object[] { };
        }

        protected override void OnRun(params object[] arguments)
        {
            foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
            {
                currentDevice = device;
                if (!currentDevice.SynchronousServiceExists(SUB_REFRESH_CONFIGURATION_SERVICE_ID))
                    continue;
                // The sub-service runs with a null argument. The boolean in a one-element result
                // is read but does not change the loop.
                object[] result = currentDevice.ExecuteSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID, null);
                if (result != null && result.Length == 1)
                {
                    bool resultValue = (bool)result[0];
                }
            }
        }

        #endregion

     
    }
}
