#region Using directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using RENLAVO.ProtMgr.Architecture;
#endregion

namespace TeSysTUtilities
{
    /// <summary>
    /// This class implements the abstract read write utils interface for
    /// a target supporting comms via CANopen.
    /// </summary>
    public class CANOpenReadWriteUtils : AbstractReadWriteUtils
    {
        /// <summary>
        /// Transfer type passed to single-register SDO reads and writes.
        /// </summary>
        private const string TRANSFERTYPE = "segment";
        private readonly string _ReadServiceId = "CAN_SDO_UPLOAD";
        private readonly string _WriteServiceId = "CAN_SDO_DOWNLOAD";
        /// <summary>
        /// Service that writes consecutive registers in one request; used for program, frame and
        /// token transfers.
        /// </summary>
        private readonly string _WriteMultipleServiceId = "WRITE_MULTIPLE_PARAMETERS";

        /// <summary>
        /// Register addresses are passed to the service as strings exactly as written. Most are
        /// decimal text, but the operator panel and fault registers are written as "200C" and
        /// "2008".
        /// </summary>
        private readonly string _ConfigRegIndex = "8198";
        private readonly string _ConfigRegSubIndex = "2";

        private readonly string _TokenRegIndex = "8205";
        private readonly string _TokenRegSubIndex = "10";

        private readonly string _WindowTypeRegIndex = "8205";
        private readonly string _WindowTypeRegSubIndex = "8";

        private readonly string _OffsetRegIndex = "8205";
        private readonly string _OffsetRegSubIndex = "9";

        /// <summary>
        /// Integer fields are turned into strings with ToString() at each call.
        /// </summary>
        private readonly int _ProgBlockStartRegIndex = 8205;
        private readonly int _ProgBlockStartRegSubIndex = 11;
        /// <summary>
        /// The program block ends at subindex 26, i.e. 16 registers from subindex 11.
        /// </summary>
        private readonly int _ProgBlockEndRegSubIndex = 26;

        private readonly string _LogicMemSpaceRegIndex = "8205";
        private readonly string _LogicMemSpaceRegSubIndex = "3";

        private readonly string _CommandReg1Index = "8200";
        private readonly string _CommandReg1SubIndex = "5";

        private readonly string _CommandReg2Index = "8200";
        private readonly string _CommandReg2SubIndex = "6";

        private readonly string _CommandReg3Index = "8204";
        private readonly string _CommandReg3SubIndex = "1";

        private readonly string _DateReg1Index = "8199";
        private readonly string _DateReg1SubIndex = "6";

        private readonly string _DateReg2Index = "8199";
        private readonly string _DateReg2SubIndex = "7";

        private readonly string _DateReg3Index = "8199";
        private readonly string _DateReg3SubIndex = "8";

        private readonly string _DateReg4Index = "8199";
        private readonly string _DateReg4SubIndex = "9";

        private readonly string _ChannelRegIndex = "8196";
        private readonly string _ChannelRegSubIndex = "61";

        private readonly string _StatusRegIndex = "8196";
        private readonly string _StatusRegSubIndex = "81";

        private readonly string _MagelisAvailableRegIndex = "200C";
        private readonly string _MagelisAvailableSubIndex = "64";

        private readonly string _MagelisReg1Index = "200C";
        private readonly string _MagelisReg1SubIndex = "02";

        private readonly string _MagelisReg2Index = "200C";
        private readonly string _MagelisReg2SubIndex = "03";

        private readonly string _FaultRegIndex = "8200";
        private readonly string _FaultRegSubIndex = "05";

        private readonly string _ResetModeRegIndex = "8198";
        private readonly string _ResetModeRegSubIndex = "3";

        /// <summary>
        /// Start and end subindices are both inclusive; word count is end minus start plus one.
        /// </summary>
        private int ControllerCommRefStartSubIndex = 65;
        private int ControllerCommRefEndSubIndex = 70;
        private int ControllerCommRefIndex = 8192;

        private int ControllerFirmwareRegIndex = 8192;
        private int ControllerFirmwareRegSubIndex = 77;

        private int ExpandCommRefStartSubIndex = 36;
        private int ExpandCommRefEndSubIndex = 41;
        private int ExpandCommRefIndex = 8192;

        private int ExpandFirmwareRegIndex = 8192;
        private int ExpandFirmwareRegSubIndex = 48;

        private int NetworkCommRefStartSubIndex = 51;
        private int NetworkCommRefEndSubIndex = 56;
        private int NetworkCommRefIndex = 8192;

        private int NetworkFirmwareRegIndex = 8192;
        private int NetworkFirmwareRegSubIndex = 63;

