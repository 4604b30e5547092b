#region Using

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using RENLAVO.SysDev.Architecture;
using GUILibraryInterfaces.BaseClassContainer;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.FunctionalPanel;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;

#endregion

namespace DeviceView
{
    /// <summary>
    /// This class represents the DeviceView main panel.
    /// </summary>
    public class DeviceViewPanel : FunctionalPanel, IScreenContainer
    {
        #region Attributes

        /// <summary>
        /// System device.
        /// </summary>
        protected ISystemDevice systemDevice;

        #region Constants

        /// <summary>
        /// Show/hide identification area property.
        /// </summary>
        private const string SHOW_HIDE_IDENTIFICATION_AREA_PROPERTY = "ShowHideIdentificationArea";

        /// <summary>
        /// Data provider function Paramter model.
        /// </summary>
        private const string functionsDataProvider = "#FunctionModule#FunctionModule.CD.ParameterModel";

        /// <summary>
        /// Is PS33FDT property
        /// </summary>
        private const string IS_PS33FDT_PROPERTY = "IsPS3Fdt";

        /// <summary>
        /// FdtName property.
        /// </summary>
        private const string FDT_NAME_PROPERTY = "FdtName";

        /// <summary>
        /// Topology changed property
        /// </summary>
        private const string TOPOLOGY_CHANGED = "TopologyChanged";

        /// <summary>
        /// FDT Name
        /// </summary>
        IAttribute fdtName;

        /// <summary>
        /// ShowFunctionHidden attribute.
        /// </summary>
        IAttribute commandDisplayFunctionHiddenAttribute;

        /// <summary>
        /// Attribute used to show or hide command panel.
        /// </summary>
        IAttribute commandPanelShowHideAttribute;

        #endregion

        #region Fields

        /// <summary>
        /// Section containers. They are created in InitializeCustomComponents, not by the designer,
        /// so they are null until the constructor has run.
        /// </summary>
        private ReferencedPanelContainer identificationPanelContainer = null;
        private ReferencedPanelContainer statusBarPanelContainer = null;
        private TableLayoutPanel mainTableLayoutPanel;
        private ReferencedPanelContainer commandPanelContainer = null;

        /// <summary>
        /// It informs if the topology panel has been built
        /// </summary>
        bool topologyPanelBuilt = false;

        /// <summary>
        /// Default width of the DeviceView sub panel.
        /// </summary>
        private const int _DeviceViewSubPanelDefaultWidth = _LayoutPanelDefaultWidth;

        /// <summary>
        /// Left location of the DeviceView sub panel.
        /// </summary>
        private const int _DeviceViewSubPanelLeftLocation = 0;

        /// <summary>
        /// Top location of the DeviceView sub panel.
        /// </summary>
        private const int _DeviceViewSubPanelTopLocation = 0;

        /// <summary>
        /// Space between sub panels.
        /// </summary>
        private const int _SpaceBetweenSubPanels = 8;

        #endregion

        #region Constants

        /// <summary>
        /// LayoutPanel default Width
        /// </summary>
        private const int _LayoutPanelDefaultWidth = 1016;

        /// <summary>
        /// IdentificationPanel default size
        /// </summary>
        private const int _IdentificationPanelDefaultHeight = 100;

        /// <summary>
        /// IdentificationPanel tab index
        /// </summary>
        private const int _IdentificationPanelTabIndex = 0;

        /// <summary>
        /// IdentificationPanel column index
        /// </summary>
        private const int _IdentificationPanelColumnIndex = 0;

        /// <summary>
        /// IdentificationPanel row index
        /// </summary>
        private const int _IdentificationPanelRowIndex = 0;

        /// <summary>
        /// ToolsBarPanel default size
        /// </summary>
        private const int _ToolsBarPanelDefaultHeight = 30;

        /// <summary>
        /// ToolBarsPanel tab index
        /// </summary>
        private const int _ToolBarsPanelTabIndex = 1;

        /// <summary>
        /// ToolBarsPanel column index
        /// </summary>
        private const int _ToolBarsPanelColumnIndex = 0;

        /// <summary>
        /// ToolBarsPanel row index
        /// </summary>
        private const int _ToolBarsPanelRowIndex = 1;

