using ArchitectureLayer.Architecture;
using System;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Architecture;
using System.Diagnostics;
using System.Reflection;
using System.IO;

namespace LaunchFirmwareUpdater
{
    public class LaunchFirmwareUpdater : FunctionService, IDisposable
    {
        private const string _ServiceId = "LaunchFirmwareUpdater";

        private const string _functionalModelId = "LaunchFirmwareUpdater";

        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

        private readonly IDeviceBrick deviceBrick;

        private bool m_bResult;

        private Process firmwareUpdaterProcess;

        #region INTERFACE

        /// <summary>
        /// Process of the firmware updater, used to close it in case of inopportune closing of the GUI
        /// </summary>
        public Process FirmwareUpdaterProcess
        {
            get { return firmwareUpdaterProcess; }
            set { firmwareUpdaterProcess = value; }
        }

        #endregion INTERFACE

        private bool IsFirstRun = true;

        /// <summary>
        /// Constructs a new instance of the firmware updater launcher
        /// </summary>
        /// <param name="serviceOwner"> The owner of this new function service</param>
        public LaunchFirmwareUpdater(IArchitectureElement serviceOwner)
            : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            this.deviceBrick = (IDeviceBrick)serviceOwner;

            this.functionModelId = _functionalModelId;
        }

        // tying to kill process when the GUI was inopportunely closed
        private void curInstOFCustLogPanel_Disposed(object sender, System.EventArgs e)
        {
            // HasExited throws if the Process was never started, so this check relies on a process
            // only being assigned here after Start was called or attempted.
            if (firmwareUpdaterProcess != null && !firmwareUpdaterProcess.HasExited)
            {
                firmwareUpdaterProcess.Kill();
            }
        }

        /// <summary>
        ///  Copy the parameters to execute the service
        /// </summary>
        /// <param name="arguments">Arguments</param>
        public override bool BeforeRun(params Object[] arguments)
        {
            // put a reference to the function in the GUI so we can close the firmware updater
            // when the GUI is closed, as it is not closed by the device
            if (IsFirstRun)
            {
                try
                {
                    // Registration is attempted only once; if the lookup or registration throws,
                    // the failure is swallowed and never retried because IsFirstRun is cleared
                    // anyway.
                    SystemDeviceBrick systemDevice = deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);

                    // The GUI receives this instance so that it can end the programmer later
                    // through the Disposed handler.
                    systemDevice.guiManager.SetFunctionalProperty("CustomLogicPanel", "CloseFirmwareUpdater", this);
                }
                catch (Exception)
                {

                }

                IsFirstRun = false;
            }

            return base.BeforeRun(string.Empty);
        }

        /// <summary>
        /// Launch Firmware Updater
        /// </summary>
        /// <returns></returns>
        protected override bool ExecuteFunction()
        {
            this.m_bResult = true;

            try
            {
                //Start du programmeur de firmware
                if (firmwareUpdaterProcess == null || firmwareUpdaterProcess.HasExited)
                {
                    firmwareUpdaterProcess = new Process();

                    ProcessStartInfo processStartInfo = new ProcessStartInfo();

                    // The tool is expected in a TeSysProgrammer folder next to this assembly, not
                    // next to the host executable.
                    processStartInfo.FileName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\TeSysProgrammer\\TeSysProgTool.exe";
                    firmwareUpdaterProcess.StartInfo = processStartInfo;
                    firmwareUpdaterProcess.Start();
                }
            }
            catch (Exception)
            {
                // Any failure to start, such as a missing executable, is reported only as a false
                // result.
                m_bResult = false;
            }

            return m_bResult;
        }


        public void Dispose()
        {
            if (firmwareUpdaterProcess != null)
            {
                // Disposing releases the process handle but does not stop the running tool.
                firmwareUpdaterProcess.Dispose();
            }
        }
    }
}