        /// <summary>
        /// The same range and firmware subindex as the controller, so both reads return the same
        /// words.
        /// </summary>
        private int ApplicationCommRefStartSubIndex = 65;
        private int ApplicationCommRefEndSubIndex = 70;
        private int ApplicationCommRefIndex = 8192;

        private int ApplicationFirmwareRegIndex = 8192;
        private int ApplicationFirmwareRegSubIndex = 77;

        private readonly string HardwareRegAddress = "74";
        private readonly string HardwareModeRegSubIndex = "5";

        /// <summary>
        /// The same range and firmware subindex as the expand fields.
        /// </summary>
        private int ExpansionCommRefStartSubIndex = 36;
        private int ExpansionCommRefEndSubIndex = 41;
        private int ExpansionCommRefIndex = 8192;

        private int ExpansionFirmwareRegIndex = 8192;
        private int ExpansionFirmwareRegSubIndex = 48;

        private readonly string _PasswordRegIndex = "8198";
        private readonly string _PasswordRegSubIndex = "1";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="protocolsManager">Protocols manager used for the communication</param>
        public CANOpenReadWriteUtils(IProtocolsManagerPort protocolsManager)
        {
            // All bus access in this class goes through this manager and its protocol lock.
            this.protocolsManager = protocolsManager;
        }

