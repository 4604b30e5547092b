using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;

using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Grid.Grouping;

using GUILibraryInterfaces.BaseClassContainer;
using GUIManager.Architecture;
using ExtGUILibrary.Common;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Panels.TreeViewScreenPanelSettings;

using ArchitectureLayer.Architecture;

using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

using GUILibraryInterfaces.FunctionalPanel;

using Linker;

namespace ExtGUILibrary.Panels
{
	public partial class TreeViewScreenPanel : GUILibraryInterfaces.FunctionalPanel.FunctionalPanel
	{
		#region Constantes
			   
		#region nom des propri¿t¿s
		/// <summary>
		/// Property names pushed to a linked functional panel by GetAssociatedPanel; the panel's
		/// current values under these names decide whether an update is needed.
		/// </summary>
		private const string _DATA_SOURCE_PMPORT_MODELID = "DATA_SOURCE_PMPORT_MODELID";
		private const string _DATA_SOURCE_DATASET = "DATA_SOURCE_DATASET";
		private const string _DTM_THREADING_MODEL = "DTM_THREADING_MODEL";
		private const string _DATA_SOURCE_FILTERSET = "DATA_SOURCE_FILTERSET";
		#endregion


        #region Nom des exceptions
        /// <summary>
        /// Message templates with a %1 placeholder for the owner name or key.
        /// </summary>
        private const string _EXCEPTION_OWNER_ALREADY_REGISTERED = "The Onwer '%1' already exists";
        private const string _EXCEPTION_OWNERKEY_DOES_NOT_EXISTS = "The Owner Key '%1' does not exists";
        #endregion

        #region Strings
			   
		/// <summary>
		/// Property names this panel accepts in SetPropertyValue; _OWNER_REMOVED goes the other
		/// way, sent to an owner's hosted panels when that owner is released.
		/// </summary>
		protected const string _REGISTER_CLIENT = "REGISTER_CLIENT";
		protected const string _UPDATE_CURRENT_SELECTED_PANEL = "UPDATE_CURRENT_SELECTED_PANEL";
		protected const string _UNREGISTER_CLIENT = "UNREGISTER_CLIENT";
		protected const string _OWNER_REMOVED = "OWNER_REMOVED";
		#endregion
        #endregion

        #region Attributes
        #region Private Attributes
        /// <summary>
        /// Set by Dispose so its unsubscribe step runs only on the first call.
        /// </summary>
        bool m_bDisposed = false;
        /// <summary>
        /// Maps each tab setting to its page so NotifyAttributeValueChanged can find the page whose
        /// label or tooltip attribute changed; entries are added in CreateTabPage and removed when
        /// the owning client is released.
        /// </summary>
        private readonly Dictionary<TabSetting, TabPageAdv> attrControlDictionary = new Dictionary<TabSetting, TabPageAdv> ();
        /// <summary>
        /// Every representation mode id introduced by a registered owner, in first-seen order.
        /// </summary>
        private readonly List<string> representationModes = new List<string>();
		/// <summary>
		/// Same keys as representationModes; values are reset and recomputed for each resolved node
		/// by GetRepresentationModeForNode.
		/// </summary>
		private readonly Dictionary<string, bool> representationModeAvailabilities = new Dictionary<string, bool>();
        /// <summary>
        /// Per owner, the hosted panels shown for its links; used to propagate culture changes and
        /// to send OWNER_REMOVED on release.
        /// </summary>
        private readonly Dictionary<string, IList<IPanelContainer>> panelsListClientOwners = new Dictionary<string, IList<IPanelContainer>>();
        /// <summary>
        /// Requests received while hidden, keyed by owner id plus ".REGISTER_CLIENT" or
        /// ".UNREGISTER_CLIENT", each holding the original property array; BuildLayout replays and
        /// clears them.
        /// </summary>
        private readonly Dictionary<string, object[]> newRegisteredUnRegisteredClientOwners = new Dictionary<string, object[]>();
        /// <summary>
        /// Owners in registration order; link and filter lookups walk it backwards so the most
        /// recently registered owner wins.
        /// </summary>
        private readonly IList<string> clientOwnerIds = new List<string>();
        /// <summary>
        /// Per owner, the port used as data source for its linked panels, node styles and
        /// hidden-element links; configPMPorts holds the port its configuration model came from.
        /// </summary>
        private readonly Dictionary<string, IParametersManagerPort> dataSourcePMPorts = new Dictionary<string, IParametersManagerPort>();
        private readonly Dictionary<string, IParametersManagerPort> configPMPorts = new Dictionary<string, IParametersManagerPort>();
		/// <summary>
		/// Per owner, the loaded settings: representations, tabs, tab-to-group links, styles, links
		/// and filters.
		/// </summary>
		private readonly Dictionary<string, TreeViewScreenPanelSetting> treeViewScreenPanelConfigs = new Dictionary<string, TreeViewScreenPanelSetting>();
		/// <summary>
		/// Tab id to its page and tree view; each page's Name is set to the tab id, which is how
		/// page-based lookups find their entry.
		/// </summary>
		private readonly Dictionary<string, KeyValuePair<TabPageAdv, ExtPSTreeView>> treeViewTabs = new Dictionary<string, KeyValuePair<TabPageAdv, ExtPSTreeView>>();
		/// <summary>
		/// Per owner, the tab ids it created and, on the next line, the mode ids it introduced; an
		/// id already present when a later owner lists it stays with the first owner and is removed
		/// only when that owner is released.
		/// </summary>
		private readonly Dictionary<string, IList<string>> treeViewTabsClientOwner = new Dictionary<string, IList<string>>();
		private readonly Dictionary<string, IList<string>> representationClientOwners = new Dictionary<string, IList<string>>();

		/// <summary>
		/// Taken from the first GUIManagerBrick found when the kernel is set; remains null if none
		/// is available.
		/// </summary>
		private IGUIManagerPort guiManagerPort = null;
		/// <summary>
		/// Mode kept across selections while the next node still supports it; cleared when the
		/// owner that introduced it is released.
		/// </summary>
		private string currentRepresentationModeId = null;
        private IPanelContainer currentSelectedPanel = null;
        /// <summary>
        /// Compared by TreeView_OnNodeSelected to ignore repeated selections;
        /// SelectCurrentTabTreeNode nulls it to force a fresh resolution.
        /// </summary>
        private TreeNodeAdv currentSelectedNode = null;
        private ExtPSTreeView currentSelectedTreeView = null;
        private TabPageAdv currentSelectedTabPage = null;
        /// <summary>
        /// Passed to each owner's TreeViewScreenPanelSetting when it is loaded, so it must be set
        /// before owners register.
        /// </summary>
        private string rootConfigName = "";
        /// <summary>
        /// Threading model value pushed to linked panels under DTM_THREADING_MODEL and compared
        /// with the value the panel already holds.
        /// </summary>
        private string strDTMThreadingModel = string.Empty;

		/// <summary>
		/// Created on the first node that needs a linked attribute; linkerDataMap keys each
		/// registered node's structure id to the data object the linker was given for it.
		/// </summary>
		private ILinker linker = null;
        private Dictionary<string, NodeLinkerData> linkerDataMap = new Dictionary<string, NodeLinkerData>();
        #endregion

        #region Protected Attributes
        /// <summary>
        /// Holds one page per tab id; a selection change reselects the node of that page's tree
        /// view.
        /// </summary>
        protected TabControlAdv treeViewTabsControl = null;
		/// <summary>
		/// True between BuildLayout and DestroyLayout; while false, register and unregister
		/// requests are queued instead of applied.
		/// </summary>
		protected bool isDisplayed = false;
		#endregion

        /// <summary>
        /// Last culture passed to ChangeUICulture.
        /// </summary>
        private System.Globalization.CultureInfo m_currentCulture = null;
		#endregion

        #region Events Definition

        /// <summary>
        /// Raised after a selected node is resolved to its panel but before the current-selection
        /// fields change, so handlers still see the previous CurrentSelectedNode.
        /// </summary>
        public event OnNodeSelectedEventHandler OnNodeSelected;
		/// <summary>
		/// Raised on click with the linked panel, which is looked up but not configured or
		/// recorded.
		/// </summary>
		public event OnNodeClickedEventHandler OnNodeClicked;

