using System;
using System.Collections.Generic;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using System.Collections;
using TeSysUResources;

namespace TeSysUUtilities
{
    /// <summary>
    /// Modbus read write utils class
    /// </summary>
	public class ModbusReadWriteUtils : AbstractReadWriteUtils
	{
        // Invariant empty item
        private const string INVARIANT_EMPTY_ITEM = "empty";

        // Controller info
        private const string CONTROLLER_LUCA = "LUCA";
        private const string CONTROLLER_LUCB = "LUCB";
        private const string BASE_LUS12 = "LUS12";
        private const string BASE_LUS32 = "LUS32";
        private const string BASE_LUB12 = "LUB12";
        private const string BASE_LUB32 = "LUB32";
        private const string CONTROLUNIT_VERSION_3_3 = "V3.3";
        private const string CONTROLUNIT_VERSION_3_2 = "V3.2";
        private const string CONTROLUNIT_VERSION_1_X = "V1.x";
        private const string STR_X4 = "X4";

        private readonly string _ReadServiceId = "READ_PARAMETER";
        private readonly string _WriteServiceId = "WRITE_PARAMETER";
        private readonly string _WriteMultipleServiceId = "WRITE_MULTIPLE_PARAMETERS";

        private readonly string _ConfigReg = "601";
        private readonly string _ResetModeReg = "602";
        private readonly string _TokenReg = "1209";
        private readonly string _WindowTypeReg = "1207";
        private readonly string _OffsetReg = "1208";
        private readonly string _ProgBlockStartReg = "1210";
        private readonly string _LogicMemSpaceReg = "1202";
        private readonly string _CommandReg1 = "704";
        private readonly string _CommandReg2 = "705";
        private readonly string _CommandReg3 = "703";
        private readonly string _DateReg1 = "655";
        private readonly string _DateReg2 = "656";
        private readonly string _DateReg3 = "657";
        private readonly string _DateReg4 = "658";
        private readonly string _ChannelReg = "510";
        private readonly string _StatusReg = "455";
        private readonly string _NetworkFirmwareVersionReg = "62";
        private readonly string _FaultTestReg = "452";
        /// <summary>
        /// This is the same register as _ResetModeReg, 602.
        /// </summary>
        private readonly string _ControlTestReg = "602";
        private readonly string _LanguageTestReg = "650";
        private readonly string _PasswordReg = "600";
        /// <summary>
        /// This is the same register as _CommandReg1, 704, so fault reset writes and command 1
        /// writes hit one register.
        /// </summary>
        private readonly string _FaultReg = "704";

        /// <summary>
        /// It is static, so writes are serialized across all instances in the process.
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// Model bus read write util constructor
        /// </summary>
        /// <param name="protocolsManager">TeSys U protocol manager</param>
		public ModbusReadWriteUtils(IProtocolsManagerPort protocolsManager)
		{
            this.protocolsManager = protocolsManager;
		}