        /// <summary>
        /// TabsPanel default size
        /// </summary>
        private const int _TabsPanelDefaultHeight = 290;

        /// <summary>
        /// TabsPanel tab index
        /// </summary>
        private const int _TabsPanelTabIndex = 2;

        /// <summary>
        /// TabsPanel column index
        /// </summary>
        private const int _TabsPanelColumnIndex = 0;

        /// <summary>
        /// TabsPanel row index
        /// </summary>
        private const int _TabsPanelRowIndex = 0;

        /// <summary>
        /// CommandPanel default size
        /// </summary>
        private const int _CommandPanelDefaultHeight = 110;

        /// <summary>
        /// CommandPanel tab index
        /// </summary>
        private const int _CommandPanelTabIndex = 3;

        /// <summary>
        /// CommandPanel column index
        /// </summary>
        private const int _CommandPanelColumnIndex = 0;

        /// <summary>
        /// CommandPanel row index
        /// </summary>
        private const int _CommandPanelRowIndex = 3;

        /// <summary>
        /// StatusBarPanel default size
        /// </summary>
        private const int _StatusBarPanelDefaultHeight = 25;

        /// <summary>
        /// StatusBarPanel tab index
        /// </summary>
        private const int _StatusBarPanelTabIndex = 4;

        /// <summary>
        /// StatusBarPanel column index
        /// </summary>
        private const int _StatusBarPanelcolumnIndex = 0;

        /// <summary>
        /// StatusBarPanel row index
        /// </summary>
        private const int _StatusBarPanelRowIndex = 4;

        /// <summary>
        /// Name of the function to invoke in order to build a panel.
        /// </summary>
        protected const string _FunctionNameBuildLayout = "BuildLayout";

        /// <summary>
        /// Error message displayed when we can't get a sub panel screen.
        /// </summary>
        protected const string _ErrorMsgCanTGetSubPanelScreen = "{0}-{1} : can't get the sub panel screen of id : \"{2}\".";

        #endregion

        #region Inner Types
        /// <summary>
        /// Matches UpdateCommandPanelVisibilityEvent so it can be marshalled to the UI thread with
        /// BeginInvoke.
        /// </summary>
        private delegate void UpdateCommandPanelVisibilityDelegate();

        /// <summary>
        /// Display mode.
        /// </summary>
        protected enum DisplayMode
        {
            /// <summary>
            /// startup
            /// </summary>
            NoMode,
            /// <summary>
            /// deviceview mode
            /// </summary>
            DeviceView,
            /// <summary>
            /// topology mode
            /// </summary>
            Topology
        };

        /// <summary>
        /// The inner sub panel data.
        /// </summary>
        private class SubPanelData
        {
            #region Attributes

            /// <summary>
            /// The parent control associated with the inner class.
            /// </summary>
            private readonly Control control = null;

            /// <summary>
            /// The backup of the height of the parent control associated with the inner class.
            /// </summary>
            private float heightBackup = 0;

            /// <summary>
            /// main table child control.
            /// </summary>
            private readonly Control mainTableLayoutPanelChild = null;

            #endregion

            /// <summary>
            /// Constructor of the Subpanel data use.
            /// </summary>
            /// <param name="myControl">Control or the panel.</param>
            /// <param name="myMainTableLayoutPanelChild">Main table child control.</param>
            public SubPanelData(Control myControl, Control myMainTableLayoutPanelChild)
            {
                // For most sections both controls are the same container. For the tabs section the
                // second one is the tabs table, because that table, not the container, owns the
                // row in the main table.
                control = myControl;
                mainTableLayoutPanelChild = myMainTableLayoutPanelChild;
            }

            #region Member properties

            /// <summary>
            /// Gets the parent control.
            /// </summary>
            /// <value>The parent control.</value>
            public Control MyControl
            {
                get
                {
                    return control;
                }
            }

            /// <summary>
            /// Gets / sets parent control's height backup.
            /// </summary>
            /// <value>Control's height backup</value>
            public float HeightBackup
            {
                set
                {
                    heightBackup = value;
                }
                get
                {
                    return heightBackup;
                }
            }

