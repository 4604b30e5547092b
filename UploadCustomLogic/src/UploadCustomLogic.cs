/*
 * Works as a function service: before running, it asks the kernel's services manager to activate
 * the custom logic tab, and when executed it fetches the system device element at a fixed path and
 * sets UploadPCodeFromDevice on that device's CustomLogicPanel through its GUI manager. Both steps
 * report through one shared result flag, and execution turns exceptions into false.
 */
using System;

using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

using ArchitectureLayer.Architecture;

namespace UploadCustomLogic
{
    internal class UploadCustomLogic : FunctionService
    {
        
        #region Constructors -------------------------------

        /// <summary>
        /// The owner must implement IDeviceBrick, or the cast throws and construction fails before
        /// any run.
        /// </summary>
        public UploadCustomLogic(IArchitectureElement serviceOwner) :
            base(_ServiceId, _functionalModelId, serviceOwner)
        {
            deviceBrick = (IDeviceBrick)serviceOwner;
            this.functionModelId = _functionalModelId;
        }

        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;
            deviceBrick.Kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ActivateTab", "System", "CustomLogicTabPage");
            return m_bResult;
        }

        #endregion

        #region FunctionService Methods ------------------

        protected override bool ExecuteFunction()
        {
            m_bResult = true;

            try
            {
                // Lookup and cast sit inside the try, so a missing element or a wrong type yields
                // false instead of throwing.
                SystemDeviceBrick systemDeviceBrick = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                ((DeviceBrick)systemDeviceBrick).guiManager.SetFunctionalProperty("CustomLogicPanel", "UploadPCodeFromDevice", systemDeviceBrick);
            }
            catch (Exception)
            {
                m_bResult = false;
            }
            return m_bResult;
        }

        #endregion

        #region Attributes and constants -------------------

        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

        private const string _ServiceId = "UploadCustomLogic";

        private const string _functionalModelId = "UploadCustomLogic";

        private readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Each of BeforeRun and ExecuteFunction resets this to true before returning it.
        /// </summary>
        private bool m_bResult;

        #endregion
    }
}
