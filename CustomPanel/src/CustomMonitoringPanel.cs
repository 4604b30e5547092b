/*
 * Adds a tool strip to the top of the monitoring panel, with an expand/collapse control docked
 * right and a search control docked left. Their events are routed to the currently selected panel
 * as named properties. The strip is shown only when the selected node's panel is a GridPanel, and
 * selecting such a panel also asks it to expand all nodes. Every handler marshals itself onto the
 * UI thread except the search handler. Unload and the finalizer detach the handlers attached in
 * the constructor, so the subscribe and unsubscribe lists must be kept in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools;
using ExtGUILibrary.Panels;
using DeviceView.TabsPanel.MonitoringPanel;
using RENLAVO.ParametersList.Panel;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;

namespace CustomPanel
{
	public class CustomMonitoringPanel : MonitoringPanel
	{
        #region Variables
        /// <summary>
        /// These property names must match those stored by the selected panel. A mismatch makes the
        /// ContainsKey checks fail and the request is ignored.
        /// </summary>
        private const string _EXPAND_ALL = "EXPAND_ALL";
        private const string _SEARCH = "SEARCH";
        private const string _LAST_SEARCH_SUCCESSFULL = "LAST_SEARCH_SUCCESSFULL";
        private const string _VISIBLE_COLUMNS_ORDER = "VISIBLE_COLUMNS_ORDER";
        private System.Windows.Forms.Panel toolPanel;
        private CollapsingPanel collapsingPanel;
        private SearchPanel searchPanel;
        private bool bInitialized = false;
		#endregion

		#region Constructeurs et Destructeurs
		public CustomMonitoringPanel() : base()
		{
            // initialise composant
		    bInitialized = true;
		    // The controls are built first because InitExpandCollapseArea and InitSearchArea
		    // subscribe to events on them.
		    InitializeAdditionalComponent();
		    InitExpandCollapseArea();
            InitSearchArea();

            // evenements
		    OnNodeSelected += new TreeViewScreenPanel.OnNodeSelectedEventHandler(CustomMonitoringPanel_OnNodeSelected);

            // fin d'initialisation
		    bInitialized = false;
		}

        /// <summary>
        /// Detaches the same four handlers as Unload. A new delegate built from the same instance
        /// method compares equal to the subscribed one, so -= removes the original subscription.
        /// </summary>
        ~CustomMonitoringPanel()
        {
            collapsingPanel.ExpandCollapse -= new CollapsingPanel.ExpandCollapseHandler(CollapsingPanel_ExpandCollapse);
            searchPanel.OnSearch -= new SearchPanel.SearchHandler(SearchPanel_OnSearch);
            searchPanel.OnColumnListAsked -= new SearchPanel.ColumnListAskedHandler(SearchPanel_OnColumnListAsked);

            OnNodeSelected -= new TreeViewScreenPanel.OnNodeSelectedEventHandler(CustomMonitoringPanel_OnNodeSelected);

        }
        #endregion

        #region Unload

        /// <summary>
		/// Déchargement du composant
		/// </summary>
		public override void Unload()
		{
            // When called from another thread, Invoke re-enters Unload on the UI thread and blocks
            // the caller until it finishes.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate
                {                    
                    Unload();
                }));
            }
            else
            {
                // The base unload runs first. After that the handlers are detached, so no later
                // search, expand or selection event reaches this panel.
                base.Unload();
            
                collapsingPanel.ExpandCollapse -= new CollapsingPanel.ExpandCollapseHandler(CollapsingPanel_ExpandCollapse);
                searchPanel.OnSearch -= new SearchPanel.SearchHandler(SearchPanel_OnSearch);
                searchPanel.OnColumnListAsked -= new SearchPanel.ColumnListAskedHandler(SearchPanel_OnColumnListAsked);

                OnNodeSelected -= new TreeViewScreenPanel.OnNodeSelectedEventHandler(CustomMonitoringPanel_OnNodeSelected);
            }
		}
		#endregion

        #region Autres

        /// <summary>
        /// initialisation du composant search
        /// </summary>
        private void InitSearchArea()
        {
            searchPanel.OnSearch += new SearchPanel.SearchHandler(SearchPanel_OnSearch);
            searchPanel.OnColumnListAsked += new SearchPanel.ColumnListAskedHandler(SearchPanel_OnColumnListAsked);
        }

        /// <summary>
        /// Sends the search request to the selected derived FunctionalPanel as a SEARCH property
        /// and returns its success flag to the search panel. When no such panel exists, false is
        /// reported.
        /// </summary>
        private void SearchPanel_OnSearch(object sender, EventArgs e, object[] searchArgs)
        {
            bool bSearchResult = false;
            if ((CurrentSelectedPanel != null) && (CurrentSelectedPanel.GetType().IsSubclassOf(typeof(FunctionalPanel))))
            {
                FunctionalPanel currentFunctionalPane = (FunctionalPanel)CurrentSelectedPanel;
                // mise a jour du proprieté dans le panel active
                if (currentFunctionalPane.GetPropertiesValues().ContainsKey(_SEARCH))
                {
                    // searchArgs needs at least three string elements: index 0 is the outer key,
                    // and indexes 1 and 2 form the inner pair. Anything else throws on the index
                    // or the cast.
                    KeyValuePair<string, string> searchProperties = new KeyValuePair<string, string>((string)searchArgs[1], (string)searchArgs[2]);
                    KeyValuePair<string, KeyValuePair<string, string>> searchElement = new KeyValuePair<string, KeyValuePair<string, string>>((string)searchArgs[0], searchProperties);
                    currentFunctionalPane.UpdatePropertyValue(_SEARCH, searchElement);
                    // This is read only after UpdatePropertyValue so it reflects the search just
                    // made. A null or non-bool value makes the cast throw.
                    bSearchResult = (bool)currentFunctionalPane.GetPropertyValue(_LAST_SEARCH_SUCCESSFULL);
                }
            }

            // inform the panel on the search result
            searchPanel.SearchResult(bSearchResult);
        }

        void SearchPanel_OnColumnListAsked(object sender, EventArgs e)
        {
            // This handler may be raised off the UI thread, so it re-runs itself through Invoke
            // before touching the selected panel or the search control.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(
                    delegate
                    {
                        SearchPanel_OnColumnListAsked(sender, e);
                    }));
            }
            else
            {

                // null stays the result when no derived FunctionalPanel is selected or it has no
                // VISIBLE_COLUMNS_ORDER, and that null is passed to SetColumsLabels.
                ColumnDescriptorCollection searchableColumns = null;
                if ((CurrentSelectedPanel != null) && (CurrentSelectedPanel.GetType().IsSubclassOf(typeof(FunctionalPanel))))
                {
                    FunctionalPanel currentFunctionalPane = (FunctionalPanel)CurrentSelectedPanel;
                    if (currentFunctionalPane.GetPropertiesValues().ContainsKey(_VISIBLE_COLUMNS_ORDER))
                    {
                        searchableColumns = (ColumnDescriptorCollection)currentFunctionalPane.GetPropertyValue(_VISIBLE_COLUMNS_ORDER);
                    }
                }

                searchPanel.SetColumsLabels(searchableColumns);
            }
        }

        void CustomMonitoringPanel_OnNodeSelected(ExtPSTreeView trView, TreeNodeAdv selectedNode, IPanelContainer panel)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(
                    delegate
                    {
                        CustomMonitoringPanel_OnNodeSelected(trView, selectedNode, panel);
                    }));
            }
            else
            {
                // Any panel that is not a GridPanel, null included, hides the strip, so search and
                // expand/collapse are only offered for grid panels.
                if ((panel == null) || !(panel is GridPanel))
                {
                    toolPanel.Visible = false;
                }
                else
                {
                    toolPanel.Visible = true;
                    // Each newly selected grid panel is told to expand everything, whatever state
                    // was last chosen on the collapsing control.
                    UpdatePanelProperty(panel, _EXPAND_ALL, true);
                }
            }
        }

        /// <summary>
        /// initialisation des panneaux supplémentaires contenus dans le panel.
        /// </summary>
        private void InitializeAdditionalComponent()
        {
            this.toolPanel = new System.Windows.Forms.Panel();
            // searchPanel is created further down, but before toolPanel adds it and before
            // InitSearchArea subscribes to it.
            this.collapsingPanel = new CollapsingPanel();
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

            // configuration
            this.collapsingPanel.CollapsingExpandingEnabled(true);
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
            this.searchPanel.SearchEnabled(true);
            // 
            // toolPanel
            // 
            this.toolPanel.BackColor = System.Drawing.SystemColors.ActiveBorder;
            // The collapsing panel is added before the search panel. Docking then lays the
            // left-docked search panel out first and the right-docked collapsing panel in the
            // remaining width.
            this.toolPanel.Controls.Add(this.collapsingPanel);
            this.toolPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolPanel.Location = new System.Drawing.Point(0, 0);
            this.toolPanel.MinimumSize = new System.Drawing.Size(0, 46);
            this.toolPanel.Name = "toolPanel";
            this.toolPanel.Padding = new System.Windows.Forms.Padding(2);
            this.toolPanel.Size = new System.Drawing.Size(787, 54);
            this.toolPanel.TabIndex = 0;
            toolPanel.Controls.Add(searchPanel);

            // The strip goes straight into this panel's first child, which the base constructor
            // built. That index throws if no child exists yet.
            this.Controls[0].Controls.Add(toolPanel);
        }

        /// <summary>
        /// initialisation de la partie expand collapse
        /// </summary>
        private void InitExpandCollapseArea()
        {
            collapsingPanel.ExpandCollapse += new CollapsingPanel.ExpandCollapseHandler(CollapsingPanel_ExpandCollapse);
        }

        /// <summary>
        /// mise a jour du parametre "ExpandAll" sur tous les noeuds enfarnts
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">eventArgs</param>
        /// <param name="bExpand">flag à true si l'on souhaite expand tous les noeuds. false pour collapse tous les noeuds</param>
        private void CollapsingPanel_ExpandCollapse(object sender, EventArgs e, bool bExpand)
        {
            // The expand/collapse event is marshalled to the UI thread like the other handlers
            // before the selected panel is updated.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(
                    delegate
                    {
                        CollapsingPanel_ExpandCollapse(sender, e, bExpand);
                    }));
            }
            else
            {
                // With no selected panel the click is ignored. Otherwise bExpand becomes the
                // EXPAND_ALL value, true to expand and false to collapse.
                if (CurrentSelectedPanel != null)
                {
                    UpdatePanelProperty(CurrentSelectedPanel, _EXPAND_ALL, bExpand);
                }
            }
        }

        #endregion
	}
}
