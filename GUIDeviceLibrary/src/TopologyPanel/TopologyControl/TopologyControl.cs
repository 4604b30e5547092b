/*
 * Builds a Windows Forms panel that shows a device type, an editable device name and a set of
 * settings groups in one table layout, and links their combo boxes to a parameters manager. Three
 * property setters, OnLoad and UpdatePanel call BuildTopologyDialog, which sets visibility and
 * enabled state from the stored edition mode and adds group boxes as full-width rows.
 * LinkTopologyInterface registers widget properties with the base Linker under paths built from
 * the manager's id. NotificationLinkedDataHasChanged pushes model changes into the combo boxes,
 * and OnComboBoxSelectedIndexChanged sends selections back to the model. Name edits and combo box
 * changes end in the topologyAsChangedHandler event, and SetTopologyMode should come before
 * building, linking or ReInitialize, since each reads the stored mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibrary.Controls.WindowsForms;
using GUILibraryInterfaces;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.Common;
using UIMessagesLibrary.UISpecificMessages;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUIDeviceLibrary.TopologyPanel;
using ParametersManager.Architecture;
using Linker;

namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    public class TopologyControl : PanelContainer, ITopologyControl
    {
        private IContainer components = null;
        private PSTextBox deviceNameValue;
        /// <summary>
        /// Category name under which every designer property of this control is grouped in the
        /// property grid.
        /// </summary>
        public const string TOPOLOGY_SETTINGS_CATEGORY_NAME = "ToplogySettings"; 
        /// <summary>
        /// Names appended to the inherited publishedproperties list by the constructor.
        /// </summary>
        private string[] topologyDataSettingsProperties = new string[] {"EditionMode", "DeviceType", "DeviceTypeLabel", "DeviceTypeValue", "DeviceProjetName", "DeviceProjetNameValue", "DeviceSettingsCollection", "SettingGroupLayout", "DynamicControls"};

        // Layout
        private TableLayoutPanel topologyLayout;
        private Label deviceTypeLabel;
        private Label deviceNameLabel;
        private PSLabel deviceTypeValue;
        /// <summary>
        /// Set in the constructor to the number of controls InitializeComponent placed in
        /// topologyLayout: four, namely the two labels, the name box and the type value.
        /// </summary>
        private int OFFSET_MAIN_DEVICE_LAYOUT;
     

        /// <summary>
        /// Visibility flags for the type row and the name row; BuildTopologyDialog copies them onto
        /// the label and value controls of each row.
        /// </summary>
        private bool mainDeviceTypeVisible = true ;
        private bool mainDeviceNameVisible = true ;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Localizable(true)]
        private List<Control> dynamicControlsList = new List<Control>();
        private bool controlBuilt = false;
        /// <summary>
        /// Instance resource manager used by RegisterControlAsResources after construction;
        /// InitializeComponent uses its own local one.
        /// </summary>
        private ComponentResourceManager resources = new ComponentResourceManager(typeof(TopologyControl));


        /// <summary>
        /// Created empty in the constructor; BuildTopologyDialog, UpdatePanel, linking and
        /// ReInitialize all iterate it.
        /// </summary>
        private DeviceSettingsCollection dynamicPropertiesCollection;
        /// <summary>
        /// The default, Nested, lets BuildTopologyDialog add group boxes to the layout; under Flat
        /// it adds none.
        /// </summary>
        private ESettingsGroupLayoutMode settingGroupLayoutMode = ESettingsGroupLayoutMode.Nested;

        // Link between Topology and stocker fanction.
        private TopologyEditionMode currentTopologyMode;
        /// <summary>
        /// Parameters manager whose PMId prefixes every data path registered in LinkWidgetControl;
        /// LinkTopologyInterface sets it, and it must be non-null before any parameter item is
        /// linked.
        /// </summary>
        public IParametersManagerPort topologyPM = null;

        public TopologyControl()
        {
            this.isCustomized = false ; 
            // The published names are added before InitializeComponent, while the TextChanged hook
            // and the row offset must follow it, because deviceNameValue and topologyLayout only
            // exist once it has run.
            this.publishedproperties.AddRange(topologyDataSettingsProperties); 
            InitializeComponent(); 

            // Register TextHanlder Changed.
            deviceNameValue.TextChanged += new EventHandler(OnTextChanged);

            OFFSET_MAIN_DEVICE_LAYOUT = topologyLayout.Controls.Count;
            dynamicPropertiesCollection = new DeviceSettingsCollection() ;
        }

        /// <summary>
        /// Disposes the designer container only on explicit disposal, then defers to the base
        /// class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Two-column table with the type label and value in row 0 and the name label and text box
        /// in row 1; text, size and position come from the resource file. Layout is suspended while
        /// children are added and resumed once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TopologyControl));
            this.topologyLayout = new TableLayoutPanel();
            this.deviceTypeLabel = new Label();
            this.deviceNameValue = new PSTextBox();
            this.deviceTypeValue = new PSLabel();
            this.deviceNameLabel = new Label();
            this.topologyLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // topologyLayout
            // 
            resources.ApplyResources(this.topologyLayout, "topologyLayout");
            this.topologyLayout.Controls.Add(this.deviceTypeLabel, 0, 0);
            this.topologyLayout.Controls.Add(this.deviceNameValue, 1, 1);
            this.topologyLayout.Controls.Add(this.deviceTypeValue, 1, 0);
            this.topologyLayout.Controls.Add(this.deviceNameLabel, 0, 1);
            this.topologyLayout.Name = "topologyLayout";
            // 
            // deviceTypeLabel
            // 
            resources.ApplyResources(this.deviceTypeLabel, "deviceTypeLabel");
            this.deviceTypeLabel.ForeColor = Color.RoyalBlue;
            this.deviceTypeLabel.Name = "deviceTypeLabel";
            // 
            // deviceNameValue
            // 
            resources.ApplyResources(this.deviceNameValue, "deviceNameValue");
            this.deviceNameValue.Name = "deviceNameValue";
            this.deviceNameValue.PropertyObjectType = null;
            this.deviceNameValue.PSText.AttributeName = "";
            this.deviceNameValue.PSText.AttributeType = "";
            // 
            // deviceTypeValue
            // 
            resources.ApplyResources(this.deviceTypeValue, "deviceTypeValue");
            this.deviceTypeValue.ForeColor = Color.RoyalBlue;
            this.deviceTypeValue.Name = "deviceTypeValue";
            this.deviceTypeValue.PropertyObjectType = null;
            this.deviceTypeValue.PSText.AttributeName = "";
            this.deviceTypeValue.PSText.AttributeType = "";
            // 
            // deviceNameLabel
            // 
            resources.ApplyResources(this.deviceNameLabel, "deviceNameLabel");
            this.deviceNameLabel.Name = "deviceNameLabel";
            // 
            // TopologyControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.topologyLayout);
            this.Name = "TopologyControl";
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.topologyLayout.ResumeLayout(false);
            this.topologyLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Strips leading whitespace as the user types. Writing the trimmed text back raises
        /// TextChanged again, and that nested call finds the text already trimmed and only
        /// notifies. Example: " ab" becomes "ab", the nested call notifies, then this call notifies
        /// as well.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            // Remove white spacet from begin of name.
            string trimmedName = deviceNameValue.Text.TrimStart();
            if (trimmedName != deviceNameValue.Text)
                deviceNameValue.Text = trimmedName;
            // Notify Topology Panel manager.
            OnTopologySettingsModified(null, null);
        }

        /// <summary>
        /// Raised by OnTopologySettingsModified with a validation flag.
        /// </summary>
        public event TopologyControlAsChangedHandler topologyAsChangedHandler;

        /// <summary>
        /// Rebuilds the layout, then hooks every combo box of each group and of its nested groups
        /// before the group displays itself, and finally sizes the control to the layout's
        /// bottom-right corner.
        /// </summary>
        public void UpdatePanel()
        {

            // Reset Topology Layout.
            BuildTopologyDialog();

            // Dispaly settings groups.
            foreach (SettingsGroup settGroup in this.DeviceSettingsCollection)
            {
                RegisterSettingsGroupTopologyModifiedEvent(settGroup);
                settGroup.Display();
            }

            // Set minimal size.
            this.Height = this.topologyLayout.Bottom;
            this.Width = this.topologyLayout.Right;
        }

        /// <summary>
        /// Walks a group depth first, its own parameter items and then each sub group recursively,
        /// so combo boxes at any nesting depth report changes.
        /// </summary>
        private void RegisterSettingsGroupTopologyModifiedEvent(SettingsGroup settingsGroup)
        {
            foreach (ParameterItem parameterItem in settingsGroup.ParameterItemsList)
            {
                RegisterTopologySettingsModifiedEvent(parameterItem.EditControl);
            }

            foreach (SettingsGroup subSettingsGroup in settingsGroup.SubSettingsGroupsCollection)
            {
                RegisterSettingsGroupTopologyModifiedEvent(subSettingsGroup);
            }
        }

        /// <summary>
        /// Only PSComboBoxAdv edit controls are hooked, and their SelectedIndexChanged routes to
        /// OnTopologySettingsModified.
        /// </summary>
        private void RegisterTopologySettingsModifiedEvent(Control editControl)
        {
            if (editControl is PSComboBoxAdv)
            {
                PSComboBoxAdv combobox = editControl as PSComboBoxAdv;
                combobox.SelectedIndexChanged += new EventHandler(OnTopologySettingsModified);
            }

            // Dont take others events.
        }


        #region Base Class overrides
        /// <summary>
        /// Builds again at load, so the layout reflects property values set before the control is
        /// shown.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.BuildTopologyDialog();
        }
        #endregion

        #region Widget properties.



        /// <summary>
        /// Shows or hides the device type row; the setter rebuilds at once, so the change appears
        /// without UpdatePanel.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category(TOPOLOGY_SETTINGS_CATEGORY_NAME)]
        public bool DeviceType
        {
            get { return this.mainDeviceTypeVisible; } 
            set { this.mainDeviceTypeVisible = value ; this.BuildTopologyDialog();}  
        }

        /// <summary>
        /// Exposes the type value label itself, so the designer serializes its content rather than
        /// a reference.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category(TOPOLOGY_SETTINGS_CATEGORY_NAME), Localizable(true)]
        public PSLabel DeviceTypeValue
        {
            get { return this.deviceTypeValue; } 
            set { this.deviceTypeValue = value; }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category(TOPOLOGY_SETTINGS_CATEGORY_NAME), DefaultValue(true), Localizable(true)]
        public Label DeviceTypeLabel
        {
            get { return this.deviceTypeLabel; }
            set { this.deviceTypeLabel = value; }
        }
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category(TOPOLOGY_SETTINGS_CATEGORY_NAME), DefaultValue(true), Localizable(true)]
        public Label DeviceProjetLabel
        {
            get {return this.deviceNameLabel;}
            set { this.deviceNameLabel = value;}
        }

        /// <summary>
        /// Same rebuild-on-set pattern as DeviceType, applied to the device name row.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category(TOPOLOGY_SETTINGS_CATEGORY_NAME), DefaultValue(true), Localizable(true)]
        public bool DeviceProjetName
        {
            get { return this.mainDeviceNameVisible;}
            set { this.mainDeviceNameVisible = value; this.BuildTopologyDialog() ; }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category(TOPOLOGY_SETTINGS_CATEGORY_NAME), Localizable(true)]
        public PSTextBox DeviceProjetNameValue
        {
            get { return this.deviceNameValue; }
            set { this.deviceNameValue = value; }
        }

        /// <summary>
        /// The groups shown and linked by this control; a newly assigned collection takes effect at
        /// the next build, link, UpdatePanel or ReInitialize.
        /// </summary>
        [Browsable(true), Category(TOPOLOGY_SETTINGS_CATEGORY_NAME), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DeviceSettingsCollection DeviceSettingsCollection
        {
            get { return this.dynamicPropertiesCollection; }
            set { this.dynamicPropertiesCollection = value; }
        }

        /// <summary>
        /// RefreshProperties.All makes the property grid reread every property after a change, and
        /// the setter rebuilds so Nested or Flat applies at once.
        /// </summary>
        [Browsable(true), Category(TOPOLOGY_SETTINGS_CATEGORY_NAME), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), RefreshProperties(RefreshProperties.All)]
        public ESettingsGroupLayoutMode SettingGroupLayout
        {
            get { return this.settingGroupLayoutMode; }
            set { this.settingGroupLayoutMode = value; this.BuildTopologyDialog(); }
        }

        #endregion


        /// <summary>
        /// controlBuilt never becomes true, so every call rebuilds visibility, enabled state and
        /// setting group rows. Group boxes already in the layout are skipped, so each one is added
        /// in a new row below RowCount only once.
        /// </summary>
        private void BuildTopologyDialog()
        {
            if (this.controlBuilt == false)
            {
                // Set main device specs confguration visibles / unvisible and enable / disable.
                this.deviceTypeLabel.Visible = this.mainDeviceTypeVisible ;
                this.deviceTypeValue.Visible = this.mainDeviceTypeVisible ;
                this.deviceNameLabel.Visible = this.mainDeviceNameVisible ;
                this.deviceNameValue.Visible = this.mainDeviceNameVisible;

                // Only Creation mode lets the user edit the name; every other mode shows it
                // disabled, so SetTopologyMode must precede the build for its mode to apply.
                if (this.currentTopologyMode == TopologyEditionMode.Creation)
                {
                    this.deviceNameLabel.Enabled = true;
                    this.deviceNameValue.Enabled = true;
                }
                else
                {
                    this.deviceNameLabel.Enabled = false;
                    this.deviceNameValue.Enabled = false;
                }

                // Add new dynamic contoll and set setting to the minimal layout width.
                int rowNb = this.topologyLayout.RowCount;
                // Worked example: with RowCount 2 and two new groups A and B in Nested mode, A
                // goes to row 2 and B to row 3, each spanning both columns.
                foreach (SettingsGroup settGroup in this.dynamicPropertiesCollection)
                {
                    Control settingGroupControl = settGroup.GroupBoxControl;

                    // One columns layout display.
                    if (this.settingGroupLayoutMode == ESettingsGroupLayoutMode.Nested && !this.topologyLayout.Controls.Contains(settingGroupControl))
                    {
                        this.topologyLayout.Controls.Add(settingGroupControl, 0, rowNb++);
                        // Absolute style fixes the new row to the group box height measured at the
                        // time it is added.
                        this.topologyLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, settingGroupControl.Height));
                        this.topologyLayout.SetColumnSpan(settingGroupControl, 2);
                    }

                }

                // Register all dynamic control.
                this.RegisterControlAsResources(this);

                // Set minimal size.
                this.Height = this.topologyLayout.Bottom;
                // Width and height follow the layout's right and bottom edges, so the control
                // wraps the rows just added.
                this.Width = this.topologyLayout.Right; 
                this.Refresh(); 
                

            }
            else
            {
                this.controlBuilt = true;
            }
        }

        /// <summary>
        /// Reapplies resource strings to the direct children of the given control and then to the
        /// control itself, looking each one up by its Name, and appends every one to
        /// dynamicControlsList. Controls nested deeper than one level are not visited.
        /// </summary>
        private void RegisterControlAsResources(Control newControl)
        {
            // Fix bad localization display.
            // Add all Control widget in dynamic control table.
            foreach (Control subControl in newControl.Controls)
            {
                resources.ApplyResources(subControl, subControl.Name);
                this.dynamicControlsList.Add(subControl);
            }

            // Add topology item.
            resources.ApplyResources(newControl, newControl.Name);
            this.dynamicControlsList.Add(newControl);
        }



        /// <summary>
        /// Chosen through SettingGroupLayout; only Nested makes BuildTopologyDialog add group
        /// boxes.
        /// </summary>
        public enum ESettingsGroupLayoutMode
        {
            Nested,
            Flat

        }

        #region Topology panel manager Function.
        /// <summary>
        /// Refreshes the selection state of every settings group, then raises
        /// topologyAsChangedHandler when it has subscribers. Both edition-mode branches set
        /// validate to true, so subscribers receive true in every mode.
        /// </summary>
        private void OnTopologySettingsModified(object sender, EventArgs e)
        {
            // Update all setting groups collecion and test if we have severals valide items.
            bool validate = false ;

            bool updateSettingTreeAndGroupsDisplay = this.dynamicPropertiesCollection.UpdateTheSelectionStateOfSettingsGroup() ;

            // Dont look at selected item of the settings when creation are on way.
            if (this.currentTopologyMode == TopologyEditionMode.Creation)
            {
                validate = true;
            }
            else
            {
                validate = true;
            }

            if (this.topologyAsChangedHandler != null)
            {
                this.topologyAsChangedHandler(validate);
            }
        }
        #endregion

        #region Link Topology Control with PM.

        /// <summary>
        /// The settings are linked to the topology parameters manager of topologyPanel; link
        /// chooses between registering and unregistering the same widget properties.
        /// </summary>
        public void LinkTopologyInterface(bool link, TopologyPanel topologyPanel)
        {
            // topologyPM is replaced only for a non-null panel; with null, the manager from an
            // earlier call stays in use.
            if (topologyPanel != null) this.topologyPM = topologyPanel.TopologyPM;
            if (link) this.LinkTopologyControl();
            else this.UnLinkTopologyControl(); 
        }

        /// <summary>
        /// The type label and the name box are registered under their Text property first, then
        /// each group is linked recursively.
        /// </summary>
        private void LinkTopologyControl() 
        {
            // Store main Topology HMI settings.
            StoreDataAndAssociatedWidgetProperty(this.deviceTypeValue, "Text", "");
            StoreDataAndAssociatedWidgetProperty(this.deviceNameValue, "Text", "");

            foreach (SettingsGroup settGroup in this.dynamicPropertiesCollection)
            {
                LinkSettingsGroup(true, settGroup);
            }
        }

        /// <summary>
        /// Mirrors LinkTopologyControl and unregisters the same widget and property pairs in the
        /// same order.
        /// </summary>
        private void UnLinkTopologyControl()
        {
            UnStoreDataAndAssociatedWidgetProperty(this.deviceTypeValue, "Text");
            UnStoreDataAndAssociatedWidgetProperty(this.deviceNameValue, "Text");

            foreach (SettingsGroup settGroup in this.dynamicPropertiesCollection)
            {
                LinkSettingsGroup(false, settGroup);
            }
        }

        /// <summary>
        /// Every parameter item's edit control must be a PSComboBoxAdv, because the cast throws
        /// otherwise. Items receive the edition mode only in Creation mode, and sub groups are
        /// linked recursively with the same flag.
        /// </summary>
        private void LinkSettingsGroup(bool link, SettingsGroup settingsGroup)
        {
            foreach (ParameterItem parameterItem in settingsGroup.ParameterItemsList)
            {
                PSComboBoxAdv psWidget = (PSComboBoxAdv)parameterItem.EditControl;
                LinkWidgetControl(link, psWidget);
                
                // Initialise templates panels.
                if (currentTopologyMode == TopologyEditionMode.Creation)
                    parameterItem.SetTopolgyMode(currentTopologyMode) ;
            }

            // nested Setting groupe.
            foreach (SettingsGroup subSettingsGroup in settingsGroup.SubSettingsGroupsCollection)
            {
                LinkSettingsGroup(link, subSettingsGroup);
            }
        }

        /// <summary>
        /// Each entry pairs a widget property name with a model attribute. Linking registers the
        /// pair under PMId + "|" + AttributeName, so id P1 and attribute Gain give "P1|Gain".
        /// Unlinking removes the pair.
        /// </summary>
        private void LinkWidgetControl(bool link, IWidgetControl widget)
        {
            // Link data model properties and widget.
            foreach (KeyValuePair<string, PropertyModel> attributes in widget.GetAttributesPropertiesList())
            {
                if (link)
                {
                    // Set the widgetand Don't change it values, Let Widget load PM Values.
                    StoreDataAndAssociatedWidgetProperty((Control)widget, attributes.Key, this.topologyPM.PMId + "|" + attributes.Value.AttributeName);
                }
                else
                {
                    UnStoreDataAndAssociatedWidgetProperty((Control)widget, attributes.Key);
                }
            }

            PSComboBoxAdv comboboxWidget = (PSComboBoxAdv)widget;
            // The selection handler is attached on link and detached on unlink; removal matches
            // because delegates for the same instance method on the same object compare equal.
            if (comboboxWidget != null && link)
            {
                comboboxWidget.SelectedIndexChanged += new EventHandler(OnComboBoxSelectedIndexChanged);
            }
            else if (comboboxWidget != null && !link)
            {
                comboboxWidget.SelectedIndexChanged -= new EventHandler(OnComboBoxSelectedIndexChanged);
            }
        }

        /// <summary>
        /// Sends the chosen item to the model under the PSSelectedItem key; an index of -1, meaning
        /// nothing is selected, sends nothing.
        /// </summary>
        private void OnComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            PSComboBoxAdv comboBox = (PSComboBoxAdv)sender;
            if (comboBox.SelectedIndex < 0)
                return;

            WidgetPropertyData info = new WidgetPropertyData(comboBox, "PSSelectedItem");
            
            base.Linker.ChangeModelData<object>(info, comboBox.Items[comboBox.SelectedIndex]);
        }



        #endregion


        /// <summary>
        /// Only stores the mode, which takes effect at the next build, link, ReInitialize or
        /// settings notification.
        /// </summary>
        public void SetTopologyMode(TopologyEditionMode edtionMode)
        {
            currentTopologyMode = edtionMode; 
        }

        // Re initialise the controle,
        public void ReInitialize() 
        {
            // Clearing the name raises TextChanged, which notifies listeners once before the
            // explicit call at the end of this method.
            if (this.currentTopologyMode == TopologyEditionMode.Creation)
            {
                this.deviceNameValue.Text = "";
            }
 
            // Only the items of top-level groups are reinitialized; sub groups are not visited
            // here.
            foreach (SettingsGroup settGroup in this.dynamicPropertiesCollection)
            {
                foreach (ParameterItem parameterItem in settGroup.ParameterItemsList)
                {
                    parameterItem.Initialize(this.currentTopologyMode); 
                }
            }

            this.OnTopologySettingsModified(null, null); 
            this.Refresh(); 
        }

        #region Linking Interface
        /// <summary>
        /// Key that pairs a widget with one of its property names. As a struct with default value
        /// equality, keys rebuilt from the same widget and name in the unregister and selection
        /// paths equal the ones registered earlier.
        /// </summary>
        public struct WidgetPropertyData
        {
            private readonly string propertyName;
            private readonly Control widget;

            public WidgetPropertyData(Control widgetControl, string graphicPropertyName)
            {
                this.widget = widgetControl;
                this.propertyName = graphicPropertyName;
            }

            public Control Widget
            {
                get { return this.widget; }
            }

            public string PropertyName
            {
                get { return this.propertyName; }
            }
        }

        private void StoreDataAndAssociatedWidgetProperty(Control control, string propertyName, string dataPath)
        {
            WidgetPropertyData info = new WidgetPropertyData(control, propertyName);
            base.Linker.RegisterLink(info, dataPath);
        }

        private void UnStoreDataAndAssociatedWidgetProperty(Control control, string propertyName)
        {
            WidgetPropertyData info = new WidgetPropertyData(control, propertyName);
            base.Linker.UnRegisterLink(info);
        }

        /// <summary>
        /// Called when linked model data changes. Only keys whose type is exactly
        /// WidgetPropertyData and whose widget is a combo box are handled, and other property names
        /// are ignored.
        /// </summary>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            if (objectId.GetType() == typeof(WidgetPropertyData))
            {
                WidgetPropertyData data = (WidgetPropertyData)objectId;

                if (data.Widget is PSComboBoxAdv)
                {
                    PSComboBoxAdv comboboxWidget = (PSComboBoxAdv)data.Widget;

                    if (data.PropertyName == "PSItems")
                    {
                        // PSItems replaces the whole item list with a copy of the incoming IList,
                        // so the combo box holds its own ArrayList-copied items.
                        ArrayList alToBind = new ArrayList((IList)newValue);
                        comboboxWidget.Items.Clear();
                        comboboxWidget.Items.AddRange(alToBind.ToArray());
                    }
                    else if (data.PropertyName == "PSSelectedItem")
                    {
                        // The selection is set from the value's string form, so it matches an item
                        // equal to that string.
                        comboboxWidget.SelectedItem = newValue.ToString();
                    }
                }
            }
        }
        #endregion
    }
}