        #region AbstractReadWriteUtils
        /// <summary>
        /// Method to connect to the device via CANopen comms
        /// </summary>
        /// <returns>true if connection is established, else return false</returns>
        public override bool ConnectToDevice()
        {
            bool Result = true;

            try
            {
                /// Get user input connection information
                object[] ConnectionInfo = this.protocolsManager.GetUserConnectionInfoAsObjects();

                /// Set connection id to null before Connect call
                this.msConnectionId = null;

                // The unboxing cast needs ConnectionInfo[0] to be a boxed Byte; any other boxed
                // type throws, and the catch below turns that into a failed connection.
                object[] RetVal = this.protocolsManager.Connect((Byte)ConnectionInfo[0], null, null, null, this.miTimeOut);

                if (RetVal != null && RetVal.Length > 0)
                {
                    // Only the first returned element is kept, as the connection id used by every
                    // later service call.
                    this.msConnectionId = (string)RetVal[0];
                }

                /// Check if connection was unsuccessfull
                if (this.msConnectionId == null)
                {
                    Result = false;
                }
            }
            catch (Exception)
            {
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// Method to read a device register using CANopen
        /// </summary>
        /// <param name="registerData">Register Data read</param>
        /// <param name="regInfo">Variable length arguments specific to the implementing device</param>
        /// <returns>true or false</returns>
        public override bool ReadRegister(ref UInt16 registerData, params object[] regInfo)
        {
            // A null regInfo passes this check and then throws on regInfo[0]. Only exactly two
            // entries, index then subindex, are accepted; any other count returns false without
            // touching the bus.
            if ((regInfo != null) && (regInfo.Length != 2))
            {
                return false;
            }

            return this.ReadRegisterInternal(regInfo[0].ToString(), regInfo[1].ToString(), ref registerData);
        }

        /// <summary>
        /// Method to read the control card info from the device
        /// </summary>
        /// <returns>An array list containg 0 - Commercial content, 1 - software version, 2 - software subversion</returns>
        public override ArrayList ReadControllerInfo()
        {
            ArrayList ControllerInfo = new ArrayList();

            // Six words, subindices 65 to 70, make up the commercial reference string.
            int commercialRefArraylength = this.ControllerCommRefEndSubIndex - this.ControllerCommRefStartSubIndex + 1;
            UInt16[] CRLoad = new UInt16[commercialRefArraylength];
            UInt16 data = 0;

            /// Prepare address array by looping to get all reference controller values
            for (int subIndex = this.ControllerCommRefStartSubIndex; subIndex <= this.ControllerCommRefEndSubIndex; subIndex++)
            {
                data = 0;
                // Read failures are not checked; a failed read leaves 0 in that slot, which
                // becomes "\0" and is stripped below.
                this.ReadRegisterInternal(this.ControllerCommRefIndex.ToString(), subIndex.ToString(), ref data);

                /// Populate the load array with the data part of the result
                CRLoad[subIndex - this.ControllerCommRefStartSubIndex] = data;
            }

            string CommercialRefString = StringUtilities.GetStringFromRange(CRLoad, 0, commercialRefArraylength).Trim();
            /// erase blank character of string recovered
            CommercialRefString = CommercialRefString.Replace("\0", "").Trim();
            if (CommercialRefString == "")
            {
                CommercialRefString = "empty";
            }

            //Get Firmware ref number of controller
            data = 0;
            // A failed read leaves 0 here, which is reported as "empty" with an empty subversion.
            this.ReadRegisterInternal(this.ControllerFirmwareRegIndex.ToString(), this.ControllerFirmwareRegSubIndex.ToString(), ref data);

            int FirmwareNumber = data;

            string softversion = "empty";
            string subversion = "";
            // Decimal packing, with UInt16 capping the value at 65535. For example 12345 gives
            // "v1.2" and subversion ".345"; 10000 gives "v1.0" and ".0".
            if (FirmwareNumber != 0)
            {
                softversion = (FirmwareNumber / 10000).ToString();
                FirmwareNumber = FirmwareNumber % 10000;

                softversion += "." + (FirmwareNumber / 1000).ToString();
                softversion = "v" + softversion;

                FirmwareNumber = FirmwareNumber % 1000;
                subversion += "." + FirmwareNumber.ToString();

            }

            ControllerInfo.Add(CommercialRefString);
            ControllerInfo.Add(softversion);
            ControllerInfo.Add(subversion);
            return ControllerInfo;
        }

        /// <summary>
        /// Method to read the network module info
        /// </summary>
        /// <returns></returns>
        public override ArrayList ReadNetworkInfo()
        {
            ArrayList NetworkInfo = new ArrayList();

            // The array is sized from the controller range, 65 to 70, while the loop walks the
            // network range, 51 to 56; both span six words.
            int commercialRefArraylength = this.ControllerCommRefEndSubIndex - this.ControllerCommRefStartSubIndex + 1;
            UInt16[] CRLoad = new UInt16[commercialRefArraylength];
            UInt16 data = 0;

            /// Prepare address array by looping to get all reference controller values
            for (int subIndex = this.NetworkCommRefStartSubIndex; subIndex <= this.NetworkCommRefEndSubIndex; subIndex++)
            {
                data = 0;
                this.ReadRegisterInternal(this.NetworkCommRefIndex.ToString(), subIndex.ToString(), ref data);

                /// Populate the load array with the data part of the result
                CRLoad[subIndex - this.NetworkCommRefStartSubIndex] = data;
            }

            string CommercialRefString = StringUtilities.GetStringFromRange(CRLoad, 0, commercialRefArraylength).Trim();
            /// erase blank character of string recovered
            CommercialRefString = CommercialRefString.Replace("\0", "").Trim();
            if (CommercialRefString == "")
            {
                CommercialRefString = "empty";
            }

            //Get Firmware ref number of controller
            data = 0;
            this.ReadRegisterInternal(this.NetworkFirmwareRegIndex.ToString(), this.NetworkFirmwareRegSubIndex.ToString(), ref data);

            int FirmwareNumber = data;

            string softversion = "empty";
            // For example 20310 gives "v2.0.310", and 20000 gives "v2.0" because a zero last part
            // is left out.
            if (FirmwareNumber != 0)
            {
                softversion = (FirmwareNumber / 10000).ToString();
                FirmwareNumber = FirmwareNumber % 10000;

                softversion += "." + (FirmwareNumber / 1000).ToString();

                FirmwareNumber = FirmwareNumber % 1000;

                if (FirmwareNumber != 0)
                {
                    softversion += "." + FirmwareNumber.ToString();
                }

                softversion = "v" + softversion;
            }

            NetworkInfo.Add(CommercialRefString);
            NetworkInfo.Add(softversion);

            return NetworkInfo;
        }

        /// <summary>
        /// Method to read the application module info
        /// </summary>
        /// <returns></returns>
        public override ArrayList ReadApplicationInfo()
        {
            ArrayList ApplicationInfo = new ArrayList();

            int commercialRefArraylength = this.ApplicationCommRefEndSubIndex - this.ApplicationCommRefStartSubIndex + 1;
            UInt16[] CRLoad = new UInt16[commercialRefArraylength];
            UInt16 data = 0;

            /// Prepare address array by looping to get all reference controller values
            for (int subIndex = this.ApplicationCommRefStartSubIndex; subIndex <= this.ApplicationCommRefEndSubIndex; subIndex++)
            {
                data = 0;
                this.ReadRegisterInternal(this.ApplicationCommRefIndex.ToString(), subIndex.ToString(), ref data);

                /// Populate the load array with the data part of the result
                CRLoad[subIndex - this.ApplicationCommRefStartSubIndex] = data;
            }

            string CommercialRefString = StringUtilities.GetStringFromRange(CRLoad, 0, commercialRefArraylength).Trim();
            /// erase blank character of string recovered
            CommercialRefString = CommercialRefString.Replace("\0", "").Trim();
            if (CommercialRefString == "")
            {
                CommercialRefString = "empty";
            }

            //Get Firmware ref number of controller
            data = 0;
            this.ReadRegisterInternal(this.ApplicationFirmwareRegIndex.ToString(), this.ApplicationFirmwareRegSubIndex.ToString(), ref data);

            int FirmwareNumber = data;

            string softversion = "empty";
            // Only two parts here: 12345 gives "v1.2345", and 10050 gives "v1.50", since the
            // remainder is not zero-padded.
            if (FirmwareNumber != 0)
            {
                softversion = (FirmwareNumber / 10000).ToString();
                FirmwareNumber = FirmwareNumber % 10000;

                softversion += "." + FirmwareNumber.ToString();
                softversion = "v" + softversion;
            }

            ApplicationInfo.Add(CommercialRefString);
            ApplicationInfo.Add(softversion);

            return ApplicationInfo;
        }

        /// <summary>
        /// Method to read the Expand card info from the device
        /// </summary>
        /// <returns>An array list containg 0 - Commercial content, 1 - software version</returns>
        public override ArrayList ReadExpandInfo()
        {
            ArrayList ExpandInfo = new ArrayList();

            UInt16[] CRLoad = new UInt16[this.ExpandCommRefEndSubIndex - this.ExpandCommRefStartSubIndex + 1];
            UInt16 data = 0;

            /// Prepare address array by looping to get all reference Expand values
            for (int subIndex = this.ExpandCommRefStartSubIndex; subIndex <= this.ExpandCommRefEndSubIndex; subIndex++)
            {
                data = 0;
                this.ReadRegisterInternal(this.ExpandCommRefIndex.ToString(), subIndex.ToString(), ref data);

                /// Populate the load array with the data part of the result
                CRLoad[subIndex - this.ExpandCommRefStartSubIndex] = data;
            }

            // The length 6 matches the expand range, 36 to 41; the array length is not reused, so
            // changing that range needs this count changed too.
            string CommercialRefString = StringUtilities.GetStringFromRange(CRLoad, 0, 6).Trim();
            /// erase blank character of string recovered
            CommercialRefString = CommercialRefString.Replace("\0", "").Trim();
            if (CommercialRefString == "")
            {
                CommercialRefString = "empty";
            }

            //Get Firmware ref number of Expand
            data = 0;
            this.ReadRegisterInternal(this.ExpandFirmwareRegIndex.ToString(), this.ExpandFirmwareRegSubIndex.ToString(), ref data);

            int FirmwareNumber = data;

            string softversion = "empty";
            // Same two-part format as the application info: 20100 gives "v2.100".
            if (FirmwareNumber != 0)
            {
                softversion = (FirmwareNumber / 10000).ToString();
                FirmwareNumber = FirmwareNumber % 10000;

                softversion += "." + FirmwareNumber.ToString();
                softversion = "v" + softversion;
            }

            ExpandInfo.Add(CommercialRefString);
            ExpandInfo.Add(softversion);

            return ExpandInfo;
        }

        /// <summary>
        /// Method to read the expansion module info
        /// </summary>
        /// <returns></returns>
        public override ArrayList ReadExpansionInfo()
        {
            ArrayList ExpansionInfo = new ArrayList();

            UInt16[] CRLoad = new UInt16[this.ExpansionCommRefEndSubIndex - this.ExpansionCommRefStartSubIndex + 1];
            UInt16 data = 0;

            /// Prepare address array by looping to get all reference controller values
            for (int subIndex = this.ExpansionCommRefStartSubIndex; subIndex <= this.ExpansionCommRefEndSubIndex; subIndex++)
            {
                data = 0;
                this.ReadRegisterInternal(this.ExpansionCommRefIndex.ToString(), subIndex.ToString(), ref data);

                /// Populate the load array with the data part of the result
                CRLoad[subIndex - this.ExpansionCommRefStartSubIndex] = data;
            }

            // The fixed length 6 has to stay equal to the 36 to 41 expansion range.
            string CommercialRefString = StringUtilities.GetStringFromRange(CRLoad, 0, 6).Trim();
            /// erase blank character of string recovered
            CommercialRefString = CommercialRefString.Replace("\0", "").Trim();
            if (CommercialRefString == "")
            {
                CommercialRefString = "empty";
            }

            //Get Firmware ref number of controller
            data = 0;
            this.ReadRegisterInternal(this.ExpansionFirmwareRegIndex.ToString(), this.ExpansionFirmwareRegSubIndex.ToString(), ref data);

            int FirmwareNumber = data;

            string softversion = "empty";
            string subversion = "";
            // Same three-part split as the controller: 12345 gives "v1.2" plus ".345".
            if (FirmwareNumber != 0)
            {
                softversion = (FirmwareNumber / 10000).ToString();
                FirmwareNumber = FirmwareNumber % 10000;

                softversion += "." + (FirmwareNumber / 1000).ToString();
                softversion = "v" + softversion;

                FirmwareNumber = FirmwareNumber % 1000;
                subversion += "." + FirmwareNumber.ToString();

            }

            ExpansionInfo.Add(CommercialRefString);
            ExpansionInfo.Add(softversion);
            ExpansionInfo.Add(subversion);
            return ExpansionInfo;
        }

        /// <summary>
        /// Method to read the reset mode register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool ReadResetModeRegister(ref UInt16 registerData)
        {
            return this.ReadRegisterInternal(this._ResetModeRegIndex, this._ResetModeRegSubIndex, ref registerData);
        }

        /// <summary>
        /// method to read the status register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool ReadStatusRegister(ref UInt16 registerData)
        {
            return this.ReadRegisterInternal(this._StatusRegIndex, this._StatusRegSubIndex, ref registerData);
        }

        /// <summary>
        /// Method to read the channel configuration register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool ReadChannelRegister(ref UInt16 registerData)
        {
            return this.ReadRegisterInternal(this._ChannelRegIndex, this._ChannelRegSubIndex, ref registerData);
        }

        /// <summary>
        /// Method to read the configuration register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool ReadConfigRegister(ref UInt16 registerData)
        {
            return this.ReadRegisterInternal(this._ConfigRegIndex, this._ConfigRegSubIndex, ref registerData);
        }
        /// <summary>
        /// Method to write a register to the device
        /// </summary>
        /// <param name="registerData">Data to be written</param>
        /// <param name="regInfo">Variable length arguments specific to the implementing device</param>
        /// <returns>true or false</returns>
        public override bool WriteRegister(UInt16 registerData, params object[] regInfo)
        {
            // Same argument rule as ReadRegister: exactly two entries, index then subindex, or
            // false is returned without a write.
            if ((regInfo != null) && (regInfo.Length != 2))
            {
                return false;
            }

            return this.WriteRegisterInternal(regInfo[0].ToString(), regInfo[1].ToString(), registerData);
        }

        /// <summary>
        /// Method to read the date register 1
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool ReadDateRegister1(ref UInt16 registerData)
        {
            return this.ReadRegisterInternal(this._DateReg1Index, this._DateReg1SubIndex, ref registerData);
        }

        /// <summary>
        /// Method to read the date register 2
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool ReadDateRegister2(ref UInt16 registerData)
        {
            return this.ReadRegisterInternal(this._DateReg2Index, this._DateReg2SubIndex, ref registerData);
        }

        /// <summary>
        /// Method to read the date register 3
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool ReadDateRegister3(ref UInt16 registerData)
        {
            return this.ReadRegisterInternal(this._DateReg3Index, this._DateReg3SubIndex, ref registerData);
        }

        /// <summary>
        /// Method to read the date register 4
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool ReadDateRegister4(ref UInt16 registerData)
        {
            return this.ReadRegisterInternal(this._DateReg4Index, this._DateReg4SubIndex, ref registerData);
        }

        /// <summary>
        /// Method to write date register 1
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool WriteDateRegister1(UInt16 registerData)
        {
            return this.WriteRegisterInternal(this._DateReg1Index, this._DateReg1SubIndex, registerData);
        }

        /// <summary>
        /// Method to write date register 2
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool WriteDateRegister2(UInt16 registerData)
        {
            return this.WriteRegisterInternal(this._DateReg2Index, this._DateReg2SubIndex, registerData);
        }

        /// <summary>
        /// Method to write date register 3
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool WriteDateRegister3(UInt16 registerData)
        {
            return this.WriteRegisterInternal(this._DateReg3Index, this._DateReg3SubIndex, registerData);
        }

        /// <summary>
        /// Method to write date register 4
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool WriteDateRegister4(UInt16 registerData)
        {
            return this.WriteRegisterInternal(this._DateReg4Index, this._DateReg4SubIndex, registerData);
        }

        /// <summary>
        /// Method to write a Configuration register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool WriteConfigRegister(UInt16 registerData)
        {
            return this.WriteRegisterInternal(this._ConfigRegIndex, this._ConfigRegSubIndex, registerData);
        }

        /// <summary>
        /// Method to write the command register 1
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>		
        public override bool WriteCommandRegister1(UInt16 registerData)
        {
            return this.WriteRegisterInternal(this._CommandReg1Index, this._CommandReg1SubIndex, registerData);
        }

        /// <summary>
        /// Method to write the command register 2
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool WriteCommandRegister2(UInt16 registerData)
        {
            return this.WriteRegisterInternal(this._CommandReg2Index, this._CommandReg2SubIndex, registerData);
        }

        /// <summary>
        /// Method to write the command register 3
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool WriteCommandRegister3(UInt16 registerData)
        {
            return this.WriteRegisterInternal(this._CommandReg3Index, this._CommandReg3SubIndex, registerData);
        }

        /// <summary>
        /// Method to read the Fault Reset Register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool ReadFaultResetRegister(ref UInt16 registerData)
        {
            return this.ReadRegisterInternal(this._FaultRegIndex, this._FaultRegSubIndex, ref registerData);
        }

        /// <summary>
        /// Method to read the command register 3
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool ReadCommandRegister3(ref UInt16 registerData)
        {
            return this.ReadRegisterInternal(this._CommandReg3Index, this._CommandReg3SubIndex, ref registerData);
        }

        /// <summary>
        /// Method to write the Fault Reset Register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool WriteFaultResetRegister(UInt16 registerData)
        {
            return this.WriteRegisterInternal(this._FaultRegIndex, this._FaultRegSubIndex, registerData);
        }

        /// <summary>
        /// Method to write the Magelis setting register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool WriteMagelisRegister(UInt16 registerData1, UInt16 registerData2)
        {
            // The result of the first write is not checked; the method returns only the outcome of
            // the second, so a failed first write with a successful second still gives true.
            this.WriteRegisterInternal(this._MagelisReg1Index, this._MagelisReg1SubIndex, registerData1);

            return this.WriteRegisterInternal(this._MagelisReg2Index, this._MagelisReg2SubIndex, registerData2);
        }

        /// <summary>
        /// Method to read the Magelis setting register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool ReadMagelisRegister(ref UInt16 registerData)
        {
            // Reads the availability subindex, not either of the two registers written by
            // WriteMagelisRegister.
            return this.ReadRegisterInternal(this._MagelisAvailableRegIndex, this._MagelisAvailableSubIndex, ref registerData);
        }

        /// <summary>
        /// Method to read the program transfer status register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool ReadTokenRegister(ref UInt16 registerData)
        {
            return this.ReadRegisterInternal(this._TokenRegIndex, this._TokenRegSubIndex, ref registerData);
        }

        /// <summary>
        /// Method to read the logic memory space register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool ReadLogicMemSpaceRegister(ref UInt16 registerData)
        {
            return this.ReadRegisterInternal(this._LogicMemSpaceRegIndex, this._LogicMemSpaceRegSubIndex, ref registerData);
        }

        /// <summary>
        /// Method to write the windows type register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool WriteWindowTypeRegister(UInt16 registerData)
        {
            return this.WriteRegisterInternal(this._WindowTypeRegIndex, this._WindowTypeRegSubIndex, registerData);
        }

        /// <summary>
        /// Method to write the offset register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool WriteOffsetRegister(UInt16 registerData)
        {
            return this.WriteRegisterInternal(this._OffsetRegIndex, this._OffsetRegSubIndex, registerData);
        }

        /// <summary>
        /// Method to write the token register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool WriteTokenRegister(UInt16 registerData)
        {
            return this.WriteRegisterInternal(this._TokenRegIndex, this._TokenRegSubIndex, registerData);
        }

        /// <summary>
        /// Method to read the program transfer details
        /// </summary>
        /// <returns></returns>
        public override UInt16[] ReadProgramDetailsBlock()
        {
            UInt16[] metadata = null;

            bool protocolLocked = false;

            try
            {
                object[] RetVal;

                /// Start reading from Prog Block start register
                /// Read the whole Program Details Block
                /// and append all reads data to a single output string
                StringBuilder readStr = new StringBuilder();
                // The details block is the first six subindices of the program block, 11 through
                // 16.
                for (int subIndex = this._ProgBlockStartRegSubIndex; subIndex < this._ProgBlockStartRegSubIndex + 6; subIndex++)
                {
                    RetVal = null;

                    // The lock is taken again on every pass through the loop, and finally releases
                    // it only once, based on the last value of protocolLocked.
                    protocolLocked = this.protocolsManager.LockProtocol();

                    if (protocolLocked)
                    {
                        RetVal = this.protocolsManager.ExecuteCommunicationService(this._ReadServiceId, this.msConnectionId, this._ProgBlockStartRegIndex.ToString(), subIndex.ToString(), this.miTimeOut);
                    }

                    // Any missing reply ends the read and returns null, so a partially read block
                    // is never returned.
                    if (RetVal == null)
                    {
                        return metadata;
                    }
                    /// The load of the read is in the third element of the result
                    readStr.Append(StringUtilities.FromBigToLittleEndian(RetVal[2].ToString()));
                }

                /// Each register is made of 4 hex characters
                string readPieces = readStr.ToString();
                // Four hex characters make one 16-bit word. Six registers give 24 characters and 6
                // words; any trailing characters short of four are dropped by the integer
                // division.
                metadata = new UInt16[readPieces.Length / 4];
                for (int idx = 0; idx < (readPieces.Length / 4); idx++)
                {
                    metadata[idx] = Convert.ToUInt16(readPieces.Substring(idx * 4, 4), 16);
                }
            }
            catch (Exception)
            {
                metadata = null;
            }
            finally
            {
                if (protocolLocked == true)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }

            return metadata;
        }

        /// <summary>
        /// Method to read the program block
        /// </summary>
        /// <returns></returns>	
        public override UInt16[] ReadProgramBlock()
        {
            UInt16[] prog = null;

            bool protocolLocked = false;

            try
            {
                object[] RetVal;

                /// Start reading from Prog start block register
                /// Read the whole block
                /// and append all reads data to a single output string
                StringBuilder readStr = new StringBuilder();
                // Subindices 11 to 26 inclusive give 16 registers, so a full read yields 16 words.
                for (int subIndex = this._ProgBlockStartRegSubIndex; subIndex <= this._ProgBlockEndRegSubIndex; subIndex++)
                {
                    RetVal = null;

                    protocolLocked = this.protocolsManager.LockProtocol();

                    if (protocolLocked)
                    {
                        // Uses the same upload service as _ReadServiceId, but passes no transfer
                        // type argument, unlike ReadRegisterInternal.
                        RetVal = this.protocolsManager.ExecuteCommunicationService("CAN_SDO_UPLOAD", this.msConnectionId, this._ProgBlockStartRegIndex.ToString(), subIndex.ToString(), this.miTimeOut);
                    }
                    else
                    {
                        // Unlike the details read, a failed lock also aborts here, returning null
                        // before the service is called.
                        return prog;
                    }

                    if (RetVal == null)
                    {
                        return prog;
                    }

                    /// The load of the read is in the third element of the result
                    readStr.Append(StringUtilities.FromBigToLittleEndian(RetVal[2].ToString()));
                }

                /// Each register is made of 4 hex characters
                string readPieces = readStr.ToString();
                // Same decoding as the details block: 64 hex characters give 16 words.
                prog = new UInt16[readPieces.Length / 4];
                for (int idx = 0; idx < (readPieces.Length / 4); idx++)
                {
                    prog[idx] = Convert.ToUInt16(readPieces.Substring(idx * 4, 4), 16);
                }
            }
            catch (Exception)
            {
                prog = null;
            }
            finally
            {
                if (protocolLocked == true)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }
            return prog;
        }

        /// <summary>
        /// Method to write the program block
        /// </summary>
        /// <param name="codes"></param>
        /// <returns></returns>	
        public override bool WriteProgramBlock(UInt16[] codes)
        {
            bool Result = true;

            bool protocolLocked = false;

            try
            {
                /// Consolidate the data to write in a list
                IList<UInt16> dataToWrite = new List<UInt16>();
                // A null array throws here and is reported as false by the catch.
                for (int i = 0; i < codes.Length; i++)
                {
                    dataToWrite.Add(codes[i]);
                }

                protocolLocked = this.protocolsManager.LockProtocol();

                if (protocolLocked)
                {
                    // All words go out in one multiple-parameter write starting at the window type
                    // index, so the array order must match the register layout from that index
                    // onward.
                    object[] RetVal = this.protocolsManager.ExecuteCommunicationService(this._WriteMultipleServiceId,
                                                                                         this.msConnectionId,
                                                                                         this._WindowTypeRegIndex,
                                                                                         dataToWrite,
                                                                                         this.miTimeOut);

                    // Both a null reply and an empty reply count as failure.
                    if (RetVal == null || RetVal.Length <= 0)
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
                if (protocolLocked == true)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }

            return Result;
        }

        /// <summary>
        /// Method to transfer block of data to the target.
        /// The data is written starting at the window type register
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override bool TransferToFrame(UInt16[] data)
        {
            bool Result = true;

            bool protocolLocked = false;

            try
            {
                /// Consolidate the data to write in a list
                IList<UInt16> dataToWrite = new List<UInt16>();
                // The copy into a list is needed because the write-multiple service takes an IList
                // of words.
                for (int i = 0; i < data.Length; i++)
                {
                    dataToWrite.Add(data[i]);
                }

                protocolLocked = this.protocolsManager.LockProtocol();

                if (protocolLocked)
                {
                    // The block is written from the window type index onward, so the word at
                    // position 0 lands in the window type register.
                    object[] RetVal = this.protocolsManager.ExecuteCommunicationService(this._WriteMultipleServiceId,
                                                                                         this.msConnectionId,
                                                                                         this._WindowTypeRegIndex,
                                                                                         dataToWrite,
                                                                                         this.miTimeOut);

                    if (RetVal == null || RetVal.Length <= 0)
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
                if (protocolLocked == true)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }

            return Result;
        }

        /// <summary>
        /// Method to programatically release token
        /// </summary>
        /// <returns></returns>
        public override bool ReleaseToken(UInt16[] data)
        {
            bool Result = true;

            bool protocolLocked = false;

            try
            {
                /// Consolidate the data to write in a list
                IList<UInt16> dataToWrite = new List<UInt16>();
                // Releasing the token is done the same way as a frame transfer: one multiple write
                // from the window type index, so the caller's array decides which registers
                // change.
                for (int i = 0; i < data.Length; i++)
                {
                    dataToWrite.Add(data[i]);
                }

                protocolLocked = this.protocolsManager.LockProtocol();

                if (protocolLocked)
                {
                    object[] RetVal = this.protocolsManager.ExecuteCommunicationService(this._WriteMultipleServiceId,
                                                                                         this.msConnectionId,
                                                                                         this._WindowTypeRegIndex,
                                                                                         dataToWrite,
                                                                                         this.miTimeOut);

                    if (RetVal == null || RetVal.Length <= 0)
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
                if (protocolLocked == true)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }

            return Result;
        }

        /// <summary>
        /// Method to read the Remote/Local register, not supported on CANopen
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns>always false</returns>
        public override bool ReadRemoteLocalRegister(string registerAdd, ref UInt16 registerData)
        {
            // CANopen has no Remote/Local register here, so this returns false at once without bus
            // access and leaves registerData unchanged.
            return false;
        }

        /// <summary>
        /// Method to read the password register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool ReadPasswordRegister(ref UInt16 registerData)
        {
            return this.ReadRegisterInternal(this._PasswordRegIndex, this._PasswordRegSubIndex, ref registerData);
        }

        /// <summary>
        /// Method to write the password register
        /// </summary>
        /// <param name="registerData"></param>
        /// <returns></returns>
        public override bool WritePasswordRegister(UInt16 registerData)
        {
            return this.WriteRegisterInternal(this._PasswordRegIndex, this._PasswordRegSubIndex, registerData);
        }
        #endregion

        #region private helper methods
        /// <summary>
        /// Method to read a CANopen communication register
        /// </summary>
        /// <param name="_RegIndex"></param>
        /// <param name="_RegSubIndex"></param>
        /// <param name="registerData"></param>
        /// <returns></returns>
        private bool ReadRegisterInternal(string _RegIndex, string _RegSubIndex, ref UInt16 registerData)
        {
            // Every path reports through Result rather than throwing, so callers only ever see
            // true or false.
            bool Result = true;

            bool protocolLocked = false;

            // Cleared before any bus access, so a failed read (no lock, null reply or exception)
            // always leaves the caller with 0.
            registerData = 0;

            try
            {
                object[] RetVal = null;

                // The protocol lock is held only around the single service call and is released in
                // finally, even when parsing throws.
                protocolLocked = this.protocolsManager.LockProtocol();

                if (protocolLocked)
                {
                    RetVal = this.protocolsManager.ExecuteCommunicationService(this._ReadServiceId, this.msConnectionId, _RegIndex, _RegSubIndex, TRANSFERTYPE, this.miTimeOut);
                }
                else
                {
                    Result = false;
                }

                if (RetVal == null)
                {
                    Result = false;
                }
                else
                {
                    // The payload is the third reply element, a hex string. It is byte-swapped
                    // before being parsed as base 16; text that is not valid hex or exceeds 16
                    // bits throws and yields false.
                    registerData = Convert.ToUInt16(StringUtilities.FromBigToLittleEndian(RetVal[2].ToString()), 16);
                }
            }
            catch (Exception)
            {
                Result = false;
            }
            finally
            {
                if (protocolLocked == true)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }

            return Result;
        }

        /// <summary>
        /// Method to write data to a CANopen register
        /// </summary>
        /// <param name="_RegIndex"></param>
        /// <param name="_RegSubIndex"></param>
        /// <param name="registerData"></param>
        /// <returns></returns>
        private bool WriteRegisterInternal(string _RegIndex, string _RegSubIndex, UInt16 registerData)
        {
            bool Result = true;

            bool protocolLocked = false;

            try
            {
                // X4 always gives four hex digits, e.g. 0x00A5 becomes "00A5". The string is then
                // byte-swapped into the order the SDO download expects, mirroring the swap applied
                // on reads.
                string data = StringUtilities.FromLittleToBigEndian(registerData.ToString("X4"));

                protocolLocked = this.protocolsManager.LockProtocol();

                if (protocolLocked)
                {
                    // Write arguments: service id, connection, index, subindex, segmented transfer
                    // type, a null slot, the data string, then the timeout.
                    object[] RetVal = this.protocolsManager.ExecuteCommunicationService(this._WriteServiceId, this.msConnectionId, _RegIndex, _RegSubIndex, CANOpenReadWriteUtils.TRANSFERTYPE, null, data, this.miTimeOut);

                    // Only a null reply counts as failure here; the content of a non-null reply is
                    // not inspected.
                    if (RetVal == null)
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
                if (protocolLocked == true)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }

            return Result;
        }
        #endregion
    }
}
