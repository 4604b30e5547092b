using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using RENLAVO.ProtMgr.Architecture;
using RENLAVO.FM;
using RENLAVO.SysDev.Architecture;


namespace TeSysUUtilities
{
    /// <summary>
    /// This class models the communication with the TeSys U Device  
    /// </summary>
    public class CANOpenReadWriteUtils : AbstractReadWriteUtils
    {
         //The SdoUpload service identifier.
        readonly string _ReadServiceId = 
            @"CAN_SDO_UPLOAD"; 
        
        //The SdoDownload service identifier.
        readonly string _WriteServiceId =
            @"CAN_SDO_DOWNLOAD";

        //The write multiple parameters service identifier.
        readonly string _WriteMultipleServiceId =
            @"WRITE_MULTIPLE_PARAMETERS";

        //Access variables
        /// <summary>
        /// Constant variable used to store the register transfer type.
        /// </summary>
        private const string TRANSFERTYPE = "segment";

        /// <summary>
        /// Register addresses are decimal strings for the CANopen object index and subindex, passed
        /// to the SDO services as they are.
        /// </summary>
        readonly string _ConfigRegIndex = "8198";
        readonly string _ConfigRegSubIndex = "2";
        readonly string _TokenRegIndex = "8205";
        readonly string _TokenRegSubIndex = "10";
        readonly string _WindowTypeRegIndex = "8205";
        readonly string _WindowTypeRegSubIndex = "8";
        readonly string _OffsetRegIndex = "8205";
        readonly string _OffsetRegSubIndex = "9";
        readonly string _ProgBlockStartRegIndex = "8205";
        readonly string _ProgBlockStartRegSubIndex = "11";
        readonly string _LogicMemSpaceRegIndex = "8205";
        readonly string _LogicMemSpaceRegSubIndex = "3";
        readonly string _CommandReg1Index = "8200";
        readonly string _CommandReg1SubIndex = "5";
        readonly string _CommandReg2Index = "8200";
        readonly string _CommandReg2SubIndex = "6";
        readonly string _CommandReg3Index = "8200";
        readonly string _CommandReg3SubIndex = "4";
        readonly string _DateReg1Index = "8199";
        readonly string _DateReg1SubIndex = "6";
        readonly string _DateReg2Index = "8199";
        readonly string _DateReg2SubIndex = "7";
        readonly string _DateReg3Index = "8199";
        readonly string _DateReg3SubIndex = "8";
        readonly string _DateReg4Index = "8199";
        readonly string _DateReg4SubIndex = "9";
        readonly string _FaultTestIndex = "8196";
        readonly string _FaultTestSubIndex = "3";
        readonly string _ControlTestIndex = "8198";
        readonly string _ControlTestSubIndex = "3";
        readonly string _LanguageTestIndex = "8199";
        readonly string _LanguageTestSubIndex = "1";
        readonly string _PasswordRegIndex = "8198";
        readonly string _PasswordRegSubIndex = "1";
        readonly string _ChannelRegIndex = "8196";
        readonly string _ChannelRegSubIndex = "61";
        readonly string _StatusRegIndex = "8196";
        readonly string _StatusRegSubIndex = "81";
        readonly string _ResetModeRegIndex = "8198";
        readonly string _ResetModeRegSubIndex = "3";
        /// <summary>
        /// This index is given in the same decimal form as the others (0x2008 is 8200).
        /// </summary>
        readonly string _FaultRegIndex = "8200";
        readonly string _FaultRegSubIndex = "05";
        readonly string _NetworkFirmwareVersionRegIndex = "8192";
        readonly string _NetworkFirmwareVersionRegSubIndex = "63";

        #region Constants

        /// <summary>
        /// Constant variable used to store the invariant value for an empty item.
        /// </summary>
        private const string INVARIANT_EMPTY_ITEM = "empty";

        /// <summary>
        /// Constant variable used to store the display value for the LUCA type controller.
        /// </summary>
        private const string CONTROLLER_LUCA = "LUCA";

        /// <summary>
        /// Constant variable used to store the display value for the LUCB type controller.
        /// </summary>
        private const string CONTROLLER_LUCB = "LUCB";

        /// <summary>
        /// Constant variable used to store the display value for the LUS12 type base.
        /// </summary>
        private const string BASE_LUS12 = "LUS12";

        /// <summary>
        /// Constant variable used to store the display value for the LUS32 type base.
        /// </summary>
        private const string BASE_LUS32 = "LUS32";