		/// <summary>
		/// Both raised on every availability recomputation: first the availability map, then the
		/// chosen mode id, which is null when no mode is available.
		/// </summary>
		public event OnRepresentationModesAvailabilityChangedEventHandler OnRepresentationModesAvailabilityChanged;
		public event OnRepresentationModeChangedEventHandler OnRepresentationModeChanged;
		/// <summary>
		/// Added fires when a registering owner brings a mode id not yet known; Removed fires when
		/// the owner that introduced it is released, even if other owners also list that id.
		/// </summary>
		public event OnRepresentationAddedEventHandler OnRepresentationAdded;
		public event OnRepresentationRemovedEventHandler OnRepresentationRemoved;
		#endregion

		#region Delegates And EventHandlers
		public delegate void OnNodeSelectedEventHandler(ExtPSTreeView trView, TreeNodeAdv selectedNode, IPanelContainer panel);
		public delegate void OnNodeClickedEventHandler(ExtPSTreeView trView, TreeNodeAdv clickedNode, IPanelContainer panel);

		/// <summary>
		/// Handlers receive the panel's own availability dictionary, not a copy.
		/// </summary>
		public delegate void OnRepresentationModesAvailabilityChangedEventHandler(Dictionary<string, bool> reprModesAvailability); 
		public delegate void OnRepresentationModeChangedEventHandler(string reprModeId);
		public delegate void OnRepresentationAddedEventHandler(string representationId, IExtendedAttribute labelAttr, IExtendedAttribute bitmapFileNameAttr);
		public delegate void OnRepresentationRemovedEventHandler(string representationId);
		#endregion

		#region Accessors
		/// <summary>
		/// Returns the current representation mode id
		/// </summary>
		public string CurrentRepresentationModeId { get { return currentRepresentationModeId; } }

        /// <summary>
        /// Returns the current selected tab corresponding panel object
        /// </summary>
        public IPanelContainer CurrentSelectedPanel { get { return currentSelectedPanel; } }

        /// <summary>
        /// Returns the last selected tree view node
        /// </summary>
        public TreeNodeAdv CurrentSelectedNode { get { return currentSelectedNode; } }

        /// <summary>
        /// Returns the last selected treeview
        /// </summary>
        public ExtPSTreeView CurrentSelectedTreeView { get { return currentSelectedTreeView; } }

        /// <summary>
        /// Returns the last selected tab page
        /// </summary>
        public TabPageAdv CurrentSelectedTabPage { get { return currentSelectedTabPage; } }

		/// <summary>
		/// Returns the list of available representation ids without regards to the current client owner configuration
		/// </summary>
		public List<string> RepresentationModes { get { return representationModes; } }

		/// <summary>
		/// Returns the list of available representation ids and whether they can be represented or not currently
		/// </summary>
		public Dictionary<string, bool> RepresentationModeAvailabilities	{ get { return representationModeAvailabilities; } }

        public IGUIManagerPort GuiManagerPort { get { return guiManagerPort; } }
        
        public Dictionary<string, IList<IPanelContainer>> PanelsListClientOwners { get { return panelsListClientOwners; } }

        /// <summary>
        /// Returns the list of client owner ids that have been registered via the Register message. This list is updated in the registering stage of the panel so it may
        /// not contain the ids yet if the panel is not displayed in any viewer.
        /// 
        /// In order to know whether a client owner configuration has been loaded or not use the GetTabTreeView and the accessors on the ExtPSTreeView
        /// </summary>
        public IList<string> ClientOwnerIds { get { return clientOwnerIds; } }

        public string RootConfigName
        {
            get { return rootConfigName; }
            set { rootConfigName = value; }
        }

		/// <summary>
		/// Returns a snapshot copy, so callers can enumerate it while tabs are added or removed.
		/// </summary>
		public IList<string> TabIdList { get { return new List<string> (treeViewTabs.Keys); } }

        /// <summary>
        /// Built as a new list on each call; TreeViewList walks the same Values, so the two lists
        /// pair up index by index as long as no tab is added or removed between the calls.
        /// </summary>
        public IList<TabPageAdv> TabList
        {
            get 
            {
                List<TabPageAdv> result = new List<TabPageAdv> ();
                foreach (KeyValuePair<TabPageAdv, ExtPSTreeView> tabtrview in treeViewTabs.Values)
                {
                    result.Add (tabtrview.Key);
                }
                return result;                
            }
        }

        public IList<ExtPSTreeView> TreeViewList
        {
            get
            {
                List<ExtPSTreeView> result = new List<ExtPSTreeView> ();
                foreach (KeyValuePair<TabPageAdv, ExtPSTreeView> tabtrview in treeViewTabs.Values)
                {
                    result.Add (tabtrview.Value);
                }
                return result;
            }
        }
		#endregion

        /// <summary>
        /// Returns null when no registered owner has created a tab with this id.
        /// </summary>
        public ExtPSTreeView GetTabTreeView (string tabId)
        {
            ExtPSTreeView result = null;
            if (treeViewTabs.ContainsKey (tabId))
            {
                result = treeViewTabs[tabId].Value;
            }
            return result;
        }

        /// <summary>
        /// Looks up by the page Name, which CreateTabPage sets to the tab id; a null tab gives
        /// null.
        /// </summary>
        public ExtPSTreeView GetTabTreeView (TabPageAdv tab)
        {
            ExtPSTreeView result = null;
            if (tab != null)
            {
                result = GetTabTreeView (tab.Name);
            }
            return result;
        }

        /// <summary>
        /// Displays (brings to the front) the tab associated with the passed identifier
        /// The tab has to be created by a call to the TreeViewScreenPanel::RegisterClient. Otherwise the function
        /// will return null. Switching from a panel that owns a tab to the one that displays the GridPanel
        /// or the TreeViewScreenPanel does not imply any tabs change.
        /// </summary>
        /// <param name="tabId">The identifier of the tab - available in the client configuration</param>
        public bool SelectTab (string tabId)
        {
            bool result = false;
            if (treeViewTabs.ContainsKey (tabId))
            {
                int pageIndex = treeViewTabsControl.TabPages.IndexOf (treeViewTabs[tabId].Key);

                if (pageIndex >= 0)
                {
                    // The result is true only if the control reports this index as selected
                    // afterwards; an unknown id or a page no longer in the control gives false.
                    treeViewTabsControl.SelectedIndex = pageIndex;
                    result = (treeViewTabsControl.SelectedIndex == pageIndex);
                }
            }
            return result;
        }

        public bool SelectTab (TabPageAdv tab)
        {
            bool result = false;
            if (tab != null)
            {
                result = SelectTab (tab.Name);
            }
            return result;
        }

        /// <summary>
        /// Returns null for an owner that is not registered.
        /// </summary>
        public IParametersManagerPort GetDataSourcePMPort (string clientOwnId)
        {
            IParametersManagerPort result = null;
            if (dataSourcePMPorts.ContainsKey (clientOwnId))
            {
                result = dataSourcePMPorts[clientOwnId];
            }
            return result;
        }

        #region Constructor

        public TreeViewScreenPanel ()
		{
			// Only the tab control is created here; the selection handler and the GUI manager port
			// are attached later, from SetKernel.
			InitializeComponent ();
		}

        #endregion

        #region Private Methods
        /// <summary>
        /// Needs kernel to find the GUI manager brick, which is why it runs from SetKernel; only
        /// the first brick returned is used.
        /// </summary>
        void InitPanel ()
		{
            // Creates the tabs ...
			treeViewTabsControl.SelectedIndexChanged += new EventHandler (TreeViewsTabs_OnSelectedIndexChanged);

			IList<GUIManagerBrick> managerBricks = kernel.ElementsProvider.GetElements<GUIManagerBrick> ();

			if (managerBricks != null)
			{
				if (managerBricks.Count > 0)
				{
					GUIManagerBrick guiManager = managerBricks[ 0 ];
					guiManagerPort = guiManager.guiManagerPort;
				}
			}

			if (guiManagerPort == null)
			{
				// The exception object only formats the debug message and is not thrown, so
				// initialization continues with guiManagerPort null.
				ExtGUILibraryException exception = new ExtGUILibraryException ("TreeViewScreenPanel:TreeViewScreenPanel()", "The GUIManagerPort has not been found");
				Debug.WriteLine (exception.Message);
			}
		}

