using System;
using ArchitectureLayer.Architecture;
using RENLAVO.FM;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using TeSysTResources.Properties;
using TeSysTUtilities;
using System.ComponentModel;
using System.Threading;

namespace CommandFunctions
{
    /// <summary>
    /// Function to enter Configuration Mode
    /// </summary>
    class EnterConfig : FunctionService, IDisposable
    {
        /// <summary>
        /// Function that switches the device into configuration mode on a worker thread, after
        /// checking that the project is synchronized.
        /// </summary>
        private const string _ServiceId = "Enter Config Mode";
        private const string _functionalModelId = "Enter Config Mode";
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        /// <summary>
        /// Attribute path whose text must equal SYNCHRONIZED_VALUE before any command is sent.
        /// </summary>
        protected const string _SynchronizedAttributeParametersManagerPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        CommandSender sendCommand;
        SystemDeviceBrick m_systemDevice;
        private const string SYNCHRONIZED_VALUE = "YES";
        private BackgroundWorker enterConfigThread;
        private AutoResetEvent autoResetEvent;
        private bool waitForDeviceToGoLiveReturnValue;
        private readonly RENLAVO.SysDev.Architecture.IDeviceBrick m_deviceBrick;
        bool m_bResult;

        /// <summary>
        /// Initializes a new instance of the class Enter config
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public EnterConfig(IArchitectureElement serviceOwner)
            : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            // The owner must be an IDeviceBrick; any other element makes this cast throw.
            m_deviceBrick = (IDeviceBrick)serviceOwner;
            // Explicitly it must be set to its own ID for identifying its corresponding
            // service element.
            functionModelId = _functionalModelId;

            this.m_systemDevice = m_deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
            this.sendCommand = new CommandSender(m_systemDevice);
            this.InitializeenterConfigThread();
            // Created unsignalled so WaitOne in ExecuteFunction blocks until the worker has
            // finished.
            this.autoResetEvent = new AutoResetEvent(false);
        }

        /// <summary>
        /// To Initialize the background worker thread for enter config
        /// </summary>
        private void InitializeenterConfigThread()
        {
            enterConfigThread = new BackgroundWorker();
            enterConfigThread.WorkerSupportsCancellation = true;
            enterConfigThread.DoWork += new DoWorkEventHandler(enterConfigThread_DoWork);
            enterConfigThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.enterConfigThread_RunWorkerCompleted);
        }

        /// <summary>
        /// To perform operation when EnterConfig run worker thread is completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void enterConfigThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Raised on success, exception and cancel alike, so the waiting ExecuteFunction is
            // always released.
            this.autoResetEvent.Set();
        }

        /// <summary>
        /// To perform operation on EnterConfig run worker thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void enterConfigThread_DoWork(object sender, DoWorkEventArgs e)
        {
            m_bResult = true;
            bool synchCheck = false;
            try
            {
                string synchronized = ((ParametersManager.Valorizations.Attributes.Enum.EnumAttribute<uint>)this.m_systemDevice.ExtraDataParametersManager.GetAttribute(_SynchronizedAttributeParametersManagerPath)).AsString();

                if (synchronized == SYNCHRONIZED_VALUE)
                {
                    synchCheck = true;
                }

                if (synchCheck)
                {
                    if (this.sendCommand != null)
                    {
                        // The result of SendCommand decides the outcome; a cancelled dialog or
                        // failed write counts as failure.
                        m_bResult = this.sendCommand.SendCommand(ConfigState.Enter);
                    }
                }
                else
                {
                    m_bResult = false;
                }
            }
            catch (Exception msg)
            {
                m_bResult = false;
            }
            // Handed over through a field because ExecuteFunction reads it only after the
            // completion event.
            this.waitForDeviceToGoLiveReturnValue = m_bResult;
        }

        /// <summary>
        /// Determines if the function can run or not.
        /// </summary>
        /// <param name="arguments">Arguments value. Use 'null' for unneeded arguments.</param>
        /// <returns>
        /// True if the service can run. Otherwise, False.
        /// </returns>
        public override bool BeforeRun(params object[] arguments)
        {
            m_bResult = true;
            return this.m_bResult;
        }
        /// <summary>
        /// Executes the function.
        /// </summary>
        /// <returns>
        /// True in case of success. False in other case.
        /// </returns>
        protected override bool ExecuteFunction()
        {
            this.m_bResult = true;
            // RunWorkerAsync throws if the worker is still busy, so two overlapping calls on one
            // instance are not supported.
            this.enterConfigThread.RunWorkerAsync();
            // Blocks the calling thread until RunWorkerCompleted runs, so the call behaves as
            // synchronous.
            this.autoResetEvent.WaitOne();
            this.m_bResult = this.waitForDeviceToGoLiveReturnValue;
            return this.m_bResult;
        }

        /// <summary>
        /// To Dispose off the EnterConfig background worker
        /// </summary>
        public void Dispose()
        {
            this.enterConfigThread.Dispose();
        }
    }
}
