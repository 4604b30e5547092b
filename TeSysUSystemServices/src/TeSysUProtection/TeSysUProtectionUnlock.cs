using System;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes.Mixed;
using RENLAVO.FM.Architecture;

namespace TeSysUProtection
{
    /// <summary>
    /// Unlocks a password-protected device: it reads the protection code, asks for a password until
    /// the code is no longer 1 or the user stops, then stores the final code.
    /// </summary>
    class TeSysUProtectionUnlock : SynchronousService
    {
        #region UnLockID

        private const string SERVICE_ID = "TeSysUProtectionUnlock";
        private const string ACTION_ID = "ProtectionUnlock";

        /// <summary>
        /// The Code Path
        /// </summary>
        public const string _CODPath = "MDL#DeviceParameters|CFG#Conf1|PRM#PARAMETERID_1|ATB#Value";
        public const string _CODPathAdress = "MDL#DeviceParameters|CFG#Conf1|PRM#PARAMETERID_1|ATB#mbAddress";

        /// <summary>
        /// message Cannot Read To Device
        /// </summary>
        public const string _ErrorMsgCanNotReadToDevice = "{0}-{1} : can not read to the device";
        public const string TESYSU_FM_USRFUNCTIONS_PATH = "TeSysU#FunctionModule#FunctionModule.DD.UserFunctions";

        private const string UNLOCKPROTECTIONSERVICEID = "UnlockProtectionServiceId";

        private const string STATUS_OK = "OK";

        private const string _ReadObjectCommunicationServiceId = "IocReadObject";

        private const string _WriteObjectCommunicationServiceId = "IocWriteObject";

        /// <summary>
        /// The number of object (is 1 because of writing only one parameter)
        /// </summary>
        private const byte _NbObject = 0x01;

        /// <summary>
        /// The total objects size
        /// </summary>
        private const byte _TotalObjectsSize = 0x02;

        /// <summary>
        /// the Destination Address on the device
        /// </summary>
        public const byte _DestinationAddress = 0x01;

        /// <summary>
        /// the port id is null
        /// </summary>
        public const byte _PortId = 0x00;

        /// <summary>
        /// Message Cannot Connect To Device
        /// </summary>
        private const string _ErrorMsgCanNotConnectToDevice = "{0}-{1} : can not connect to the device";

        /// <summary>
        /// Message Cannot write To Device
        /// </summary>
        private const string _ErrorMsgCanNotWriteToDevice = "{0}-{1} : can not write to the device";

        private const string _ModuleNameProtectionsOnline = "TeSysUProtections";


        /// <summary>
        /// Tesys U brick.
        /// </summary>
        private readonly DeviceBrick deviceBrick;
        private readonly DeviceBrick systemDevice;
        private readonly IParametersManagerPort parameterManager;


        private readonly FunctionsManagerBrick functionManager;

        /// <summary>
        /// Never assigned or read in the code shown.
        /// </summary>
        private byte currentAdress;
        #endregion

        /// <summary>
        /// The address of the COD parameter
        /// </summary>	
        public uint _CODParameterAddress;


        #region Constructors
        /// <summary>
        /// initializes a new instance of the <see cref="TeSysUProtectionUnlock"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public TeSysUProtectionUnlock(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = (DeviceBrick)serviceOwner;
            // Protocol operations go through the root device, so a sub-device still uses the
            // connection of its system device.
            systemDevice = (DeviceBrick)GetRootDevice(deviceBrick);
            // The function manager is taken from the root system device, so the service can also
            // be created on a sub-device.
            SystemDeviceBrick systemDeviceBrick = (SystemDeviceBrick)systemDevice;
            functionManager = systemDeviceBrick.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(TESYSU_FM_USRFUNCTIONS_PATH);


