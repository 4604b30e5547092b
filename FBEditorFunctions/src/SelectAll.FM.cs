/*
 * Provides the service registered as Select All. BeforeRun only reports success. ExecuteFunction
 * resolves the system device element and sets the SelectAllFB property on its FBEditorPanel to 1,
 * reporting any exception as false.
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
    internal class SelectAll: FunctionService
    {
        /// <summary>
        /// This id contains a space; the same string is also passed to the base constructor and
        /// assigned to functionModelId.
        /// </summary>
        private const string _ServiceId = "Select All";
        private const string _functionalModelId = "Select All";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        const string PROPERTY_NAME_SELECT_ALL = "SelectAllFB";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Overwritten before every return, so this initial true is never observed.
        /// </summary>
        bool m_bResult = true;

        public SelectAll(IArchitectureElement serviceOwner)
        : base("Select All", "Select All", serviceOwner)
        {
            // A null owner passes this cast and only fails inside the guarded code of
            // ExecuteFunction.
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "Select All";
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
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_SELECT_ALL, 1);
            }
            catch (Exception)
            {
                // Exceptions from the lookup or from the property call are swallowed and become
                // false.
                m_bResult = false;
            }

            return m_bResult;
        }

    }
}
