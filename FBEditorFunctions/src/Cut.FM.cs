/*
 * Provides the Cut service. BeforeRun only reports success. ExecuteFunction resolves the system
 * device element and sets the CutFB property on its FBEditorPanel to 1, reporting any exception as
 * false.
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
    internal class Cut: FunctionService
    {
        private const string _ServiceId = "Cut";
        private const string _functionalModelId = "Cut";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        const string PROPERTY_NAME_CUT = "CutFB";

        readonly IDeviceBrick deviceBrick;
        /// <summary>
        /// Assigned once in the constructor. ExecuteFunction declares a local with the same name
        /// and uses its own lookup instead.
        /// </summary>
        readonly SystemDeviceBrick systemDevice;

        bool m_bResult = true;

        public Cut(IArchitectureElement serviceOwner)
        : base("Cut", "Cut", serviceOwner)
        {
            deviceBrick = (IDeviceBrick)serviceOwner;
            // This lookup is not guarded, so an exception from the elements provider makes
            // construction of the service fail.
            systemDevice = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);

            this.functionModelId = "Cut";
        }

        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;

            return m_bResult;
        }

        protected override bool ExecuteFunction()
        {
            // Reset on each run, so an earlier failure does not carry over into this call.
            m_bResult = true;

            try
            {
                SystemDeviceBrick systemDevice = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_CUT, 1);
            }
            catch (Exception)
            {
                // Failures during the per-run lookup or the property call are turned into false
                // and do not propagate.
                m_bResult = false;
            }

            return m_bResult;
        }

    }
}
