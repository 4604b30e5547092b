using System;
using System.Windows.Forms;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using TeSysTUtilities;
using ArchitectureLayer.Architecture;

namespace TesysTPassword
{
    /// <summary>
    /// This class allows to manage various password operations.
    /// These operations are read, write and protection check
    /// </summary>
    public class TesysTPasswordManager
    {
        private DeviceBrick deviceBrick;

        #region Constants

        protected const string _SynchronizedAttributeEnumYesId = "YES";

        //  to improve maintainability, all constants are gathered in the code, it will be easier to change

        //  Attributes

        //  Synchronized attribute
        protected const string _SynchronizedAttributeParametersManagerPath = @"MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        private const string CONTROLLER_SUBDEVICEKEY = "CONTROLLER";
        private const string VAR_DEVICEPARAMETERS = "DeviceParameters";
        private const string CONFIGURATION1 = "conf1";
        private const string PARAMID_00600 = "00600";
        private const string VAR_VALUE = "Value";

        private const string SYSTEMDEVICE_PATH = @"TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private const string PASSWORD_PARAMETER = @"MDL#DeviceParameters|CFG#conf1|PRM#00600|ATB#Value";


        // status on line
        private const string STATUS_ONLINE = "ONLINE";

        // status ok
        private const string STATUS_OK = "OK";
        #endregion

        /// <summary>
        /// System device brick
        /// </summary>

        private readonly DeviceBrick systemBrick;

        /// <summary>
        /// Synchronized attribute
        /// </summary>
        private IAttribute synchronizedAttribute;

        /// <summary>
        /// The password manager of a device: the system device, whose controller holds the password.
        /// </summary>
        public TesysTPasswordManager(DeviceBrick deviceBrick)
        {
            this.deviceBrick = deviceBrick;
            this.systemBrick = deviceBrick;
        }
        
        #region Internal
        /// <summary>
        /// The check is a case-sensitive match against "YES". Any other value, including "yes",
        /// counts as not connected.
        /// </summary>
        public bool IsConnected()
        {
            if (synchronizedAttribute == null)
            {
                // Read once the device's extra data model is loaded, which is after the function services are made.
                synchronizedAttribute = deviceBrick.ExtraDataParametersManager.GetAttribute(_SynchronizedAttributeParametersManagerPath);
            }
            return synchronizedAttribute.AsString().Equals(_SynchronizedAttributeEnumYesId);
        }

        /// <summary>Gets the root device.</summary>
        /// <param name="deviceBrick">The device brick.</param>
        /// <returns></returns>
        protected static IDeviceBrick GetRootDevice(DeviceBrick deviceBrick)
        {
            // The walk stops at a null parent or at a device that is its own parent, so a
            // self-parented root does not loop forever.
            IDeviceBrick rootDevice = deviceBrick;
            while (rootDevice.ParentDevice != null && rootDevice.ParentDevice != rootDevice)
            {
                rootDevice = rootDevice.ParentDevice;
            }

            return rootDevice;

        }

        /// <summary>
        /// To check whether device is password protected.
        /// </summary>
        /// <returns></returns>
        public bool IsDevicePasswordProtected(ref string password)
        {
            SystemDeviceBrick systemDevice = systemBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);

            if (systemDevice != null)
            {
                IDeviceBrick controllerDevice = null;
                if (systemDevice != null)
                {
                    if (systemDevice.SubDevices.ContainsKey(CONTROLLER_SUBDEVICEKEY))
                    {
                        controllerDevice = systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY];
                    }
                }

                // The parameter lookup needs the concrete DeviceBrick, so any other IDeviceBrick
                // implementation is skipped.
                if ((controllerDevice != null) && (controllerDevice is DeviceBrick))
                {
                    IExtendedAttribute passwordAttribute = (((IDeviceBrick)controllerDevice) as DeviceBrick).parametersManager.GetModel(VAR_DEVICEPARAMETERS)
                    .GetConfiguration(CONFIGURATION1).GetParameter(PARAMID_00600).GetAttribute(VAR_VALUE);

                    password = passwordAttribute.AsString();
                }
            }

            // An empty string or "0" both mean no protection. For example, "0" returns false and
            // "1234" returns true.
            if (!string.IsNullOrEmpty(password) && !password.Equals("0"))
            {
                return true;
            }
            else
            {
                return false;

            }
        }

        /// <summary>
        /// Writes password to the device
        /// </summary>
        /// <param name="readWriteUtils"> IReadWriteUtils</param>
        /// <param name="userpassword">  Password to be written</param>
        /// <returns></returns>
        public bool WritePassword(IReadWriteUtils readWriteUtils, string userpassword)
        {
            bool result = false;
            // Validation comes before conversion, so Convert.ToUInt16 only sees strings that
            // TesysTPasswordUtilities accepted.
            if (TesysTPasswordUtilities.IsValidPassword(userpassword))
            {
                UInt16 password = Convert.ToUInt16(userpassword);
                // Writing is attempted only while synchronized. Offline it returns false and
                // neither the device nor the stored parameter changes.
                if (IsConnected())
                {

                    result = WritePasswordOnLine(readWriteUtils, password);

                    // The stored parameter is updated only after the device accepted the write, so
                    // the model never holds a password the device rejected.
                    if (result)
                    {
                        SystemDeviceBrick systemDevice = systemBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                        IDeviceBrick controllerDevice = null;
                        // This indexer expects the controller sub-device to be present once the
                        // device write has succeeded.
                        controllerDevice = systemDevice.SubDevices[TesysTPasswordManager.CONTROLLER_SUBDEVICEKEY];

                        IExtendedAttribute passwordParameter = controllerDevice.ParametersManager.GetElement(TesysTPasswordManager.PASSWORD_PARAMETER)
                                                    as IExtendedAttribute;

                        if (passwordParameter != null)
                        {
                            // The stored value is the converted number, not the typed text. For
                            // example, "0042" is stored as 42.
                            passwordParameter.ChangeFrom(this, password);
                        }
                        else
                        {
                            // If the device write succeeded but the parameter is missing, false is
                            // still returned, even though the device already holds the new
                            // password.
                            result = false;
                        }

                    }
                    else
                    {
                        result = false;

                    }
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }



        /// <summary>
        /// Writes the password on the device
        /// </summary>
        /// <param name="readWriteUtils">IReadWriteUtils.</param>
        /// <param name="passwordValue">Password to be written.</param>
        private bool WritePasswordOnLine(IReadWriteUtils readWriteUtils, ushort passwordValue)
        {
            // This returns the register write outcome unchanged.
            bool result = readWriteUtils.WritePasswordRegister(passwordValue);

            return result;

        }

        /// <summary>
        /// To read Existing Password from Device
        /// </summary>
        /// <param name="readWriteUtils">IReadWriteUtils</param>
        /// <param name="userpassword">Device password</param>
        public void ReadPassword(IReadWriteUtils readWriteUtils, ref string userpassword)
        {
            // The value starts at 0, so if the read leaves it unset the result is "0", which
            // IsDevicePasswordProtected treats as unprotected.
            UInt16 passwordValue = 0;
            readWriteUtils.ReadPasswordRegister(ref passwordValue);
            // Leading zeros are lost, so a register value of 42 yields "42", not "0042".
            userpassword = passwordValue.ToString();
        }


        #endregion
    }
}
