/*
 * Looks up the system device element by a fixed path and asks its GUI manager to set the
 * "DownloadPCodeToDevice" functional property of "CustomLogicPanel" to that device. BeforeRun only
 * resets the result flag. ExecuteFunction turns any exception from the lookup or the property call
 * into a false result.
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace DownloadCustomLogic
{
    internal class DownloadCustomLogic : FunctionService
    {
        #region Instances Variables

        private const string _ServiceId = @"DownloadCustomLogic";
        private const string _functionalModelId = @"DownloadCustomLogic";
        private const string SYSTEMDEVICE_PATH = @"TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private readonly IDeviceBrick deviceBrick;
        private bool m_bResult;

        #endregion Instances Variables
        #region FunctionService implementation

        public DownloadCustomLogic(IArchitectureElement serviceOwner)
            : base("DownloadCustomLogic", "DownloadCustomLogic", serviceOwner)
        {
            // The owner must implement IDeviceBrick, or this cast throws during construction.
            deviceBrick = (IDeviceBrick)serviceOwner;
            functionModelId = "DownloadCustomLogic";
        }

        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;
            return m_bResult;
        }

        /// <summary>
        /// Execute the Function
        /// </summary>
        /// <returns>True if execution is successful, false otherwise</returns>
        protected override bool ExecuteFunction()
        {
            m_bResult = true;

            try
            {
                // The element is cast to DeviceBrick to reach guiManager; a failed lookup or cast
                // lands in the catch below.
                SystemDeviceBrick systemDevice = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                ((DeviceBrick)systemDevice).guiManager.SetFunctionalProperty("CustomLogicPanel", "DownloadPCodeToDevice", systemDevice);
            }
            catch (Exception)
            {
                // The exception is discarded; callers see only the false return.
                m_bResult = false;
            }

            return m_bResult;
        }

        #endregion FunctionService implementation
    }
}
