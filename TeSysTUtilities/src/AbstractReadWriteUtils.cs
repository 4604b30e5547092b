using System;
using System.Collections;
using System.Collections.Generic;

using ParametersManager;
using ParametersManager.Valorizations.Attributes.Enum;

using SysDev = RENLAVO.SysDev;
using ProtocolsMgr = RENLAVO.ProtMgr;
using SysDevArchitecture = RENLAVO.SysDev.Architecture;

using Messenger = RENLAVO.FM;
using System.Threading;
using TeSysTResources.Properties;

namespace TeSysTUtilities
{
    /// <summary>
    /// Exposes the ReadWrite utilities which will be used by the
    /// SD functions for accessing the target registers.
    /// </summary>
    public abstract class AbstractReadWriteUtils : IReadWriteUtils
    {
        #region Constructors

        /// <summary>
        /// Used for instantiating the AbstractReadWriteUtils class.
        /// </summary>
        protected AbstractReadWriteUtils()
        {
        }

        #endregion Constructors

        #region Private Consts

        /// <summary>
        /// Channel identifier of the network port.
        /// </summary>
        private const ushort CHANNELID_NET = 1;

        /// <summary>
        /// Channel identifier of the HMI port.
        /// </summary>
        private const ushort CHANNELID_HMI = 2;

        /// <summary>
        /// Channel identifier of the expansion port.
        /// </summary>
        private const ushort CHANNELID_EXP = 3;

        #endregion Private Consts

        #region Protected Members

        /// <summary>
        /// Used for identifying the connection.
        /// </summary>
        protected string msConnectionId;

        /// <summary>
        /// Used for storing the Protocols Manager Object Reference.
        /// </summary>
        protected ProtocolsMgr.Architecture.IProtocolsManagerPort protocolsManager;

        /// <summary>
        /// Represents whether the device is connected
        /// </summary>
        private const string CONNECTION_STATUS_PATH = @"MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        #endregion Protected Members

        #region Public Methods

        #region Connection Functions

        /// <summary>
        /// Connects to the device.
        /// </summary>
        /// <returns>Returns whether the connection is aquired.</returns>
        public abstract bool ConnectToDevice();

