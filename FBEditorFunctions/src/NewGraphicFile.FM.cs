/*
 * Provides the NewGraphicFile service. BeforeRun asks the services manager to activate the
 * FBEditorTabPage tab for DEV#CONTROLLER and then reports success. ExecuteFunction resolves the
 * system device element and sets the NewFile property on its FBEditorPanel to 1, returning false
 * on any exception.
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
    internal class NewGraphicFile : FunctionService
    {
        private const string _ServiceId = "NewGraphicFile";
        private const string _functionalModelId = "NewGraphicFile";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        /// <summary>
        /// Set to the value 1, not to the device object.
        /// </summary>
        const string PROPERTY_NAME_NEW_FILE = "NewFile";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Each method writes this flag before returning it, so the false initializer is never
        /// returned as is.
        /// </summary>
        bool m_bResult = false;

        public NewGraphicFile(IArchitectureElement serviceOwner)
        : base("NewGraphicFile", "NewGraphicFile", serviceOwner)
        {
            // A null owner passes this cast, but BeforeRun would then throw on the unguarded tab
            // activation.
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "NewGraphicFile";
        }

        public override bool BeforeRun(params object[] arguments)
        {
            // The tab activation that follows is outside any try, so a failure there propagates
            // instead of giving false.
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
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_NEW_FILE, 1);
            }
            catch (Exception)
            {
                // Exceptions in the lookup or the property call are swallowed and reported as
                // false.
                m_bResult = false;
            }

            return m_bResult;
        }

    }
}
