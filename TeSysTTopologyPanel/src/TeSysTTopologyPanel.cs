using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RENLAVO.SysDev.Architecture;
using RENLAVO.ProtMgr.Architecture;
using GUIDeviceLibrary.TopologyPanel;
using GUILibrary.Controls.WindowsForms;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using System.Threading;
using System.Globalization;
using System.IO;
using GUILibraryInterfaces.BaseClassContainer;
using TeSysTUtilities.FirmwareConfigurationCompatibility;
using TeSysTUtilities;
using RENLAVO.FM.Architecture;
using System.Reflection;

namespace TeSysTTopologyPanel
{

    /// <summary>
    /// This layer is the Topology Panel. It allows to configurate the devices in the bus.
    /// </summary>
    public class TeSysTTopologyPanel : TopologyPanel
    {
        #region Attributes

        private IDeviceBrick systemDevice;
        private string curControllerFileName = "";
        private string curExpansionFileName = "";

        /// <summary>
        /// string used for initiaize combo box values for EXPANSION modules version
        /// </summary>
        private const string EMPTY = "empty";

        /// <summary>
        /// Standard status when everything is OK in TestService
        /// </summary>
        private const string STATUS_OK = "OK";

        /// <summary>
        /// Path of attribute pointing to Temp controller
        /// </summary>
        private const string PATH_Temp_CONTROLLER_IDENTIFICATION = "MDL#Topology|CFG#CONTROLLER_Temp|PRM#CONTROLLER_Identification|";

        /// <summary>
        /// Attribute pointing to Temp Controller device version
        /// </summary>
        private const string ATTRIBUTE_CONTROLLER_VERSION = "ATB#CONTROLLER_FirmwareVersion";

        /// <summary>
        /// Path of attribute pointing to Temp Expansion
        /// </summary>
        private const string PATH_Temp_EXPANSION_IDENTIFICATION = "MDL#Topology|CFG#EXPANSION_Temp|PRM#EXPANSION_Identification|";

        /// <summary>
        /// Attribute pointing to Temp Expansion device version
        /// </summary>
        private const string ATTRIBUTE_EXPANSION_VERSION = "ATB#EXPANSION_FirmwareVersion";

        private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        // Path of attribute pointing to controller, item with empty for topology page
        private const string INVARIANT_EMPTY_ITEM = "empty";

        #endregion

        #region Constants

        private const string TOPOLOGY_PROVIDER_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|";

        // Here after are attribute paths used by TopologyPage

        // Path of attribute pointing to tmp controller, identification parameter where the version is saved
        private const string PATH_TMP_CONTROLLER_IDENTIFICATION = TOPOLOGY_PROVIDER_PATH + PATH_Temp_CONTROLLER_IDENTIFICATION;
        // Path of attribute pointing to tmp expansion, identification parameter where the version is saved
        private const string PATH_TMP_EXPANSION_IDENTIFICATION = TOPOLOGY_PROVIDER_PATH + PATH_Temp_EXPANSION_IDENTIFICATION;

        // Path of attribute pointing to controller combo box, item with commercial reference id in identification parameter
        private const string CONTROLLER_REFERENCE_ITEMS_PATH = TOPOLOGY_PROVIDER_PATH + PATH_Temp_CONTROLLER_IDENTIFICATION + "ATB#CONTROLLER_CommercialReference|PPT#SupportedValues";
        // Path of attribute pointing to controller combo box, selected item with commercial reference id in identification parameter
        private const string CONTROLLER_REFERENCE_SELECTED_ITEM_PATH = TOPOLOGY_PROVIDER_PATH + PATH_Temp_CONTROLLER_IDENTIFICATION + "ATB#CONTROLLER_CommercialReference";
        // Path of attribute pointing to controller combo box, item with firmware version in identification parameter
        private const string CONTROLLER_FIRMWARE_VERSION_ITEMS_PATH = TOPOLOGY_PROVIDER_PATH + PATH_Temp_CONTROLLER_IDENTIFICATION + "ATB#CONTROLLER_FirmwareVersion|PPT#SupportedValues";
        // Path of attribute pointing to controller combo box, selected item with firmware version in identification parameter
        private const string CONTROLLER_FIRMWARE_VERSION_SELECTED_ITEM_PATH = TOPOLOGY_PROVIDER_PATH + PATH_Temp_CONTROLLER_IDENTIFICATION + ATTRIBUTE_CONTROLLER_VERSION;

        // Path of attribute pointing to expansion combo box, item with commercial reference id in model
        private const string EXPANSION_REFERENCE_ITEMS_PATH = TOPOLOGY_PROVIDER_PATH + PATH_Temp_EXPANSION_IDENTIFICATION + "ATB#EXPANSION_CommercialReference|PPT#SupportedValues";
        // Path of attribute pointing to expansion combo box, selected item (in the list defined by "EXPANSION_ITEMS_PATH") with commercial reference id in model
        private const string EXPANSION_REFERENCE_SELECTED_ITEM_PATH = TOPOLOGY_PROVIDER_PATH + PATH_Temp_EXPANSION_IDENTIFICATION + "ATB#EXPANSION_CommercialReference";
        // Path of attribute pointing to expansion combo box, item with firmware version in model
        private const string EXPANSION_FIRMWARE_VERSION_ITEMS_PATH = TOPOLOGY_PROVIDER_PATH + PATH_Temp_EXPANSION_IDENTIFICATION + "ATB#EXPANSION_FirmwareVersion|PPT#SupportedValues";
        // Path of attribute pointing to expansion combo box, selected item (in the list defined by "EXPANSION_ITEMS_PATH") with firmware version in identification parameter
        private const string EXPANSION_FIRMWARE_VERSION_SELECTED_ITEM_PATH = TOPOLOGY_PROVIDER_PATH + PATH_Temp_EXPANSION_IDENTIFICATION + ATTRIBUTE_EXPANSION_VERSION;

        //Path of string that is given to control to identify combo box items
        private const string IDENTIFIER_COMBO_ITEMS = "Items";
        //Path of string that is given to control to identify combo box selected item
        private const string IDENTIFIER_COMBO_SELECTED_ITEM = "SelectedItem";
        //Path of string that is given to control to identify text box text
        private const string IDENTIFIER_TEXTBOX_TEXT = "Text";

        private const string LTMRFIRSTVERSION = "v1.7";
        private const string LTMRSECONDVERSION = "v1.8";
        private const string EXPANSIONFIRSTVERSION = "v1.3";
        private const string EXPANSIONVERSION1 = "v1.4";
        private const string EXPANSIONVERSION2 = "v1.5";
        private const string EXPANSIONVERSION3 = "v1.7";
        private const string EXPANSIONVERSION4 = "v1.8";
        private const string EXPANSIONVERSION5 = "v1.9";