            /// <summary>
            /// Gets the main table child control.
            /// </summary>
            /// <value>The main table child control</value>
            public Control MainTableLayoutPanelChild
            {
                get
                {
                    return mainTableLayoutPanelChild;
                }
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Maps each section container to its layout data. Keys are the five section containers, so
        /// CreateSubPanelsData must run after InitializeCustomComponents has created them; a null
        /// key would throw.
        /// </summary>
        private readonly Dictionary<Control, SubPanelData> subPanelsData = new Dictionary<Control, SubPanelData>();
        private ReferencedPanelContainer tabsPanelContainer = null;
        private TableLayoutPanelAdv tabsPanelTableLayoutPanel;
        /// <summary>
        /// NoMode until set elsewhere. In Topology mode, ShowSubPanel keeps the rows of the tabs,
        /// toolbars and command sections when those sections are hidden.
        /// </summary>
        protected DisplayMode currentDisplayMode = DisplayMode.NoMode;
        private ReferencedPanelContainer toolbarsPanelContainer = null;
        private ReferencedPanelContainer topologyPanelContainer = null;
        /// <summary>
        /// Guards AssignCustomComponents so the containers are only placed into the tables once.
        /// </summary>
        private bool customComponentsAreAssigned = false;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Methods

        /// <summary>
        /// Constructor of the DeviceViewPanel.
        /// </summary>
        public DeviceViewPanel()
        {
            // This call is required by the Windows Forms Designer.
            InitializeComponent();
            // Order matters. The containers must exist before CreateSubPanelsData uses them as
            // keys, and they must be in the tables before InitializeSubPanelsData reads their row
            // heights. Subscribing last means the visibility changes made during setup do not
            // trigger row updates.
            InitializeCustomComponents();
            CreateSubPanelsData();
            AssignCustomComponents();
            SubscribeToSubPanels();
        }

        private void UpdateCommandPanelVisibility(object sender, IAttribute attribute)
        {
            // Attribute change notifications can arrive on a non-UI thread (the CommandPanelDisplay
            // service's), so the update is posted to the UI thread when needed. The hidden container
            // has no window yet and Mono then tells no other thread apart: the view's is asked, or
            // the panel's windows would be created on the notifying thread, which runs no message loop.
            if (InvokeRequired)
            {
                BeginInvoke((UpdateCommandPanelVisibilityDelegate)UpdateCommandPanelVisibilityEvent);
            }
            else
            {
                UpdateCommandPanelVisibilityEvent();
            }
        }

        private void UpdateCommandPanelVisibilityEvent()
        {
            // The command panel is shown only when it is checked and not hidden. Any other
            // combination hides it.
            if (commandPanelShowHideAttribute.AsBoolean() && !commandDisplayFunctionHiddenAttribute.AsBoolean())
            {
                commandPanelContainer.Visible = true;
                // Refresh repaints the panel straight away after it becomes visible again.
                commandPanelContainer.Refresh();
            }
            else
            {
                commandPanelContainer.Visible = false;
            }
        }

        /// <summary>
        /// Create a sub panel data of subpanel Data.
        /// </summary>
        private void CreateSubPanelsData()
        {
            // Each container must be unique here, because a duplicate key makes Dictionary.Add
            // throw.
            subPanelsData.Add(identificationPanelContainer, new SubPanelData(identificationPanelContainer, identificationPanelContainer));
            subPanelsData.Add(toolbarsPanelContainer, new SubPanelData(toolbarsPanelContainer, toolbarsPanelContainer));
            subPanelsData.Add(tabsPanelContainer, new SubPanelData(tabsPanelContainer, tabsPanelTableLayoutPanel));
            subPanelsData.Add(commandPanelContainer, new SubPanelData(commandPanelContainer, commandPanelContainer));
            subPanelsData.Add(statusBarPanelContainer, new SubPanelData(statusBarPanelContainer, statusBarPanelContainer));
        }

        /// <summary>
        /// Initializes sub panels data containers.
        /// </summary>
        private void InitializeSubPanelsData()
        {
            foreach (SubPanelData subPanelData in subPanelsData.Values)
            {
                // Records each row's designer height so ShowSubPanel can restore it after
                // collapsing the row to 0. This relies on each child already being placed in
                // mainTableLayoutPanel; GetRow returns -1 for a child that is not, and indexing
                // RowStyles with -1 throws.
                subPanelData.HeightBackup = mainTableLayoutPanel.RowStyles[mainTableLayoutPanel.GetRow(subPanelData.MainTableLayoutPanelChild)].Height;
            }
        }

        /// <summary>
        /// Initializes the custom components.
        /// </summary>
        private void InitializeCustomComponents()
        {
            // Initialize identification panel.
            identificationPanelContainer = new ReferencedPanelContainer();

            identificationPanelContainer.Dock = DockStyle.Fill;
            identificationPanelContainer.Name = "identificationPanelContainer";
            identificationPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.IdentificationPanel";
            identificationPanelContainer.TabIndex = _IdentificationPanelTabIndex;

            // Initialize toolbars panel.
            toolbarsPanelContainer = new ReferencedPanelContainer();

            toolbarsPanelContainer.Dock = DockStyle.Fill;
            // The toolbars start hidden. Because SubscribeToSubPanels runs later, this initial
            // state does not collapse its row during construction.
            toolbarsPanelContainer.Visible = false;
            toolbarsPanelContainer.Name = "toolbarsPanelContainer";
            toolbarsPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.ToolBarsPanel";
            toolbarsPanelContainer.TabIndex = _ToolBarsPanelTabIndex;

            // Initialize tabs panel.
            tabsPanelContainer = new ReferencedPanelContainer();

            tabsPanelContainer.Dock = DockStyle.Fill;
            tabsPanelContainer.Name = "tabsPanelContainer";
            tabsPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.TabsPanel";

            // The tabs container goes into tabsPanelTableLayoutPanel, which the designer places in
            // main row 2, rather than into the main table directly.
            tabsPanelContainer.TabIndex = _TabsPanelTabIndex;

			// Initialize command panel.
            commandPanelContainer = new ReferencedPanelContainer();

            commandPanelContainer.Dock = DockStyle.Fill;
            commandPanelContainer.Name = "commandPanelContainer";
            commandPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.CommandPanel";
            commandPanelContainer.TabIndex = _CommandPanelTabIndex;

            // Initialize status bar panel.
            statusBarPanelContainer = new ReferencedPanelContainer();

            statusBarPanelContainer.Dock = DockStyle.Fill;
            statusBarPanelContainer.Name = "statusBarPanelContainer";
            statusBarPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.StatusBarPanel";
            statusBarPanelContainer.TabIndex = _StatusBarPanelTabIndex;

            // Initialize self.
            this.Controls.Add(identificationPanelContainer);
            this.Controls.Add(toolbarsPanelContainer);
            this.Controls.Add(tabsPanelContainer);
            this.Controls.Add(commandPanelContainer);
            this.Controls.Add(statusBarPanelContainer);

            // Initialize topology panel
            topologyPanelContainer = new ReferencedPanelContainer();

            // The topology dialog fills the panel while mainTableLayoutPanel stays hidden, until
            // the user confirms or cancels.
            topologyPanelContainer.Dock = DockStyle.Fill;
            topologyPanelContainer.Name = "topologyPanelContainer";
            topologyPanelContainer.PSReferencedPanelId.identifierPanel = "CreateTopologyDialog";
            topologyPanelContainer.VisibleChanged += new EventHandler(topologyPanelContainer_VisibleChanged);
            Controls.Add(topologyPanelContainer);

            // Initialize main layout.
            mainTableLayoutPanel.Dock = DockStyle.Fill;
            // The main layout stays hidden until the topology dialog closes with OK.
            mainTableLayoutPanel.Visible = false;
            this.Dock = DockStyle.Fill;
        }

        private void topologyPanelContainer_VisibleChanged(object sender, EventArgs e)
        {
            // If no dialog panel is loaded, lastButton stays empty, so neither branch runs and
            // nothing changes.
            string lastButton = string.Empty;
            if (topologyPanelContainer.ReferencedPanel != null)
                lastButton = (string)topologyPanelContainer.ReferencedPanel.GetPropertyValue("LastSelectedButton");

            if (lastButton == "Cancel")
            {
                // Cancelling the topology dialog unloads the whole screen.
                RequestToUnload();
            }
            else if(lastButton=="OK")
            {
                // The sections are only built after the topology is confirmed, and then every
                // section is built.
                currentDisplayMode = DisplayMode.DeviceView;
                foreach (SubPanelData subPanelData in subPanelsData.Values)
                {
                    ((IPanelContainer)subPanelData.MyControl).BuildLayout(string.Empty);
                }

                mainTableLayoutPanel.Visible = true;
            }
        }

        /// <summary>
        /// Assigns the custom components.
        /// </summary>
        private void AssignCustomComponents()
        {
            if (!customComponentsAreAssigned)
            {
                // Layout is suspended while the several children are added, so the table is laid
                // out once instead of after each add.
                SuspendLayout();

                // Add 'identificationPanelContainer' in the cell [_IdentificationPanelColumnIndex,_IdentificationPanelRowIndex].
                mainTableLayoutPanel.Controls.Add(
                    identificationPanelContainer,
                    _IdentificationPanelColumnIndex,
                    _IdentificationPanelRowIndex);

                // Add 'toolbarsPanelContainer' in the cell [_ToolBarsPanelColumnIndex,_ToolBarsPanelRowIndex].
                mainTableLayoutPanel.Controls.Add(
                    toolbarsPanelContainer,
                    _ToolBarsPanelColumnIndex,
                    _ToolBarsPanelRowIndex);

                // Add 'tabsPanelContainer' in the cell [_TabsPanelColumnIndex,_TabsPanelRowIndex].
                tabsPanelTableLayoutPanel.Controls.Add(tabsPanelContainer, _TabsPanelColumnIndex, _TabsPanelRowIndex);

                // Add 'commandPanelContainer' in the cell [_CommandPanelColumnIndex,_CommandPanelRowIndex].
                mainTableLayoutPanel.Controls.Add(commandPanelContainer, _CommandPanelColumnIndex, _CommandPanelRowIndex);

                // Add 'statusBarPanelContainer' in the cell [_StatusBarPanelcolumnIndex,_StatusBarPanelRowIndex].
                mainTableLayoutPanel.Controls.Add(statusBarPanelContainer, _StatusBarPanelcolumnIndex, _StatusBarPanelRowIndex);

                // Keep 'topologyPanelContainer' directly in this panel, outside the hidden main table.
                this.Controls.Add(topologyPanelContainer);

                // initialize subpanels members
                InitializeSubPanelsData();

                // Allow tabsPanelTableLayoutPanel scroll.
                tabsPanelTableLayoutPanel.AutoScroll = true;

                // ResumeLayout followed by PerformLayout applies the batched placement in one
                // pass.
                ResumeLayout();
                PerformLayout();

                // Change value of boolean to true.
                customComponentsAreAssigned = true;
            }
        }

        /// <summary>
        /// Updates subpanels showed state.
        /// </summary>
        private void UpdateSubPanelsShowedState()
        {
            foreach (SubPanelData subPanelData in subPanelsData.Values)
            {
                // Every section is re-evaluated, not just the sender, so all row heights stay
                // consistent with the current visibility.
                ShowSubPanel(subPanelData, subPanelData.MyControl.Visible);
            }
        }

        /// <summary>
        /// Updates specified sub panel showed state.
        /// </summary>
        /// <param name="subPanelData">SubPanelData corresponding to the subpanel to manage</param>
        /// <param name="show">True if to show the sub panel</param>
        private void ShowSubPanel(SubPanelData subPanelData, bool show)
        {
            int row = mainTableLayoutPanel.GetRow(subPanelData.MainTableLayoutPanelChild);

            if (show)
            {
                // Restores the height recorded at setup. Any row height changed after setup is
                // lost here.
                mainTableLayoutPanel.RowStyles[row].Height = subPanelData.HeightBackup;
            }
            else
            {
                // In topology mode the tabs, toolbars and command rows keep their height even when
                // hidden. Only identification and the status bar collapse.
                if (currentDisplayMode == DisplayMode.Topology
                    && (subPanelData.MyControl.Name == tabsPanelContainer.Name
                    || subPanelData.MyControl.Name == toolbarsPanelContainer.Name
                    || subPanelData.MyControl.Name == commandPanelContainer.Name))
                    return;

                // A height of 0 collapses the row, so the hidden section leaves no gap.
                mainTableLayoutPanel.RowStyles[row].Height = 0;
            }
        }

        /// <summary>
        /// Event called by sub panel when visible changed.
        /// </summary>
        private void SubPanelVisibleChanged(object sender, EventArgs eventArgs)
        {
            UpdateSubPanelsShowedState();
        }

        /// <summary>
        /// Subscribes the event to subpanels
        /// </summary>
        private void SubscribeToSubPanels()
        {
            foreach (SubPanelData subPanelData in subPanelsData.Values)
            {
                subPanelData.MyControl.VisibleChanged += SubPanelVisibleChanged;
            }

            // When the referenced command panel is added, the container takes on its visibility.
            commandPanelContainer.ControlAdded += new ControlEventHandler(commandPanelContainer_ControlAdded);
        }

        void commandPanelContainer_ControlAdded(object sender, ControlEventArgs e)
        {
            // Assumes ReferencedPanel is already set by the time a child control is added.
            commandPanelContainer.Visible = commandPanelContainer.ReferencedPanel.Visible;
        }

        /// <summary>
        /// Unsubscribes the event from subpanels
        /// </summary>
        private void UnsubscribeToSubPanels()
        {
            foreach (SubPanelData subPanelData in subPanelsData.Values)
            {
                subPanelData.MyControl.VisibleChanged -= SubPanelVisibleChanged;
            }
        }

        /// <summary>
        /// Sets the specified property value.
        /// </summary>
        /// <param name="propertyName">Name of the property to set.</param>
        /// <param name="propertyValue">Value of the property to set.</param>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // Each branch handles one property name. Unmatched names go to the base class, and
            // "RELOAD_COMMANDPANEL" is forwarded to the loaded command panel.
            if (propertyName == SHOW_HIDE_IDENTIFICATION_AREA_PROPERTY)
            {
                IAttribute selectedSystemDevice = (IAttribute)propertyValue;

                // register the changeSystemDevice TC attribute
                Linker.RegisterLink(SHOW_HIDE_IDENTIFICATION_AREA_PROPERTY, selectedSystemDevice.PMId + "|" + selectedSystemDevice.Path);
            }
            else if (propertyName == IS_PS33FDT_PROPERTY)
            {
                IAttribute selectedSystemDevice = (IAttribute)propertyValue;

                // register the changeSystemDevice TC attribute
                Linker.RegisterLink(IS_PS33FDT_PROPERTY, selectedSystemDevice.PMId + "|" + selectedSystemDevice.Path);
            }
            else if (propertyName == TOPOLOGY_CHANGED)
            {
                // A topology change only rebuilds this panel while it is in topology mode.
                if (currentDisplayMode == DisplayMode.Topology)
                {
                    this.BuildLayout(string.Empty);
                }
            }
            else if (propertyName == "RELOAD_COMMANDPANEL")
                {
                    if (this.commandPanelContainer != null && this.commandPanelContainer.ReferencedPanel != null)
                    {
                        this.commandPanelContainer.ReferencedPanel.ApplyProperty(propertyName, propertyValue);
                    }
                }
            else
            {
                base.SetPropertyValue(propertyName, propertyValue);
            }
            // Runs after the first SetPropertyValue call of any kind, presumably once kernel is
            // available. The null check makes it subscribe only once, so handlers are not added
            // twice.
            if (commandDisplayFunctionHiddenAttribute == null)
            {
                // Register attributes to listen
                ParametersManagerBrick functionsDataProvider = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + DeviceViewPanel.functionsDataProvider);

                IParametersManagerPort functionPort = functionsDataProvider.parameterManagerPort;

                // Both attributes feed UpdateCommandPanelVisibility, so a change to either one
                // re-evaluates the combined rule.
                commandDisplayFunctionHiddenAttribute = functionPort.GetAttribute("MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#CommandPanelDisplay|PRM#Status|ATB#hidden");
                commandDisplayFunctionHiddenAttribute.ValueChanged += new IAttributeValueChangedHandler(UpdateCommandPanelVisibility);

                commandPanelShowHideAttribute = functionPort.GetAttribute("MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#CommandPanelDisplay|PRM#Status|ATB#checked");
                commandPanelShowHideAttribute.ValueChanged += new IAttributeValueChangedHandler(UpdateCommandPanelVisibility);
            }

        }

