/*
 * Provides the HideGridlines service. BeforeRun only reports success. ExecuteFunction resolves the
 * system device element and sets the HideGridLines property on its FBEditorPanel to 1, returning
 * false if that step throws.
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
    internal class HideGridlines: FunctionService
    {
        private const string _ServiceId = "HideGridlines";
        private const string _functionalModelId = "HideGridlines";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        /// <summary>
        /// The property name is cased differently from the service id HideGridlines, and only this
        /// name reaches the panel.
        /// </summary>
        const string PROPERTY_NAME_HIDE_GRID_LINES = "HideGridLines";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Overwritten by each method before it returns, so this initial value is never observed.
        /// </summary>
        bool m_bResult = true;

        public HideGridlines(IArchitectureElement serviceOwner)
        : base("HideGridlines", "HideGridlines", serviceOwner)
        {
            // An owner that is not an IDeviceBrick fails this cast when the service is
            // constructed.
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "HideGridlines";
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
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_HIDE_GRID_LINES, 1);
            }
            catch (Exception)
            {
                // Any exception from the lookup or from guiManager is absorbed here and reported
                // as false.
                m_bResult = false;
            }

            return m_bResult;
        }

    }
}
