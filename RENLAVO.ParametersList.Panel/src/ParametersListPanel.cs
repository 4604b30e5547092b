using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Drawing;

using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Panels;

using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Architecture;




namespace RENLAVO.ParametersList.Panel
{
	public class ParametersListPanel : ExtGUILibrary.Panels.TreeViewScreenPanel
	{
		#region panels and controls declaration SplitContainerAdv all its panels

		private Syncfusion.Windows.Forms.Tools.SplitContainerAdv splitContainerAdv;
		private System.Windows.Forms.Panel displayPanel = null;

		private System.Windows.Forms.Panel toolPanel = null;
		private Color mainColor;
		private Color darkColor;
		/// <summary>
		/// Not-synchronized pair (main, dark); the synchronized pair below replaces it when the
		/// flag is 1.
		/// </summary>
		private readonly Color notSynchronizedMainColor = Color.FromArgb(147, 198, 227);
		private readonly Color notSynchronizedDarkColor = Color.FromArgb(0, 153, 203);
		private readonly Color synchronizedMainColor = Color.FromArgb(255, 205, 122);
		private readonly Color synchronizedDarkColor = Color.FromArgb(254, 159, 65);

		private SearchPanel searchPanel;
		private RepresentationModePanel representationModePanel = null;
		private CollapsingPanel collapsingPanel = null;

		private IAttribute synchronizedAttr = null;
		private bool isSynchronized = false;
		public bool IsSynchronized
		{
			get { return isSynchronized; }
		}
		#endregion


		#region private constants
		private const string _EXPAND_ALL = "EXPAND_ALL";
		private const string _EXPAND_SUPPORTED = "EXPAND_SUPPORTED";
		private const string _SEARCH_SUPPORTED = "SEARCH_SUPPORTED";
		private const string _SEARCH = "SEARCH";
		private const string _LAST_SEARCH_SUCCESSFULL = "LAST_SEARCH_SUCCESSFULL";
		private const string _VISIBLE_COLUMNS_ORDER = "VISIBLE_COLUMNS_ORDER";
		private const string _COLORS = "COLORS";
		private const string _KERNEL = "KERNEL";
		private const string _SYNCHRONIZED_STATE = "SYNCHRONIZED_STATE";

		private const string _ENVIRONMENT_MODELID = "Environment";
		/// <summary>
		/// Attribute path of the synchronized flag inside the Environment model, looked up on each
		/// parameters manager brick.
		/// </summary>
		private const string _SYNCHRONIZATION_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

		// Parameters List Panel root name
		private const string _PARAMETERSLIST_ROOTNAME = "ParametersList.";
		#endregion

		#region private delegates notation for cross thread calling
		/// <summary>
		/// Delegates used to requeue these methods on the GUI thread with BeginInvoke.
		/// </summary>
		private delegate void InvokeDisplayPanel(IPanelContainer panelToDisplay);
		private delegate void InvokeUpdateSubpanelProperties(IPanelContainer parentPanel);
		private delegate void InvokeOnSynchronizedChanged(object sender, IAttribute attribute);
		#endregion

		#region constructor
		public ParametersListPanel()
		{
			RootConfigName = _PARAMETERSLIST_ROOTNAME;

			InitializeComponent();
			InitRepresentationModesPanel();
			InitExpandCollapseArea();
			InitSearchArea();
			InitDisplayArea();
			// Colours start in the not-synchronized pair until the kernel is set and the attribute
			// is read.
			mainColor = notSynchronizedMainColor;
			darkColor = notSynchronizedDarkColor;

			OnNodeSelected += new OnNodeSelectedEventHandler(TreeViewsTabs_OnNodeSelected);
			OnRepresentationAdded += new OnRepresentationAddedEventHandler(TreeViewScreenPanel_OnRepresentationAdded);
			OnRepresentationRemoved += new OnRepresentationRemovedEventHandler(TreeViewScreenPanel_OnRepresentationRemoved);
			OnRepresentationModeChanged += new OnRepresentationModeChangedEventHandler(TreeViewsScreenPanel_OnRepresentationModeChanged);
			OnRepresentationModesAvailabilityChanged += new OnRepresentationModesAvailabilityChangedEventHandler(TreeViewsScreenPanel_OnRepresentationModesAvailabilityChanged);
		}

