/*
 * Builds a monitoring screen with a tab tree on the left, a splitter, and a fill-docked area on
 * the right that shows the panel for the chosen tree node. Selecting a node hides the previous
 * panel and shows or refreshes the new one. Panels added to the display area stay there and are
 * made visible or hidden. When a "KERNEL" property arrives, the code finds the brick that exposes
 * the Environment model and subscribes to its synchronization attribute. That attribute's value, 0
 * or 1, picks a color pair, which is pushed to the client panels under "COLORS". Methods that
 * touch controls re-post themselves to the UI thread when called from another thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.LinkerWidgetToPM;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;

using ExtGUILibrary.Panels;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;

using Syncfusion.Windows.Forms.Tools;

namespace DeviceView.TabsPanel.MonitoringPanel
{
    public class MonitoringPanel : TreeViewScreenPanel
    {
        #region CONSTANTS
        private const string REGISTER_CLIENT = "REGISTER_CLIENT";
        private const string UNREGISTER_CLIENT = "UNREGISTER_CLIENT";
        private const string SHOW_DYNAMIC_PANEL = "SHOW_DYNAMIC_PANEL";
        private const string _ENVIRONMENT_MODELID = "Environment";
        /// <summary>
        /// Path of the attribute read from the brick that owns the Environment model; its value
        /// selects the color pair.
        /// </summary>
        private const string _SYNCHRONIZATION_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private const String _COLORS = "COLORS";
        #endregion

        #region DELEGATES
        /// <summary>
        /// Delegate types used with BeginInvoke so that calls from worker threads are re-posted
        /// onto the UI thread.
        /// </summary>
        private delegate void InvokePanelFunction(IPanelContainer panel);
        private delegate void InvokeDisplayPanel(IPanelContainer panelToDisplay);
        private delegate void InvokeOnSynchronizationChanged(Object sender, IAttribute attribute);
        #endregion

        #region AUTOMATIC CODE
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel displayPanel;
        #endregion

        #region PRIVATE VARIABLES
        /// <summary>
        /// The not-synchronized pair is used at start-up and when the attribute is 0; the
        /// synchronized pair is used when it is 1.
        /// </summary>
        private readonly System.Drawing.Color notSynchronizedMainColor = Color.FromArgb(147, 198, 227);
        private readonly System.Drawing.Color notSynchronizedDarkColor = Color.FromArgb(0, 153, 203);
        private readonly System.Drawing.Color synchronizedMainColor = Color.FromArgb(255, 205, 122);
        private readonly System.Drawing.Color synchronizedDarkColor = Color.FromArgb(254, 159, 65);

        /// <summary>
        /// Current colors, sent to panels as a two-element array in the order main, dark.
        /// </summary>
        private System.Drawing.Color mainColor;
        private System.Drawing.Color darkColor;

        /// <summary>
        /// Kept so the handler can be detached when a null kernel is set later.
        /// </summary>
        private IAttribute synchronizedAttr = null;
        #endregion

        #region CONSTRUCTORS

        public MonitoringPanel()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Runs after the designer code so the base tree control exists before the node events
            // are hooked.
            InitializeComponent2();
        }
        #endregion

        #region INIT
        private void InitializeComponent()
        {
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.displayPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.treeViewTabsControl)).BeginInit();
            this.SuspendLayout();
            //
            // treeViewTabsControl
            //
            this.treeViewTabsControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.treeViewTabsControl.BackColor = System.Drawing.SystemColors.Control;
            this.treeViewTabsControl.BorderVisible = true;
            this.treeViewTabsControl.BorderWidth = 1;
            this.treeViewTabsControl.Dock = DockStyle.Left;
            this.treeViewTabsControl.Size = new System.Drawing.Size(201, 431);
            this.treeViewTabsControl.SizeMode = Syncfusion.Windows.Forms.Tools.TabSizeMode.FillToRight;
            this.treeViewTabsControl.TabIndex = 2;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(201, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 431);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // displayPanel
            // 
            this.displayPanel.BackColor = System.Drawing.SystemColors.Control;
            this.displayPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.displayPanel.Location = new System.Drawing.Point(204, 0);
            this.displayPanel.Name = "displayPanel";
            this.displayPanel.Size = new System.Drawing.Size(435, 431);
            this.displayPanel.TabIndex = 3;
            // 
            // MonitoringPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
            this.Controls.Add(this.displayPanel);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.treeViewTabsControl);
            this.Name = "MonitoringPanel";
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.Size = new System.Drawing.Size(639, 431);
            this.Controls.SetChildIndex(this.treeViewTabsControl, 0);
            this.Controls.SetChildIndex(this.splitter1, 0);
            this.Controls.SetChildIndex(this.displayPanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.treeViewTabsControl)).EndInit();
            this.ResumeLayout(false);

        }

        void InitializeComponent2()
        {
            base.RootConfigName = "Monitoring.";

            mainColor = notSynchronizedMainColor;
            darkColor = notSynchronizedDarkColor;

            this.OnNodeSelected += new TreeViewScreenPanel.OnNodeSelectedEventHandler(MonitoringPanel_OnNodeSelected);
            this.OnNodeClicked += new TreeViewScreenPanel.OnNodeClickedEventHandler(MonitoringPanel_OnNodeClicked);
        }
        #endregion

        #region SetPropertyValue
        /// <summary>
        /// Marshals with Invoke, not BeginInvoke, so a caller on another thread blocks until the
        /// property is applied. The base class always handles the property first, and the keys
        /// below only add behaviour on top.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate()
                {
                    this.SetPropertyValue(propertyName, propertyValue);
                }));
                return;
            }

            base.SetPropertyValue(propertyName, propertyValue);

            switch (propertyName)
            {
                case "KERNEL":
                    #region KERNEL
                    kernel = (ArchitectureLayer.Architecture.IKernel)propertyValue;

                    if (kernel != null)
                    {
                        IList<ParametersManagerBrick> brickList = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();
                        // Only the first brick that owns an Environment model is used; the loop
                        // stops there even if the attribute is not found.
                        foreach (ParametersManagerBrick paramBrick in brickList)
                        {
                            if (paramBrick.parameterManagerPort.GetModel(_ENVIRONMENT_MODELID) != null)
                            {
                                synchronizedAttr = paramBrick.parameterManagerPort.GetAttribute(_SYNCHRONIZATION_ATTR_PATH);
                                if (synchronizedAttr != null)
                                {
                                    synchronizedAttr.ValueChanged += OnSynchronizationChanged;
                                    // Called once right away so the current value sets the colors
                                    // without waiting for a change.
                                    OnSynchronizationChanged(this, synchronizedAttr);
                                }
                                else
                                {
                                    Debug.WriteLine("FaultPanel:SetPropertyValue: MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#valueNot Found");
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (synchronizedAttr != null)
                        {
                            synchronizedAttr.ValueChanged -= OnSynchronizationChanged;
                        }
                    }

                    #endregion
                    return;
                // These client keys get no handling beyond the base call.
                case REGISTER_CLIENT:
                    return;
                case UNREGISTER_CLIENT:
                    return;
                case "UPDATE_CURRENT_SELECTED_PANEL":
                    #region UPDATE_CURRENT_SELECTED_PANEL
                    // Rebuilds the display area around the current panel, destroying the layouts
                    // of all the others.
                    DisplayPanel(CurrentSelectedPanel);
                    #endregion
                    return;
            }
        }
        #endregion

        /// <summary>
        /// Asynchronous from other threads, because BeginInvoke returns before the panel is shown.
        /// Unlike ShowOrRefreshPanel, this empties the display area and calls BuildLayout after the
        /// panel is added and docked.
        /// </summary>
        private void DisplayPanel(IPanelContainer panelToDisplay)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeDisplayPanel(DisplayPanel), new Object[]{ panelToDisplay });
                return;
            }

            if (CurrentSelectedPanel != null)
            {
                CurrentSelectedPanel.DestroyLayout();
            }

            foreach (Control child in displayPanel.Controls)
            {
                IPanelContainer childPanel = child as IPanelContainer;
                // The current panel is skipped because its layout was already destroyed just
                // above.
                if (childPanel != null && childPanel != CurrentSelectedPanel)
                {
                    childPanel.DestroyLayout();
                }
            }

            displayPanel.Controls.Clear();

            if (panelToDisplay != null)
            {
                Control panelAsControl = (Control)panelToDisplay;
                displayPanel.Controls.Add(panelAsControl);
                panelAsControl.Dock = DockStyle.Fill;
                
                panelToDisplay.BuildLayout("");
            }
        }

        #region NODE MANAGEMENT
        /// <summary>
        /// Selection hides the old panel, shows the new one and also pushes the current colors to
        /// it, which a click does not do.
        /// </summary>
        private void MonitoringPanel_OnNodeSelected(ExtPSTreeView trView, TreeNodeAdv selectedNode, IPanelContainer panel)
        {
            if (panel != CurrentSelectedPanel)
            {
                HidePanel(CurrentSelectedPanel);
            }
            ShowOrRefreshPanel(panel);
            UpdatePanelColors(panel);
        }

        private void MonitoringPanel_OnNodeClicked(ExtPSTreeView trView, TreeNodeAdv clickedNode, IPanelContainer panel)
        {
            // Clicks on a node other than the selected one are ignored here; only a click on the
            // already selected node shows or refreshes its panel.
            if (trView.SelectedNode == clickedNode)
            {
                if (panel != CurrentSelectedPanel)
                {
                    HidePanel(CurrentSelectedPanel);
                }
                ShowOrRefreshPanel(panel);
            }
        }
        #endregion

        private void ShowOrRefreshPanel(IPanelContainer panelToDisplay)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokePanelFunction(ShowOrRefreshPanel), new Object[]{ panelToDisplay });
                return;
            }

            Control panelAsControl = panelToDisplay as Control;

            // Null panels, panels that are not Controls, and unloaded panels are left untouched.
            if (panelAsControl != null && !panelToDisplay.IsUnloaded)
            {
                // BuildLayout runs only the first time a panel enters the display area. Later
                // calls just re-send SHOW_DYNAMIC_PANEL and bring the panel forward.
                if (!displayPanel.Controls.Contains(panelAsControl))
                {
                    panelToDisplay.BuildLayout("");
                    displayPanel.Controls.Add(panelAsControl);
                }

                panelToDisplay.SetPropertyValue(SHOW_DYNAMIC_PANEL, true);

                panelAsControl.Dock = DockStyle.Fill;
                panelAsControl.Visible = true;
                // Several panels can sit in the display area at once, so the front-most
                // fill-docked one is the one seen.
                panelAsControl.BringToFront();
            }
        }

        private void HidePanel(IPanelContainer panelToHide)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokePanelFunction(HidePanel), new Object[]{ panelToHide });
                return;
            }

            Control panelAsControl = panelToHide as Control;
            if (panelAsControl != null)
            {
                panelAsControl.Visible = false;
                // Undocking keeps the hidden panel out of the fill layout of the shared display
                // area.
                panelAsControl.Dock = DockStyle.None;

                panelToHide.SetPropertyValue(SHOW_DYNAMIC_PANEL, false);
            }
        }

        /// <summary>
        /// Only uint enum attributes change the colors, and values other than 0 or 1 leave the
        /// current pair as it is. The colors are then pushed to every panel listed for every client
        /// owner, whether or not that panel is shown.
        /// </summary>
        private void OnSynchronizationChanged(object sender, IAttribute attribute)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeOnSynchronizationChanged(OnSynchronizationChanged), new Object[] { sender, attribute });
                return;
            }

            // update UI
            if (attribute is ParametersManager.Valorizations.Attributes.Enum.EnumAttribute<uint>)
            {
                if ((uint)((ParametersManager.Valorizations.Attributes.Attribute)attribute).AsObject() == 0)
                {
                    this.mainColor = this.notSynchronizedMainColor;
                    this.darkColor = this.notSynchronizedDarkColor;
                }
                else if ((uint)((ParametersManager.Valorizations.Attributes.Attribute)attribute).AsObject() == 1)
                {
                    this.mainColor = this.synchronizedMainColor;
                    this.darkColor = this.synchronizedDarkColor;
                }
            }

            // update client(s)
            foreach (string clientId in ClientOwnerIds)
            {
                // il peut y avoir plusieurs panels affichés simultanément dans le monitoring panel,
                // il faut donc tous les updater
                foreach (IPanelContainer monitoringPanel in PanelsListClientOwners[clientId])
                {
                    UpdatePanelColors(monitoringPanel);
                }
            }
        }

        void UpdatePanelColors(IPanelContainer panel)
        {
            // For example, after the attribute becomes 1, panels receive {Color(255,205,122),
            // Color(254,159,65)}.
            Color[] colors = new Color[2] { mainColor, darkColor };
            if (panel != null)
            {
                UpdatePanelProperty(panel, _COLORS, colors);
            }
        }

        #region FORCE REFRESH
        /// <summary>
        /// The base handler, which raises SizeChanged, is deferred to a later message so the layout
        /// settles first. Before the handle exists it is not called at all.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new MethodInvoker(delegate { base.OnSizeChanged(e); }));
            }
        }
        #endregion
    }
}
