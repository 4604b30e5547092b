/*
 * Before running, switches the controller's device view to the custom logic tab; on execution,
 * sets the CompileToPCode property of the system device's CustomLogicPanel to 1, reporting any
 * exception as false.
 */
using System;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ArchitectureLayer.Architecture;

namespace CompileCustomLogic
{
    class CompileCustomLogic: FunctionService
    {
        const string _ServiceId = "CompileCustomLogic";
        const string _functionalModelId = "CompileCustomLogic";

        const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

        readonly IDeviceBrick deviceBrick;

        bool m_bResult;

        public CompileCustomLogic(IArchitectureElement serviceOwner)
        : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            // An owner that is not an IDeviceBrick throws InvalidCastException here.
            this.deviceBrick = (IDeviceBrick)serviceOwner;
            this.functionModelId = _functionalModelId;
        }

        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;

            // Not inside a try, so an exception here propagates; otherwise BeforeRun returns true.
            this.deviceBrick.Kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ActivateTab", new object[]{"DEV#CONTROLLER", "CustomLogicTabPage"});

            return m_bResult;
        }

        protected override bool ExecuteFunction()
        {
            m_bResult = true;

            try
            {
            	// A failed lookup or cast to DeviceBrick ends in the catch below.
            	var guiManager = ((DeviceBrick)this.deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH)).guiManager;
            	
            	guiManager.SetFunctionalProperty("CustomLogicPanel", "CompileToPCode", 1);
            }
            catch (Exception)
            {
                m_bResult = false;
            }

            return m_bResult;
        }
    }
}