            parameterManager = deviceBrick.ParametersManager;
        }
        #endregion Constructors
        protected IDeviceBrick GetRootDevice(DeviceBrick _deviceBrick)
        {
            IDeviceBrick deviceBrick = _deviceBrick;
            // Stops when a device is its own parent, so a self-reference cannot loop forever.
            while (deviceBrick.ParentDevice != null && deviceBrick.ParentDevice != deviceBrick)
                deviceBrick = deviceBrick.ParentDevice;
            return deviceBrick;
        }

        #region UnLock

        private delegate int UnlockDel(string panelId);

        /// <summary>
        /// Unlocks the protection, asking for the password until the device is no longer protected.
        /// </summary>
        /// <returns></returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool isPasswordSent = false;
            bool returnValue = false;
            ushort UCOD = 0;
            string varPassword = null;
            string status = null;
            UInt16Attribute _CODAddressParameter = (UInt16Attribute)parameterManager.GetAttribute(_CODPathAdress);
            // The COD attribute address is read before connecting; a value that does not fit in a
            // ushort throws before any connection is opened.
            _CODParameterAddress = ushort.Parse(_CODAddressParameter.AsString());
            //open the connection with the device
            try
            {
                //open connection with the device
                this.IOCConnect();

                // The protocol is locked for the whole read and write exchange; the finally block
                // always releases the lock and disconnects.
                systemDevice.ProtocolsManager.LockProtocol();

                UCOD = this.ReadPassword();

                // The code read before any unlock attempt is saved, so its earlier state stays
                // available.
                SaveOldCOD(UCOD);

                // A code of 1 means the device is protected; the loop repeats until a read returns
                // another value or the user does not press OK.
                while (UCOD == 1)
                {
                    isPasswordSent = true;
                    object[] results = functionManager.DisplayComplexDialogBox(UNLOCKPROTECTIONSERVICEID);

                    // get results in array format

                    object[] arrayResult = (object[])results[0];

                    // When the result is null, status is cleared, and null does not equal OK, so
                    // the loop ends.
                    status = null;
                    if (arrayResult != null)
                    {
                        varPassword = (string)arrayResult[1];
                        status = (string)arrayResult[0];
                    }

                    if (status != STATUS_OK)
                    {
                        break;
                    }


                    // An invalid password is not sent, and the dialog is shown again.
                    if (IsValidPassword(varPassword))
                    {
                        this.WritePassword(varPassword);

                        UCOD = this.ReadPassword();
                    }

                }

                Int16MixedAttribute _CODParameter = (Int16MixedAttribute)parameterManager.GetAttribute(_CODPath);
                // The final code is written even when the user cancelled, so the model matches the
                // last value read from the device.
                _CODParameter.ChangeFromString(this, UCOD.ToString());

            }
            finally
            {
                systemDevice.ProtocolsManager.ReleaseProtocolLock();

                systemDevice.ProtocolsManager.Disconnect();
            }