        //Path of string that is given to the parameters manager brick
        private const string BRICK_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        private const string CONNECTION_STATUS_PATH = BRICK_PATH + "|MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        //Path of the protocols manager brick in the TeSysT architecture (TeSysT.kernel.config: MainModule)
        private const string PROTOCOLSMANAGERBRICK_PATH = "TeSysT#MainModule#ProtocolsManager";
        //Path of attribute for requested Identification Panel Image
        private const string IDENTIFICATIONPANELIMAGE_PATH_ATTRIBUT_PATH = "MDL#LocalizableDatas|CFG#DeviceView.IdentificationPanel|ATB#identificationPanel.deviceLogo.bitmapPath";
        //Path of attribute for wheather LTM is PS3 Fdt Application or not
        private const string ISPS3FDT_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt";
        //Path of string that is given to the system device brick
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        //The functions manager brick
        private FunctionsManagerBrick functionManager = null;
        //Firmware configuration conversion Dialog Box Header
        private const string FIRMWARE_CONFIGURATION_CONVERSION_DIALOG_HEADER = "MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#DialogBoxFunction_FirmwareConfigurationConversionDialogBoxService|ATB#labelId";
        //Path of function manager in TeSysT Brick
        private const string TESYST_FM_USRFUNCTIONS_PATH = "TeSysT#FunctionModule#FunctionModule.DD.UserFunctions";
        //Identifier of the CANopen protocol
        private static string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
        #endregion

        #region Constructors
        
        /// <summary>
        /// Constructor of the topology panel
        /// </summary>
        public TeSysTTopologyPanel()
        {
            InitializeComponent();
            this.psButtonCancel.Visible = true;
            this.psButtonOK.Visible = true;         
        }

        #endregion 

        bool bIsLinking = false;
        private bool isModifyTopology = false;
        private bool isModifyButtonClicked = false;
        private bool isCancelClicked = false;
        private bool isOKClicked = false;
        private string deviceControllerVer;
        private string expansionVer;
        private string cmbSelectedControlVersion = null;
        private string cmbSelectedFirmwareVersion = null;

        /// <summary>
        /// An empty userData array means the user chose modify-firmware, so configuration recovery
        /// is turned on. A leading true means a topology change driven by the device; it needs two
        /// more strings, the controller version and the expansion version.
        /// </summary>
        public override void SetUserData(params object[] userData)
        {
            // Opened as a view (CreateTopologyDialog), the HMI manager hands no user data at all (null): no modify.
            if (userData == null)
            {
                return;
            }
            if (userData.Length >= 1)
            {
                if ((userData[0] is bool) && ((bool)userData[0]))
                {
                    isModifyTopology = (bool)userData[0];
                    // These casts assume at least three entries. With fewer, an
                    // IndexOutOfRangeException is thrown.
                    deviceControllerVer = (string)userData[1];
                    expansionVer = (string)userData[2];
                    this.UpdateTopologySettingsForVersionCompatability();
                }
            }
            else
            {
                FirmwareConfigurationConversionManager.IsFirmwareConfigurationRecoveryRequired = true;
                isModifyButtonClicked = true;
            }
        }
        private void UpdateTopologySettingsForVersionCompatability()
        {
            psLabelInfo.Visible = false;
            cmbControllerReference.Enabled = false;
            cmbExpansionReference.Enabled = false;
            psButtonOK.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("BUTTON_CONVERT", System.Threading.Thread.CurrentThread.CurrentUICulture);
        }

        /* overloaded Layout methods  */
        public override void BuildLayout(string context)
        {
            // Panel controls have to be touched on the UI thread. A call from another thread is
            // marshalled there, and the current call returns without doing anything.
            if (this.InvokeRequired)
            {
                // Casting to PanelContainer still dispatches to this override, so the call
                // re-enters this method on the UI thread.
                this.Invoke(new MethodInvoker(() => this.BuildLayout(context)));
                return;
            }

            base.BuildLayout(context);

            //Link to model
            LinkTeSysTTopologyInterface(true);

            //Finding if it is PS3 Fdt Application
            bool isPS3FdtApplication = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(BRICK_PATH).parameterManagerPort.GetAttribute(ISPS3FDT_ATTRIBUTE_PATH).AsBoolean();

            //Setting SelectedItem for isModifyTopology true.
            if ((this.isModifyTopology) && (!isPS3FdtApplication))
            {
                // FindStringExact returns -1 when the version is not in the list, and setting -1
                // clears the selection.
                this.cmbControllerVersion.SelectedIndex = this.cmbControllerVersion.FindStringExact(deviceControllerVer);
                this.cmbExpansionVersion.SelectedIndex = this.cmbExpansionVersion.FindStringExact(expansionVer);
            }


            // This repeats the OK-button rule from OnTopologySettingsModified so the state is
            // correct right after the layout is rebuilt.
            if ((this.isModifyButtonClicked) && (!isPS3FdtApplication))
            {
                if (
                (this.cmbSelectedControlVersion != null) && (this.cmbSelectedFirmwareVersion != null) &&
                (this.cmbControllerVersion.SelectedItem.ToString() != null) &&
                (this.cmbExpansionVersion.SelectedItem.ToString() != null))
                {
                    if ((this.cmbSelectedControlVersion == this.cmbControllerVersion.SelectedItem.ToString()) &&
                        (this.cmbSelectedFirmwareVersion == this.cmbExpansionVersion.SelectedItem.ToString()))
                    {
                        this.psButtonOK.Enabled = false;
                    }
                    else
                    {
                        this.psButtonOK.Enabled = true;
                    }
                }
            }
        }
        public override void DestroyLayout()
        {
            base.DestroyLayout();
            // The base layout is torn down before the links are removed, so UnRegisterLink is
            // guarded by a null check on Linker.
            LinkTeSysTTopologyInterface(false);
        }

