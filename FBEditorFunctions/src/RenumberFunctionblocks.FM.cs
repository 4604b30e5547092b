/*
 * Provides the Renumberfunctionblocks service. BeforeRun only reports success. ExecuteFunction
 * resolves the system device element and sets the ReNumberFBs property on its FBEditorPanel to 1,
 * returning false when that step throws.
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
    internal class Renumberfunctionblocks: FunctionService
    {
        private const string _ServiceId = "Renumberfunctionblocks";
        private const string _functionalModelId = "Renumberfunctionblocks";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        /// <summary>
        /// This name is passed to the panel as is; it is spelled differently from the service id
        /// Renumberfunctionblocks.
        /// </summary>
        const string PROPERTY_NAME_RENUMBER_FBs = "ReNumberFBs";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Each method writes this flag before returning it, so the false initializer never reaches
        /// a caller.
        /// </summary>
        bool m_bResult = false;

        public Renumberfunctionblocks(IArchitectureElement serviceOwner)
        : base("Renumberfunctionblocks", "Renumberfunctionblocks", serviceOwner)
        {
            // A null owner is stored without error here and fails only inside the try in
            // ExecuteFunction.
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "Renumberfunctionblocks";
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
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_RENUMBER_FBs, 1);
            }
            catch (Exception)
            {
                // The element is looked up again on every run, so a failure affects only this call
                // and is reported as false.
                m_bResult = false;
            }

            return m_bResult;
        }

    }
}
