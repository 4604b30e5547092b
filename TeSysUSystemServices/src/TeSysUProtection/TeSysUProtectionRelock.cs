/*
 * Decides which protection password to send to a device and writes it through the root device's
 * protocol layer. DoExecute first reads the target register address into _CODParameterAddress.
 * ApplicationProtection then combines the current COD parameter with the previously stored COD
 * through ComputeCODValue. Only a result of 1 leads to WritePassword, which checks the range, sets
 * the local COD parameter to 1 and sends two bytes inside a connect, lock, write, unlock and
 * disconnect sequence. Parameters come from the owner device, while the stored old COD and the
 * protocol manager come from the root device.
 */
namespace TeSysUProtection
{
    using System;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Attributes.Mixed;
    using ParametersManager.Valorizations.Model;

    /// <summary>
    /// Relock With Rebuild Password Service Class
    /// </summary>
    internal class TeSysUProtectionRelock : SynchronousService
    {
        /// <summary>
        /// Service identifier.
        /// </summary>
        private const string SERVICE_ID         = "TeSysUProtectionRelock";
        private const string _WriteObjectCommunicationServiceId  = "IocWriteObject";
        private const string ACTION_ID          = "ProtectionRelock";
        public const byte _DestinationAddress       = 1;
        private const byte _NbObject                = 1;
        public const byte _PortId                   = 0;
        public const string _CODPath                = "MDL#DeviceParameters|CFG#Conf1|PRM#PARAMETERID_1|ATB#Value";
        public const string _CODPathAdress          = "MDL#DeviceParameters|CFG#Conf1|PRM#PARAMETERID_1|ATB#mbAddress";
        public const string _ErrorMsgCanNotReadToDevice = "{0}-{1} : can not read to the device";
        private const string _ErrorMsgCanNotConnectToDevice = "{0}-{1} : can not connect to the device";
        private const string _ModuleNameProtectionsOnline = "TeSysUProtections";

        /// <summary>
        /// The SystemDevice that provided service.
        /// </summary>
        private readonly DeviceBrick deviceBrick;

        /// <summary>
        /// The ParametersManager
        /// </summary>
        private readonly IParametersManagerPort parameterManager;

        /// <summary>
        /// The systemDevice
        /// </summary>
        private readonly DeviceBrick systemDevice;

        /// <summary>
        /// _CODParameterAddress
        /// </summary>
        public uint _CODParameterAddress;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">device sevice description</param>
        public TeSysUProtectionRelock(IDeviceBrick serviceOwner) : base(SERVICE_ID, serviceOwner)
        {
            // Both casts throw InvalidCastException if the owner or its root device is not a
            // DeviceBrick.
            this.deviceBrick = (DeviceBrick) serviceOwner;
            this.systemDevice = (DeviceBrick) this.GetRootDevice(this.deviceBrick);
            this.parameterManager = this.deviceBrick.ParametersManager;
        }

        protected IDeviceBrick GetRootDevice(DeviceBrick _deviceBrick)
        {
            IDeviceBrick rootDevice = _deviceBrick;
            // Climbs through parents until there is none, or until a device is its own parent,
            // which stops the walk at a self-referencing root.
            while (rootDevice.ParentDevice != null && rootDevice.ParentDevice != rootDevice)
            {
                rootDevice = rootDevice.ParentDevice;
            }

            return rootDevice;
        }

