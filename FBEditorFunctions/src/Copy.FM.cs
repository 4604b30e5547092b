/*
 * Provides the Copy service. BeforeRun only reports success. ExecuteFunction resolves the system
 * device element and sets the CopyFB property on its FBEditorPanel to 1, returning false if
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
    internal class Copy: FunctionService
    {
        private const string _ServiceId = "Copy";
        private const string _functionalModelId = "Copy";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        /// <summary>
        /// This property receives the plain value 1, not the device object.
        /// </summary>
        const string PROPERTY_NAME_COPY = "CopyFB";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Both methods reset this flag before returning it, so the initial value is never
        /// observed.
        /// </summary>
        bool m_bResult = true;

        public Copy(IArchitectureElement serviceOwner)
        : base("Copy", "Copy", serviceOwner)
        {
            // A null owner passes this cast and only fails later, inside the guarded block of
            // ExecuteFunction.
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "Copy";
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
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_COPY, 1);
            }
            catch (Exception)
            {
                // The element is looked up again on every run, so a lookup failure only makes this
                // run return false.
                m_bResult = false;
            }

            return m_bResult;
        }

    }
}