		#endregion

		#region destructor
		/// <summary>
		/// The finalizer repeats the unsubscriptions of Unload so handlers are removed even if
		/// Unload was never called.
		/// </summary>
		~ParametersListPanel()
		{
			OnNodeSelected -= new OnNodeSelectedEventHandler(TreeViewsTabs_OnNodeSelected);
			OnRepresentationAdded -= new OnRepresentationAddedEventHandler(TreeViewScreenPanel_OnRepresentationAdded);
			OnRepresentationRemoved -= new OnRepresentationRemovedEventHandler(TreeViewScreenPanel_OnRepresentationRemoved);
			OnRepresentationModeChanged -= new OnRepresentationModeChangedEventHandler(TreeViewsScreenPanel_OnRepresentationModeChanged);
			OnRepresentationModesAvailabilityChanged -= new OnRepresentationModesAvailabilityChangedEventHandler(TreeViewsScreenPanel_OnRepresentationModesAvailabilityChanged);

			if (representationModePanel != null) representationModePanel.OnRepresentationModeSelected -= new RepresentationModePanel.OnRepresentationModeSelectedHandler(RepresentationModePanel_OnRepresentationModeSelected);
			if (collapsingPanel != null) collapsingPanel.ExpandCollapse -= new CollapsingPanel.ExpandCollapseHandler(CollapsingPanel_ExpandCollapse);
			if (searchPanel != null)
			{
				searchPanel.OnSearch -= new SearchPanel.SearchHandler(SearchPanel_OnSearch);
				searchPanel.OnColumnListAsked -= new SearchPanel.ColumnListAskedHandler(SearchPanel_OnColumnListAsked);
			}
		}
		#endregion

		#region SetPropertyValue
		/// <summary>
		/// SetPropertyValue
		/// Affects a property value
		/// </summary>
		/// <param name="propertyName">the name of the property</param>
		/// <param name="propertyValue">the new property value</param>
		public override void SetPropertyValue(string propertyName, object propertyValue)
		{
			// Invoke (not BeginInvoke) keeps this call synchronous, so callers see the property
			// applied when it returns.
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(() => SetPropertyValue(propertyName, propertyValue)));
				return;
			}

