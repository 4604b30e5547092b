/*
 * Shows a device's topology in a WinForms panel: a six-row, three-column grid whose rows 1, 3 and
 * 5 hold the base, control unit and module references and versions, plus labels for family names,
 * current range, motor class, phase count, network protocol and the assembly version. SetKernel
 * registers links from grid cells and one string key to parameter-model paths, and Unload removes
 * them. Changes on those paths come back through NotificationLinkedDataHasChanged. It writes the
 * cell, refreshes the labels through the Update*Settings methods, and pushes derived values into
 * controller parameters and the logo and status-bar attributes. The fields controlUnitInfo and
 * moduleUnitInfo keep the last control unit and module references between notifications so the
 * logo name can combine them, and a notification that does not throw ends by copying the label
 * texts into the DEVICE_INFORMATION attributes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;
using System.Drawing;
using GUILibraryInterfaces.FunctionalPanel;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using TeSysUUtilities;
using RENLAVO.FM.Architecture;
using System.Globalization;

namespace TeSysUTopologyInformationPanel
{
    /// <summary>
    /// Class which contains the user interface for the Topology Information.
    /// That panel shows the BASE reference, the Control Unit reference and its firmware version, and extra information.
    /// </summary>
    ///
    public class TeSysUTopologyInformationPanel : FunctionalPanel
    {

        /// <summary>Empty literral.</summary>
        private const string INVARIANT_EMPTY_ITEM = "empty";

        /// <summary>Logical path of the SystemDevice (TeSysU) data structure.</summary>
        private const string SYSTEMDEVICE_PATH = @"TeSysU#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

        /// <summary>Logical path of the TeSysU topology data values area.</summary>
        private const string TOPOLOGY_PROVIDER_PATH = @"TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|";

        /// <summary>Path of the BASE identification current configuration.</summary>
        private const string PATH_CURRENT_BASE_IDENTIFICATION = @"TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#BASE_Current|PRM#BASE_Identification|";

        /// <summary>Path of the Control Unit identification current configuration.</summary>
        private const string PATH_CURRENT_CONTROLUNIT_IDENTIFICATION = @"TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#CONTROLUNIT_Current|PRM#CONTROLUNIT_Identification|";

        /// <summary>Path of the Module identification current configuration.</summary>
        private const string PATH_CURRENT_MODULE_IDENTIFICATION = @"TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#MODULE_Current|PRM#MODULE_Identification|";


        // DeviceAdapter
        private const string BRICK_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// Attribute path resolved inside the brick found at BRICK_PATH; UpdateDeviceLogoInfos
        /// writes the topology tab's image file path into it.
        /// </summary>
        private const string TOPOIMAGE_STATUS_ATTRIBUT_PATH = "MDL#LocalizableDatas|CFG#DeviceView.TabsPanel.TopologyPanel|ATB#topologyTabPage.DeviceLogo.bitmapPath";


        /// <summary>Path of the connection status attribute.</summary>
        protected const string CONNECTION_STATUS_PATH = @"TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        #region Texts of the extra-information
        /// <summary>
        /// Bit indices passed to RegisterUtilities.GetBitState by UpdateStatusBarMessage. CONFMODE
        /// is tested on that method's first register argument and the others on its second, so
        /// READY and CONFMODE both being index 0 still refer to different registers.
        /// </summary>
        private const ushort CONFMODE = 0;
        private const ushort TRIPPED = 4;
        private const ushort FAULTDETECTED = 2;
        private const ushort MOTORRUNNING = 7;
        private const ushort MOTORSTARTING = 15;
        private const ushort WARNINGDETECTED = 3;
        private const ushort READY = 0;
        private const string STATUS_CONF = "In configuration mode";
        private const string STATUS_TRIP = "Tripped";
        private const string STATUS_FAULT = "Fault detected";
        private const string STATUS_RUN = "Motor running";
        private const string STATUS_START = "Motor starting";
        private const string STATUS_WARNING = "Warning detected";
        private const string STATUS_READY = "Ready";
        #endregion

        #region Texts of the extra-information
        /// <summary>
        /// Attribute path looked up in the system device's extra-data parameters manager; the
        /// attribute found there is the target that UpdateStatusBarMessage writes the status text
        /// into.
        /// </summary>
        private const string DEVICE_STATUSPATH = "MDL#Environment|CFG#DTMStatusBar|PRM#DeviceStatus_Area|ATB#label.Text";
        #endregion

        /// <summary>
        /// Compared for exact equality in the firmware-cell branch and in UpdateDeviceLogoInfos,
        /// but by substring in UpdateControlUnitSettings. For example, LUCA12BL passes the Contains
        /// test yet fails the equality test.
        /// </summary>
        private const string CONTROL_UNIT_REFERENCE_LUCA = "LUCA";
        private const string CONTROL_UNIT_REFERENCE_LUCB = "LUCB";

        /// <summary>
        /// Key of the controller in SystemDeviceBrick.SubDevices, plus the model, configuration and
        /// attribute names used to reach its parameters. Each lookup chains
        /// GetModel(VAR_DEVICEPARAMETERS).GetConfiguration(CONFIGURATION1).GetParameter(id) and
        /// then reads the attribute named VAR_VALUE.
        /// </summary>
        private const string CONTROLLER_SUBDEVICEKEY = "CONTROLUNIT";
        private const string VAR_DEVICEPARAMETERS = "DeviceParameters";
        private const string CONFIGURATION1 = "conf1";
        private const string VAR_VALUE = "Value";

        /// <summary>
        /// Controller parameter identifiers: 00096 receives the value derived from the control unit
        /// reference. The three dummy parameters receive the lower and upper bounds parsed from the
        /// current range label.
        /// </summary>
        private const string PARAM_00096 = "00096";
        private const string PARAM_00096_DummyFLCMin = "00096_DummyFLCMin";
        private const string PARAM_00096_DummyFLCMax = "00096_DummyFLCMax";
        private const string PARAM_00611_DummyFLCMin = "00611_DummyFLCMin";

        /// <summary>
        /// Current range texts chosen by UpdateControlUnitSettings. The notification handler later
        /// parses the first number and the first number after the dash from whichever text is
        /// shown, so each must keep the 'min - max' shape with a dash.
        /// </summary>
        private const string LABEL_CURRENT_RANGE_VALUE_015_060 = "0.15A - 0.6A";
        private const string LABEL_CURRENT_RANGE_VALUE_035_140 = "0.35A - 1.4A";
        private const string LABEL_CURRENT_RANGE_VALUE_125_500 = "1.25A - 5.0A";
        private const string LABEL_CURRENT_RANGE_VALUE_300_1200 = "3.0A  - 12.0A";
        private const string LABEL_CURRENT_RANGE_VALUE_450_1800 = "4.5A  - 18.0A";
        private const string LABEL_CURRENT_RANGE_VALUE_800_3200 = "8.0A  - 32.0A";

        /// <summary>
        /// Motor class and phase count texts; UpdateControlUnitSettings sets them together with the
        /// current range, in the same branch.
        /// </summary>
        private const string LABEL_MOTOR_CLASS_VALUE_10 = "10";
        private const string LABEL_MOTOR_CLASS_VALUE_5_30 = "5-30";

        private const string LABEL_PHASE_NUMBER_VALUE_1_3 = "1 or 3";
        private const string LABEL_PHASE_NUMBER_VALUE_3 = "3";

        /// <summary>
        /// Written to labelSoftWareRelease on Load as is, without going through the resource
        /// manager.
        /// </summary>
        private const string LABEL_SOFTWARE_RELEASE = "TeSys U Software Version";

        /// <summary>
        /// String key registered with the linker in place of a grid cell. Notifications for it
        /// arrive with a string objectId, so they pass every cell branch and reach only the
        /// device-information update and Refresh.
        /// </summary>
        private const string DEVICE_BITMAP_STRINGID = "DeviceBitmap";
        private const string DEVICE_LOGO_BITMAP_PATH = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#LocalizableDatas|CFG#DeviceView.TabsPanel.TopologyPanel|ATB#topologyTabPage.DeviceLogo.bitmapPath";

        private const string DEVICEINFO_SUBDEVICEKEY = "DEVICE_INFORMATION";

        /// <summary>
        /// Last control unit reference received for row 3. UpdateDeviceLogoInfos resets it to LUCM
        /// unless it is exactly LUCA or LUCB, then joins it with moduleUnitInfo to build the logo
        /// file name.
        /// </summary>
        private string controlUnitInfo = string.Empty;

        /// <summary>
        /// Last module reference received for row 5. It stays empty until the first module
        /// notification, so a logo built before then is named like 'LUCM+.png'.
        /// </summary>
        private string moduleUnitInfo = string.Empty;

        /// <summary>Logical path of the BASE reference selected item.</summary>
        private const string BASE_REFERENCE_SELECTED_ITEM_PATH = @"TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#BASE_Current|PRM#BASE_Identification|ATB#BASE_CommercialReference";

        /// <summary>Logical path of the controller reference selected item.</summary>
        private const string CONTROLUNIT_REFERENCE_SELECTED_ITEM_PATH = @"TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#CONTROLUNIT_Current|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_CommercialReference";

        /// <summary>Logical path of the controller firmware version selected item.</summary>
        private const string CONTROLUNIT_FIRMWARE_VERSION_SELECTED_ITEM_PATH = @"TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#CONTROLUNIT_Current|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_FirmwareVersion";

        /// <summary>Logical path of the module reference selected item.</summary>
        private const string MODULE_REFERENCE_SELECTED_ITEM_PATH = @"TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#MODULE_Current|PRM#MODULE_Identification|ATB#MODULE_CommercialReference";

        /// <summary>Logical path of the module firmware version selected item.</summary>
        private const string MODULE_FIRMWARE_VERSION_SELECTED_ITEM_PATH = @"TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#MODULE_Current|PRM#MODULE_Identification|ATB#MODULE_FirmwareVersion";



        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Caption labels, localised in TeSysUTopologyInformationPanel_Load; the section captions
        /// get a trailing colon there.
        /// </summary>
        private Label labelBase;
        private Label labelCharacteristics;
        private Label labelStructure;
        private Label labelConfigurations;
        private Label labelSoftWareRelease;
        private Label labelSoftwareValue;

        /// <summary>
        /// Read-only grid. The constructor gives it six rows: rows 1, 3 and 5 hold base, control
        /// unit and module data, and rows 0, 2 and 4 stay blank.
        /// </summary>
        private DataGridView dataGridViewStructure;
        private DataGridViewTextBoxColumn ColumnDeviceType;
        private DataGridViewTextBoxColumn ColumnReference;
        private DataGridViewTextBoxColumn ColumnFirmwareVersion;
        
        /// <summary>
        /// The ...Value labels receive their text from UpdateBaseSettings,
        /// UpdateControlUnitSettings and UpdateModuleSettings, and the constructor sets
        /// labelSoftwareValue.
        /// </summary>
        private Label labelControlUnit;
        private Label labelCurrentrange;
        private Label labelPhasenumber;
        private Label labelMotorclass;
        private Label labelNetworkprotocol;
        private Label labelNetworkprotocolValue;
        private Label labelMotorclassValue;
        private Label labelPhasenumberValue;
        private Label labelCurrentrangeValue;
        private Label labelControlUnitValue;
        private Label labelBaseValue;

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose (disposing true), while
            // the base call runs in both the explicit and the finalizer path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Accessors

        /// <summary>
        /// Label CharacteristicsLabel.Text accessor.
        /// </summary>
        public string CharacteristicsLabel
        {
            get
            {
                // Each accessor returns the live Text of one label, so the value reflects the
                // latest notification or the Load localisation, not a cached copy.
                return this.labelCharacteristics.Text;
            }
        }

        /// <summary>
        /// Label CurrentRangeLabel.Text accessor.
        /// </summary>
        public string CurrentRangeLabel
        {
            get
            {
                return this.labelBase.Text;
            }
        }


        /// <summary>
        /// Label ConfigurationsLabel.Text accessor.
        /// </summary>
        public string ConfigurationsLabel
        {
            get
            {
                return this.labelConfigurations.Text;
            }
        }


        /// <summary>
        /// Label SoftwareReleaseLabel.Text accessor.
        /// </summary>
        public string SoftwareReleaseLabel
        {
            get
            {
                return this.labelSoftWareRelease.Text;
            }
        }

        /// <summary>
        /// Label SoftwareReleaseValue.Text accessor.
        /// </summary>
        public string SoftwareReleaseValue
        {
            get
            {
                return this.labelSoftwareValue.Text;
            }
        }



        /// <summary>
        /// Label BaseLabel.Text accessor.
        /// </summary>
        public string BaseLabel
        {
            get
            {
                return this.labelBase.Text;
            }
        }
        /// <summary>
        ///  BaseValue.Text accessor.
        /// </summary>
        public string BaseValue
        {
            get
            {
                return this.labelBaseValue.Text;
            }
        }
        /// <summary>
        /// Label ContolUnitLabel.Text accessor.
        /// </summary>
        public string ContolUnitLabel
        {
            get
            {
                return this.labelControlUnit.Text;
            }
        }

        /// <summary>
        /// ControlUnitValue.Text accessor.
        /// </summary>
        public string ContolUnitValue
        {
            get
            {
                return this.labelControlUnitValue.Text;
            }
        }




        /// <summary>
        /// Label CurrentrangeLabel.Text accessor.
        /// </summary>
        public string CurrentrangeLabel
        {
            get
            {
                return this.labelCurrentrange.Text;
            }
        }

        /// <summary>
        ///  CurrentrangeValue.Text accessor.
        /// </summary>
        public string CurrentrangeValue
        {
            get
            {
                return this.labelCurrentrangeValue.Text;
            }
        }

        /// <summary>
        /// Label PhaseNumberLabel.Text accessor.
        /// </summary>
        public string PhaseNumberLabel
        {
            get
            {
                return this.labelPhasenumber.Text;
            }
        }

        /// <summary>
        ///  PhaseNumberValue.Text accessor.
        /// </summary>
        public string PhaseNumberValue
        {
            get
            {
                return this.labelPhasenumberValue.Text;
            }
        }


        /// <summary>
        /// Label MotorClassLabel.Text accessor.
        /// </summary>
        public string MotorClassLabel
        {
            get
            {
                return this.labelMotorclass.Text;
            }
        }

        /// <summary>
        ///  MotorClassValue.Text accessor.
        /// </summary>
        public string MotorClassValue
        {
            get
            {
                return this.labelMotorclassValue.Text;
            }
        }


        /// <summary>
        /// Label NetWorkprotocolLabel.Text accessor.
        /// </summary>
        public string NetWorkprotocolLabel
        {
            get
            {
                return this.labelNetworkprotocol.Text;
            }
        }

        /// <summary>
        ///  NetWorkprotocolValue.Text accessor.
        /// </summary>
        public string NetWorkprotocolValue
        {
            get
            {
                return this.labelNetworkprotocolValue.Text;
            }
        }



        /// <summary>
        /// The headers text table contained in the Structure  data topology grid
        /// </summary>
        public IList<string> StructureColumnHeaders
        {
            // Builds a new list on every get from the three column headers, so callers receive a
            // snapshot. The texts are the localised headers once Load has run.
            get
            {
                List<string> headerText = new List<string>();
                headerText.Add(this.dataGridViewStructure.Columns[0].HeaderText);
                headerText.Add(this.dataGridViewStructure.Columns[1].HeaderText);
                headerText.Add(this.dataGridViewStructure.Columns[2].HeaderText); ;
                return headerText;
            }
        }

        /// <summary>
        /// The number of rows in the StructureDataGridView
        /// </summary>
        public int StructureRowsCount
        {
            // Six after construction, because AllowUserToAddRows is false and no extra new-row
            // line is appended.
            get
            {
                return this.dataGridViewStructure.Rows.Count;
            }
        }

        /// <summary>
        /// Provide the values contained in the selected row
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public IList<string> GetStructureRowCells(int row)
        {
            // Always returns three entries, one per column; blank cells and out-of-range rows give
            // empty strings.
            List<string> rowContent = new List<string>();
            rowContent.Add(GetStructureCellValue(row, 0));
            rowContent.Add(GetStructureCellValue(row, 1));
            rowContent.Add(GetStructureCellValue(row, 2));
            return rowContent;
        }

        /// <summary>
        /// Provide the value of a specific structure topology data grid cell (string empty if not defined)
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        private string GetStructureCellValue(int row, int column)
        {
            // Out-of-range rows and null cell values both give the empty string. Only the row is
            // range-checked, so column must stay within 0 to 2.
            string value = string.Empty;
            if ((row >= 0) && (row < dataGridViewStructure.Rows.Count) && (dataGridViewStructure.Rows[row].Cells[column].Value != null))
            {
                value = dataGridViewStructure.Rows[row].Cells[column].Value.ToString();
            }
            return value;
        }


        #endregion


        /// <summary>Initialize all the widgets.</summary>
        private void InitializeComponent()
        {



            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TeSysUTopologyInformationPanel));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.labelBase = new System.Windows.Forms.Label();
            this.dataGridViewStructure = new System.Windows.Forms.DataGridView();
            this.ColumnDeviceType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnReference = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFirmwareVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelCharacteristics = new System.Windows.Forms.Label();
            this.labelStructure = new System.Windows.Forms.Label();
            this.labelConfigurations = new System.Windows.Forms.Label();
            this.labelSoftWareRelease = new System.Windows.Forms.Label();
            this.labelSoftwareValue = new System.Windows.Forms.Label();
            this.labelControlUnit = new System.Windows.Forms.Label();
            this.labelCurrentrange = new System.Windows.Forms.Label();
            this.labelPhasenumber = new System.Windows.Forms.Label();
            this.labelMotorclass = new System.Windows.Forms.Label();
            this.labelNetworkprotocol = new System.Windows.Forms.Label();
            this.labelNetworkprotocolValue = new System.Windows.Forms.Label();
            this.labelMotorclassValue = new System.Windows.Forms.Label();
            this.labelPhasenumberValue = new System.Windows.Forms.Label();
            this.labelCurrentrangeValue = new System.Windows.Forms.Label();
            this.labelControlUnitValue = new System.Windows.Forms.Label();
            this.labelBaseValue = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewStructure)).BeginInit();
            this.SuspendLayout();

            //
            // labelBase
            //
            this.labelBase.BackColor = System.Drawing.Color.Transparent;
            this.labelBase.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.labelBase, "labelBase");
            this.labelBase.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelBase.Name = "labelBase";

            // 
            // dataGridViewStructure
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewStructure.AllowUserToAddRows = false;
            this.dataGridViewStructure.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewStructure.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridViewStructure.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridViewStructure.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridViewStructure.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridViewStructure.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewStructure.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewStructure.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewStructure.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.ColumnDeviceType, this.ColumnReference, this.ColumnFirmwareVersion });
            // Set once the columns are there: Mono sizes every column to its cells while a column is added, before the new row holds a cell for it.
            this.dataGridViewStructure.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            resources.ApplyResources(this.dataGridViewStructure, "dataGridViewStructure");
            this.dataGridViewStructure.EnableHeadersVisualStyles = false;
            this.dataGridViewStructure.GridColor = Color.FromArgb(242, 242, 242);
            this.dataGridViewStructure.MultiSelect = false;
            this.dataGridViewStructure.Name = "dataGridViewStructure";
            this.dataGridViewStructure.ReadOnly = true;
            this.dataGridViewStructure.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.dataGridViewStructure.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewStructure.RowHeadersVisible = false;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewStructure.RowsDefaultCellStyle = dataGridViewCellStyle4;
            // 
            // ColumnDeviceType
            // 
            resources.ApplyResources(this.ColumnDeviceType, "ColumnDeviceType");
            this.ColumnDeviceType.Name = "ColumnDeviceType";
            this.ColumnDeviceType.ReadOnly = true;
            // 
            // ColumnReference
            // 
            this.ColumnReference.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.ColumnReference, "ColumnReference");
            this.ColumnReference.Name = "ColumnReference";
            this.ColumnReference.ReadOnly = true;
            // 
            // ColumnFirmwareVersion
            // 
            this.ColumnFirmwareVersion.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.ColumnFirmwareVersion, "ColumnFirmwareVersion");
            this.ColumnFirmwareVersion.Name = "ColumnFirmwareVersion";
            this.ColumnFirmwareVersion.ReadOnly = true;
            // 
            // labelCharacteristics
            // 
            this.labelCharacteristics.BackColor = System.Drawing.Color.Transparent;
            this.labelCharacteristics.ForeColor = System.Drawing.Color.FromArgb(39, 181, 229);
            resources.ApplyResources(this.labelCharacteristics, "labelCharacteristics");
            this.labelCharacteristics.MinimumSize = new System.Drawing.Size(131, 25);
            this.labelCharacteristics.Name = "labelCharacteristics";
            // 
            // labelStructure
            // 
            this.labelStructure.BackColor = System.Drawing.Color.Transparent;
            this.labelStructure.ForeColor = System.Drawing.Color.FromArgb(39, 181, 229);
            resources.ApplyResources(this.labelStructure, "labelStructure");
            this.labelStructure.MinimumSize = new System.Drawing.Size(131, 25);
            this.labelStructure.Name = "labelStructure";
            // 
            // labelConfigurations
            // 
            this.labelConfigurations.BackColor = System.Drawing.Color.Transparent;
            this.labelConfigurations.ForeColor = System.Drawing.Color.FromArgb(39, 181, 229);
            resources.ApplyResources(this.labelConfigurations, "labelConfigurations");
            this.labelConfigurations.Name = "labelConfigurations";
            // 
            // labelSoftWareRelease
            // 
            this.labelSoftWareRelease.BackColor = System.Drawing.Color.Transparent;
            this.labelSoftWareRelease.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.labelSoftWareRelease, "labelSoftWareRelease");
            this.labelSoftWareRelease.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelSoftWareRelease.Name = "labelSoftWareRelease";
            // 
            // labelSoftwareValue
            // 
            resources.ApplyResources(this.labelSoftwareValue, "labelSoftwareValue");
            this.labelSoftwareValue.BackColor = System.Drawing.Color.Transparent;
            this.labelSoftwareValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelSoftwareValue.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelSoftwareValue.Name = "labelSoftwareValue";


            // 
            // labelControlUnit
            // 
            this.labelControlUnit.BackColor = System.Drawing.Color.Transparent;
            this.labelControlUnit.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.labelControlUnit, "labelControlUnit");
            this.labelControlUnit.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelControlUnit.Name = "labelControlUnit";
            // 
            // labelCurrentrange
            // 
            this.labelCurrentrange.BackColor = System.Drawing.Color.Transparent;
            this.labelCurrentrange.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.labelCurrentrange, "labelCurrentrange");
            this.labelCurrentrange.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelCurrentrange.Name = "labelCurrentrange";
            // 
            // labelPhasenumber
            // 
            this.labelPhasenumber.BackColor = System.Drawing.Color.Transparent;
            this.labelPhasenumber.ForeColor = System.Drawing.SystemColors.ControlText;
            resources.ApplyResources(this.labelPhasenumber, "labelPhasenumber");
            this.labelPhasenumber.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelPhasenumber.Name = "labelPhasenumber";
            // 
            // labelMotorclass
            // 
            resources.ApplyResources(this.labelMotorclass, "labelMotorclass");
            this.labelMotorclass.BackColor = System.Drawing.Color.Transparent;
            this.labelMotorclass.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelMotorclass.MaximumSize = new System.Drawing.Size(158, 35);
            this.labelMotorclass.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelMotorclass.Name = "labelMotorclass";
            // 
            // labelNetworkprotocol
            // 
            resources.ApplyResources(this.labelNetworkprotocol, "labelNetworkprotocol");
            this.labelNetworkprotocol.BackColor = System.Drawing.Color.Transparent;
            this.labelNetworkprotocol.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelNetworkprotocol.MaximumSize = new System.Drawing.Size(250, 35);
            this.labelNetworkprotocol.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelNetworkprotocol.Name = "labelNetworkprotocol";
            // 
            // labelNetworkprotocolValue
            // 
            resources.ApplyResources(this.labelNetworkprotocolValue, "labelNetworkprotocolValue");
            this.labelNetworkprotocolValue.BackColor = System.Drawing.Color.Transparent;
            this.labelNetworkprotocolValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelNetworkprotocolValue.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelNetworkprotocolValue.Name = "labelNetworkprotocolValue";
            // 
            // labelMotorclassValue
            // 
            resources.ApplyResources(this.labelMotorclassValue, "labelMotorclassValue");
            this.labelMotorclassValue.BackColor = System.Drawing.Color.Transparent;
            this.labelMotorclassValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelMotorclassValue.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelMotorclassValue.Name = "labelMotorclassValue";
            // 
            // labelPhasenumberValue
            // 
            resources.ApplyResources(this.labelPhasenumberValue, "labelPhasenumberValue");
            this.labelPhasenumberValue.BackColor = System.Drawing.Color.Transparent;
            this.labelPhasenumberValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelPhasenumberValue.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelPhasenumberValue.Name = "labelPhasenumberValue";
            // 
            // labelCurrentrangeValue
            // 
            resources.ApplyResources(this.labelCurrentrangeValue, "labelCurrentrangeValue");
            this.labelCurrentrangeValue.BackColor = System.Drawing.Color.Transparent;
            this.labelCurrentrangeValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelCurrentrangeValue.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelCurrentrangeValue.Name = "labelCurrentrangeValue";
            // 
            // labelControlUnitValue
            // 
            resources.ApplyResources(this.labelControlUnitValue, "labelControlUnitValue");
            this.labelControlUnitValue.BackColor = System.Drawing.Color.Transparent;
            this.labelControlUnitValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelControlUnitValue.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelControlUnitValue.Name = "labelControlUnitValue";
            // 
            // labelBaseValue
            // 
            resources.ApplyResources(this.labelBaseValue, "labelBaseValue");
            this.labelBaseValue.BackColor = System.Drawing.Color.Transparent;
            this.labelBaseValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelBaseValue.MinimumSize = new System.Drawing.Size(158, 25);
            this.labelBaseValue.Name = "labelBaseValue";
            //
            // TeSysUTopologyInformationPanel
            //
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.labelNetworkprotocolValue);
            this.Controls.Add(this.labelMotorclassValue);
            this.Controls.Add(this.labelPhasenumberValue);
            this.Controls.Add(this.labelCurrentrangeValue);
            this.Controls.Add(this.labelControlUnitValue);
            this.Controls.Add(this.labelBaseValue);
            this.Controls.Add(this.labelNetworkprotocol);
            this.Controls.Add(this.labelMotorclass);
            this.Controls.Add(this.labelPhasenumber);
            this.Controls.Add(this.labelCurrentrange);
            this.Controls.Add(this.labelControlUnit);
            this.Controls.Add(this.labelSoftwareValue);
            this.Controls.Add(this.labelSoftWareRelease);
            this.Controls.Add(this.labelConfigurations);
            this.Controls.Add(this.labelStructure);
            this.Controls.Add(this.labelCharacteristics);
            this.Controls.Add(this.dataGridViewStructure);

            this.Controls.Add(this.labelBase);

            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "TeSysUTopologyInformationPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.Load += new System.EventHandler(this.TeSysUTopologyInformationPanel_Load);
            (this.dataGridViewStructure as System.ComponentModel.ISupportInitialize).EndInit();

            this.ResumeLayout(false);
            this.PerformLayout();

        }


        /// <summary>
        /// Create a new <see cref="TeSysUTopologyInformationPanel"/> widget.
        /// </summary>
        public TeSysUTopologyInformationPanel()
        {
            // InitializeComponent has to run first so the grid, its columns and the labels exist
            // before rows are added and handlers attached.
            InitializeComponent();
            // Clears any designer rows, then adds exactly six. The linker registrations and every
            // handler address cells by the fixed indices 1, 3 and 5, so changing this count or the
            // row order breaks those links.
            dataGridViewStructure.Rows.Clear();
            dataGridViewStructure.Rows.Add(6);

            // Resources are read in the current UI culture only when it is one of five specific
            // cultures; any other, including a neutral one such as 'fr', falls back to en-US. Load
            // and the Update*Settings methods repeat this test, while some lookups elsewhere pass
            // CurrentUICulture directly.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            if (culture.Name != "de-DE" && culture.Name != "fr-FR" && culture.Name != "it-IT" && culture.Name != "es-ES" && culture.Name != "en-US")
                culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
            // Column 0 of the data rows gets the localised part name; columns 1 and 2 are filled
            // later through the linker and the notification handler.
            dataGridViewStructure.Rows[1].Cells[0].Value = TeSysUResources.Properties.Resources.ResourceManager.GetString("SLOTID_BASE", culture);
            dataGridViewStructure.Rows[3].Cells[0].Value = TeSysUResources.Properties.Resources.ResourceManager.GetString("SLOTID_CONTROLUNIT", culture);

            dataGridViewStructure.Rows[5].Cells[0].Value = TeSysUResources.Properties.Resources.ResourceManager.GetString("SLOTID_MODULE", culture);

            // These handlers keep the grid sized to its content: width follows the column widths,
            // and height follows the row heights and the header height.
            dataGridViewStructure.ColumnWidthChanged += OnColumnWithChanged;
            dataGridViewStructure.ColumnHeadersHeightChanged += new EventHandler(dataGridViewStructure_ColumnHeadersHeightChanged);
            dataGridViewStructure.RowHeightChanged += OnRowHeightChanged;
            this.labelSoftwareValue.Text = this.GetType().Assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// Pads only the second dot-separated part to two digits: '1.2.3' becomes '1.02.3', '1.12'
        /// stays unchanged, and a string without dots comes back as is. If anything throws, such as
        /// Split on a null input, the input is returned unchanged.
        /// </summary>
        private string FormatVersionNumber(string inVersionNumber)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                string[] splitversion = inVersionNumber.Split('.');

                for (int i = 0; i < splitversion.Length; i++)
                {
                    if (i == 1 && splitversion[i].Length == 1)
                    {
                        sb.Append("0" + splitversion[i]);
                    }
                    else
                    {
                        sb.Append(splitversion[i]);
                    }

                    if (i != splitversion.Length - 1)
                    {
                        sb.Append(".");
                    }
                }
            }
            catch
            {
                return inVersionNumber;
            }
            return sb.ToString();
        }
        /// <summary>
        /// A header height change needs the same total-height recalculation as a row height change,
        /// so the row handler is reused with null arguments, which it never reads.
        /// </summary>
        private void dataGridViewStructure_ColumnHeadersHeightChanged(object sender, EventArgs e)
        {
            OnRowHeightChanged(null, null);
        }

        /// <summary>
        /// Re-compute the widget height when the row height changed (to avoid user scroll bars)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRowHeightChanged(object sender, DataGridViewRowEventArgs e)
        {
            // Sums the heights of all rows and adds the header height. With six rows of 22 pixels
            // and a 25-pixel header, the grid becomes 157 pixels high, enough to show every row
            // without a vertical scroll bar.
            int dataGridViewStructureHeight = 0;
            for (int i = 0; i < this.dataGridViewStructure.Rows.Count; i++)
            {
                dataGridViewStructureHeight += this.dataGridViewStructure.Rows[i].Height;
            }

            this.dataGridViewStructure.Height = this.dataGridViewStructure.ColumnHeadersHeight + dataGridViewStructureHeight;
        }





        /// <summary>
        /// Update the information panel widget dimensions when grid size changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnColumnWithChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Sums the column widths and sizes the grid and the panel to match. Columns of 120,
            // 150 and 90 give 360, so the grid is 360 wide, and a grid at Left 20 makes the panel
            // 380 wide.
            int dataGridViewStructureWidth = 0;
            for (int i = 0; i < this.dataGridViewStructure.Columns.Count; i++)
            {
                dataGridViewStructureWidth += this.dataGridViewStructure.Columns[i].Width;
            }
            this.dataGridViewStructure.Width = dataGridViewStructureWidth;
            this.Width = this.dataGridViewStructure.Left + dataGridViewStructureWidth;
        }


        /// <summary>
        /// Removes the cell and logo links before the base unloads, mirroring the registrations
        /// made in SetKernel.
        /// </summary>
        public override void Unload()
        {
            this.LinkTeSysUTopologyInformationInterface(false);
            base.Unload();
        }
        /// <summary>
        /// Links are registered only after base.SetKernel has run, so a notification arriving
        /// through them finds the base already holding the kernel that the handlers read through
        /// this.kernel.
        /// </summary>
        public override void SetKernel(IKernel kernel)
        {
            base.SetKernel(kernel);
            this.LinkTeSysUTopologyInformationInterface(true);
            
        }



        /// <summary>
        /// read the device version number int the module
        /// in the register 
        /// </summary>
        /// <returns>computed version</returns>
        private string ReadRegisterForModuleVersion()
        {
            // Returns the module firmware register as a decimal string, for example '23' for a
            // value of 23. It returns empty when the system device is not found, no read helper is
            // created, or the read reports failure.
            string Result = string.Empty;
            RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDeviceBrick = this.kernel.ElementsProvider.GetElement<RENLAVO.SysDev.Architecture.SystemDeviceBrick>(SYSTEMDEVICE_PATH);
            IReadWriteUtils readWriteUtils = null;
            ushort FirmwareVersion = 0;

            if (systemDeviceBrick != null)
            {
                readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDeviceBrick);
                 
            } 

            // Connect and disconnect bracket a single register read. The disconnect runs whether
            // the read succeeds or not, but an exception thrown by the read skips it.
            if (readWriteUtils != null)
            {
                readWriteUtils.ConnectToDevice();
                if (readWriteUtils.ReadNetworkFirmwareVersionRegister(ref FirmwareVersion))
                {
                    Result = FirmwareVersion.ToString();
                    
                }
                 
                readWriteUtils.DisconnectFromDevice();
            }
            return Result;
        }

        /// <summary>
        /// Link unlink the internal library widgets/parameters connexions.
        /// </summary>
        /// <param name="linkState"></param>
        private void LinkTeSysUTopologyInformationInterface(bool linkState)
        {
            // Binds cell (1,1) to the base reference, (3,1) and (3,2) to the control unit
            // reference and firmware, and (5,1) to the module reference. Cell (5,2) is bound to
            // the connection status attribute, whose value 1 makes the handler read the module
            // firmware from the device.
            if (linkState)
            {
                this.Linker.RegisterLink(this.dataGridViewStructure.Rows[1].Cells[1], BASE_REFERENCE_SELECTED_ITEM_PATH);
                this.Linker.RegisterLink(this.dataGridViewStructure.Rows[3].Cells[1], CONTROLUNIT_REFERENCE_SELECTED_ITEM_PATH);
                this.Linker.RegisterLink(this.dataGridViewStructure.Rows[3].Cells[2], CONTROLUNIT_FIRMWARE_VERSION_SELECTED_ITEM_PATH);
                this.Linker.RegisterLink(this.dataGridViewStructure.Rows[5].Cells[1], MODULE_REFERENCE_SELECTED_ITEM_PATH);
                this.Linker.RegisterLink(this.dataGridViewStructure.Rows[5].Cells[2], CONNECTION_STATUS_PATH);
                this.Linker.RegisterLink(DEVICE_BITMAP_STRINGID, DEVICE_LOGO_BITMAP_PATH);
            }
            else
            {
                // Unregisters the same six keys. The cell objects must be the instances registered
                // in SetKernel, which holds as long as the rows are not cleared or recreated in
                // between.
                this.Linker.UnRegisterLink(this.dataGridViewStructure.Rows[1].Cells[1]);
                this.Linker.UnRegisterLink(this.dataGridViewStructure.Rows[3].Cells[1]);
                this.Linker.UnRegisterLink(this.dataGridViewStructure.Rows[3].Cells[2]);
                this.Linker.UnRegisterLink(this.dataGridViewStructure.Rows[5].Cells[1]);
                this.Linker.UnRegisterLink(this.dataGridViewStructure.Rows[5].Cells[2]);
                this.Linker.UnRegisterLink(DEVICE_BITMAP_STRINGID);
            }
        }

        /// <summary>
        /// Widget notification for specific data change.
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="newValue"></param>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
          
            // Any exception inside is swallowed by the empty catch. That also skips the
            // device-information update and the Refresh at the end, so labels and attributes can
            // be left partly updated.
            try
            {
               

                // A null id or value skips both stages but still reaches the device-information
                // update and the Refresh.
                if (objectId != null && newValue != null)
                {
                    // First stage: a string value for a grid cell is written into that cell, then
                    // the cell's identity selects the follow-up work.
                    if ((objectId is DataGridViewCell) && (newValue is string))
                    {                    
                        (objectId as DataGridViewCell).Value = newValue.ToString();
                        if (objectId == this.dataGridViewStructure.Rows[1].Cells[1])
                        {
                            // The literal 'empty' is replaced in the cell by the localised unknown
                            // text. UpdateBaseSettings still receives 'empty', which contains
                            // neither LUS nor LUB, so the base label shows unknown as well.
                            if(newValue.ToString()== INVARIANT_EMPTY_ITEM)
                            {
                                this.dataGridViewStructure.Rows[1].Cells[1].Value = TeSysUResources.Properties.Resources.ResourceManager.GetString("DDT_NETID_UNKNOWN", Thread.CurrentThread.CurrentUICulture);
                            }
                            this.UpdateBaseSettings(newValue.ToString());
                        }
                        else if (objectId == this.dataGridViewStructure.Rows[3].Cells[1])
                        {
                            // The labels are updated before the second stage below, which parses
                            // the current range label this call has just set.
                            this.UpdateControlUnitSettings(newValue.ToString());
                            controlUnitInfo = newValue.ToString();
                            this.UpdateDeviceLogoInfos();
                        }
                        else if (objectId == this.dataGridViewStructure.Rows[3].Cells[2])
                        {
                            // For a control unit named exactly LUCA or LUCB, the firmware cell is
                            // blanked after the linker writes it, matching the blanking in
                            // UpdateControlUnitSettings.
                            if ((this.dataGridViewStructure.Rows[3].Cells[1].Value.ToString() == CONTROL_UNIT_REFERENCE_LUCA) ||
                                (this.dataGridViewStructure.Rows[3].Cells[1].Value.ToString() == CONTROL_UNIT_REFERENCE_LUCB))
                            {
                                this.dataGridViewStructure.Rows[3].Cells[2].Value = string.Empty;
                            }
                        }
                        else if (objectId == this.dataGridViewStructure.Rows[5].Cells[1])
                        {
                            // On a module change, the labels, stored reference and logo are
                            // updated first, then the two controller parameters that depend on the
                            // module.
                            this.UpdateModuleSettings(newValue.ToString());
                            moduleUnitInfo = newValue.ToString();
                            this.UpdateDeviceLogoInfos();
                            // update rule base according to module reference
                            UpdateParam61Value(newValue.ToString());
                            UpdateParam681Value(newValue.ToString());
                            
                        }

                    }

                    // Second stage: runs for any value type, including string values already
                    // handled above, so a string control unit reference goes through both stages.
                    if (objectId is DataGridViewCell)
                    {
                        // CONTROL UNIT
                        if (objectId == this.dataGridViewStructure.Rows[3].Cells[1])
                        {
                            // Parameters are changed only when the system device exists, has a
                            // sub-device under key CONTROLUNIT, and that sub-device is a
                            // DeviceBrick.
                            SystemDeviceBrick sysDeviceBrick = this.kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);

                            if (sysDeviceBrick != null)
                            {
                                IDeviceBrick controllerDevice = null;
                                if (sysDeviceBrick != null)
                                {
                                    IAttribute deviceStatus = sysDeviceBrick.extraDataParametersManager.GetAttribute(DEVICE_STATUSPATH);

                                    // If the key is absent, controllerDevice stays null and the
                                    // whole parameter update below is skipped.
                                    if (sysDeviceBrick.SubDevices.ContainsKey(CONTROLLER_SUBDEVICEKEY))
                                        controllerDevice = sysDeviceBrick.SubDevices[CONTROLLER_SUBDEVICEKEY];

                                    {
                                        if (controllerDevice != null && controllerDevice is DeviceBrick)
                                        {
                                            // Each of the four lookups walks the same model and
                                            // configuration chain; a parameter that is not found
                                            // comes back as the null that later checks test.
                                            IParameter configRegister = (controllerDevice as DeviceBrick).parametersManager
                                                                                                            .GetModel(VAR_DEVICEPARAMETERS)
                                                                                                            .GetConfiguration(CONFIGURATION1).GetParameter(PARAM_00096);

                                            IParameter FLCMin = (controllerDevice as DeviceBrick).parametersManager
                                                                                                            .GetModel(VAR_DEVICEPARAMETERS)
                                                                                                            .GetConfiguration(CONFIGURATION1).GetParameter(PARAM_00096_DummyFLCMin);

                                            IParameter FLCMax = (controllerDevice as DeviceBrick).parametersManager
                                                                                                            .GetModel(VAR_DEVICEPARAMETERS)
                                                                                                            .GetConfiguration(CONFIGURATION1).GetParameter(PARAM_00096_DummyFLCMax);

                                            IParameter hmi_FLCMin = (controllerDevice as DeviceBrick).parametersManager
                                                                                                            .GetModel(VAR_DEVICEPARAMETERS)
                                                                                                            .GetConfiguration(CONFIGURATION1).GetParameter(PARAM_00611_DummyFLCMin);
                                            
                                            if (configRegister != null)
                                            {
                                                IExtendedAttribute configRegisterEAValue = configRegister.GetAttribute(VAR_VALUE);
                                                double FIL_COEF = 0.1;
                                                // Matches 'LUC', any character, two letters, digits
                                                // or spaces, then any two characters, anywhere in
                                                // the value. LUCM12BL matches; a bare LUCA is too
                                                // short and leaves 00096 unchanged.
                                                Regex rgx = new Regex(@"LUC.[A-Z 0-9][A-Z 0-9]..");
                                                Match m = rgx.Match(newValue.ToString());
                                                if (m.Success)
                                                {
                                                    // Substring counts from the start of the whole
                                                    // value, not from the match. For LUCM12BL it takes
                                                    // '12'. '1X' writes 14, 'X6' writes 6, and digits
                                                    // are divided by 0.1.
                                                    string start_aff = newValue.ToString().Substring(4, 2);
                                                    if (start_aff == "1X")
                                                    {
                                                        configRegisterEAValue.ChangeFrom(this, "14");
                                                    }
                                                    else if (start_aff == "X6")
                                                    {
                                                        configRegisterEAValue.ChangeFrom(this, "6");
                                                    }
                                                    else if (configRegisterEAValue != null)
                                                    {

                                                        // For '12', 12 / 0.1 gives 120, written as '120'. A
                                                        // pair that is neither digits nor one of the two
                                                        // codes makes float.Parse throw, and the outer catch
                                                        // ends the handler.
                                                        double d = (float.Parse(start_aff) / FIL_COEF);
                                           
                                                        configRegisterEAValue.ChangeFrom(this, d.ToString());
                                                    }

                                                }
                                            }


                                            /* ADDING LIMIT FOR THE RULE BASE ACCORDING TO CONTROL UNIT RATING */
                                            if (FLCMin != null || FLCMax != null || hmi_FLCMin != null)
                                            {
                                                // The three dummy parameters must all exist here,
                                                // since each one's attribute is read once any one of
                                                // them is non-null.
                                                IExtendedAttribute FLCMinEAValue = FLCMin.GetAttribute(VAR_VALUE);
                                                IExtendedAttribute FLCMaxEAValue = FLCMax.GetAttribute(VAR_VALUE);
                                                IExtendedAttribute hmi_FLCMinEAValue = hmi_FLCMin.GetAttribute(VAR_VALUE);

                                                // For '3.0A  - 12.0A', the dash is at index 6 and
                                                // subString is '- 12.0A'. m1 is the first number in
                                                // the whole text, '3.0', and m2 the first number
                                                // after the dash, '12.0'. A text with no dash makes
                                                // Substring(-1) throw into the outer catch.
                                                string cu_title = this.labelCurrentrangeValue.Text;
                                                int pos = cu_title.IndexOf("-");
                                                string subString = cu_title.Substring(pos);
                                                Regex rgx1 = new Regex(@"[0-9]+\.?[0-9]*");
                                                Match m1 = rgx1.Match(cu_title);
                                                Regex rgx2 = new Regex(@"[0-9]+\.?[0-9]*");
                                                Match m2 = rgx2.Match(subString);

                                                // The minimum goes to both 00096_DummyFLCMin and
                                                // 00611_DummyFLCMin and the maximum to
                                                // 00096_DummyFLCMax. A failed match writes an empty
                                                // string, since Match.ToString returns its empty
                                                // Value.
                                                if (FLCMinEAValue != null)
                                                {
                                                    FLCMinEAValue.ChangeFrom(this, m1.ToString());
                                                }
                                                if (FLCMaxEAValue != null)
                                                {
                                                    FLCMaxEAValue.ChangeFrom(this, m2.ToString());
                                                }
                                                if (hmi_FLCMinEAValue != null)
                                                {
                                                    hmi_FLCMinEAValue.ChangeFrom(this, m1.ToString());
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // MODULE UNIT
                        else if (objectId == this.dataGridViewStructure.Rows[5].Cells[2] && int.Parse(newValue.ToString()) ==1)
                        {
                            // Reached when the connection status cell receives a value whose text
                            // parses to 1. A non-numeric value makes int.Parse throw into the
                            // outer catch.
                            string moduleFirmwareVersion = string.Empty;
                            string strFirmwareVersion = this.ReadRegisterForModuleVersion();

                            // Only the first two digits of the decimal register value are used: 23
                            // gives 'V2.3' and 123 gives 'V1.2'. A one-digit value or a failed
                            // read leaves the cell empty.
                            if (strFirmwareVersion.Length >= 2)
                            {
                                String strFW1st = strFirmwareVersion.Substring(0, 1);
                                String strFW2nd = strFirmwareVersion.Substring(1, 1);
                                moduleFirmwareVersion = "V" + strFW1st + "." + strFW2nd;
                            }
                                // Replaces whatever the cell held, including a status value just
                                // written in the first stage, with the formatted firmware text.
                                this.dataGridViewStructure.Rows[5].Cells[2].Value = moduleFirmwareVersion;

                                SystemDeviceBrick sysDeviceBrick = this.kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);

                                if (sysDeviceBrick != null)
                                {
                                    IDeviceBrick controllerDevice = null;
                                    if (sysDeviceBrick != null)
                                    {
                                        IAttribute deviceStatus = sysDeviceBrick.extraDataParametersManager.GetAttribute(DEVICE_STATUSPATH);

                                        if (sysDeviceBrick.SubDevices.ContainsKey(CONTROLLER_SUBDEVICEKEY))
                                            controllerDevice = sysDeviceBrick.SubDevices[CONTROLLER_SUBDEVICEKEY];

                                        if (controllerDevice != null)
                                        {
                                            if (controllerDevice != null && controllerDevice is DeviceBrick &&
                                                controllerDevice is DeviceBrick)
                                            {
                                                // Parameters 00455 and 00601 are dereferenced
                                                // without null checks, so both must exist in the
                                                // controller configuration or the outer catch ends
                                                // the handler.
                                                IExtendedAttribute configRegisterEAValue = (controllerDevice as DeviceBrick).parametersManager
                                                    .GetModel(VAR_DEVICEPARAMETERS)
                                                    .GetConfiguration(CONFIGURATION1)
                                                    .GetParameter("00455").GetAttribute(VAR_VALUE);

                                       
                                                IExtendedAttribute statusEARegisterValue = (controllerDevice as DeviceBrick).parametersManager
                                                    .GetModel(VAR_DEVICEPARAMETERS)
                                                    .GetConfiguration(CONFIGURATION1)
                                                    .GetParameter("00601").GetAttribute(VAR_VALUE);

                                                IParameter ILoadParameter = (controllerDevice as DeviceBrick).parametersManager
                                                    .GetModel(VAR_DEVICEPARAMETERS)
                                                    .GetConfiguration(CONFIGURATION1).GetParameter("00096");

                                                if (ILoadParameter != null)
                                                {
                                                    IExtendedAttribute ILoadEARegisterValue = ILoadParameter.GetAttribute(VAR_VALUE);
                                                }

                                                // The 00601 attribute goes in as the first argument,
                                                // which is tested for the configuration-mode bit.
                                                // The 00455 attribute goes in as the second, tested
                                                // for the state bits, and deviceStatus receives the
                                                // message.
                                                UpdateStatusBarMessage(statusEARegisterValue, configRegisterEAValue, deviceStatus);

                                            }
                                        }
                                    }
                                }
                        }
                    }

              
                }

                // Runs after every notification that does not throw and republishes all label
                // texts, whether or not they changed.
                this.UpdateDeviceInformationTopologyInfo();

                this.Refresh();
            }
            catch
            {
            }
            
        }



        /// <summary>
        /// Update the FM status message according to configRegisterEAValue and statusEARegisterValue
        /// </summary>
        /// <param : configRegisterEAValue></param> configRegisterEAValue
        /// <param : statusEARegisterValue></param> statusEARegisterValue
        /// <param : synchronizedAtt></param> IAttribute synchronizedAtt
        private void UpdateStatusBarMessage(IExtendedAttribute configRegisterEAValue, IExtendedAttribute statusEARegisterValue, IAttribute synchronizedAtt)
        {
            // The configuration-mode bit on the first register wins and returns early. Otherwise
            // the second register is tested in the order tripped, fault, running, starting,
            // warning, ready, so with bits 4 and 7 both set only the trip text is written. If no
            // tested bit is set, the attribute keeps its previous text.
            if (configRegisterEAValue != null)
            {
                // AsObject must return a boxed ushort; any other boxed type makes this unboxing
                // cast throw an InvalidCastException.
                ushort configRegisterEA = (ushort)configRegisterEAValue.AsObject();
                if (RegisterUtilities.GetBitState(configRegisterEA, CONFMODE))
                {
                    // synchronizedAtt is dereferenced without a check, so it must be non-null
                    // whenever a tested bit is set.
                    synchronizedAtt.ChangeFrom(this, TeSysUResources.Properties.Resources.ResourceManager.GetString("STATUS_CONF", Thread.CurrentThread.CurrentUICulture));
                    return;
                }
            }

            if (statusEARegisterValue != null)
            {
                ushort statusEARegister = (ushort)statusEARegisterValue.AsObject();

                if (RegisterUtilities.GetBitState(statusEARegister, TRIPPED))
                {
                    synchronizedAtt.ChangeFrom(this, TeSysUResources.Properties.Resources.ResourceManager.GetString("STATUS_TRIP", Thread.CurrentThread.CurrentUICulture));
                  
                }
                else if (RegisterUtilities.GetBitState(statusEARegister, FAULTDETECTED))
                {
                    synchronizedAtt.ChangeFrom(this, TeSysUResources.Properties.Resources.ResourceManager.GetString("STATUS_FAULT", Thread.CurrentThread.CurrentUICulture));
                    
                }
                else if (RegisterUtilities.GetBitState(statusEARegister, MOTORRUNNING))
                {
                    synchronizedAtt.ChangeFrom(this, TeSysUResources.Properties.Resources.ResourceManager.GetString("STATUS_RUN", Thread.CurrentThread.CurrentUICulture));
                }
                else if (RegisterUtilities.GetBitState(statusEARegister, MOTORSTARTING))
                {
                    synchronizedAtt.ChangeFrom(this, TeSysUResources.Properties.Resources.ResourceManager.GetString("STATUS_START", Thread.CurrentThread.CurrentUICulture));
                   
                }
                else if (RegisterUtilities.GetBitState(statusEARegister, WARNINGDETECTED))
                {
                    synchronizedAtt.ChangeFrom(this, TeSysUResources.Properties.Resources.ResourceManager.GetString("STATUS_WARNING", Thread.CurrentThread.CurrentUICulture));
                }
                else if (RegisterUtilities.GetBitState(statusEARegister, READY))
                {
                    synchronizedAtt.ChangeFrom(this, TeSysUResources.Properties.Resources.ResourceManager.GetString("STATUS_READY", Thread.CurrentThread.CurrentUICulture));
                }
            }
        }



        /// <summary>
        /// Update the Overload current - IEEE preload setting factory value  according to module reference at loading
        /// </summary>
        /// <param : moduleReference></param>
        private void UpdateParam681Value(string moduleReference)
        {
            // Finds the controller sub-device the same way as the notification handler. It changes
            // nothing unless parameters 00681, 00681_Enable and 00681_Dummy all exist.
            SystemDeviceBrick sysDeviceBrick = this.kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);

            if (sysDeviceBrick != null)
            {
                IDeviceBrick controllerDevice = null;
                if (sysDeviceBrick != null)
                {
                    if (sysDeviceBrick.SubDevices.ContainsKey(CONTROLLER_SUBDEVICEKEY))
                        controllerDevice = sysDeviceBrick.SubDevices[CONTROLLER_SUBDEVICEKEY];

                    if (controllerDevice != null)
                    {
                        if (controllerDevice != null && controllerDevice is DeviceBrick)
                        {
                      



                            IParameter Register681 = (controllerDevice as DeviceBrick).parametersManager
                                                                                            .GetModel(VAR_DEVICEPARAMETERS)
                                                                                            .GetConfiguration(CONFIGURATION1).GetParameter("00681");

                            IParameter Register681_Enable = (controllerDevice as DeviceBrick).parametersManager
                                                                                            .GetModel(VAR_DEVICEPARAMETERS)
                                                                                            .GetConfiguration(CONFIGURATION1).GetParameter("00681_Enable");

                            IParameter Register681_Dummy = (controllerDevice as DeviceBrick).parametersManager
                                                                                            .GetModel(VAR_DEVICEPARAMETERS)
                                                                                            .GetConfiguration(CONFIGURATION1).GetParameter("00681_Dummy");

                            IExtendedAttribute reg681EA = null;
                            IAttribute reg681_hidden = null;
                            IExtendedAttribute hide681EA = null;
                            IExtendedAttribute reg681_FactorySetting = null;

                            if (Register681 != null && Register681_Enable != null &&  Register681_Dummy!=null)
                            {
                                reg681EA = Register681.GetAttribute(VAR_VALUE);
                                IAttribute reg681FactorySetting = Register681.GetAttribute("FactoryValue");
                                // Hidden is read as a property of the 00681 value attribute; only
                                // the disable branch below writes to it.
                                reg681_hidden = Register681.GetAttribute(VAR_VALUE).GetProperty("Hidden");

                                hide681EA = Register681_Enable.GetAttribute(VAR_VALUE);
                                  
                                IAttribute reg681_EnableFactorySetting = Register681_Enable.GetAttribute("FactoryValue");
                                reg681_FactorySetting = Register681_Dummy.GetAttribute(VAR_VALUE);

                                /* fulfill 681 when 681enable is set to EN_DISABLE */
                                if(hide681EA.AsString().Equals("EN_DISABLE"))
                                {
                                    // When the enable parameter's value text is exactly
                                    // 'EN_DISABLE', 00681 is forced to '0' and its Hidden property
                                    // is set to 'True'. The comparison is ordinal and
                                    // case-sensitive.
                                    reg681EA.ChangeFrom(this, "0");
                                    reg681_hidden.ChangeFrom(this, "True");

                                }
                                else
                                {
                                    // Otherwise 00681 takes the current text of 00681_Dummy, and
                                    // this branch does not touch the Hidden property.
                                    reg681EA.ChangeFrom(this, reg681_FactorySetting.AsString());
                                }

                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Update the Factory Setting Value for Param 61 according to module reference
        /// </summary>
        /// <param : moduleReference></param>
        private void UpdateParam61Value(string moduleReference)
        {
            // Writes a fixed integer into parameter 00061, chosen by exact match of the module
            // reference; an unlisted reference, including an empty one, writes 0.
            // UpdateModuleSettings matches by Contains instead, so LULC033S202 needs its own entry
            // here to get 228.
            SystemDeviceBrick sysDeviceBrick = this.kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);

            if (sysDeviceBrick != null)
            {
                IDeviceBrick controllerDevice = null;
                if (sysDeviceBrick != null)
                {
                    if (sysDeviceBrick.SubDevices.ContainsKey(CONTROLLER_SUBDEVICEKEY))
                        controllerDevice = sysDeviceBrick.SubDevices[CONTROLLER_SUBDEVICEKEY];

                    if (controllerDevice != null)
                    {
                        if (controllerDevice != null && controllerDevice is DeviceBrick)
                        {
                            IParameter reg61 = (controllerDevice as DeviceBrick).parametersManager
                                                                                            .GetModel(VAR_DEVICEPARAMETERS)
                                                                                            .GetConfiguration(CONFIGURATION1).GetParameter("00061");
                            IExtendedAttribute reg61EA = null;
      
                            if (reg61 != null )
                            {
                                reg61EA = reg61.GetAttribute(VAR_VALUE);
                            }
                            if (reg61EA != null)
                            {

                                // Each comparison is exact, so the order of these branches does
                                // not change the outcome. LULC032, LULC033 and LULC033S202 share
                                // the same value in separate branches.
                                if (moduleReference == @"LULC031")
                                {
                                    reg61EA.ChangeFrom(this, 100);
                                }
                                else if (moduleReference == @"LULC032")
                                {
                                    reg61EA.ChangeFrom(this, 228);
                                }
                                else if (moduleReference == @"LULC033")
                                {
                                    reg61EA.ChangeFrom(this, 228);//0x00e4
                                }
                                else if (moduleReference == @"LULC033S202")
                                {
                                    reg61EA.ChangeFrom(this, 228);//0x00e4
                                }
                                else if (moduleReference == @"LULC07")
                                {
                                    reg61EA.ChangeFrom(this, 232);
                                }
                                else if (moduleReference == @"LULC08")
                                {
                                    reg61EA.ChangeFrom(this, 240);
                                }
                                else if (moduleReference == @"LULC09")
                                {
                                    reg61EA.ChangeFrom(this, 243);
                                }
                                else if (moduleReference == @"LULC15")
                                {
                                    reg61EA.ChangeFrom(this, 241);
                                }
                                else if (moduleReference == @"LUFC14")
                                {
                                    reg61EA.ChangeFrom(this, 114);
                                }
                                else
                                {
                                    reg61EA.ChangeFrom(this, 0);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Function updating the logo topology Infos: FM, CU and the Module 
        /// </summary>
        private void UpdateDeviceLogoInfos()
        {

            // Builds '<control unit>+<module>.png' under Bitmaps\TeSysU, writes it to two bitmap
            // attributes, and writes '<control unit>+<module>' as the device reference. Control
            // unit LUCM12BL with module LULC032 gives Bitmaps\TeSysU\LUCM+LULC032.png and
            // reference LUCM+LULC032.
            string chemin = string.Empty;


            // Only the exact strings LUCA and LUCB are kept. Any other value, such as LUCM12BL or
            // an empty string, is replaced by LUCM in the field itself, so the full reference is
            // not kept there.
            if((controlUnitInfo != CONTROL_UNIT_REFERENCE_LUCB) && (controlUnitInfo != CONTROL_UNIT_REFERENCE_LUCA))
            {
                controlUnitInfo = "LUCM";
            }

            chemin = controlUnitInfo + "+" + moduleUnitInfo + ".png";
            ParametersManagerBrick parametersManagerBrickRegister;

            // The brick and attributes are dereferenced without checks. A missing one throws, and
            // when called from the notification handler its catch absorbs that and the steps after
            // this call are skipped.
            parametersManagerBrickRegister = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(BRICK_PATH);

            IAttribute bitmapPath = parametersManagerBrickRegister.parameterManagerPort.GetAttribute(TOPOIMAGE_STATUS_ATTRIBUT_PATH);

            chemin = @"Bitmaps\TeSysU\" + chemin;

            bitmapPath.ChangeFrom(this, chemin);


            // update device adapter bitmap:
            string device_brickPath = BRICK_PATH;
            // The identification panel's logo gets the same relative path as the topology tab
            // image.
            string attributePath = @"MDL#LocalizableDatas|CFG#DeviceView.IdentificationPanel|ATB#identificationPanel.deviceLogo.bitmapPath";
            parametersManagerBrickRegister = this.kernel.ElementsProvider.GetElement<ParametersManagerBrick>(device_brickPath);
            IAttribute deviceLogo = parametersManagerBrickRegister.parameterManagerPort.GetAttribute(attributePath);
            deviceLogo.ChangeFrom(this, chemin);

            string referenceAttributePath = "MDL#LocalizableDatas|CFG#DeviceView.IdentificationPanel|ATB#identificationPanel.deviceReference";
            IAttribute deviceReference = parametersManagerBrickRegister.parameterManagerPort.GetAttribute(referenceAttributePath);
            deviceReference.ChangeFrom(this, (controlUnitInfo + "+" + moduleUnitInfo));
           

        }

        /// <summary>
        /// Function updating the base information according to its reference
        /// </summary>
        /// <param : baseRef></param>
        public void UpdateBaseSettings(string baseRef)
         {
            // Chooses the family text by substring, with LUS tested before LUB. For example, LUB32
            // shows the LUB family text, and a reference containing neither, including 'empty',
            // shows the unknown text.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            if (culture.Name != "de-DE" && culture.Name != "fr-FR" && culture.Name != "it-IT" && culture.Name != "es-ES" && culture.Name != "en-US")
                culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

            if (baseRef.Contains("LUS"))
            {
                this.labelBaseValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("COMREFFAMILYID_LUS", culture);
            }
            else if (baseRef.Contains("LUB"))
            {
                this.labelBaseValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("COMREFFAMILYID_LUB", culture);
            }
            else
            {
                this.labelBaseValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("DDT_NETID_UNKNOWN", culture);
            }
        }
        /// <summary>
        /// Function updating the controller unit information according to its reference
        /// </summary>
        /// <param : controllerRef></param>
        public void UpdateControlUnitSettings(string controllerRef)
        {
            // The family text is chosen by substring, with LUCM tested first; LUCA and LUCB also
            // blank the firmware cell. A reference containing none of the three leaves the family
            // label unchanged.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            if (culture.Name != "de-DE" && culture.Name != "fr-FR" && culture.Name != "it-IT" && culture.Name != "es-ES" && culture.Name != "en-US")
                culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

            if (controllerRef.Contains("LUCM"))
            {
                this.labelControlUnitValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("COMREFFAMILYID_LUCM", culture);
            }
            else if (controllerRef.Contains(CONTROL_UNIT_REFERENCE_LUCA))
            {
                this.labelControlUnitValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("COMREFFAMILYID_LUCA", culture);
                this.dataGridViewStructure.Rows[3].Cells[2].Value = string.Empty;
            }
            else if (controllerRef.Contains(CONTROL_UNIT_REFERENCE_LUCB))
            {
                this.labelControlUnitValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("COMREFFAMILYID_LUCB", culture);
                this.dataGridViewStructure.Rows[3].Cells[2].Value = string.Empty;
            }


             

            // Range codes are tested before family, so LUCA12BL gets the 3.0 to 12.0 range, class
            // 5-30 and 1 or 3 phases. A plain LUCA gets an unknown range, class 10 and 3 phases,
            // and a reference that matches nothing leaves all three labels unchanged.
            if (controllerRef.Contains("X6BL"))
            {
                this.labelCurrentrangeValue.Text = LABEL_CURRENT_RANGE_VALUE_015_060;
                this.labelMotorclassValue.Text = LABEL_MOTOR_CLASS_VALUE_5_30;
                this.labelPhasenumberValue.Text = LABEL_PHASE_NUMBER_VALUE_1_3;
            }
            else if (controllerRef.Contains("1XBL"))
            {
                this.labelCurrentrangeValue.Text = LABEL_CURRENT_RANGE_VALUE_035_140;
                this.labelMotorclassValue.Text = LABEL_MOTOR_CLASS_VALUE_5_30;
                this.labelPhasenumberValue.Text = LABEL_PHASE_NUMBER_VALUE_1_3;
            }
            else if (controllerRef.Contains("05BL"))
            {
                this.labelCurrentrangeValue.Text = LABEL_CURRENT_RANGE_VALUE_125_500;
                this.labelMotorclassValue.Text = LABEL_MOTOR_CLASS_VALUE_5_30;
                this.labelPhasenumberValue.Text = LABEL_PHASE_NUMBER_VALUE_1_3;
            }
            else if (controllerRef.Contains("12BL"))
            {
                this.labelCurrentrangeValue.Text = LABEL_CURRENT_RANGE_VALUE_300_1200;
                this.labelMotorclassValue.Text = LABEL_MOTOR_CLASS_VALUE_5_30;
                this.labelPhasenumberValue.Text = LABEL_PHASE_NUMBER_VALUE_1_3;
            }
            else if (controllerRef.Contains("18BL"))
            {
                this.labelCurrentrangeValue.Text = LABEL_CURRENT_RANGE_VALUE_450_1800;
                this.labelMotorclassValue.Text = LABEL_MOTOR_CLASS_VALUE_5_30;
                this.labelPhasenumberValue.Text = LABEL_PHASE_NUMBER_VALUE_1_3;
            }
            else if (controllerRef.Contains("32BL"))
            {
                this.labelCurrentrangeValue.Text = LABEL_CURRENT_RANGE_VALUE_800_3200;
                this.labelMotorclassValue.Text = LABEL_MOTOR_CLASS_VALUE_5_30;
                this.labelPhasenumberValue.Text = LABEL_PHASE_NUMBER_VALUE_1_3;
            }
            else if (controllerRef.Contains("LUCB"))
            {
                // These lookups pass the current UI culture directly, without the five-culture
                // fallback applied at the top of this method.
                this.labelCurrentrangeValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("DDT_NETID_UNKNOWN", Thread.CurrentThread.CurrentUICulture);
                this.labelMotorclassValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("DDT_NETID_UNKNOWN", Thread.CurrentThread.CurrentUICulture);
                this.labelPhasenumberValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("DDT_NETID_UNKNOWN", Thread.CurrentThread.CurrentUICulture);
            }
            else if (controllerRef.Contains("LUCA"))
            {
                this.labelCurrentrangeValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("DDT_NETID_UNKNOWN", Thread.CurrentThread.CurrentUICulture);
                this.labelMotorclassValue.Text = LABEL_MOTOR_CLASS_VALUE_10;
                this.labelPhasenumberValue.Text = LABEL_PHASE_NUMBER_VALUE_3;
            }
            // Hides the EditTopologyDialog function after every control unit update. The system
            // device is dereferenced without a check, so it must exist when this runs.
            SystemDeviceBrick systemDevice = this.kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
            IFunctionsProvider fm = systemDevice.FunctionManager;
            fm.HideFunctions(new string[] { "EditTopologyDialog" });
        }
        /// <summary>
        /// Function updating the module information according to its reference
        /// </summary>
        /// <param : CommunicationRef></param>
        public void UpdateModuleSettings(string CommunicationRef)
        {
            // Maps module references to protocol texts by substring, and the first match wins.
            // LULC03 covers LULC031, LULC032, LULC033 and LULC033S202, while anything unmatched,
            // including an empty reference, gets the DDT_PROTOCOL_NO resource.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            if (culture.Name != "de-DE" && culture.Name != "fr-FR" && culture.Name != "it-IT" && culture.Name != "es-ES" && culture.Name != "en-US")
                culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

            if (CommunicationRef.Contains("LULC03"))
            {
                this.labelNetworkprotocolValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("DDT_PROTOCOL_MB", culture);
            }
            else if (CommunicationRef.Contains("LULC07"))
            {
                this.labelNetworkprotocolValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("DDT_PROTOCOL_PB", culture);
            }
            else if (CommunicationRef.Contains("LULC08"))
            {
                this.labelNetworkprotocolValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("DDT_PROTOCOL_CO", culture);
            }
            else if (CommunicationRef.Contains("LULC09"))
            {
                this.labelNetworkprotocolValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("DDT_PROTOCOL_DN", culture);
            }
            else if (CommunicationRef.Contains("LULC15"))
            {
                this.labelNetworkprotocolValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("DDT_PROTOCOL_AD", culture);
            }
            else if (CommunicationRef.Contains("LUFC14"))
            {
                this.labelNetworkprotocolValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("DDT_PROTOCOL_BK", culture);
            }
            else
            {
                this.labelNetworkprotocolValue.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("DDT_PROTOCOL_NO", culture);
            }   
        }

        private void dataGridViewStructure_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }


        /// <summary>
        /// Localises captions and grid headers when the panel loads, using the same five-culture
        /// fallback as the constructor.
        /// </summary>
        private void TeSysUTopologyInformationPanel_Load(object sender, EventArgs e)
        {
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            if (culture.Name != "de-DE" && culture.Name != "fr-FR" && culture.Name != "it-IT" && culture.Name != "es-ES" && culture.Name != "en-US")
                culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

            // The three section captions get a trailing colon, and the software release caption
            // keeps the fixed constant text.
            this.labelCharacteristics.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("F1_CHAR", culture) + ":";
            this.labelStructure.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("F1_STRUCT", culture) + ":";
            this.labelConfigurations.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("F1_SW", culture) + ":";
            this.labelBase.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("SLOTID_BASE", culture);
            this.labelControlUnit.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("SLOTID_CONTROLUNIT", culture);
            this.labelCurrentrange.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("CHARACID_IRANGE", culture);
            this.labelPhasenumber.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("CHARACID_PHNBR", culture);
            this.labelMotorclass.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("CHARACID_MCLASS", culture); ;
            this.labelNetworkprotocol.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("CHARACID_NETWORK", culture);
            this.labelSoftWareRelease.Text = LABEL_SOFTWARE_RELEASE;
            this.ColumnDeviceType.HeaderText = TeSysUResources.Properties.Resources.ResourceManager.GetString("TCOL_PART", culture);
            this.ColumnReference.HeaderText = TeSysUResources.Properties.Resources.ResourceManager.GetString("TCOL_REF", culture);
            this.ColumnFirmwareVersion.HeaderText = TeSysUResources.Properties.Resources.ResourceManager.GetString("TCOL_VER", culture);

        }

        #region private methods
        /// <summary>
        /// Set in user type the different items.
        /// </summary>
        private void UpdateDeviceInformationTopologyInfo()
        {
            // Copies the base, control unit, current range, phase, motor class and protocol labels
            // plus the software version into seven DEVICE_INFORMATION attributes. Nothing is
            // written when the system device is missing; a missing attribute throws to the caller.
            SystemDeviceBrick systemDeviceBrick = this.kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
            if (systemDeviceBrick != null)
            {
                systemDeviceBrick.ParametersManager.GetAttribute(@"MDL#Topology|CFG#DEVICE_INFORMATION_Current|PRM#DEVICE_INFORMATION_Identification|ATB#DEVICE_INFORMATION_Base").ChangeFrom(this, this.labelBaseValue.Text);
                systemDeviceBrick.ParametersManager.GetAttribute(@"MDL#Topology|CFG#DEVICE_INFORMATION_Current|PRM#DEVICE_INFORMATION_Identification|ATB#DEVICE_INFORMATION_ControlUnit").ChangeFrom(this, this.labelControlUnitValue.Text);
                systemDeviceBrick.ParametersManager.GetAttribute(@"MDL#Topology|CFG#DEVICE_INFORMATION_Current|PRM#DEVICE_INFORMATION_Identification|ATB#DEVICE_INFORMATION_CurrentRange").ChangeFrom(this, this.labelCurrentrangeValue.Text);
                systemDeviceBrick.ParametersManager.GetAttribute(@"MDL#Topology|CFG#DEVICE_INFORMATION_Current|PRM#DEVICE_INFORMATION_Identification|ATB#DEVICE_INFORMATION_PhasesNumber").ChangeFrom(this, this.labelPhasenumberValue.Text);
                systemDeviceBrick.ParametersManager.GetAttribute(@"MDL#Topology|CFG#DEVICE_INFORMATION_Current|PRM#DEVICE_INFORMATION_Identification|ATB#DEVICE_INFORMATION_MotorClass").ChangeFrom(this, this.labelMotorclassValue.Text);
                systemDeviceBrick.ParametersManager.GetAttribute(@"MDL#Topology|CFG#DEVICE_INFORMATION_Current|PRM#DEVICE_INFORMATION_Identification|ATB#DEVICE_INFORMATION_NetworkProtocol").ChangeFrom(this, this.labelNetworkprotocolValue.Text);
                systemDeviceBrick.ParametersManager.GetAttribute(@"MDL#Topology|CFG#DEVICE_INFORMATION_Current|PRM#DEVICE_INFORMATION_Identification|ATB#DEVICE_INFORMATION_TeSysUSoftwareVersion").ChangeFrom(this, this.labelSoftwareValue.Text);
            }
        }
        #endregion

    }
}