		#region Dispose
        protected override void Dispose (bool disposing)
        {
            if (!m_bDisposed)
            {
                if (disposing)
                {
                    // Dispose your components here.
                }

                if (treeViewTabsControl != null)
                {
                    // Removing a newly created EventHandler works because delegate equality
                    // compares target and method, so this detaches the handler added in InitPanel.
                    treeViewTabsControl.SelectedIndexChanged -= new EventHandler (TreeViewsTabs_OnSelectedIndexChanged);                    
                }

                m_bDisposed = true;
            }

            base.Dispose (disposing);
        }
		#endregion

		/// <summary>
		/// Method SetKernel
		/// </summary>
		/// <param name= "kernel"></param>

		public override void SetKernel (IKernel kernel)
		{
			// base.SetKernel runs first because InitPanel reads kernel.
			base.SetKernel (kernel);
			InitPanel ();
		}
		#endregion

		#region InitializeComponent
		/// <summary>
		/// Designer-style layout: creates the tab control and sets this panel's size, font, margins
		/// and empty PS property bindings.
		/// </summary>
		private void InitializeComponent ()
		{
            treeViewTabsControl = new Syncfusion.Windows.Forms.Tools.TabControlAdv();
            ((System.ComponentModel.ISupportInitialize)(this.treeViewTabsControl)).BeginInit();
            this.SuspendLayout();
            // 
            // treeViewTabsControl
            // 
            this.treeViewTabsControl.Location = new System.Drawing.Point(0, 0);
            this.treeViewTabsControl.Name = "treeViewTabsControl";
            this.treeViewTabsControl.ShowToolTips = true;
            this.treeViewTabsControl.Size = new System.Drawing.Size(200, 100);
            this.treeViewTabsControl.TabIndex = 0;
            // 
            // TreeViewScreenPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "TreeViewScreenPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.Size = new System.Drawing.Size(433, 390);
            ((System.ComponentModel.ISupportInitialize)(this.treeViewTabsControl)).EndInit();
            this.ResumeLayout(false);

		}
        #endregion

        #region Configuration Methods
        #region Loading Methods
        /// <summary>
        /// Returns null when there is no configuration model; otherwise builds the owner's setting
        /// under rootConfigName and loads it before returning.
        /// </summary>
        private TreeViewScreenPanelSetting LoadPanelConfiguration (string clientOwnId, IModel configModel)
        {
            TreeViewScreenPanelSetting result = null;
            if (configModel != null)
            {
                result = new TreeViewScreenPanelSetting (clientOwnId, rootConfigName, configModel);
                result.LoadConfiguration ();
            }
            return result;
        }

		/// <summary>
		/// Names the page with the tab id so lookups by page work, and subscribes to the label and
		/// optional tooltip attributes so the page text follows them; attrControlDictionary.Add
		/// throws if the same setting is added twice.
		/// </summary>
		private TabPageAdv CreateTabPage (TabSetting tabSet)
		{
			System.Diagnostics.Debug.Assert (tabSet != null);

			TabPageAdv result = new TabPageAdv ();
            attrControlDictionary.Add(tabSet, result);

			tabSet.LabelAttr.ValueChanged += NotifyAttributeValueChanged;

            if (tabSet.TooltipAttr != null)
            {
                tabSet.TooltipAttr.ValueChanged += NotifyAttributeValueChanged;
            }
			 
			result.Name = tabSet.Id;
			result.Text = tabSet.LabelAttr.AsString ();
            if (tabSet.TooltipAttr != null)
            {
                result.ToolTipText = tabSet.TooltipAttr.AsString();
            }
			// The configured order becomes the tab index.
			result.TabIndex = (int) tabSet.Order;
			result.Location = new Point (1, 2);
			result.Size = new Size (245, 335);
			result.ThemesEnabled = true;

			return result;
		}
		#endregion

		#region Auto-selection handling Methods
		/// <summary>
		/// Recomputes availabilities for the node, or leaves them unchanged with a null mode when
		/// node or tree view is null, and raises both mode events in every case.
		/// </summary>
		private string UpdateRepresentationsModesAvailabilities (ExtPSTreeView treeView, TreeNodeAdv node)
		{
			string result = null;

			if ((node != null) && (treeView != null))
			{
				result = GetRepresentationModeForNode (node, representationModeAvailabilities);
			}

			if (OnRepresentationModesAvailabilityChanged != null)
			{
				OnRepresentationModesAvailabilityChanged (representationModeAvailabilities);
			}

			if (OnRepresentationModeChanged != null)
			{
				OnRepresentationModeChanged (result);
			}
			
			return result;
		}

		/// <summary>
		/// Marks in availabilities the modes that some registered owner maps to the node's structure
		/// node, and returns the mode that selecting the node would show.
		/// </summary>
		private string GetRepresentationModeForNode (TreeNodeAdv node, Dictionary<string, bool> availabilities)
		{
			string result = null;
			// Nodes carry their structure node id in Tag; it keys each owner's
			// NodesRepresentationAvailabilities.
			string structureId = (string) node.Tag;

			// Every known mode starts unavailable so the result reflects only this node; when a
			// fresh dictionary is passed in, this also gives it one entry per known mode.
			foreach (string reprModeId in representationModes)
			{
				availabilities[reprModeId] = false;
			}

			// process the forward map representations -> structure node ids
			foreach (string clientOwnId in clientOwnerIds)
			{
				// Owners without a loaded setting are skipped; a mode listed by any owner for this
				// node becomes available.
				if (treeViewScreenPanelConfigs.ContainsKey (clientOwnId))
				{
					TreeViewScreenPanelSetting config = treeViewScreenPanelConfigs[ clientOwnId ];

					if (config.NodesRepresentationAvailabilities.ContainsKey (structureId))
					{
						IList<string> reprModesIds = config.NodesRepresentationAvailabilities[structureId];

						foreach (string repId in reprModesIds)
						{
							availabilities[repId] = true;
						}
					}
				}
			}

			// The current mode is kept when it is still available; otherwise the first
			// available mode in dictionary order is chosen, and the result is null when no
			// mode is available.
			if ((CurrentRepresentationModeId != null) && (availabilities[CurrentRepresentationModeId]))
			{
				result = CurrentRepresentationModeId;
			}
			else
			{
				// For example, with modes A and B known, current mode A and the node listing only
				// B, A is no longer available, so this loop returns B.
				foreach (string reprModeId in availabilities.Keys)
				{
					if (availabilities[reprModeId])
					{
						result = reprModeId;
						break;
					}
				}
			}

			return result;
		}
		#endregion