			base.SetPropertyValue(propertyName, propertyValue);
			switch (propertyName)
			{
				case _KERNEL:
					kernel = (ArchitectureLayer.Architecture.IKernel)propertyValue;
					if (kernel != null)
					{
						representationModePanel.BitmapsFolderPath = kernel.GetFullAbsoluteBitmapsPath(string.Empty);

						IList<ParametersManagerBrick> parametersManagerBricks = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();
						foreach (ParametersManagerBrick b in parametersManagerBricks)
						{
							ParametersManager.Valorizations.Model.IModel model = b.parameterManagerPort.GetModel(_ENVIRONMENT_MODELID);
							if (model != null)
							{
								synchronizedAttr = b.parameterManagerPort.GetAttribute(_SYNCHRONIZATION_ATTR_PATH);
								if (synchronizedAttr != null)
								{
									synchronizedAttr.ValueChanged += new ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler(OnSynchronizationChanged);
									// Called once straight away so the colours and panel state
									// match the current attribute value, not only later changes.
									OnSynchronizationChanged(this, synchronizedAttr);
								}
								else System.Diagnostics.Debug.WriteLine("ParametersList:SetPropertyValue: MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#valueNot Found");
								// Only the first brick that has the Environment model is used,
								// even if the attribute path is not found in it.
								break;
							}
						}
					}
					else
					{
						// Passing a null kernel detaches the handler but keeps synchronizedAttr
						// set, so a later kernel would attach to a new attribute while the field
						// still points at the old one until it is replaced.
						if (synchronizedAttr != null) synchronizedAttr.ValueChanged -= new ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler(OnSynchronizationChanged); 
					}
					// KERNEL handling returns here, so setting the kernel never redraws the
					// current panel.
					return;
				case "REGISTER_CLIENT":
					return;
				case "UNREGISTER_CLIENT":
					return;
				// Only UPDATE_CURRENT_SELECTED_PANEL falls out of the switch to redisplay the
				// current panel; every other property, known or not, returns after the base class
				// has stored it.
				case "UPDATE_CURRENT_SELECTED_PANEL":
					break;
				default:
					return;
			}
			DisplayPanel(CurrentSelectedPanel);
		}
		#endregion

		#region Unload
		/// <summary>
		/// Unload
		/// Unloads the class.
		/// </summary>
		public override void Unload()
		{
			// The base unload runs first, then this panel's own handlers and sub-panels are
			// released. The attribute handler is removed so the attribute no longer calls into
			// this panel.
			base.Unload();

			OnNodeSelected -= new OnNodeSelectedEventHandler(TreeViewsTabs_OnNodeSelected);
			OnRepresentationAdded -= new OnRepresentationAddedEventHandler(TreeViewScreenPanel_OnRepresentationAdded);
			OnRepresentationRemoved -= new OnRepresentationRemovedEventHandler(TreeViewScreenPanel_OnRepresentationRemoved);
			OnRepresentationModeChanged -= new OnRepresentationModeChangedEventHandler(TreeViewsScreenPanel_OnRepresentationModeChanged);
			OnRepresentationModesAvailabilityChanged -= new OnRepresentationModesAvailabilityChangedEventHandler(TreeViewsScreenPanel_OnRepresentationModesAvailabilityChanged);
			if (representationModePanel != null)
			{
				representationModePanel.OnRepresentationModeSelected -= new RepresentationModePanel.OnRepresentationModeSelectedHandler(RepresentationModePanel_OnRepresentationModeSelected);
				representationModePanel.Release();
			}
			if (collapsingPanel != null)
			{
				collapsingPanel.ExpandCollapse -= new CollapsingPanel.ExpandCollapseHandler(CollapsingPanel_ExpandCollapse);
				collapsingPanel.Release();
			}
			if (searchPanel != null)
			{
				searchPanel.OnSearch -= new SearchPanel.SearchHandler(SearchPanel_OnSearch);
				searchPanel.OnColumnListAsked -= new SearchPanel.ColumnListAskedHandler(SearchPanel_OnColumnListAsked);
			}

			if (synchronizedAttr != null)
			{
				synchronizedAttr.ValueChanged -= new ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler(OnSynchronizationChanged);
				synchronizedAttr = null;
			}
			representationModePanel = null;
			collapsingPanel = null;	
		}
		#endregion

		#region InitializeComponent
		private void InitializeComponent()
		{
			this.splitContainerAdv = new Syncfusion.Windows.Forms.Tools.SplitContainerAdv();
			this.displayPanel = new System.Windows.Forms.Panel();
			this.toolPanel = new System.Windows.Forms.Panel();
			this.searchPanel = new SearchPanel();
			this.representationModePanel = new RepresentationModePanel();
			this.collapsingPanel = new CollapsingPanel();

			((System.ComponentModel.ISupportInitialize)(this.treeViewTabsControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerAdv)).BeginInit();
			this.splitContainerAdv.Panel1.SuspendLayout();
			this.splitContainerAdv.Panel2.SuspendLayout();
			this.splitContainerAdv.SuspendLayout();
			this.toolPanel.SuspendLayout();
			this.SuspendLayout();

			// 
			// treeViewTabsControl
			// 
			this.treeViewTabsControl.ActiveTabColor = System.Drawing.SystemColors.ControlLightLight;
			this.treeViewTabsControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
			this.treeViewTabsControl.BackColor = System.Drawing.SystemColors.ControlLight;
			this.treeViewTabsControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeViewTabsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewTabsControl.FixedSingleBorderColor = System.Drawing.SystemColors.ActiveBorder;
			this.treeViewTabsControl.Font = new Font("Arial", 10F);
			this.treeViewTabsControl.Size = new System.Drawing.Size(198, 546);
			this.treeViewTabsControl.TabPanelBackColor = System.Drawing.Color.Transparent;

			// 
			// splitContainerAdv
			// 
			this.splitContainerAdv.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerAdv.Location = new System.Drawing.Point(6, 36);
			this.splitContainerAdv.Name = "splitContainerAdv";
			// 
			// splitContainerAdv.Panel1
			// 
			this.splitContainerAdv.Panel1.BackColor = System.Drawing.Color.WhiteSmoke;
			this.splitContainerAdv.Panel1.Controls.Add(this.treeViewTabsControl);
			// 
			// splitContainerAdv.Panel2
			// 
			this.splitContainerAdv.Panel2.BackColor = System.Drawing.Color.Gainsboro;
			this.splitContainerAdv.Panel2.Controls.Add(this.displayPanel);
			this.splitContainerAdv.Panel2.Controls.Add(this.toolPanel);
			this.splitContainerAdv.Size = new System.Drawing.Size(992, 546);
			this.splitContainerAdv.SplitterDistance = 198;
			this.splitContainerAdv.TabIndex = 0;
			this.splitContainerAdv.Text = "splitContainerAdv";


			// 
			// displayPanel
			// 
			this.displayPanel.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.displayPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.displayPanel.Location = new System.Drawing.Point(0, 54);
			this.displayPanel.Name = "displayPanel";
			this.displayPanel.Padding = new System.Windows.Forms.Padding(6, 2, 6, 6);
			this.displayPanel.Size = new System.Drawing.Size(787, 492);
			this.displayPanel.TabIndex = 1;
			// 
			// toolPanel
			// 
			this.toolPanel.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.toolPanel.Controls.AddRange(new Control[] { this.representationModePanel, this.searchPanel, this.collapsingPanel });
			this.toolPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolPanel.Location = new System.Drawing.Point(0, 0);
			this.toolPanel.MinimumSize = new System.Drawing.Size(0, 46);
			this.toolPanel.Name = "toolPanel";
			this.toolPanel.Size = new System.Drawing.Size(787, 54);
			this.toolPanel.TabIndex = 0;
			this.toolPanel.Padding = new Padding(2);
			// 
			// searchPanel
			//
			this.searchPanel.AutoSize = true;
			this.searchPanel.BackColor = Color.Transparent;
			this.searchPanel.Dock = DockStyle.Left;
			this.searchPanel.Enabled = false;
			this.searchPanel.Font = new Font("Arial", 9F);
			this.searchPanel.Location = new System.Drawing.Point(2, 2);
			this.searchPanel.MinimumSize = new System.Drawing.Size(460, 42);
			this.searchPanel.Name = "searchPanel";
			this.searchPanel.Padding = new Padding(3);
			this.searchPanel.Size = new System.Drawing.Size(490, 50);
			this.searchPanel.TabIndex = 3;
			// 
			// representationModePanel
			// 
			this.representationModePanel.AutoSize = true;
			this.representationModePanel.BackColor = Color.Transparent;
			this.representationModePanel.BitmapsFolderPath = null;
			this.representationModePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.representationModePanel.Font = new Font("Arial", 9F);
			this.representationModePanel.Location = new System.Drawing.Point(2, 2);
			this.representationModePanel.Name = "representationModePanel";
			this.representationModePanel.Padding = new Padding(3);
			this.representationModePanel.Size = new System.Drawing.Size(712, 50);
			this.representationModePanel.TabIndex = 2;
			// 
			// collapsingPanel
			//
			this.collapsingPanel.AutoSize = true;
			this.collapsingPanel.BackColor = Color.Transparent;
			this.collapsingPanel.Dock = DockStyle.Right;
			this.collapsingPanel.Font = new Font("Arial", 9F);
			this.collapsingPanel.Location = new System.Drawing.Point(714, 2);
			this.collapsingPanel.Margin = new Padding(0);
			this.collapsingPanel.Name = "collapsingPanel";
			this.collapsingPanel.Padding = new Padding(3);
			this.collapsingPanel.Size = new System.Drawing.Size(71, 50);
			this.collapsingPanel.TabIndex = 1;
			// 
			// ParametersListPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);

			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.splitContainerAdv);
			this.Font = new Font("Arial", 9F);
			this.Name = "ParametersListPanel";
			this.Padding = new System.Windows.Forms.Padding(6);
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.Size = new System.Drawing.Size(1004, 588);

			((System.ComponentModel.ISupportInitialize)(this.treeViewTabsControl)).EndInit();
			this.splitContainerAdv.Panel1.ResumeLayout(false);
			this.splitContainerAdv.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerAdv)).EndInit();
			this.splitContainerAdv.ResumeLayout(false);
			this.toolPanel.ResumeLayout(false);
			this.toolPanel.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion


		#region private methods
		/// <summary>
		/// Initialize Representation Modes Panel
		/// Add an handler on representation modes panel to manage up/down representation mode
		/// and if selected node must display a panel
		/// </summary>
		private void InitRepresentationModesPanel()
		{
			representationModePanel.OnRepresentationModeSelected += new RepresentationModePanel.OnRepresentationModeSelectedHandler(RepresentationModePanel_OnRepresentationModeSelected);
		}


		/// <summary>
		/// initExpandCollapseArea
		/// initialises Expand/Collapse Area
		/// </summary>
		private void InitExpandCollapseArea()
		{
			collapsingPanel.ExpandCollapse += new CollapsingPanel.ExpandCollapseHandler(CollapsingPanel_ExpandCollapse);
		}


		/// <summary>
		/// initSearchArea
		/// initialises Search Area
		/// </summary>
		private void InitSearchArea()
		{
			searchPanel.OnSearch += new SearchPanel.SearchHandler(SearchPanel_OnSearch);
			searchPanel.OnColumnListAsked += new SearchPanel.ColumnListAskedHandler(SearchPanel_OnColumnListAsked);
		}




		/// <summary>
		/// initDisplayArea
		/// intialises in Display Area the current display tab
		/// </summary>
		private void InitDisplayArea()
		{
		}


		/// <summary>
		/// displayPanel
		/// Displays a panel into the right panel
		/// </summary>
		/// <param name="panelToDisplay">the panel to display</param>
		private void DisplayPanel(IPanelContainer panelToDisplay)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new InvokeDisplayPanel(DisplayPanel), panelToDisplay);
				return;
			}

			// Release the layout of the current displayed panel
			if (CurrentSelectedPanel != null)
			{
				CurrentSelectedPanel.DestroyLayout();
			}

			displayPanel.Controls.Clear();
			if (panelToDisplay != null)
			{
				// attach the sub panel to the right panel
				Control ctrl = (Control)panelToDisplay;
				displayPanel.Controls.Add(ctrl);
				// Dock is set after the control is added so it fills the padded display area, then
				// BuildLayout runs on a control that is already parented.
				ctrl.Dock = DockStyle.Fill;

				panelToDisplay.BuildLayout("");
			}

			// Runs even for a null panel so the search and expand tools are switched off when
			// nothing is selected.
			UpdateSubpanelProperties(panelToDisplay);
		}


		/// <summary>
		/// updateSubpanelProperties
		/// Updates subpanel properties
		/// Updates the properties of subpanel being currently displayed.
		/// </summary>
		/// <param name="parentPanel">the panel container of the selected node (null if node not selected)</param>
		private void UpdateSubpanelProperties(IPanelContainer parentPanel)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new InvokeUpdateSubpanelProperties(UpdateSubpanelProperties), parentPanel);
				return;
			}
			bool expandSupported = false;
			bool searchSupported = false;
			// Panels that are not FunctionalPanel subclasses, or that lack the SUPPORTED keys,
			// leave both tools disabled. Colours are still pushed to any non-null panel.
			if (parentPanel != null)
			{
				// IsSubclassOf is false for FunctionalPanel itself, so only derived panel types
				// expose these properties here.
				if (parentPanel.GetType().IsSubclassOf(typeof(FunctionalPanel)))
				{
					FunctionalPanel currentSelectedPanel = (FunctionalPanel)parentPanel;

					if (currentSelectedPanel.GetPropertiesValues().ContainsKey(_EXPAND_SUPPORTED))
						expandSupported = (bool)currentSelectedPanel.GetPropertyValue(_EXPAND_SUPPORTED);

					if (currentSelectedPanel.GetPropertiesValues().ContainsKey(_SEARCH_SUPPORTED))
						searchSupported = (bool)currentSelectedPanel.GetPropertyValue(_SEARCH_SUPPORTED);
				}

				UpdatePanelColors(parentPanel);
			}

			collapsingPanel.CollapsingExpandingEnabled(expandSupported);
			searchPanel.SearchEnabled(searchSupported);
		}
		#endregion

		#region private event handlers--------------------------------------------------
		/// <summary>
		/// Handles the OnNodeSelected event to change the selected node.
		/// </summary>
		/// <param name="trView">the windows tree view</param>
		/// <param name="selectedNode">the selected node</param>
		/// <param name="panel">the panel container of the selected node (null if node not selected)</param>
		/// <returns>void</returns>		
		private void TreeViewsTabs_OnNodeSelected(ExtPSTreeView trView, TreeNodeAdv selectedNode, IPanelContainer panel)
		{
			// Selecting the node of the panel already shown only refreshes the toolbar state
			// instead of rebuilding the layout.
			if (panel != CurrentSelectedPanel)
			{
				DisplayPanel(panel);
			}
			else
			{
				// Update subpanel properties
				UpdateSubpanelProperties(panel);
			}
		}


		/// <summary>
		/// OnSynchronizationChanged
		/// Handles ParameterList.Environment synchronization state.
		/// </summary>
		/// <param name="sender">the object that sent the event</param>
		/// <param name="attribute">the attribute synchronization</param>
		/// <returns>void</returns>
		private void OnSynchronizationChanged(object sender, IAttribute attribute)
		{
			// The attribute can raise ValueChanged from a non-GUI thread, so the call is queued to
			// the GUI thread and this call returns at once; colour changes therefore appear after
			// the caller continues.
			if (InvokeRequired)
			{
				BeginInvoke(new InvokeOnSynchronizedChanged(OnSynchronizationChanged), sender, attribute);
				return;
			}

			// The attribute is cast to an unsigned enum attribute. Only the values 0 (not
			// synchronized) and 1 (synchronized) change the state; any other value keeps the
			// previous flag and colours but still re-sends them to every panel below.
			EnumAttribute<uint> synchronizedState = (EnumAttribute<uint>)attribute;
			if (synchronizedState != null)
			{
				if ((uint)synchronizedState.AsObject() == 0)
				{
					isSynchronized = false;
					mainColor = notSynchronizedMainColor;
					darkColor = notSynchronizedDarkColor;
				}
				else if ((uint)synchronizedState.AsObject() == 1)
				{
					isSynchronized = true;
					mainColor = synchronizedMainColor;
					darkColor = synchronizedDarkColor;
				}
			}

			collapsingPanel.SetColors(mainColor, darkColor);
			representationModePanel.SetColors(mainColor, darkColor);
			// Every panel of every registered client gets the colours and the SYNCHRONIZED_STATE
			// flag, not just the displayed one, so panels shown later already hold the current
			// state.
			foreach (string client in ClientOwnerIds)
			{
				foreach (IPanelContainer panel in PanelsListClientOwners[client])
				{
					UpdatePanelColors(panel);
					UpdatePanelProperty(panel, _SYNCHRONIZED_STATE, isSynchronized);
				}
			}
		}


		/// <summary>
		/// UpdatePanelColors
		/// Updates the colors shared by all panels in this tree view screen panel claim
		/// </summary>
		/// <param name="panel"></param>
		private void UpdatePanelColors(IPanelContainer panel)
		{
			// Colours are sent as a two-element array: index 0 is the main colour, index 1 the
			// dark one.
			Color[] colors = new Color[2] { mainColor, darkColor };
			if (panel != null)
				UpdatePanelProperty(panel, _COLORS, colors);
		}


		/// <summary>
		/// CollapsingPanel_ExpandCollapse
		/// Handles the ExpandCollapse event of the component CollapsingPanel
		/// to expand or collapse all the nodes of the current tree view.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="bExpand"></param>
		private void CollapsingPanel_ExpandCollapse(object sender, EventArgs e, bool bExpand)
		{
			// Does nothing when no panel is shown; otherwise the panel's EXPAND_ALL property
			// receives true to expand and false to collapse.
			if (CurrentSelectedPanel != null) UpdatePanelProperty(CurrentSelectedPanel, _EXPAND_ALL, bExpand);
		}


		/// <summary>
		/// SearchPanel_OnColumnListAsked
		/// Handles the ColumnListAsked event of the component SearchPanel
		/// to update the combo box of columns names.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SearchPanel_OnColumnListAsked(object sender, EventArgs e)
		{
			// A null collection is passed on when the current panel exposes no
			// VISIBLE_COLUMNS_ORDER.
			ColumnDescriptorCollection visibleColumnsOrder = null;
			if (CurrentSelectedPanel != null)
			{
				if (CurrentSelectedPanel.GetType().IsSubclassOf(typeof(FunctionalPanel)))
				{
					FunctionalPanel currentSelectedPanel = (FunctionalPanel)CurrentSelectedPanel;
					if (currentSelectedPanel.GetPropertiesValues().ContainsKey(_VISIBLE_COLUMNS_ORDER))
						visibleColumnsOrder = (ColumnDescriptorCollection)currentSelectedPanel.GetPropertyValue(_VISIBLE_COLUMNS_ORDER);
				}
			}
			searchPanel.SetColumsLabels(visibleColumnsOrder);
		}


		/// <summary>
		/// SearchPanel_OnSearch
		/// Handles the OnSearch event of the component SearchPanel
		/// to set the new properties search of the current grouping panel,
		/// and then to apply the search on the current grouping panel.
		///  if search fails it pass the result to retrieved the searchPanel.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="searchArgs"></param>
		private void SearchPanel_OnSearch(object sender, EventArgs e, object[] searchArgs)
		{
			bool searchResult = false;
			if (CurrentSelectedPanel != null)
			{
				if (CurrentSelectedPanel.GetType().IsSubclassOf(typeof(FunctionalPanel)))
				{
					FunctionalPanel currentSelectedPanel = (FunctionalPanel)CurrentSelectedPanel;
					if (currentSelectedPanel.GetPropertiesValues().ContainsKey(_SEARCH))
					{
						// searchArgs is expected as [column, first condition string, second
						// condition string]; they are packed as column paired with the two-string
						// condition.
						System.Diagnostics.Debug.Assert(searchArgs.Length == 3);
						KeyValuePair<string, string> searchCondition = new KeyValuePair<string, string>((string)searchArgs[1], (string)searchArgs[2]);
						KeyValuePair<string, KeyValuePair<string, string>> searchArg = new KeyValuePair<string, KeyValuePair<string, string>>((string)searchArgs[0], searchCondition);
						// The panel runs the search when the SEARCH property is written, and the
						// result is read back from LAST_SEARCH_SUCCESSFULL right after, so that
						// key must be set by the same update.
						currentSelectedPanel.UpdatePropertyValue(_SEARCH, searchArg);
						searchResult = (bool)currentSelectedPanel.GetPropertyValue(_LAST_SEARCH_SUCCESSFULL);
					}
				}
			}
			// Reports false when no panel is selected or the panel does not support SEARCH.
			searchPanel.SearchResult(searchResult);
		}


		/// <summary>
		/// TreeViewsScreenPanel_OnRepresentationModesAvailabilityChanged
		/// Handles the OnRepresentationModesAvailabilityChanged event of TreeViewScreenPanel
		/// to enabled or disanbled representation modes
		/// </summary>
		/// <param name="reprModesAvailability">the new list of representation modes and their availability</param>
		/// <returns>void</returns>
		private void TreeViewsScreenPanel_OnRepresentationModesAvailabilityChanged(Dictionary<string, bool> reprModesAvailability)
		{
			representationModePanel.SetCurrentRepresentationModeAvailabilty(reprModesAvailability);
		}


		/// <summary>
		/// TreeViewScreenPanel_OnRepresentationAdded
		/// Handles the OnRepresentationAdded event of TreeViewScreenPanel
		/// to add a new representation mode to the listbox of representation modes.
		/// </summary>
		/// <param name="representationId">the representation identifier</param>
		/// <param name="labelAttr">the label of the reprsentation mode</param>
		/// <param name="bitmapFileNameAttr">the name of the bitmap file associated to the reprsentation mode</param>
		/// <returns>void</returns>
		private void TreeViewScreenPanel_OnRepresentationAdded(string representationId, IExtendedAttribute labelAttr, IExtendedAttribute bitmapFileNameAttr)
		{
			representationModePanel.AddRepresentationMode(representationId, labelAttr, bitmapFileNameAttr);
		}


		/// <summary>
		/// TreeViewScreenPanel_OnRepresentationRemoved
		/// Handles the OnRepresentationRemoved event of TreeViewScreenPanel
		/// to remove a predefined representation mode of the listbox of representation modes.
		/// </summary>
		/// <param name="representationId">the representation identifier</param>
		/// <returns>void</returns>
		private void TreeViewScreenPanel_OnRepresentationRemoved(string representationId)
		{
			representationModePanel.RemoveRepresentationMode(representationId);
		}


		/// <summary>
		/// TreeViewsScreenPanel_OnRepresentationModeChanged
		/// Handles the OnRepresentationModeChanged event of TreeViewScreenPanel
		/// to change the right panel according to the new representation mode.
		/// </summary>
		/// <param name="reprModeId">the representation mode identifier</param>
		/// <returns>void</returns>
		private void TreeViewsScreenPanel_OnRepresentationModeChanged(string reprModeId)
		{
			representationModePanel.SetCurrentRepresentationMode(reprModeId);
		}


		/// <summary>
		/// RepresentationModePanel_OnRepresentationModeSelected
		/// Handles the OnRepresentationModeSelected event of RepresentationModePanel
		/// to change the right panel according to the new representation mode.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <param name="representationModeId"></param>
		private void RepresentationModePanel_OnRepresentationModeSelected(object sender, EventArgs e, string representationModeId)
		{
			// Reselecting the current mode does nothing; a new mode is applied to the base class
			// before the current panel is rebuilt, so the redisplay uses the new mode.
			if (representationModeId != CurrentRepresentationModeId)
			{
				SelectRepresentationMode(representationModeId, true);
				DisplayPanel(CurrentSelectedPanel);
			}
		}
		#endregion



		/// <summary>
		/// Raises the base size change asynchronously through the message queue, so resize handling
		/// always runs on the thread that owns the handle. Before the handle exists the base
		/// OnSizeChanged is not called at all, so layout reacting to size changes waits until the
		/// control is created.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			// Calls the base class OnSizeChanged.
			// Thread security issue : the creation of the handle has been done in the GUI thread. Hence,
			// the instructions required even after the creation of the handle must be done in the good
			// context (here the GUI thread), to avoid thread-security issues.

			if (IsHandleCreated)
			{
				this.BeginInvoke(new MethodInvoker(() => base.OnSizeChanged(e)));
			}
		}
	}
}
