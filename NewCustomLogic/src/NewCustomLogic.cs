/*
 * Runs a device function service in two steps. BeforeRun asks the kernel's services manager to
 * activate the custom-logic tab on the controller view. ExecuteFunction then sets a functional
 * property on the system device's GUI manager from a separate STA thread. Both methods set the
 * shared m_bResult flag to true first; the worker clears it on any exception, and ExecuteFunction
 * reads it only after joining that worker.
 */
using System;
using System.Threading;

using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Architecture;

namespace NewCustomLogic
{
    class NewCustomLogic : RENLAVO.SysDev.Device.FunctionService
    {
        #region Constants

        private const string _ServiceId = "NewCustomLogic";

        private const string _functionalModelId = "NewCustomLogic";

        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private const string NEW_FILE = "NewFile";
        #endregion

        #region Members

        private readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Shared between ExecuteFunction and its worker thread; the Join in ExecuteFunction makes
        /// the worker's write visible before the flag is returned.
        /// </summary>
        private bool m_bResult;

        #endregion


        public NewCustomLogic(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner)
            : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            // An owner of any other type makes this cast throw InvalidCastException.
            this.deviceBrick = (RENLAVO.SysDev.Architecture.IDeviceBrick)serviceOwner;
            this.functionModelId = _functionalModelId;
        }

        /// <summary>
        /// Implements the virtual method DD.SysDev.Device.Function.BeforeRun
        /// dedicated to handling behaviors which must be executed
        /// before calling the function method (execute)
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns>True if this device to run correctly</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;

            // The call's outcome is not checked, so BeforeRun returns true whenever this line does
            // not throw.
            deviceBrick.Kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ActivateTab", new object[] { "DEV#CONTROLLER", "CustomLogicTabPage" });

            return this.m_bResult;
        }

        private void StartInNewThread()
        {
            try
            {
                // set FunctionalPanel functions
                RENLAVO.SysDev.Architecture.DeviceBrick sdBrick = (RENLAVO.SysDev.Architecture.DeviceBrick)deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                // Failures here or in the lookup and cast above are caught below and reported as
                // false instead of escaping the thread.
                sdBrick.guiManager.SetFunctionalProperty("CustomLogicPanel", NEW_FILE, 1);
            }
            catch (Exception)
            {
                this.m_bResult = false;
            }
        }

        /// <summary>
        /// Execution function of the NewCustomLogic service
        /// </summary>
        /// <returns>True if this function to execute correctly</returns>
        protected override bool ExecuteFunction()
        {
            m_bResult = true;

            Thread t = new Thread(new ThreadStart(this.StartInNewThread));
            // The apartment state must be set before Start, or SetApartmentState throws.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            
            return this.m_bResult;
        }
    }
}
