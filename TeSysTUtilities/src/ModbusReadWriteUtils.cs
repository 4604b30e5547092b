/*
 * Reads and writes single 16-bit device registers, multi-word blocks and identification strings
 * through an injected protocols manager, using named communication services keyed by string
 * register ids. Every device call first takes the manager's protocol lock and releases it
 * afterwards, and writes additionally serialize on a static monitor shared by all instances.
 * ConnectToDevice must succeed first, because every later service call passes the connection id it
 * stores. Single-register reads decode a hex response string, while the Read*Info methods combine
 * several single reads into a trimmed text string and a formatted firmware version. Failures are
 * reported as false or null results, with exception messages sent to the logger rather than
 * thrown.
 */
namespace TeSysTUtilities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using RENLAVO.ProtMgr.Architecture;

    /// <summary>
    /// Relies on base-class state that is not declared here: protocolsManager, the connection id
    /// msConnectionId and the timeout miTimeOut, all passed along with every service request.
    /// </summary>
    public class ModbusReadWriteUtils : AbstractReadWriteUtils
    {
        /// <summary>
        /// Service names passed as the first argument of ExecuteCommunicationService; the reads and
        /// writes below choose one of these three.
        /// </summary>
        private readonly string _ReadServiceId = "READ_PARAMETER";
        private readonly string _WriteServiceId = "WRITE_PARAMETER";
        private readonly string _WriteMultipleServiceId = "WRITE_MULTIPLE_PARAMETERS";
        /// <summary>
        /// Register ids are kept as strings because they go straight into the service argument
        /// arrays; the int address fields below are converted with ToString before use.
        /// </summary>
        private readonly string _ConfigReg = "601";
        private readonly string _ResetModeReg = "602";
        private readonly string _TokenReg = "1209";
        private readonly string _WindowTypeReg = "1207";
        private readonly string _OffsetReg = "1208";
        private readonly string _ProgBlockStartReg = "1210";
        private readonly string _LogicMemSpaceReg = "1202";
        private readonly string _CommandReg1 = "704";
        private readonly string _CommandReg2 = "705";
        private readonly string _CommandReg3 = "1100";
        private readonly string _MagelisAvailableReg = "1199";
        private readonly string _MagelisReg1 = "1101";
        private readonly string _MagelisReg2 = "1102";
        private readonly string _FaultReg = "704";
        private readonly string _DateReg1 = "655";
        private readonly string _DateReg2 = "656";
        private readonly string _DateReg3 = "657";
        private readonly string _DateReg4 = "658";
        private readonly string _ChannelReg = "510";
        private readonly string _StatusReg = "455";
        /// <summary>
        /// Inclusive address ranges used by the Read*Info methods; for example 69 - 64 + 1 = 6
        /// registers are read for the controller text, followed by one more register for the
        /// firmware value.
        /// </summary>
        int ControllerCommRefStartAddress = 64;
        int ControllerCommRefEndAddress = 69;
        int ControllerFirmwareRegAddress = 76;
        int ApplicationCommRefStartAddress = 64;
        int ApplicationCommRefEndAddress = 69;
        int ApplicationFirmwareRegAddress = 76;
        int NetworkCommRefStartAddress = 52;
        int NetworkCommRefEndAddress = 57;
        int NetworkFirmwareRegAddress = 62;

        int ExpandCommRefStartAddress = 35;
        int ExpandCommRefEndAddress = 40;
        int ExpandFirmwareRegAddress = 47;

        int ExpansionCommRefStartAddress = 35;
        int ExpansionCommRefEndAddress = 40;
        int ExpansionFirmwareRegAddress = 47;
        private readonly string _remoteLocalReg = "455";
        private readonly string _PasswordReg = "600";
        /// <summary>
        /// Static, so writes from every instance of this class in the process are serialized
        /// against each other, not just writes on one instance.
        /// </summary>
        private static Object syncRoot = new Object();
        
        public ModbusReadWriteUtils(IProtocolsManagerPort protocolsManager)
        {
            // The manager is stored in the base-class field that every other method uses; no
            // connection is made until ConnectToDevice is called.
            this.protocolsManager = protocolsManager;
        }

        public override bool ConnectToDevice()
        {
            bool retVal = true;

            try
            {
                // Element 0 of the user connection info is unboxed as a byte, so it must hold a
                // boxed byte; any other type throws InvalidCastException, which the catch below
                // turns into a false result.
                object[] userInfo = protocolsManager.GetUserConnectionInfoAsObjects();

                // Cleared before connecting so that a failed attempt cannot leave the id from an
                // earlier connection in place for later service calls.
                msConnectionId = null;

                object[] connectionInfo = protocolsManager.Connect(new object[] {(byte)userInfo[0], miTimeOut});
                // A null or empty result from Connect leaves the id null, which is treated as
                // failure just below.
                if (connectionInfo != null && connectionInfo.Length != 0)
                {
                    msConnectionId = (string) connectionInfo[0];
                }

                if (msConnectionId == null)
                {
                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                // Connection errors are logged, not rethrown, so callers only see the false
                // result.
                retVal = false;
                Logger.Instance.LogMessage(this, ex.Message, DateTime.Now);
            }

            return retVal;
        }

        public override bool ReadRegister(ref ushort registerData, params object[] regInfo)
        {
            // Exactly one register id is accepted; null, empty or extra arguments return false
            // without touching the device or changing registerData.
            if (regInfo == null || regInfo.Length != 1)
            {
                return false;
            }

            // Any object works as the id because it is converted with ToString, so passing an int
            // such as 601 or the string "601" gives the same request.
            return this.ReadRegisterInternal(regInfo[0].ToString(), ref registerData);
        }

        private bool ReadRegisterInternal(string regId, ref ushort registerData)
        {
            bool retVal = true;
            // Zeroed up front so that every failure path leaves 0 in the caller's variable; the
            // Read*Info methods rely on this when they ignore the return value.
            registerData = 0;
            try
            {
                object[] serviceValues = null;
                ushort noOfRegs = 1;
                // If the protocol lock cannot be taken, no request is sent and the method returns
                // false with registerData still 0.
                if (protocolsManager.LockProtocol())
                {
                    try
                    {
                    // A count of 1 asks for a single register starting at regId.
                    serviceValues = protocolsManager.ExecuteCommunicationService(this._ReadServiceId, new object[] { msConnectionId, regId, noOfRegs, miTimeOut });
                    
                    // A successful reply must have exactly two elements, with the data in element
                    // 1; any other length counts as a failure.
                    if ((serviceValues == null) || (serviceValues.Length != 2))
                    {
                        retVal = false;
                    }
                    else 
                    {
                       // The reply data is parsed as hexadecimal text, so a reply of "00FF" yields
                       // 255 and "1A2B" yields 6699; text that is not hex throws and is logged by
                       // the outer catch.
                       registerData = Convert.ToUInt16(serviceValues[1].ToString(), 16);
                    }
                    }
                    finally
                    { protocolsManager.ReleaseProtocolLock(); }
                }
                else 
                { retVal = false; } }
            
            catch (Exception ex)
            {
                // Parse errors, service exceptions and exceptions thrown by the lock calls all end
                // here as a false result.
                retVal = false;
                Logger.Instance.LogMessage(this, ex.Message, DateTime.Now);
            }
            return retVal;
        }


        public override bool WriteRegister(ushort registerData, params object[] regInfo)
        {
            if (regInfo == null || regInfo.Length != 1)
            {
                return false;
            }

            return this.WriteRegisterInternal(regInfo[0].ToString(), registerData);
        }

        private bool WriteRegisterInternal(string regId, ushort registerData)
        {
            bool retVal = true;
            try
            {
                // Writes take the static monitor first and the protocol lock second; reads take
                // only the protocol lock.
                lock (syncRoot)
                {
                    if (protocolsManager.LockProtocol())
                    {
                        try
                        {
                        // The value is sent as four upper-case hex digits, so 255 goes out as
                        // "00FF", matching the hex form that reads parse.
                        object[] serviceValues = protocolsManager.ExecuteCommunicationService(this._WriteServiceId, new object[] { msConnectionId, regId, registerData.ToString("X4"), miTimeOut });
                        // Unlike reads, a successful write reply has exactly one element.
                        if ((serviceValues == null) || (serviceValues.Length != 1))
                        {
                            retVal = false;
                        }
                        }
                        finally
                        {
                            // Released in finally so that a service exception cannot leave the
                            // protocol locked; the catch further out still sees the exception.
                            protocolsManager.ReleaseProtocolLock();
                        }
                        // Logged once the lock is released, whether the reply was accepted or not,
                        // but not when the service call threw.
                        Logger.Instance.LogMessage(this, "Register : " + regId.ToString() + " Register Data : " + registerData.ToString(), DateTime.Now);
                    }
                    else
                    {
                        // Failing to get the protocol lock is logged with the register and value
                        // so a skipped write can be traced.
                        retVal = false;
                        Logger.Instance.LogMessage(this, "Fail : " + regId.ToString() + " Data : " + registerData.ToString(), DateTime.Now);
                    }
                }
            }
            catch (Exception ex)
            {
                retVal = false;
                Logger.Instance.LogMessage(this, ex.Message, DateTime.Now);
            }

            return retVal;
        }

        public override ArrayList ReadControllerInfo()
        {
            ArrayList controllDevicesDataList = new ArrayList();
            // Six registers, 64 to 69, are read and stored in order, so index i - start maps
            // address 64 to element 0.
            int count = ControllerCommRefEndAddress - ControllerCommRefStartAddress + 1;
            ushort[] commRefData = new ushort[count];
            ushort commRefString = 0;
            string stringFromRange;
            for (int i = ControllerCommRefStartAddress; i <= ControllerCommRefEndAddress; i++)
            {
                commRefString = 0;
                // The result is ignored; a failed read leaves 0 in that word, because
                // ReadRegisterInternal zeroes its output first.
                this.ReadRegisterInternal(i.ToString(), ref commRefString);
                commRefData[i - ControllerCommRefStartAddress] = commRefString;
            }
            // The words are turned into text by the string helper, then NUL characters and all
            // spaces are removed, so embedded padding disappears as well as leading and trailing
            // padding.
            stringFromRange = StringUtilities.GetStringFromRange(commRefData, 0, count).Trim();
            stringFromRange = stringFromRange.Replace("\0", "").Trim();
            stringFromRange = stringFromRange.Replace(" ", "");
            // When every word was zero or padding, the text becomes the literal "empty", so
            // callers never receive an empty string here.
            if (stringFromRange == "")
            {
                stringFromRange = "empty";
            }
            commRefString = 0;
            this.ReadRegisterInternal(ControllerFirmwareRegAddress.ToString(), ref commRefString);
            // The firmware register is decoded in decimal: digits above 10000 give the major part,
            // the thousands digit gives the minor part, and the last three digits go into a
            // separate string.
            int value = commRefString;
            string divvalueString = "empty";
            string divvalueString1= "";
            // A zero value, which includes a failed read, leaves "empty" as the version and "" as
            // the extra part.
            if (value != 0)
            {
                // Worked example: 12345 gives "1", the remainder 2345 adds ".2" and the "v" prefix
                // for "v1.2"; the remainder 345 becomes ".345" in the third entry.
                divvalueString = (value / 10000).ToString();
                value = value % 10000;
                divvalueString = divvalueString + "." + (value / 1000).ToString();
                divvalueString = "v" + divvalueString;
                value = value % 1000;
                // The third part always begins with a dot and is kept apart from the "v" version,
                // so a caller has to join the two itself.
                divvalueString1 = divvalueString1 + "." + value.ToString();
                
                
            }
            // The list always holds three strings in this order: text, version, extra version
            // part.
            controllDevicesDataList.Add(stringFromRange);
            controllDevicesDataList.Add(divvalueString);
            controllDevicesDataList.Add(divvalueString1);
            return controllDevicesDataList;
        }

        public override ArrayList ReadApplicationInfo()
        {
            ArrayList controllDevicesDataList = new ArrayList();
            // Reads the same 64 to 69 range and firmware address 76 as ReadControllerInfo, but the
            // firmware value is formatted differently.
            int count = ApplicationCommRefEndAddress - ApplicationCommRefStartAddress + 1;
            ushort[] commRefData = new ushort[count];
            ushort commRefString = 0;
            string stringFromRange;
            for (int i = ApplicationCommRefStartAddress; i <= ApplicationCommRefEndAddress; i++)
            {
                commRefString = 0;
                this.ReadRegisterInternal(i.ToString(), ref commRefString);
                commRefData[i - ApplicationCommRefStartAddress] = commRefString;
            }
            stringFromRange = StringUtilities.GetStringFromRange(commRefData, 0, count).Trim();
            stringFromRange = stringFromRange.Replace("\0", "").Trim();
            stringFromRange = stringFromRange.Replace(" ", "");
            if (stringFromRange == "")
            {
                stringFromRange = "empty";
            }
            commRefString = 0;
            // As above, a failed read gives 0 and therefore the "empty" version.
            this.ReadRegisterInternal(ApplicationFirmwareRegAddress.ToString(), ref commRefString);
            int value = commRefString;
            string divvalueString = "empty";
            // Only a major and a minor part are produced: 12345 gives "1" and the remainder 2345
            // is appended whole, giving "v1.2345", and a remainder below 1000 loses its leading
            // zeros (10045 gives "v1.45").
            if (value != 0)
            {
                divvalueString = (value / 10000).ToString();
                value = value % 10000;
                divvalueString = divvalueString + "." + value.ToString();
                divvalueString = "v" + divvalueString;
            }
            // Returns two strings: the cleaned text and the version.
            controllDevicesDataList.Add(stringFromRange);
            controllDevicesDataList.Add(divvalueString);
            return controllDevicesDataList;
        }

        public override ArrayList ReadExpandInfo()
        {
            ArrayList controllDevicesDataList = new ArrayList();
            // Six registers, 35 to 40, are read for the text, and address 47 holds the firmware
            // value.
            int count = ExpandCommRefEndAddress - ExpandCommRefStartAddress + 1;
            ushort[] commRefData = new ushort[count];
            ushort commRefString = 0;
            string stringFromRange;
            for (int i = ExpandCommRefStartAddress; i <= ExpandCommRefEndAddress; i++)
            {
                commRefString = 0;
                this.ReadRegisterInternal(i.ToString(), ref commRefString);
                commRefData[i - ExpandCommRefStartAddress] = commRefString;
            }
            stringFromRange = StringUtilities.GetStringFromRange(commRefData, 0, count).Trim();
            stringFromRange = stringFromRange.Replace("\0", "").Trim();
            stringFromRange = stringFromRange.Replace(" ", "");
            if (stringFromRange == "")
            {
                stringFromRange = "empty";
            }
            commRefString = 0;
            // Formatted the same way as ReadApplicationInfo: 12345 becomes "v1.2345".
            this.ReadRegisterInternal(ExpandFirmwareRegAddress.ToString(), ref commRefString);
            int value = commRefString;
            string divvalueString = "empty";
            if (value != 0)
            {
                divvalueString = (value / 10000).ToString();
                value = value % 10000;
                divvalueString = divvalueString + "." + value.ToString();
                divvalueString = "v" + divvalueString;
            }
            // Two entries, text then version.
            controllDevicesDataList.Add(stringFromRange);
            controllDevicesDataList.Add(divvalueString);
            return controllDevicesDataList;
        }

        public override ArrayList ReadNetworkInfo()
        {
             ArrayList controllDevicesDataList= new ArrayList();
             // Six registers, 52 to 57, are read for the text, and address 62 holds the firmware
             // value.
             int count = NetworkCommRefEndAddress - NetworkCommRefStartAddress+1;
            ushort[] commRefData=new ushort[count];
            ushort commRefString = 0;
            string stringFromRange;
            for (int i = NetworkCommRefStartAddress; i <= NetworkCommRefEndAddress; i++)
            {
                commRefString = 0;
                 this.ReadRegisterInternal(i.ToString(), ref commRefString);
                commRefData[i - NetworkCommRefStartAddress] = commRefString;
            }
            stringFromRange = StringUtilities.GetStringFromRange(commRefData,0,count).Trim();
            stringFromRange = stringFromRange.Replace("\0", "").Trim();
            stringFromRange = stringFromRange.Replace(" ","");
            if (stringFromRange == "")
            {
                stringFromRange = "empty";
            }
            commRefString = 0;
            // A zero or failed read leaves the version as "empty".
            this.ReadRegisterInternal(NetworkFirmwareRegAddress.ToString(), ref commRefString);
            int value = commRefString;
            string divvalueString = "empty";
            if (value != 0)
            {
                divvalueString = (value / 10000).ToString();
                value = value % 10000;
                // Builds major.minor from the ten-thousands part and the thousands digit, as in
                // ReadControllerInfo, but keeps everything in one string.
                divvalueString = divvalueString + "." + (value / 1000).ToString();
                value = value % 1000;
                // The last three digits are appended only when they are nonzero: 12345 gives
                // "v1.2.345" while 12000 gives "v1.2".
                if (value != 0)
                {
                    divvalueString = divvalueString + "." + value.ToString();
                }
                divvalueString = "v" + divvalueString;


            }
            // Two entries, text then version.
            controllDevicesDataList.Add(stringFromRange);
            controllDevicesDataList.Add(divvalueString);
            return controllDevicesDataList;
        }

        public override ArrayList ReadExpansionInfo()
        {
            ArrayList controllDevicesDataList = new ArrayList();
            // Uses the same 35 to 40 and 47 addresses as ReadExpandInfo, but returns three entries
            // like ReadControllerInfo.
            int count = ExpansionCommRefEndAddress - ExpansionCommRefStartAddress + 1;
            ushort[] commRefData = new ushort[count];
            ushort commRefString = 0;
            string stringFromRange;
            for (int i = ExpansionCommRefStartAddress; i <= ExpansionCommRefEndAddress; i++)
            {
                commRefString = 0;
                this.ReadRegisterInternal(i.ToString(), ref commRefString);
                commRefData[i - ExpansionCommRefStartAddress] = commRefString;
            }
            stringFromRange = StringUtilities.GetStringFromRange(commRefData, 0, count).Trim();
            stringFromRange = stringFromRange.Replace("\0", "").Trim();
            stringFromRange = stringFromRange.Replace(" ", "");
            if (stringFromRange == "")
            {
                stringFromRange = "empty";
            }
            commRefString = 0;
            this.ReadRegisterInternal(ExpansionFirmwareRegAddress.ToString(), ref commRefString);
            int value = commRefString;
            string divvalueString = "empty";
            string divvalueString1 = "";
            // 12345 gives "v1.2" in the second entry and ".345" in the third; zero gives "empty"
            // and "".
            if (value != 0)
            {
                divvalueString = (value / 10000).ToString();
                value = value % 10000;
                divvalueString = divvalueString + "." + (value / 1000).ToString();
                divvalueString = "v" + divvalueString;
                value = value % 1000;
                divvalueString1 = divvalueString1 + "." + value.ToString();


            }
            controllDevicesDataList.Add(stringFromRange);
            controllDevicesDataList.Add(divvalueString);
            controllDevicesDataList.Add(divvalueString1);
            return controllDevicesDataList;
        }

        /// <summary>
        /// The fixed-register read and write wrappers below each forward one string register id to
        /// ReadRegisterInternal or WriteRegisterInternal, so they share its lock, zeroing and
        /// failure rules.
        /// </summary>
        public override bool ReadResetModeRegister(ref ushort registerData)
        {
            return this.ReadRegisterInternal(_ResetModeReg, ref registerData);
        }

        public override bool ReadStatusRegister(ref ushort registerData)
        {
            return this.ReadRegisterInternal(_StatusReg, ref registerData);
        }

        public override bool ReadChannelRegister(ref ushort registerData)
        {
            return this.ReadRegisterInternal(_ChannelReg, ref registerData);
        }

        public override bool ReadDateRegister1(ref ushort registerData)
        {
            return this.ReadRegisterInternal(_DateReg1, ref registerData);
        }

        public override bool ReadDateRegister2(ref ushort registerData)
        {
            return this.ReadRegisterInternal(_DateReg2, ref registerData);
        }

        public override bool ReadDateRegister3(ref ushort registerData)
        {
            return this.ReadRegisterInternal(_DateReg3, ref registerData);
        }

        public override bool ReadDateRegister4(ref ushort registerData)
        {
            return this.ReadRegisterInternal(_DateReg4, ref registerData);
        }

        public override bool WriteDateRegister1(ushort registerData)
        {
            return this.WriteRegisterInternal(_DateReg1, registerData);
        }

        public override bool WriteDateRegister2(ushort registerData)
        {
            return this.WriteRegisterInternal(_DateReg2, registerData);
        }

        public override bool WriteDateRegister3(ushort registerData)
        {
            return this.WriteRegisterInternal(_DateReg3, registerData);
        }

        public override bool WriteDateRegister4(ushort registerData)
        {
            return this.WriteRegisterInternal(_DateReg4, registerData);
        }

        public override bool ReadConfigRegister(ref ushort registerData)
        {
            return this.ReadRegisterInternal(_ConfigReg, ref registerData);
        }

        public override bool WriteConfigRegister(ushort registerData)
        {
			return this.WriteRegisterInternal(_ConfigReg, registerData);
        }

        public override bool ReadPasswordRegister(ref ushort registerData)
        {
            return this.ReadRegisterInternal(_PasswordReg, ref registerData);
        }

        public override bool WritePasswordRegister(ushort registerData)
        {
			return this.WriteRegisterInternal(_PasswordReg, registerData);
        }

        public override bool WriteCommandRegister1(ushort registerData)
        {
            return this.WriteRegisterInternal(_CommandReg1, registerData);
        }

        public override bool WriteCommandRegister2(ushort registerData)
        {
            return this.WriteRegisterInternal(_CommandReg2, registerData);
        }

        public override bool WriteCommandRegister3(ushort registerData)
        {
            return this.WriteRegisterInternal(_CommandReg3, registerData);
        }
        public override bool ReadFaultResetRegister(ref ushort registerData)
        {
            return this.ReadRegisterInternal(_FaultReg, ref registerData);
        }
        public override bool ReadCommandRegister3(ref ushort registerData)
        {
            return this.ReadRegisterInternal(_CommandReg3, ref registerData);
        }

        public override bool WriteFaultResetRegister(ushort registerData)
        {
            return this.WriteRegisterInternal(_FaultReg, registerData);
        }

        public override bool WriteMagelisRegister(ushort registerData1, ushort registerData2)
        {
            // The result of the first write is not checked, so the returned value reflects only
            // the second write; the two writes take the locks separately, so other calls can run
            // between them.
            this.WriteRegisterInternal(_MagelisReg1, registerData1);
            return this.WriteRegisterInternal(_MagelisReg2, registerData2);
        }

        public override bool ReadMagelisRegister(ref ushort registerData)
        {
            return this.ReadRegisterInternal(_MagelisAvailableReg, ref registerData);
        }

        public override bool ReadTokenRegister(ref ushort registerData)
        {
            return this.ReadRegisterInternal(_TokenReg, ref registerData);
        }

        public override bool ReadLogicMemSpaceRegister(ref ushort registerData)
        {
            return this.ReadRegisterInternal(_LogicMemSpaceReg, ref registerData);
        }

        public override bool WriteWindowTypeRegister(ushort registerData)
        {
			return this.WriteRegisterInternal(_WindowTypeReg, registerData);
        }

        public override bool WriteOffsetRegister(ushort registerData)
        {
			return this.WriteRegisterInternal(_OffsetReg, registerData);
        }

        public override bool WriteTokenRegister(ushort registerData)
        {
			return this.WriteRegisterInternal(_TokenReg, registerData);
        }

        public override ushort[] ReadProgramDetailsBlock()
        {
            // bIsLocked records whether the lock was taken, so that the finally block releases it
            // only in that case.
            ushort[] retVal = null;
            bool bIsLocked = false;
            try
            {
                object[] serviceValues = null;
                // Six consecutive registers are requested, starting at the program block start
                // register.
                ushort noOfRegs = 6;
                bIsLocked = protocolsManager.LockProtocol();
                if( bIsLocked)
                {
                    serviceValues = protocolsManager.ExecuteCommunicationService(this._ReadServiceId, new object[] { msConnectionId, _ProgBlockStartReg, noOfRegs, miTimeOut });
                }
                else 
                {
                    retVal = null;
                }
                // Also reached when the lock could not be taken, because serviceValues is still
                // null then, so both cases return null.
                if (serviceValues == null)
                {
                    retVal = null;
                }
                else
                {
                    // The reply is one hex string with four characters per register; 24 characters
                    // give 6 values, and trailing characters that do not fill a group of four are
                    // ignored.
                    string responseData = serviceValues[1].ToString();
                    retVal = new ushort[responseData.Length / 4];
                    for (int i = 0; i < retVal.Length; i++)
                    {
                        // Each four-character group is parsed as hexadecimal, so "0010" becomes
                        // 16.
                        retVal[i] = Convert.ToUInt16(responseData.Substring(i*4,4), 16);
                    }
                }
            }
            catch (Exception ex)
            {
                retVal = null;
                Logger.Instance.LogMessage(this, ex.Message, DateTime.Now);
            }
            finally 
            {
                // Released here, after parsing, so the protocol lock stays held while the reply is
                // decoded and is still released if parsing throws.
                if (bIsLocked)
                { protocolsManager.ReleaseProtocolLock(); }
            }
            return retVal;
        }

        public override ushort[] ReadProgramBlock()
        {
            ushort[] retVal = null;
            try
            {
                object[] serviceValues = null;
                // The same start register as ReadProgramDetailsBlock, but 16 registers are
                // requested.
                ushort noOfRegs = 16;
                // Here the lock is released as soon as the service call returns, before the reply
                // is parsed.
                if (protocolsManager.LockProtocol())
                { try { serviceValues = protocolsManager.ExecuteCommunicationService(this._ReadServiceId, new object[] { msConnectionId, _ProgBlockStartReg, noOfRegs, miTimeOut }); } finally { protocolsManager.ReleaseProtocolLock(); } }
                else
                { 
                    retVal = null;
                }
                if (serviceValues == null)
                {
                    retVal = null;
                }
                else
                {
                    // Parsed like ReadProgramDetailsBlock: four hex characters per value, 64
                    // characters giving 16 values.
                    string responseData = serviceValues[1].ToString();
                    retVal = new ushort[responseData.Length / 4];
                    for (int i = 0; i < retVal.Length; i++)
                    {
                        retVal[i] = Convert.ToUInt16(responseData.Substring(i * 4, 4), 16);
                    }
                }
            }
            catch (Exception ex)
            {
                retVal = null;
                Logger.Instance.LogMessage(this, ex.Message, DateTime.Now);
            }

            return retVal;
        }

        public override bool WriteProgramBlock(UInt16[] codes)
        {
            bool retVal = true;

            try
            {
                // Values are converted to decimal strings, so 255 is sent as "255", unlike single
                // writes, which send four hex digits.
                IList<string> writeData = new List<string>();
                // A null codes array throws here and is logged, giving false.
                for (int i = 0; i < codes.Length; i++)
                {
                    writeData.Add(codes[i].ToString());
                }

                if (protocolsManager.LockProtocol())
                {
                    try
                    {
                    // The whole list goes out in one multiple-write request starting at the
                    // _WindowTypeReg address.
                    object[] serviceValues = protocolsManager.ExecuteCommunicationService(this._WriteMultipleServiceId, new object[] { msConnectionId, _WindowTypeReg, writeData, miTimeOut });

                    // Any non-empty reply counts as success; its contents are not inspected.
                    if ((serviceValues == null) || (serviceValues.Length == 0))
                    {
                        retVal = false;
                    }
                    }
                    finally
                    {
                        protocolsManager.ReleaseProtocolLock();
                    }
                }
                else
                {
                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                retVal = false;
                Logger.Instance.LogMessage(this, ex.Message, DateTime.Now);
            }

            return retVal;
        }

        public override bool TransferToFrame(ushort[] data)
        {

            bool retVal = true;

            try
            {
                // Same sequence as WriteProgramBlock: the values become decimal strings, are sent
                // as a single multiple write at the _WindowTypeReg address under the protocol
                // lock, and any non-empty reply means success.
                IList<string> writeData = new List<string>();
                for (int i = 0; i < data.Length; i++)
                {
                    writeData.Add(data[i].ToString());
                }

                if (protocolsManager.LockProtocol())
                {
                    try
                    {
                    object[] serviceValues = protocolsManager.ExecuteCommunicationService(this._WriteMultipleServiceId, new object[] { msConnectionId, _WindowTypeReg, writeData, miTimeOut });

                    if ((serviceValues == null) || (serviceValues.Length == 0))
                    {
                        retVal = false;
                    }
                    }
                    finally
                    {
                        protocolsManager.ReleaseProtocolLock();
                    }
                }
                else
                {
                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                retVal = false;
                Logger.Instance.LogMessage(this, ex.Message, DateTime.Now);
            }

            return retVal;
        }

        public override bool ReleaseToken(ushort[] data)
        {
            bool retVal = true;

            try
            {
                // Same sequence as TransferToFrame: the values become decimal strings and go out
                // in one multiple write at the same start register, and a non-empty reply means
                // success.
                IList<string> writeData = new List<string>();
                for (int i = 0; i < data.Length; i++)
                {
                    writeData.Add(data[i].ToString());
                }

                if (protocolsManager.LockProtocol())
                {
                    try
                    {
                    object[] serviceValues = protocolsManager.ExecuteCommunicationService(this._WriteMultipleServiceId, new object[] { msConnectionId, _WindowTypeReg, writeData, miTimeOut });

                    if ((serviceValues == null) || (serviceValues.Length == 0))
                    {
                        retVal = false;
                    }
                    }
                    finally
                    {
                        protocolsManager.ReleaseProtocolLock();
                    }
                }
                else
                {
                    retVal = false;
                }
            }
            catch (Exception ex)
            {
                retVal = false;
                Logger.Instance.LogMessage(this, ex.Message, DateTime.Now);
            }

            return retVal;
        }

        public override bool ReadRemoteLocalRegister(string registerAdd, ref ushort registerData)
        {
            // The caller supplies the register id directly, so this reads any register with the
            // same zeroing and false-on-failure rules as the other reads.
            return this.ReadRegisterInternal(registerAdd, ref registerData);
        }
    }
}
