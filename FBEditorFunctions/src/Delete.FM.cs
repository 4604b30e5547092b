/*
 * Provides the Delete service. BeforeRun only reports success. ExecuteFunction resolves the system
 * device element and sets the DeleteFB property on its FBEditorPanel to 1, returning false when
 * that step throws.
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
    internal class Delete: FunctionService
    {
        private const string _ServiceId = "Delete";
        private const string _functionalModelId = "Delete";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        /// <summary>
        /// Set to the value 1 on the editor panel.
        /// </summary>
        const string PROPERTY_NAME_DELETE = "DeleteFB";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Overwritten before every return, so this initial true is never what a caller receives.
        /// </summary>
        bool m_bResult = true;

        public Delete(IArchitectureElement serviceOwner)
        : base("Delete", "Delete", serviceOwner)
        {
            // A null owner survives this cast; the resulting exception surfaces inside the try in
            // ExecuteFunction.
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "Delete";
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
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_DELETE, 1);
            }
            catch (Exception)
            {
                // A missing element or a throwing guiManager call is reported as false instead of
                // an exception.
                m_bResult = false;
            }

            return m_bResult;
        }

    }
}
