using System;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Services;
using RENLAVO.ProtMgr.Architecture;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes.Mixed;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;

namespace TeSysUProtection
{
    /// <summary>
    /// Keeps the password value in the configuration and on the connected device, and derives the
    /// locked or unlocked status from it.
    /// </summary>
    public class TeSysUProtectionManager
    {
        
        #region DELEGATES
        private delegate object[] IOCReadObject();
        private delegate object[] IOCWriteObject(string serviceId, params object[] arguments);
        private delegate object[] IOCConnectDel(params object[] arguments);
        private delegate object[] IOCDisconnectDel();
        #endregion
        
        #region ATTRIBUTS ID
        /// <summary>
        /// Path of the device data source status attribute
        /// </summary>
        private const string ATT_DATASOURCEDEVICE = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDevice.Value";

        /// <summary>
        /// Path of the data set data source status attribute
        /// </summary>
        private const string ATT_DATASOURCEDATASET = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDataSet.Value";
        #endregion
        
        #region CONSTANTS
        protected const string _SynchronizedAttributeParametersManagerPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        protected const string _SynchronizedAttributeEnumYesId = "YES";

        /// <summary>
        /// Constant string describing the error message by default.
        /// {0} : Caller class, {1} : Current method where the exception raised.
        /// </summary>
        private const string _ErrorMsgCanNotConnectToDevice = "{0}-{1} : can not connect to the device";

        /// <summary>
        /// Constant string describing the error message by default.
        /// {0} : Caller class, {1} : Current method where the exception raised.
        /// </summary>
        private const string _ErrorMsgCanNotWriteToDevice = "{0}-{1} : can not write to the device";

        private const string _ModuleNameProtectionsOnline = "TeSysUProtections";

        /// <summary>
        /// Constant representing the destination address used by the communication services.
        /// </summary>
        public const byte _DestinationAddress = 1;

        /// <summary>
        /// Constant representing the port used by the communication services.
        /// </summary>
        public const byte _PortId = 0;

        /// <summary>
        /// Constant communication service id to read a device's IOC
        /// </summary>
        private const string _ReadObjectCommunicationServiceId = "IocReadObject";

        /// <summary>
        /// Constant communication service id to write a device's IOC
        /// </summary>
        private const string _WriteObjectCommunicationServiceId = "IocWriteObject";

        private const string _WritePassActionId = "WritePasswordOnline";

        private const string _ReadPassActionId = "ReadPasswordOnline";

        /// <summary>
        /// Two bytes read back for the single object, which ConvertToInt expects as most
        /// significant byte first.
        /// </summary>
        private const byte _TotalObjectsSize = 2;
        private const byte _NbObject = 1;
        #endregion


        /// <summary>
        /// Locked and unlocked codes share the values 2 and 1 for both the device and the data set
        /// status.
        /// </summary>
        private const ushort DATA_SET_LOCKED = 2;
        private const ushort DATA_SET = 1;
        private const ushort DEVICE_LOCKED = 2;
        private const ushort DEVICE = 1;
        public uint _CODParameterAddress;

        private readonly DeviceBrick deviceBrick;
        private readonly IParametersManagerPort parameterManager;
        private readonly IProtocolsManagerPort protocolsManager;
        private readonly DeviceBrick systemBrick;

        /// <summary>
        /// object which store the synchronization state of the device
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IAttribute synchronizedAttribute;

        /// <summary>
        /// object which store the xml device Value <cod>Cod</cod>
        /// </summary>
        private ParametersManager.Valorizations.Attributes.Mixed.Int16MixedAttribute parameterCODAttribute;

        /// <summary>
        /// object containing the value <cod>DataSetDeviceLockOFF</cod> or <cod>DataSetDeviceLockON</cod>
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IAttribute dataSourceDatatSet;

        /// <summary>
        /// object containing the value <cod>DataSetDeviceLockOFF</cod> or <cod>DataSetDeviceLockON</cod>
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IAttribute dataSourceDevice;


        /// <summary>
        /// Registers for changes of the password value and updates the locking status
        /// </summary>
        public void RegisterLockStatus()
        {
            // Subscribing before the first update means later password changes keep the displayed
            // status in step.
            parameterCODAttribute.ValueChanged +=
                             new IAttributeValueChangedHandler(this.OnPasswordValueChanged);

            UpdateLockingStatus();

        }