		#region Updating Methods
		/// <summary>
		/// Merges one owner's settings into the shared state: new mode and tab ids are recorded
		/// against this owner, tree views are created with their handlers, the tab strip is
		/// collapsed when at most one page exists, linked groups fill the tree views and styles are
		/// applied; a null setting changes nothing.
		/// </summary>
		private void UpdatePanelByOwner (string clientOwnId, TreeViewScreenPanelSetting panelConfig, IModel configModel, IParametersManagerPort dataSourcePMPort)
		{
            if (panelConfig != null)
            {
                foreach (string reprModeId in panelConfig.RepresentationsSettings.Keys)
                {
                    RepresentationSetting representationSetting = panelConfig.RepresentationsSettings[reprModeId];
                    // A mode introduced by an earlier owner is skipped, so it is neither announced
                    // again nor recorded for this owner.
                    if (!representationModes.Contains (reprModeId))
                    {
                        representationModes.Add (reprModeId);
                        representationModeAvailabilities.Add (reprModeId, false);

                        // tip the representation id
                        IList<string> clientRepresentations = null;
                        if (!representationClientOwners.ContainsKey (clientOwnId))
                        {
                            clientRepresentations = new List<string> ();
                            representationClientOwners.Add (clientOwnId, clientRepresentations);
                        }
                        else
                        {
                            clientRepresentations = representationClientOwners[clientOwnId];
                        }

                        clientRepresentations.Add (reprModeId);

                        if (OnRepresentationAdded != null)
                        {
                            OnRepresentationAdded (reprModeId, representationSetting.LabelAttr, representationSetting.BitmapFileNameAttr);
                        }
                    }
                }

                foreach (string tabId in panelConfig.TabsSettings.Keys)
                {
                    TabSetting tabSetting = panelConfig.TabsSettings[tabId];
                    // Same rule for tabs: an existing tab id keeps its first owner and tree view.
                    if (!treeViewTabs.ContainsKey (tabId))
                    {
                        ExtPSTreeView subTrView = CreateTreeView (tabSetting);

                        // Select and click resolve panels; NodeRegister and NodeUnregister
                        // maintain the linker entries for hidden-element nodes.
                        subTrView.AfterSelect += new EventHandler (TreeView_OnNodeSelected);
                        subTrView.AfterClick += new EventHandler(TreeView_AfterClick);

                        subTrView.NodeRegister += new ExtPSTreeView.NodeRegisterEventHandler(TreeView_NodeRegister);
                        subTrView.NodeUnregister += new ExtPSTreeView.NodeUnregisterEventHandler(TreeView_NodeUnregister);

                        TabPageAdv tabPage = CreateTabPage (tabSetting);

                        tabPage.Controls.Add (subTrView);

                        // Known before the page joins the tab control, whose selection handler looks it up.
                        KeyValuePair<TabPageAdv, ExtPSTreeView> tabTrViewPair = new KeyValuePair<TabPageAdv, ExtPSTreeView> (tabPage, subTrView);
                        treeViewTabs.Add (tabId, tabTrViewPair);

                        treeViewTabsControl.Controls.Add (tabPage);

                        // tip the resulting tab ids
                        IList<string> clientTabs = null;
                        if (!treeViewTabsClientOwner.ContainsKey (clientOwnId))
                        {
                            clientTabs = new List<string> ();
                            treeViewTabsClientOwner.Add (clientOwnId, clientTabs);
                        }
                        else
                        {
                            clientTabs = treeViewTabsClientOwner[clientOwnId];
                        }

                        clientTabs.Add (tabId);

                        // With several default-selected tabs, the last one processed ends up
                        // selected.
                        if (tabSetting.DefaultSelected)
                        {
                            treeViewTabsControl.SelectedTab = tabPage;
                        }
                    }
                }

                // manage the visibility of the tab control, if there's only one tab, do not make it visible
                if (treeViewTabsControl.TabPages.Count <= 1)
                {
                    treeViewTabsControl.SizeMode = Syncfusion.Windows.Forms.Tools.TabSizeMode.Fixed;
                    treeViewTabsControl.ItemSize = new System.Drawing.Size(0, 0);
                }
                else
                {
                    treeViewTabsControl.SizeMode = Syncfusion.Windows.Forms.Tools.TabSizeMode.Normal;                
                }

                // tree structure nodes filling in the corresponding tab
                foreach (string subTreeViewId in panelConfig.TreeViewStructureTabLinks.Keys)
                {
                    // Each entry maps a tab id to the config group defining that tree's structure;
                    // the treeViewTabs indexer requires the tab to exist, created here or by an
                    // earlier owner.
                    string groupId = panelConfig.TreeViewStructureTabLinks[subTreeViewId];
                    IGroup refConfGroup = configModel.GetGroup (groupId);
                    ExtPSTreeView subTreeView = treeViewTabs[subTreeViewId].Value;
                    subTreeView.UpdateByOwner (clientOwnId, refConfGroup);
                }

                foreach (string tabId in panelConfig.TreeViewStylesSettings.Keys)
                {
                    StylesSetting stylesSetting = panelConfig.TreeViewStylesSettings[tabId];
                    if (treeViewTabs.ContainsKey (tabId))
                    {
                        ExtPSTreeView subTreeView = treeViewTabs[tabId].Value;
                        // Styles are evaluated against this owner's data-source port and its
                        // DeviceParameters model; style entries for unknown tabs are skipped.
                        subTreeView.UpdateStylesSettings (stylesSetting.ApplicationSettings, dataSourcePMPort, "DeviceParameters");
                    }
                }

                IList<IPanelContainer> panels = new List<IPanelContainer>();
                // Add expects that no panel list exists yet for this owner; ReleasePanelByOwner
                // removes it again on unregistration.
                panelsListClientOwners.Add(clientOwnId, panels);
            }
		}
        
        /// <summary>
        /// Walks the same tab-to-group links as UpdatePanelByOwner but asks each linked tree view
        /// to scan all its nodes for this owner; the tab must already exist.
        /// </summary>
        private void scanTreeViewNodesForLinking(string clientOwnId, TreeViewScreenPanelSetting panelConfig, IModel configModel)
        {
            foreach (string subTreeViewId in panelConfig.TreeViewStructureTabLinks.Keys)
            {
                string groupId = panelConfig.TreeViewStructureTabLinks[subTreeViewId];
                IGroup refConfGroup = configModel.GetGroup(groupId);
                ExtPSTreeView subTreeView = treeViewTabs[subTreeViewId].Value;
                subTreeView.scanAllNodes(clientOwnId, refConfGroup);
            }
        }

        /// <summary>
        /// Records a shown panel under its owner without duplicates, creating the owner's list when
        /// missing.
        /// </summary>
        private void UpdateClientOwnAndPanelsList (string clientOwnId, IPanelContainer panel)
        {
            if (!panelsListClientOwners.ContainsKey (clientOwnId))
            {
                panelsListClientOwners.Add (clientOwnId, new List<IPanelContainer>());
            }

            if (!panelsListClientOwners[clientOwnId].Contains (panel))
            {
                panelsListClientOwners[clientOwnId].Add (panel);
            }
        }

		/// <summary>
		/// Undoes UpdatePanelByOwner for one owner: every tree view drops this owner's nodes, the
		/// tabs and modes it introduced are removed, and its panels get OWNER_REMOVED. It reads
		/// treeViewScreenPanelConfigs, so it must run before UnRegisterClient drops the owner's
		/// setting.
		/// </summary>
		private void ReleasePanelByOwner (string clientOwnId)
		{
			Debug.Assert (clientOwnId != null);

			////////////////////////
			// treview tab release
            // the panels in the tabs may have been destroyed before (ie. in a multi-control case when closing the
            // currently displayed control)
            foreach (string tabId in treeViewTabs.Keys)
			{
                KeyValuePair<TabPageAdv, ExtPSTreeView> tabtrview = treeViewTabs[tabId];
                ExtPSTreeView trview = tabtrview.Value;
                trview.ReleaseByOwner(clientOwnId); 
			}

			if (treeViewTabsClientOwner.ContainsKey (clientOwnId))
			{
				IList<string> tabs = treeViewTabsClientOwner[clientOwnId];
                foreach (string tabId in tabs)
				{
					// The owner's setting leads back to the same TabSetting objects whose
					// attribute handlers CreateTabPage attached.
					TreeViewScreenPanelSetting panelConfig = treeViewScreenPanelConfigs[clientOwnId];
					TabSetting tabSetting = panelConfig.TabsSettings[tabId];

					tabSetting.LabelAttr.ValueChanged -= NotifyAttributeValueChanged;
                    if (tabSetting.TooltipAttr != null)
                    {
                        tabSetting.TooltipAttr.ValueChanged -= NotifyAttributeValueChanged;
                    }

                    attrControlDictionary.Remove(tabSetting);
					
                    KeyValuePair<TabPageAdv, ExtPSTreeView> tabTrView = treeViewTabs[tabId];
					ExtPSTreeView subTrView = tabTrView.Value;
					TabPageAdv subTabPage = tabTrView.Key;

                    // Clearing the reference keeps CurrentSelectedTabPage from returning a removed
                    // page.
                    if (subTabPage == currentSelectedTabPage)
                    {
                        currentSelectedTabPage = null;
                    }

					// Every handler is detached before disposal so the disposed tree view no
					// longer reaches this panel.
					subTrView.NodeRegister -= TreeView_NodeRegister;
					subTrView.NodeUnregister -= TreeView_NodeUnregister;
					subTrView.AfterClick -= TreeView_AfterClick;
					subTrView.AfterSelect -= TreeView_OnNodeSelected;	

					subTrView.Dispose ();

					subTabPage.Controls.Clear ();
					if (treeViewTabsControl.Controls.Contains (subTabPage))
					{
						treeViewTabsControl.Controls.Remove (subTabPage);
					}

					if (treeViewTabs.ContainsKey (tabId))
					{
						treeViewTabs.Remove (tabId);
					}
				}

				// The owner's tab list is emptied and its entry removed, so a later registration
				// of the same owner starts fresh.
				tabs.Clear ();

				treeViewTabsClientOwner.Remove (clientOwnId);
			}

			/////////////////////
			// representations release
			if (representationClientOwners.ContainsKey (clientOwnId))
			{
				IList<string> reprs = representationClientOwners[clientOwnId];
				foreach (string reprId in reprs)
				{
					// Removing the current mode also clears currentRepresentationModeId, so
					// UpdateRepresentationsModesAvailabilities never looks up a removed mode.
					if (reprId == currentRepresentationModeId)
					{
						currentRepresentationModeId = null;
					}
					// Listeners get one OnRepresentationRemoved call per removed id.
					representationModes.Remove (reprId);
					representationModeAvailabilities.Remove (reprId);

					if (OnRepresentationRemoved != null)
					{
						OnRepresentationRemoved (reprId);
					}
				}

				reprs.Clear ();

				representationClientOwners.Remove (clientOwnId);
			}
			/////////////////////
			// ownerremoved association
			if (panelsListClientOwners.ContainsKey (clientOwnId))
			{
				IList<IPanelContainer> panels = panelsListClientOwners[clientOwnId];
				foreach (IPanelContainer panel in panels)
				{
					// Each hosted panel is told which owner went away through the OWNER_REMOVED
					// property; the owner's list is then dropped.
					panel.SetPropertyValue (_OWNER_REMOVED, clientOwnId);
				}

				panelsListClientOwners.Remove (clientOwnId);
			}
		}