        public override void Unload()
        {
            base.Unload();
            // The conversion dialog opens only when recovery is on and the target configuration
            // really differs. A message is shown only when the user pressed OK, not Cancel.
            if (FirmwareConfigurationConversionManager.IsFirmwareConfigurationRecoveryRequired)
            {
                if (FirmwareConfigurationConversionManager.IsAnyDifferentPresentBetweenSourceAndTargetedConfiguration(kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH)))
                {
                    FirmwareConfigurationConversionManager.ShowFirmwareConfigurationConversionDialogBox(kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH), this.cmbControllerVersion.SelectedItem.ToString(), this.cmbExpansionVersion.SelectedItem.ToString());
                }
                else
                {
                    if ((psButtonOK.Enabled == true) &&
                        (isCancelClicked == false) &&
                        (isOKClicked == true))
                    {
                        System.Windows.Forms.MessageBox.Show("No differences Found");
                    }
                    // These flags are reset only on the no-difference path, so after a conversion
                    // dialog they keep their values.
                    isCancelClicked = false;
                    isOKClicked = false;
                }
            }
        }
        
        protected override void ClickingButtonCancel()
        {            
            base.ClickingButtonCancel();

            if (FirmwareConfigurationConversionManager.IsFirmwareConfigurationRecoveryRequired)
            {                
                isCancelClicked = true;
            }
        }

        protected override void ClickingButtonOK()
        {
            ParametersManagerBrick tempParametersManagerObj = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(BRICK_PATH);
            // The PS3 FDT application does not change the identification image.
            if (tempParametersManagerObj.parameterManagerPort.GetAttribute(ISPS3FDT_ATTRIBUTE_PATH).AsBoolean() != true)
            {
                //Get attribute value of "identificationPanel.deviceLogo.bitmapPath"                
                IAttribute fileNameAttribute = tempParametersManagerObj.parameterManagerPort.GetAttribute(IDENTIFICATIONPANELIMAGE_PATH_ATTRIBUT_PATH);

                //Create the File Name based on the selected Controller and Expansion modules                
                string fileName = Path.GetDirectoryName(fileNameAttribute.AsString()) + @"\" + curControllerFileName + curExpansionFileName;

                //Change the Identification Image only if the file exists in the bin directory                
                if (File.Exists(kernel.GetFullAbsoluteBinPath("") + @"\" + fileName))
                {
                    fileNameAttribute.ChangeFrom(this, fileName);
                }
            }
            if (FirmwareConfigurationConversionManager.IsFirmwareConfigurationRecoveryRequired)
            {
                isOKClicked = true;
            }
            base.Result[0] = new object[1] { true };
        }

        private void LinkTeSysTTopologyInterface(bool linkState)
        {
            // bIsLinking is raised for the whole link or unlink sequence, so the selection events
            // raised while it runs only forward their values to the model.
            bIsLinking = true;

            //CONTROLLER (LTM_R) reference combo box property linker
            this.LinksComboBox(linkState, cmbControllerReference, CONTROLLER_REFERENCE_ITEMS_PATH, CONTROLLER_REFERENCE_SELECTED_ITEM_PATH);
            //CONTROLLER (LTM_R) firmware combo box property linker
            this.RemoveDuplicateItems(cmbControllerReference);
            this.LinksComboBox(linkState, cmbControllerVersion, CONTROLLER_FIRMWARE_VERSION_ITEMS_PATH, CONTROLLER_FIRMWARE_VERSION_SELECTED_ITEM_PATH);
            this.RemoveDuplicateItems(cmbControllerVersion);
            //EXPANSION (CD module) reference combo box property linker
            this.LinksComboBox(linkState, cmbExpansionReference, EXPANSION_REFERENCE_ITEMS_PATH, EXPANSION_REFERENCE_SELECTED_ITEM_PATH);
            this.RemoveDuplicateItems(cmbExpansionReference);
            //EXPANSION (CD module) property fimware combo box property linker
            this.LinksComboBox(linkState, cmbExpansionVersion, EXPANSION_FIRMWARE_VERSION_ITEMS_PATH, EXPANSION_FIRMWARE_VERSION_SELECTED_ITEM_PATH);
            this.RemoveDuplicateItems(cmbExpansionVersion);

            bIsLinking = false;
            if (linkState)
            {
                // Following lines update Controller Firmware and Expansion modules version according to combo selected values.
                // It's necessary to update the real states (on model) since it's possible that the user open the topology page and then
                // closes it without modify combo selections (if not selections are lost because not transmitted to model) 

                // Register the Property to the Path                    
                this.Linker.RegisterLink("ConnectionStatus", CONNECTION_STATUS_PATH);

                // If the used does not change anything in Topology page just switches between tabs, then LTM_R version and Fw version should not change.
                if (EditionMode == GUIDeviceLibrary.TopologyPanel.TopologyControl.TopologyEditionMode.Creation)
                {
                    // Make sure that the first index is selected for controller and expansion modules, that is Non if Hard Factory and Managed if Soft Factory as per the list addresses
                    cmbControllerReference.SelectedIndex = 0;
                    cmbControllerVersion.SelectedIndex = 0;
                    cmbExpansionReference.SelectedIndex = 1;
                    cmbExpansionVersion.SelectedIndex = 0;
                }
                else if (EditionMode == GUIDeviceLibrary.TopologyPanel.TopologyControl.TopologyEditionMode.Modification)
                {                    
                    if (cmbControllerVersion.SelectedItem != null)
                    {
                        // Any controller version except LTMRFIRSTVERSION cannot use
                        // EXPANSIONFIRSTVERSION. LTMRFIRSTVERSION can use only that expansion
                        // version.
                        if (cmbControllerVersion.SelectedItem.ToString() != LTMRFIRSTVERSION)
                        {
                            if (cmbExpansionVersion.Items.Contains(EXPANSIONFIRSTVERSION))
                            {
                                cmbExpansionVersion.Items.Remove(EXPANSIONFIRSTVERSION);
                            }
                        }

                        if (cmbControllerVersion.SelectedItem.ToString() == LTMRFIRSTVERSION)
                        {
                            cmbExpansionVersion.Items.Clear();
                            cmbExpansionVersion.Items.Add(EXPANSIONFIRSTVERSION);
                            cmbExpansionVersion.SelectedIndex = 0;
                        }

                        // When no expansion module is selected, the version combo shows a disabled
                        // "empty" entry at index 0. This assumes the expansion reference already
                        // has a selection, otherwise it throws.
                        if (cmbExpansionReference.SelectedItem.ToString() == EMPTY)
                        {
                            if (!cmbExpansionVersion.Items.Contains(EMPTY))
                            {
                                this.cmbExpansionVersion.Items.Insert(0, EMPTY);
                            }
                            this.cmbExpansionVersion.SelectedIndex = 0;
                            this.cmbExpansionVersion.Enabled = false;
                            curExpansionFileName = @"+NO_Expansion.png";
                        }
                    }
                }


            }
            else // Unregister
            {
                if (this.Linker != null)
                {
                    this.Linker.UnRegisterLink("ConnectionStatus");
                }
            }
        }

        public void RemoveDuplicateItems(PSComboBoxAdv comboBox)
        {
            // Compares items by ToString(), so two different objects with the same text count as
            // duplicates. An empty or one-item list skips the loop because Count - 2 is below
            // zero.
            for (int row = 0; row <= comboBox.Items.Count - 2; row++)
            {
                // Scans from the end toward row so that RemoveAt(col) never shifts an index still
                // to be visited; the first occurrence of each text is kept. Example: [v1.8, v1.7,
                // v1.8] becomes [v1.8, v1.7].
                for (int col = comboBox.Items.Count - 1; col >= row + 1; col += -1)
                {
                    if (comboBox.Items[row].ToString() == comboBox.Items[col].ToString())
                    {
                        comboBox.Items.RemoveAt(col);
                    }
                }
            }
        }

        private void LinksComboBox(bool linkState, PSComboBoxAdv comboBox, string itemsToLink, string selectedItemToLink)
        {
            // Identifier is a struct with two fields, so instances built separately from the same
            // control and name compare equal by value. This lets UnRegisterLink match the pair
            // used at registration.
            Identifier identifierItems = new Identifier(comboBox, IDENTIFIER_COMBO_ITEMS);
            Identifier identifierSelectedItem = new Identifier(comboBox, IDENTIFIER_COMBO_SELECTED_ITEM);
            if (linkState)
            {
                // The handler is attached before the links are registered, so the first values the
                // model pushes already go through OnComboSelectedIndexChanged.
                comboBox.SelectedIndexChanged += OnComboSelectedIndexChanged;
                // Register the items of the combo box to the corresponding path
                this.Linker.RegisterLink(identifierItems, itemsToLink);
                // Register the selected item of the combo box to the corresponding path
                this.Linker.RegisterLink(identifierSelectedItem, selectedItemToLink);
            }
            else // Unregister
            {
                comboBox.SelectedIndexChanged -= OnComboSelectedIndexChanged;
                if (this.Linker != null)
                {
                    this.Linker.UnRegisterLink(identifierItems);
                    this.Linker.UnRegisterLink(identifierSelectedItem);
                }
            }
        }
        private void OnComboSelectedIndexChanged(object sender, EventArgs e)
        {
            PSComboBoxAdv comboBox = (PSComboBoxAdv)sender;
            Identifier identifierSelectedItem = new Identifier(comboBox, IDENTIFIER_COMBO_SELECTED_ITEM);//Identifiers
            string newValue = null;

            // The whole handler sits in a try: when nothing is selected, SelectedIndex is -1 and
            // Items[-1] throws, the exception is swallowed, and ChangeModelData is skipped.
            // OnTopologySettingsModified still runs after the catch.
            try //To prevent no-selected-selection problem !!!
            {
                newValue = comboBox.Items[comboBox.SelectedIndex].ToString();

                // While LinkTeSysTTopologyInterface is registering links, the model pushes items
                // and selections in. Those changes are only forwarded to the model here, not used
                // to rebuild the dependent combos.
                if (!(this.bIsLinking))
                {                   
                    if (comboBox == this.cmbControllerReference) // if controller reference combo selection changed, add last firmware version that is selectale (last N+1 firmware version)
                    {
                        String comVerItem = "";

                        if (cmbControllerVersion.SelectedItem != null)
                        {
                            comVerItem = cmbControllerVersion.SelectedItem.ToString();
                        }


                        // Any controller reference that contains "E" drops the two oldest
                        // controller versions. This test runs before the CBD/MBD/PBD/DBD checks,
                        // so a reference containing both an "E" and one of those codes takes this
                        // branch.
                        if (newValue.Contains("E")) //if it is LTMRE control modes enable LTMRET conversion
                        {
                            if (cmbControllerVersion.Items.Contains(LTMRFIRSTVERSION))
                            {
                                cmbControllerVersion.Items.Remove(LTMRFIRSTVERSION);
                            }

                            if (cmbControllerVersion.Items.Contains(LTMRSECONDVERSION))
                            {
                                cmbControllerVersion.Items.Remove(LTMRSECONDVERSION);
                            }

                            if (comVerItem != "")
                            {
                                if ((comVerItem != LTMRFIRSTVERSION) &&
                                    (comVerItem != LTMRSECONDVERSION))
                                {
                                    // Keeps the earlier controller version only when it is still
                                    // in the list. Otherwise the last item is selected, which is
                                    // the lowest version once the list has been sorted in
                                    // descending order.
                                    this.cmbControllerVersion.SelectedItem = comVerItem;
                                }
                                else
                                {
                                    this.cmbControllerVersion.SelectedIndex = (cmbControllerVersion.Items.Count - 1);
                                }
                            }
                            else
                            {
                                this.cmbControllerVersion.SelectedIndex = (cmbControllerVersion.Items.Count - 1);
                            }

                            curControllerFileName = @"LTMRET";

                        }
                        else
                        {
                            // For references without "E", both old controller versions are added
                            // back at the end of the list, so they come after the sorted items
                            // until the model sends a new list.
                            if (!cmbControllerVersion.Items.Contains(LTMRSECONDVERSION))
                            {
                                cmbControllerVersion.Items.Add(LTMRSECONDVERSION);
                            }

                            if (!cmbControllerVersion.Items.Contains(LTMRFIRSTVERSION))
                            {
                                cmbControllerVersion.Items.Add(LTMRFIRSTVERSION);
                            }

                            if (comVerItem != "")
                            {
                                this.cmbControllerVersion.SelectedItem = comVerItem;
                            }
                            else
                            {
                                this.cmbControllerVersion.SelectedIndex = (cmbControllerVersion.Items.Count - 1);
                            }

                            // The controller image name is built from the protocol code in the
                            // reference. If no code matches, curControllerFileName keeps its
                            // earlier value.
                            if (newValue.Contains("CBD") || newValue.Contains("CFM")) //Standard
                            {
                                curControllerFileName = @"LTMRCO";
                            }
                            else if (newValue.Contains("MBD") || newValue.Contains("MFM")) //Modbus
                            {
                                curControllerFileName = @"LTMRMB";
                            }
                            else if (newValue.Contains("PBD") || newValue.Contains("PFM")) //Profibus
                            {
                                curControllerFileName = @"LTMRPB";
                            }
                            else if (newValue.Contains("DBD") || newValue.Contains("DFM")) //Devicenet
                            {
                                curControllerFileName = @"LTMRDN";
                            }

                        }
                    }
                    else if (comboBox == this.cmbControllerVersion)
                    {
                        // The expansion version list is rebuilt by hand each time the controller
                        // version changes. With no expansion module selected, "empty" goes first and
                        // stays at index 0 (a disabled window, under a modal dialog, disables the combo too).
                        this.cmbExpansionVersion.Items.Clear();

						if (EMPTY.Equals(this.cmbExpansionReference.SelectedItem))
                        {
                            this.cmbExpansionVersion.Items.Add(EMPTY);
                        }

                        // Every controller version except LTMRFIRSTVERSION gets the same fixed set
                        // of expansion versions. The controller version constants are reused here
                        // because their text matches expansion versions v1.8 and v1.7.
                        // EXPANSIONVERSION3 and EXPANSIONVERSION4 are never referenced.
                        if (comboBox.SelectedItem.ToString() != LTMRFIRSTVERSION)
                        {
                            this.cmbExpansionVersion.Items.Add(EXPANSIONVERSION5);
                            this.cmbExpansionVersion.Items.Add(LTMRSECONDVERSION);
                            this.cmbExpansionVersion.Items.Add(LTMRFIRSTVERSION);
                            this.cmbExpansionVersion.Items.Add(EXPANSIONVERSION2);
                            this.cmbExpansionVersion.Items.Add(EXPANSIONVERSION1);
                        }
                        if (comboBox.SelectedItem.ToString() == LTMRFIRSTVERSION) //8p_v1.7 LTMR is used only with expansion 0p_v1.3
                        {
                            this.cmbExpansionVersion.Items.Add(EXPANSIONFIRSTVERSION);
                        }

						// Setting the index raises SelectedIndexChanged on the expansion combo
						// again, and that nested call is what pushes the new expansion version to
						// the model.
						this.cmbExpansionVersion.SelectedIndex = 0;
                    }
                    else if (comboBox == this.cmbExpansionReference) // if expansion reference combo selection changed, clear expansion firmware combo
                    {
                        if (newValue.ToString() == EMPTY)
                        {

                            // insert the text empty if not existing.
                            // after ending topology edition, panel always considers text empty and -1 (text empty) item if not existing in combo expansion page was failing to remove the empty fw string value
                            if (!cmbExpansionVersion.Items.Contains(EMPTY))
                            {
                                this.cmbExpansionVersion.Items.Insert(0, EMPTY);
                            }
                            this.cmbExpansionVersion.SelectedIndex = 0;
                            this.cmbExpansionVersion.Enabled = false;
                            curExpansionFileName = @"+NO_Expansion.png";

                        }
                        else
                        {
                            // The index is read before "empty" is removed. If "empty" was selected
                            // at 0, the index now points to the item that took its place. If the
                            // old index was the last one and the list shrank, it is moved back by
                            // one to stay in range.
                            int selectedIndex = this.cmbExpansionVersion.SelectedIndex;

                            this.cmbExpansionVersion.Items.Remove(EMPTY);
                            this.cmbExpansionVersion.Enabled = true;

                            // Example: the list is [empty, v1.9, v1.8] with index 2 selected.
                            // After "empty" is removed, Count is 2, which equals the index, so 1
                            // is selected, which is still v1.8.
                            if (selectedIndex == this.cmbExpansionVersion.Items.Count) //check if latest added item is selected
                            {
                                selectedIndex--;
                            }

                            this.cmbExpansionVersion.SelectedIndex = selectedIndex;
                            curExpansionFileName = @"+LTMEV40.png";
                        }
                    }
                }
                // Runs for every combo change, including while linking, so the model always
                // receives the text of the selected item.
                this.Linker.ChangeModelData(identifierSelectedItem, newValue);
            }
            catch
            {
                // do invlid hardware configuration here if required, will de handled by test service of the panel
            }
            OnTopologySettingsModified(null, null);
        }


        /// <summary>
        /// Notify the user control that the following attribute has changed.
        /// This method is called by an event generated from the types.devfdt
        /// </summary>
        /// <param name="objectId">The object whose value has changed (string or Identifier).</param>
        /// <param name="newValue">The new value of the object.</param>
        public override void NotificationLinkedDataHasChanged(object objectId, Object newValue)
        {
            // Strings come from the connection-status link and Identifier values from the combo
            // links. A null objectId throws here before the string check below is reached.
            if (objectId.GetType() == typeof(Identifier))
            {
                Identifier identifier = (Identifier)objectId;
                if (identifier.Control is PSComboBoxAdv)
                {
                    PSComboBoxAdv comboBox = (PSComboBoxAdv)identifier.Control;
                    if (identifier.PropertyName == IDENTIFIER_COMBO_ITEMS)
                    {
                        // The model list is copied, so the Remove, Sort and Reverse calls below
                        // leave the model's collection untouched.
                        ArrayList items = new ArrayList((IList)newValue);

                        comboBox.Items.Clear();
						// Only the controller combos drop the "empty" item; the expansion combos
						// keep it for the case with no module.
						if (comboBox == cmbControllerReference || comboBox == cmbControllerVersion)
                            items.Remove(INVARIANT_EMPTY_ITEM);
							
						//Checking for underlying protocol is CANOpen and updating the items on Expansion and Controller reference combobox
						if (comboBox == cmbControllerReference)
						{
							// The result of this call is thrown away, so it has no effect on the
							// items.
							IsUnderlyingProtocolCANOpen();								
						}

                        if (comboBox == this.cmbControllerVersion)
                        {
                                                 
                            // Sort followed by Reverse gives descending string order, so the
                            // newest version is at index 0 for versions with the same number of
                            // digits. This is an ordinal text sort, so "v1.10" would sort before
                            // "v1.9".
                            items.Sort();
                            items.Reverse();
                            
                        }
                        //Expansion versions do not have character base.
						if (comboBox == this.cmbExpansionVersion)
						{							
							items.Sort();
							items.Reverse();
							// After the descending sort, "empty" sorts ahead of the "v..."
							// strings. Any "empty" not at index 0 is removed, so the only
							// placement allowed is the leading position used when the expansion is
							// disabled.
							if (items.Contains(EMPTY))
							{
								//reversed items array sorted "empty" to last item of expansion version list in case of folloing typical case: controller reference CBD -> expansion non -> controller reference LTMES -> expansion v1.4
								//so we remove empty item in front if items array is not cloned before, typically after building layout
								if (items.IndexOf(EMPTY) != 0)
								{
									items.Remove(EMPTY);
								}
							}
						}

                        // AddRange never fires SelectedIndexChanged here because the list was
                        // cleared first, so no selection is set until the model sends the selected
                        // item.
                        comboBox.Items.AddRange(items.ToArray());
                    }
                    else if (identifier.PropertyName == IDENTIFIER_COMBO_SELECTED_ITEM)
                    {
                        // Setting the selection fires OnComboSelectedIndexChanged, which writes
                        // the same value back to the model and may rebuild the dependent combos.
                        comboBox.SelectedItem = newValue.ToString();
                    }
                }
            }

            //If LTM_R is busy, Topology settings change should be locked
            if (objectId != null && objectId is String && ((String)objectId) == "ConnectionStatus")
            {
                // A ConnectionStatus value of 1 means the device is busy, and all four combos are
                // then locked. Int32.Parse throws on a value that is not numeric.
                if (Int32.Parse(newValue.ToString()) == 1)
                {
                    ComboEnableStateUpdate(false);
                }
                else
                {
                    ComboEnableStateUpdate(true);
                }
            }
        }


        /// <summary>
        /// Sets the enabled state of all four combos together. It does nothing in modify-topology
        /// mode.
        /// </summary>
        private void ComboEnableStateUpdate(Boolean enable)
        {
            // In modify-topology mode, the combos stay in whatever locked state was set at setup,
            // whatever the connection status reports.
            if (!isModifyTopology)
            {
                cmbControllerReference.Enabled = enable;
                cmbControllerVersion.Enabled = enable;
                cmbExpansionReference.Enabled = enable;
                cmbExpansionVersion.Enabled = enable;
            }
        }
        /// <summary>
        /// Event fired when when an user has triggered on of editable component modifications
        /// </summary>
        public override event TopologyDataChangedDelegate TopologyDataChanged;

        /// <summary>
        /// Test procedure for LTM_R Connection Status
        /// </summary>
        private bool IsConnected()
        {
            bool isConnected = false;
            IAttribute connectionStatus = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(BRICK_PATH).parameterManagerPort.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH);
            if (connectionStatus != null)
            {
                uint status = 0;
                try
                {
                    // A direct unbox to uint throws if the attribute holds any other boxed type,
                    // such as int. The catch then leaves status at 0, so the device is reported as
                    // not connected.
                    status = (uint)connectionStatus.AsObject();
                }
                catch (Exception)
                {
                }
                if (status == 1)
                {
                    isConnected = true;
                }
            }
            return isConnected;
        }
        #region "Check for underlying protocol"
        /// <summary>
        /// underlying protocol is CANOpen or Not
        /// </summary>
        private bool IsUnderlyingProtocolCANOpen()
        {
            //Get the protocol manager brick
            ProtocolsManagerBrick protocolsManagerBrick = kernel.ElementsProvider.GetElement<ProtocolsManagerBrick>(PROTOCOLSMANAGERBRICK_PATH);

            //Get the activ eprotocol and verify this is CANOpen.
            if ((protocolsManagerBrick.GetActiveProtocol() == CANOPEN_ID))
            {
                //Means if CANOpen.
                return true;

            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Manage changes on Topology Settings.
        /// </summary>
        private void OnTopologySettingsModified(object sender, EventArgs e)
        {
            bool enableOkButton = false;

            // currentTopologyMode is not defined in this class; this method reads it, while
            // LinkTeSysTTopologyInterface reads EditionMode.
            if (currentTopologyMode == GUIDeviceLibrary.TopologyPanel.TopologyControl.TopologyEditionMode.Creation)
            {
                enableOkButton = true;
            }
            else    // if(currentTopologyMode == TopologyEditionMode.Configuration)
            {
                if (IsConnected() == true)
                {
                    if (isModifyTopology == false)
                    {
                        this.cmbControllerReference.Enabled = false;
                        this.cmbControllerVersion.Enabled = false;
                        this.cmbExpansionReference.Enabled = false;
                        this.cmbExpansionVersion.Enabled = false;
                    }
                }
                enableOkButton = true;
            }
            // This overwrites both branch results, so the OK button is always treated as enabled
            // and TopologyDataChanged always receives true.
            enableOkButton = true;
            //Make the OK button visibilty
            if (enableOkButton == true && !this.psButtonOK.Visible)
            {
                this.psButtonOK.Visible = true;
            }

            //If the old not-supported controller version selected is connected and Topology page is setup for version conversion
            //then the version should not be selectable.
            if (this.isModifyButtonClicked == false)
            {
                this.psButtonOK.Enabled = enableOkButton;
            }
            else
            {
                if (
                (this.cmbSelectedControlVersion != null) && (this.cmbSelectedFirmwareVersion != null) &&
                (this.cmbControllerVersion.SelectedItem != null) &&
                (this.cmbExpansionVersion.SelectedItem != null))
                {
                    if ((this.cmbSelectedControlVersion == this.cmbControllerVersion.SelectedItem.ToString()) &&
                        (this.cmbSelectedFirmwareVersion == this.cmbExpansionVersion.SelectedItem.ToString()))
                    {
                        this.psButtonOK.Enabled = false;
                    }
                    else
                    {
                        this.psButtonOK.Enabled = true;
                    }
                }
            }

            if (TopologyDataChanged != null)
                TopologyDataChanged(enableOkButton);
        }

        /// <summary>
        /// Event to Display Help
        /// </summary>
        private void psButtonHelp_Click(object sender, EventArgs e)
        {
            HelpUtilities helputils = new HelpUtilities();
            helputils.DisplayHelp(this);
        }

        /// <summary>
        /// Event when loading panel. Auto called after "BuildLayout"
        /// </summary>
        private void TeSysTTopologyPanel_Load(object sender, EventArgs e)
        {
            this.UpdateLabelNamesFromResourceFiles(System.Threading.Thread.CurrentThread.CurrentUICulture);

            // A null selection means the model links were not set up by BuildLayout. Linking again
            // here, after setting the edition mode, loads the items and the selection.
            if (this.cmbControllerVersion.SelectedItem == null)
            {
                //If FDT sends modify topology call i.e., topology panel has to be opened in modify mode                
                if (this.isModifyButtonClicked || this.isModifyTopology)
                {
                    this.EditionMode = GUIDeviceLibrary.TopologyPanel.TopologyControl.TopologyEditionMode.Modification;
                }

                LinkTeSysTTopologyInterface(true);
            }

            //If FDT sends modify topology call i.e., topology panel has to be opened in modify mode            
            if (this.cmbControllerVersion.SelectedItem != null)
            {
                if (FirmwareConfigurationConversionManager.IsFirmwareConfigurationRecoveryRequired)
                {
                    // The versions as they are before any edit are saved, so Unload can compare
                    // them against the converted target.
                    FirmwareConfigurationConversionManager.SaveSourceConfiguration(kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH), this.cmbControllerVersion.SelectedItem.ToString(), this.cmbExpansionVersion.SelectedItem.ToString());
                }

                this.cmbSelectedControlVersion = this.cmbControllerVersion.SelectedItem.ToString();
                this.cmbSelectedFirmwareVersion = this.cmbExpansionVersion.SelectedItem.ToString();

                if (isModifyTopology)
                {
                    this.DisableTopologyFirmwareComboBoxes();
                }

                if (this.isModifyButtonClicked)
                {
                    // Replaying the controller-reference change trims the controller version list
                    // to what that reference allows before the combos are locked for conversion.
                    this.OnComboSelectedIndexChanged(this.cmbControllerReference, e);
                    this.DisableForModifyButtonClick();
                }
            }
        }
        private void DisableForModifyButtonClick()
        {
            //Disable the Controller and Expansion Portions
            this.cmbControllerReference.Enabled = false;            
            this.cmbExpansionReference.Enabled = false;
            psButtonOK.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("BUTTON_CONVERT", System.Threading.Thread.CurrentThread.CurrentUICulture);
            psLabelInfo.Visible = false;
            this.psButtonOK.Enabled = false;            
        }

        private void DisableTopologyFirmwareComboBoxes()
        {
            // Forces the versions supplied by SetUserData and locks both version combos so they
            // cannot be changed during a topology change driven by the device.
            this.cmbControllerVersion.SelectedIndex = this.cmbControllerVersion.FindStringExact(deviceControllerVer);
            this.cmbExpansionVersion.SelectedIndex = this.cmbExpansionVersion.FindStringExact(expansionVer);                       

            this.cmbControllerVersion.Enabled = false;
            this.cmbExpansionVersion.Enabled = false;
            this.psLabelInfo.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("ASK_P2DCONVERT1", System.Threading.Thread.CurrentThread.CurrentUICulture);
            this.psLabelInfo.Visible = true;
        }

        /// <summary>
        /// Function to Update the UI Labels.	
        /// </summary>
        private void UpdateLabelNamesFromResourceFiles(CultureInfo currentCulture)
        {
            // Only five cultures have resources; any other culture, including a neutral one such
            // as "fr", falls back to en-US.
            if ((currentCulture.Name != "de-DE") &&
                (currentCulture.Name != "fr-FR") &&
                (currentCulture.Name != "it-IT") &&
                (currentCulture.Name != "es-ES") &&
                (currentCulture.Name != "en-US"))
            {
                //By default US English is assumed
                currentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            }

            this.groupBoxTopology.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("CETA_TOPO", currentCulture);
            this.psGroupBox1.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("SLOTID_CONTROLLER", currentCulture);
            this.gpBoxCommunicationModule.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("SLOTID_EXPANSION", currentCulture);

            this.psLabel3.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("CHARACID_COMREF", currentCulture);
            this.psLabel1.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("CHARACID_FWV", currentCulture);
            this.psLabel2.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("CHARACID_COMREF", currentCulture);
            this.pslbModuleVersion.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("CHARACID_FWV", currentCulture);


            // In modify-topology mode, the Convert text set in
            // UpdateTopologySettingsForVersionCompatability is kept on the OK button.
            if (!isModifyTopology)
            {
                this.psButtonOK.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("BUTTON_OK", currentCulture);
            }
            this.psButtonCancel.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("BUTTON_CANCEL", currentCulture);
            this.psButtonHelp.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("BUTTON_HELP", currentCulture);
            this.psLabelInfo.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("REPORT_TOPOETH", currentCulture);
        }

        private void TeSysTTopologyPanel_MouseClick(object sender, MouseEventArgs e)
        {
            //giving focus to the group box so that mouse wheel action (scrolling) applies to the group box and not to combo box
            //which could cause hardware configuration value to be changed from combo wheel action whereas user intention was to scroll down window
            this.groupBoxTopology.Focus();
            // Each click on the panel adds one more handler to each group box, so the number of
            // handlers grows with every click.
            this.groupBoxTopology.Click += new EventHandler(groupBoxTopology_Click);
            this.gpBoxCommunicationModule.Click += new EventHandler(gpBoxCommunicationModule_Click);
            this.psGroupBox1.Click += new EventHandler(psGroupBox1_Click);
        }

        private void groupBoxTopology_Click(object sender, EventArgs e)
        {
            //giving focus to the group box so that mouse wheel action (scrolling) applies to the group box and not to combo box
            //which could cause hardware configuration value to be changed from combo wheel action whereas user intention was to scroll down window
            this.groupBoxTopology.Focus();
        }

        private void gpBoxCommunicationModule_Click(object sender, EventArgs e)
        {
            //giving focus to the group box so that mouse wheel action (scrolling) applies to the group box and not to combo box
            //which could cause hardware configuration value to be changed from combo wheel action whereas user intention was to scroll down window
            this.groupBoxTopology.Focus();
        }

        private void psGroupBox1_Click(object sender, EventArgs e)
        {
            //giving focus to the group box so that mouse wheel action (scrolling) applies to the group box and not to combo box
            //which could cause hardware configuration value to be changed from combo wheel action whereas user intention was to scroll down window
            this.groupBoxTopology.Focus();
        }

        #region Private Properties
        /// <summary>
        /// Binds a control to one of its properties, "Items" or "SelectedItem". This is used as the
        /// key for the Linker.
        /// </summary>
        private struct Identifier
        {
            private Control control;
            private string propertyName;

            public Identifier(Control control, string propertyName)
            {
                this.control = control;
                this.propertyName = propertyName;
            }

            public Control Control
            {
                get { return control; }
            }

            public string PropertyName
            {
                get { return propertyName; }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TeSysTTopologyPanel));
            this.groupBoxTopology = new GUILibrary.Controls.WindowsForms.PSGroupBox();
            this.psGroupBox1 = new GUILibrary.Controls.WindowsForms.PSGroupBox();
            this.psLabel1 = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.cmbControllerVersion = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.psLabel3 = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.cmbControllerReference = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.gpBoxCommunicationModule = new GUILibrary.Controls.WindowsForms.PSGroupBox();
            this.pslbModuleVersion = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.cmbExpansionVersion = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.psLabel2 = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.cmbExpansionReference = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.psLabelInfo = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.panelTopologyActions.SuspendLayout();
            this.groupBoxTopology.SuspendLayout();
            this.psGroupBox1.SuspendLayout();
            this.gpBoxCommunicationModule.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTopologyActions
            // 
            resources.ApplyResources(this.panelTopologyActions, "panelTopologyActions");
            // 
            // psButtonHelp
            // 
            this.psButtonHelp.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.Custom;
            this.psButtonHelp.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonHelp, "psButtonHelp");
            this.psButtonHelp.PSBitmap.AttributeName = "";
            this.psButtonHelp.PSBitmap.AttributeType = "";
            this.psButtonHelp.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psButtonHelp.PSEnabled.AttributeName = "";
            this.psButtonHelp.PSEnabled.AttributeType = "";
            this.psButtonHelp.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psButtonHelp.PSLabel.AttributeName = "";
            this.psButtonHelp.PSLabel.AttributeType = "";
            this.psButtonHelp.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psButtonHelp.PSToolTip.AttributeName = "";
            this.psButtonHelp.PSToolTip.AttributeType = "";
            this.psButtonHelp.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psButtonHelp.PSVisible.AttributeName = "";
            this.psButtonHelp.PSVisible.AttributeType = "";
            this.psButtonHelp.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psButtonHelp.Click += new System.EventHandler(this.psButtonHelp_Click);
            // 
            // psButtonCancel
            // 
            this.psButtonCancel.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.Custom;
            this.psButtonCancel.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonCancel, "psButtonCancel");
            this.psButtonCancel.PSBitmap.AttributeName = "";
            this.psButtonCancel.PSBitmap.AttributeType = "";
            this.psButtonCancel.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psButtonCancel.PSEnabled.AttributeName = "";
            this.psButtonCancel.PSEnabled.AttributeType = "";
            this.psButtonCancel.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psButtonCancel.PSLabel.AttributeName = "";
            this.psButtonCancel.PSLabel.AttributeType = "";
            this.psButtonCancel.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psButtonCancel.PSToolTip.AttributeName = "";
            this.psButtonCancel.PSToolTip.AttributeType = "";
            this.psButtonCancel.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psButtonCancel.PSVisible.AttributeName = "";
            this.psButtonCancel.PSVisible.AttributeType = "";
            this.psButtonCancel.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            // 
            // psButtonOK
            // 
            this.psButtonOK.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.Custom;
            this.psButtonOK.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonOK, "psButtonOK");
            this.psButtonOK.PSBitmap.AttributeName = "";
            this.psButtonOK.PSBitmap.AttributeType = "";
            this.psButtonOK.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psButtonOK.PSEnabled.AttributeName = "";
            this.psButtonOK.PSEnabled.AttributeType = "";
            this.psButtonOK.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psButtonOK.PSLabel.AttributeName = "";
            this.psButtonOK.PSLabel.AttributeType = "";
            this.psButtonOK.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psButtonOK.PSToolTip.AttributeName = "";
            this.psButtonOK.PSToolTip.AttributeType = "";
            this.psButtonOK.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psButtonOK.PSVisible.AttributeName = "";
            this.psButtonOK.PSVisible.AttributeType = "";
            this.psButtonOK.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            // 
            // groupBoxTopology
            // 
            this.groupBoxTopology.Controls.Add(this.psGroupBox1);
            this.groupBoxTopology.Controls.Add(this.gpBoxCommunicationModule);
            resources.ApplyResources(this.groupBoxTopology, "groupBoxTopology");
            this.groupBoxTopology.Name = "groupBoxTopology";
            this.groupBoxTopology.TabStop = false;
            // 
            // psGroupBox1
            // 
            this.psGroupBox1.Controls.Add(this.psLabel1);
            this.psGroupBox1.Controls.Add(this.cmbControllerVersion);
            this.psGroupBox1.Controls.Add(this.psLabel3);
            this.psGroupBox1.Controls.Add(this.cmbControllerReference);
            resources.ApplyResources(this.psGroupBox1, "psGroupBox1");
            this.psGroupBox1.Name = "psGroupBox1";
            this.psGroupBox1.TabStop = false;
            // 
            // psLabel1
            // 
            this.psLabel1.BackColor = System.Drawing.Color.LightSkyBlue;
            resources.ApplyResources(this.psLabel1, "psLabel1");
            this.psLabel1.Name = "psLabel1";
            this.psLabel1.PropertyObjectType = null;
            this.psLabel1.PSText.AttributeName = "";
            this.psLabel1.PSText.AttributeType = "";
            this.psLabel1.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            // 
            // cmbControllerVersion
            // 
            this.cmbControllerVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbControllerVersion, "cmbControllerVersion");
            this.cmbControllerVersion.Name = "cmbControllerVersion";
            this.cmbControllerVersion.PropertyObjectType = null;
            this.cmbControllerVersion.PSItems.AttributeName = "";
            this.cmbControllerVersion.PSItems.AttributeType = "";
            this.cmbControllerVersion.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.cmbControllerVersion.PSSelectedItem.AttributeName = "";
            this.cmbControllerVersion.PSSelectedItem.AttributeType = "";
            this.cmbControllerVersion.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            // 
            // psLabel3
            // 
            this.psLabel3.BackColor = System.Drawing.Color.LightSkyBlue;
            resources.ApplyResources(this.psLabel3, "psLabel3");
            this.psLabel3.Name = "psLabel3";
            this.psLabel3.PropertyObjectType = null;
            this.psLabel3.PSText.AttributeName = "";
            this.psLabel3.PSText.AttributeType = "";
            this.psLabel3.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            // 
            // cmbControllerReference
            // 
            this.cmbControllerReference.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbControllerReference, "cmbControllerReference");
            this.cmbControllerReference.Name = "cmbControllerReference";
            this.cmbControllerReference.PropertyObjectType = null;
            this.cmbControllerReference.PSItems.AttributeName = "";
            this.cmbControllerReference.PSItems.AttributeType = "";
            this.cmbControllerReference.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.cmbControllerReference.PSSelectedItem.AttributeName = "";
            this.cmbControllerReference.PSSelectedItem.AttributeType = "";
            this.cmbControllerReference.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            // 
            // gpBoxCommunicationModule
            // 
            this.gpBoxCommunicationModule.Controls.Add(this.pslbModuleVersion);
            this.gpBoxCommunicationModule.Controls.Add(this.cmbExpansionVersion);
            this.gpBoxCommunicationModule.Controls.Add(this.psLabel2);
            this.gpBoxCommunicationModule.Controls.Add(this.cmbExpansionReference);
            resources.ApplyResources(this.gpBoxCommunicationModule, "gpBoxCommunicationModule");
            this.gpBoxCommunicationModule.Name = "gpBoxCommunicationModule";
            this.gpBoxCommunicationModule.TabStop = false;
            // 
            // pslbModuleVersion
            // 
            this.pslbModuleVersion.BackColor = System.Drawing.Color.LightSkyBlue;
            resources.ApplyResources(this.pslbModuleVersion, "pslbModuleVersion");
            this.pslbModuleVersion.Name = "pslbModuleVersion";
            this.pslbModuleVersion.PropertyObjectType = null;
            this.pslbModuleVersion.PSText.AttributeName = "";
            this.pslbModuleVersion.PSText.AttributeType = "";
            this.pslbModuleVersion.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            // 
            // cmbExpansionVersion
            // 
            this.cmbExpansionVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbExpansionVersion, "cmbExpansionVersion");
            this.cmbExpansionVersion.Name = "cmbExpansionVersion";
            this.cmbExpansionVersion.PropertyObjectType = null;
            this.cmbExpansionVersion.PSItems.AttributeName = "";
            this.cmbExpansionVersion.PSItems.AttributeType = "";
            this.cmbExpansionVersion.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.cmbExpansionVersion.PSSelectedItem.AttributeName = "";
            this.cmbExpansionVersion.PSSelectedItem.AttributeType = "";
            this.cmbExpansionVersion.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            // 
            // psLabel2
            // 
            this.psLabel2.BackColor = System.Drawing.Color.LightSkyBlue;
            resources.ApplyResources(this.psLabel2, "psLabel2");
            this.psLabel2.Name = "psLabel2";
            this.psLabel2.PropertyObjectType = null;
            this.psLabel2.PSText.AttributeName = "";
            this.psLabel2.PSText.AttributeType = "";
            this.psLabel2.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            // 
            // cmbExpansionReference
            // 
            this.cmbExpansionReference.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cmbExpansionReference, "cmbExpansionReference");
            this.cmbExpansionReference.Name = "cmbExpansionReference";
            this.cmbExpansionReference.PropertyObjectType = null;
            this.cmbExpansionReference.PSItems.AttributeName = "";
            this.cmbExpansionReference.PSItems.AttributeType = "";
            this.cmbExpansionReference.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.cmbExpansionReference.PSSelectedItem.AttributeName = "";
            this.cmbExpansionReference.PSSelectedItem.AttributeType = "";
            this.cmbExpansionReference.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            // 
            // psLabelInfo
            // 
            resources.ApplyResources(this.psLabelInfo, "psLabelInfo");
            this.psLabelInfo.BackColor = System.Drawing.Color.Transparent;
            this.psLabelInfo.Name = "psLabelInfo";
            this.psLabelInfo.PropertyObjectType = null;
            this.psLabelInfo.PSText.AttributeName = "";
            this.psLabelInfo.PSText.AttributeType = "";
            this.psLabelInfo.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            // 
            // TeSysTTopologyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxTopology);
            this.Controls.Add(this.psLabelInfo);
            this.Name = "TeSysTTopologyPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.Load += new System.EventHandler(this.TeSysTTopologyPanel_Load);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TeSysTTopologyPanel_MouseClick);
            this.Controls.SetChildIndex(this.psLabelInfo, 0);
            this.Controls.SetChildIndex(this.groupBoxTopology, 0);
            this.Controls.SetChildIndex(this.panelTopologyActions, 0);
            this.panelTopologyActions.ResumeLayout(false);
            this.groupBoxTopology.ResumeLayout(false);
            this.psGroupBox1.ResumeLayout(false);
            this.gpBoxCommunicationModule.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private GUILibrary.Controls.WindowsForms.PSGroupBox groupBoxTopology;
        private GUILibrary.Controls.WindowsForms.PSGroupBox gpBoxCommunicationModule;
        private GUILibrary.Controls.WindowsForms.PSLabel pslbModuleVersion;
        private GUILibrary.Controls.WindowsForms.PSComboBoxAdv cmbExpansionVersion;
        private GUILibrary.Controls.WindowsForms.PSLabel psLabel2;
        private GUILibrary.Controls.WindowsForms.PSComboBoxAdv cmbExpansionReference;
        private GUILibrary.Controls.WindowsForms.PSGroupBox psGroupBox1;
        private GUILibrary.Controls.WindowsForms.PSLabel psLabel1;
        private GUILibrary.Controls.WindowsForms.PSComboBoxAdv cmbControllerVersion;
        private GUILibrary.Controls.WindowsForms.PSLabel psLabel3;
        private GUILibrary.Controls.WindowsForms.PSComboBoxAdv cmbControllerReference;
        private GUILibrary.Controls.WindowsForms.PSLabel psLabelInfo;

        #endregion

    }
}
