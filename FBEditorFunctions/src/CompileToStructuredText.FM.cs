/*
 * Provides the CompileToStructuredText service. BeforeRun asks the services manager to activate
 * the FBEditorTabPage tab for DEV#CONTROLLER. ExecuteFunction looks up the system device element
 * and sets the CompileToST property on its FBEditorPanel, passing that same device object as the
 * value. Any exception in that step makes ExecuteFunction return false.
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
    internal class CompileToStructuredText: FunctionService
    {
        private const string _ServiceId = "CompileToStructuredText";
        private const string _functionalModelId = "CompileToStructuredText";

        /// <summary>
        /// Elements-provider path of the system device whose guiManager receives the property.
        /// </summary>
        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        const string PROPERTY_NAME_COMPILE_TO_ST = "CompileToST";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Each method overwrites this flag before returning it, so the initializer never decides a
        /// result.
        /// </summary>
        bool m_bResult = false;

        public CompileToStructuredText(IArchitectureElement serviceOwner)
        : base("CompileToStructuredText", "CompileToStructuredText", serviceOwner)
        {
            // An owner that is not an IDeviceBrick makes this cast throw during construction.
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "CompileToStructuredText";
        }

        public override bool BeforeRun(params object[] arguments)
        {
            // The tab activation that follows is outside any try, so if it throws, BeforeRun does
            // not return false; the exception propagates.
            m_bResult = true;

            // Activate tab if not already done
            deviceBrick.Kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ActivateTab", "DEV#CONTROLLER", "FBEditorTabPage");

            return m_bResult;
        }

        protected override bool ExecuteFunction()
        {
            m_bResult = true;

            try
            {
                SystemDeviceBrick systemDevice = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_COMPILE_TO_ST, systemDevice);
            }
            catch (Exception)
            {
                // A missing element shows up here as a NullReferenceException on guiManager, which
                // also ends as false.
                m_bResult = false;
            }

            return m_bResult;
        }

    }
}