            // Returns false only when a password was asked for and the final code is still 1; no
            // prompt at all counts as success.
            if (((isPasswordSent == true) && (UCOD != 1)) || (isPasswordSent == false))
            {
                returnValue = true;
            }
            return new object[] { returnValue };
        }

        private void SaveOldCOD(ushort CODValue)
        {
            UInt16Attribute _OldCODAttribute = (UInt16Attribute)systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#ProtectionStates|PRM#oldCOD|ATB#value");
            _OldCODAttribute.ChangeFromString(this, CODValue.ToString());
        }

        /// <summary>
        /// Reads the password.
        /// </summary>
        /// <returns></returns>
        private ushort ReadPassword()
        {
            //the password
            ushort password = 0;
            object[] result = null;

            result = systemDevice.ProtocolsManager.ExecuteCommunicationService(_ReadObjectCommunicationServiceId, (uint)_CODParameterAddress, _NbObject, _TotalObjectsSize, _DestinationAddress, _PortId, ACTION_ID);
            bool success = false;
            if (result != null && result.Length == 2)
            {
                success = (bool)result[0];
            }
            // A failed read, a null result or a short array is reported as a read error.
            if (!success)
            {
                throw new InvalidOperationException(string.Format(_ErrorMsgCanNotReadToDevice, SERVICE_ID, ACTION_ID));
            }
            byte[] InTwoBytePassword = (byte[])result[1];
            //convert the received byte array into value
            password = (ushort)ConvertToInt(InTwoBytePassword);

            return password;
        }

        /// <summary>
        /// this functions is used to send the password to the device
        /// this function is called by DoExecute
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public bool WritePassword(string password)
        {
            bool values = true;
            bool writeSuccess = false;

            values = IsValidPassword(password);


            if (values)
            {
                // IsValidPassword limits the text to 2 to 4 digits, so the conversion cannot
                // overflow: "9999" becomes 9999.
                ushort Password = Convert.ToUInt16(password);

                writeSuccess = WritePasswordOnLine(Password);
            }
            return writeSuccess;
        }


        private bool WritePasswordOnLine(ushort Password)
        {
            bool writeSuccess = false;
            byte mostSignifByte = this.GetMostSignificantByte(Password);

            byte leastSignifByte = this.GetLeastSignificantByte(Password);

            // The code is sent most significant byte first: 1234 (0x04D2) is sent as { 0x04, 0xD2
            // }.
            object[] result = systemDevice.ProtocolsManager.ExecuteCommunicationService(_WriteObjectCommunicationServiceId, (uint)_CODParameterAddress, _NbObject, new byte[] { mostSignifByte, leastSignifByte }, _DestinationAddress, _PortId, ACTION_ID);

            if (result != null && result.Length == 2 && ((bool)result[0]) == true)
            {
                writeSuccess = (bool)result[0];
            }
            return writeSuccess;
        }

        /// <summary>
        /// This method will connect the TeSyU
        /// </summary>
        /// <returns></returns>
        public byte IOCConnect()
        {
            byte connectionState;
            object[] result = systemDevice.ProtocolsManager.Connect();

            if ((result != null) && (result.Length > 0))
            {
                // Reads index 1 when the length is only checked to be above 0, so a one-element
                // result throws IndexOutOfRangeException.
                connectionState = (byte)result[1];
            }
            else
                connectionState = 0;
            return connectionState;
        }

        /// <summary>
        /// This function is used to convert a byte array of TWo bytes
        /// in this first two parametrs are merged by "Bitwise shifting" and then return an int value
        /// </summary>
        /// <param name="inTwoBytePassword"></param>
        /// <returns></returns>
        public int ConvertToInt(byte[] inTwoBytePassword)
        {
            int mostSignifinByte = inTwoBytePassword[0];
            int leastSignifByte = inTwoBytePassword[1];
            mostSignifinByte <<= 8;
            return mostSignifinByte + leastSignifByte;
        }

        private byte GetLeastSignificantByte(ushort code)
        { 
            return (byte)(code & 0XFF);
        }

        private byte GetMostSignificantByte(ushort code)
        {
            return (byte)((code >> 8) & 0XFF);
        }

        /// <summary>
        /// Accepts 1 to 4 ASCII digits with a value of 2 or more; "0", "1" and "0001" are rejected,
        /// which keeps 0 and 1 free as device codes.
        /// </summary>
        public static bool IsValidPassword(string password)
        {
            bool result = true;
            if (string.IsNullOrEmpty(password) || password.Length > 4)
            {
                result = false;
            }
            else
            {
                foreach (char c in password)
                {
                    if ((c < '0') || (c > '9'))
                    {
                        if (result == true) result = false;
                    }
                }
            }
            // This runs only when result is still true, so Convert only gets 1 to 4 digits and
            // cannot throw.
            if ((result == true) && (Convert.ToUInt16(password) <= 1))
            {
                result = false;
            }
            return result;
        }
        #endregion

    }
}
