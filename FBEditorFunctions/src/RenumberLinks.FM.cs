/*
 * Provides the Renumberlinks service. BeforeRun only reports success. ExecuteFunction resolves the
 * system device element and sets the ReNumberLinks property on its FBEditorPanel to 1, returning
 * false on any exception.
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
    internal class Renumberlinks: FunctionService
    {
        private const string _ServiceId = "Renumberlinks";
        private const string _functionalModelId = "Renumberlinks";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        /// <summary>
        /// This name is passed to the panel as is, with casing that differs from the service id
        /// Renumberlinks.
        /// </summary>
        const string PROPERTY_NAME_RENUMBER_LINKS = "ReNumberLinks";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Both methods reset this flag before returning it, so its initial false has no effect.
        /// </summary>
        bool m_bResult = false;

        public Renumberlinks(IArchitectureElement serviceOwner)
        : base("Renumberlinks", "Renumberlinks", serviceOwner)
        {
            // Throws InvalidCastException at construction if the owner is not an IDeviceBrick.
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "Renumberlinks";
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
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_RENUMBER_LINKS, 1);
            }
            catch (Exception)
            {
                // A missing element or a throwing property call stops here and yields false
                // instead of an exception.
                m_bResult = false;
            }

            return m_bResult;
        }

    }
}
