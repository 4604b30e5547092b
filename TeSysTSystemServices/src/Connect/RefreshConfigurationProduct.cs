/*
 * Runs a configuration refresh on every sub-device of the owning device that offers the
 * RefreshConfigurationDevice service. BeforeRun initialises that service on each such sub-device,
 * OnRun executes it on each in turn, and AfterRun ends it again. When every executed refresh
 * succeeds, OnRun writes the current time into the setting panel status attribute. OnRun reads the
 * kernel through currentDevice, which BeforeRun leaves pointing at the last sub-device, so
 * BeforeRun must run first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RENLAVO.SysDev.Architecture;
using KernelInterfaces.Architecture;
using System.Globalization;
using System.Threading;

namespace TeSysTSystemServices.Connect
{
    /// <summary>
    /// Service to Refresh Data Configuration
    /// </summary>
    internal class RefreshConfigurationProduct : ArchitectureLayer.Services.AsynchronousService
    {
        #region constants

        /// <summary>
        /// REFRESH_CONFIGURATION_SERVICE_ID constant.<br/>
        /// "RefreshConfigurationSystem".
        /// </summary>
        private const string REFRESH_CONFIGURATION_SERVICE_ID = "RefreshConfigurationSystem";

        /// <summary>
        /// Attribute that receives the time of the last fully successful refresh.
        /// </summary>
        private const string SettingPanelStatusPath = "MDL#Environment|CFG#Operate|ATB#SettingPanelStatusId";

        /// <summary>
        /// Prefixed with the domain id and "#" to locate the extra-data parameters manager element.
        /// For example, domain D gives
        /// "D#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel".
        /// </summary>
        private const string extraDataPath = "SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";


        /// <summary>
        /// systemDevice
        /// </summary>
        private readonly IDeviceBrick systemDevice;

        /// <summary>
        /// Current Device.
        /// </summary>
        private IDeviceBrick currentDevice;

        /// <summary>
        /// SUB_REFRESH_CONFIGURATION_SERVICE_ID constant.<br/>
        /// "RefreshConfigurationDevice".
        /// </summary>
        private const string SUB_REFRESH_CONFIGURATION_SERVICE_ID = "RefreshConfigurationDevice";

        #endregion constants
        #region constructors

        /// <summary>
        ///  Initializes a new instance of the <see cref="RefreshConfigurationProduct"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public RefreshConfigurationProduct(IDeviceBrick serviceOwner)
            : base(REFRESH_CONFIGURATION_SERVICE_ID, serviceOwner)
        {
            // The owner's sub-devices are enumerated by every run phase.
            this.systemDevice = serviceOwner;
        } // RefreshConfigurationProduct
        #endregion constructors

        #region service methods

        /// <summary>Refresh Configuration.</summary>
        public override bool BeforeRun(
            params object[] arguments)
        {
            // Stays false when SubDevices is null or no sub-device offers the refresh service.
            bool result = false;

            if (this.systemDevice.SubDevices != null)
            {
                foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
                {
                    // Kept in a field because OnRun later uses this device's kernel.
                    this.currentDevice = subDevice;
                    
                    if (this.currentDevice.SynchronousServiceExists(SUB_REFRESH_CONFIGURATION_SERVICE_ID))
                    {        
                        // Overwritten on each match, so only the last sub-device's initialisation
                        // result is returned.
                        result = this.currentDevice.InitSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID);   
                    }
                }
            }
            return result;
        } // BeforeRun

         /// <summary>Executes the service's after layer.</summary>
        /// <param name="interupted">Is interupted.</param>
        /// <param name="arguments">
        /// Arguments (Update task : [0] IUpdateTask Instance ; [1..n] Update callback method parameters).
        /// </param>
        /// <returns>List of execution result values.</returns>
        public override object[] AfterRun(
            bool interupted,
            params object[] arguments)
        {
            // Ends the refresh service on every sub-device that offers it.
            if (this.systemDevice.SubDevices == null)
                return new object[0];
            // Sub-devices without the service are skipped, so only those initialised in BeforeRun
            // are ended.
            foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
            {
                this.currentDevice = subDevice;
                if (this.currentDevice.SynchronousServiceExists(SUB_REFRESH_CONFIGURATION_SERVICE_ID))
                    this.currentDevice.EndSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID);
            }
            // The same empty result is returned whether or not the run was interrupted.
            return new object[0];
        } // AfterRun

        /// <summary>
        /// Executes the service.
        /// </summary>
        /// <param name="arguments">Arguments list.</param>
        protected override void OnRun(
            params object[] arguments)
        {
            // Uses the sub-device left by BeforeRun; if BeforeRun found no sub-devices,
            // currentDevice is null here.
            string domainId = this.currentDevice.Kernel.DomainId;

            // The status attribute is fetched before any refresh, and it may be null if no
            // attribute exists at that path.
            ParametersManager.Valorizations.Attributes.IAttribute attribute = this.currentDevice.Kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick> (domainId + "#" + extraDataPath).parameterManagerPort.GetAttribute(SettingPanelStatusPath);

            foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
            {
                this.currentDevice = subDevice;
                if (!this.currentDevice.SynchronousServiceExists(SUB_REFRESH_CONFIGURATION_SERVICE_ID))
                    continue;

                // Runs each refresh one at a time, in the order the sub-devices are enumerated.
                object[] results = this.currentDevice.ExecuteSynchronousDeviceService(SUB_REFRESH_CONFIGURATION_SERVICE_ID, null);
                // A single result that converts to false ends the run at once, so later
                // sub-devices are not refreshed and no time is written. A null result or a result
                // of another length counts as success.
                if ((results != null) && (results.Length == 1) && (!Convert.ToBoolean(results[0], CultureInfo.InvariantCulture)))
                {
                    // Leaves the previous timestamp unchanged.
                    return;
                }
            }

            if (attribute != null)
            {
                // Formatted with the current UI culture, so the stored text depends on the user's
                // language settings.
                string time = DateTime.Now.ToString(Thread.CurrentThread.CurrentUICulture);

                // Written only after every sub-device offering the service has refreshed without a
                // false result.
                attribute.ChangeFrom(this, time);
            }
        } // OnRun
       #endregion service methods
    } // RefreshConfigurationProduct
}// TeSysTSystemServices.Connect
