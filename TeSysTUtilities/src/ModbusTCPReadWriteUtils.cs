/*
 * Reads and writes device registers, register blocks and identification strings over a Modbus TCP
 * connection held by the protocols manager. ConnectToDevice stores a connection id that every
 * later read and write passes to the protocols manager, together with the inherited timeout, so it
 * has to succeed first. Single-register access goes through ReadRegisterInternal or
 * WriteRegisterInternal, which take the protocol lock, call the read or write service with
 * hex-string values, and release the lock in finally. The named Read/Write methods bind those
 * helpers to fixed register addresses, while the block and info methods build multi-register
 * requests or decode results into strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using RENLAVO.ProtMgr.Architecture;
using TeSysTResources;

namespace TeSysTUtilities
{
    public class ModbusTCPReadWriteUtils : AbstractReadWriteUtils
    {
        /// <summary>
        /// The protocols manager is the only channel to the device. Nothing is connected until
        /// ConnectToDevice runs.
        /// </summary>
        public ModbusTCPReadWriteUtils(IProtocolsManagerPort protocolsManager)
        {
            this.protocolsManager = protocolsManager;
        }

        //Private
        private readonly string _ReadServiceId = "READ_PARAMETER";
        /// <summary>
        /// These service ids select the protocols manager operation. The single write sends one
        /// four-digit hex string, and the multiple write sends a list of strings.
        /// </summary>
        private readonly string _WriteServiceId = "WRITE_PARAMETER";
        private readonly string _WriteMultipleServiceId = "WRITE_MULTIPLE_PARAMETERS";

        /// <summary>
        /// Register ids are decimal strings because the services take the id as a string. The int
        /// address fields below are converted with ToString before each read.
        /// </summary>
        private readonly string _ConfigReg = "601";
        private readonly string _ResetModeReg = "602";

        /// <summary>
        /// Block writes below use the window type address 1207 as their target, not the token or
        /// offset registers.
        /// </summary>
        private readonly string _TokenReg = "1209";
        private readonly string _WindowTypeReg = "1207";
        private readonly string _OffsetReg = "1208";

        /// <summary>
        /// Both program block reads start at this register and differ only in the register count, 6
        /// or 16.
        /// </summary>
        private readonly string _ProgBlockStartReg = "1210";

        private readonly string _LogicMemSpaceReg = "1202";

        /// <summary>
        /// Command register 1 has address 704, the same as the fault register, so
        /// WriteCommandRegister1 and WriteFaultResetRegister write the same register.
        /// </summary>
        private readonly string _CommandReg1 = "704";
        private readonly string _CommandReg2 = "705";
        private readonly string _CommandReg3 = "1100";

        private readonly string _MagelisAvailableReg = "1199";
        private readonly string _MagelisReg1 = "1101";
        private readonly string _MagelisReg2 = "1102";

        private readonly string _FaultReg = "704";

        /// <summary>
        /// The four date registers are consecutive, 655 to 658, and each is read or written with a
        /// separate locked call.
        /// </summary>
        private readonly string _DateReg1 = "655";
        private readonly string _DateReg2 = "656";
        private readonly string _DateReg3 = "657";
        private readonly string _DateReg4 = "658";

        private readonly string _ChannelReg = "510";
        /// <summary>
        /// The status register and the remote/local field both use address 455.
        /// </summary>
        private readonly string _StatusReg = "455";

        /// <summary>
        /// Each info block is six character registers plus one firmware register. With start 64 and
        /// end 69, the comms reference is 6 words, which gives 12 characters.
        /// </summary>
        int ControllerCommRefStartAddress = 64;
        int ControllerCommRefEndAddress = 69;
        int ControllerFirmwareRegAddress = 76;

        int ExpandCommRefStartAddress = 35;
        int ExpandCommRefEndAddress = 40;
        int ExpandFirmwareRegAddress = 47;

        int NetworkCommRefStartAddress = 50;
        int NetworkCommRefEndAddress = 55;
        int NetworkFirmwareRegAddress = 62;

        /// <summary>
        /// The application addresses match the controller ones, and the expansion addresses match
        /// the expand ones. The methods that use them differ only in how they format the firmware
        /// number.
        /// </summary>
        int ApplicationCommRefStartAddress = 64;
        int ApplicationCommRefEndAddress = 69;
        int ApplicationFirmwareRegAddress = 76;

        int ExpansionCommRefStartAddress = 35;
        int ExpansionCommRefEndAddress = 40;
        int ExpansionFirmwareRegAddress = 47;


        private readonly string _remoteLocalReg = "455";


        private readonly string _PasswordReg = "600";

        /// <summary>
        /// Returns true only when the connect call gives a non-empty array, whose first element
        /// becomes the connection id. Any exception, including a user connection info array with
        /// fewer than three entries, gives false.
        /// </summary>
        public override bool ConnectToDevice()
        {
            bool status = true;

            try
            {
                //Get User Connection information. User has to provide TCP/IP of the device
                object[] parameter = protocolsManager.GetUserConnectionInfoAsObjects();
                // Cleared first so that a failed connect leaves no id from an earlier connection
                // for later reads and writes.
                msConnectionId = null;
                //Connect to the device
                object[] connectionInfo = protocolsManager.Connect(new object[] { parameter[0], parameter[1], parameter[2], miTimeOut });
                if ((connectionInfo != null) && (connectionInfo.Length != 0))
                {
                    msConnectionId = (string)connectionInfo[0];
                }
                if (msConnectionId == null)
                {
                    //connection failed
                    status = false;
                }
            }
            catch (Exception)
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// regInfo must hold exactly one item, and its ToString is used as the register id, so
        /// callers may pass 455 or "455". Two or more items return false without touching
        /// registerData.
        /// </summary>
        public override bool ReadRegister(ref ushort registerData, params object[] regInfo)
        {
            //reg info contains only one reg id
            if ((regInfo != null) && (regInfo.Length != 1))
            {
                return false;
            }
            return ReadRegisterInternal(regInfo[0].ToString(), ref registerData);

        }

        /// <summary>
        /// Reads one register and returns false when the lock can't be taken, when the service
        /// result isn't exactly two elements, or when any exception occurs. registerData is zeroed
        /// first, so each failure path leaves 0.
        /// </summary>
        private bool ReadRegisterInternal(string regId, ref ushort registerData)
        {
            bool status = true;
            bool isLocked = false;
            registerData = 0;
            try
            {
                Object[] result = null;
                //for reading individual register - always 1
                ushort registers = 1;
                // The lock serializes use of the protocols manager. isLocked is tracked so that
                // finally releases only a lock this call took.
                isLocked = protocolsManager.LockProtocol();
                if (isLocked)
                {
                    //TCP/IP
                    result = protocolsManager.ExecuteCommunicationService(_ReadServiceId, new object[] { msConnectionId, regId, registers, miTimeOut });
                    if ((result == null) || (result.Length != 2))
                    {
                        status = false;
                    }
                    else
                    {
                        // The second result element is a hex string, so "01C8" parses to 456. A
                        // non-hex string throws inside the try and gives false, with registerData
                        // still 0.
                        registerData = Convert.ToUInt16(result[1].ToString(), 16);
                    }
                }
                else
                {
                    status = false;
                }
            }
            catch (Exception)
            {
                status = false;
            }
            finally
            {
                // Released in finally, so an exception from the service or the parse still frees it.
                if (isLocked)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }
            return status;
        }

        public override bool WriteRegister(UInt16 registerData, params object[] regInfo)
        {
            if ((regInfo != null) && (regInfo.Length != 1))
            {
                return false;
            }
            return WriteRegisterInternal(regInfo[0].ToString(), registerData);
        }

        /// <summary>
        /// Writes one register and needs a non-null result of exactly one element to succeed. A
        /// lock that can't be taken, or any exception, returns false, and finally still releases a
        /// lock the call took.
        /// </summary>
        private bool WriteRegisterInternal(string regId, ushort registerData)
        {
            bool isLocked = false;
            try
            {
                bool Status = true;
                isLocked = protocolsManager.LockProtocol();
                if (isLocked)
                {
                    // The value is sent as four uppercase hex digits, so 456 becomes "01C8" and 5
                    // becomes "0005".
                    Object[] result = protocolsManager.ExecuteCommunicationService(_WriteServiceId, new object[] { msConnectionId, regId, registerData.ToString("X4"), miTimeOut });
                    if ((result == null) || (result.Length != 1))
                    {
                        Status = false;
                    }
                }
                else
                {
                    Status = false;
                }
                return Status;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (isLocked)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }
        }

        /// <summary>
        /// Returns three entries: the comms reference or "empty", the firmware as "vX.Y" or
        /// "empty", and a sub-version ".Z" or "" when the firmware register reads 0.
        /// </summary>
        public override ArrayList ReadControllerInfo()
        {
            ArrayList Info = new ArrayList();
            int Size = ControllerCommRefEndAddress - ControllerCommRefStartAddress + 1;
            ushort[] Registers = new ushort[Size];
            UInt16 data = 0;

            for (int CommsRefAddress = ControllerCommRefStartAddress; CommsRefAddress <= ControllerCommRefEndAddress; CommsRefAddress++)
            {
                data = 0;
                // The return value is ignored. A failed read leaves data at 0, which adds two null
                // characters that are stripped below.
                ReadRegisterInternal(CommsRefAddress.ToString(), ref data);
                Registers[CommsRefAddress - ControllerCommRefStartAddress] = data;
            }
            // Each register gives two characters, high byte first, so registers 64 to 69 give a
            // 12-character string. Null characters and every space are then removed.
            string CommsRef = StringUtilities.GetStringFromRange(Registers, 0, Size).Trim();
            CommsRef = CommsRef.Replace("\0", "").Trim();
            CommsRef = CommsRef.Replace(" ", "");
            if (CommsRef == "")
            {
                CommsRef = "empty";
            }
            data = 0;
            ReadRegisterInternal(ControllerFirmwareRegAddress.ToString(), ref data);
            int firmResult = data;
            string firm = "empty";
            string subvFirm = "";
            // Firmware is decoded in decimal. 12345 gives major 1 (12345/10000), minor 2
            // (2345/1000) and sub-version 345, so the entries are "v1.2" and ".345".
            if (firmResult != 0)
            {
                firm = (firmResult / 10000).ToString();
                firmResult = firmResult % 10000;
                firm = firm + "." + ((firmResult / 1000).ToString());
                firm = "v" + firm;
                firmResult = firmResult % 1000;
                subvFirm = subvFirm + "." + (firmResult).ToString();
            }
            Info.Add(CommsRef);
            Info.Add(firm);
            Info.Add(subvFirm);

            return Info;
        }

        /// <summary>
        /// Returns only two entries. Here an empty comms reference stays "" rather than becoming
        /// "empty".
        /// </summary>
        public override ArrayList ReadNetworkInfo()
        {
            ArrayList Info = new ArrayList();
            int Size = NetworkCommRefEndAddress - NetworkCommRefStartAddress + 1;
            ushort[] Registers = new ushort[Size]; 
            UInt16 data = 0;

            for (int CommsRefAddress = NetworkCommRefStartAddress; CommsRefAddress <= NetworkCommRefEndAddress; CommsRefAddress++)
            {
                data = 0;
                ReadRegisterInternal(CommsRefAddress.ToString(), ref data);
                Registers[CommsRefAddress - NetworkCommRefStartAddress] = data;
            }
            string CommsRef = StringUtilities.GetStringFromRange(Registers, 0, Size).Trim();
            CommsRef = CommsRef.Replace("\0", "").Trim();
            CommsRef = CommsRef.Replace(" ", "");
            data = 0;
            ReadRegisterInternal(NetworkFirmwareRegAddress.ToString(), ref data);
            int firmResult = data;
            string firm = "empty";
            // The sub-version is folded into the version string and dropped when it is zero. 12345
            // gives "v1.2.345", while 12000 gives "v1.2".
            if (firmResult != 0)
            {
                firm = (firmResult / 10000).ToString();
                firmResult = firmResult % 10000;
                firm = firm + "." + ((firmResult / 1000).ToString());
                firmResult = firmResult % 1000;
                if (firmResult != 0)
                {
                    firm = firm + "." + (firmResult).ToString();
                }
                firm = "v" + firm;
            }
            Info.Add(CommsRef);
            Info.Add(firm);

            return Info;
        }

        /// <summary>
        /// Same decoding and three-entry result as ReadControllerInfo, read from addresses 35 to 40
        /// with firmware at 47.
        /// </summary>
        public override ArrayList ReadExpansionInfo()
        {
            ArrayList Info = new ArrayList();
            int Size = ExpansionCommRefEndAddress - ExpansionCommRefStartAddress + 1;
            ushort[] Registers = new ushort[Size];
            UInt16 data = 0;

            for (int CommsRefAddress = ExpansionCommRefStartAddress; CommsRefAddress <= ExpansionCommRefEndAddress; CommsRefAddress++)
            {
                data = 0;
                ReadRegisterInternal(CommsRefAddress.ToString(), ref data);
                Registers[CommsRefAddress - ExpansionCommRefStartAddress] = data;
            }
            string CommsRef = StringUtilities.GetStringFromRange(Registers, 0, Size).Trim();
            CommsRef = CommsRef.Replace("\0", "").Trim();
            CommsRef = CommsRef.Replace(" ", "");
            if (CommsRef == "")
            {
                CommsRef = "empty";
            }
            data = 0;
            ReadRegisterInternal(ExpansionFirmwareRegAddress.ToString(), ref data);
            int firmResult = data;
            string firm = "empty";
            string subvFirm = "";
            if (firmResult != 0)
            {
                firm = (firmResult / 10000).ToString();
                firmResult = firmResult % 10000;
                firm = firm + "." + ((firmResult / 1000).ToString());
                firm = "v" + firm;
                firmResult = firmResult % 1000;
                subvFirm = subvFirm + "." + (firmResult).ToString(); ;
            }
            Info.Add(CommsRef);
            Info.Add(firm);
            Info.Add(subvFirm);

            return Info;
        }

        /// <summary>
        /// Two entries. The firmware keeps the whole remainder after the ten-thousands digit, so
        /// 12345 gives "v1.2345". 10005 gives "v1.5" because the remainder isn't zero-padded.
        /// </summary>
        public override ArrayList ReadApplicationInfo()
        {
            ArrayList Info = new ArrayList();
            int Size = ApplicationCommRefEndAddress - ApplicationCommRefStartAddress + 1;
            ushort[] Registers = new ushort[Size];
            UInt16 data = 0;

            for (int CommsRefAddress = ApplicationCommRefStartAddress; CommsRefAddress <= ApplicationCommRefEndAddress; CommsRefAddress++)
            {
                data = 0;
                ReadRegisterInternal(CommsRefAddress.ToString(), ref data);
                Registers[CommsRefAddress - ApplicationCommRefStartAddress] = data;
            }
            string CommsRef = StringUtilities.GetStringFromRange(Registers, 0, Size).Trim();
            CommsRef = CommsRef.Replace("\0", "").Trim();
            CommsRef = CommsRef.Replace(" ", "");
            if (CommsRef == "")
            {
                CommsRef = "empty";
            }
            data = 0;
            ReadRegisterInternal(ApplicationFirmwareRegAddress.ToString(), ref data);
            int firmResult = data;
            string firm = "empty";
            if (firmResult != 0)
            {
                firm = (firmResult / 10000).ToString();
                firmResult = firmResult % 10000;
                firm = firm + "." + (firmResult).ToString();
                firm = "v" + firm;
            }
            Info.Add(CommsRef);
            Info.Add(firm);

            return Info;
        }

        /// <summary>
        /// Same two-entry format as ReadApplicationInfo, read from addresses 35 to 40 with firmware
        /// at 47.
        /// </summary>
        public override ArrayList ReadExpandInfo()
        {
            ArrayList Info = new ArrayList();
            int Size = ExpandCommRefEndAddress - ExpandCommRefStartAddress + 1;
            ushort[] Registers = new ushort[Size];
            UInt16 data = 0;

            for (int CommsRefAddress = ExpandCommRefStartAddress; CommsRefAddress <= ExpandCommRefEndAddress; CommsRefAddress++)
            {
                data = 0;
                ReadRegisterInternal(CommsRefAddress.ToString(), ref data);
                Registers[CommsRefAddress - ExpandCommRefStartAddress] = data;
            }
            string CommsRef = StringUtilities.GetStringFromRange(Registers, 0, Size).Trim();
            CommsRef = CommsRef.Replace("\0", "").Trim();
            CommsRef = CommsRef.Replace(" ", "");
            if (CommsRef == "")
            {
                CommsRef = "empty";
            }
            data = 0;
            ReadRegisterInternal(ExpandFirmwareRegAddress.ToString(), ref data);
            int firmResult = data;
            string firm = "empty";
            if (firmResult != 0)
            {
                firm = (firmResult / 10000).ToString();
                firmResult = firmResult % 10000;
                firm = firm + "." + (firmResult).ToString();
                firm = "v" + firm;
            }
            Info.Add(CommsRef);
            Info.Add(firm);

            return Info;
        }

        public override bool ReadResetModeRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_ResetModeReg, ref registerData);
        }

        public override bool ReadStatusRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_StatusReg, ref registerData);
        }

        public override bool ReadChannelRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_ChannelReg, ref registerData);
        }

        public override bool ReadDateRegister1(ref ushort registerData)
        {
            return ReadRegisterInternal(_DateReg1, ref registerData);
        }

        public override bool ReadDateRegister2(ref ushort registerData)
        {
            return ReadRegisterInternal(_DateReg2, ref registerData);
        }

        public override bool ReadDateRegister3(ref ushort registerData)
        {
            return ReadRegisterInternal(_DateReg3, ref registerData);
        }

        public override bool ReadDateRegister4(ref ushort registerData)
        {
            return ReadRegisterInternal(_DateReg4, ref registerData);
        }

        /// <summary>
        /// Each date register is written in its own call. If a caller stops at the first false,
        /// registers already written keep their new values.
        /// </summary>
        public override bool WriteDateRegister1(ushort registerData)
        {
            return WriteRegisterInternal(_DateReg1, registerData); ;
        }

        public override bool WriteDateRegister2(ushort registerData)
        {
            return WriteRegisterInternal(_DateReg2, registerData); ;
        }

        public override bool WriteDateRegister3(ushort registerData)
        {
            return WriteRegisterInternal(_DateReg3, registerData); ;
        }

        public override bool WriteDateRegister4(ushort registerData)
        {
            return WriteRegisterInternal(_DateReg4, registerData); ;
        }

        public override bool ReadConfigRegister(ref UInt16 registerData)
        {
            return ReadRegisterInternal(_ConfigReg, ref registerData);
        }

        public override bool WriteConfigRegister(ushort registerData)
        {
            return WriteRegisterInternal(_ConfigReg, registerData);
        }

        public override bool WriteCommandRegister1(ushort registerData)
        {
            return WriteRegisterInternal(_CommandReg1, registerData);
        }

        public override bool WriteCommandRegister2(ushort registerData)
        {
            return WriteRegisterInternal(_CommandReg2, registerData);
        }

        public override bool WriteCommandRegister3(ushort registerData)
        {
            return WriteRegisterInternal(_CommandReg3, registerData);
        }

        public override bool ReadFaultResetRegister(ref UInt16 registerData)
        {
            return ReadRegisterInternal(_FaultReg, ref registerData);
        }

        public override bool ReadCommandRegister3(ref UInt16 registerData)
        {
            return ReadRegisterInternal(_CommandReg3, ref registerData);
        }

        public override bool WriteFaultResetRegister(ushort registerData)
        {
            return WriteRegisterInternal(_FaultReg, registerData);
            
        }

        /// <summary>
        /// Writes 1101 and then 1102 in separate locked calls. The first result is discarded, so
        /// true means only that the second write succeeded.
        /// </summary>
        public override bool WriteMagelisRegister(ushort registerData1, ushort registerData2)
        {
            WriteRegisterInternal(_MagelisReg1, registerData1);
            return WriteRegisterInternal(_MagelisReg2, registerData2);
        }

        /// <summary>
        /// Reads the register at 1199, not either of the two registers that WriteMagelisRegister
        /// writes.
        /// </summary>
        public override bool ReadMagelisRegister(ref UInt16 registerData)
        {
            return ReadRegisterInternal(_MagelisAvailableReg, ref registerData);
        }

        public override bool ReadTokenRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_TokenReg, ref registerData);
        }

        public override bool ReadLogicMemSpaceRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_LogicMemSpaceReg, ref registerData);
        }
        public override bool WriteWindowTypeRegister(ushort registerData)
        {
            return WriteRegisterInternal(_WindowTypeReg, registerData);
        }
        public override bool WriteOffsetRegister(ushort registerData)
        {
            return WriteRegisterInternal(_OffsetReg, registerData);
        }
        public override bool WriteTokenRegister(ushort registerData)
        {
            return WriteRegisterInternal(_TokenReg, registerData);
        }


        /// <summary>
        /// Reads six registers from 1210 in one request and splits the returned hex string into
        /// four-character words, so "000A00FF" gives {10, 255}. Returns null when the lock isn't
        /// taken, when the result is null, or when anything throws, such as a result shorter than
        /// two elements or a non-hex substring.
        /// </summary>
        public override ushort[] ReadProgramDetailsBlock()
        {
            ushort[] Result = null;
            bool IsLocked = false;
            try
            {
                Object[] result = null;
                ushort registerSize = 6;
                IsLocked = protocolsManager.LockProtocol();
                if (IsLocked)
                {
                    result = protocolsManager.ExecuteCommunicationService(_ReadServiceId, new Object[] { msConnectionId, _ProgBlockStartReg, registerSize, miTimeOut });
                }
                else
                {
                    Result = null;
                }
                if (result == null)
                {
                    Result = null;
                }
                else
                {
                    string HexValue = result[1].ToString();
                    // The array length comes from the returned text, not from registerSize.
                    // Trailing characters beyond a multiple of four are ignored.
                    Result = new UInt16[HexValue.Length / 4];
                    for (int i = 0; i < Result.Length; i++)
                    {
                        Result[i] = Convert.ToUInt16(HexValue.Substring(i * 4, 4), 16);
                    }
                }
            }
            catch (Exception)
            {
                Result = null;
            }
            finally
            {
                if (IsLocked)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }
            return Result;
        }

        /// <summary>
        /// Same request and parsing as ReadProgramDetailsBlock, except that it asks for 16
        /// registers from the same start address 1210.
        /// </summary>
        public override UInt16[] ReadProgramBlock()
        {
            UInt16[] Result = null;
            bool IsLocked = false;
            try
            {
                Object[] result = null;
                ushort registedrSize = 16;
                IsLocked = protocolsManager.LockProtocol();
                if (IsLocked)
                {
                    result = protocolsManager.ExecuteCommunicationService(_ReadServiceId, new Object[] { msConnectionId, _ProgBlockStartReg, registedrSize, miTimeOut });
                }
                else
                {
                    Result = null;
                }
                if (result == null)
                {
                    Result = null;
                }
                else
                {
                    string hexValue = result[1].ToString();
                    Result = new UInt16[hexValue.Length / 4];
                    for (int i = 0; i < Result.Length; i++)
                    {
                        Result[i] = Convert.ToUInt16(hexValue.Substring(i * 4, 4), 16);
                    }
                }
            }
            catch (Exception)
            {
                Result = null;
            }
            finally
            {
                if (IsLocked)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }
            return Result;
        }

        /// <summary>
        /// Sends all codes in one multiple-write request at address 1207. Each value becomes a
        /// decimal string, so 255 becomes "255", unlike the four-digit hex used by
        /// WriteRegisterInternal. Returns false for a null or empty result, for a lock that can't
        /// be taken, or for any exception, such as codes being null.
        /// </summary>
        public override bool WriteProgramBlock(ushort[] codes)
        {
            bool Result = true;
            bool IsLocked = false;
            try
            {
                //Convert ushort array to string list
                IList<string> hexCodes = new List<string>();
                for (int i = 0; i < codes.Length; i++)
                {
                    hexCodes.Add(codes[i].ToString());
                }

                IsLocked = protocolsManager.LockProtocol();
                if (IsLocked)
                {
                    Object[] result = protocolsManager.ExecuteCommunicationService(_WriteMultipleServiceId, new Object[] { msConnectionId, _WindowTypeReg, hexCodes, miTimeOut });
                    if ((result == null) || (result.Length == 0))
                    {
                        Result = false;
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception)
            {
                Result = false;
            }
            finally
            {
                if (IsLocked)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }
            return Result;
        }

        /// <summary>
        /// Sends the same kind of request as WriteProgramBlock, with decimal strings at start
        /// address 1207.
        /// </summary>
        public override bool TransferToFrame(ushort[] data)
        {
            bool Result = true;
            bool IsLocked = false;
            try
            {
                //Convert ushort array to string list
                IList<string> values = new List<string>();
                for (int i = 0; i < data.Length; i++)
                {
                    values.Add(data[i].ToString());
                }

                IsLocked = protocolsManager.LockProtocol();
                if (IsLocked)
                {
                    Object[] result = protocolsManager.ExecuteCommunicationService(_WriteMultipleServiceId, new Object[] { msConnectionId, _WindowTypeReg, values, miTimeOut });
                    if ((result == null) || (result.Length == 0))
                    {
                        Result = false;
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception)
            {
                Result = false;
            }
            finally
            {
                if (IsLocked)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }
            return Result;
        }

        /// <summary>
        /// Performs the same multiple write at the window type address 1207 as WriteProgramBlock.
        /// The token register 1209 isn't addressed directly here.
        /// </summary>
        public override bool ReleaseToken(ushort[] data)
        {
            bool Result = true;
            bool IsLocked = false;
            try
            {
                //Convert ushort array to string list
                IList<string> values = new List<string>();
                for (int i = 0; i < data.Length; i++)
                {
                    values.Add(data[i].ToString());
                }

                IsLocked = protocolsManager.LockProtocol();
                if (IsLocked)
                {
                    Object[] result = protocolsManager.ExecuteCommunicationService(_WriteMultipleServiceId, new Object[] { msConnectionId, _WindowTypeReg, values, miTimeOut });
                    if ((result == null) || (result.Length == 0))
                    {
                        Result = false;
                    }
                }
                else
                {
                    Result = false;
                }
            }
            catch (Exception)
            {
                Result = false;
            }
            finally
            {
                if (IsLocked)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }
            return Result;
        }

        /// <summary>
        /// Reads whatever register id the caller supplies, which must be a string the read service
        /// accepts as an id, such as "455".
        /// </summary>
        public override bool ReadRemoteLocalRegister(string registerAdd, ref UInt16 registerData)
        {
            return ReadRegisterInternal(registerAdd, ref registerData); 
        }

        /// <summary>
        /// The password register 600 uses the same single-register path, so its read gives 0 and
        /// false on any failure.
        /// </summary>
        public override bool ReadPasswordRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_PasswordReg, ref registerData);
        }

        public override bool WritePasswordRegister(ushort registerData)
        {
            return WriteRegisterInternal(_PasswordReg, registerData);
        }
    }
}
