/*
 * Provides the service registered as 75%. BeforeRun only reports success. ExecuteFunction resolves
 * the system device element and sets the Zoom75 property on its FBEditorPanel to 1, returning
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
    internal class SeventyFivePerc: FunctionService
    {
        /// <summary>
        /// The same 75% id is also given to the base constructor and to functionModelId.
        /// </summary>
        private const string _ServiceId = "75%";
        private const string _functionalModelId = "75%";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        const string FUNCTIONBLOCK_EDITOR_PANEL = "FBEditorPanel";
        const string PROPERTY_NAME_ZOOM_75 = "Zoom75";

        readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Both methods reset this flag before returning it, so the initializer has no effect on
        /// results.
        /// </summary>
        bool m_bResult = true;

        public SeventyFivePerc(IArchitectureElement serviceOwner)
        : base("75%", "75%", serviceOwner)
        {
            // Throws InvalidCastException at construction if the owner is not an IDeviceBrick.
            deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = "75%";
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
                systemDevice.guiManager.SetFunctionalProperty(FUNCTIONBLOCK_EDITOR_PANEL, PROPERTY_NAME_ZOOM_75, 1);
            }
            catch (Exception)
            {
                // The element is resolved again on each run, so a lookup failure makes only this
                // call return false.
                m_bResult = false;
            }

            return m_bResult;
        }

    }
}
