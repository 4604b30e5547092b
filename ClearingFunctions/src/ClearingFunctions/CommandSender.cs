/*
 * Provides the device-side steps shared by the three clearing services. SendCommand asks the user
 * to confirm, connects through an IReadWriteUtils created for the system device, writes the
 * command code to the command register and reports the outcome in a dialog. For every command
 * except ClearStatistics it also sets bit 0 of the configuration register around that write.
 * IsDevicePasswordProtected and IsPasswordOk read parameter 00600 and check a password typed into
 * the unlock dialog, clearing the IsFirstTimePassword flag on a match. IsMotorRunning tests bit
 * index 7 of parameter 00455. Every parameter read uses the controller sub-device's
 * DeviceParameters model and its conf1 configuration.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using System.Windows.Forms;
using ParametersManager.Valorizations.Configurations;
using RENLAVO.SysDev.Architecture;
using RegisterUtilities = TeSysUUtilities.RegisterUtilities;
using RENLAVO.FM;
using ParametersManager.Valorizations.Attributes.Enum;
using System.Threading;
using System.Resources;
using ArchitectureLayer.Architecture;
using RENLAVO.FM.Architecture;
using TeSysUResources.Properties;
using TeSysUUtilities;
using RENLAVO.ProtMgr.Architecture;
using ParametersManager.Valorizations.Parameters;
#endregion

namespace ClearingFunctions
{
    internal class CommandSender
    {

        #region Constants

        /// <summary>
        ///     Modbus protocol accessibility reference
        /// </summary>
        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        /// <summary>
        ///     Canopen protocol accessibility reference
        /// </summary>
        private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
        /// <summary>
        /// Bit index tested in the parameter 00455 value by IsMotorRunning.
        /// </summary>
        private const ushort MOTORRUNNING = 7;

        private const string CONTROLLER_SUBDEVICEKEY = "CONTROLUNIT";

        /// <summary>
        ///     Dispatch path for Special commands
        /// </summary>
        private const string MOTORRUNNING_ID = "MDL#DeviceParameters|CFG#conf1|PRM#00455|ATB#Value";

        private const string VAR_DEVICEPARAMETERS = "DeviceParameters";
        private const string CONFIGURATION1 = "conf1";
        private const string PARAM_600 = "00600";

        private const string VAR_VALUE = "Value";

        // TeSysU#FunctionModule#FunctionModule.DD.UserFunctions
        private const string TESYSU_FM_USRFUNCTIONS = "TeSysU#FunctionModule#FunctionModule.DD.UserFunctions";

        /// <summary>
        /// Id of the dialog that IsPasswordOk opens through DisplayComplexDialogBox.
        /// </summary>
        private const string _UnlockProtectionServiceID = "UnlockProtectionServiceId";

        private const string _IsFirstTimePassword = "IsFirstTimePassword";

        /// <summary>
        /// Status string the unlock dialog must return in slot 0 before the typed password is
        /// compared.
        /// </summary>
        private const string STATUS_OK = "OK";

        #endregion

        /// <summary>
        ///     Current ISystemDevice
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;

        private IProtocolsManagerPort protocolsManager;

        /// <summary>
        ///     Default consctructor of CommandSender
        /// </summary>
        /// <param name="sysDevice">The ISystemDevice object in use</param>
        public CommandSender(IDeviceBrick sysDevice)
        {
            // Throws InvalidCastException if the brick is not a SystemDeviceBrick; the
            // FunctionManager used for every dialog comes from that type.
            this.systemDevice = (SystemDeviceBrick)sysDevice;
            this.protocolsManager = sysDevice.ProtocolsManager;
        }

        #region  "Methods"

        /// <summary>
        /// Returns false only when the user answers No or no read/write utilities can be created.
        /// Once the command register write is attempted, it shows a success or error dialog and
        /// returns true whether or not the write succeeded.
        /// </summary>
        public virtual bool SendCommand(ServiceCommand command, string message)
        {
            MsgConf msgConf = new MsgConf();
            if (command == ServiceCommand.ClearThermalMemory)
            {
                msgConf = new MsgConf(MsgIco.Information, MsgStyle.YesNo, MsgBt.Yes, Resources.ResourceManager.GetString(@"MENUID_COMMANDSEND", Thread.CurrentThread.CurrentUICulture));
            }
            else
            {
                msgConf = new MsgConf(MsgIco.Information, MsgStyle.YesNo, MsgBt.Yes, Resources.ResourceManager.GetString(@"MENUID_COMMANDSEND", Thread.CurrentThread.CurrentUICulture));
            }

            List<string> messageList = new List<string>();
            messageList.Add(message);
            // The caller's text comes first in the dialog, followed by the REPORT_CONNECTMAYDIS
            // line.
            messageList.Add(Resources.ResourceManager.GetString(@"REPORT_CONNECTMAYDIS", Thread.CurrentThread.CurrentUICulture));
            MsgBt response = this.systemDevice.FunctionManager.DisplayMessageDialogBox(msgConf, messageList);

            // Any answer other than No goes ahead with the command.
            if (response == MsgBt.No)
                return false;

            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(this.systemDevice);
            if (readWriteUtils == null)
                return false;

            // Every path past this point reaches DisconnectFromDevice unless a call throws.
            readWriteUtils.ConnectToDevice();

            // For ClearAll and ClearThermalMemory, bit 0 of the configuration register is set
            // before the command is sent.
            if (command != ServiceCommand.ClearStatistics)
            {
                ushort controlConfig = 0;
                // A failed read writes nothing, so the register's other bits are kept.
                bool isRead = readWriteUtils.ReadConfigRegister(ref controlConfig);

                bool isOn = RegisterUtilities.GetBitState(controlConfig, 0);

                // No write happens when the read failed or bit 0 is already set.
                if (isRead && !isOn)
                {
                    controlConfig = RegisterUtilities.SetBitValue(controlConfig, 0, true);
                    readWriteUtils.WriteConfigRegister(controlConfig);
                }
            }

            // Send the command
            if (readWriteUtils.WriteCommandRegister2((ushort)command))
            {
                msgConf = new MsgConf(MsgIco.Warning, MsgStyle.Ok, MsgBt.Ok, Resources.ResourceManager.GetString("MENUID_COMMANDSEND", Thread.CurrentThread.CurrentUICulture));
                messageList = new List<string>();
                messageList.Add(Resources.ResourceManager.GetString(@"REPORT_COMMANDOK", Thread.CurrentThread.CurrentUICulture));

                // A successful ClearAll adds the ASK_REFRESH line between the OK report and the
                // status note. The command register receives the enum's numeric value: 1, 2 or 4.
                if (command.ToString() == ServiceCommand.ClearAll.ToString())
                {
                    messageList.Add(Resources.ResourceManager.GetString(@"ASK_REFRESH", Thread.CurrentThread.CurrentUICulture));
                }

                messageList.Add(Resources.ResourceManager.GetString("REPORT_STATUSDEPENDENT", Thread.CurrentThread.CurrentUICulture));
                this.systemDevice.FunctionManager.DisplayMessageDialogBox(msgConf, messageList);
            }
            else
            {
                msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Resources.ResourceManager.GetString("MENUID_COMMANDSEND", Thread.CurrentThread.CurrentUICulture));
                messageList = new List<string>();
                messageList.Add(Resources.ResourceManager.GetString(@"REPORT_COMMANDNOK", Thread.CurrentThread.CurrentUICulture));
                this.systemDevice.FunctionManager.DisplayMessageDialogBox(msgConf, messageList);
            }
            // For the same two commands bit 0 is cleared afterwards, whether or not the command
            // write succeeded and whether or not the bit was set before. A failed read skips this
            // write.
            if (command != ServiceCommand.ClearStatistics)
            {
                ushort controlConfig = 0;
                if (readWriteUtils.ReadConfigRegister(ref controlConfig))
                {
                    controlConfig = RegisterUtilities.SetBitValue(controlConfig, 0, false);
                    readWriteUtils.WriteConfigRegister(controlConfig);
                }
            }
            readWriteUtils.DisconnectFromDevice();
            return true;
        }

        /// <summary>
        /// Copies parameter 00600's value into password as a string in every case, then reports
        /// protection for any value other than null, empty or "0". For example "1234" gives true
        /// and "0" gives false.
        /// </summary>
        public bool IsDevicePasswordProtected(ref string password)
        {
            IExtendedAttribute attribute = this.systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(PARAM_600).GetAttribute(VAR_VALUE);
            password = attribute.AsString();

            if (string.IsNullOrEmpty(password) == false && password.Equals("0") == false)
                return true;

            return false;
        }

        /// <summary>
        /// A null or empty password returns true with no prompt. Otherwise the method opens the
        /// unlock dialog and expects its first returned item to be an object array holding the
        /// status at index 0 and the typed password at index 1.
        /// </summary>
        public bool IsPasswordOk(string password)
        {
            bool isPasswordOk = true;
            string resultedPassword = null;
            string result = null;

            try
            {
                if (string.IsNullOrEmpty(password) == false)
                {
                    // Load function Manager
                    FunctionsManagerBrick functionManager = this.systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(TESYSU_FM_USRFUNCTIONS);
                    object[] obj = functionManager.DisplayComplexDialogBox(_UnlockProtectionServiceID);

                    object[] returnValues = (object[])obj[0];
                    // A null array leaves result null, so the check below fails and the error box
                    // is shown.
                    if (returnValues != null)
                    {
                        resultedPassword = (string)returnValues[1];
                        result = (string)returnValues[0];
                    }

                    // A match needs status OK and an exact ordinal string match. Calling ToString
                    // with a format provider on a string returns the same string.
                    if (result == STATUS_OK && resultedPassword == password.ToString(System.Globalization.CultureInfo.InvariantCulture))
                    {
                        IExtendedAttribute attribute = this.systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(_IsFirstTimePassword).GetAttribute(VAR_VALUE);
                        // Clearing the flag makes later runs of the clearing services skip the
                        // password prompt.
                        attribute.ChangeFrom(this, false);
                    }
                    else
                    {
                        MessageBox.Show(Resources.ResourceManager.GetString("REPORT_PASSNOK_EDS", Thread.CurrentThread.CurrentUICulture), Resources.ResourceManager.GetString("REPORT_NOK", Thread.CurrentThread.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        return false;
                    }
                }
            }
            catch
            {
                // Any exception, such as a bad cast or a missing index in the dialog result,
                // counts as a failed check and shows no message box.
                return false;
            }
            return isPasswordOk;
        }

        /// <summary>
        /// Returns false when the element at MOTORRUNNING_ID is missing or is not an
        /// IExtendedAttribute. Otherwise the value is unboxed as ushort, which throws if it holds
        /// another type, and the MOTORRUNNING bit decides the result.
        /// </summary>
        public bool IsMotorRunning()
        {
            IExtendedAttribute attribute = this.systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetElement(MOTORRUNNING_ID) as IExtendedAttribute;
            if (attribute != null)
            {
                ushort CONFIG2 = (ushort)attribute.AsObject();
                return RegisterUtilities.GetBitState(CONFIG2, MOTORRUNNING);
            }
            return false;
        }
        #endregion
    }
}
