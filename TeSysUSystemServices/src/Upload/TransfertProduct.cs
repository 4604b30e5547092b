/*
 * Base for system-level transfer services that run a per-device synchronous service, named by
 * driveServiceId, on each sub-device of the owning system device. BeforeRun decides whether a
 * transfer happens. For "DownloadSystem" it asks the read/write utility whether a download may
 * start. For any other service it first copies the device password and current-range limits into
 * the controller's parameters, then always allows the transfer. OnRun calls LaunchTransfer and
 * shows an error dialog on failure. AfterRun closes a permitted download, updates menus from the
 * motor state and returns the success flag that mbLaunchTransfer and tranferSuceeded carry between
 * these steps.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using TeSysUUtilities;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.FM.Architecture;
using RENLAVO.FM;
using TeSysUResources.Properties;
using System.Threading;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Attributes;
using System.Text.RegularExpressions;
using ParametersManager.Valorizations.Parameters;
using System.Linq;

namespace TesysUSystemServices.Upload
{
    public abstract class TransfertProduct : AsynchronousService
    {
        /// <summary>
        /// Service ID of the asynchronous service DownloadSystem 
        /// </summary>
        private const string DOWNLOAD_SYSTEM_SERVICE_ID = "DownloadSystem";

        /// <summary>
        /// Service ID of the asynchronous service UploadSystem 
        /// </summary>
        private const string UPLOAD_SYSTEM_SERVICE_ID = "UploadSystem";

        /// <summary>
        /// error message in case of read device issue
        /// </summary>
        public const string _ErrorMsgCanNotReadToDevice = "{0}-{1} : can not read to the device";

        private const string _ModuleNameProtectionsOnline = "TeSysUProtections";
        /// <summary>
        /// Bit tested through GetBitState on the state word read from ATTRIBUTE_455_PATH; when set,
        /// HideShowMenus disables the clear functions.
        /// </summary>
        private const ushort MOTORRUNNING = 7;
        private const string TESYSU_FM_USRFUNCTIONS_PATH = "TeSysU#FunctionModule#FunctionModule.DD.UserFunctions";
        private const string CONTROLLER_SUBDEVICEKEY = "CONTROLUNIT";
        private const string VAR_DEVICEPARAMETERS = "DeviceParameters";
        private const string CONFIGURATION1 = "conf1";
        private const string VAR_VALUE = "Value";
        private const string ISFIRSTTIMEPASSWORD = "IsFirstTimePassword";
        private const string PARAMID_00600 = "00600";
        /// <summary>
        /// Read from the system device's own parameters, not from the controller sub-device.
        /// </summary>
        private const string ATTRIBUTE_455_PATH = @"MDL#DeviceParameters|CFG#conf1|PRM#00455|ATB#Value";
        private const string NA_TEXT = "NA";

        /// <summary>
        /// Each label must hold two numbers separated by '-'; UpdateDummyParameters takes the first
        /// number as the minimum and the first number after the '-' as the maximum.
        /// </summary>
        private const string LABEL_CURRENT_RANGE_VALUE_015_060 = @"0.15A - 0.6A";
        private const string LABEL_CURRENT_RANGE_VALUE_035_140 = @"0.35A - 1.4A";
        private const string LABEL_CURRENT_RANGE_VALUE_125_500 = @"1.25A - 5.0A";
        private const string LABEL_CURRENT_RANGE_VALUE_300_1200 = @"3.0A  - 12.0A";
        private const string LABEL_CURRENT_RANGE_VALUE_450_1800 = @"4.5A  - 18.0A";
        private const string LABEL_CURRENT_RANGE_VALUE_800_3200 = @"8.0A  - 32.0A";

        /// <summary>
        /// Written in the controller sub-device's conf1 configuration; 00096 receives both limits
        /// and 00611 only the minimum.
        /// </summary>
        private const string PARAM_00096_DummyFLCMin = "00096_DummyFLCMin";
        private const string PARAM_00096_DummyFLCMax = "00096_DummyFLCMax";
        private const string PARAM_00611_DummyFLCMin = "00611_DummyFLCMin";

        /// <summary>
        /// Commercial reference of the controller, read on the system device and matched by
        /// GetCurrentRangeValue.
        /// </summary>
        private const string PATH_TMP_CONTROLUNIT_IDENTIFICATION = @"MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_CommercialReference";

        /// <summary>
        /// Flag specifying if a transfer has to be lunched
        /// </summary>
        private bool mbLaunchTransfer;

        /// <summary>
        /// Function manager of the device  
        /// </summary>
        private readonly FunctionsManagerBrick functionManager;

        /// <summary>
        /// Service delegate
        /// </summary>
        private ExecuteSynchronousDeviceServiceDelegate executeSynchronousDeviceServiceDelegate;

        /// <summary>
        /// ID of the service to launch on the drive systems 
        /// (typically : "UploadSystemSystem" or "DownloadSystem")
        /// </summary>
        private readonly string driveDeviceServiceId;

        /// <summary>
        /// Device
        /// </summary>
        protected IDeviceBrick driveDevice;

        /// <summary>
        /// Hold system device that processed by the service.
        /// </summary>
        protected SystemDeviceBrick systemDevice;

        /// <summary>
        /// Device
        /// </summary>
        private readonly IDeviceBrick currentDevice;

        /// <summary>
        /// Flag indicating whether the transfer succeeded
        /// </summary>
        private bool tranferSuceeded = false;

        /// <summary>
        /// the protocol manager
        /// </summary>
        private readonly IProtocolsManagerPort protocolsManager;

        /// <summary>
        /// System device owning the service
        /// </summary>
        private readonly SystemDeviceBrick systemDeviceBrick;


        /// <summary>
        /// Compared with DOWNLOAD_SYSTEM_SERVICE_ID in BeforeRun and AfterRun to choose the
        /// download branch; every other id takes the other branch.
        /// </summary>
        private string msserviceId = "";
        private readonly string _ReadServiceId = "READ_PARAMETER";
        private readonly string _ParameterAddress = "600";

        /// <summary>
        /// systemDevice, currentDevice and systemDeviceBrick all refer to the same owner; the
        /// protocol manager and the function manager at TESYSU_FM_USRFUNCTIONS_PATH are resolved
        /// once here.
        /// </summary>
        protected TransfertProduct(string serviceId, SystemDeviceBrick serviceOwner, string driveServiceId) 
            : base(serviceId, serviceOwner)
        {

            this.systemDevice       = serviceOwner;
            this.driveDeviceServiceId = driveServiceId;
            this.currentDevice      = serviceOwner;

            this.msserviceId = serviceId;
            systemDeviceBrick = serviceOwner;
            this.protocolsManager = this.systemDeviceBrick.ProtocolManager;
            this.functionManager = this.systemDeviceBrick.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(TESYSU_FM_USRFUNCTIONS_PATH);
        }       

        /// <summary>
        /// Method called before a thread is launched
        /// </summary>
        /// <param name="arguments">Method parameter</param>
        /// <returns>True if all is ok. False if errors occurs.</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // Reset on every run so that a refused download leaves OnRun and AfterRun doing
            // nothing, and AfterRun reports it as failed.
            this.mbLaunchTransfer = false;
            this.tranferSuceeded = false;
            Logger.Instance.LogMessage(this, "Start : " + msserviceId.ToString(), DateTime.Now);

            if (this.msserviceId == DOWNLOAD_SYSTEM_SERVICE_ID)
            {
                IReadWriteUtils rel = ReadWriteUtilsInstantiator.CreateRelInstance(this.systemDevice);
                if (rel != null)
                {
                    // For a download, the transfer flag is exactly what CanLaunchDownload answers,
                    // while BeforeRun itself still returns true.
                    this.mbLaunchTransfer = rel.CanLaunchDownload(this.systemDevice);
                }
                else
                {
                    // Without a read/write utility the run still starts, but mbLaunchTransfer
                    // stays false, so OnRun transfers nothing and AfterRun returns false.
                    return true;
                }
            }
            else
            {
                //Reads the device password from the end device and 
                //puts it in parameters (needed in case of communcation modules 
                //that don't support absolute path registers config).
                ReadDevicePassword();

                //Update the dummy parameters values required by the control unit
                UpdateDummyParameters();

                // This branch always launches, even if the password or range updates failed
                // silently.
                this.mbLaunchTransfer = true;
            }
			return true;     
        }

        private void UpdateDummyParameters()
        {
            try
            {
                string controllerRef = this.systemDevice.ParametersManager.GetAttribute(PATH_TMP_CONTROLUNIT_IDENTIFICATION).AsString();
                string currentRangeString = GetCurrentRangeValue(controllerRef);
                // Example: a reference containing "05BL" gives "1.25A - 5.0A". IndexOf finds '-'
                // at 6 and the substring is "- 5.0A". m1 then matches "1.25" on the full label and
                // m2 matches "5.0" on the substring.
                int index = currentRangeString.IndexOf("-");
                // For "NA", IndexOf returns -1 and Substring throws; the empty catch then leaves
                // all three parameters unchanged, as it does for a missing path or controller
                // sub-device.
                string substring = currentRangeString.Substring(index);
                Regex r1 = new Regex("[0-9]+\\.?[0-9]*");
                Match m1 = r1.Match(currentRangeString);
                Regex r2 = new Regex("[0-9]+\\.?[0-9]*");
                Match m2 = r2.Match(substring);

                this.systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(PARAM_00096_DummyFLCMin).GetAttribute(VAR_VALUE).ChangeFrom(this, m1.ToString());
                this.systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(PARAM_00096_DummyFLCMax).GetAttribute(VAR_VALUE).ChangeFrom(this, m2.ToString());
                // 00611_DummyFLCMin receives the same minimum as 00096_DummyFLCMin.
                this.systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(PARAM_00611_DummyFLCMin).GetAttribute(VAR_VALUE).ChangeFrom(this, m1.ToString());
            }
            catch { }
        }

        /// <summary>
        /// Returns the label of the first code found in the reference, tested in this order; a
        /// reference matching none gives "NA", and a null reference throws from Contains.
        /// </summary>
        public string GetCurrentRangeValue(string controllerRef)
        {
            if (controllerRef.Contains(@"X6BL"))
            {
                return LABEL_CURRENT_RANGE_VALUE_015_060;
            }
            else if (controllerRef.Contains(@"1XBL"))
            {
                return LABEL_CURRENT_RANGE_VALUE_035_140;
            }
            else if (controllerRef.Contains(@"05BL"))
            {
                return LABEL_CURRENT_RANGE_VALUE_125_500;
            }
            else if (controllerRef.Contains(@"12BL"))
            {
                return LABEL_CURRENT_RANGE_VALUE_300_1200;
            }
            else if (controllerRef.Contains(@"18BL"))
            {
                return LABEL_CURRENT_RANGE_VALUE_450_1800;
            }
            else if (controllerRef.Contains(@"32BL"))
            {
                return LABEL_CURRENT_RANGE_VALUE_800_3200;
            }
            return NA_TEXT;
        }

        private void ReadDevicePassword()
        {
            IReadWriteUtils rel = null;
            // The connection state is captured before connecting so that finally disconnects only
            // when no connection existed beforehand, leaving an existing connection open.
            bool alreadyConnected = false;
            try
            {
                rel = ReadWriteUtilsInstantiator.CreateRelInstance(this.systemDevice);
                alreadyConnected = rel.GetConnectionStatus(this.systemDevice);

                if (!alreadyConnected)
                {
                    rel.ConnectToDevice();
                }
                ushort password = 0;
                rel.ReadPasswordRegister(ref password);
                // Writes the password to parameter 00600 of the controller, then sets
                // IsFirstTimePassword to true; any exception skips these writes and is not
                // reported.
                this.systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(PARAMID_00600).GetAttribute(VAR_VALUE).ChangeFrom(this, password);
                this.systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY].ParametersManager.GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(ISFIRSTTIMEPASSWORD).GetAttribute(VAR_VALUE).ChangeFrom(this, true);
            }
            catch
            {
            }
            finally
            {
                if (!alreadyConnected && rel != null)
                {
                    rel.DisconnectFromDevice();
                }
            }
        }


        /// <summary>
        /// Method called after a thread stops
        /// </summary>
        /// <param name="interupted">Flag indicating if the thread has been interrupted</param>
        /// <param name="arguments">Method parameters</param>
        /// <returns>true when all is done</returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // EndLaunchDownload runs only when BeforeRun allowed the download, pairing it with the
            // earlier CanLaunchDownload.
            if (this.msserviceId == DOWNLOAD_SYSTEM_SERVICE_ID && mbLaunchTransfer )
            {
                IReadWriteUtils rel = ReadWriteUtilsInstantiator.CreateRelInstance(this.systemDevice);
                rel.EndLaunchDownload();
            }

            // Menus are refreshed after every run, including interrupted and refused ones.
            this.HideShowMenus();

            Logger.Instance.LogMessage(this, "End : " + msserviceId.ToString() , DateTime.Now);
            // False unless LaunchTransfer ran and every sub-device offering the service reported
            // true.
            return new Object[] { tranferSuceeded };
        }


        private void HideShowMenus()
        {
            try
            {
                // The attribute value must box a ushort for this unboxing cast; otherwise, or when
                // the path is missing, the exception is swallowed and menu states stay as they
                // were.
                ushort motorState = (ushort)this.systemDevice.ParametersManager.GetAttribute(ATTRIBUTE_455_PATH).AsObject();
                string[] mainMenus = { "ClearAll", "ClearStatistics", "ClearThermalCapacityLevel" };

                if (RegisterUtilities.GetBitState(motorState, MOTORRUNNING))
                    this.systemDevice.FunctionManager.DisableFunctions(mainMenus);
                else
                    this.systemDevice.FunctionManager.EnableFunctions(mainMenus);
            }
            catch
            {    
            }
        }
        
        /// <summary>
        /// Start method
        /// </summary>
        /// <param name="arguments">Method parameters</param>
        protected override void OnRun(params object[] arguments)
        {
            // The && short-circuits, so a refused transfer calls neither LaunchTransfer nor the
            // dialog; the dialog appears only when a launched transfer fails.
            if(this.mbLaunchTransfer && this.LaunchTransfer() == false)
            {
                // Dialog title and text are looked up in the resources for the current UI culture.
                MsgConf mc = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Resources.ResourceManager.GetString("MENUID_CONNECT", Thread.CurrentThread.CurrentUICulture));
                List<string> strLst = new List<string>();
                strLst.Add(Resources.ResourceManager.GetString("REPORT_OPNOK", Thread.CurrentThread.CurrentUICulture));
                this.systemDevice.FunctionManager.DisplayMessageDialogBox(mc, strLst);
            }
        }
        private bool LaunchTransfer()
        { 
            this.tranferSuceeded = false;

            // Sub-devices without the drive service are skipped, and the first one returning false
            // ends the loop, so later devices are not transferred; if none offers the service the
            // result is false.
            foreach (IDeviceBrick device in this.systemDevice.SubDevices.Values)
            {
                if (device.SynchronousServiceExists(this.driveDeviceServiceId))
                {
                    // Arguments are passed as null, and element 0 of the result must be a bool.
                    object[] tabres = (object[])device.ExecuteSynchronousDeviceService(this.driveDeviceServiceId, null);
                    tranferSuceeded = (bool)tabres[0];
                    if (!tranferSuceeded)
                        return tranferSuceeded;
                }
            }
            return tranferSuceeded;
        }

        /// <summary>
        /// Reads a register through the given connection
        /// </summary>
        /// <param name="connectionId">Connection identifier</param>
        public void TestModbus(string connectionId)
        {

            // Runs READ_PARAMETER on the given connection with fixed arguments; the response is
            // discarded.
            this.protocolsManager.ExecuteCommunicationService(this._ReadServiceId, connectionId, 682, 1, 30000);
        }

        /// <summary>
        /// Connects with the active protocol, reads a register and disconnects
        /// </summary>
        private void ReadModbusReg()
        {
            // Does nothing unless the active protocol equals this fixed identifier.
            if (this.protocolsManager.GetActiveProtocol() != "59629a40-285f-11db-a98b-0800200c9a66")
            { 
                return;
            }
            object[] connParam = this.protocolsManager.GetUserConnectionInfoAsObjects();
            // The first element of the user connection info is cast to byte for Connect; element 0
            // of the response is the connection string used for the read and the disconnect.
            object[] response = this.protocolsManager.Connect((byte)connParam[0], 30000);
            string conStr = (string)response[0];
            this.TestModbus(conStr);
            this.protocolsManager.Disconnect(conStr, 30000);
        }


        /// <summary>
        /// Defaults to true when the device lacks the unlock service. Because of the break,
        /// recursion follows only the first sub-device, and its result replaces this device's own.
        /// The returned value therefore comes from the deepest device on that first-child chain.
        /// </summary>
        private object[] ProtectionUnlock(IDeviceBrick device)
        {
            object[] result = new object[] { true };
            // Executes the device service only for the device which support it
            if (device.SynchronousServiceExists("TeSysUProtectionUnlock"))
            {
                result = (object[])device.ExecuteSynchronousDeviceService("TeSysUProtectionUnlock", null);
            }
            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
            {
                result = ProtectionUnlock(subDevice);
                break;
            }
            return result;
        }

        private void ProtectionRelock(IDeviceBrick device)
        {
            // Executes the device service on all devices and sub-devices recursively
            if (device.SynchronousServiceExists("TeSysUProtectionRelock"))
                device.ExecuteSynchronousDeviceService("TeSysUProtectionRelock", null);
            // Unlike ProtectionUnlock, relock walks every sub-device at every level and ignores
            // the results.
            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
                ProtectionRelock(subDevice);
        }

        /// <summary>
        /// Converts the 2 bytes array passwords values into an integer value.
        /// </summary>
        /// <param name="inTwoBytePassword">The 2 bytes array.</param>
        /// <returns>The integer value of the password.</returns>
        public int ConvertToInt(byte[] inTwoBytePassword)
        {
            // The first byte is the high byte: {0x12, 0x34} gives 0x1200 + 0x34 = 4660. The array
            // needs at least two elements.
            int highByte = inTwoBytePassword[0];
            int lowByte = inTwoBytePassword[1];
            highByte = highByte << 8;
            return highByte + lowByte;
        }

        /// <summary>
        /// Its signature matches ExecuteSynchronousDeviceService and types the
        /// executeSynchronousDeviceServiceDelegate field.
        /// </summary>
        private delegate object[] ExecuteSynchronousDeviceServiceDelegate(string serviceId, params object[] arguments);
    }
}
