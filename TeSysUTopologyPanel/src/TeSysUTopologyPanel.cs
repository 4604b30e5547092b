/*
 * Lets the user pick a base, a control unit with its firmware version, and a communication module
 * from four drop-down lists, and writes each pick into a parameter model through the inherited
 * Linker. BuildLayout registers each combo's items and selected-item links, then refills the lists
 * with fixed entries and, in edit mode, puts back the selections the combos held before the
 * refill. Every selection change runs one shared handler. For user-driven changes it first
 * rebuilds the dependent lists: the base decides which control units are offered, and the control
 * unit decides which modules are offered. It then writes the value to the model and raises
 * TopologyDataChanged. Model notifications come back through NotificationLinkedDataHasChanged,
 * which refills a list, sets a selection, or enables and disables the combos from the connection
 * status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using GUIDeviceLibrary.TopologyPanel;
using TopologyControl = GUIDeviceLibrary.TopologyPanel.TopologyControl;
using GUILibrary.Controls.WindowsForms;
using ParametersManager.Architecture;
using TeSysUUtilities;

namespace TeSysUTopologyPanel
{
    /// <summary>
    /// Panel used to configure the device topology (base, control unit and communication module)
    /// </summary>
    public class TeSysUTopologyPanel : TopologyPanel
    {
        #region Constants

        /// <summary>
        /// Control Model paths
        /// </summary>
        private const string SYSTEMDEVICE_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private const string TOPOLOGY_PROVIDER_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|";
        private const string PATH_TMP_BASE_IDENTIFICATION = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#BASE_Temp|PRM#BASE_Identification|";
        private const string PATH_TMP_CONTROLUNIT_IDENTIFICATION = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|";
        private const string PATH_TMP_MODULE_IDENTIFICATION = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|";

        /// <summary>
        /// Each ITEMS path below is its SELECTED_ITEM path plus "|PPT#SupportedValues".
        /// LinksComboBox binds the first to the combo's item list and the second to its chosen
        /// value.
        /// </summary>
        private const string BASE_ITEMS_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#BASE_Temp|PRM#BASE_Identification|ATB#BASE_CommercialReference|PPT#SupportedValues";
        private const string BASE_SELECTED_ITEM_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#BASE_Temp|PRM#BASE_Identification|ATB#BASE_CommercialReference";

        private const string CONTROLUNIT_REF_ITEMS_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_CommercialReference|PPT#SupportedValues";
        private const string CONTROLUNIT_REF_SELECTED_ITEM_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_CommercialReference";

        private const string CONTROLUNIT_VER_ITEMS_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_FirmwareVersion|PPT#SupportedValues";
        private const string CONTROLUNIT_VER_SELECTED_ITEM_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_FirmwareVersion";

        private const string MODULE_REF_ITEMS_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|ATB#MODULE_CommercialReference|PPT#SupportedValues";
        private const string MODULE_REF_SELECTED_ITEM_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|ATB#MODULE_CommercialReference";

        private const string MODULE_VER_ITEMS_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|ATB#MODULE_FirmwareVersion|PPT#SupportedValues";
        private const string MODULE_VER_SELECTED_ITEM_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|ATB#MODULE_FirmwareVersion";

        private const string BRICK_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// Unlike the full paths above, this one is combined at lookup as kernel.DomainId + "#" +
        /// this path.
        /// </summary>
        private const string EXTRADATA_PARAMMODEL_PATH = "SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
        /// <summary>
        /// Read relative to the brick fetched with EXTRADATA_PARAMMODEL_PATH, not as a full path.
        /// </summary>
        private const string ISPS3FDT_ATT_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt";


        /// <summary>Supported base reference : LUB12</summary>
        private const string BASE_REFERENCE_LUB12 = "LUB12";
        /// <summary>Supported base reference : LUB32</summary>
        private const string BASE_REFERENCE_LUB32 = "LUB32";
        /// <summary>Supported base reference : LUS12</summary>
        private const string BASE_REFERENCE_LUS12 = "LUS12";
        /// <summary>Supported base reference : LUS32</summary>
        private const string BASE_REFERENCE_LUS32 = "LUS32";
        
        /// <summary>Supported control unit reference codes: LUCA</summary>
        private const string CONTROL_UNIT_REFERENCE_LUCA = "LUCA";
        /// <summary>Supported control unit reference codes: LUCB</summary>
        private const string CONTROL_UNIT_REFERENCE_LUCB = "LUCB";
        /// <summary>Supported control unit reference string starting from LUCM</summary>
        private const string CONTROL_UNIT_REFERENCE_STR_LUCM = "LUCM";
        /// <summary>Supported control unit reference codes: LUCMX6BL</summary>
        private const string CONTROL_UNIT_REFERENCE_LUCMX6BL = "LUCMX6BL";
        /// <summary>Supported control unit reference codes: LUCM1XBL</summary>
        private const string CONTROL_UNIT_REFERENCE_LUCM1XBL = "LUCM1XBL";
        /// <summary>Supported control unit reference codes: LUCM05BL</summary>
        private const string CONTROL_UNIT_REFERENCE_LUCM05BL = "LUCM05BL";
        /// <summary>Supported control unit reference codes: LUCM12BL</summary>
        private const string CONTROL_UNIT_REFERENCE_LUCM12BL = "LUCM12BL";
        /// <summary>Supported control unit reference codes: LUCM18BL</summary>
        private const string CONTROL_UNIT_REFERENCE_LUCM18BL = "LUCM18BL";
        /// <summary>Supported control unit reference codes: LUCM32BL</summary>
        private const string CONTROL_UNIT_REFERENCE_LUCM32BL = "LUCM32BL";

        /// <summary>Supported control unit version 3.3</summary>
        private const string CONTROL_UNIT_VERSION_3_3 = "V3.3";
        /// <summary>Supported control unit version 3.2</summary>
        private const string CONTROL_UNIT_VERSION_3_2 = "V3.2";
        /// <summary>Supported control unit version 1.x</summary>
        private const string CONTROL_UNIT_VERSION_1_x = "V1.x";

        /// <summary>Supported communication module reference codes : Empty</summary>
        private const string COMM_MODULE_REFERENCE_EMPTY = "empty";
        /// <summary>Supported communication module reference codes : LULC031</summary>
        private const string COMM_MODULE_REFERENCE_LULC031 = "LULC031";
        /// <summary>Supported communication module reference codes : LULC033</summary>
        private const string COMM_MODULE_REFERENCE_LULC033 = "LULC033";
        /// <summary>Supported communication module reference codes : LULC08</summary>
        private const string COMM_MODULE_REFERENCE_LULC08 = "LULC08";
        /// <summary>Supported communication module reference codes : LULC09</summary>
        private const string COMM_MODULE_REFERENCE_LULC09 = "LULC09";
        /// <summary>Supported communication module reference codes : LULC07</summary>
        private const string COMM_MODULE_REFERENCE_LULC07 = "LULC07";
        /// <summary>Supported communication module reference codes : LULC15</summary>
        private const string COMM_MODULE_REFERENCE_LULC15 = "LULC15";


        /// <summary>
        /// Registered under CONNECTION_STATUS_STRINGID rather than an Identifier, so its
        /// notifications arrive with that string as objectId.
        /// </summary>
        protected const string CONNECTION_STATUS_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        /// <summary>
        /// ListBox (combo) identifiers names
        /// </summary>
        private const string IDENTIFIER_COMBO_ITEMS = "Items";
        /// <summary>
        /// These two names are the PropertyName half of an Identifier;
        /// NotificationLinkedDataHasChanged branches on them to decide whether a notification
        /// carries a list or a single value.
        /// </summary>
        private const string IDENTIFIER_COMBO_SELECTED_ITEM = "SelectedItem";

        /// <summary>
        /// The defined string ids used in the panel.
        /// </summary>
        private const string CONNECTION_STATUS_STRINGID = "ConnectionStatus";

        #endregion Constants

        #region Design items
        private System.ComponentModel.IContainer components = null;
        private GUILibrary.Controls.WindowsForms.PSGroupBox groupBoxTopology;
        private GUILibrary.Controls.WindowsForms.PSGroupBox gpBoxCommunicationModule;
        private GUILibrary.Controls.WindowsForms.PSLabel psLabel2;
        private GUILibrary.Controls.WindowsForms.PSComboBoxAdv cmbModuleReference;
        private GUILibrary.Controls.WindowsForms.PSGroupBox gpBoxControlUnit;
        private GUILibrary.Controls.WindowsForms.PSLabel psLabel1;
        private GUILibrary.Controls.WindowsForms.PSComboBoxAdv cmbControUnitlReference;
        private GUILibrary.Controls.WindowsForms.PSLabel pslbControlUnitVersion;
        private GUILibrary.Controls.WindowsForms.PSComboBoxAdv cmbControUnitVersion;
        private GUILibrary.Controls.WindowsForms.PSGroupBox gpBoxBase;
        private GUILibrary.Controls.WindowsForms.PSComboBoxAdv cmbBaseReference;
        private GUILibrary.Controls.WindowsForms.PSLabel psLabel5;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose; the base call runs in both
            // cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Delegate used to inform about topology settings modification.
        /// </summary>
        /// <param name="saveEnabled">true if save button should be enabled</param>
        public override event TopologyDataChangedDelegate TopologyDataChanged;

        /// <summary>
        /// Nests the base box at the top, the control unit box in the middle and the module box at
        /// the bottom inside groupBoxTopology. All four combos use DropDownList, so only listed
        /// entries can be chosen. Label and box texts stay empty here and are filled on Load from
        /// resources. The Load and MouseClick handlers are wired at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxTopology = new GUILibrary.Controls.WindowsForms.PSGroupBox();
            this.gpBoxBase = new GUILibrary.Controls.WindowsForms.PSGroupBox();
            this.cmbBaseReference = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.psLabel5 = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.gpBoxCommunicationModule = new GUILibrary.Controls.WindowsForms.PSGroupBox();
            this.psLabel2 = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.cmbModuleReference = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.gpBoxControlUnit = new GUILibrary.Controls.WindowsForms.PSGroupBox();
            this.pslbControlUnitVersion = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.cmbControUnitVersion = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.psLabel1 = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.cmbControUnitlReference = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.panelTopologyActions.SuspendLayout();
            this.groupBoxTopology.SuspendLayout();
            this.gpBoxBase.SuspendLayout();
            this.gpBoxCommunicationModule.SuspendLayout();
            this.gpBoxControlUnit.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTopologyActions
            // 
            this.panelTopologyActions.Location = new System.Drawing.Point(0, 427);
            this.panelTopologyActions.Size = new System.Drawing.Size(605, 53);
            // 
            // psButtonHelp
            // 
            this.psButtonHelp.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.Client;
            this.psButtonHelp.EVTClick.SynchronousServiceId = "";
            this.psButtonHelp.Location = new System.Drawing.Point(355, 19);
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
            this.psButtonCancel.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.Client;
            this.psButtonCancel.EVTClick.SynchronousServiceId = "";
            this.psButtonCancel.Location = new System.Drawing.Point(274, 19);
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
            this.psButtonOK.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.Client;
            this.psButtonOK.EVTClick.SynchronousServiceId = "";
            this.psButtonOK.Location = new System.Drawing.Point(193, 19);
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
            this.groupBoxTopology.Controls.Add(this.gpBoxBase);
            this.groupBoxTopology.Controls.Add(this.gpBoxCommunicationModule);
            this.groupBoxTopology.Controls.Add(this.gpBoxControlUnit);
            this.groupBoxTopology.Location = new System.Drawing.Point(28, 23);
            this.groupBoxTopology.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBoxTopology.Name = "groupBoxTopology";
            this.groupBoxTopology.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.groupBoxTopology.Size = new System.Drawing.Size(550, 394);
            this.groupBoxTopology.TabIndex = 11;
            this.groupBoxTopology.TabStop = false;
            // 
            // gpBoxBase
            // 
            this.gpBoxBase.Controls.Add(this.cmbBaseReference);
            this.gpBoxBase.Controls.Add(this.psLabel5);
            this.gpBoxBase.Location = new System.Drawing.Point(32, 30);
            this.gpBoxBase.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gpBoxBase.Name = "gpBoxBase";
            this.gpBoxBase.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gpBoxBase.Size = new System.Drawing.Size(483, 93);
            this.gpBoxBase.TabIndex = 16;
            this.gpBoxBase.TabStop = false;
            // 
            // cmbBaseReference
            // 
            this.cmbBaseReference.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBaseReference.Location = new System.Drawing.Point(193, 41);
            this.cmbBaseReference.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmbBaseReference.Name = "cmbBaseReference";
            this.cmbBaseReference.PropertyObjectType = null;
            this.cmbBaseReference.PSItems.AttributeName = "";
            this.cmbBaseReference.PSItems.AttributeType = "";
            this.cmbBaseReference.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.cmbBaseReference.PSSelectedItem.AttributeName = "";
            this.cmbBaseReference.PSSelectedItem.AttributeType = "";
            this.cmbBaseReference.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.cmbBaseReference.Size = new System.Drawing.Size(284, 22);
            this.cmbBaseReference.TabIndex = 9;
            // 
            // psLabel5
            // 
            this.psLabel5.BackColor = System.Drawing.Color.LightSkyBlue;
            this.psLabel5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.psLabel5.Location = new System.Drawing.Point(6, 39);
            this.psLabel5.Name = "psLabel5";
            this.psLabel5.PropertyObjectType = null;
            this.psLabel5.PSText.AttributeName = "";
            this.psLabel5.PSText.AttributeType = "";
            this.psLabel5.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psLabel5.Size = new System.Drawing.Size(151, 24);
            this.psLabel5.TabIndex = 10;
            this.psLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gpBoxCommunicationModule
            // 
            this.gpBoxCommunicationModule.Controls.Add(this.psLabel2);
            this.gpBoxCommunicationModule.Controls.Add(this.cmbModuleReference);
            this.gpBoxCommunicationModule.Location = new System.Drawing.Point(27, 272);
            this.gpBoxCommunicationModule.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gpBoxCommunicationModule.Name = "gpBoxCommunicationModule";
            this.gpBoxCommunicationModule.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gpBoxCommunicationModule.Size = new System.Drawing.Size(488, 89);
            this.gpBoxCommunicationModule.TabIndex = 15;
            this.gpBoxCommunicationModule.TabStop = false;
            // 
            // psLabel2
            // 
            this.psLabel2.BackColor = System.Drawing.Color.LightSkyBlue;
            this.psLabel2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.psLabel2.Location = new System.Drawing.Point(6, 42);
            this.psLabel2.Name = "psLabel2";
            this.psLabel2.PropertyObjectType = null;
            this.psLabel2.PSText.AttributeName = "";
            this.psLabel2.PSText.AttributeType = "";
            this.psLabel2.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psLabel2.Size = new System.Drawing.Size(156, 24);
            this.psLabel2.TabIndex = 10;
            this.psLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbModuleReference
            // 
            this.cmbModuleReference.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbModuleReference.Location = new System.Drawing.Point(198, 44);
            this.cmbModuleReference.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmbModuleReference.Name = "cmbModuleReference";
            this.cmbModuleReference.PropertyObjectType = null;
            this.cmbModuleReference.PSItems.AttributeName = "";
            this.cmbModuleReference.PSItems.AttributeType = "";
            this.cmbModuleReference.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.cmbModuleReference.PSSelectedItem.AttributeName = "";
            this.cmbModuleReference.PSSelectedItem.AttributeType = "";
            this.cmbModuleReference.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.cmbModuleReference.Size = new System.Drawing.Size(285, 22);
            this.cmbModuleReference.TabIndex = 9;
            // 
            // gpBoxControlUnit
            // 
            this.gpBoxControlUnit.Controls.Add(this.pslbControlUnitVersion);
            this.gpBoxControlUnit.Controls.Add(this.cmbControUnitVersion);
            this.gpBoxControlUnit.Controls.Add(this.psLabel1);
            this.gpBoxControlUnit.Controls.Add(this.cmbControUnitlReference);
            this.gpBoxControlUnit.Location = new System.Drawing.Point(32, 127);
            this.gpBoxControlUnit.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gpBoxControlUnit.Name = "gpBoxControlUnit";
            this.gpBoxControlUnit.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.gpBoxControlUnit.Size = new System.Drawing.Size(483, 126);
            this.gpBoxControlUnit.TabIndex = 14;
            this.gpBoxControlUnit.TabStop = false;
            // 
            // pslbControlUnitVersion
            // 
            this.pslbControlUnitVersion.BackColor = System.Drawing.Color.LightSkyBlue;
            this.pslbControlUnitVersion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pslbControlUnitVersion.Location = new System.Drawing.Point(6, 83);
            this.pslbControlUnitVersion.Name = "pslbControlUnitVersion";
            this.pslbControlUnitVersion.PropertyObjectType = null;
            this.pslbControlUnitVersion.PSText.AttributeName = "";
            this.pslbControlUnitVersion.PSText.AttributeType = "";
            this.pslbControlUnitVersion.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.pslbControlUnitVersion.Size = new System.Drawing.Size(151, 24);
            this.pslbControlUnitVersion.TabIndex = 14;
            this.pslbControlUnitVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbControUnitVersion
            // 
            this.cmbControUnitVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbControUnitVersion.Location = new System.Drawing.Point(193, 85);
            this.cmbControUnitVersion.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmbControUnitVersion.Name = "cmbControUnitVersion";
            this.cmbControUnitVersion.PropertyObjectType = null;
            this.cmbControUnitVersion.PSItems.AttributeName = "";
            this.cmbControUnitVersion.PSItems.AttributeType = "";
            this.cmbControUnitVersion.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.cmbControUnitVersion.PSSelectedItem.AttributeName = "";
            this.cmbControUnitVersion.PSSelectedItem.AttributeType = "";
            this.cmbControUnitVersion.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.cmbControUnitVersion.Size = new System.Drawing.Size(284, 22);
            this.cmbControUnitVersion.TabIndex = 13;
            // 
            // psLabel1
            // 
            this.psLabel1.BackColor = System.Drawing.Color.LightSkyBlue;
            this.psLabel1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.psLabel1.Location = new System.Drawing.Point(6, 40);
            this.psLabel1.Name = "psLabel1";
            this.psLabel1.PropertyObjectType = null;
            this.psLabel1.PSText.AttributeName = "";
            this.psLabel1.PSText.AttributeType = "";
            this.psLabel1.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psLabel1.Size = new System.Drawing.Size(151, 24);
            this.psLabel1.TabIndex = 10;
            this.psLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbControUnitlReference
            // 
            this.cmbControUnitlReference.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbControUnitlReference.Location = new System.Drawing.Point(193, 42);
            this.cmbControUnitlReference.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.cmbControUnitlReference.Name = "cmbControUnitlReference";
            this.cmbControUnitlReference.PropertyObjectType = null;
            this.cmbControUnitlReference.PSItems.AttributeName = "";
            this.cmbControUnitlReference.PSItems.AttributeType = "";
            this.cmbControUnitlReference.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.cmbControUnitlReference.PSSelectedItem.AttributeName = "";
            this.cmbControUnitlReference.PSSelectedItem.AttributeType = "";
            this.cmbControUnitlReference.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.cmbControUnitlReference.Size = new System.Drawing.Size(284, 22);
            this.cmbControUnitlReference.TabIndex = 9;
            // 
            // TeSysUTopologyPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxTopology);
            this.Name = "TeSysUTopologyPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.Size = new System.Drawing.Size(605, 480);
            this.Load += new System.EventHandler(this.TeSysUTopologyPanel_Load);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TeSysUTopologyPanel_MouseClick);
            this.Controls.SetChildIndex(this.groupBoxTopology, 0);
            this.Controls.SetChildIndex(this.panelTopologyActions, 0);
            this.panelTopologyActions.ResumeLayout(false);
            this.groupBoxTopology.ResumeLayout(false);
            this.gpBoxBase.ResumeLayout(false);
            this.gpBoxCommunicationModule.ResumeLayout(false);
            this.gpBoxControlUnit.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Key for a combo link: the combo plus the name of the property being bound. As a struct
        /// it gets default value equality over both fields, so an Identifier rebuilt later for the
        /// same combo and property name equals the one built when the link was registered.
        /// </summary>
        struct Identifier
        {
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

            Control control;
            string propertyName;
        }

        /// <summary>
        /// Set on each link from the model. When true, "empty" heads the module list, which shifts
        /// every module index by one and changes which entry index 0 or 1 selects; it also decides
        /// whether the version combo is enabled.
        /// </summary>
        private bool isPs3FDT;

        /// <summary>
        /// Starts true, so user picks cascade into dependent lists. Only LinkNanoTopologyInterface
        /// clears it, for the duration of its default fill.
        /// </summary>
        private bool isManualChange = true;

        #region Constructor
        /// <summary>
        /// The four combos share one SelectedIndexChanged handler, which tells them apart by
        /// reference.
        /// </summary>
        public TeSysUTopologyPanel()
        {
            InitializeComponent();
            this.cmbBaseReference.SelectedIndexChanged += new System.EventHandler(OnComboSelectedIndexChanged);
            this.cmbControUnitlReference.SelectedIndexChanged += new System.EventHandler(OnComboSelectedIndexChanged);
            this.cmbControUnitVersion.SelectedIndexChanged += new System.EventHandler(OnComboSelectedIndexChanged);
            this.cmbModuleReference.SelectedIndexChanged += new System.EventHandler(OnComboSelectedIndexChanged);
        }
        #endregion Constructor

        /// <see cref="GUIDeviceLibrary.TopologyPanel.TopologyPanel.BuildLayout(String)"/>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);

            // Runs after the base layout is built, so the Linker and the edition mode are
            // available when the combos are bound.
            LinkNanoTopologyInterface(true);
        }

        /// <see cref="GUIDeviceLibrary.TopologyPanel.TopologyPanel.DestroyLayout"/>
        public override void DestroyLayout()
        {
            base.DestroyLayout();

            // With false, LinkNanoTopologyInterface returns at its first check, so this call
            // changes no links or combos.
            LinkNanoTopologyInterface(false);
        }

        /// <summary>
        /// Manages the links on listbox items and selected items used to
        /// configure the device topology
        /// </summary>
        /// <param name="linkState">true to link the interface to the device, false to unlink</param>
        private void LinkNanoTopologyInterface(bool linkState)
        {
            // Any exception in the steps below is swallowed by the empty catch at the end, ending
            // the method at the failing step.
            try
            {
                // Only linking does work here; the remaining code assumes linkState is true.
                if (linkState == false) return;

                // Cleared while the lists are rebuilt and set again before the saved selections are
                // put back, so the cascading list rebuilds in OnComboSelectedIndexChanged are skipped
                // for the defaults. Model writes in that handler still run, because they sit outside
                // the isManualChange check.
                isManualChange = false;

                // Hold the selections captured in edit mode; in Creation mode they stay empty and
                // are never applied.
                string base_CBSelItm = string.Empty;
                string controlUnit_CBSrctItm = string.Empty;
                string controlUnitVer_CBSrctItm = string.Empty;
                string module_CBSrctItm = string.Empty;

                // Save link on modified comboboxes
                LinksComboBox(linkState, this.cmbBaseReference, BASE_ITEMS_PATH, BASE_SELECTED_ITEM_PATH);
                // Same binding as the base combo above, one call per combo; each call may also
                // pick index 1 in Creation mode.
                LinksComboBox(linkState, this.cmbControUnitlReference, CONTROLUNIT_REF_ITEMS_PATH, CONTROLUNIT_REF_SELECTED_ITEM_PATH);
                LinksComboBox(linkState, this.cmbControUnitVersion, CONTROLUNIT_VER_ITEMS_PATH, CONTROLUNIT_VER_SELECTED_ITEM_PATH);
                LinksComboBox(linkState, this.cmbModuleReference, MODULE_REF_ITEMS_PATH, MODULE_REF_SELECTED_ITEM_PATH);

                
                // In edit mode the current selections are captured before the lists are cleared
                // and refilled below, so they can be put back at the end.
                if(currentTopologyMode!=GUIDeviceLibrary.TopologyPanel.TopologyControl.TopologyEditionMode.Creation)
                {
                    base_CBSelItm =  cmbBaseReference.SelectedItem.ToString();
                    controlUnit_CBSrctItm = cmbControUnitlReference.SelectedItem.ToString();

                    // Only the version combo is null-checked. A missing selection on the base,
                    // control unit or module combo throws on ToString, and the catch ends the
                    // method here.
                    if(cmbControUnitVersion.SelectedItem !=null)
                    controlUnitVer_CBSrctItm = cmbControUnitVersion.SelectedItem.ToString();

                    module_CBSrctItm = cmbModuleReference.SelectedItem.ToString();
                }
                 

                // Read the application environment state
                ParametersManagerBrick brick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#" + EXTRADATA_PARAMMODEL_PATH);

                // Environment flag from the model that decides the module list contents and the
                // version combo's enabled state below.
                isPs3FDT = brick.parameterManagerPort.GetAttribute(ISPS3FDT_ATT_PATH).AsBoolean();
                
                cmbBaseReference.Items.Clear();
                cmbBaseReference.Items.Add(BASE_REFERENCE_LUB12);
                cmbBaseReference.Items.Add(BASE_REFERENCE_LUB32);
                // Because isManualChange is false, this only writes "LUB12" to the model and
                // raises TopologyDataChanged; the control unit list is filled directly below
                // instead of by the handler.
                cmbBaseReference.SelectedIndex = 0;

                // Same four entries the handler offers for a 12 base, matching the LUB12 default
                // just selected.
                cmbControUnitlReference.Items.Clear();                
                cmbControUnitlReference.Items.Add(CONTROL_UNIT_REFERENCE_LUCMX6BL);
                cmbControUnitlReference.Items.Add(CONTROL_UNIT_REFERENCE_LUCM1XBL);
                cmbControUnitlReference.Items.Add(CONTROL_UNIT_REFERENCE_LUCM05BL);
                cmbControUnitlReference.Items.Add(CONTROL_UNIT_REFERENCE_LUCM12BL);

                cmbControUnitVersion.Items.Clear();                
                cmbControUnitVersion.Items.Add(CONTROL_UNIT_VERSION_3_3);
                cmbControUnitVersion.Items.Add(CONTROL_UNIT_VERSION_3_2);

                // Either value of isPs3FDT selects the first reference and the first version.
                if (isPs3FDT)
                {
                    cmbControUnitlReference.SelectedIndex = 0;
                    cmbControUnitVersion.SelectedIndex = 0;
                }
                else
                {
                    cmbControUnitlReference.SelectedIndex = 0;
                    cmbControUnitVersion.SelectedIndex = 0;
                }

                cmbModuleReference.Items.Clear();
                // The extra "empty" entry is added only for isPs3FDT and always first.
                if (isPs3FDT)
                    cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_EMPTY);
                cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC031);
                cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC033);
                cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC08);
                cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC09);
                cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC07);
                cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC15);
                

                // The version combo is disabled when isPs3FDT is false. When isPs3FDT is true it
                // is enabled only if the base combo is enabled; otherwise its state is left as it
                // is.
                if (!isPs3FDT)                
                    cmbControUnitVersion.Enabled = false;
                else if (isPs3FDT && cmbBaseReference.Enabled)
                    cmbControUnitVersion.Enabled = true;
                
                // Index 1 means different modules depending on the list built above: with isPs3FDT
                // it is LULC031 (after "empty"), without it is LULC033.
                if (isPs3FDT)
                    cmbModuleReference.SelectedIndex = 1;
                else
                    cmbModuleReference.SelectedIndex = 1;
                

                // Binds the connection status so NotificationLinkedDataHasChanged can lock or
                // unlock the combos.
                if (linkState)
                    Linker.RegisterLink(CONNECTION_STATUS_STRINGID, CONNECTION_STATUS_PATH);
                else
                    Linker.UnRegisterLink(CONNECTION_STATUS_STRINGID);
                
                isManualChange = true;

                // In edit mode the saved selections are restored over the defaults chosen above,
                // each rebuilding the lists that depend on it (a 32 base's control units).
                if (currentTopologyMode != GUIDeviceLibrary.TopologyPanel.TopologyControl.TopologyEditionMode.Creation)
                {
                    // OK follows the base combo's enabled state, which ComboEnableStateUpdate sets
                    // from the connection status.
                    this.psButtonOK.Visible = true;
                    this.psButtonCancel.Visible = true;
                    this.psButtonOK.Enabled = cmbBaseReference.Enabled;

                    cmbBaseReference.SelectedItem = base_CBSelItm;
                    cmbControUnitlReference.SelectedItem = controlUnit_CBSrctItm;
                    cmbControUnitVersion.SelectedItem = controlUnitVer_CBSrctItm;
                    // The order matters. Restoring the base clears the control unit list and
                    // resets the control unit and version to their first entries. Restoring the
                    // control unit rebuilds the module list and selects its first entry. The
                    // module restore therefore has to come last, or the saved module would be
                    // overwritten.
                    cmbModuleReference.SelectedItem = module_CBSrctItm;

                    // LUCA and LUCB units get no editable version. Any other restored reference
                    // enables the version combo, regardless of the enabling rule applied earlier.
                    if (controlUnit_CBSrctItm == CONTROL_UNIT_REFERENCE_LUCA || controlUnit_CBSrctItm == CONTROL_UNIT_REFERENCE_LUCB)
                        cmbControUnitVersion.Enabled = false;
                    else
                        cmbControUnitVersion.Enabled = true;
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Link a combo box to an instance(value) and a source(selectable items path)
        /// When this combo box is changed for instance by an user, the instance value path is changed
        /// When the configured device definition is changed, the list of selectable items is changed 
        /// </summary>
        /// <param name="linkState">Indicate if it is linked or unlinked</param>
        /// <param name="comboBox">The combo box to link</param>
        /// <param name="itemsToLink">The path to link to get the listof available selectable items</param>
        /// <param name="selectedItemToLink">The path to link when the seleced item changes</param>
        private void LinksComboBox(bool linkState, PSComboBoxAdv comboBox, string itemsToLink, string selectedItemToLink)
        {
            // Identify combobox items
            Identifier widgetAndPropertyInstanceItems = new Identifier(comboBox, IDENTIFIER_COMBO_ITEMS);

            // Identify combobox selected item
            Identifier widgetAndPropertyInstanceSelectedItem = new Identifier(comboBox, IDENTIFIER_COMBO_SELECTED_ITEM);

            // The Identifier pair is the key used later by UnRegisterLink and matched in
            // NotificationLinkedDataHasChanged.
            if (linkState)
            {
                Linker.RegisterLink(widgetAndPropertyInstanceItems, itemsToLink);                
                Linker.RegisterLink(widgetAndPropertyInstanceSelectedItem, selectedItemToLink);

                //Select the second item only in creation mode
                if (EditionMode == GUIDeviceLibrary.TopologyPanel.TopologyControl.TopologyEditionMode.Creation)
                {
                    // Picks the second entry of whatever the combo holds at this moment;
                    // LinkNanoTopologyInterface later resets the lists and chooses its own
                    // defaults. A single-entry or empty list is left untouched.
                    if (comboBox.Items.Count > 1)
                        comboBox.SelectedIndex = 1;
                }                
            }
            else
            {
                Linker.UnRegisterLink(widgetAndPropertyInstanceItems);
                Linker.UnRegisterLink(widgetAndPropertyInstanceSelectedItem);
            }
        }       

        /// <summary>
        /// Called when a combo box is changed
        /// </summary>
        private void OnComboSelectedIndexChanged(object sender, EventArgs e)
        {
            // Precondition: SelectedIndex must be a valid index, since the selected text is read
            // through Items[SelectedIndex]; an index of -1 throws.
            PSComboBoxAdv sender_combo = (PSComboBoxAdv)sender;

            // Retrieve the name value path
            Identifier widgetAndPropertyInstanceSelectedItem = new Identifier(sender_combo, IDENTIFIER_COMBO_SELECTED_ITEM);

            //Read the selected entry from the items list
            string permissionValue = sender_combo.Items[sender_combo.SelectedIndex].ToString();
            // Converts the displayed text to its model form (reset = true), the inverse of the
            // conversion applied when the model fills the combo.
            permissionValue = CustomizeComboItem(true, sender_combo, permissionValue);
            
            // Cascades run only for user-driven changes. Nested handler calls triggered here write
            // their own combos to the model first, so dependent values reach the model before this
            // combo's value.
            if (isManualChange)
            {                
                // A base change resets both control unit lists and selects their first entries.
                // Setting those indexes re-enters this handler for those combos.
                if (ReferenceEquals(sender_combo, cmbBaseReference))
                {
                    // A 12 base offers four control units; a 32 base adds LUCM18BL and LUCM32BL
                    // for six. A base outside these four codes keeps the current control unit
                    // list, but the version list is still reset below.
                    if (sender_combo.Items[sender_combo.SelectedIndex].ToString() == BASE_REFERENCE_LUB12 ||
                    sender_combo.Items[sender_combo.SelectedIndex].ToString() == BASE_REFERENCE_LUS12)
                    {
                        cmbControUnitlReference.Items.Clear();
                        cmbControUnitlReference.Items.Add(CONTROL_UNIT_REFERENCE_LUCMX6BL);
                        cmbControUnitlReference.Items.Add(CONTROL_UNIT_REFERENCE_LUCM1XBL);
                        cmbControUnitlReference.Items.Add(CONTROL_UNIT_REFERENCE_LUCM05BL);
                        cmbControUnitlReference.Items.Add(CONTROL_UNIT_REFERENCE_LUCM12BL);
                    }
                    if (sender_combo.Items[sender_combo.SelectedIndex].ToString() == BASE_REFERENCE_LUB32 ||
                        sender_combo.Items[sender_combo.SelectedIndex].ToString() == BASE_REFERENCE_LUS32)
                    {
                        cmbControUnitlReference.Items.Clear();
                        cmbControUnitlReference.Items.Add(CONTROL_UNIT_REFERENCE_LUCMX6BL);
                        cmbControUnitlReference.Items.Add(CONTROL_UNIT_REFERENCE_LUCM1XBL);
                        cmbControUnitlReference.Items.Add(CONTROL_UNIT_REFERENCE_LUCM05BL);
                        cmbControUnitlReference.Items.Add(CONTROL_UNIT_REFERENCE_LUCM12BL);
                        cmbControUnitlReference.Items.Add(CONTROL_UNIT_REFERENCE_LUCM18BL);
                        cmbControUnitlReference.Items.Add(CONTROL_UNIT_REFERENCE_LUCM32BL);
                    }

                    cmbControUnitVersion.Items.Clear();
                    cmbControUnitVersion.Items.Add(CONTROL_UNIT_VERSION_3_3);
                    cmbControUnitVersion.Items.Add(CONTROL_UNIT_VERSION_3_2);

                    // For example, picking LUB32 selects LUCMX6BL here. That nested call sees
                    // "LUCM", rebuilds the module list and selects index 0: "empty" when isPs3FDT,
                    // otherwise LULC031.
                    cmbControUnitlReference.SelectedIndex = 0;                  

                    cmbControUnitVersion.SelectedIndex = 0;
                }

                // Filter com module reference list from cmb control unit reference selection LUCM-
                if (ReferenceEquals(sender_combo, cmbControUnitlReference))
                {
                    string sel_text = sender_combo.Items[sender_combo.SelectedIndex].ToString();
                    // Ordinal, case-sensitive substring test, so every LUCM* reference takes this
                    // branch while LUCA or LUCB would take the else branch.
                    if (sel_text.Contains(CONTROL_UNIT_REFERENCE_STR_LUCM))
                    {
                        cmbModuleReference.Items.Clear();
                        if (isPs3FDT)
                            cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_EMPTY);
                        cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC031);
                        cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC033);
                        cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC08);
                        cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC09);
                        cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC07);
                        cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC15);
                        // The version combo is enabled only while the base combo is enabled, so a
                        // change made while disconnected does not unlock it.
                        if(cmbBaseReference.Enabled)
                            cmbControUnitVersion.Enabled = true;
                    }
                    else
                    {
                        // Non-LUCM units get the module list without "empty", and their version
                        // combo is disabled.
                        cmbModuleReference.Items.Clear();
                        cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC031);
                        cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC033);
                        cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC08);
                        cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC09);
                        cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC07);
                        cmbModuleReference.Items.Add(COMM_MODULE_REFERENCE_LULC15);
                        cmbControUnitVersion.Enabled = false;
                    }
                    // The first module is selected in both branches, which re-enters this handler
                    // for the module combo and writes that module to the model.
                    cmbModuleReference.SelectedIndex = 0;
                }
                               
            }
            
            // Apply modifications made by user
            Linker.ChangeModelData(widgetAndPropertyInstanceSelectedItem, permissionValue);

         
            // Runs after the model write for every selection change, including those made
            // programmatically during linking and restoring.
            OnTopologySettingsModified(null, null);
        }        

        /// <summary>
        /// Converts the commercial references labels for a nicer visualization
        /// if reset is true, converts from the nice visualization to the commercial references giving
        /// a given item
        /// </summary>
        private string CustomizeComboItem(bool reset, PSComboBoxAdv comboBox, string item)
        {
            // Returns the item unchanged in both directions. Callers pass reset = true on the way
            // to the model and false on the way into a combo, so any mapping added here must be
            // reversible, or values written back would no longer match the supported list.
            return item;
        }

        private void OnTopologySettingsModified(object sender, EventArgs e)
        {
            // Every path below leaves saveEnable true, so each selection change enables OK and
            // reports true to TopologyDataChanged listeners.
            bool saveEnable = false;

            bool isValid =true;


            if (currentTopologyMode == GUIDeviceLibrary.TopologyPanel.TopologyControl.TopologyEditionMode.Creation)
            {
                if (isValid)
                    saveEnable = true;
            }
            else
            {
                if (isValid)
                    saveEnable = true;
            }
            saveEnable = true;
            this.psButtonOK.Enabled = saveEnable;

            // The null-conditional call raises the event only when a listener is attached.
            TopologyDataChanged?.Invoke(saveEnable);
        }

        /// <see cref="GUIDeviceLibrary.TopologyPanel.TopologyPanel.NotificationLinkedDataHasChanged(Object,Object)"/>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // Expects a non-null objectId, since GetType is called on it before the null check
            // further down.
            if (objectId.GetType() == typeof(Identifier))
            {
                Identifier identifier = (Identifier)objectId;
                
                if (identifier.Control is GUILibrary.Controls.WindowsForms.PSComboBoxAdv)
                {
                    GUILibrary.Controls.WindowsForms.PSComboBoxAdv comboBox = (GUILibrary.Controls.WindowsForms.PSComboBoxAdv)identifier.Control;

                    if (identifier.PropertyName == IDENTIFIER_COMBO_ITEMS)
                    {
                        // newValue must be an IList; it is copied so each entry can be converted
                        // to its displayed form before the combo is refilled in one AddRange.
                        ArrayList newArray = new ArrayList((IList)newValue);
                        comboBox.Items.Clear();

                        for (int i = 0; i < newArray.Count; i++)
                        {
                            newArray[i] = CustomizeComboItem(false, comboBox, newArray[i].ToString());
                        }

                        comboBox.Items.AddRange(newArray.ToArray());
                    }
                    else if (identifier.PropertyName == IDENTIFIER_COMBO_SELECTED_ITEM)
                    {
                        // The model's value is converted to its displayed form before selection. A
                        // value not present in the list is not added to it.
                        comboBox.SelectedItem = CustomizeComboItem(false, comboBox, newValue.ToString());
                    }
                }

            
            }
            // Connection status notifications are keyed by the string id rather than by an
            // Identifier.
            if (objectId != null && 
                (objectId is String) && 
                ( objectId.ToString() == CONNECTION_STATUS_STRINGID ))
            {
                // The value is parsed as an integer, so a non-numeric value throws. "1" locks all
                // combos and OK; any other number, such as "0", unlocks them.
                if(Int32.Parse(newValue.ToString()) == 1)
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
        /// Enabling also turns on the version combo, without reapplying the LUCM and isPs3FDT rules
        /// used elsewhere.
        /// </summary>
        private void ComboEnableStateUpdate(bool enable)
        {
            
            this.cmbBaseReference.Enabled = enable;
            this.cmbControUnitlReference.Enabled = enable;
            this.cmbControUnitVersion.Enabled = enable;
            this.cmbModuleReference.Enabled = enable;
            this.psButtonOK.Enabled = enable;
        }

        private void TeSysUTopologyPanel_Load(object sender, EventArgs e)
        {
            // Labels are set on Load from the UI culture of the thread running the handler.
            UpdateLabelNamesFromResourceFiles(Thread.CurrentThread.CurrentUICulture);
        }

        private void UpdateLabelNamesFromResourceFiles(CultureInfo currentCulture)
        {
            //the strings depend on the culture. Need to test if the current culture is supported
            if (currentCulture.Name != "de-DE" && currentCulture.Name != "fr-FR" && currentCulture.Name != "it-IT" && currentCulture.Name != "es-ES" && currentCulture.Name != "en-US")
            {
                // Only the five listed culture names are used as they are; any other culture, such
                // as "fr-CA", is replaced by en-US before the lookup.
                currentCulture = CultureInfo.CreateSpecificCulture("en-US");
            }

            this.psButtonHelp.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("BUTTON_HELP", currentCulture);
            this.psButtonCancel.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("BUTTON_CANCEL", currentCulture);
            this.psButtonOK.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("BUTTON_OK", currentCulture);

            this.groupBoxTopology.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("CETA_TOPO", currentCulture);
            this.gpBoxBase.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("SLOTID_BASE", currentCulture);
            this.gpBoxCommunicationModule.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("SLOTID_MODULE", currentCulture);
            this.gpBoxControlUnit.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("SLOTID_CONTROLUNIT", currentCulture);

            this.psLabel5.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("CHARACID_COMREF", currentCulture);
            // The base, module and control unit reference labels all use the same CHARACID_COMREF
            // resource; only the version label uses CHARACID_FWV.
            this.psLabel2.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("CHARACID_COMREF", currentCulture);
            this.pslbControlUnitVersion.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("CHARACID_FWV", currentCulture);
            this.psLabel1.Text = TeSysUResources.Properties.Resources.ResourceManager.GetString("CHARACID_COMREF", currentCulture);
        }


        /// <summary>
        /// Clicking empty panel space moves focus to the outer group box. It also attaches click
        /// handlers to the four group boxes that do the same.
        /// </summary>
        private void TeSysUTopologyPanel_MouseClick(object sender, MouseEventArgs e)
        {
            this.groupBoxTopology.Focus();

            this.groupBoxTopology.Click += new System.EventHandler(this.groupBoxTopology_Click);
            this.gpBoxBase.Click += new System.EventHandler(this.gpBoxBase_Click);
            this.gpBoxControlUnit.Click += new System.EventHandler(this.gpBoxControlUnit_Click);
            this.gpBoxCommunicationModule.Click += new System.EventHandler(this.gpBoxCommunicationModule_Click);
        }

        private void gpBoxCommunicationModule_Click(object sender, EventArgs e)
        {
            this.groupBoxTopology.Focus();
        }

        private void gpBoxControlUnit_Click(object sender, EventArgs e)
        {
            this.groupBoxTopology.Focus();
        }

        private void gpBoxBase_Click(object sender, EventArgs e)
        {
            this.groupBoxTopology.Focus();
        }


        /// <summary>
        /// Like the three handlers above, this only moves focus to the outer group box, so a click
        /// inside any box takes focus away from the combos.
        /// </summary>
        private void groupBoxTopology_Click(object sender, EventArgs e)
        {
            this.groupBoxTopology.Focus();
        }

        private void psButtonHelp_Click(object sender, EventArgs e)
        {
            HelpUtilities helpUtil = new HelpUtilities();

            // The panel itself is passed so the help display can be tied to this control.
            helpUtil.DisplayHelp(this);
        }


    }

}
