/*
 * Adds a tool strip to the top of the fault panel. The strip holds an expand/collapse control
 * docked right, a search control docked left, and a representation mode control filling the space
 * between them. The constructor builds these controls, then wires the expand/collapse, search and
 * node-selected events. The handlers pass each request to the currently selected panel as a named
 * property (EXPAND_ALL, SEARCH) and read results back under LAST_SEARCH_SUCCESSFULL and
 * VISIBLE_COLUMNS_ORDER. Selecting a tree node shows the strip only while that node has an
 * associated panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools;
using ExtGUILibrary.Panels;
using RENLAVO.Fault.Panel;
using RENLAVO.ParametersList.Panel;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using System.Collections.Generic;

namespace CustomPanel
{
	public class CustomFaultPanel : FaultPanel
	{
        #region Variables
        /// <summary>
        /// These property names are exchanged with the selected panel through UpdatePanelProperty,
        /// UpdatePropertyValue and GetPropertyValue. Their text must match the names the receiving
        /// panel stores, or the ContainsKey checks below fail and the request is silently dropped.
        /// </summary>
        private const string _EXPAND_ALL = "EXPAND_ALL";
        private const string _KERNEL = "KERNEL";
        private const string _SEARCH = "SEARCH";
        private const string _LAST_SEARCH_SUCCESSFULL = "LAST_SEARCH_SUCCESSFULL";
        private const string _VISIBLE_COLUMNS_ORDER = "VISIBLE_COLUMNS_ORDER";
        private System.Windows.Forms.Panel toolPanel;
        private CollapsingPanel collapsingPanel;
        private SearchPanel searchPanel;
        private RepresentationModePanel representationModePanel;
        private bool bInitialized = false;
		#endregion

		#region Constructeurs et Destructeurs
		public CustomFaultPanel() : base()
		{
            // initialise composant
		    bInitialized = true;
		    // The controls must exist before the Init methods run, because those methods subscribe
		    // to events on collapsingPanel and searchPanel and would dereference null fields
		    // otherwise.
		    InitializeAdditionalComponent();
		    InitExpandCollapseArea();
            InitSearchArea();

            // evenements
		    OnNodeSelected += new TreeViewScreenPanel.OnNodeSelectedEventHandler(CustomFaultPanel_OnNodeSelected);

            // fin d'initialisation
		    bInitialized = false;
		}
		#endregion

        #region Evènements
        /// <summary>
        /// évènement selection d'un noeud de l'arbre.
        /// </summary>
        /// <param name="trView">Tree view contenant le node sélectionné</param>
        /// <param name="selectedNode">node sélectionné</param>
        /// <param name="panel">Panel associé</param>
        void CustomFaultPanel_OnNodeSelected(ExtPSTreeView trView, TreeNodeAdv selectedNode, IPanelContainer panel)
        {
            // Selection can be raised off the UI thread. Invoke re-runs this handler synchronously
            // on the UI thread, so toolPanel is only changed there and the caller waits until it
            // is done.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(
                    delegate
                    {
                        CustomFaultPanel_OnNodeSelected(trView, selectedNode, panel);
                    }));
            }
            else
            {
                // A null panel means the selected node has no panel behind it, so the search and
                // expand controls would have nothing to act on and the strip is hidden.
                if (panel == null)
                {
                    toolPanel.Visible = false;
                }
                else
                {
                    toolPanel.Visible = true;
                }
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
        /// Turns the search panel's request into a SEARCH property update on the selected panel,
        /// then reports back whether that panel found a match. Without a suitable panel the result
        /// reported is false.
        /// </summary>
        private void SearchPanel_OnSearch(object sender, EventArgs e, object[] searchArgs)
        {
            bool bSearchResult = false;
            // IsSubclassOf is false for an object whose type is exactly FunctionalPanel, so only
            // derived panel types take part. Any other panel leaves bSearchResult false.
            if ((CurrentSelectedPanel != null) && (CurrentSelectedPanel.GetType().IsSubclassOf(typeof(FunctionalPanel))))
            {
                FunctionalPanel currentFunctionalPane = (FunctionalPanel)CurrentSelectedPanel;
                // mise a jour du proprieté dans le panel active
                if (currentFunctionalPane.GetPropertiesValues().ContainsKey(_SEARCH))
                {
                    // searchArgs must hold at least three strings. Index 0 becomes the outer key,
                    // and indexes 1 and 2 become the inner pair. A shorter array or a non-string
                    // element throws here.
                    KeyValuePair<string, string> searchProperties = new KeyValuePair<string, string>((string)searchArgs[1], (string)searchArgs[2]);
                    KeyValuePair<string, KeyValuePair<string, string>> searchElement = new KeyValuePair<string, KeyValuePair<string, string>>((string)searchArgs[0], searchProperties);
                    currentFunctionalPane.UpdatePropertyValue(_SEARCH, searchElement);
                    // This is read after the update so the flag reflects this search. The panel
                    // must store a bool under this name, because the unboxing cast throws on null
                    // or on any other type.
                    bSearchResult = (bool)currentFunctionalPane.GetPropertyValue(_LAST_SEARCH_SUCCESSFULL);
                }
            }

            // inform the panel on the search result
            searchPanel.SearchResult(bSearchResult);
        }

        /// <summary>
        /// Fills the search panel's column choices from the selected panel's visible column order.
        /// When no derived FunctionalPanel is selected, or it lacks that property, null is passed
        /// on.
        /// </summary>
        void SearchPanel_OnColumnListAsked(object sender, EventArgs e)
        {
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
        /// <summary>
        /// initialisation des panneaux supplémentaires contenus dans le panel.
        /// </summary>
        private void InitializeAdditionalComponent()
        {
            // All four controls are created before any property is set, because toolPanel later
            // adds the other three as children.
            this.toolPanel = new System.Windows.Forms.Panel();
            this.collapsingPanel = new CollapsingPanel();
            this.searchPanel = new SearchPanel();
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
            // representationModePanel
            // 
            this.representationModePanel.AutoSize = true;
            this.representationModePanel.BackColor = System.Drawing.Color.Transparent;
            this.representationModePanel.BitmapsFolderPath = null;
            this.representationModePanel.Dock = DockStyle.Fill;
            this.representationModePanel.Font = new System.Drawing.Font("Arial", 9F);
            this.representationModePanel.Location = new System.Drawing.Point(2, 2);
            this.representationModePanel.Name = "representationModePanel";
            this.representationModePanel.Padding = new System.Windows.Forms.Padding(3);
            this.representationModePanel.Size = new System.Drawing.Size(712, 50);
            this.representationModePanel.TabIndex = 2;

            // configuration
            this.collapsingPanel.CollapsingExpandingEnabled(true);
            // 
            // toolPanel
            // 
            this.toolPanel.BackColor = System.Drawing.SystemColors.ActiveBorder;
            // The collapsing panel is added before the search and mode panels. Docking is applied
            // in reverse order of the child list, so the Fill panel, brought to the front after
            // being added, takes the space left by the right and left docked panels.
            this.toolPanel.Controls.Add(this.collapsingPanel);
            this.toolPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolPanel.Location = new System.Drawing.Point(0, 0);
            this.toolPanel.MinimumSize = new System.Drawing.Size(0, 46);
            this.toolPanel.Name = "toolPanel";
            this.toolPanel.Padding = new System.Windows.Forms.Padding(2);
            this.toolPanel.Size = new System.Drawing.Size(787, 54);
            this.toolPanel.TabIndex = 0;
            toolPanel.Controls.Add(searchPanel);
            toolPanel.Controls.Add(representationModePanel);
            representationModePanel.BringToFront();

            // Inserts the tool strip into the second child of this panel's first child control,
            // which the base constructor has already built. The indexes rely on that child order
            // and throw if it is not present.
            this.Controls[0].Controls[1].Controls.Add(toolPanel);

        }
        /// <summary>
        /// initialisation de la partie expand collapse
        /// </summary>
        private void InitExpandCollapseArea()
        {
            // Only one handler is attached, and it is never detached in this class.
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
            // Runs on the thread that raised the event, with no Invoke. The null check makes a
            // click do nothing when no panel is selected.
            if (CurrentSelectedPanel != null)
            {
                UpdatePanelProperty(CurrentSelectedPanel, _EXPAND_ALL, bExpand);
            }
        }

        #endregion
	}
}
