namespace TeSysTUtilities
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;
    using RENLAVO.SysDev.Architecture;
    using ParametersManager.Valorizations.Attributes;
    using TeSysTResources.Properties;
    using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

    /// <summary>
    /// Implementation of Warm reset management for TeSysT devices family
    /// </summary>
    public sealed class WarmResetHandler : IDisposable
    {
        private readonly SystemDeviceBrick systemDevice = null;
        private readonly IReadWriteUtils readWriteUtils = null;
        private readonly bool isDevicePowerCycleInfoProgressDisplayed = false;
        private BackgroundWorker devicePowerCycleThread = null;

        private const int MAX_RETRY_CONNECT_ATTEMPT = 3;
        private const int DEVICE_RESET_TIME = 10000;
        private const string REG_TO_READ = "600"; // TeSys T BSC - For Legacy Functions refer equipment specification

        private bool waitForDeviceToGoLiveReturnValue = false;
        private AutoResetEvent autoResetEvent = null;
        private Int16Attribute progressBarValueAttribute = null;

        private const uint MAX_PROGRESS_VALUE = 100;

        private string currentOperationLabelValue = string.Empty;
        private StringAttribute currentOperationLabelAttribute = null;

        private const string PROGRESSBARVALUE_PATH = "MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value";
        private const string CURRENTOPERATION_LABEL = "MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";
        private IAttribute editingMode;

        /// <summary>
        /// Initializes a new instance of <see cref="WarmResetHandler"/> class.
        /// </summary>
        /// <param name="systemDevice">System device under test</param>
        /// <param name="readWriteUtils">Read Write utilities</param>
        /// <param name="isDevicePowerCycleInfoProgressDisplayed">flag controlling the progress notification of the operating</param>
        public WarmResetHandler(SystemDeviceBrick systemDevice, IReadWriteUtils readWriteUtils, bool isDevicePowerCycleInfoProgressDisplayed)
        {
            this.systemDevice = systemDevice;
            this.readWriteUtils = readWriteUtils;
            this.isDevicePowerCycleInfoProgressDisplayed = isDevicePowerCycleInfoProgressDisplayed;

            InitializeDevicePowerCycleThread();

            // Class to have wait till we poll from device
            this.autoResetEvent = new AutoResetEvent(false);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="WarmResetHandler"/> class.
        /// </summary>
        ~WarmResetHandler()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes the resource of this object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Close WarmResetHandler
        /// </summary>
        public void Close()
        {
            // Same effect as Dispose. Calling both is harmless for the finalizer because it is
            // already suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Pause the connect service
        /// </summary>
        /// <returns>True if service has been paused, false elsewhere.</returns>
        public bool PauseConnectService()
        {
            bool returnValue = false;

            // Progress is shown before pausing, so the bar and the editing lock apply even when
            // the pause service is not registered.
            ShowProgress();

            // When the service is not registered, nothing is executed and the method reports
            // false.
            if (systemDevice.Kernel.ServicesManager.SynchronousServiceRegistered("PauseConnect"))
            {
                object[] retObj = systemDevice.Kernel.ServicesManager.ExecuteInternalService("PauseConnect", new object[] { });

                if ((retObj != null) && (retObj.Length > 0))
                {
                    // Only the first returned element is used. A null or empty result keeps false.
                    returnValue = (bool)retObj[0];
                }
            }

            // Progress steps are 20 when shown, 50 after the pause, 80 after the reset delay, and
            // 100 then 0 when hidden.
            NotifyProgress(50);

            return returnValue;
        }

        /// <summary>
        /// Resume connect services
        /// </summary>
        /// <returns>True if service has been continued, false elsewhere.</returns>
        public bool ContinueServices()
        {
            bool returnValue = false;

            if (systemDevice.Kernel.ServicesManager.SynchronousServiceRegistered("ContinueConnect"))
            {
                object[] retObj = systemDevice.Kernel.ServicesManager.ExecuteInternalService("ContinueConnect", new object[] { });

                if ((retObj != null) && (retObj.Length > 0))
                {
                    returnValue = (bool)retObj[0];
                }
            }

            // Progress is hidden even when resuming fails, so the editing lock is always released
            // here.
            HideProgress();

            return returnValue;
        }

        /// <summary>
        /// Method to wait till device is live
        /// </summary>
        /// <returns>returns true if device is live; false if device is offline in the maximum configured time</returns>
        public bool WaitForDeviceToGoLive()
        {
            // BackgroundWorker throws InvalidOperationException if this is called while a previous
            // run is still busy, so calls must not overlap.
            this.devicePowerCycleThread.RunWorkerAsync();
            // Waits on the calling thread, pumping window messages so the completion handler can
            // run, until it sets the event; the method returns only after polling has ended with
            // success or cancellation.
            while (!this.autoResetEvent.WaitOne(100))
            {
                Application.DoEvents();
            }

            return this.waitForDeviceToGoLiveReturnValue;
        }

        /// <summary>
        /// Method  to notify the Warm reset class to handle the OPTIMELOST at protocol level (Octets received != octets decoded)
        /// </summary>
        public void NotifyConnectionLoss()
        {
            // Acts only when the last wait failed or no wait has set the flag yet, so protocol
            // losses during polling are ignored.
            if (!this.waitForDeviceToGoLiveReturnValue)
            {
                systemDevice.ProtocolManager.SetTimeoutFlag(true);
            }
        }

        /// <summary>
        /// Internal Dispose implementation
        /// </summary>
        /// <param name="disposing"> to indicate which resources to free (true = managed, false = native)</param>
        private void Dispose(bool disposing)
        {
            // The finalizer path passes false, so the worker and the event are released only
            // through Dispose or Close.
            if (disposing)
            {
                this.devicePowerCycleThread.Dispose();
                this.autoResetEvent.Close();
            }
        }

        /// <summary>
        /// Method to initilaize the Device Power Cycle Thread and its event handlers
        /// </summary>
        private void InitializeDevicePowerCycleThread()
        {
            // Thread for Power Cycle (Soft reset)
            this.devicePowerCycleThread = new BackgroundWorker();
            // Needed for CancelAsync in OperationTimeoutCallback. Without it, the timeout branch
            // would never stop polling.
            this.devicePowerCycleThread.WorkerSupportsCancellation = true;
            this.devicePowerCycleThread.DoWork += new DoWorkEventHandler(DevicePowerCycleThreadDoWork);
            this.devicePowerCycleThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DevicePowerCycleThreadWorkerCompleted);
        }

        /// <summary>
        /// Method to poll for device restart
        /// </summary>
        /// <param name="sender">backgroundworker sender</param>
        /// <param name="eventArgs">event argumensts</param>
        private void DevicePowerCycleThreadDoWork(object sender, DoWorkEventArgs eventArgs)
        {
            BackgroundWorker backgroundWorker = sender as BackgroundWorker;

            ushort value = 0;
            int retryCounter = 0;

            // Set to true before polling starts, so NotifyConnectionLoss does not raise the
            // timeout flag while the device is expected to be offline. It becomes false only when
            // retries run out.
            this.waitForDeviceToGoLiveReturnValue = true;

            bool success = true;
            // Gives the device a fixed 10000 ms (10 s) to reboot before the first read, so early
            // reads are not spent on a device still restarting.
            System.Threading.Thread.Sleep(DEVICE_RESET_TIME);

            this.NotifyProgress(80);

            // Try reading a register to check whether device is Live
            success = readWriteUtils.ReadRegister(ref value, new object[] { REG_TO_READ });

            // Retry until success or cancelled (escape to timeout)
            while (!success)
            {
                if (backgroundWorker.CancellationPending == true)
                {
                    eventArgs.Cancel = true;
                    break;
                }

                // Try again reading register
                success = readWriteUtils.ReadRegister(ref value, new object[] { REG_TO_READ });

                if (success)
                {
                    break;
                }

                // Fix for Time stamped event buffer reset - Reset LastReceiveTime to anticipate end of polling
                systemDevice.ProtocolManager.SetTimeoutFlag(false);

                retryCounter++;

                // The first read plus three failed retries means four reads in total before
                // cancellation is requested. The loop then leaves at the next CancellationPending
                // check.
                if (retryCounter == MAX_RETRY_CONNECT_ATTEMPT)
                {
                    OperationTimeoutCallback();
                }
            }
        }

        /// <summary>
        /// Method to signal autoreset event to indicate device is live and poll completed
        /// </summary>
        /// <param name="sender">backgroundworker sender</param>
        /// <param name="eventArgs">event arguments</param>
        private void DevicePowerCycleThreadWorkerCompleted(object sender, RunWorkerCompletedEventArgs eventArgs)
        {
            this.autoResetEvent.Set();

            // Pumps pending window messages so the status bar repaints after the wait ends.
            Application.DoEvents();
        }

        /// <summary>
        /// Handle event when process timeout
        /// </summary>
        private void OperationTimeoutCallback()
        {
            // With cancellation unsupported, the return value would stay true and polling would
            // not be stopped.
            if (this.devicePowerCycleThread.WorkerSupportsCancellation)
            {
                // Cleared before CancelAsync so the caller of WaitForDeviceToGoLive sees false
                // once the completion handler releases it.
                this.waitForDeviceToGoLiveReturnValue = false;
                this.devicePowerCycleThread.CancelAsync();
            }
        }

        /// <summary>
        /// Shows the progress to the user
        /// </summary>
        private void ShowProgress()
        {
            if (this.isDevicePowerCycleInfoProgressDisplayed)
            {
                this.editingMode = this.systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#EditingMode");
                // Editing stays locked until HideProgress sets it back to true. That happens only
                // in ContinueServices, so each PauseConnectService needs a matching
                // ContinueServices.
                this.editingMode.ChangeFrom(this, false);

                this.progressBarValueAttribute = (Int16Attribute)this.systemDevice.ExtraDataParametersManager.GetAttribute(PROGRESSBARVALUE_PATH);
                this.currentOperationLabelAttribute = (StringAttribute)this.systemDevice.ExtraDataParametersManager.GetAttribute(CURRENTOPERATION_LABEL);

                // The label text comes from resources in the current UI culture of the calling
                // thread.
                this.currentOperationLabelValue = Resources.ResourceManager.GetString(
                                                                                        "PROGRESS_WAIT",
                                                                                        System.Threading.Thread.CurrentThread.CurrentUICulture);

                this.NotifyProgress(20);

                this.currentOperationLabelAttribute.ChangeFrom(this, this.currentOperationLabelValue);

                // Lets the status bar show the label and the 20% value before the blocking pause
                // service runs.
                Application.DoEvents();
            }
        }

        /// <summary>
        ///  Hides the progress
        /// </summary>
        private void HideProgress()
        {
            if (this.isDevicePowerCycleInfoProgressDisplayed)
            {
                this.currentOperationLabelAttribute.ChangeFrom(this, string.Empty);
                // Shows completion briefly, then resets the bar to 0 for the next operation.
                this.NotifyProgress(100);
                this.NotifyProgress(0);

                this.editingMode.ChangeFrom(this, true);
            }
        }

        /// <summary>
        /// Notifies the progress
        /// </summary>
        /// <param name="current">Current value</param>
        private void NotifyProgress(uint current)
        {
            if (this.isDevicePowerCycleInfoProgressDisplayed)
            {
                ushort value = 0;

                // Any value of 100 or more shows as 100.
                if (current >= MAX_PROGRESS_VALUE)
                {
                    value = 100;
                }
                else
                {
                    value = (ushort)((current * MAX_PROGRESS_VALUE) / MAX_PROGRESS_VALUE);
                }

                this.progressBarValueAttribute.ChangeFromString(this, value.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
