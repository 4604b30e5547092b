/*
 * Provides the Paste service. BeforeRun only reports success. ExecuteFunction resolves the system
 * device element and sets the PasteFB property on its FBEditorPanel to 1, returning false if
 * anything in that step throws.
 */
using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using FBEditorFunctions;
using FBEditorFunctions.Properties;
using System;

namespace FBEditorFunctions
{
    internal class Paste: FunctionService
    {
        private const string _ServiceId = "Paste";
        private const string _functionalModelId = "Paste";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        /// <summary>
        /// Set to the value 1 on the editor panel.
        /// </summary>
        const string PROPERTY_NAME_PASTE = "PasteFB";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Both methods overwrite this flag before returning it, so the initial true is never
        /// observed.
        /// </summary>
        bool m_bResult = true;

        public Paste(IArchitectureElement serviceOwner)
        : base("Paste", "Paste", serviceOwner)
        {
            // A null owner passes this cast and fails only inside the guarded block of
            // ExecuteFunction.
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "Paste";
        }

        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;

            return m_bResult;
        }

        protected override bool ExecuteFunction()
        {
            m_bResult = true;

            try
            {
                SystemDeviceBrick systemDevice = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_PASTE, 1);
            }
            catch (Exception)
            {
                // The element is resolved on every run, so a lookup failure makes only this call
                // return false.
                m_bResult = false;
            }

            return m_bResult;
        }

    }
}