        /// <summary>
        /// Notification Link Data has changed
        /// </summary>
        /// <param name="objectId">object Id of the linked object</param>
        /// <param name="newValue">new valuee of the linked data</param>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
        }

        /// <summary>
        /// Called by the presenter when a presenter property changes.
        /// </summary>
        /// <param name="propertyName">Name of the presenter property changed.</param>
        /// <param name="propertyValue">The new value of the property changed.</param>
        public override void OnPresenterPropertyChanged(string propertyName, string propertyValue)
        {

            if (propertyName == "ShowArea")
            {
                ApplyShowArea(propertyValue);
            }
        }

        /// <summary>
        /// Apply show area.
        /// </summary>
        /// <param name="showArea">string containing show area. (Context content)</param>
        private void ApplyShowArea(string showArea)
        {
            // A null context shows both areas. Otherwise the reader expects an Identification
            // element followed by a Status element, each with a boolean "value" attribute. If an
            // element or attribute is missing, GetAttribute returns null and Boolean.Parse throws.
            if (showArea != null)
            {
                // Get the node from context
                System.Xml.XmlReader xmlReader = Tools.Xml.Reading.CreateXmlReader(showArea, true, true, true);
                xmlReader.ReadToFollowing("Identification");
                bool isVisible = Boolean.Parse(xmlReader.GetAttribute("value"));
                identificationPanelContainer.Visible = isVisible;

                xmlReader.ReadToFollowing("Status");
                isVisible = Boolean.Parse(xmlReader.GetAttribute("value"));
                statusBarPanelContainer.Visible = isVisible;

                xmlReader.Close();

            }
            else
            {
                // show panels
                identificationPanelContainer.Visible = true;
                statusBarPanelContainer.Visible = true;
            }
        }