		/// <summary>
		/// Builds the key "mode#tab#node" and returns the first match walking owners from last
		/// registered to first; for example, with owners [A, B] both defining "View#Tab1#N7", B's
		/// link is returned. Returns null when no owner defines the key.
		/// </summary>
		public LinkSetting GetNodeLink (string representationId, string tabId, string treeViewStructureNodeId)
		{
			LinkSetting result = null;

			string linkId = representationId + "#" + tabId + "#" + treeViewStructureNodeId;
			int count = 0;

			for (count = clientOwnerIds.Count; count > 0; count--)
			{
				string clientOwnId = clientOwnerIds[count - 1];

				if (treeViewScreenPanelConfigs.ContainsKey (clientOwnId))
				{
					TreeViewScreenPanelSetting treeViewScreenPanelConfig = treeViewScreenPanelConfigs[clientOwnId]; 
					if (treeViewScreenPanelConfig.LinksSettings.ContainsKey (linkId))
					{
						result = treeViewScreenPanelConfig.LinksSettings[linkId];
						break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Same newest-owner-first search, keyed by a link id; returns null when no owner has
		/// filters for it, otherwise a new attribute-to-value map where a repeated attribute keeps
		/// the last value listed.
		/// </summary>
		public Dictionary<string, string> GetNodeFilterSettings (string linkId)
		{
			Dictionary<string, string> result = null;

			for (int count = clientOwnerIds.Count; count > 0; count--)
			{
				string clientOwnId = clientOwnerIds[count - 1];

				if ((treeViewScreenPanelConfigs.ContainsKey (clientOwnId)))
				{
					TreeViewScreenPanelSetting treeViewScreenPanelConfig = treeViewScreenPanelConfigs[clientOwnId];
					if (treeViewScreenPanelConfig.FilterSettings.ContainsKey (linkId))
					{
						List<FilterSetting> filterSettings = null;
						filterSettings = treeViewScreenPanelConfig.FilterSettings[linkId];

						result = new Dictionary<string, string>();

						foreach (FilterSetting filterSetting in filterSettings)
						{
							result[filterSetting.FilterAttributeId] = filterSetting.FilterValue;
						}

						break;
					}
				}
			}

			return result;
		}
		#endregion

		#endregion

		#region FunctionalPanel Implementation
		public override void ApplyProperty (string propertyName, object propertyValue)
		{
			// Every property name, including register and unregister requests, goes through
			// SetPropertyValue, which handles thread marshalling and queuing.
			switch (propertyName)
			{
				case _REGISTER_CLIENT:
				case _UNREGISTER_CLIENT:
                    string clientOwnId = (string) ((object []) propertyValue) [0];
					SetPropertyValue (propertyName, propertyValue);
					break;
				default:
					SetPropertyValue (propertyName, propertyValue);
					break;
			}
		}
		#endregion

		#region Public Overridden Methods
		#region WidgetControl Implemented Method
		/// <summary>
		/// Method IsPropertySupported
		/// </summary>
		/// <param name= "propertyName"></param>
		/// <returns></returns>
		public override bool IsPropertySupported (string propertyName)
		{
			// Only the three request names are reported as supported; OWNER_REMOVED and the
			// data-source names are outgoing and not listed here.
			bool result = false;

			switch (propertyName)
			{
				case _REGISTER_CLIENT:
				case _UNREGISTER_CLIENT:
				case _UPDATE_CURRENT_SELECTED_PANEL:
					result = true;
					break;
				default:
					break;
			}
			
			return result;
		}

		/// <summary>
		/// Method SetPropertyValue
		/// </summary>
		/// <param name= "propertyName"></param>
		/// <param name= "propertyValue"></param>
		public override void SetPropertyValue (string propertyName, object propertyValue)
		{
			if (this.InvokeRequired)
			{
				// Calls from another thread re-run synchronously on the control's thread, so the
				// state changes below happen on that thread.
				Invoke (new MethodInvoker (delegate { SetPropertyValue (propertyName, propertyValue);}));
			}
			else
			{
				// The base implementation runs first for every property name.
				base.SetPropertyValue (propertyName, propertyValue);

				string clientOwnId = null;

				switch (propertyName)
				{
					case _REGISTER_CLIENT:
						if (propertyValue != null)
						{
							object[] objArray = (object[]) propertyValue;

							// Array layout: owner id, configuration port, data-source port.
							Debug.Assert (objArray.Length >= 3);

							clientOwnId = (string)objArray[ 0 ];

							if (isDisplayed)
							{
								IParametersManagerPort configPMPort = (IParametersManagerPort)objArray[ 1 ];
								IParametersManagerPort dataSourcePMPort = (IParametersManagerPort)objArray[ 2 ];
								RegisterClient (clientOwnId, configPMPort, dataSourcePMPort);
							}
							else
							{
							    // in the case the panel is not displayed the RegisterClient
							    // has to be done in the BuildLayout hence the registration
							    // is stored until the panel is displayed

								string getOnlyClientId = clientOwnId + "." + "REGISTER_CLIENT";
								// A newer register for the same owner replaces the one already
								// queued.
								if (newRegisteredUnRegisteredClientOwners.ContainsKey (getOnlyClientId))
								{
									newRegisteredUnRegisteredClientOwners.Remove (getOnlyClientId);
								}

								newRegisteredUnRegisteredClientOwners.Add (getOnlyClientId, objArray);
							}
						}
						break;
					case _UNREGISTER_CLIENT:
						if (propertyValue != null)
						{
							object[] objArray = (object[]) propertyValue;

							// Unregister carries just the owner id.
							Debug.Assert (objArray.Length == 1);

							clientOwnId = (string)objArray[ 0 ];

							if (isDisplayed)
							{
								UnRegisterClient (clientOwnId);
							}
							else
							{
								// Unregistrations are queued under a separate ".UNREGISTER_CLIENT"
								// key; a pending register of the same owner is dropped, as it was
								// requested before this unregister.
								newRegisteredUnRegisteredClientOwners.Remove (clientOwnId + "." + "REGISTER_CLIENT");
								string getOnlyClientId = clientOwnId + "." + "UNREGISTER_CLIENT";
								if (newRegisteredUnRegisteredClientOwners.ContainsKey (getOnlyClientId))
								{
									newRegisteredUnRegisteredClientOwners.Remove (getOnlyClientId);
								}

								newRegisteredUnRegisteredClientOwners.Add (getOnlyClientId, objArray);
							}
						}
						break;
					case _UPDATE_CURRENT_SELECTED_PANEL:
						// Resolves and configures the panel for the tree view's current selection;
						// with no remembered node or no selection, the current panel becomes null.
						if (CurrentSelectedNode != null)
						{
							string structureNodeId = (string) CurrentSelectedNode.Tag;

							if (CurrentSelectedTreeView.SelectedNode != null)
							{
								IPanelContainer panel = GetAssociatedPanel (CurrentSelectedTreeView, CurrentSelectedTreeView.SelectedNode, true);
								currentSelectedPanel = panel;
							}
							else
							{
								currentSelectedPanel = null;
							}
						}
						else
						{
							currentSelectedPanel = null;
						}
						break;
				}
			}
		}
		#endregion

		#region Panel Overridden Methods
		/// <summary>
		/// Replays queued requests once shown: all unregisters first, then all registers, then the
		/// queue is cleared. For example, register, unregister, register for owner X while hidden
		/// leaves both keys queued, so X is unregistered first and then registered.
		/// </summary>
		public override void BuildLayout (string context)
		{
			base.BuildLayout (context);

			// From here on, register and unregister requests are applied directly.
			isDisplayed = true;

			foreach (string s in newRegisteredUnRegisteredClientOwners.Keys)
			{
				if (s.EndsWith (".UNREGISTER_CLIENT"))
				{
					Debug.Assert (newRegisteredUnRegisteredClientOwners[s].Length == 1);

					string clientOwnId = (string)newRegisteredUnRegisteredClientOwners[s][ 0 ];
					UnRegisterClient (clientOwnId);
				}
			}

			foreach (string s in newRegisteredUnRegisteredClientOwners.Keys)
			{
				if (s.EndsWith (".REGISTER_CLIENT"))
				{
					Debug.Assert (newRegisteredUnRegisteredClientOwners[s].Length >= 3);

					string clientOwnId = (string)newRegisteredUnRegisteredClientOwners[s][ 0 ];
					IParametersManagerPort configPMPort = (IParametersManagerPort)newRegisteredUnRegisteredClientOwners[s][ 1 ];
					IParametersManagerPort dataSourcePMPort = (IParametersManagerPort)newRegisteredUnRegisteredClientOwners[s][ 2 ];
					RegisterClient (clientOwnId, configPMPort, dataSourcePMPort);
				}
			}

			newRegisteredUnRegisteredClientOwners.Clear ();
		}

		public override void DestroyLayout ()
		{
			System.Diagnostics.Debug.WriteLine ("SHG::InvokeRequired::TreeViewScreenPanel::DestroyLayout():" + InvokeRequired.ToString());

			base.DestroyLayout ();

			// Requests are queued again until the next BuildLayout; owners already registered keep
			// their tabs.
			isDisplayed = false;
		}

		/// <summary>
		/// Unload the panel
		/// </summary>
        public override void Unload()
        {
            if (this.InvokeRequired)
            {
	            Invoke      ( new MethodInvoker (delegate { Unload (); }) 
                            );
            }
            else
            {
                base.Unload();

				if (treeViewTabsControl != null)
				{
					// Detaches the tab selection handler before owners are unregistered.
					treeViewTabsControl.SelectedIndexChanged -= new EventHandler (TreeViewsTabs_OnSelectedIndexChanged);                    
				}

                // Walks backwards because UnRegisterClient removes the owner from clientOwnerIds,
                // which would shift later entries under a forward index.
                for (int count = clientOwnerIds.Count; count > 0; count--)
				{
					string clientOwnId = clientOwnerIds[ count - 1 ];

					UnRegisterClient (clientOwnId);
				}

            	// Clears what is left, including requests still queued while hidden, and drops the
            	// kernel, manager port and selection references.
            	clientOwnerIds.Clear();
            	newRegisteredUnRegisteredClientOwners.Clear();

            	guiManagerPort = null;
            	kernel = null;

            	currentSelectedNode = null;
				currentSelectedTreeView = null;
            	currentSelectedTabPage = null;
                currentSelectedPanel = null;

				if (treeViewTabsControl != null)
				{
					treeViewTabsControl.ThemesEnabled = false;
				}
	            treeViewTabsControl = null;
            }
        }
		#endregion
		#endregion

        #region Public Methods
        public override void ChangeUICulture(System.Globalization.CultureInfo newCulture)
        {
            // The culture goes to every panel recorded for any owner before this control itself is
            // updated.
            m_currentCulture = newCulture;

            foreach (IList<IPanelContainer> list in panelsListClientOwners.Values)
            {
                foreach (IPanelContainer panel in list)
                {
                   panel.ChangeUICulture(newCulture);
                }
            }

            base.ChangeUICulture(newCulture);
        }
        #endregion

        #region Protected Methods
		/// <summary>
		/// Returns false for a null or already registered owner, or when the configuration port has
		/// no ExtraDataPM model; configPMPort must not be null. The tree views are built by
		/// UpdatePanelByOwner before the owner's lookups are recorded.
		/// </summary>
		protected bool RegisterClient (string clientOwnId, IParametersManagerPort configPMPort, IParametersManagerPort dataSourcePMPort)
		{
			bool result = false;

			if (clientOwnId != null)
			{
				if (!clientOwnerIds.Contains (clientOwnId))
				{
					IModel configModel = configPMPort.GetModel("ExtraDataPM");
					if (configModel != null)
					{
						TreeViewScreenPanelSetting panelConfig = LoadPanelConfiguration (clientOwnId, configModel);
						UpdatePanelByOwner (clientOwnId, panelConfig, configModel, dataSourcePMPort);
						// From here on link, filter and port lookups include this owner, which the
						// node reselection below needs in order to resolve and feed the panel.
						clientOwnerIds.Add (clientOwnId);

						treeViewScreenPanelConfigs.Add (clientOwnId, panelConfig);
						dataSourcePMPorts.Add (clientOwnId, dataSourcePMPort);
						configPMPorts.Add (clientOwnId, configPMPort);

                        // select the currently selected node to enable node selection
                        SelectCurrentTabTreeNode();
                        // Scanning for linking runs after the node reselection, so this owner's
                        // representation settings can already be seen when nodes are registered
                        // with the linker.
                        scanTreeViewNodesForLinking (clientOwnId, panelConfig, configModel);

						result = true;
					}
				}
			}

			return result;
		}


        protected void UnRegisterClient (string clientOwnId)
        {
			if (clientOwnId != null)
			{
				// The owner has to be released first in case the clientOwnId corresponds to the currently displayed owner
				// to avoid refreshing the representation mode 16x2 (RAZ since it's not done incrementally)
				ReleasePanelByOwner (clientOwnId);

				// Then the owner's setting, ports and id are dropped; each removal is guarded, so
				// missing entries are skipped.
				if (treeViewScreenPanelConfigs.ContainsKey (clientOwnId))
				{
					TreeViewScreenPanelSetting setting = treeViewScreenPanelConfigs[clientOwnId];
					setting.Release ();
					treeViewScreenPanelConfigs.Remove (clientOwnId);
				}
				if (dataSourcePMPorts.ContainsKey (clientOwnId))
				{
					dataSourcePMPorts.Remove (clientOwnId);
				}
				if (configPMPorts.ContainsKey (clientOwnId))
				{
					configPMPorts.Remove (clientOwnId);
				}

                if (clientOwnerIds.Contains(clientOwnId))
                {
                    clientOwnerIds.Remove(clientOwnId);
                }

                // select the currently selected node to adapt to the changes
                // since node selection has been disable the new tabs might
                // be erased if it has the same name as the current selected node.
                // the THIS_PANEL representation is selected by default 
                SelectCurrentTabTreeNode();
            }
        }

        /// <summary>
        /// Re-runs selection for the selected tab's selected node so availabilities, events and
        /// panel reflect the current owners; with no selected tab, OnNodeSelected is raised with
        /// all arguments null, and with no selected node nothing happens.
        /// </summary>
        protected void SelectCurrentTabTreeNode()
        {
            if (treeViewTabsControl.SelectedTab != null)
            {
                string tabId = treeViewTabsControl.SelectedTab.Name;
                if (treeViewTabs.ContainsKey(tabId))
                {
                    ExtPSTreeView trView = treeViewTabs[tabId].Value;
                    if (trView.SelectedNode != null)
                    {
                        // this trick is used so that TreeView_OnNodeSelected is called even
                        // if the nodes in the treeview keep the same representation
                        currentSelectedNode = null;

                        TreeView_OnNodeSelected(trView, new EventArgs());
                    }
                }
            }
            else
            {
                if (OnNodeSelected != null)
                {
                    OnNodeSelected(null, null, null);
                }
            }
        }

        /// <summary>
        /// IsSubclassOf is false for FunctionalPanel itself, so only derived panel types are
        /// updated; returns false for null, for other containers, or when UpdatePropertyValue
        /// returns false.
        /// </summary>
        protected bool UpdatePanelProperty(IPanelContainer panel, string propertyName, object obj)
        {
            bool result = false;

            if (panel != null)
            {
                if (panel.GetType().IsSubclassOf(typeof(GUILibraryInterfaces.FunctionalPanel.FunctionalPanel)))
                {
                    GUILibraryInterfaces.FunctionalPanel.FunctionalPanel functional = (GUILibraryInterfaces.FunctionalPanel.FunctionalPanel)panel;

                    result = functional.UpdatePropertyValue(propertyName, obj);
                }
            }

            return result;
        }

		/// <summary>
		/// Sets the panel
		/// </summary>
		/// <param name="reprModeId"></param>
		/// <param name="bUpdateCurrentReprModeId"></param>
		protected void SelectRepresentationMode (string reprModeId, bool bUpdateCurrentReprModeId)
		{
			// Requires a current selected node and tree view. Resolves and configures the panel
			// for the given mode; with bUpdateCurrentReprModeId false the panel changes but the
			// remembered mode does not. Asking for the mode already current does nothing.
			Debug.Assert (reprModeId != null);

			if (reprModeId != currentRepresentationModeId)
			{
				string structureId = (string) CurrentSelectedNode.Tag;
				IPanelContainer panel = GetAssociatedPanel (reprModeId, CurrentSelectedTreeView.Name, structureId, true);
                this.currentSelectedPanel = panel;

				if (bUpdateCurrentReprModeId)
				{
					currentRepresentationModeId = reprModeId;
				}
			}
		}

		/// <summary>
		/// Updates the panel
		/// </summary>
		/// <param name="treeView"></param>
		/// <param name="treeNode"></param>
		/// <param name="bSelectPanel"></param>
		protected IPanelContainer GetAssociatedPanel (ExtPSTreeView treeView, TreeNodeAdv treeNode, bool bSelectPanel)
		{
			// Availabilities are recomputed and mode events raised before the link is resolved;
			// the tree view's Name serves as the tab part of the key.
			string reprModeId = UpdateRepresentationsModesAvailabilities (treeView, treeNode);

			string structureId = (string) treeNode.Tag;

			return GetAssociatedPanel (reprModeId, treeView.Name, structureId, bSelectPanel);
		}

		/// <summary>
		/// Returns the panel named by the node's link, or null without a link or when GUITool has
		/// no such panel. With bSelectPanel it also records the panel under the link's owner and
		/// feeds functional panels their threading model, data-source port with DeviceParameters
		/// model, data set and filters.
		/// </summary>
		protected IPanelContainer GetAssociatedPanel (string representationId, string tabId, string treeViewStructureNodeId, bool bSelectPanel)
		{
			IPanelContainer result = null;

			LinkSetting link = GetNodeLink (representationId, tabId, treeViewStructureNodeId);

			if (link != null)
			{
				result = base.GUITool.GetPanel (link.PanelId);
				if ((result != null) && (bSelectPanel))
				{
					UpdateClientOwnAndPanelsList (link.ClientOwnerId, result);
					    
					if (result.GetType().IsSubclassOf(typeof(GUILibraryInterfaces.FunctionalPanel.FunctionalPanel)))
					{
						GUILibraryInterfaces.FunctionalPanel.FunctionalPanel panel = (GUILibraryInterfaces.FunctionalPanel.FunctionalPanel)result;

						// The link's owner must be registered, as its data-source port is read
						// with the indexer.
						IParametersManagerPort dataSourcePort = dataSourcePMPorts[link.ClientOwnerId];
						KeyValuePair<IParametersManagerPort, string> dataSourcePortWithModelID = new KeyValuePair<IParametersManagerPort, string> (dataSourcePort, "DeviceParameters");
						bool bNeedToUpdatePanel = false;

						object panelDTMThreadingModel = panel.GetPropertyValue (_DTM_THREADING_MODEL);
						object panelDataSetProperty = panel.GetPropertyValue (_DATA_SOURCE_PMPORT_MODELID);
						object panelDataSetPropertyId = panel.GetPropertyValue (_DATA_SOURCE_DATASET);
						bool bFiltersSupported = panel.IsPropertySupported (_DATA_SOURCE_FILTERSET);


						// A panel never configured reports null for these properties, so its first
						// selection always updates it.
						if ((panelDTMThreadingModel == null) || (panelDataSetProperty == null) || (panelDataSetPropertyId == null))
						{
							bNeedToUpdatePanel = true;
						}
						else
						{
							if ((panelDTMThreadingModel as string) != strDTMThreadingModel)
							{
								bNeedToUpdatePanel = true;
							}
							if ((panelDataSetPropertyId as string) != link.DataSourceId)
							{
								bNeedToUpdatePanel = true;
							}

							// The cast requires the stored value to be the same KeyValuePair type
							// pushed below; port and model id are compared separately.
							KeyValuePair<IParametersManagerPort, string> panelDataSetPropertyKVP = (KeyValuePair<IParametersManagerPort, string>) (panelDataSetProperty);
							if ((panelDataSetPropertyKVP.Key != dataSourcePortWithModelID.Key) || (panelDataSetPropertyKVP.Value != dataSourcePortWithModelID.Value))
							{
								bNeedToUpdatePanel = true;
							}
						}

						// May be null when no owner defines filters for this link id, and null is
						// then pushed as the filter set.
						Dictionary<string, string> filterSettings = GetNodeFilterSettings (link.Id);

						if (bNeedToUpdatePanel)
						{
                            if (result is GridPanel)
                            {
                                // Display Waiting Cursor in a grid Panel only, to avoid the complexity of propagating the MouseDown 
                                // to all tabs controls (they are displayed above the MimicsHome).
                                if (Parent != null)
                                {
                                    Parent.Cursor = Cursors.WaitCursor;
                                }
                                
                                Enabled = false; // Disable Mouse's event capture of the treePanel (Parent is not sufficient)
                            }

							panel.UpdatePropertyValue (_DTM_THREADING_MODEL, strDTMThreadingModel);
							panel.UpdatePropertyValue (_DATA_SOURCE_PMPORT_MODELID, dataSourcePortWithModelID);
							panel.UpdatePropertyValue (_DATA_SOURCE_DATASET, link.DataSourceId);
							if (bFiltersSupported)
							{
								panel.UpdatePropertyValue (_DATA_SOURCE_FILTERSET, filterSettings);
							}

                            if (result is GridPanel)
                            {
                                Enabled = true; // Enable Mouse's event capture of the treePanel
                                
                                if (Parent != null)
                                {
                                    Parent.Cursor = Cursors.Default;
                                }
                            }
						}
						else if (bFiltersSupported)
						{
							// Filters are pushed even when nothing else changed, since they depend
							// on the link rather than on the data source.
							panel.UpdatePropertyValue (_DATA_SOURCE_FILTERSET, filterSettings);
						}
					}
                    
				}
			}

			return result;
		}
		#endregion

        #region Private Methods
        /// <summary>
        /// Finds the tab whose label or tooltip attribute raised the change and copies the new
        /// text; the search stops at the first match, checking the label before the tooltip.
        /// </summary>
        private void NotifyAttributeValueChanged (object sender, IAttribute attribute)
		{
			foreach (KeyValuePair<TabSetting, TabPageAdv> pair in attrControlDictionary)
			{
                if (pair.Key.LabelAttr == attribute)
                {
    				pair.Value.Text = attribute.AsString();
                    break;
                }
                else if (pair.Key.TooltipAttr == attribute)
                {
                    pair.Value.ToolTipText = attribute.AsString();
                    break;
                }
			}
		}

		
		/// <summary>
		/// Sets the panel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeView_AfterClick (object sender, EventArgs e)
		{
			ExtPSTreeView treeView = sender as ExtPSTreeView;
			System.Diagnostics.Debug.Assert (treeView != null);

			// Without a clicked node nothing is resolved or raised.
			TreeNodeAdv clickedNode = treeView.ClickedNode;

			if (clickedNode != null)
			{
				// the panel is selected at the use of the update panel message
				IPanelContainer panel = GetAssociatedPanel (treeView, clickedNode, false);

				if (OnNodeClicked != null)
				{
					OnNodeClicked (treeView, clickedNode, panel);
				}
			}
		}

		/// <summary>
		/// Sets the panel
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeView_OnNodeSelected (object sender, EventArgs e)
		{
            ExtPSTreeView treeView = sender as ExtPSTreeView;
			System.Diagnostics.Debug.Assert (treeView != null);

			TreeNodeAdv selectedNode = treeView.SelectedNode;

			if (selectedNode != null)
			{
				// Compared by reference with the remembered node, so switching to a tab whose tree
				// has a different selected node resolves again.
				if (selectedNode != CurrentSelectedNode)
				{
					IPanelContainer panel = GetAssociatedPanel (treeView, selectedNode, true);
				    
					if (OnNodeSelected != null)
					{
						OnNodeSelected (treeView, selectedNode, panel);
					}

					// These fields make the node, its panel and tree view the target of later
					// SelectRepresentationMode and UPDATE_CURRENT_SELECTED_PANEL handling.
					currentSelectedNode = selectedNode;
					currentSelectedPanel = panel;
                    currentSelectedTreeView = treeView;
				}
			}
		}

		/// <summary>
		/// Method TreeViewsTabs_OnSelectedIndexChanged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>

		private void TreeViewsTabs_OnSelectedIndexChanged (object sender, EventArgs args)
		{
            TabPageAdv tabpage = treeViewTabsControl.SelectedTab;
			if (tabpage != null)
			{
                currentSelectedTabPage = tabpage;

                System.Diagnostics.Debug.Assert(treeViewTabs.ContainsKey(tabpage.Name));

                string tabId = tabpage.Name;

				System.Diagnostics.Debug.Assert (treeViewTabs.ContainsKey (tabId));
		
				ExtPSTreeView trView = treeViewTabs[tabId].Value;

				TreeView_OnNodeSelected (trView, null);
            }
		}
        #endregion

        #region Event Methods
        /// <summary>
        /// Registers a node with the linker when its config group names a hidden element. The
        /// node's link, for the mode it would show, must point to a data group holding exactly one
        /// parameter. The watched attribute is that parameter's attribute named by
        /// HiddenElementAttributeName, or, when HiddenElementType is "Property", that named
        /// property of the attribute named by HiddenElementName. The linker key is PMId and Path
        /// joined by '|'.
        /// </summary>
        private void 
        TreeView_NodeRegister(  ExtPSTreeView   treeview, 
                                TreeNodeAdv         subNode,
                                IGroup              configGroup
                              )
        {
            ParametersManager.Valorizations.Attributes.IAttribute   configEltType   = configGroup.GetAttribute("HiddenElementType");
            ParametersManager.Valorizations.Attributes.IAttribute   configAttrName  = configGroup.GetAttribute("HiddenElementAttributeName");
            ParametersManager.Valorizations.Attributes.IAttribute   configEltName   = configGroup.GetAttribute("HiddenElementName");

            bool    hiddenEltIsProperty = false;

            if (configEltType != null)
            {
                string  elType = configEltType.AsString();
                if ("Property".Equals(elType))
                {
                    hiddenEltIsProperty = true;
                }
            }

            if ((configAttrName != null) && (configEltName != null))
            {
                string  attrName    = configAttrName.AsString();
                string  eltName     = configEltName.AsString();

                // The link is resolved with the mode that would be chosen if this node were
                // selected, without changing the shared availabilities or raising the mode events.
                string  representationId    = GetRepresentationModeForNode (subNode, new Dictionary<string, bool> ());

                if (representationId != null)
                {
                    string structureId = (string) subNode.Tag;
                    string tabId = treeview.Name;

                    LinkSetting         setting         = GetNodeLink (representationId, tabId, structureId);

                    if (setting != null)
                    {
                        // The link's owner must already have a data-source port recorded; the
                        // indexer requires it.
                        IParametersManagerPort  pmPort  = dataSourcePMPorts[setting.ClientOwnerId];
                        IModel                  model   = pmPort.GetModel("DeviceParameters");

                        if (model != null)
                        {
                            IGroup  dataGroup   = model.GetGroup(setting.DataSourceId);

                            if (dataGroup != null)
                            {
                                IList<ParametersManager.Valorizations.Parameters.IParameter>  param   = dataGroup.GetParameters();

                                if (param.Count == 1)
                                {
                                    IParameter  parameter   = param[0];

                                    IAttribute  attribute   = null;

                                    if (hiddenEltIsProperty)
                                    {
                                        attribute = parameter.GetAttribute(eltName).GetProperty(attrName);
                                    }
                                    else
                                    {
                                        attribute = parameter.GetAttribute(attrName);
                                    }

                                    // register for the linker
                                    if (attribute != null)
                                    {
                                        Debug.Assert(kernel != null);

                                        if (kernel != null)
                                        {
                                            if (linker == null)
                                            {
                                                // Created lazily on the first node to register, with
                                                // this panel and the kernel.
                                                linker = new Linker.Linker(this, kernel);
                                            }

                                            Debug.Assert(linkerDataMap.ContainsKey(structureId) == false, "The linker mustn't register twice the same node");

                                            NodeLinkerData data = new NodeLinkerData(treeview, subNode);
                                            linker.RegisterLink(data, attribute.PMId + "|" + attribute.Path);
                                            // Keyed by structure id so NodeUnregister, which
                                            // receives a group id, can find the data object to
                                            // unregister.
                                            linkerDataMap[structureId] = data;
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }

        }

        private void 
        TreeView_NodeUnregister(string groupId)
        {
            NodeLinkerData nodeData;

            // Unknown ids are ignored; otherwise the entry is removed and its data object
            // unregistered from the linker.
            if(linkerDataMap.TryGetValue(groupId, out nodeData))
            {
                linkerDataMap.Remove(groupId);
                linker.UnRegisterLink(nodeData);
            }
        }

        public override void 
        NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // the objectId is used to recognize the attribute that has been invalidated using a link, convenient in the case
            // several attributes are linked to the same widget
            if (objectId is NodeLinkerData)
            {
                // The new value is cast to bool and passed to HideNode for the node recorded in
                // the data object; other object ids are ignored.
                NodeLinkerData information = (NodeLinkerData)objectId;

                information.TreeView.HideNode(information.TreeViewNode, (bool)newValue);
            }
        }
        #endregion

        #region NodeLinkerData

        /// <summary>
        /// Pairs a tree view with one of its nodes; the instance is the object id given to the
        /// linker and handed back on change notifications.
        /// </summary>
        private class NodeLinkerData
        {
            public ExtPSTreeView TreeView
            {
                get;
                set;
            }
            public TreeNodeAdv TreeViewNode
            {
                get;
                set;
            }

            public NodeLinkerData(ExtPSTreeView tv, TreeNodeAdv tvn)
            {
                TreeView = tv;
                TreeViewNode = tvn;
            }
        }
        #endregion
    }
}
