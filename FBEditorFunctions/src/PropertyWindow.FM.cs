/*
 * Provides the Propertywindow service. BeforeRun only reports success. ExecuteFunction resolves
 * the system device element and sets the PropertyWindow property on its FBEditorPanel to 1,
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
    internal class Propertywindow: FunctionService
    {
        private const string _ServiceId = "Propertywindow";
        private const string _functionalModelId = "Propertywindow";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        /// <summary>
        /// The property name is cased differently from the service id Propertywindow, and only this
        /// name reaches the panel.
        /// </summary>
        const string PROPERTY_NAME_PROPERTY_WINDOW = "PropertyWindow";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Assigned before every return, so the starting value never decides a result.
        /// </summary>
        bool m_bResult = true;

        public Propertywindow(IArchitectureElement serviceOwner)
        : base("Propertywindow", "Propertywindow", serviceOwner)
        {
            // An owner that is not an IDeviceBrick fails this cast when the service is
            // constructed.
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "Propertywindow";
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
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_PROPERTY_WINDOW, 1);
            }
            catch (Exception)
            {
                // A missing element or a throwing guiManager call is absorbed here and becomes
                // false.
                m_bResult = false;
            }

            return m_bResult;
        }

    }
}
