/*
 * Runs a PC-to-device or device-to-PC product transfer as an asynchronous service in three phases.
 * BeforeRun decides whether to transfer: download checks the device password, upload copies the
 * password register into the model and fills dummy FLC parameters. OnRun runs the device service
 * on each sub-device, and AfterRun checks and reports the result. The phases share
 * mbLaunchTransfer and tranferSuceeded, so BeforeRun must run before OnRun and AfterRun. After a
 * download, AfterRun compares the reset-mode bits with the device and then clears config bit 0 or
 * warns. After either transfer it sets the menus from the operating state.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using ArchitectureLayer.Services;
using DependenciesEngine;
using Resources = TeSysTResources.Properties.Resources;
using TeSysTUtilities;
using RENLAVO.FM;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using TeSysTSystemServices.Common;
using System.Text.RegularExpressions;
using System.Globalization;

namespace TeSysTSystemServices.Upload
{
	/// <summary>
    /// Base class of the product transfer services.
    /// </summary>
    public abstract class TransfertProduct : AsynchronousService
    {

        /// <summary>
        /// Owner brick, kept from the constructor and used for sub-devices, parameter managers, the
        /// function manager and register access.
        /// </summary>
        protected RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDevice;
        /// <summary>
        /// Set by LaunchTransfer from the sub-device results and forced to false by AfterRun on a
        /// reset-mode mismatch or a missing read/write utility. AfterRun returns it as the only
        /// element of its result array.
        /// </summary>
        bool tranferSuceeded;
        /// <summary>
        /// Either DOWNLOAD_SYSTEM_SERVICE_ID or UPLOAD_SYSTEM_SERVICE_ID. BeforeRun and AfterRun
        /// branch on this value.
        /// </summary>
        private string msSystemServiceId = "";
        /// <summary>
        /// Service id looked up on each sub-device and run by LaunchTransfer.
        /// </summary>
        private string msDeviceServiceId = "";
        private const string DOWNLOAD_SYSTEM_SERVICE_ID = "DownloadSystem";
        private const string UPLOAD_SYSTEM_SERVICE_ID = "UploadSystem";
        private const string CONTROLLER_SUBDEVICEKEY = "CONTROLLER";
        /// <summary>
        /// Group searched in every data model for the reset-mode parameter _ResetModeRegId.
        /// </summary>
        private readonly string DOWNLOAD_GROUP = "ModbusSL_DownloadDevice";
        private readonly string _ResetModeRegId = "00602";
        private readonly string _ValueAttributeName = "Value";
        /// <summary>
        /// Flag set to true by ReadDevicePassword after an upload and set to false by IsPasswordOk
        /// after a correct entry. While it is true, BeforeRun checks the device password before a
        /// download.
        /// </summary>
        private const string FIRST_TIME_PASSWORD = @"MDL#DeviceParameters|CFG#conf1|PRM#IsFirstTimePassword|ATB#Value";
        private const string VAR_DEVICEPARAMETERS = @"DeviceParameters";
        private const string CONFIGURATION1 = "conf1";
        private const string VAR_VALUE = "Value";
        private const string PARAMID_00600 = "00600"; // Device Password register
        /// <summary>
        /// Read in BeforeRun, but no branch depends on its value.
        /// </summary>
        private const string CONNECTION_STATUS_ATTRIBUT_PATH = @"MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        private const string SYSTEMDEVICE_PATH = @"TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private const string TESYST_FM_USRFUNCTIONS_PATH = "TeSysT#FunctionModule#FunctionModule.DD.UserFunctions";
        private const string ENTER_PROTECTION_SERVICEID = "UnlockProtectionServiceId";
        private const string STATUS_ONLINE = "ONLINE";
        private const string STATUS_OK = "OK";
        /// <summary>
        /// Set only by BeforeRun. OnRun transfers only when it is true, and AfterRun runs the
        /// download checks only when it is true.
        /// </summary>
        private bool mbLaunchTransfer; // Flag to launch Transfer.
        const string OPMOD_REV2W = "OPMOD_REV2W";
        const string OPMOD_REV3W = "OPMOD_REV3W";
        /// <summary>
        /// Bit indexes into operating state register 00455, tested by HideShowMenus through
        /// RegisterUtilities.GetBitState.
        /// </summary>
        const UInt16 FAULTDETECTED = 2;
        const UInt16 MOTORRUNNING = 7;

        private const string NA_TEXT = "NA";
        /// <summary>
        /// Labels returned by GetCurrentRangeValue. UpdateDummyParameters extracts their numbers,
        /// so each label must keep the "min - max A" shape.
        /// </summary>
        private const string _0_POINT_4_8A_TEXT = "0.4 - 8 A";
        private const string _1_POINT_35_27A_TEXT = "1.35 - 27 A";
        private const string _5_POINT_0_100A_TEXT = "5.0 - 100 A";



        /// <summary>
        /// Dummy FLC limits that UpdateDummyParameters writes into DeviceParameters/conf1 of the
        /// CONTROLLER sub-device.
        /// </summary>
        private const string PARAM_00096_DummyFLCMin = @"00096_DummyFLCMin";
        private const string PARAM_00096_DummyFLCMax = @"00096_DummyFLCMax";
        private const string PARAM_00611_DummyFLCMin = @"00611_DummyFLCMin";
        /// <summary>
        /// Commercial reference of the temporary controller. UpdateDummyParameters maps it to a
        /// current range.
        /// </summary>
        private const string PATH_Temp_CONTROLLER_IDENTIFICATION = @"MDL#Topology|CFG#CONTROLLER_Temp|PRM#CONTROLLER_Identification|ATB#CONTROLLER_CommercialReference";


        /// <summary>
        /// serviceId selects the download or upload branch of BeforeRun and AfterRun.
        /// deviceServiceId names the per-sub-device service that OnRun runs.
        /// </summary>
        protected TransfertProduct(string serviceId, RENLAVO.SysDev.Architecture.SystemDeviceBrick serviceOwner, string deviceServiceId)
            : base(serviceId, serviceOwner)
        {
            systemDevice = serviceOwner;
            msSystemServiceId = serviceId;
            msDeviceServiceId = deviceServiceId;
        }

        /// <summary>
        /// Always returns true. Whether OnRun transfers is decided only by mbLaunchTransfer, which
        /// is reset here with the result so neither a refusal nor a success from an earlier run is
        /// carried over.
        /// </summary>
        public override bool BeforeRun(params object[] arguments)
        {
            mbLaunchTransfer = false;
            tranferSuceeded = false;
            Logger.Instance.LogMessage(this, "Start : " + msSystemServiceId.ToString(), DateTime.Now);
            // The download branch may refuse the transfer. The upload branch always launches it.
            if (msSystemServiceId == DOWNLOAD_SYSTEM_SERVICE_ID)
            {
                IReadWriteUtils readWriteUtil = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
                if (readWriteUtil == null)
                {
                    // Without a read/write utility, mbLaunchTransfer stays false, so OnRun does
                    // nothing.
                    return true;
                }
                string password = string.Empty;
                // Only while this flag is true is the device asked for its password. Once
                // IsPasswordOk clears it, later downloads skip the prompt.
                bool isFirsttimePassword = 
                    ((IExtendedAttribute)systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetElement(FIRST_TIME_PASSWORD)).AsBoolean();
                string connectionStatus = 
                    systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).AsString();
                // Short-circuit order: the register is read only when the flag is set, and the
                // password dialog opens only when the register is nonzero. If the dialog check
                // fails, the download is refused.
                if (isFirsttimePassword == true && IsDevicePasswordProtected(ref password) && !IsPasswordOk(password))
                {
                    return true;
                }
                // The final decision is left to CanLaunchDownload once the password check has
                // passed or been skipped.
                mbLaunchTransfer = readWriteUtil.CanLaunchDownload(systemDevice);
            }
            else
            {
                // Stores the device password register and re-arms the first-time flag before the
                // upload proceeds.
                ReadDevicePassword();
                UpdateDummyParameters();
                mbLaunchTransfer = true;
            }
            return true;
        }

        private void UpdateDummyParameters()
        {
            try
            {
                // Worked case for "1.35 - 27 A": the dash is at index 5 and maxStringVal is "- 27
                // A". The first match is "1.35" and the second is "27". The min parameters get
                // "1.35", and the max gets 27 × 10 = 270. For "NA", IndexOf returns -1 and
                // Substring throws, so the catch leaves all three parameters unchanged.
                string controllerRef = GetCurrentRangeValue(systemDevice.ParametersManager.GetAttribute(PATH_Temp_CONTROLLER_IDENTIFICATION).AsString());
                int occurence = controllerRef.IndexOf("-");
                string maxStringVal = controllerRef.Substring(occurence);
                Regex rgx = new Regex(@"[0-9]+\.?[0-9]*");
                Match firstMatches = rgx.Match(controllerRef);
                Regex rgx1 = new Regex(@"[0-9]+\.?[0-9]*");
                Match minMatches = rgx1.Match(maxStringVal);
                // The min is parsed with the invariant culture. The min parameters are written
                // with the matched text, so the parsed float only serves as a format check.
                float dummyFLCMin = float.Parse(firstMatches.ToString(), CultureInfo.InvariantCulture);
                float multiplyFactor = 10;
                float dummyFLCMax = float.Parse(minMatches.ToString())*multiplyFactor;
                systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(PARAM_00096_DummyFLCMin).GetAttribute(VAR_VALUE).ChangeFrom(this, firstMatches.ToString());
                systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(PARAM_00096_DummyFLCMax).GetAttribute(VAR_VALUE).ChangeFrom(this, dummyFLCMax.ToString());
                systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(PARAM_00611_DummyFLCMin).GetAttribute(VAR_VALUE).ChangeFrom(this, firstMatches.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Tests the substrings in the order "08", "27", "100", and the first hit wins. A reference
        /// without "LTMR", or with none of the three, gives "NA".
        /// </summary>
        public string GetCurrentRangeValue(string controllerRef)
        {
            if (controllerRef.Contains("LTMR"))
            {
                if (controllerRef.Contains("08"))
                {
                    return _0_POINT_4_8A_TEXT;
                }

                else if (controllerRef.Contains("27"))
                {
                    return _1_POINT_35_27A_TEXT;
                }

                else if (controllerRef.Contains("100"))
                {
                    return _5_POINT_0_100A_TEXT;
                }
            }
            return NA_TEXT;
        }


        /// <summary>
        /// Reports protection as a nonzero password register and returns the register as a decimal
        /// string through password. If no utility is available, it returns true and leaves password
        /// unchanged.
        /// </summary>
        private bool IsDevicePasswordProtected(ref string password)
        {
            bool isPasswordProtected = false;
            IReadWriteUtils readWriteUtil = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            if (readWriteUtil == null)
            {
                return true;
            }
            // Opens and closes its own connection around the single register read.
            readWriteUtil.ConnectToDevice();
            UInt16 passwordReg = 0;
            readWriteUtil.ReadPasswordRegister(ref passwordReg);
            if (passwordReg == 0)
            {
                isPasswordProtected = false;
            }
            else
            {
                isPasswordProtected = true;
            }
            password = passwordReg.ToString();
            readWriteUtil.DisconnectFromDevice();
            return isPasswordProtected;
        }
       
        /// <summary>
        /// Copies password register 00600 into the model and sets the first-time flag. Any
        /// exception is swallowed, and then neither value is changed.
        /// </summary>
        private void ReadDevicePassword()
        {
            IReadWriteUtils readWriteUtil = null;
            bool isConnectedDevice = false;
            try
            {
                readWriteUtil = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
                // Connects only if the device was not already connected. The finally block
                // disconnects only in that case, so an existing connection is kept open.
                isConnectedDevice = readWriteUtil.GetConnectionStatus(systemDevice);
                if (isConnectedDevice == false)
                {
                    readWriteUtil.ConnectToDevice();
                }
                UInt16 passwordReg = 0;
                readWriteUtil.ReadPasswordRegister(ref passwordReg);
                ((IAttribute)systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(PARAMID_00600).GetAttribute(VAR_VALUE)).ChangeFrom(this, passwordReg);
                ((IExtendedAttribute)systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetElement(FIRST_TIME_PASSWORD)).ChangeFrom((this), true);
            }
            catch
            {

            }
            finally
            {
                if(isConnectedDevice == false && readWriteUtil != null)
                    readWriteUtil.DisconnectFromDevice();
            }
        }

        /// <summary>
        /// Scans each sub-device's models for the download group and stops at the first group
        /// holding parameter 00602. Returns that parameter's value, or 0 when nothing is found or
        /// the value does not parse as UInt16.
        /// </summary>
        private UInt16 GetCurrentValueofResetModeReg()
        {
            IParameter parameter = null;
            UInt16 resetConfigValue = 0;
            foreach (var subDevice in systemDevice.SubDevices.Values)
            {
                IGroup groupinstance;
                foreach (var dataModel in subDevice.ParametersManager.GetModels())
                {
                    groupinstance = dataModel.GetGroup(DOWNLOAD_GROUP);
                    if (groupinstance != null)
                    {
                        parameter = groupinstance.GetParameter(_ResetModeRegId);
                        if (parameter != null)
                        {
                            break;
                        }
                    }
                }

                if (parameter != null)
                {
                    break;
                }
            }

            if (parameter != null)
            {
                IAttribute valueAttribute = (parameter.GetAttribute(_ValueAttributeName));
                if (valueAttribute != null)
                {
                    UInt16.TryParse(valueAttribute.AsObject().ToString(), out resetConfigValue);
                }
            }

            return resetConfigValue;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            if (msSystemServiceId == DOWNLOAD_SYSTEM_SERVICE_ID && mbLaunchTransfer == true)
            {
                UInt16 regResetMode = 0;
                IReadWriteUtils readWriteUtil = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
                if (readWriteUtil == null)
                {
                    tranferSuceeded = false;
                    return new object[] { tranferSuceeded };
                }
                readWriteUtil.ConnectToDevice();
                readWriteUtil.ReadResetModeRegister(ref regResetMode);
                
                UInt16 currentResetConfigValue = GetCurrentValueofResetModeReg();
                bool isOPMOD1EqualsOPMOD2 = true;
                // Compares bits 0 to 2 of the configured reset mode with the device register. For
                // example, configured 5 and device 1 differ at bit 2, so the warning path is
                // taken.
                for (UInt16 i = 0; i < 3; i++)
                {
                    if (RegisterUtilities.GetBitState(currentResetConfigValue, i) != RegisterUtilities.GetBitState(regResetMode, i))
                    {
                        isOPMOD1EqualsOPMOD2 = false;
                        break;
                    }
                }

                // On a match, tranferSuceeded keeps the value that LaunchTransfer set.
                if (isOPMOD1EqualsOPMOD2)
                {
                    UInt16 regConfigMode = 0;
                    // Written only when the read succeeded, so a failed read does not wipe the
                    // device's other bits with 0.
                    if (readWriteUtil.ReadConfigRegister(ref regConfigMode))
                    {
                        // Clears only bit 0 of the read value and writes it back, so the other
                        // bits keep the device's current state.
                        regConfigMode = RegisterUtilities.SetBitValue(regConfigMode, 0, false);
                        readWriteUtil.WriteConfigRegister(regConfigMode);
                    }
                    readWriteUtil.DisconnectFromDevice();
                }
                else
                {
                    // Disconnects before opening the modal warning, so the device is not held
                    // during the dialog.
                    readWriteUtil.DisconnectFromDevice();
                    MsgConf myMsgBoxConf = new MsgConf(MsgIco.Warning, MsgStyle.Ok, MsgBt.Ok, 
                        Resources.ResourceManager.GetString("MENUID_TRANSFPC2D", Thread.CurrentThread.CurrentUICulture));
                    List<string> lstTemp = new List<string>();

                    lstTemp.Add(Resources.ResourceManager.GetString("REPORT_TRANSFPC2DNOK", Thread.CurrentThread.CurrentUICulture));
                    lstTemp.Add(Resources.ResourceManager.GetString("REPORT_STAYCONF", Thread.CurrentThread.CurrentUICulture));
                    systemDevice.FunctionManager.DisplayMessageDialogBox(myMsgBoxConf, lstTemp);

                    tranferSuceeded = false;
                }
            }

            // Runs after every upload, whatever the outcome of the transfer.
            if(msSystemServiceId == UPLOAD_SYSTEM_SERVICE_ID)
            {
                TeSysTParametersManagerServices.ChangeConfigMode_601Paramatervalue();
            }

            // enable or disable different functions
            HideShowMenus();

            Logger.Instance.LogMessage(this, "End : " + msSystemServiceId.ToString(), DateTime.Now);
            
            return new object[] { tranferSuceeded};
        }

        /// <summary>
        /// Sets menus from operating state register 00455. SelfTest is enabled only while the
        /// motor is stopped without a fault. Reset and download functions are disabled while the motor runs.
        /// A null attribute leaves the menus unchanged. A cast failure is swallowed, since the
        /// unboxing cast needs a boxed UInt16.
        /// </summary>
        private void HideShowMenus()
        {
            try
            {
                // Retrieve opmod parameter value
                IAttribute opmodAttribute = this.systemDevice.ParametersManager.
                GetAttribute("MDL#DeviceParameters|CFG#conf1|PRM#00455|ATB#Value");
                UInt16 opmodValue = 0;
                if (opmodAttribute != null)
                {
                    opmodValue = (UInt16)opmodAttribute.AsObject();

                    string[] lstFctNameSelfTest = { "SelfTest" };
                    string[] lstFctNameReset = { 
                                "TransferParamServerToDevice",
                                "ClearAll",
                                "ClearStatistics",
                                "ClearProtectionSettings",
                                "ClearNWPortSettings",
                                "ClearThermalCapacityLevel"
                    };
                    if (RegisterUtilities.GetBitState(opmodValue, FAULTDETECTED))
                    {
                        //disable SelfTest function
                        systemDevice.FunctionManager.DisableFunctions(lstFctNameSelfTest);
                    }
                    else
                    {
                        //Enable SelfTest function
                        systemDevice.FunctionManager.EnableFunctions(lstFctNameSelfTest);
                    }

                    // Overrides the enable above. For example, opmodValue 0x80 (bit 7 set, bit 2
                    // clear) first enables SelfTest and then disables it, and the reset list below
                    // is also disabled.
                    if (RegisterUtilities.GetBitState(opmodValue, MOTORRUNNING))
                    {
                        //disable SelfTest function
                        systemDevice.FunctionManager.DisableFunctions(lstFctNameSelfTest);
                    }

                    if (RegisterUtilities.GetBitState(opmodValue, MOTORRUNNING))
                    {
                        // Disable download and reset functions
                        systemDevice.FunctionManager.DisableFunctions(lstFctNameReset);
                    }
                    else
                    {
                        //Enable download and reset functions
                        systemDevice.FunctionManager.EnableFunctions(lstFctNameReset);
                    }
                }
            }
            catch
            {
            }

        }
        /// <summary>
        /// Shows the dialog only when a transfer was launched and LaunchTransfer returned false.
        /// </summary>
        protected override void OnRun(params object[] arguments)
        {
            if (mbLaunchTransfer)
            {
                if (!LaunchTransfer())
                {
                    MsgConf myMsgBoxConf = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, Resources.ResourceManager.GetString("MENUID_CONNECT", Thread.CurrentThread.CurrentUICulture));
                    List<string> lstTemp = new List<string>();

                    lstTemp.Add(Resources.ResourceManager.GetString("REPORT_OPNOK", Thread.CurrentThread.CurrentUICulture));

                    systemDevice.FunctionManager.DisplayMessageDialogBox(myMsgBoxConf, lstTemp);
                }
               
            }
        }
        /// <summary>
        /// Runs the device service on each sub-device that exposes it and stops at the first false
        /// result. If no sub-device exposes the service, the result stays false.
        /// </summary>
        private bool LaunchTransfer()
        {
            tranferSuceeded = false;          
            foreach (var subDevice in systemDevice.SubDevices.Values)
            {
                if (subDevice.SynchronousServiceExists(msDeviceServiceId))
                {
                    object[] outputArguments = subDevice.ExecuteSynchronousDeviceService(msDeviceServiceId, null);
                    // The service must return a boxed bool as its first output element.
                    tranferSuceeded = (bool)outputArguments[0];
                    if (!tranferSuceeded)
                    {
                        break;
                    }
                }
            }
            return tranferSuceeded;
        }
        /// <summary>
        /// Returns true without a dialog when password is null. Otherwise it prompts for the
        /// password through the unlock dialog, which returns an array whose first element holds
        /// status and password. A success clears the first-time flag.
        /// </summary>
        private bool IsPasswordOk(string password)
        {
            string device_password = string.Empty;
            string device_passwordridge = string.Empty;
            string status_response = string.Empty;
            bool _result = true;
            RENLAVO.FM.Architecture.FunctionsManagerBrick fmUserFunction =
                systemDevice.Kernel.ElementsProvider.GetElement<RENLAVO.FM.Architecture.FunctionsManagerBrick>(TESYST_FM_USRFUNCTIONS_PATH);
            IReadWriteUtils readWriteUtil = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            if (readWriteUtil == null)
            {
                _result = false;
            }
            else
            {
                try
                {
                    if (password != null)
                    {
                        object[] outputArguments = (object[])((object[])fmUserFunction.DisplayComplexDialogBox(ENTER_PROTECTION_SERVICEID))[0];
                        if (outputArguments != null)
                        {
                            status_response = (string)outputArguments[0];
                            device_password = (string)outputArguments[1];
                        }
                        // Compares the passwords as numbers, so "007" matches "7". Text that is
                        // not numeric or is above 65535 throws and goes to the catch.
                        UInt32 password1 = Convert.ToUInt16(device_password);
                        UInt32 password2 = Convert.ToUInt16(password);

                        if (status_response == STATUS_OK && password1 == password2)
                        {
                            ((IExtendedAttribute)systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetElement(FIRST_TIME_PASSWORD)).ChangeFrom((this), false);
                        }
                        else
                        {
                            if (status_response == STATUS_OK && password1 != password2)
                            {
                                PasswordInvalidMsgBox();
                            }
                            _result = false;
                        }
                    }
                }
                catch (Exception)
                {
                    // If the dialog returned nothing, status is empty and the empty password
                    // throws here, so the method returns false without the invalid-password
                    // message.
                    if (status_response == STATUS_OK)
                    {
                        PasswordInvalidMsgBox();
                    }
                    _result = false;
                }
                finally
                {
                    // Disconnects in every case once a utility exists, including after a failed
                    // comparison.
                    readWriteUtil.DisconnectFromDevice();
                }
            }
            return _result;
        }
        /// <summary>
        /// Warning shown when a confirmed entry does not match or cannot be converted.
        /// </summary>
        private void PasswordInvalidMsgBox()
        {
            MsgConf myMsgBoxConf = new MsgConf(MsgIco.Warning, MsgStyle.Ok, MsgBt.Ok,
                Resources.ResourceManager.GetString("F1_PASS", Thread.CurrentThread.CurrentUICulture));

            List<string> lstTemp = new List<string>();
            lstTemp.Add(Resources.ResourceManager.GetString("REPORT_PASSNOK_EDS", Thread.CurrentThread.CurrentUICulture));
            systemDevice.FunctionManager.DisplayMessageDialogBox(myMsgBoxConf, lstTemp);
        }
    }
}