        /// <summary>
        /// Constant variable used to store the display value for the LUB12 type base.
        /// </summary>
        private const string BASE_LUB12 = "LUB12";

        /// <summary>
        /// Constant variable used to store the display value for the LUB32 type base.
        /// </summary>
        private const string BASE_LUB32 = "LUB32";

        /// <summary>
        /// Constant variable used to specify the firmware version 3.3.
        /// </summary>
        private const string CONTROLUNIT_VERSION_3_3 = "V3.3";

        /// <summary>
        /// Constant variable used to specify the firmware version 3.2.
        /// </summary>
        private const string CONTROLUNIT_VERSION_3_2 = "V3.2";

        /// <summary>
        /// Constant variable used to specify the firmware version 1.x.
        /// </summary>
        private const string CONTROLUNIT_VERSION_1_X = "V1.x";

        #endregion

         /// <summary>
        /// Variable used to store the controller(to get the version of controller) reference index.
        /// </summary>
        private int ControllerCommRefIndex = 0x2000;

        /// <summary>
        /// The connection id is left unset here; ConnectToDevice must succeed before any register
        /// call, or the requests go out with a null connection id.
        /// </summary>
        public CANOpenReadWriteUtils(IProtocolsManagerPort protocolsManager)
        {
            this.protocolsManager = protocolsManager;
        }

        #region IReadWriteUtils Members
        /*
         * Function name: ConnectToDevice
         * Function role: ConnectToDevice from the device
         * Function inputs: none
         * Function outputs:
         *    bool: true - if connected otherwise false
         */
        public override bool ConnectToDevice()
        {
            bool status = true;
            try
            {
                // The first entry of the user connection info is cast to byte and used as the node
                // address; an empty result or a non-byte entry ends up in the catch and returns
                // false.
                object[] result = protocolsManager.GetUserConnectionInfoAsObjects();
                object[] info = null;
                info = protocolsManager.Connect(true, new object[] { (byte)result[0], null, null, null, miTimeOut });
                // A null connection id counts as failure even when Connect does not throw.
                msConnectionId = (string)info[0];

                if (msConnectionId == null)
                {
                    status = false;
                }
            }
            catch (Exception ex) { status = false; }
            return status;
        }

        /*
         * Function name: ReadRegisterInternal
         * Function role: Read a register from device
         * Function inputs: string(Register index)
         *                  string(Register Subindex)
         * Function outputs: ushort(Register data)
         *                   bool(Status)
         */
        bool ReadRegisterInternal(string _RegIndex, string _RegSubIndex, ref ushort registerData)
        {
            bool status = true;
            bool locked = false;
            // The output is zeroed first so a failed read always leaves 0, never a stale value
            // from the caller.
            registerData = 0;
            try
            {
                object[] readresult= null;                

                    // The protocol lock serialises requests on the shared protocols manager; it is
                    // released in finally only when it was actually taken.
                    locked = protocolsManager.LockProtocol();

                    if (locked == true)
                    {
                        readresult =
                            protocolsManager.ExecutePhysicalRequest(_ReadServiceId,
                                                                    new object[] { 
                                                                                     msConnectionId,
                                                                                     _RegIndex,
                                                                                     _RegSubIndex,
                                                                                     TRANSFERTYPE,
                                                                                     miTimeOut
                                                                                 });
                    }
                    else
                    {
                        status = false;
                    }

                if (readresult == null)
                {
                    status = false;
                }
                else
                {
                    // The third reply entry holds the value as hex text with its bytes in wire
                    // order; reversing the byte pairs gives normal order, so "3412" becomes
                    // "1234", which is 0x1234.
                    registerData = Convert.ToUInt16(StringUtilities.FromBigToLittleEndian(readresult[2].ToString()), 16);
                }
            }
            catch (Exception ex) {status = false;}
            finally{if (locked) { protocolsManager.ReleaseProtocolLock(); }}
            return status;
        }

        /*
         * Function name: ReadRegister
         * Function role: Reads a register from device
         * Function inputs: object[](Register index and subindex)
         * Function outputs: ushort(Register data)
         *                   bool(Status)
        */
        public override bool ReadRegister(ref ushort registerData, params object[] regInfo)
        {
            // Exactly two entries, index then subindex, are accepted; any other count fails
            // without touching the device.
            if (regInfo == null || regInfo.Length != 2 )
            {return false;}

            return ReadRegisterInternal(regInfo[0].ToString(), regInfo[1].ToString(),ref registerData);
        }