        /// <summary>
        /// Unregisters from changes of the password value
        /// </summary>
        public void UnRegisterLockStatus()
        {
            // Removing a new delegate for the same method and target detaches the handler added by
            // RegisterLockStatus.
            parameterCODAttribute.ValueChanged -=
                              new IAttributeValueChangedHandler(this.OnPasswordValueChanged);
        }

        /// <summary>
        /// Callback triggared when Lock value <cod>Cod</cod> changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="attribute"></param>
        private void OnPasswordValueChanged(object sender, IAttribute attribute)
        {
            UpdateLockingStatus();
        }

        /// <summary>
        /// Gets the topmost parent of the device
        /// </summary>
        /// <param name="deviceBrick"></param>
        /// <returns></returns>
        protected static IDeviceBrick GetRootDevice(DeviceBrick deviceBrick)
        {
         
            IDeviceBrick parent = deviceBrick;
            // The self-parent check stops the walk at a device that points to itself, which would
            // otherwise loop forever.
            while (parent.ParentDevice != null && parent.ParentDevice != parent)
            {
                parent = parent.ParentDevice;
            }
            return parent;
        }

        /// <summary>
        /// Check device status : return True if the device is connected
        /// </summary>
        /// <returns></returns>
        public bool IsConnected()
        {
            string attributeValue = synchronizedAttribute.AsString();

            // The comparison is ordinal and case-sensitive, so only the exact value "YES" means
            // connected.
            bool isConnected = attributeValue.Equals(_SynchronizedAttributeEnumYesId);

            return isConnected;
        }

        /// <summary>
        /// Writes the password offline and, when connected, to the device
        /// </summary>
        /// <param name="password"></param>
        /// <returns>return <cod>true</cod> if password has bean write</returns>
        public bool WritePassword(string password)
        {

            bool isWrited = false;

            bool isValidated = true;

            // Invalid input throws below instead of returning false, so callers must handle
            // ArgumentException.
            isValidated = TeSysUProtectionUtilities.IsValidPassword(password);

            if (isValidated == true)
            {
                // Convert.ToUInt16 throws on an empty string, although IsValidPassword accepts it.
                ushort _password = Convert.ToUInt16(password);
                // The configuration is written before the online attempt, so it keeps the new
                // value even when the device write fails.
                WritePasswordOffline(_password);

                if (IsConnected() == true)
                {
                    isWrited = WritePasswordOnLine(_password);
                }
                else isWrited = true;
            }

            else
            {
                throw new ArgumentException("Invalid password", "password");
            }
            return isWrited;
        }

        /// <summary>
        /// Write <paramref name="Password"/> in device using online comunication
        /// </summary>
        /// <param name="Password"></param>
        /// <returns></returns>
        private bool WritePasswordOnLine(ushort Password)
        {

            bool returnStatus = false;

            // The protocol lock covers the whole exchange and is released even if the service
            // call throws.
            systemBrick.ProtocolsManager.LockProtocol();
            try
            {
            // The password goes out most significant byte first, for example 1234 (0x04D2) is sent
            // as 0x04, 0xD2.
            byte msb = GetMostSignificantByte(Password);
            byte lsb = GetLeastSignificantByte(Password);

            // Finally, Executing the WriteObject communication service
            object[] results = systemBrick.ProtocolsManager.ExecuteCommunicationService(
                _WriteObjectCommunicationServiceId,
                this._CODParameterAddress,
                _NbObject,
                new byte[] { msb, lsb },
                _DestinationAddress,
                _PortId,
                _WritePassActionId);

            // Anything other than a two-element result with a true first element is reported as a
            // failed write.
            if (results != null && results.Length == 2)
            {
                if ((bool)results[0] == true)
                {
                    returnStatus = (bool)results[0];
                }
            }
            }
            finally
            {
                systemBrick.ProtocolsManager.ReleaseProtocolLock();
            }


            return returnStatus;
        }

        /// <summary>
        /// Writes the password in the configuration
        /// </summary>
        /// <param name="password"></param>
        private void WritePasswordOffline(ushort password)
        {
            parameterCODAttribute.ChangeFromString(this, password.ToString());
        }

