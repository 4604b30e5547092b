using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using RENLAVO.FM;
using TeSysTUtilities;
using TeSysTResources.Properties;

namespace CommandFunctions
{
    /// <summary>
    /// Function that toggles remote or local control and then shows the state the device reports.
    /// </summary>
    class RemoteLocal : FunctionService
    {
        private const string _ServiceId = "RemoteLocal";
        private const string _functionalModelId = "RemoteLocal";
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        /// <summary>
        /// Attribute path whose text must equal SYNCHRONIZED_VALUE before the toggle is sent.
        /// </summary>
        protected const string _SynchronizedAttributeParametersManagerPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private CommandSender sendCommand;
        SystemDeviceBrick m_systemDevice;
        private const string SYNCHRONIZED_VALUE = "YES";
        bool m_bResult;
        private readonly RENLAVO.SysDev.Architecture.IDeviceBrick m_deviceBrick;

        /// <summary>
        /// Initializes a new instance of the class RemoteLocal.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public RemoteLocal(IArchitectureElement serviceOwner) : base(_ServiceId, _functionalModelId, serviceOwner)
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
                        // The status is read back only when the toggle was accepted; a refused
                        // toggle shows no result and returns false.
                        if (this.sendCommand.SendCommand(DeviceCommand.RemoteLocal))
                        {
                            bool isInRemoteLocal = false;
                            // When the state cannot be determined, no status dialog is shown and
                            // the method still returns true.
                            if (this.IsInRemoteMode(ref isInRemoteLocal))
                            {
                                MsgConf configMsg = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, Resources.ResourceManager.GetString("MENUID_COMMANDSEND", System.Threading.Thread.CurrentThread.CurrentUICulture));
                                List<string> configMsgList = new List<string>();
                                if (isInRemoteLocal)
                                    configMsgList.Add(Resources.ResourceManager.GetString("STATUS_REMOTE", System.Threading.Thread.CurrentThread.CurrentUICulture));
                                else
                                    configMsgList.Add(Resources.ResourceManager.GetString("STATUS_LOCAL", System.Threading.Thread.CurrentThread.CurrentUICulture));
                                m_systemDevice.FunctionManager.DisplayMessageDialogBox(configMsg, configMsgList);
                            }
                        }
                        else
                        {
                            m_bResult = false;
                        }
                    }
                }
                else
                {
                    // An unsynchronized project, a refused toggle or an exception give false.
                    m_bResult = false;
                }
            }
            catch (Exception msg)
            {
                m_bResult = false;
            }
            return this.m_bResult;
        }

        /// <summary>
        /// Check whether the device is in remote mode or local mode.
        /// </summary>
        /// <param name="isInRemoteLocal">true if remote else false represents local.</param>
        /// <returns>true if able to read register successfully else false.</returns>
        private bool IsInRemoteMode(ref bool isInRemoteLocal)
        {
            IReadWriteUtils readWriteUtils = null;
            try
            {
                readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(m_systemDevice);
                readWriteUtils.ConnectToDevice();

                ushort value1199 = 0;
                ushort value1021 = 0;
                ushort value1024 = 0;

                // Register 1199 decides which status register is meaningful: 1 selects 1021 and 2
                // selects 1024.
                if (readWriteUtils.ReadRemoteLocalRegister("1199", ref value1199))
                {
                    if (value1199 == 1)
                    {
                        if (readWriteUtils.ReadRemoteLocalRegister("1021", ref value1021))
                        {
                            // Bit 4 means remote and bit 5 means local; bit 4 is checked first, so
                            // remote wins when both are set.
                            if (RegisterUtilities.GetBitState(value1021, 4))
                            {
                                isInRemoteLocal = true;
                                return true;
                            }
                            else if (RegisterUtilities.GetBitState(value1021, 5))
                            {
                                isInRemoteLocal = false;
                                return true;
                            }
                        }
                    }
                    else if (value1199 == 2)
                    {
                        if (readWriteUtils.ReadRemoteLocalRegister("1024", ref value1024))
                        {
                            // Here bit 10 means remote and bit 11 means local, again checked
                            // remote first.
                            if (RegisterUtilities.GetBitState(value1024, 10))
                            {
                                isInRemoteLocal = true;
                                return true;
                            }
                            else if (RegisterUtilities.GetBitState(value1024, 11))
                            {
                                isInRemoteLocal = false;
                                return true;
                            }
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                if (readWriteUtils != null)
                {
                    readWriteUtils.DisconnectFromDevice();
                }
            }
            // Reached when neither bit is set, a read fails or 1199 holds another value;
            // isInRemoteLocal is then left unchanged.
            return false;
        }
    }
}
