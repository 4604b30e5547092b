using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using System;

namespace CommandFunctions
{
    /// <summary>
    /// Function that sends the run-forward command once the project is synchronized.
    /// </summary>
    class Run1 : FunctionService
    {
        private const string _ServiceId = "Run1";
        private const string _functionalModelId = "Run1";
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        /// <summary>
        /// Attribute path whose text must equal SYNCHRONIZED_VALUE before the command is sent.
        /// </summary>
        protected const string _SynchronizedAttributeParametersManagerPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private CommandSender sendCommand;
        SystemDeviceBrick m_systemDevice;
        private const string SYNCHRONIZED_VALUE = "YES";
        private readonly RENLAVO.SysDev.Architecture.IDeviceBrick m_deviceBrick;
        bool m_bResult;

        /// <summary>
        /// Initializes a new instance of the class <see cref="Run1"/>
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public Run1(IArchitectureElement serviceOwner)
            : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            m_deviceBrick = (IDeviceBrick)serviceOwner;
            // Explicitly it must be set to its own ID for identifying its corresponding
            // service element.
            functionModelId = _functionalModelId;
            // Looked up once when the function is created, so every run goes through this same
            // system device.
            this.m_systemDevice = m_deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
            this.sendCommand = new CommandSender(m_systemDevice);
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
                        // The send result decides the outcome, so a cancelled dialog or refused
                        // command returns false.
                        m_bResult = this.sendCommand.SendCommand(DeviceCommand.RunForward);
                    }
                }
                else
                {
                    // An unsynchronized project, a failed send or an exception give false.
                    m_bResult = false;
                }
            }
            catch (Exception msg)
            {
                m_bResult = false;
            }
            return this.m_bResult;
        }
    }
}
