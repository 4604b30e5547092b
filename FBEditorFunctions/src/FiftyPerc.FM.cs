/*
 * Provides the service registered as 50%. BeforeRun only reports success. ExecuteFunction resolves
 * the system device element and sets the Zoom50 property on its FBEditorPanel to 1, returning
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
    internal class FiftyPerc: FunctionService
    {
        /// <summary>
        /// The same 50% id is also passed to the base constructor and assigned to functionModelId.
        /// </summary>
        private const string _ServiceId = "50%";
        private const string _functionalModelId = "50%";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        const string PROPERTY_NAME_ZOOM_50 = "Zoom50";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Both methods assign this flag before returning it, so the initializer has no effect on
        /// results.
        /// </summary>
        bool m_bResult = true;

        public FiftyPerc(IArchitectureElement serviceOwner)
        : base("50%", "50%", serviceOwner)
        {
            // Throws InvalidCastException at construction if the owner is not an IDeviceBrick.
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "50%";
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
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_ZOOM_50, 1);
            }
            catch (Exception)
            {
                // The element is resolved on every run, so a lookup failure affects only this
                // call's result.
                m_bResult = false;
            }

            return m_bResult;
        }

    }
}