        /// <summary>
        /// Notification released screen
        /// </summary>
        public void OnReadyToRelease()
        {
        }

        /// <summary>
        /// Request if can release screen
        /// </summary>
        /// <returns>could release screen ?</returns>
        public bool RequestToReleaseScreen()
        {
            return true;
        }

        /// <summary>
        /// Shows the topology dialog once, over the whole screen, out of the hidden main table; its OK builds
        /// the sections (topologyPanelContainer_VisibleChanged).
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            if (!topologyPanelBuilt)
            {
                currentDisplayMode = DisplayMode.Topology;
                Controls.Add(topologyPanelContainer);
                topologyPanelContainer.BuildLayout(context);
                topologyPanelBuilt = true;
            }
        }

        /// <summary>
        /// Destroy the layout and dispose object
        /// </summary>
        public override void DestroyLayout()
        {
            // Every section is torn down, whether or not it was built.
            foreach (SubPanelData subPanelData in subPanelsData.Values)
            {
                ((IPanelContainer)subPanelData.MyControl).DestroyLayout();
            }

            if (topologyPanelBuilt)
            {
                this.topologyPanelContainer.DestroyLayout();

                this.statusBarPanelContainer.DestroyLayout();
                this.topologyPanelBuilt = false;
            }

            base.DestroyLayout();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            if (IsHandleCreated)
            {
                // The base size handling is deferred to a later message, and it is skipped
                // entirely until the handle exists, because BeginInvoke needs a window handle.
                BeginInvoke((MethodInvoker)(() => base.OnSizeChanged(e)));
            }
        }

        #endregion

        #region Code generated by the Form Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceViewPanel));
            this.mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tabsPanelTableLayoutPanel = new GUILibraryInterfaces.DialogBox.TableLayoutPanelAdv();
            this.mainTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainTableLayoutPanel
            // 
            resources.ApplyResources(this.mainTableLayoutPanel, "mainTableLayoutPanel");
            this.mainTableLayoutPanel.Controls.Add(this.tabsPanelTableLayoutPanel, 0, 2);
            this.mainTableLayoutPanel.Name = "mainTableLayoutPanel";
            // 
            // tabsPanelTableLayoutPanel
            // 
            resources.ApplyResources(this.tabsPanelTableLayoutPanel, "tabsPanelTableLayoutPanel");
            this.tabsPanelTableLayoutPanel.Name = "tabsPanelTableLayoutPanel";
            // 
            // DeviceViewPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainTableLayoutPanel);
            this.Name = "DeviceViewPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.mainTableLayoutPanel.ResumeLayout(false);
            this.mainTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

    }
}