        ///<summary>
        ///<para>
        /// Update device display status according the state of <cod>Cod</cod> 
        /// </para>
        ///</summary>
        private void UpdateLockingStatus()
        {

            if (IsConnected())
            {
                // The unboxing cast needs the attribute to hold a boxed short; any nonzero
                // password shows as locked.
                if ((short)parameterCODAttribute.AsObject() != 0)
                {
                    // When connected, both the device and the data set status follow the password.
                    dataSourceDevice.ChangeFrom(this, DEVICE_LOCKED);
                    dataSourceDatatSet.ChangeFrom(this, DATA_SET_LOCKED);
                }
                else
                {
                    dataSourceDevice.ChangeFrom(this, DEVICE);
                    dataSourceDatatSet.ChangeFrom(this, DATA_SET);

                }
            }
            else
            {
                // When offline, only the data set status is updated and the device status stays as
                // it was.
                if ((short)parameterCODAttribute.AsObject() != 0)
                {
                    dataSourceDatatSet.ChangeFrom(this, DATA_SET_LOCKED);
                }
                else
                {
                    dataSourceDatatSet.ChangeFrom(this, DATA_SET);

                }

            }



        }

        /// <summary>
        /// Read <cod>Cod</cod> parameter
        /// </summary>
        /// <returns></returns>
        public ushort ReadPassword()
        {
            ushort _readPassWord;

            if (IsConnected())
            {
                object[] results = readPasswordOnline();

                // The data is expected in the second result element; a missing result or wrong
                // type reads as password 0.
                if (results != null && results.Length > 1)
                {
                    if (results[1].GetType() == typeof(byte[]))
                    {
                        byte[] _password = (byte[])results[1];
                        // With at most four digits the combined value is at most 9999, so
                        // narrowing to ushort keeps it unchanged.
                        _readPassWord = (ushort)ConvertToInt(_password);
                    }
                    else _readPassWord = 0;

                }
                else _readPassWord = 0;
            }
            else _readPassWord = ReadPasswordOffline();

                   return _readPassWord;

        }

        /// <summary>
        /// Reads the password from the configuration
        /// </summary>
        /// <returns></returns>
        private ushort ReadPasswordOffline()
        {
            ushort password;
            // Casting through short first is required because the boxed value is a short, and
            // unboxing it directly to ushort would throw.
            password = (ushort)(short)parameterCODAttribute.AsObject();


            return password;
        }

        /// <summary>
        /// Reads the password from the device using online comunication
        /// </summary>
        /// <returns></returns>
        private object[] readPasswordOnline()
        {
            object[] results = null;

            systemBrick.ProtocolsManager.LockProtocol();

       
            try
            {
            results = systemBrick.ProtocolsManager.ExecuteCommunicationService(
                       _ReadObjectCommunicationServiceId,
                       this._CODParameterAddress,
                       _NbObject,
                       _TotalObjectsSize,
                       _DestinationAddress,
                       _PortId,
                       _ReadPassActionId);

            }
            finally
            {
                systemBrick.ProtocolsManager.ReleaseProtocolLock();
            }

            return results;

        }

        // Gets the least significant byte of a code
        private static byte GetLeastSignificantByte(ushort code)
        {
            // For 1234 (0x04D2) this gives 0xD2, which is 210.
            byte lsb = (byte)(code & 0xFF);
            return lsb;
        }

        // Gets the most significant byte of a code
        private static byte GetMostSignificantByte(ushort code)
        {
            // For 1234 (0x04D2) this gives 0x04; the mask afterwards does not change a value that
            // is already a byte.
            byte msb = (byte)(code >> 8);
            msb = (byte)(msb & 0xFF);
            return msb;
        }

        /// <summary>
        /// Converts a two byte password, most significant byte first, to an integer
        /// </summary>
        /// <param name="inTwoBytePassword"></param>
        /// <returns></returns>
        public int ConvertToInt(byte[] inTwoBytePassword)
        {

            // Needs at least two bytes, otherwise indexing throws; for example {0x04, 0xD2} gives
            // 0x04 << 8 + 0xD2 = 1234.
            int number = inTwoBytePassword[0];
            int temp = inTwoBytePassword[1];
            number <<= 8;
            number += temp;

            return number;
        }

    }
}
