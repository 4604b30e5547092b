/*
 * Provides the Hidealllinks service. Its work happens in BeforeRun, which resolves the system
 * device element and sets the HideAllLinks property on its FBEditorPanel to 1. Any exception there
 * makes BeforeRun return false. ExecuteFunction returns true without touching the editor.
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
    internal class Hidealllinks : FunctionService
    {
        private const string _ServiceId = "Hidealllinks";
        private const string _functionalModelId = "Hidealllinks";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        /// <summary>
        /// Set to 1 from BeforeRun, not from ExecuteFunction.
        /// </summary>
        const string PROPERTY_NAME_HIDE_ALL_LINKS = "HideAllLinks";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Each method assigns this flag before returning it, so the false initializer is never
        /// returned as is.
        /// </summary>
        bool m_bResult = false;

        public Hidealllinks(IArchitectureElement serviceOwner)
        : base("Hidealllinks", "Hidealllinks", serviceOwner)
        {
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "Hidealllinks";
        }

        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;

            try
            {
                SystemDeviceBrick systemDevice = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_HIDE_ALL_LINKS, 1);
            }
            catch (Exception)
            {
                // A missing element or a throwing property call ends as a false result from
                // BeforeRun.
                m_bResult = false;
            }

            return m_bResult;
        }

        protected override bool ExecuteFunction()
        {
            // ExecuteFunction returns true without doing any work, so its result does not reflect
            // whether the property was set.
            m_bResult = true;

            return m_bResult;
        }

    }
}
