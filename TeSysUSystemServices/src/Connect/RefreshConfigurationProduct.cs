/*
 * Refreshes the configuration of each sub-device that offers the synchronous refresh service, then
 * stamps a setting-panel status attribute with the current time. BeforeRun initialises that
 * service on each offering sub-device, OnRun executes it, and AfterRun ends it. All three methods
 * share the currentDevice field. OnRun reads the kernel from whichever sub-device a previous loop
 * left there, so it depends on an earlier pass having set it.
 */
using ArchitectureLayer.Services;
using PA = ParametersManager.Architecture;
using RENLAVO.SysDev.Architecture;
using PVF = ParametersManager.Valorizations.Attributes;

namespace TeSysUSystemServices.Connect
{
    class RefreshConfigurationProduct : AsynchronousService
    {
        #region Private Consts

        private const string REFRESH_CONFIGURATION_SERVICE_ID = "RefreshConfigurationSystem";
        private const string SUB_REFRESH_CONFIGURATION_SERVICE_ID = "RefreshConfigurationDevice";
        private const string SettingPanelStatusPath = "MDL#Environment|CFG#Operate|ATB#SettingPanelStatusId";
        private const string extraDataPath = "SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        #endregion

        #region Private Members
        private readonly IDeviceBrick systemDevice;
        /// <summary>
        /// Each loop sets this to the sub-device it is visiting. After a loop it holds the last
        /// sub-device enumerated, whether or not that one offers the service.
        /// </summary>
        private IDeviceBrick currentDevice;

        #endregion

        #region Constructors

        public RefreshConfigurationProduct(IDeviceBrick serviceOwner)
            : base(REFRESH_CONFIGURATION_SERVICE_ID, (IServiceOwner)serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        #endregion
        #region Public Methods
        public override bool BeforeRun(params object[] arguments)
        {
            // Each initialisation overwrites this value, so only the last offering sub-device
            // decides the result. It stays false when no sub-device offers the service or
            // SubDevices is null.
            bool result = false;

            if (this.systemDevice.SubDevices != null)
            {
                foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
                {
                    currentDevice = subDevice;
                    if (currentDevice.SynchronousServiceExists(SUB_REFRESH_CONFIGURATION_SERVICE_ID))
                    {
                        result = currentDevice.InitSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID);
                    }
                }
            }
            return result;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Ends the service on every sub-device that offers it.
            if (this.systemDevice.SubDevices == null)
                return new object[] { };
            foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
            {
                currentDevice = subDevice;
                if (currentDevice.SynchronousServiceExists(SUB_REFRESH_CONFIGURATION_SERVICE_ID))
                    currentDevice.EndSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID);
            }
            return new object[] { };
        }

        protected override void OnRun(params object[] arguments)
        {
            // This reads currentDevice before the loop below reassigns it, so it must already be
            // non-null. For example, a DomainId of "K" gives the element path
            // "K#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel".
            string kernelId = currentDevice.Kernel.DomainId;
            var extraDatas = currentDevice.Kernel.ElementsProvider.GetElement<PA.ParametersManagerBrick>(kernelId + "#" + extraDataPath);
            var settingPanelStatus = extraDatas.parameterManagerPort.GetAttribute(SettingPanelStatusPath);

            foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
            {
                currentDevice = subDevice;
                if (!currentDevice.SynchronousServiceExists(SUB_REFRESH_CONFIGURATION_SERVICE_ID))
                    continue;
                // Runs the refresh with no arguments on each offering sub-device in turn. If a
                // call throws, the remaining sub-devices and the timestamp below are skipped.
                object[] results = currentDevice.ExecuteSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID, null);
                if (null != results && results.Length == 1)
                {
                   bool bResult = (bool)results[0];
                }
            }

            // The attribute changes only when the lookup found it. The new value is the local time
            // formatted with the current culture, and this service is passed as the source of the
            // change.
            if (null != settingPanelStatus)
            {
                string now = System.DateTime.Now.ToString();
                settingPanelStatus.ChangeFrom(this, now);
            }
        }
        #endregion
    }
}
