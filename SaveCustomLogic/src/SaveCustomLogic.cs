/*
 * Requests a save from the custom logic panel by finding the system device brick at a fixed
 * element path and setting the panel's SaveFile functional property to 1. BeforeRun returns true,
 * and ExecuteFunction returns false if the lookup or property call throws.
 */
using System;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using System.Runtime.InteropServices;
namespace SaveCustomLogic
{
    class SaveCustomLogic : FunctionService
    {
        private const string _ServiceId                      = "SaveCustomLogic";
        private const string _functionalModelId              = "SaveCustomLogic";
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
   
        private readonly IDeviceBrick deviceBrick;
        string filename                                      = string.Empty;
        private bool m_bResult;
        private bool firstSave;

        public SaveCustomLogic(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner)
            : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            // The owner must implement IDeviceBrick, or this cast throws; its Kernel is later used
            // to find the system device brick.
            deviceBrick = (IDeviceBrick)serviceOwner;
            functionModelId = _functionalModelId;
            firstSave = true;
        }

        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;
            return m_bResult;
        }
 
        /// <summary>
        /// Asks the custom logic panel to save its file
        /// </summary>
        protected override bool ExecuteFunction()
        {
            // The result is reset on each run, so an earlier failure doesn't carry over.
            m_bResult = true;

            try
            {
                SystemDeviceBrick brick = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                brick.guiManager.SetFunctionalProperty("CustomLogicPanel", "SaveFile", 1);
            }
            catch (Exception)
            {
                // This also covers a null brick, whose property call throws.
                m_bResult = false;
            }

            return m_bResult;
        }  
    }
}
