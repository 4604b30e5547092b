/*
 * Confirmation dialog shown before storing a configuration to a device whose firmware needs
 * converting. SetUserData takes the system device and the device's controller and expansion
 * firmware versions, then reads the versions held in the temporary topology configuration. Convert
 * marks the conversion manager for recovery and opens the edit topology dialog with the device
 * versions. The dialog then closes with a single boolean in Result[0] that follows that dialog's
 * answer. Cancel closes the dialog directly.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using GUILibraryInterfaces.DialogBox;
using ParametersManager.Valorizations;
using TeSysTUtilities.Properties;
using TeSysTResources.Properties;
using ICFW = TeSysTUtilities.FirmwareConfigurationCompatibility;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.FM.Architecture;
using RENLAVO.SysDev.Architecture;


namespace TeSysTUtilities.FirmwareConfigurationCompatibility
{
    public partial class StoreToDeviceDialog : PSDialogBoxGeneric
    {
        #region Data Members

        /// <summary>
        /// Set by SetUserData; every later step reaches parameters and the kernel through it, so
        /// SetUserData must run before Convert is clicked.
        /// </summary>
        private IDeviceBrick systemDevice;

        private ArrayList physicalTopologyInfo = new ArrayList();

        /// <summary>
        /// Identification Version of Controller firmware
        /// </summary>
        private static string controllerVersion;
        /// <summary>
        /// Identification Version of Expansion firmware
        /// </summary>
        private static string expansionVersion;
        #endregion Data Members

        #region Constructors

        public StoreToDeviceDialog() 
        {
            InitializeComponent();
        }

        #endregion Constructors
        #region Constants to update the header text for the dialog box.
        private const string TESYST_FM_USRFUNCTIONS_PATH = "TeSysT#FunctionModule#FunctionModule.DD.UserFunctions";
        private const string EDIT_TOPOLOGY_SERVICEID = "EditTopologyServiceId";
        private const string EDIT_TOPOLOGY_DIALOGID = "EditTopologyDialog";
        private const string DIALOG_HEADER = "MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#DialogBoxFunction_EditTopologyServiceId|ATB#labelId";
        private const string FIRMWARE_STOREDEVICE_DIALOG_HEADER = "MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#DialogBoxFunction_FirmwareStoreToDeviceServiceId|ATB#labelId";
        private const string FIRMWARE_CONFIGURATION_CONVERSION_DIALOG_HEADER = "MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#DialogBoxFunction_FirmwareConfigurationConversionDialogBoxService|ATB#labelId";
        private const string EDIT_TOPOLOGY_DIALOG_HEADER = "MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#EditTopologyDialog|ATB#labelId";
        /// <summary>
        /// Each path prefix is concatenated with the matching attribute id below to form the full
        /// attribute path read in UpdateTopologyVersionInfo.
        /// </summary>
        private const string PATH_Temp_CONTROLLER_IDENTIFICATION = "MDL#Topology|CFG#CONTROLLER_Temp|PRM#CONTROLLER_Identification|";
        private const string ATTRIBUTE_CONTROLLER_VERSION = "ATB#CONTROLLER_FirmwareVersion";
        //Path of the Temporary Expansion Identification Parameter
        private const string PATH_Temp_EXPANSION_IDENTIFICATION = "MDL#Topology|CFG#EXPANSION_Temp|PRM#EXPANSION_Identification|";
        private const string ATTRIBUTE_EXPANSION_VERSION = "ATB#EXPANSION_FirmwareVersion";
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        #endregion
        #region Data Members        
        /// <summary>
        /// FunctionsManagerBrick to update the dialog box header text dynamically.
        /// </summary>
        private FunctionsManagerBrick functionManager;
        /// <summary>
        /// Firmware versions reported by the device, passed unchanged as the second and third
        /// arguments to the edit topology dialog.
        /// </summary>
        private string deviceControllerVersion;
        private string deviceExpansionVersion;

        #endregion Data Members
        #region PSDialog

        /// <summary>
        /// Init properties of the dialog box.
        /// </summary>
        public override void SetUserData(params object[] userData)
        {
            // The userData order is fixed: system device, then controller version, then expansion
            // version; a shorter array or other types throw here.
            systemDevice = (IDeviceBrick)userData[0];
            deviceControllerVersion = (string)userData[1];
            deviceExpansionVersion = (string)userData[2];
            UpdateTopologyVersionInfo();
        }

        /// <summary>
        /// Identification of the topology version information.
        /// </summary>
        private void UpdateTopologyVersionInfo()
        {
            // These static fields are shared by every instance, so each call overwrites the
            // versions read by any earlier dialog.
            controllerVersion = this.systemDevice.ParametersManager.GetAttribute(PATH_Temp_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_VERSION).AsString();
            expansionVersion = this.systemDevice.ParametersManager.GetAttribute(PATH_Temp_EXPANSION_IDENTIFICATION + ATTRIBUTE_EXPANSION_VERSION).AsString();
        }

        private void btnConvert_Click(object sender, EventArgs e)
        {
            // Set before the edit topology dialog opens so the conversion manager sees recovery as
            // requested; its comparison pass resets the flag to false.
            FirmwareConfigurationConversionManager.IsFirmwareConfigurationRecoveryRequired = true;
            ShowEditTopologyDialogBoxForFirmwareCompatability();
        }

        /// <summary>
        /// This dialog box can be viewed when there is any difference in the already loaded firmware version and target firmware version.
        /// </summary>
        private void ShowEditTopologyDialogBoxForFirmwareCompatability()
        {
            // Any exception, including a missing or too short result array, is swallowed and
            // leaves this dialog open with Result unchanged.
            try
            {
                functionManager = systemDevice.Kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(TESYST_FM_USRFUNCTIONS_PATH);
                if (functionManager != null)
                {
                    // The conversion dialog header is relabelled with the localized CETC_FWCONVERT
                    // text before the nested dialog opens.
                    UpdateFirmwareConfigurationConversionDialogBoxHeaderTextFromResource();
                    // The leading true and the two device versions form the edit topology dialog's
                    // user data; the returned array's first element is itself an object array
                    // whose first element holds the DialogBoxResult.
                    object[] editTopologyDialogResult = (object[])functionManager.DisplayComplexDialogBox(EDIT_TOPOLOGY_DIALOGID, new object[] { true, deviceControllerVersion, deviceExpansionVersion })[0];
                    if (null == editTopologyDialogResult)
                    {
                        this.Result[0] = new object[] { false };
                        this.CloseDialogBox();
                    }
                    if (null != editTopologyDialogResult)
                    {
                        DialogBoxResult answer = (DialogBoxResult)editTopologyDialogResult[0];
                        // Answers are matched by enum name: CancelOrNo stores false and YesOrOK
                        // stores true in Result[0]; any other answer leaves this dialog open.
                        if (answer.ToString() == "CancelOrNo")
                        {
                            this.Result[0] = new object[] { false };
                            this.CloseDialogBox();
                        }

                        if (answer.ToString() == "YesOrOK")
                        {
                            
                            this.Result[0] = new object[] { true };
                            this.CloseDialogBox();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void UpdateFirmwareConfigurationConversionDialogBoxHeaderTextFromResource()
        {
            if (systemDevice != null)
            {
                // Relies on functionManager from the lookup in
                // ShowEditTopologyDialogBoxForFirmwareCompatability, so call it only after that
                // lookup returns non-null.
                IAttribute attribute = this.functionManager.parametersManager.GetAttribute(FIRMWARE_CONFIGURATION_CONVERSION_DIALOG_HEADER);
                if (null != attribute)
                {
                    attribute.ChangeFrom(this, TeSysTResources.Properties.Resources.ResourceManager.GetString("CETC_FWCONVERT", System.Threading.Thread.CurrentThread.CurrentUICulture));
                }
            }
        }

        protected override void CloseDialogBox()
        {
            base.CloseDialogBox();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Closes without writing Result, unlike the paths that follow the nested dialog.
            this.CloseDialogBox();
        }

        #endregion PSDialog

    }
}