        /// <summary>
        /// Connect to device 
        /// </summary>
        /// <returns>True if connection is succeed, otherwise false</returns>
        public override bool ConnectToDevice()
        {
            bool returnValue = true;
            try
            {
                // Get communication media and TCP IP info 
                object[] userInputValues = protocolsManager.GetUserConnectionInfoAsObjects();

                // The first user connection value is cast to byte as the communication media. A
                // value that is not a byte throws and is reported as false.
                object[] references = protocolsManager.Connect(new object[]{ (byte)userInputValues[0], miTimeOut });

                // Set current connection id 
                msConnectionId = (string)references[0];

                // A null connection id means the connection was not made. Every later read and
                // write passes msConnectionId to the protocol manager.
                if (null == msConnectionId)
                {
                    returnValue = false;
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
            }

            return returnValue;
        }
        /// <summary>
        /// Reads one 16-bit register under the protocol lock. Unlike the write, it does not take
        /// syncRoot.
        /// </summary>
        private bool ReadRegisterInternal(string regId, ref ushort registerData)
        {
            bool returnValue = true;
            bool isProtocolLocked = false;
            // registerData is cleared first, so every failure path reports 0 through the ref
            // parameter.
            registerData = 0;
            try
            {
                object[] references = null;
                ushort dataLength = 1;

                isProtocolLocked = protocolsManager.LockProtocol();
                if (isProtocolLocked)
                {
                    references = protocolsManager.ExecuteCommunicationService(_ReadServiceId, new object[] { msConnectionId, regId, dataLength, miTimeOut });

                    // A read reply must have exactly two elements, and any other shape counts as a
                    // failure.
                    if (null == references || references.Length != 2)
                    {
                        returnValue = false;
                    }
                    else
                    {
                        // The second reply element is the register value as a hex string. For
                        // example "01C8" gives 456.
                        registerData = Convert.ToUInt16(references[1].ToString(), 16);
                    }
                }
                else
                {
                    returnValue = false;
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
            }
            finally
            {
                if (isProtocolLocked)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Writes one 16-bit register. It returns false when the lock cannot be taken, when the
        /// reply is wrong or when anything throws.
        /// </summary>
        private bool WriteRegisterInternal(string regId, ushort registerData)
        {
            bool returnValue = true;
            bool isProtocolLocked = false;
            try
            {
                // The write takes the static syncRoot around the protocol lock. Reads do not, so
                // syncRoot orders writes only against other writes in this process.
                lock (syncRoot)
                {
                    isProtocolLocked = protocolsManager.LockProtocol();
                    if (isProtocolLocked)
                    {
                        object[] references = protocolsManager.ExecuteCommunicationService(_WriteServiceId,
                                        new object[] { msConnectionId, regId, registerData.ToString(STR_X4), miTimeOut });

                        // A write reply must have exactly one element to count as success.
                        if (null == references || references.Length != 1)
                        {
                            returnValue = false;
                        }
                    }
                    else
                    {
                        returnValue = false;
                    }
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
            }
            finally
            {
                if (isProtocolLocked)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Read the reset mode register
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadResetModeRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_ResetModeReg, ref registerData);
        }

        /// <summary>
        /// Read the status register
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadStatusRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_StatusReg, ref registerData);
        }

        /// <summary>
        /// Read the channel register
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadChannelRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_ChannelReg, ref registerData);
        }

        /// <summary>
        /// Read the date register 1
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadDateRegister1(ref ushort registerData)
        {
            return ReadRegisterInternal(_DateReg1, ref registerData);
        }

        /// <summary>
        /// Read the date register 2
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns> 
        public override bool ReadDateRegister2(ref ushort registerData)
        {
            return ReadRegisterInternal(_DateReg2, ref registerData);
        }

        /// <summary>
        /// Read the date register 3
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadDateRegister3(ref ushort registerData)
        {
            return ReadRegisterInternal(_DateReg3, ref registerData);
        }

        /// <summary>
        /// Read the date register 4
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadDateRegister4(ref ushort registerData)
        {
            return ReadRegisterInternal(_DateReg4, ref registerData);
        }

        /// <summary>
        /// Read the fault register
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadFaultRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_FaultTestReg, ref registerData);
        }