        private ushort RetrieveOldCOD()
        {
            // The previous COD is read from the root device's extra data, not from the owner's
            // parameters, and the cast assumes a UInt16Attribute.
            UInt16Attribute beforeCODAttribute = ((UInt16Attribute)this.systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#ProtectionStates|PRM#oldCOD|ATB#value"));
            return beforeCODAttribute.Value;
        }

        private ushort ApplicationProtection()
        {
            Int16MixedAttribute _CODParameterAttribut = (Int16MixedAttribute)this.parameterManager.GetAttribute(_CODPath);
            Int16 _CODParameterValue = (Int16)_CODParameterAttribut.AsObject();
            // Convert.ToUInt16 throws OverflowException for a negative COD such as -1, so only
            // values from 0 to 32767 get through.
            UInt16 currentCODValue = System.Convert.ToUInt16(_CODParameterValue);
            UInt16 beforeCODValue = RetrieveOldCOD();
            return ComputeCODValue(currentCODValue, beforeCODValue);
        }

        /// <summary>
        /// Traced cases: old 0 or 1 with current 1234 gives 1, and old 5 with current 1234 gives
        /// 1234. Old 1 or 5 with current 0 gives 0. Any pair that no rule matches, such as old 0
        /// with current 0, keeps the default of 1.
        /// </summary>
        private ushort ComputeCODValue(ushort currentCOD, ushort beforeCOD)
        {
            ushort passwordToBeSend = 1;
       	    if(beforeCOD == 0 && currentCOD > 1){passwordToBeSend = 1;}
       	    if(beforeCOD == 1 && currentCOD > 1){passwordToBeSend = 1;}
            if(beforeCOD == 1 && currentCOD == 0){passwordToBeSend = 0;}
            if(beforeCOD > 1 && currentCOD > 1){passwordToBeSend = currentCOD;}
            if(beforeCOD > 1 && currentCOD > 1){passwordToBeSend = currentCOD;}
		    if(beforeCOD > 1 && currentCOD == 0){passwordToBeSend = 0;}
            return passwordToBeSend;
        }

        public bool WritePassword(UInt16 password)
        {
            bool result = false;

            bool isValidPassword = IsValidPassword(password);

            if (isValidPassword)
            {
                Int16MixedAttribute _CODParameterAttribut = (Int16MixedAttribute)this.parameterManager.GetAttribute(_CODPath);
                // The local COD parameter is set to 1 before the online write, and it stays 1 even
                // if that write then fails.
                _CODParameterAttribut.ChangeFrom(this, 1);    
                result = WritePasswordOnLine(password);
            }

            return result;
        }

        /// <summary>
        /// Writes the password to the connected device.
        /// </summary>
        /// <param name="password">The Password to write</param>
        /// <returns>True if the Operation Succedded</returns>
        private bool WritePasswordOnLine(UInt16 password)
        {
            bool _result = false;
            try
            {
                // The protocol is locked only after a successful connect. The finally block still
                // calls ReleaseProtocolLock and Disconnect in every case, including a failed
                // connect or an exception, which then propagates to the caller.
                bool isConnected = this.Connect();
                if (isConnected)
                {
                    this.systemDevice.ProtocolsManager.LockProtocol();

                    // Example: 1234 is 0x04D2, which gives msb 0x04 and lsb 0xD2; the high byte is
                    // sent first.
                    byte msb = this.GetMostSignificantByte(password);
                    byte lsb = this.GetLeastSignificantByte(password);

                    object[] resultToReadDevice = this.systemDevice.ProtocolsManager.ExecuteCommunicationService(
                        _WriteObjectCommunicationServiceId,
                        this._CODParameterAddress,
                        _DestinationAddress,
                        new byte[] { msb, lsb },
                        _NbObject,
                        _PortId,
                        ACTION_ID);
                    // Success is read only from a two-element reply whose first element is a bool;
                    // any other reply leaves the result false.
                    if (resultToReadDevice != null && resultToReadDevice.Length == 2)
                    {
                        bool resultReadDevice = (bool)resultToReadDevice[0];
                        _result = resultReadDevice;
                    }
                }
            }
            finally
            {
                this.systemDevice.ProtocolsManager.ReleaseProtocolLock();
                this.systemDevice.ProtocolsManager.Disconnect();
            }

            return _result;
        }

        public static bool IsValidPassword(ushort password)
        {
           	bool _result;
		    // Accepts 0 through 9999; 10000 and above are rejected before anything is changed.
		    _result = password < 10000;
		    return _result;
        }

        private bool Connect()
        {
            bool result = false;
            object[] resultTocConnect = this.systemDevice.ProtocolsManager.Connect();
            // A null or empty reply counts as not connected.
            if (resultTocConnect != null && resultTocConnect.Length > 0)
            {
                result = (bool)resultTocConnect[0];
            }

            return result;
        }


        private byte GetLeastSignificantByte(UInt16 code)
        {
            return (byte)(code & 0xFF);
        }

        private byte GetMostSignificantByte(UInt16 code)
        {
            // Shifting right by 8 keeps the high byte, so 0x04D2 gives 0x04.
            byte tmp_msb = (byte)(code >> 8);
            return (byte)((ushort)tmp_msb & 0xFF);
        }

        /// <summary>
        /// DoExecute description.
        /// </summary>
        /// <param name="arguments">arguments of the service.</param>
        /// <returns>
        /// true if the password was written, else false.
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            bool result = false;
            UInt16Attribute _CODParameterAttribut = (UInt16Attribute)this.parameterManager.GetAttribute(_CODPathAdress);
            // This must run before any write, because WritePasswordOnLine sends to this address,
            // and the field stays 0 until it is set here. UInt16.Parse throws if the attribute
            // text is not a number from 0 to 65535.
            this._CODParameterAddress = UInt16.Parse(_CODParameterAttribut.AsString());
            
            ushort codValue = this.ApplicationProtection();
            
            // Only a computed value of 1 reaches WritePassword, so this path always sends 1.
            // Results of 0 or above 1 report false without contacting the device.
            if(codValue == 1){
                result = this.WritePassword(codValue);
            }

            return new object[] { result};
        }
    }
}