        /// <summary>
        /// Disconnects to the device.
        /// </summary>
        /// <returns>Returns whether the connection is Disconnected.</returns>
        public bool DisconnectFromDevice()
        {
            // Starts as success, so a skipped disconnect (no connection id, or the port in
            // timeout) still reports true; only an exception from the port turns it false.
            bool isDisconnected = true;
            Logger.Instance.LogMessage(this, "Start : Disconnect", DateTime.Now);
            try
            {
                // A port already in timeout is not asked to disconnect, which would likely wait
                // again for the full time-out.
                if (this.msConnectionId != null && this.protocolsManager.IsInTimeout() != true)
                {
                    // A null id is ruled out above, but an empty id still passes that test, so
                    // this check stops an empty id from reaching the port.
                    if (!string.IsNullOrEmpty(this.msConnectionId))
                    {
                        // The port receives the connection id and the time-out in milliseconds
                        // (30000 by default) as an untyped argument array.
                        this.protocolsManager.Disconnect(new object[] { this.msConnectionId, miTimeOut });
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while disconnecting is swallowed and reported only through the
                // return value.
                isDisconnected = false;
            }
            finally
            {
                // The end marker is logged even when the disconnect throws, so every start entry
                // has a matching end entry.
                Logger.Instance.LogMessage(this, "End : Disconnect", DateTime.Now);
            }
            // True also means that no disconnect was needed.
            return isDisconnected;
        }
        #endregion Connection Functions

        #region Read Functions

        /// <summary>
        /// Reads  Register.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <param name="regInfo">regInfo</param>
        /// <returns>Returns whether the read is successful.</returns>
        public abstract bool ReadRegister(ref ushort registerData, params object[] regInfo);

        /// <summary>
        /// Reads Reset Mode Register.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful.</returns>
        public abstract bool ReadResetModeRegister(ref ushort registerData);

        /// <summary>
        /// Reads Status Register..
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful.</returns>
        public abstract bool ReadStatusRegister(ref ushort registerData);

        /// <summary>
        /// Reads Channel Register.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful.</returns>
        public abstract bool ReadChannelRegister(ref ushort registerData);

        /// <summary>
        /// Reads Configure Register.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful.</returns>
        public abstract bool ReadConfigRegister(ref ushort registerData);

        /// <summary>
        /// Reads Token Register.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful.</returns>
        public abstract bool ReadTokenRegister(ref ushort registerData);

        /// <summary>
        /// Reads Logic Mem Space Register.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful.</returns>
        public abstract bool ReadLogicMemSpaceRegister(ref ushort registerData);

        /// <summary>
        /// Reads Program Details Block
        /// </summary>
        /// <returns>Returns the program details.</returns>
        public abstract ushort[] ReadProgramDetailsBlock();

        /// <summary>
        /// Reads Program Block.
        /// </summary>
        /// <returns>Returns the program block.</returns>
        public abstract ushort[] ReadProgramBlock();

        /// <summary>
        /// Reads Controller Info.
        /// </summary>
        /// <returns>Returns the Controller Info.</returns>
        public abstract ArrayList ReadControllerInfo();

        /// <summary>
        /// Reads Network Info.
        /// </summary>
        /// <returns>Returns the Network Info.</returns>
        public abstract ArrayList ReadNetworkInfo();

        /// <summary>
        /// Reads  Expansion Info.
        /// </summary>
        /// <returns>Returns the Expansion Info.</returns>
        public abstract ArrayList ReadExpansionInfo();

        /// <summary>
        /// Reads Expansion Info.
        /// </summary>
        /// <returns>Returns the Expansion Info.</returns>
        public abstract ArrayList ReadExpandInfo();

        /// <summary>
        /// Reads Application Info.
        /// </summary>
        /// <returns>Returns the Application Info.</returns>
        public abstract ArrayList ReadApplicationInfo();

        /// <summary>
        /// Reads Remote Local state.
        /// </summary>
        /// <param name="registerAdd">registerAdd</param>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful.</returns>
        public abstract bool ReadRemoteLocalRegister(string registerAdd, ref ushort registerData);

        /// <summary>
        /// Reads Fault Reset.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful.</returns>
        public abstract bool ReadFaultResetRegister(ref ushort registerData);

        /// <summary>
        /// Reads Command Register3.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful.</returns>
        public abstract bool ReadCommandRegister3(ref ushort registerData);

        /// <summary>
        /// Reads Password.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful.</returns>
        public abstract bool ReadPasswordRegister(ref ushort registerData);

        /// <summary>
        /// Reads Magelis.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful.</returns>
        public abstract bool ReadMagelisRegister(ref ushort registerData);

        /// <summary>
        /// Reads Date Register 1
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful</returns>
        public abstract bool ReadDateRegister1(ref ushort registerData);

        /// <summary>
        /// Reads Date Register 2
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful</returns>
        public abstract bool ReadDateRegister2(ref ushort registerData);

        /// <summary>
        /// Reads Date Register 3
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful</returns>
        public abstract bool ReadDateRegister3(ref ushort registerData);

        /// <summary>
        /// Reads Date Register 4
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the read is successful</returns>
        public abstract bool ReadDateRegister4(ref ushort registerData);
        #endregion Read Functions

        #region Write Functions

        /// <summary>
        /// Writes Register.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <param name="regInfo">regInfo</param>
        /// <returns>Returns whether the write is successful.</returns>
        public abstract bool WriteRegister(ushort registerData, params object[] regInfo);

        /// <summary>
        /// Writes Configure Register.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the write is successful.</returns>
        public abstract bool WriteConfigRegister(ushort registerData);

        /// <summary>
        /// Writes Window Type Register.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the write is successful.</returns>
        public abstract bool WriteWindowTypeRegister(ushort registerData);

        /// <summary>
        /// Writes Offset Register.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the write is successful.</returns>
        public abstract bool WriteOffsetRegister(ushort registerData);

        /// <summary>
        /// Writes Token Register.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the write is successful.</returns>
        public abstract bool WriteTokenRegister(ushort registerData);

        /// <summary>
        /// Writes Program Block.
        /// </summary>
        /// <param name="codes">codes</param>
        /// <returns>Returns whether the write is successful.</returns>
        public abstract bool WriteProgramBlock(ushort[] codes);

        /// <summary>
        /// Transfers To Frame.
        /// </summary>
        /// <param name="data">data</param>
        /// <returns>Returns whether the write is successful.</returns>
        public abstract bool TransferToFrame(ushort[] data);

        /// <summary>
        /// Releases Token.
        /// </summary>
        /// <param name="data">data</param>
        /// <returns>Returns whether the release is successful.</returns>
        public abstract bool ReleaseToken(ushort[] data);

        /// <summary>
        /// Writes Command Register1.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the write is successful.</returns>
        public abstract bool WriteCommandRegister1(ushort registerData);

        /// <summary>
        /// Writes Command Register2.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the write is successful.</returns>
        public abstract bool WriteCommandRegister2(ushort registerData);

        /// <summary>
        /// Writes Command Register3.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the write is successful.</returns>
        public abstract bool WriteCommandRegister3(ushort registerData);
        /// <summary>
        /// Writes Fault Reset.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the write is successful.</returns>
        public abstract bool WriteFaultResetRegister(ushort registerData);

        /// <summary>
        /// Writes Password.
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the write is successful.</returns>
        public abstract bool WritePasswordRegister(ushort registerData);

        /// <summary>
        /// Writes Magelis.
        /// </summary>
        /// <param name="registerData1">registerData1</param>
        /// <param name="registerData2">registerData2</param>
        /// <returns>Returns whether the write is successful.</returns>
        public abstract bool WriteMagelisRegister(ushort registerData1, ushort registerData2);

        /// <summary>
        /// Writes Date Register 1
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the write is successful</returns>
        public abstract bool WriteDateRegister1(ushort registerData);

        /// <summary>
        /// Writes Date Register 2
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the write is successful</returns>
        public abstract bool WriteDateRegister2(ushort registerData);

        /// <summary>
        /// Writes Date Register 3
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the write is successful</returns>
        public abstract bool WriteDateRegister3(ushort registerData);

        /// <summary>
        /// Writes Date Register 4
        /// </summary>
        /// <param name="registerData">registerData</param>
        /// <returns>Returns whether the write is successful</returns>
        public abstract bool WriteDateRegister4(ushort registerData);

        #endregion Write Functions

        #region CanLaunchDownload

        /// <summary>
        /// Check if the connected device is read only and download of
        /// the parameters will be possible
        /// </summary>
        /// <param name="systemDevice">systemDevice</param>
        /// <returns>Returns whether the download is possible.</returns>
        public bool CanLaunchDownload(SysDev.Architecture.SystemDeviceBrick systemDevice)
        {
            // Each failing check clears this flag; the port checks return at once, while the
            // motor-running check only blocks the unlock write.
            bool canDownload = true;
            // The result of the connect is not checked, so a failed connect shows up later as
            // failed or zero register reads.
            ConnectToDevice(); //connect to device

            //For details on the registers and bits used for protections,
            //refer OQLiveData.xml/OQApplication.xml 
            #region Read _NWPortProtectionBit/_HMIEngToolProtectionBit

            //Read 3390
            ushort _ProhibitedAccess = 0;
            // This value is read once and used twice: for the port protection bits and, later, as
            // the base of the write that unlocks parameters. A failed read leaves it 0.
            ReadConfigRegister(ref _ProhibitedAccess);

            //Read connected port - 3A6
            ushort _portValue = 0;
            // A port value of 0, or a failed read, means the connected channel is unknown, so the
            // download is refused before any protection bit is tested.
            if (!ReadChannelRegister(ref _portValue) || _portValue == 0)
            {
                // Every early return below must disconnect first, because the connection was
                // opened at the top of this method.
                canDownload = false;

                //display a popup showing report
                Messenger.MsgConf msgProperties = new Messenger.MsgConf(Messenger.MsgIco.Error, Messenger.MsgStyle.YesNo, Messenger.MsgBt.Yes, Resources.ResourceManager.GetString("MENUID_TRANSFPC2D", Thread.CurrentThread.CurrentUICulture));
                // Two lines are shown: the status failure and the refused transfer.
                List<string> messageLines = new List<string>();
                messageLines.Add(Resources.ResourceManager.GetString("REPORT_STATUSNOK", Thread.CurrentThread.CurrentUICulture));
                messageLines.Add(Resources.ResourceManager.GetString("REPORT_TRANSFPC2DNOK", Thread.CurrentThread.CurrentUICulture));
                // The dialog is only a report; its Yes/No answer is not read and does not change
                // the result.
                systemDevice.FunctionManager.DisplayMessageDialogBox(msgProperties, messageLines);

                // Disconnects before the early return so the connection opened above is not left
                // open.
                DisconnectFromDevice();

                //return 
                return canDownload;
            }

            //Need to verify HMI/NW adapter state in case port value is 1,2 or 3.
            bool accessStatus = true;
            // Ports 2 and 3 (HMI and expansion channels) share the HMI/engineering tool bit 9;
            // port 1 (network) uses bit 10. Any other nonzero value leaves accessStatus true and
            // skips this check.
            if(_portValue == CHANNELID_HMI || _portValue == CHANNELID_EXP)
            {
                // A clear bit makes accessStatus false and blocks the download.
                accessStatus = RegisterUtilities.GetBitState(_ProhibitedAccess, _HMIEngToolProtectionBit);
            }
            else if (_portValue == CHANNELID_NET)
            {
                // Bit 10 of the same config word is tested for the network port.
                accessStatus = RegisterUtilities.GetBitState(_ProhibitedAccess, _NWPortProtectionBit);
            }

            //The current port has to be write protected
            if (!accessStatus)
            {
                // The port is not allowed to write, so the download is refused without reading the
                // motor state.
                canDownload = false;

                //display a popup showing report
                Messenger.MsgConf msgProperties = new Messenger.MsgConf(Messenger.MsgIco.Error, Messenger.MsgStyle.YesNo, Messenger.MsgBt.Yes, Resources.ResourceManager.GetString("MENUID_TRANSFPC2D", Thread.CurrentThread.CurrentUICulture));
                // Only the protection message is shown here, unlike the unknown-port case, which
                // shows two lines.
                List<string> messageLines = new List<string>();
                messageLines.Add(Resources.ResourceManager.GetString("REPORT_TRANSFPC2DPROTNOK", Thread.CurrentThread.CurrentUICulture));
                systemDevice.FunctionManager.DisplayMessageDialogBox(msgProperties, messageLines);

                // The connection is released before returning, as in the unknown-port case.
                DisconnectFromDevice();

               //return
                return canDownload;
            }

           #endregion Read _NWPortProtectionBit/_HMIEngToolProtectionBit

            #region Check for Motor Running Bit
            // Starts at 0 so a failed status read leaves bit 7 clear and counts as "motor not
            // running".
            ushort _MachineState = 0;
            // The read result is ignored; only bit 7 (motor running) of this register is examined.
            ReadStatusRegister(ref _MachineState);
            //Machine should not be running 
            if (RegisterUtilities.GetBitState(_MachineState, this._MotorRunningBit))
            {
                // Unlike the port checks there is no early return here, so execution falls through
                // to the shared disconnect below.
                Messenger.MsgConf msgProperties = new Messenger.MsgConf(Messenger.MsgIco.Error, Messenger.MsgStyle.YesNo, Messenger.MsgBt.Yes, Resources.ResourceManager.GetString("MENUID_TRANSFPC2D", Thread.CurrentThread.CurrentUICulture));
                List<string> messageLines = new List<string>();
                messageLines.Add(Resources.ResourceManager.GetString("REPORT_WRITERUNNOK", Thread.CurrentThread.CurrentUICulture));
                systemDevice.FunctionManager.DisplayMessageDialogBox(msgProperties, messageLines);
                // Clearing the flag here also stops the unlock write that follows.
                canDownload = false;
            }
            #endregion 

            //Enabled to write Parameters - 3390 - Byte1 set to 0 - write enabled
            if (canDownload && !RegisterUtilities.GetBitState(_ProhibitedAccess, 0))
            {
                // Sets bit 0 of the value read earlier, so every other bit is written back
                // unchanged. For example, 0x0600 becomes 0x0601. It is only written when bit 0 was
                // clear, which avoids a needless write.
                _ProhibitedAccess = RegisterUtilities.SetBitValue(_ProhibitedAccess, 0, true);
                // The write result is not checked; canDownload stays true even if the write fails.
                WriteConfigRegister(_ProhibitedAccess);
            }
            
            // This single disconnect covers both the success path and the motor-running path.
            DisconnectFromDevice();

            // True only when the port is known, its protection bit is set, and the motor-running
            // bit is clear.
            return canDownload;
        }
        #endregion CanLaunchDownload

        #region Public Consts
        /// <summary>
        /// Represents whether HMI port is enabled
        /// </summary>
        readonly UInt16 _HMIEngToolProtectionBit = 9;

        /// <summary>
        /// Represents whether NW is enabled
        /// </summary>
        readonly UInt16 _NWPortProtectionBit = 10;

        /// <summary>
        /// Represents whether machine is running
        /// </summary>
        readonly UInt16 _MotorRunningBit = 7;

        /// <summary>
        /// Represents the time out 
        /// </summary>
        protected readonly int miTimeOut = 30000;

        #endregion Public Consts

        /// <summary>
        /// Represents whether the device is connected
        /// </summary>
        /// <param name="systemDevice">systemDevice</param>
        /// <returns>Returns whether the device is connected.</returns>
        public bool GetConnectionStatus(SysDev.Architecture.SystemDeviceBrick systemDevice)
        {
            // Stays false when the attribute is missing or holds any value other than 1.
            bool result = false;
            // The direct cast throws if the attribute at this path is not a UInt32EnumAttribute;
            // only a null result is handled below.
            UInt32EnumAttribute connectionStatus = (UInt32EnumAttribute)systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_PATH);
            // The value is compared as text, so only a value whose string form is exactly "1"
            // counts as connected.
            if (connectionStatus != null && connectionStatus.AsObject().ToString() == "1")
            {
                result = true;
            }
            return result;
        }
        #endregion Public Methods
    }
}
