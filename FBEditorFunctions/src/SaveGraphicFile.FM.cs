/*
 * Provides the SaveGraphicFileAs service. Its work happens in BeforeRun, which resolves the system
 * device element and sets the SaveFile property on its FBEditorPanel, passing the device object as
 * the value. Any exception there makes BeforeRun return false. ExecuteFunction returns true
 * without touching the editor.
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
    internal class SaveGraphicFileAs : FunctionService
    {
        private const string _ServiceId = "SaveGraphicFileAs";
        private const string _functionalModelId = "SaveGraphicFileAs";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        /// <summary>
        /// Set from BeforeRun, with the system device object as its value.
        /// </summary>
        const string PROPERTY_NAME_SAVE_FILE = "SaveFile";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Each method assigns this flag before returning it, so the initializer never decides a
        /// result.
        /// </summary>
        bool m_bResult = false;

        public SaveGraphicFileAs(IArchitectureElement serviceOwner)
        : base("SaveGraphicFileAs", "SaveGraphicFileAs", serviceOwner)
        {
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "SaveGraphicFileAs";
        }

        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;

            try
            {
                SystemDeviceBrick systemDevice = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_SAVE_FILE, systemDevice);
            }
            catch (Exception)
            {
                // A missing element or a throwing guiManager call is reported as false from
                // BeforeRun.
                m_bResult = false;
            }

            return m_bResult;
        }

        protected override bool ExecuteFunction()
        {
            // ExecuteFunction returns true without doing any work, so its result says nothing
            // about whether the save property was set.
            m_bResult = true;

            return m_bResult;
        }

    }
}