        /*
         * Function name: WriteRegister
         * Function role: Writes a register in device
         * Function inputs: object[](Register index and subindex)
         *                  ushort(Register value)
         * Function outputs: bool(Status)
        */
        public override bool WriteRegister(ushort registerData,params object[] regInfo)
        {
            if (regInfo == null || regInfo.Length != 2)
            { return false; }

            return WriteRegisterInternal(regInfo[0].ToString(), regInfo[1].ToString(), registerData);
        }

        /*
         * Function name: ReadResetModeRegister
         * Function role: Reads the reset mode register of device
         * Function inputs: ushort(Register Address)
         * Function outputs: ushort(Reset mode value)
         *                   bool(status)
        */
        public override bool ReadResetModeRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_ResetModeRegIndex, _ResetModeRegSubIndex, ref registerData);
        }

        /*
         * Function name: ReadStatusRegister
         * Function role: Reads the status register of device
         * Function inputs: ushort(Register Address)
         * Function outputs: ushort(Status value)
         *                   bool(status)
        */
        public override bool ReadStatusRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_StatusRegIndex, _StatusRegSubIndex, ref registerData);
        }

        /*
         * Function name: ReadChannelRegister
         * Function role: Reads the channel register of device
         * Function inputs: ushort(Register Address)
         * Function outputs: ushort(ChannelRegister value)
         *                   bool(status)
        */
        public override bool ReadChannelRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_ChannelRegIndex, _ChannelRegSubIndex, ref registerData);
        }

        /*
         * Function name: ReadConfigRegister
         * Function role: Reads the configuration register of device
         * Function inputs: ushort(Register Address)
         * Function outputs: ushort(Configuration value)
         *                   bool(status)
        */
        public override bool ReadConfigRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_ConfigRegIndex, _ConfigRegSubIndex, ref registerData);
        }
        /*
         * Function name: WriteRegisterInternal
         * Function role: Writes a register in device
         * Function inputs: string(Register index)
         *                  string(Register Subindex)
         *                  ushort(Register value)
         * Function outputs: bool(Status)
        */
        public bool WriteRegisterInternal(string _RegIndex, string _RegSubIndex, ushort registerData)
        {
            bool status = true;
            bool locked = false;
            try
            {
                // The value is formatted as four hex digits and its byte pairs swapped before
                // sending, so 0x1234 goes out as "3412", mirroring the read path.
                string stringregisterData=registerData.ToString("X4");
                string littleEndianString = StringUtilities.FromLittleToBigEndian(stringregisterData);

                object[] writeresult = null; 

                    locked = protocolsManager.LockProtocol();

                    if (locked == true)
                    {
                        writeresult =
                            protocolsManager.ExecutePhysicalRequest(_WriteServiceId,
                                                                    new object[] { 
                                                                                     msConnectionId,
                                                                                     _RegIndex,
                                                                                     _RegSubIndex,
                                                                                     TRANSFERTYPE,
                                                                                     null,
                                                                                     littleEndianString,
                                                                                     miTimeOut
                                                                                 });

                        // Only a null reply counts as failure; the contents of the reply are not
                        // checked.
                        if (writeresult == null)
                        {
                            status = false;
                        }
                    }
                    else
                    {
                        status = false;
                    }
            }
            catch (Exception ex) { status = false; }
            finally { if (locked) { protocolsManager.ReleaseProtocolLock(); } }

            return status;
        }

        //Test Registers

        /*
         * Function name: ReadFaultResetRegister
         * Function role: Read a fault Reset Register from device
         * Function inputs: ushort(Register Address)
         * Function outputs: ushort(Register Data)
         *                   bool(Status)
        */
        public override bool ReadFaultResetRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_FaultRegIndex, _FaultRegSubIndex, ref registerData);
        }
        /*
         * Function name: WriteFaultResetRegister
         * Function role: Write a fault Reset Register from device
         * Function inputs: ushort(Register Data)
                 * Function outputs: bool(Status)
        */
        public override bool WriteFaultResetRegister(ushort registerData)
        {
            return WriteRegisterInternal(_FaultRegIndex, _FaultRegSubIndex, registerData);
        }
        /*
         * Function name: ReadDateRegister1
         * Function role: Read date register1 from device
         * Function inputs: ushort(Register Address)
         * Function outputs: ushort(Register Data)
         *                   bool(Status)
        */
        public override bool ReadDateRegister1(ref ushort registerData)
        {
            return ReadRegisterInternal(_DateReg1Index, _DateReg1SubIndex, ref registerData);
        }
        /*
         * Function name: ReadDateRegister2
         * Function role: Read date register2 from device
         * Function inputs: ushort(Register Address)
         * Function outputs: ushort(Register Data)
         *                   bool(Status)
        */
        public override bool ReadDateRegister2(ref ushort registerData)
        {
            return ReadRegisterInternal(_DateReg2Index, _DateReg2SubIndex, ref registerData);
        }

        /*
         * Function name: ReadDateRegister3
         * Function role: Read date register3 from device
         * Function inputs: ushort(Register Address)
         * Function outputs: ushort(Register Data)
         *                   bool(Status)
        */
        public override bool ReadDateRegister3(ref ushort registerData)
        {
            return ReadRegisterInternal(_DateReg3Index, _DateReg3SubIndex, ref registerData);
        }

        /*
         * Function name: ReadDateRegister4
         * Function role: Read date register4 from device
         * Function inputs: ushort(Register Address)
         * Function outputs: ushort(Register Data)
         *                   bool(Status)
        */
        public override bool ReadDateRegister4(ref ushort registerData)
        {
            return ReadRegisterInternal(_DateReg4Index, _DateReg4SubIndex, ref registerData);
        }

        /*
         * Function name: ReadFaultRegister
         * Function role: Read fault register from device
         * Function inputs: ushort(Register Address)
         * Function outputs: ushort(Register Data)
         *                   bool(Status)
        */
        public override bool ReadFaultRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_FaultTestIndex, _FaultTestSubIndex, ref registerData);
        }

        /* Function name: ReadControlTestRegister
         * Function role: Read a control Register from device
         * Function inputs: ushort(Register Address)
         * Function outputs: ushort(Register Data)
         *                   bool(Status)
         */
        public override bool ReadControlTestRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_ControlTestIndex, _ControlTestSubIndex, ref registerData);
        }
        /*
         * Function name: ReadLanguageTestRegister
         * Function role: Read language register from device
         * Function inputs: ushort(Register Address)
         * Function outputs: ushort(Register Data)
         *                   bool(Status)
        */
        public override bool ReadLanguageTestRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_LanguageTestIndex, _LanguageTestSubIndex, ref registerData);
        }

        /*
         * Function name: ReadPasswordRegister
         * Function role: Read password register from device
         * Function inputs: ushort(Register Address)
         * Function outputs: ushort(Register Data)
         *                   bool(Status)
        */
        public override bool ReadPasswordRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_PasswordRegIndex, _PasswordRegSubIndex, ref registerData);
        }

        /*
         * Function name: WriteLanguageTestRegister
         * Function role: Write language register in device
         * Function inputs: ushort(Register Address)
         *                  ushort(Register data)
         * Function outputs: bool(Status)
        */
        public override bool WriteLanguageTestRegister(ushort registerData)
        {
            return WriteRegisterInternal(_LanguageTestIndex, _LanguageTestSubIndex, registerData);
        }

        /*
         * Function name: WriteDateRegister1
         * Function role: Write date register1 in device
         * Function inputs: ushort(Register Address)
         *                  ushort(Register data)
         * Function outputs: bool(Status)
        */
        public override bool WriteDateRegister1(ushort registerData)
        {
            return WriteRegisterInternal(_DateReg1Index, _DateReg1SubIndex, registerData);
        }

        /*
         * Function name: WriteDateRegister2
         * Function role: Write date register2 in device
         * Function inputs: ushort(Register Address)
         *                  ushort(Register data)
         * Function outputs: bool(Status)
        */
        public override bool WriteDateRegister2(ushort registerData)
        {
            return WriteRegisterInternal(_DateReg2Index, _DateReg2SubIndex, registerData);
        }

        /*
         * Function name: WriteDateRegister3
         * Function role: Write date register3 in device
         * Function inputs: ushort(Register Address)
         *                  ushort(Register data)
         * Function outputs: bool(Status)
        */
        public override bool WriteDateRegister3(ushort registerData)
        {
            return WriteRegisterInternal(_DateReg3Index, _DateReg3SubIndex, registerData);
        }

        /*
         * Function name: WriteDateRegister4
         * Function role: Write date register4 in device
         * Function inputs: ushort(Register Address)
         *                  ushort(Register data)
         * Function outputs: bool(Status)
        */
        public override bool WriteDateRegister4(ushort registerData)
        {
            return WriteRegisterInternal(_DateReg4Index, _DateReg4SubIndex, registerData);
        }

        /*
         * Function name: WriteConfigRegister
         * Function role: Write config register in device
         * Function inputs: ushort(Register Address)
         *                  ushort(Register data)
         * Function outputs: bool(Status)
        */
        public override bool WriteConfigRegister(ushort registerData)
        {
            return WriteRegisterInternal(_ConfigRegIndex, _ConfigRegSubIndex, registerData);
        }

        //CommandRegisters
        /*
         * Function name: WriteCommandRegister1
         * Function role: Write command register1 in device
         * Function inputs: ushort(Register Address)
         *                  ushort(Register data)
         * Function outputs: bool(Status)
        */
        public override bool WriteCommandRegister1(ushort registerData)
        {
            return WriteRegisterInternal(_CommandReg1Index, _CommandReg1SubIndex, registerData);
        }

        /*
         * Function name: WriteCommandRegister2
         * Function role: Write command register2 in device
         * Function inputs: ushort(Register Address)
         *                  ushort(Register data)
         * Function outputs: bool(Status)
        */
        public override bool WriteCommandRegister2(ushort registerData)
        {
            return WriteRegisterInternal(_CommandReg2Index, _CommandReg2SubIndex, registerData);
        }

        /*
         * Function name: WriteCommandRegister3
         * Function role: Write command register3 in device
         * Function inputs: ushort(Register Address)
         *                  ushort(Register data)
         * Function outputs: bool(Status)
        */
        public override bool WriteCommandRegister3(ushort registerData)
        {
            return WriteRegisterInternal(_CommandReg3Index, _CommandReg3SubIndex, registerData);
        }

        /*
         * Function name: ReadTokenRegister
         * Function role: Read token register in device
         * Function inputs: ushort(Register Address)
         * Function outputs: bool(Status)
        */
        public override bool ReadTokenRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_TokenRegIndex, _TokenRegSubIndex, ref registerData);
        }

        /*
         * Function name: ReadLogicMemSpaceRegister
         * Function role: Read logic memory space register in device
         * Function inputs: ushort(Register Address)
         * Function outputs: bool(Status)
        */
        public override bool ReadLogicMemSpaceRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_LogicMemSpaceRegIndex, _LogicMemSpaceRegSubIndex, ref registerData);
        }

        /*
         * Function name: WriteWindowTypeRegister
         * Function role: Write window type register in device
         * Function inputs: ushort(Register Address)
         *                  ushort(Register data)
         * Function outputs: bool(Status)
        */
        public override bool WriteWindowTypeRegister(ushort registerData)
        {
            return WriteRegisterInternal(_WindowTypeRegIndex, _WindowTypeRegSubIndex, registerData);
        }

        /*
         * Function name: WriteOffsetRegister
         * Function role: Write offset window type in device
         * Function inputs: ushort(Register Address)
         *                  ushort(Register data)
         * Function outputs: bool(Status)
        */
        public override bool WriteOffsetRegister(ushort registerData)
        {
            return WriteRegisterInternal(_OffsetRegIndex, _OffsetRegSubIndex, registerData);
        }

        /*
         * Function name: WriteTokenRegister
         * Function role: Write token register in device
         * Function inputs: ushort(Register Address)
         *                  ushort(Register data)
         * Function outputs: bool(Status)
        */
        public override bool WriteTokenRegister(ushort registerData)
        {
            return WriteRegisterInternal(_TokenRegIndex, _TokenRegSubIndex, registerData);
        }

        /*
         * Function name: ReadNetworkFirmwareVersionRegister
         * Function role: Read networkFirmwareVersion register from device
         * Function inputs: ushort(Register Address)
         * Function outputs: ushort(Register data)
         *                   bool(Status)
        */
        public override bool ReadNetworkFirmwareVersionRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_NetworkFirmwareVersionRegIndex, _NetworkFirmwareVersionRegSubIndex, ref registerData);
        }

        /*
         * Function name: ReadProgramDetailsBlock
         * Function role: Read details program block from device
         * Function outputs: ushort[](Details program block code array)
        */
        public override ushort[] ReadProgramDetailsBlock()
        {
            
            // Unlike ReadProgramBlock, a failed lock falls through to the null check and also
            // returns null.
            ushort[] codes = null;
            bool locked=false;
            try
            {
                object[] readResult = null;
                
                    locked = protocolsManager.LockProtocol();
                    if (locked == true)
                    {
                        // This request leaves out the transfer type that single-register reads
                        // pass, so the argument positions differ from ReadRegisterInternal.
                        readResult =
                            protocolsManager.ExecutePhysicalRequest(_ReadServiceId,
                                                                    new object[] { 
                                                                                     msConnectionId,
                                                                                     _ProgBlockStartRegIndex,
                                                                                     _ProgBlockStartRegSubIndex,
                                                                                     miTimeOut
                                                                                 });
                    }

                if (readResult == null)
                {
                    codes = null;
                }

                else
                {
                    string line = readResult[1].ToString();
                    // The second reply entry is hex text with four digits per word; a trailing
                    // partial word is dropped, so 10 characters give 2 words.
                    codes = new ushort[line.Length / 4];

                    for (int i = 0; i < codes.Length; i++)
                    {
                        codes[i] = Convert.ToUInt16(line.Substring(i * 0x4, 0x4), 16);
                    }
                }
            }
            catch (Exception ex) { codes = null; }
            finally { if (locked) { protocolsManager.ReleaseProtocolLock(); } }
            return codes;
        }

        /*
         * Function name: ReadProgramBlock
         * Function role: Read program block from device
         * Function outputs: ushort[](Program block code array
        */
        public override ushort[] ReadProgramBlock()
        {
            ushort[] codes = null;

            bool locked = false;
            try
            {
                object[] readResult = null;
                
                locked = protocolsManager.LockProtocol();

                if (locked == true)
                {
                    readResult =
                        protocolsManager.ExecutePhysicalRequest(_ReadServiceId,
                                                                new object[] { 
                                                                                 msConnectionId,
                                                                                 _ProgBlockStartRegIndex,
                                                                                 _ProgBlockStartRegSubIndex,
                                                                                 miTimeOut
                                                                             });
                }
                else
                {
                    return codes;
                }

                if (readResult == null)
                {
                    codes = null;
                }
                else
                {
                    string line = readResult[1].ToString();
                    codes = new ushort[line.Length / 4];

                    for (int i = 0; i < codes.Length; i++)
                    {
                        codes[i] = Convert.ToUInt16(line.Substring(i * 0x4, 0x4), 16);
                    }
                }
            }
            catch (Exception ex) { codes = null; }
            finally { if (locked) { protocolsManager.ReleaseProtocolLock(); } }
            return codes;
        }

        /*
         * Function name: WriteProgramBlock
         * Function role: Write program details block to device
         * Function input: ushort[](Program details block code array
         * Function outputs: bool(Status)
        */
        public override bool WriteProgramBlock(ushort[] codes)
        {
            bool status = true;
            bool locked = false;
                try
                {
                    // A null array throws inside the try and returns false.
                    IList<ushort> finalCodes = new List<ushort>();
                    for (int i = 0; i < codes.Length; i++)
                    {
                        finalCodes.Add(codes[i]);
                    }

                    locked = protocolsManager.LockProtocol();
                    if (locked == true)
                    {
                        object[] writeResult = null;

                        // To transfer details block to device
                        writeResult =
                            protocolsManager.ExecutePhysicalRequest(_WriteMultipleServiceId,
                                                                    new object[] { 
                                                                                     msConnectionId,
                                                                                     _WindowTypeRegIndex,
                                                                                     finalCodes,
                                                                                     miTimeOut
                                                                                 });

                        // An empty reply counts as failure as well as a null one.
                        if ((writeResult == null) || (writeResult.Length <= 0))
                        {
                            status = false;
                        }
                    }
                    else
                    {
                        status = false;
                    }
                }
                catch (Exception ex) { status = false; }
                finally { if (locked) { protocolsManager.ReleaseProtocolLock(); } }
            return status;
        }

        /*
         * Function name: TransferToFrame
         * Function role: Transit program details block to Frame in device
         * Function input: ushort[](Program details block code array
         * Function outputs: bool(Status)
        */
        public override bool TransferToFrame(ushort[] data)
        {
           bool status = true;
            bool locked = false;
                try
                {
                    IList<ushort> finalCodes = new List<ushort>();
                    for (int i = 0; i < data.Length; i++)
                    {
                        finalCodes.Add(data[i]);
                    }

                    locked = protocolsManager.LockProtocol();
                    if (locked == true)
                    {
                        object[] writeResult = null;

                        // To transfer details block to device
                        writeResult =
                            protocolsManager.ExecutePhysicalRequest(_WriteMultipleServiceId,
                                                                    new object[] { 
                                                                                     msConnectionId,
                                                                                     _WindowTypeRegIndex,
                                                                                     finalCodes,
                                                                                     miTimeOut
                                                                                 });

                        if ((writeResult == null) || (writeResult.Length <= 0))
                        {
                            status = false;
                        }
                    }

                    else
                    {
                        status = false;
                    }
                }
                catch (Exception ex) { status = false; }
                finally { if (locked) { protocolsManager.ReleaseProtocolLock(); } }
            return status;
        }

        /*
         * Function name: ReleaseToken
         * Function role: Release command register through writing program details block to device because For synchronization issues
         * Function input: ushort[](Program details block code array
         * Function outputs: bool(Status)
        */
        public override bool ReleaseToken(ushort[] data)
        {
           bool status = true;
            bool locked = false;
                try
                {
                    IList<ushort> finalCodes = new List<ushort>();
                    for (int i = 0; i < data.Length; i++)
                    {
                        finalCodes.Add(data[i]);
                    }

                    locked = protocolsManager.LockProtocol();
                    if (locked == true)
                    {
                        object[] writeResult = null;

                        // To transfer details block to device
                        writeResult =
                            protocolsManager.ExecutePhysicalRequest(_WriteMultipleServiceId,
                                                                    new object[] { 
                                                                                     msConnectionId,
                                                                                     _WindowTypeRegIndex,
                                                                                     finalCodes,
                                                                                     miTimeOut
                                                                                 });

                        if ((writeResult == null) || (writeResult.Length <= 0))
                        {
                            status = false;
                        }
                    }
                    else
                    {
                        status = false;
                    }
                }
                catch (Exception ex) { status = false; }
                finally { if (locked) { protocolsManager.ReleaseProtocolLock(); } }
            return status;
        }

        /// <summary>
        /// Reads the base information from the device.
        /// </summary>
        /// <returns>string - base</returns>
        public override string ReadBaseInfo()
        {
            string base_info = INVARIANT_EMPTY_ITEM;
            ushort base_curr = 0;
            // Subindex 81 holds the base current rating and 82 the base code; both must match one
            // of the four pairs below, otherwise "empty" is returned.
            int commDevCarac = 0x2000;
            int subindex1 = 81;
            int subindex2 = 82;

            uint curr_intensity = 0;
            uint base_code = 0;

             // Read failures are not checked here; a failed read leaves 0, which matches no pair,
             // so the result falls back to "empty".
             ReadRegisterInternal(commDevCarac.ToString(),
                                  subindex1.ToString(),
                                  ref base_curr);

             curr_intensity = base_curr;

            base_curr = 0;

             ReadRegisterInternal(commDevCarac.ToString(),
                                  subindex2.ToString(),
                                  ref base_curr);

             base_code = base_curr;

            // base = 4 and base code = 0x78 --> STV12 ATV12 LUS12
            if (((int)curr_intensity == 4) && ((int)base_code == 0x78))
            {
                base_info = BASE_LUS12;
            }

            // base = 4 and base code = 0x140 --> STV32 LUS32
            if (((int)curr_intensity == 4) && ((int)base_code == 0x140))
            {
                base_info = BASE_LUS32;
            }

            // base = 8 and base code = 0x78 --> ATV12 ATV32 LUB12
            if (((int)curr_intensity == 8) && ((int)base_code == 0x78))
            {
                base_info = BASE_LUB12;
            }

            // base = 8 and base code = 0x140 --> STV32 LUB32
            if (((int)curr_intensity == 8) && ((int)base_code == 0x140))
            {
                base_info = BASE_LUB32;
            }

            return base_info;
        }

        /// <summary>
        /// Reads the controller information from the device.
        /// </summary>
        /// <returns>string - controller</returns>
        public override ArrayList ReadControllerInfo()
        {
            ushort controller_curr = 0;
            string controller_info = string.Empty;
            string controllerVersion = string.Empty;
            ArrayList infos = new ArrayList();

            // "2" corresponds to LUCA controller
            // "4" corresponds to LUCB controller
            uint index;
            byte ms_byte, ls_byte;
            uint curr_intensity = 0x00;
            uint subindex1 = 0x4C;
                
             ReadRegisterInternal(ControllerCommRefIndex.ToString(),
                                  subindex1.ToString(),
                                  ref controller_curr);

            // A value of 0x10 means the reference text is stored in subindexes 0x41 to 0x46, two
            // characters per register with the high byte first.
            if (controller_curr == 2)
            {
                controller_info = CONTROLLER_LUCA;
            }
            else if (controller_curr == 4)
            {
                controller_info = CONTROLLER_LUCB;
            }
            else if (controller_curr == 0x10)
            {
                index = 0x41;

                while (index <= 0x46)
                {
                     ReadRegisterInternal(ControllerCommRefIndex.ToString(), 
                                          index.ToString(), 
                                          ref controller_curr);
          
                    curr_intensity = controller_curr;
                    ms_byte = GetMostSignificantByte(curr_intensity);
                    ls_byte = GetLeastSignificantByte(curr_intensity);                
                
                    controller_info += char.ConvertFromUtf32(ms_byte) + char.ConvertFromUtf32(ls_byte);
                    index += 1;
                }

                // The text is cut at the first NUL, so padding and anything after it are dropped.
                if (controller_info.Contains("\0") == true)
                {
                    controller_info = controller_info.Substring(0, controller_info.IndexOf("\0"));
                }

                index = 0x4D;
                ReadRegisterInternal(ControllerCommRefIndex.ToString(), index.ToString(), ref controller_curr);

                curr_intensity = controller_curr;

                // Version thresholds: 33000 and above gives V3.3, 30000 to 32999 gives V3.2, and
                // anything lower, including a failed read that leaves 0, gives V1.x.
                if (curr_intensity >= 33000)
                {
                    controllerVersion = CONTROLUNIT_VERSION_3_3;
                }
                else if (curr_intensity >= 30000)
                {
                    controllerVersion = CONTROLUNIT_VERSION_3_2;
                }
                else
                {
                    controllerVersion = CONTROLUNIT_VERSION_1_X;
                }
            }

            // The version stays empty for the LUCA and LUCB codes; the list always holds the
            // controller first and the version second.
            if (controller_info == string.Empty)
            {
                controller_info = INVARIANT_EMPTY_ITEM;
            }

            infos.Add(controller_info);
            infos.Add(controllerVersion);

            return infos;
        }

        /// <summary>
        /// Reads the communication module information from the device.
        /// </summary>
        /// <returns>string - communication module</returns>
        public override string ReadCommunicationInfo()
        {
            ushort comm_curr = 0;
            string comm_module_info = string.Empty;
            string communication_module_info = string.Empty;
            uint curr_intensity = 0x00;

            uint index;
            byte ms_byte, ls_byte;
            // Subindexes 0x33 to 0x38 hold twelve characters of module text, with the high byte of
            // each register first.
            for (index = 0x33; index <= 0x38; index++)
            {
                 ReadRegisterInternal(ControllerCommRefIndex.ToString(), 
                                      index.ToString(), 
                                      ref comm_curr);
                
                curr_intensity = comm_curr;

                ms_byte = GetMostSignificantByte(curr_intensity);
                ls_byte = GetLeastSignificantByte(curr_intensity);

                comm_module_info += char.ConvertFromUtf32(ms_byte) + char.ConvertFromUtf32(ls_byte);
            }

            // Spaces are trimmed first and then NULs, so spaces that sit inside NUL padding are
            // left in place.
            comm_module_info = comm_module_info.Trim();
            comm_module_info = comm_module_info.Trim('\0');

            if (comm_module_info == string.Empty)
            {
                comm_module_info = INVARIANT_EMPTY_ITEM;
            }

            return comm_module_info;
        }

        /// <summary>
        /// Gets the Control Unit type
        /// </summary>
        /// <returns>integer value that represents the Control Unit type</returns>
        public override int GetControlUnitType()
        {
            uint index = 0x4C;

            ushort controller_curr = 0;

            ReadRegisterInternal(ControllerCommRefIndex.ToString(), index.ToString(), ref controller_curr);

            // A failed read returns 0, which cannot be told apart from a real type value of 0.
            return controller_curr;
        }
        #endregion

        #region Private Members

        /// <summary>
        /// <para>Gets the least significant byte of a code.</para>
        /// </summary>        
        /// <param name="code">The code to split.</param>
        /// <returns>The lower eight bits of the code.</returns>
        public static byte GetLeastSignificantByte(uint code)
        {
            return (byte)(code & 0xFF);
        }

        /// <summary>
        /// <para>Gets the most significant byte of a sixteen bit code.</para>
        /// </summary>        
        /// <param name="code">The code to split.</param>
        /// <returns>The bits eight to fifteen of the code.</returns>
        public static byte GetMostSignificantByte(uint code)
        {
            // The cast to byte after the shift already leaves bits 8 to 15; the mask that follows
            // does not change the value.
            byte temp = (byte)(code >> 8);
            return (byte)(((uint)temp) & 0xFF);
        }

        #endregion
    }
}
