/*
 * Shared base for system-level upload and download services that fan out to a per-device service.
 * BeforeRun decides, through mbLaunchTransfer, whether OnRun will do anything: downloads ask the
 * device utility whether a download may start, and every other service always proceeds. OnRun
 * executes the device service on each sub-device that has it and stops at the first failure.
 * AfterRun ends a launched download and reports the outcome as a one-element array.
 */
using System;
using System.Collections.Generic;
using TeSysUResources;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Services;
using TeSysUUtilities;


namespace TeSysUCANOpenSystemServices.Upload
{
    public abstract class TransfertProduct : AsynchronousService
    {
        #region INVARIANTS

        private const string DOWNLOAD_SYSTEM_SERVICE_ID = "DownloadSystem";
        private const string UPLOAD_SYSTEM_SERVICE_ID = "UploadSystem";

        #endregion INVARIANTS

        #region CONSTRUCTORS

        /// <summary>
        /// serviceId also selects the download-specific behaviour in BeforeRun and AfterRun;
        /// deviceServiceId names the service run on each sub-device.
        /// </summary>
        protected TransfertProduct(string serviceId, SystemDeviceBrick serviceOwner, string deviceServiceId)
            : base(serviceId, serviceOwner)
        {
            systemDevice = serviceOwner;
            msSystemServiceId = serviceId;
            msDeviceServiceId = deviceServiceId;
        }

        #endregion CONSTRUCTORS

        #region PROPERTIES

        protected SystemDeviceBrick systemDevice;
        bool tranferSuceeded;

        #endregion PROPERTIES

        #region 	OVERLOADED METHODES

        /// <summary>
        /// Always returns true, so a refused download is not reported here; it shows up as false in
        /// the AfterRun result.
        /// </summary>
        public override bool BeforeRun(params object[] arguments)
        {

            // Reset on each run so an earlier decision or result never carries into this one.
            mbLaunchTransfer = false;
            tranferSuceeded = false;
            if (msSystemServiceId == DOWNLOAD_SYSTEM_SERVICE_ID)
            {
                IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);

                // Without a utility instance the run continues with mbLaunchTransfer false, so
                // OnRun does nothing and AfterRun skips ending the download.
                if (readWriteUtils == null)
                {
                    return true;
                }

                mbLaunchTransfer = readWriteUtils.CanLaunchDownload(systemDevice);
            }
            else
            {
                mbLaunchTransfer = true;
            }
            return true;
        }

        /// <summary>
        /// Finds the first parameter with the reset-mode ID in the download group, searching the
        /// sub-devices and then their models in order, and parses its Value attribute. It returns 0
        /// when no such parameter or attribute exists or the text is not a valid ushort, because
        /// TryParse writes 0 on failure.
        /// </summary>
        private ushort GetCurrentValueofResetModeReg()
        {
            ParametersManager.Valorizations.Parameters.IParameter resetParameter = null;
            ushort resetValue = 0;
            foreach (IDeviceBrick dev in systemDevice.SubDevices.Values)
            {
                ParametersManager.Architecture.IParametersManagerPort parametersManager = dev.ParametersManager;
                IList<ParametersManager.Valorizations.Model.IModel> models = parametersManager.GetModels();
                foreach (ParametersManager.Valorizations.Model.IModel model in models)
                {
                    ParametersManager.Valorizations.Groups.IGroup group = model.GetGroup(DOWNLOAD_GROUP);
                    if (group != null)
                    {
                        resetParameter = group.GetParameter(_ResetModeRegId);
                        if (resetParameter != null)
                        {
                            // This break leaves only the model loop; the check below is needed to
                            // stop the sub-device loop as well.
                            break;
                        }
                    }
                }
                if (resetParameter != null)
                {
                    break;
                }
            }

            if (resetParameter != null)
            {
                ParametersManager.Valorizations.Attributes.IAttribute resetAttribute = resetParameter.GetAttribute(_ValueAttributeName);
                if (resetAttribute != null)
                {
                    ushort.TryParse(resetAttribute.AsObject().ToString(), out resetValue);
                }
            }

            return resetValue;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Ending happens only for a download that was launched; the instance comes from a new
            // CreateRelInstance call.
            if ((msSystemServiceId == DOWNLOAD_SYSTEM_SERVICE_ID) && (mbLaunchTransfer))
            {
                IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
                readWriteUtils.EndLaunchDownload();
            }

            // False when the transfer was not launched, no sub-device has the service, or a
            // sub-device reported failure.
            return new object[]{tranferSuceeded};
        }

        #endregion 	OVERLOADED METHODES

        #region METHODES

        protected override void OnRun(params object[] arguments)
        {
            if (mbLaunchTransfer)
            {
                LaunchTransfer();
            }
        }

        private void LaunchTransfer()
        {
            // Stays false when no sub-device offers the service. Otherwise the first sub-device
            // that fails ends the transfer, so a later success cannot hide it.
            tranferSuceeded = false;

            foreach (IDeviceBrick dev in systemDevice.SubDevices.Values)
            {
                if (dev.SynchronousServiceExists(msDeviceServiceId))
                {
                    Object[] reslt = (Object[])dev.ExecuteSynchronousDeviceService(msDeviceServiceId, null);
                    // The device service must return an object[] whose first item is a bool.
                    tranferSuceeded = (bool)reslt[0];
                    if (!tranferSuceeded)
                    {
                        break;
                    }
                }
            }
        }

        #region PRIVATE FIELDS

        private string msSystemServiceId = "";
        private string msDeviceServiceId = "";
        private bool mbLaunchTransfer;
        /// <summary>
        /// Group and parameter identifiers searched by GetCurrentValueofResetModeReg.
        /// </summary>
        private readonly string DOWNLOAD_GROUP = "ModbusSL_DownloadDevice";
        private readonly string _ResetModeRegId = "00602";
        private readonly string _ValueAttributeName = "Value";

        #endregion PRIVATE FIELDS

        #endregion METHODES
    }
}
