/*
 * Adds a tool strip to the fault panel, holding a search area, an expand/collapse control and a
 * representation-mode area, and places it inside the base panel's layout. The constructor builds
 * these controls, wires their events and then subscribes to node selection. Selecting a node shows
 * or hides the strip and sets expand/collapse availability from the selected panel's
 * EXPAND_SUPPORTED property. Search and column-list requests go to the current panel through its
 * named properties; a panel without those properties yields a failed search or a null column list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using ExtGUILibrary.Panels;
using GUILibraryInterfaces.BaseClassContainer;
using Syncfusion.Windows.Forms.Tools;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using RENLAVO.ParametersList.Panel;
using ExtGUILibrary;
using GUILibraryInterfaces.FunctionalPanel;

namespace TeSysTCustomPanel
{
	public class TeSysTCustomFaultPanel : RENLAVO.Fault.Panel.FaultPanel
	{
		#region Constants

		/// <summary>
		/// Property keys looked up in the functional panels' property dictionaries, so they must
		/// match the names those panels expose exactly.
		/// </summary>
		private const string _EXPAND_ALL = "EXPAND_ALL";
		private const string _EXPAND_SUPPORTED = "EXPAND_SUPPORTED";
		private const string _KERNEL = "KERNEL";
		private const string _SEARCH = "SEARCH";
		private const string _LAST_SEARCH_SUCCESSFULL = "LAST_SEARCH_SUCCESSFULL";
		private const string _VISIBLE_COLUMNS_ORDER = "VISIBLE_COLUMNS_ORDER";

		#endregion

		#region Member Variables

		private System.Windows.Forms.Panel toolPanel;
		private CollapsingPanel collapsingPanel;
		private SearchPanel searchPanel;
		private RepresentationModePanel representationModePanel;

		#endregion

		#region Constructor

		public TeSysTCustomFaultPanel() : base()
		{
			// Must run first: InitExpandCollapseArea and InitSearchArea subscribe to events on
			// collapsingPanel and searchPanel, which are only created here, so any other order
			// would throw a NullReferenceException.
			InitializeAdditionalComponent();
			InitExpandCollapseArea();
			InitSearchArea();
			OnNodeSelected += new OnNodeSelectedEventHandler(CustomFaultPanel_OnNodeSelected);
		}

		#endregion

		#region Events and Delegates Managements

		private void CustomFaultPanel_OnNodeSelected(ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView.ExtPSTreeView trView, TreeNodeAdv selectedNode, IPanelContainer panel)
		{
			// Invoke blocks until the re-entrant call on the UI thread has finished, and the
			// return that follows keeps the body from running a second time on the calling thread.
			if (this.InvokeRequired == true)
			{
				//  The called method cannot be executed using a thread which is not the thread that created 
				// the main Form, so jump back to the caller's thread.
				this.Invoke((MethodInvoker)delegate
				{
					CustomFaultPanel_OnNodeSelected(trView, selectedNode, panel);
				});
				return;
			}

			// A null panel means the selected node has no content to act on, so the strip and its
			// search and expand controls are hidden.
			if (panel == null)
			{
				toolPanel.Visible = false;
			}
			else
			{
				toolPanel.Visible = true;
			}

			// Update the collapsing/expanding button status
			if (panel != null)
			{
				// Get the "Global Collapse/Expand" panel properties
				bool bExpandSupported = false;
				// IsSubclassOf is false for the exact FunctionalPanel type, so only derived panels
				// are queried; a panel without the key leaves the flag false and disables
				// expand/collapse.
				if (panel.GetType().IsSubclassOf(typeof(FunctionalPanel)) == true)
				{
					FunctionalPanel funcPanel = (FunctionalPanel)panel;
					if (funcPanel.GetPropertiesValues().ContainsKey(_EXPAND_SUPPORTED) == true)
					{
						// The stored value must be a bool, otherwise this cast throws.
						bExpandSupported = (bool)funcPanel.GetPropertyValue(_EXPAND_SUPPORTED);
					}
				}
                collapsingPanel.CollapsingExpandingEnabled(bExpandSupported);
			}
		}

		#endregion


		#region Private metods

		private void InitSearchArea()
		{
			// Initialize the event "OnSearch"
			searchPanel.OnSearch += new SearchPanel.SearchHandler(SearchPanel_OnSearch);
			searchPanel.OnColumnListAsked += new SearchPanel.ColumnListAskedHandler(SearchPanel_OnColumnListAsked);
		}

		private void SearchPanel_OnSearch(object sender, EventArgs e, object[] searchArgs)
		{
			// Search supported
			bool bSearchSupported = false;
			// With no selection, or a panel that does not expose SEARCH, the flag stays false and
			// the search is reported as failed.
			if (base.CurrentSelectedPanel != null && base.CurrentSelectedPanel.GetType().IsSubclassOf(typeof(FunctionalPanel)))
			{
				FunctionalPanel funcPanel = (FunctionalPanel)(object)base.CurrentSelectedPanel;
				if (funcPanel.GetPropertiesValues().ContainsKey(_SEARCH))
				{
					// Do search (The search aware panel update the property "LAST_SEARCH_SUCCESSFULL"
					KeyValuePair<string, string> searchPara = new KeyValuePair<string, string>((string)searchArgs[1], (string)searchArgs[2]);
					// searchArgs needs at least three strings: {"A","B","C"} becomes the pair
					// ("A", ("B","C")).
					KeyValuePair<string, KeyValuePair<string, string>> searchData = new KeyValuePair<string, KeyValuePair<string, string>>((string)searchArgs[0], searchPara);
					funcPanel.UpdatePropertyValue(_SEARCH, searchData);

					// Read straight after the update, so it reflects this search only if the panel
					// sets it during UpdatePropertyValue.
					bSearchSupported = (bool)funcPanel.GetPropertyValue(_LAST_SEARCH_SUCCESSFULL);
				}
			}

			// Check if the last step succeed
			searchPanel.SearchResult(bSearchSupported);
		}

		private void SearchPanel_OnColumnListAsked(object sender, EventArgs e)
		{
			ColumnDescriptorCollection columns = null;
			// Get the displayed columns if supported
			if (base.CurrentSelectedPanel != null && base.CurrentSelectedPanel.GetType().IsSubclassOf(typeof(FunctionalPanel)))
			{
				FunctionalPanel funcPanel = (FunctionalPanel)(object)base.CurrentSelectedPanel;
				if (funcPanel.GetPropertiesValues().ContainsKey(_VISIBLE_COLUMNS_ORDER))
				{
					columns = (ColumnDescriptorCollection)funcPanel.GetPropertyValue(_VISIBLE_COLUMNS_ORDER);
				}
			}
			// columns is still null when nothing is selected or the panel lacks
			// VISIBLE_COLUMNS_ORDER, and is passed on as null.
			searchPanel.SetColumsLabels(columns);
		}

		/// <summary>
		/// Sizes and locations are only starting values; docking sets the final layout, with search
		/// on the left, expand/collapse on the right and representation mode filling the gap.
		/// </summary>
		private void InitializeAdditionalComponent()
		{
			this.toolPanel = new System.Windows.Forms.Panel();
			this.collapsingPanel = new CollapsingPanel();
			this.representationModePanel = new RepresentationModePanel();
			
			// 
			// collapsingPanel
			// 
			this.collapsingPanel.AutoSize = true;
			this.collapsingPanel.BackColor = System.Drawing.Color.Transparent;
			this.collapsingPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.collapsingPanel.Font = new System.Drawing.Font("Arial", 9F);
			this.collapsingPanel.Location = new System.Drawing.Point(714, 2);
			this.collapsingPanel.Margin = new System.Windows.Forms.Padding(0);
			this.collapsingPanel.Name = "collapsingPanel";
			this.collapsingPanel.Padding = new System.Windows.Forms.Padding(3);
			this.collapsingPanel.Size = new System.Drawing.Size(71, 50);
			this.collapsingPanel.TabIndex = 1;
			// 
			// searchPanel
			//
			this.searchPanel = new SearchPanel();
			this.searchPanel.AutoSize = true;
			this.searchPanel.BackColor = System.Drawing.Color.Transparent;
			this.searchPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.searchPanel.Enabled = false;
			this.searchPanel.Font = new System.Drawing.Font("Arial", 9F);
			this.searchPanel.Location = new System.Drawing.Point(2, 2);
			this.searchPanel.MinimumSize = new System.Drawing.Size(460, 42);
			this.searchPanel.Name = "searchPanel";
			this.searchPanel.Padding = new System.Windows.Forms.Padding(3);
			this.searchPanel.Size = new System.Drawing.Size(490, 50);
			this.searchPanel.TabIndex = 3;
			searchPanel.SearchEnabled(true);
			//
			// representationModePanel
			//
			this.representationModePanel.AutoSize = true;
			this.representationModePanel.BackColor = System.Drawing.Color.Transparent;
			this.representationModePanel.BitmapsFolderPath = null;
			this.representationModePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.representationModePanel.Font = new System.Drawing.Font("Arial", 9F);
			this.representationModePanel.Location = new System.Drawing.Point(2, 2);
			this.representationModePanel.Name = "representationModePanel";
			this.representationModePanel.Padding = new System.Windows.Forms.Padding(3);
			this.representationModePanel.Size = new System.Drawing.Size(712, 50);
			this.representationModePanel.TabIndex = 2;
			
			// 
			// toolPanel
			//
			collapsingPanel.CollapsingExpandingEnabled(true);
			this.toolPanel.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.toolPanel.Controls.Add(this.collapsingPanel);
			this.toolPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.toolPanel.Location = new System.Drawing.Point(0, 0);
			this.toolPanel.MinimumSize = new System.Drawing.Size(0, 46);
			this.toolPanel.Name = "toolPanel";
			this.toolPanel.Padding = new System.Windows.Forms.Padding(2);
			this.toolPanel.Size = new System.Drawing.Size(787, 54);
			this.toolPanel.TabIndex = 0;
			toolPanel.Controls.Add(this.searchPanel);
			toolPanel.Controls.Add(this.representationModePanel);
			// Docking is applied in reverse z-order, so bringing the Fill-docked panel to the
			// front makes it dock last and take only the space left by the Left and Right panels.
			this.representationModePanel.BringToFront();
			// Depends on the base control tree having a first child with at least two children; a
			// different base layout makes this indexer throw ArgumentOutOfRangeException.
			this.Controls[0].Controls[1].Controls.Add(this.toolPanel);
		}

		private void InitExpandCollapseArea()
		{
			// Initialize the event "OnCollapsing" and "OnExpanding"
			collapsingPanel.ExpandCollapse += new CollapsingPanel.ExpandCollapseHandler(CollapsingPanel_ExpandCollapse);
		}

		/// <summary>
		/// bExpand true asks the selected panel to expand all, false to collapse all; with no
		/// selection the request is dropped.
		/// </summary>
		private void CollapsingPanel_ExpandCollapse(object sender, EventArgs e, bool bExpand)
		{
			if (CurrentSelectedPanel != null)
			{
				// Update the 'expand all' for the selected panel
				UpdatePanelProperty(CurrentSelectedPanel, _EXPAND_ALL, bExpand);
			}
		}

		#endregion
	}
}
