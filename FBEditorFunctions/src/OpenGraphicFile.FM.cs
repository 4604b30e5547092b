/*
 * Provides the OpenGraphicFile service. BeforeRun asks the services manager to activate the
 * FBEditorTabPage tab for DEV#CONTROLLER and then reports success. ExecuteFunction resolves the
 * system device element and sets the OpenFile property on its FBEditorPanel, passing the device
 * object itself as the value. Any exception in ExecuteFunction yields false.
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
    internal class OpenGraphicFile : FunctionService
    {
        private const string _ServiceId = "OpenGraphicFile";
        private const string _functionalModelId = "OpenGraphicFile";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        /// <summary>
        /// This property receives the system device object, not the value 1.
        /// </summary>
        const string PROPERTY_NAME_OPEN_FILE = "OpenFile";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Reset by each method before it returns, so the initializer does not affect results.
        /// </summary>
        bool m_bResult = false;

        public OpenGraphicFile(IArchitectureElement serviceOwner)
        : base("OpenGraphicFile", "OpenGraphicFile", serviceOwner)
        {
            // Throws InvalidCastException at construction if the owner is not an IDeviceBrick.
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "OpenGraphicFile";
        }

        public override bool BeforeRun(params object[] arguments)
        {
            // BeforeRun returns true whenever the tab activation that follows does not throw; an
            // exception there propagates.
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
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_OPEN_FILE, systemDevice);
            }
            catch (Exception)
            {
                // A missing element shows up as a NullReferenceException on guiManager and ends
                // here as false.
                m_bResult = false;
            }

            return m_bResult;
        }

    }
}