        /// <summary>
        /// Read the control test register
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadControlTestRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_ControlTestReg, ref registerData);
        }

        /// <summary>
        /// Read the language test register
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadLanguageTestRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_LanguageTestReg, ref registerData);
        }

        /// <summary>
        /// Read the password register
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadPasswordRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_PasswordReg, ref registerData);
        }

        /// <summary>
        /// Write the language test register
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteLanguageTestRegister(ushort registerData)
        {
            return this.WriteRegisterInternal(_LanguageTestReg, registerData);
        }

        /// <summary>
        /// Write the date register 1
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteDateRegister1(ushort registerData)
        {
            return this.WriteRegisterInternal(_DateReg1, registerData);
        }

        /// <summary>
        /// Write the date register 2
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteDateRegister2(ushort registerData)
        {
            return this.WriteRegisterInternal(_DateReg2, registerData);
        }

        /// <summary>
        /// Write the date register 3
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteDateRegister3(ushort registerData)
        {
            return this.WriteRegisterInternal(_DateReg3, registerData);
        }

        /// <summary>
        /// Write the date register 4
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteDateRegister4(ushort registerData)
        {
            return this.WriteRegisterInternal(_DateReg4, registerData);
        }

        /// <summary>
        /// Read the config register
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadConfigRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_ConfigReg, ref registerData);
        }

        /// <summary>
        /// Write the config register
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteConfigRegister(ushort registerData)
        {
            return this.WriteRegisterInternal(_ConfigReg, registerData);
        }

        /// <summary>
        /// Write the Command register1
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteCommandRegister1(ushort registerData)
        {
            return this.WriteRegisterInternal(_CommandReg1, registerData);
        }

        /// <summary>
        /// Write the Command register2
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteCommandRegister2(ushort registerData)
        {
            return this.WriteRegisterInternal(_CommandReg2, registerData);
        }

        /// <summary>
        /// Write the Command register3
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteCommandRegister3(ushort registerData)
        {
            return this.WriteRegisterInternal(_CommandReg3, registerData);
        }

        /// <summary>
        /// Read the token register
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadTokenRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_TokenReg, ref registerData);
        }

        /// <summary>
        /// Read the logic memory register
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadLogicMemSpaceRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_LogicMemSpaceReg, ref registerData);
        }

        /// <summary>
        /// Write the window type register
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteWindowTypeRegister(ushort registerData)
        {
            return this.WriteRegisterInternal(_WindowTypeReg, registerData);
        }

        /// <summary>
        /// Write the offset register
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteOffsetRegister(ushort registerData)
        {
            return this.WriteRegisterInternal(_OffsetReg, registerData);
        }

        /// <summary>
        /// Write the token register
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteTokenRegister(ushort registerData)
        {
            return this.WriteRegisterInternal(_TokenReg, registerData);
        }

        /// <summary>
        /// Read the network firmware version register
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadNetworkFirmwareVersionRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_NetworkFirmwareVersionReg, ref registerData);
        }

        /// <summary>
        /// Read the fault reset register
        /// </summary>
        /// <param name="registerData">Return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadFaultResetRegister(ref ushort registerData)
        {
            return ReadRegisterInternal(_FaultReg, ref registerData);
        }

        /// <summary>
        /// Write the fault reset register
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteFaultResetRegister(ushort registerData)
        {
            return this.WriteRegisterInternal(_FaultReg, registerData);
        }

        /// <summary>
        /// Read program details block
        /// </summary>
        /// <returns>Data of program details block</returns>
        public override ushort[] ReadProgramDetailsBlock()
        {
            ushort[] returnValue = null;
            bool isProtocolLocked = false;
            try
            {
                object[] references = null;
                ushort dataLength = 6;

                isProtocolLocked = protocolsManager.LockProtocol();
                if (isProtocolLocked)
                {
                    references = protocolsManager.ExecuteCommunicationService(_ReadServiceId, new object[] { msConnectionId, _ProgBlockStartReg, dataLength, miTimeOut });
                }
                else
                {
                    returnValue = null;
                }

                // This check runs even when the lock was not taken; references stays null then, so
                // the method returns null.
                if (null == references)
                {
                    returnValue = null;
                }
                else
                {
                    // The reply holds one hex string of four characters per register, so 6
                    // registers give 24 characters. A trailing partial group is dropped by the
                    // integer division.
                    string data = references[1].ToString();
                    returnValue = new ushort[data.Length / 4];
                    for (int i = 0; i < returnValue.Length; i++)
                    {
                        returnValue[i] = Convert.ToUInt16(data.Substring(i * 4, 4), 16);
                    }
                }
            }
            catch (Exception ex)
            {
                returnValue = null;
            }
            finally
            {
                // The lock is released in finally here, so a parse failure on the reply cannot
                // leave the protocol locked.
                if (isProtocolLocked)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Read program block
        /// </summary>
        /// <returns>Data of program block</returns>
        public override ushort[] ReadProgramBlock()
        {
            ushort[] returnValue = null;
            bool isProtocolLocked = false;
            try
            {
                object[] references = null;
                ushort dataLength = 16;

                isProtocolLocked = protocolsManager.LockProtocol();
                if (isProtocolLocked)
                {
                    references = protocolsManager.ExecuteCommunicationService(_ReadServiceId, new object[] { msConnectionId, _ProgBlockStartReg, dataLength, miTimeOut });
                }
                else
                {
                    returnValue = null;
                }

                if (null == references)
                {
                    returnValue = null;
                }
                else
                {
                    // The reply holds one hex string of four characters per register, so 16
                    // registers give 64 characters and 16 values. For example "0A1F" parses to
                    // 2591.
                    string data = references[1].ToString();
                    returnValue = new ushort[data.Length / 4];
                    for (int i = 0; i < returnValue.Length; i++)
                    {
                        returnValue[i] = Convert.ToUInt16(data.Substring(i * 4, 4), 16);
                    }
                }
            }
            catch (Exception ex)
            {
                returnValue = null;
            }
            finally
            {
                if (isProtocolLocked)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Write program block
        /// </summary>
        /// <param name="codes">The codes to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteProgramBlock(ushort[] codes)
        {
            bool returnValue = true;
            bool isProtocolLocked = false;
            try
            {
                // The array is copied into an IList because that is the shape passed to the
                // multiple-write service. A null codes array throws here and is reported as false.
                IList<ushort> programData = new List<ushort>();
                for (int i = 0; i < codes.Length; i++)
                {
                    programData.Add(codes[i]);
                }

                isProtocolLocked = protocolsManager.LockProtocol();
                if (isProtocolLocked)
                {
                    // The program block goes to the window type register with the
                    // multiple-register service, starting there. Any non-empty reply counts as
                    // success.
                    object[] references = protocolsManager.ExecuteCommunicationService(_WriteMultipleServiceId, new object[] { msConnectionId, _WindowTypeReg, programData, miTimeOut });

                    if (null == references || references.Length <= 0)
                    {
                        returnValue = false;
                    }
                }
                else
                {
                    returnValue = false;
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
            }
            finally
            {
                if (isProtocolLocked)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Transfer to frame
        /// </summary>
        /// <param name="data">The data to write to controller</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool TransferToFrame(ushort[] data)
        {
            bool returnValue = true;
            bool isProtocolLocked = false;
            try
            {
                IList<ushort> writeData = new List<ushort>();
                for (int i = 0; i < data.Length; i++)
                {
                    writeData.Add(data[i]);
                }

                isProtocolLocked = protocolsManager.LockProtocol();
                if (isProtocolLocked)
                {
                    // This uses the same start register and service as WriteProgramBlock, so
                    // frames and program blocks share one write window.
                    object[] references = protocolsManager.ExecuteCommunicationService(_WriteMultipleServiceId, new object[] { msConnectionId, _WindowTypeReg, writeData, miTimeOut });

                    if (null == references || references.Length <= 0)
                    {
                        returnValue = false;
                    }
                }
                else
                {
                    returnValue = false;
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
            }
            finally
            {
                if (isProtocolLocked)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Rrelease token
        /// </summary>
        /// <param name="data">The data to write to controller</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReleaseToken(ushort[] data)
        {
            bool returnValue = true;
            bool isProtocolLocked = false;
            try
            {
                IList<ushort> writeData = new List<ushort>();
                for (int i = 0; i < data.Length; i++)
                {
                    writeData.Add(data[i]);
                }

                isProtocolLocked = protocolsManager.LockProtocol();
                if (isProtocolLocked)
                {
                    // Releasing the token is a multiple-register write at the window type
                    // register, the same as a frame transfer. Only the caller's data tells them
                    // apart.
                    object[] references = protocolsManager.ExecuteCommunicationService(_WriteMultipleServiceId, new object[] { msConnectionId, _WindowTypeReg, writeData, miTimeOut });

                    if (null == references || references.Length <= 0)
                    {
                        returnValue = false;
                    }
                }
                else
                {
                    returnValue = false;
                }
            }
            catch (Exception ex)
            {
                returnValue = false;
            }
            finally
            {
                if (isProtocolLocked)
                {
                    protocolsManager.ReleaseProtocolLock();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Read base info
        /// </summary>
        /// <returns>Base info string</returns>
        public override string ReadBaseInfo()
        {
            string returnValue = INVARIANT_EMPTY_ITEM;

            ushort registerData = 0;

            int registerNo = 80;
            int registerNo2 = 81;

            uint registerNoValue = 0;
            uint registerNo2Value = 0;

            // Read results are ignored. A failed read leaves 0, which matches no base pair, so the
            // result stays "empty".
            this.ReadRegisterInternal(registerNo.ToString(), ref registerData);
            registerNoValue = registerData;

            registerData = 0;

            this.ReadRegisterInternal(registerNo2.ToString(), ref registerData);
            registerNo2Value = registerData;

            // The base comes from the pair of registers 80 and 81. 4 and 120 give LUS12, 8 and 320
            // give LUB32, and any other pair leaves "empty".
            if (registerNoValue == 4U && registerNo2Value == 120U)
            {
                returnValue = BASE_LUS12;
            }

            if (registerNoValue == 4U && registerNo2Value == 320U)
            {
                returnValue = BASE_LUS32;
            }

            if (registerNoValue == 8U && registerNo2Value == 120U)
            {
                returnValue = BASE_LUB12;
            }

            if (registerNoValue == 8U && registerNo2Value == 320U)
            {
                returnValue = BASE_LUB32;
            }

            return returnValue;
        }

        /// <summary>
        /// Read controller info
        /// </summary>
        /// <returns>ArrayList with controller info</returns>
        public override ArrayList ReadControllerInfo()
        {
            ushort registerData = 0;
            string controllerModel = string.Empty;
            string controllerVersion = string.Empty;

            ArrayList returnValue = new ArrayList(); ;
            byte mostSignificant;
            byte leastSignificant;
            uint number = 0;

            uint registerNoValue = 75U;

            // The unit type is read from register 75, as in GetControlUnitType. 2 gives LUCA, 4
            // gives LUCB, and 0x10 reads a model name and version.
            this.ReadRegisterInternal(registerNoValue.ToString(), ref registerData);

            if (2 == registerData)
            {
                controllerModel = CONTROLLER_LUCA;
            }
            else if (4 == registerData)
            {
                controllerModel = CONTROLLER_LUCB;
            }
            else if (0x10 == registerData)
            {
                registerNoValue = 64U;
                // Registers 64 to 69 hold the model name, two characters per register with the
                // high byte first. That gives at most 12 characters.
                while (registerNoValue <= 69U)
                {
                    this.ReadRegisterInternal(registerNoValue.ToString(), ref registerData);
                    number = registerData;

                    mostSignificant = GetMostSignificantByte(number);
                    leastSignificant = GetLeastSignificantByte(number);

                    controllerModel = controllerModel + char.ConvertFromUtf32(mostSignificant) + char.ConvertFromUtf32(leastSignificant);
                    registerNoValue++;
                }

                // The name is cut at the first NUL, so any padding after it is dropped.
                if (controllerModel.Contains("\0"))
                {
                    controllerModel = controllerModel.Substring(0, controllerModel.IndexOf("\0"));
                }

                uint registerNumber = 76U;
                this.ReadRegisterInternal(registerNumber.ToString(), ref registerData);

                number = registerData;

                // Version thresholds on register 76: 33000 or more gives V3.3, 30000 to 32999
                // gives V3.2, and anything lower gives V1.x.
                if (number >= 33000U)
                {
                    controllerVersion = CONTROLUNIT_VERSION_3_3;
                }
                else if (number >= 30000U)
                {
                    controllerVersion = CONTROLUNIT_VERSION_3_2;
                }
                else
                {
                    controllerVersion = CONTROLUNIT_VERSION_1_X;
                }
            }

            // For other unit types the model is "empty" and the version stays an empty string. The
            // list always holds two items, model then version.
            if (controllerModel == string.Empty)
            {
                controllerModel = INVARIANT_EMPTY_ITEM;
            }

            returnValue.Add(controllerModel);
            returnValue.Add(controllerVersion);

            return returnValue;
        }
        
        /// <summary>
        /// Read communication model
        /// </summary>
        /// <returns>String with communication card model</returns>
        public override string ReadCommunicationInfo()
        {
            ushort registerData = 0;
            string communicationCardName = string.Empty;
            string communicationRegisterMessage = string.Empty;

            uint number = 0;
            byte mostSignificant;
            byte leastSignificant;
            
            // Registers 50 to 55 hold the card name, two characters per register with the high
            // byte first. That gives 12 characters at most.
            for (uint registerNoValue = 50U; registerNoValue <= 55U; registerNoValue++)
            {
                this.ReadRegisterInternal(registerNoValue.ToString(), ref registerData);
                number = registerData;

                mostSignificant = GetMostSignificantByte(number);
                leastSignificant = GetLeastSignificantByte(number);

                communicationCardName = communicationCardName + char.ConvertFromUtf32(mostSignificant) + char.ConvertFromUtf32(leastSignificant);
            }

            // Spaces are trimmed first and NULs second, so a name padded with NULs after spaces
            // keeps those inner spaces.
            communicationCardName = communicationCardName.Trim();
            communicationCardName = communicationCardName.Trim(new char[] { '\0' });

            // If the communication card name is empty, the empty item is returned
            if (communicationCardName == string.Empty)
            {
                communicationCardName = INVARIANT_EMPTY_ITEM;
            }

            return communicationCardName;
        }

        /// <summary>
        /// Get control unit type
        /// </summary>
        /// <returns>The control unit type</returns>
        public override int GetControlUnitType()
        {
            ushort registerData = 0;

            uint registerNoValue = 75U;
            this.ReadRegisterInternal(registerNoValue.ToString(), ref registerData);

            // A failed read returns 0, because ReadRegisterInternal clears the value.
            return registerData;
        }
        /// <summary>
        /// Get the least significant byte
        /// </summary>
        /// <param name="code">The data to read</param>
        /// <returns>The least significant byte</returns>
        public static byte GetLeastSignificantByte(uint code)
        {
            // Example: 0x4C55 gives 0x55.
            return (byte)(code & 0xff);
        }
        /// <summary>
        /// Get the most significant byte
        /// </summary>
        /// <param name="code">The data to read</param>
        /// <returns>The most significant byte</returns>
        public static byte GetMostSignificantByte(uint code)
        {
             // Example: 0x4C55 gives 0x4C. Bits above 16 are dropped by the byte cast.
             byte shiftValue = (byte)(code >> 8);
            return (byte)(shiftValue & 0xff);
        }

        /// <summary>
        /// Write the register
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <param name="regInfo">The register infos</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool WriteRegister(ushort registerData, params object[] regInfo)
        {
            // Exactly one register identifier is required. Its ToString() is used as the register
            // id.
            if (null == regInfo || regInfo.Length != 1)
            {
                return false;
            }

            return WriteRegisterInternal(regInfo[0].ToString(), registerData);
        }

        /// <summary>
        /// read the register
        /// </summary>
        /// <param name="registerData">return the register data</param>
        /// <param name="regInfo">The register infos</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        public override bool ReadRegister(ref ushort registerData, params object[] regInfo)
        {
             // Exactly one register identifier is required. Otherwise the method returns false and
             // leaves registerData unchanged.
             if (null == regInfo || regInfo.Length != 1)
            {
                return false;
            }

            return ReadRegisterInternal(regInfo[0].ToString(), ref registerData);
        }
    }
}
