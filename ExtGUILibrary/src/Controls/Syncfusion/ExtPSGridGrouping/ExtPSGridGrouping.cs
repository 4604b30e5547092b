/*
 * Shows a parameters-manager model in a grouping grid: groups and configurations become node rows,
 * and parameters become leaf rows that hold one CellElement per configured column.
 * SetConfigurationPM and SetDataSourcePM call BuildDataSourceTables, which rebuilds the node
 * table, the full leaf table and the grid descriptor. They then call BuildGridView, which adds a
 * root row for the set chosen by SelectDisplayedData and copies that set's leaf rows into the
 * bound flat table through UpdateFlatTable. Model and cell events re-post themselves to the UI
 * thread with BeginInvoke and then edit the tables under lock(this). Hidden rows and nodes are
 * record filters that each exclude one item id, and Search keeps its position in fields between
 * calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;

using ArchitectureLayer.Architecture;

using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.FunctionalPanel;

using ExtGUILibrary.Common;
using ExtGUILibrary.Interfaces;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.DataTables;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;

using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;

using Syncfusion.Grouping;
using Syncfusion.ComponentModel;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Drawing;
using Element = Syncfusion.Grouping.Element;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    public partial class ExtPSGridGrouping : GUILibrary.Controls.Syncfusion.PSGridGrouping, ICtrlParameterModels, IUICulture
    {
        // Internal Types ===========================================
        private delegate void DisposeDelegtae(bool disposing);

        /// <summary>
        /// Enumerator of images for flat group bar icons
        /// </summary>
        internal enum eGridButtonImage
        {
            /// <summary>
            /// The values are cast to int and used as indexes into m_imageListGroupBarIcon, so
            /// their order must match the image order set in InitializeComponent: RightLevel is
            /// image 0, DownLevel 1, Right 2, Down 3, Filter 4 and FilterInactive the sixth and
            /// last image. Adding or reordering a value without changing the image list shows the
            /// wrong icon or indexes past the end of the list.
            /// </summary>
            RightLevel, DownLevel, Right, Down, Filter, FilterInactive
        }
        
        // Components and Attributes ================================
        private IKernel m_Kernel = null;
        /// <summary>
        /// Filled from resources in InitializeComponent and indexed only through eGridButtonImage.
        /// SetNodeButtonStyle reads the expand and collapse arrows from it, and
        /// BuildDataSourceTables reads the two filter icons from it.
        /// </summary>
        private System.Windows.Forms.ImageList m_imageListGroupBarIcon;
        /// <summary>
        /// Configuration model for the grid. SetConfigurationPM reloads m_gridSetting from it, so
        /// the column settings, the grid mode and the optimized root all come from here.
        /// BuildDataSourceTables and BuildGridView do nothing while it is null.
        /// </summary>
        private IModel m_gridConfigPM = null;
        /// <summary>
        /// Model that supplies the groups, configurations and parameters shown as rows. It must be
        /// set together with m_gridConfigPM before any table is built.
        /// </summary>
        private IModel m_dataSourcePM = null;
        /// <summary>
        /// Group, configuration or whole data source model currently shown. BuildGridView makes it
        /// the single root row and copies into the flat table only the leaf rows whose paths lie
        /// under its path. While it is null, BuildGridView does nothing.
        /// </summary>
        private IElement m_selectedDisplayedDataSet = null;
        /// <summary>
        /// Attribute passed to the root NodeElement as its label when BuildGridView creates the
        /// root row.
        /// </summary>
        private IExtendedAttribute m_selectedDisplayedDataSetLabel = null;
        /// <summary>
        /// Container that owns the image list and the context menu created in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Dictionary for row's and column's initial ReadOnly value before editing suspension
        /// </summary>
        private Dictionary<string, bool> m_previousReadOnlyStates = new Dictionary<string, bool>();

        /// <summary>
        /// List of expanded items, Dictionary(HierarchyPath = GridCallback MessageReceived; List(string) = item's ids);
        /// </summary>
        private Dictionary<string, List<string>> m_expandedItems = new Dictionary<string, List<string>>();

        // Data Tables =================================================
        private NodeDataTable m_nodeTable;
        /// <summary>
        /// Holds one row for every parameter under the loaded roots, built by AddParameter. It also
        /// supplies the row ids that GetLeafRecordList accepts as leaf records.
        /// </summary>
        private LeafDataTable m_leafTable;
        /// <summary>
        /// Holds the single row of the displayed data set. Its item id is the path that
        /// UpdateFlatTable and BuildGridView read as the current root.
        /// </summary>
        private NodeDataTable m_rootTable;
        /// <summary>
        /// Holds the subset of m_leafTable that lies under the current root. It is the data source
        /// in flat mode and the nested leaf source in hierarchized mode, and most lookups by row id
        /// (search, selection, copy, hide) go through it.
        /// </summary>
        private LeafDataTable m_flatTable;

        /// <summary>
        /// HierarchyLevelList for grid CollapseAndExpand
        /// </summary>
        private HierarchyLevelList m_hierarchyLevelList;

        /// <summary>
        /// Grid regular setting (for toolbox cutomization) AND Flat setting 
        /// </summary>
        private PSGridSetting m_gridSetting;

        /// <summary>
        /// All descriptors for defining Grid style and configuration settings
        /// (must be defined after GridSetting7
        /// </summary>
        private PSGridDescriptor m_gridDescriptor;

        /// <summary>
        /// Set once the release work in Dispose has run, so repeated Dispose calls do not release
        /// nodes, cells and tables twice.
        /// </summary>
        private bool m_bDisposed = false;

        /// <summary>
        /// Cell put into the edited state when grid editing starts, or when a checkbox enters
        /// customized editing. EditingComplete and CurrentCellChanged use it to clear that state
        /// again.
        /// </summary>
        private CellElement currentCellInEditing;
        /// <summary>
        /// Copy of m_gridSetting.HideNodeWithNoChild, refreshed by ApplyTableStyle. Every
        /// HideNodeWithNoChild path is gated on it.
        /// </summary>
        private bool hideNodeWithNoChild = false;
        /// <summary>
        /// Recomputed in BuildGridView in hierarchized mode: true only when the displayed group has
        /// subgroups or the displayed configuration has subconfigurations. It is one of the
        /// conditions of CanExpandAndCollapse.
        /// </summary>
        private bool hasGroupBars = false;

        /// <summary>
        /// Store ItemId to avoid searching from grid beginning if dataValue & columnName are unchanged. 
        /// </summary>
        private string m_currentSearchItemId;

        /// <summary>
        /// Store ColumnName to avoid searching from grid beginning if dataValue & columnName are unchanged. 
        /// </summary>
        private string m_currentSearchColumnName;

        /// <summary>
        /// Store search parameters to avoid searching from grid beginning if dataValue & columnName are unchanged.
        /// </summary>
        private SearchParameters m_currentSearch = new SearchParameters();

        /// <summary>
        /// Assigned as the control's ContextMenuStrip; its only item copies the selection through
        /// the grid's cut-paste model.
        /// </summary>
        private ContextMenuStrip m_contextMenuStrip;
        private ToolStripMenuItem m_copyToolStripMenuItem;

        /// <summary>
        /// AddGroup appends each group's NodeElement here so that Dispose can unsubscribe this
        /// control's handlers and release the node.
        /// </summary>
        private List<NodeElement> nodeEltList = new List<NodeElement>();

        /// <summary>
        /// Set by GetParameterHiddenStatus to the first column's hide-row element name and kept
        /// between calls.
        /// </summary>
        private string attrName = "";
        /// <summary>
        /// Set by GetParameterHiddenStatus to the attribute that holds the hide-row property when
        /// that element is of property type. It keeps its last value between calls.
        /// </summary>
        private string editAttrName = "";
 

        /// <summary>
        /// Dictionary to manage specific CellModel/CellRenderer couples for non-standard Cell types
        ///   (Key = name of the CellType, Value = .NET classname of the CellModel)
        /// </summary>
        private Dictionary<string, Type> m_customCellModels = new Dictionary<string, Type>();


        #region INITIALIZATION ------------------------------------------------

        /// <summary>
        /// The four tables start out empty so that handlers and properties reading them see
        /// non-null tables before any model is set. GridBuilt still stays false until
        /// BuildDataSourceTables creates m_hierarchyLevelList and the configuration sets a grid
        /// mode.
        /// </summary>
        public ExtPSGridGrouping()
        {
            // Must run first. It creates the image list and the context menu and hooks the
            // FontChanged and ForeColorChanged handlers, which expect m_gridSetting may still be
            // null.
            InitializeComponent();

            // Root
            m_rootTable = new NodeDataTable();

            // Flat
            m_flatTable = new LeafDataTable();

            // Hierarchized
            m_nodeTable = new NodeDataTable();
            m_leafTable = new LeafDataTable();

            // Define custom styles
            RegisterCustomCellModel("NodeButtonStatic", typeof(NodeButtonStaticCellModel));
            // Each registration creates a model bound to this grid's table model and records its
            // name in m_customCellModels, which Dispose uses to remove it. The two integer up-down
            // names share one model type.
            RegisterCustomCellModel("Int32NumericUpDown", typeof(NumericUpDownCellModel));
            RegisterCustomCellModel("UInt32NumericUpDown", typeof(NumericUpDownCellModel));
            // Standard Syncfusion cell type names are registered here too, so cells whose style
            // uses those names get this library's models.
            RegisterCustomCellModel(global::Syncfusion.Windows.Forms.Grid.GridCellTypeName.NumericUpDown, typeof(NumericUpDownCellModel));
            RegisterCustomCellModel(global::Syncfusion.Windows.Forms.Grid.GridCellTypeName.Static, typeof(StaticCellModel));
            RegisterCustomCellModel(global::Syncfusion.Windows.Forms.Grid.GridCellTypeName.TextBox, typeof(TextBoxCellModel));
            RegisterCustomCellModel(global::Syncfusion.Windows.Forms.Grid.GridCellTypeName.ComboBox, typeof(ComboBoxCellModel));
            RegisterCustomCellModel(global::Syncfusion.Windows.Forms.Grid.GridCellTypeName.CheckBox, typeof(CheckBoxCellModel));

            // Grid Settings Definition
            m_gridSetting = new PSGridSetting(Font, ForeColor);

            // Style du tableau
            ApplyTableStyle();

            // Performance optimization
            InvalidateAllWhenListChanged = false;
            // The grid is not fully repainted on every list change, and faster default drawing is
            // used. Cell edits reach the screen through the explicit Refresh in
            // Cell_EditValueChanged.
            UseDefaultsForFasterDrawing = true;
        }

        /// <summary>
        /// Dispose Protected Method
        /// Releases node, cell and data table resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposal touches grid objects and must run on the UI thread. Invoke waits, so the
            // grid is fully disposed when the caller returns. The finalizer leaves them: the UI
            // thread may be gone, and Invoke would wait for it for ever.
            if (!disposing)
            {
                // Finalizer path: only the base control is disposed; nodes, cells and tables are
                // left untouched.
                base.Dispose(disposing);
            }
            else if (this.InvokeRequired)
            {
                // Invoke blocks until Dispose has run on the UI thread, which re-enters this
                // method with InvokeRequired false.
                Invoke(new DisposeDelegtae(this.Dispose), new object[] { disposing });
            }
            else
            {
                // The release work runs once. The descriptor release and the base Dispose below
                // still run on each call.
                if (! m_bDisposed)
                {
                    // Each NodeElement created by AddGroup is detached from the six handlers
                    // registered there and then released.
                    foreach (NodeElement node in nodeEltList)
                    {
                        node.OnNodeCleared -= nodeElement_OnNodeCleared;
                        node.OnNodeParameterAdded -= nodeElement_OnNodeParameterAdded;
                        node.OnNodeParameterRemoved -= nodeElement_OnNodeParameterRemoved;
                        node.OnNodeSubNodeAdded -= nodeElement_OnNodeSubNodeAdded;
                        node.OnNodeSubNodeRemoved -= nodeElement_OnNodeSubNodeRemoved;
                        node.OnNodeHideStatusChanged -= nodeElement_OnNodeHideStatusChanged;
                        // Release is called after the handlers are removed, so no node
                        // notification can reach this control during release.
                        node.Release();
                    }

                    // Collects the leaf records currently in the grid, in display order. The
                    // returned start index is 0, since no record id is passed.
                    List<GridRecord> recordList = null;
                    int myleafIndex = GetLeafRecordList(this.Table.Records, ref recordList);

                    for(int i = myleafIndex; i < recordList.Count; i++)
                    {
                        GridRecord record = recordList[i];
                        string id = string.Empty;
                        if (record.PrimaryKeys.Length > 0)
                        {
                            id = record.PrimaryKeys[0].ToString();
                        }

                        // Each record's first primary key is the item id used to find its
                        // flat-table row; records without a key look up an empty id.
                        DataRow row = m_flatTable.FindRow(id);
                        if (row != null)
                        {
                            RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                            // Only cells in the currently displayed columns are released; the
                            // lookup is by column name in the row's cell dictionary.
                            GridVisibleColumnDescriptorCollection columnsToDisplay = m_gridDescriptor.GetColumnsOrder();

                            for (int j = 0; j < columnsToDisplay.Count; j++)
                            {
                                if (dict.Dictionary.ContainsKey(columnsToDisplay[j].Name))
                                {
                                    CellElement cell = dict.Dictionary[columnsToDisplay[j].Name];
                                    cell.Release();
                                }
                            }
                        }
                    }

                    // Unregister event handlers for tables
                    RemoveTableEventHandlers();

                    // Free data source tables
                    ReleaseDataSourceTables();

                    // Free registered custom cell models
                    foreach (string customCellId in m_customCellModels.Keys)
                    {
                        // Removes each cell model that RegisterCustomCellModel added, by the same
                        // name it was registered under.
                        this.TableModel.CellModels.Remove(customCellId);
                    }

                    // Dispose l'objet
                    m_bDisposed = true;
                }

                // Free grid descriptor resources
                if (m_gridDescriptor != null)
                {
                    // The descriptor is released on each disposing call, even when the one-time
                    // release above was already done.
                    m_gridDescriptor.Release();
                }

                // Dispose object
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The base method is not called, so each wheel event scrolls exactly one row whatever its
        /// delta. A positive delta (wheel turned away from the user) moves the top row up: with
        /// TopRowIndex 10 the new top row is 9, and a negative delta gives 11.
        /// </summary>
        protected override void OnTableControlMouseWheel(GridTableControlMouseEventArgs e)
        {
            int increment = 1;
            if (e.Inner.Delta > 0)
            {
                increment = -increment;
            }
            e.TableControl.SetTopRow(e.TableControl.TopRowIndex + increment);
        }

        #endregion  // Initialization


        #region EXTERNAL PROPERTIES -------------------------------------------

        /// <summary>
        /// Flag indicating if the grid is built or not
        /// </summary>
        public bool GridBuilt
        {
            // True only after BuildDataSourceTables: the hierarchy list is created nowhere else,
            // and the configuration must have set a mode other than Uninitialized.
            // ReleaseDataSourceTables nulls the tables, which makes it false again.
            get
            {
                bool gridBuilt = false;
                if( (m_rootTable != null) && (m_flatTable != null) && (m_nodeTable != null) && (m_leafTable != null) && 
                    (m_hierarchyLevelList != null) && (m_gridSetting != null) )
                {
                    // A loaded configuration whose mode is still Uninitialized leaves the grid
                    // unbuilt even with all tables present.
                    if(m_gridSetting.GridMode != eGridMode.Uninitialized)
                    {
                        gridBuilt = true;
                    }
                }                    
                return gridBuilt;
            }
        }

        /// <summary>
        /// Flag indicating if Hierarchy Expand and Collapse buttons have to be displayed or not
        /// </summary>
        public bool CanExpandAndCollapse
        {
            // All four conditions are needed: a built grid in hierarchized mode, a displayed set
            // with sub-nodes, and at least one of its direct sub-nodes not filtered out.
            get
            {
                bool canExpandAndCollapse = false;

                // The conditions are evaluated left to right, so IsThereVisibleNodeOnFirstLevel,
                // which walks every node row, runs only when the cheaper checks pass.
                if( this.GridBuilt && (m_gridSetting.GridMode == eGridMode.Hierarchized) && 
                    this.hasGroupBars && this.IsThereVisibleNodeOnFirstLevel() )
                {
                    canExpandAndCollapse = true;
                }
                return canExpandAndCollapse;
            }
        }

        /// <summary>
        /// Flag indicating if Search Parameter have to be displayed or not
        /// </summary>
        public bool CanSearch
        {
            // Searching only needs built tables, so it is allowed in both flat and hierarchized
            // modes.
            get
            {
                bool canSearch = false;

                if( this.GridBuilt )
                {
                    canSearch = true;
                }
                return canSearch;
            }
        }

        /// <summary>
        /// GridSetting object
        /// </summary>
        public PSGridSetting GridSetting
        {
            get { return m_gridSetting; }
        }

        /// <summary>
        /// Set a special style for one of the cells of the grid
        /// </summary>
        /// <param name="rowId">Item's id</param>
        /// <param name="colId">Column's id</param>
        /// <param name="style">Style use to draw</param>
        public void SetCellStyle(string rowId, string colId, StyleDefinitionSetting style)
        {
        }


        /// <summary>
        /// Default ReadOnly cell's color
        /// </summary>
        public Color DefaultReadonlyBackColor
        {
            // Falls back to the RGB(217, 217, 217) grey when no setting object exists; otherwise
            // returns the setting's value.
            get 
            {
                Color color = System.Drawing.Color.FromArgb(217, 217, 217);
                if (m_gridSetting != null)
                {
                    color = m_gridSetting.DefaultReadonlyBackColor;
                }
                return color;
            }
        }

        /// <summary>
        /// Cells readonly color
        /// </summary>
        public Color ReadOnlyCellBackColor
        {
            get 
            {
                // Same grey fallback as DefaultReadonlyBackColor. The setter below is ignored
                // while m_gridSetting is null.
                Color color = System.Drawing.Color.FromArgb(217, 217, 217); ;
                if (m_gridSetting != null)
                {
                    color = m_gridSetting.ReadOnlyCellBackColor;
                }
                return color; 
            }
            set
            {
                // Writes through to the setting object; nothing is repainted here, so the new
                // color shows at the next style query.
                if (m_gridSetting != null)
                {
                    m_gridSetting.ReadOnlyCellBackColor = value;
                }
            }
        }

        /// <summary>
        /// Columns readonly color
        /// </summary>
        public Color ReadOnlyColumnBackColor
        {
            get 
            {
                Color color = System.Drawing.Color.FromArgb(217, 217, 217); ;
                if (m_gridSetting != null)
                {
                    color = m_gridSetting.ReadOnlyColumnBackColor;
                }
                return color; 
            }
            set
            {
                if (m_gridSetting != null)
                {
                    m_gridSetting.ReadOnlyColumnBackColor = value;
                }
            }
        }

        /// <summary>
        /// DoEventsEnabled WriteOnly property
        /// </summary>
        public bool DoEventsEnabled
        {
            set
            {
                m_gridSetting.DoEventsEnabled = false;
            }
        }

        #endregion // External Properties


        #region IUICULTURE INTERFACE ------------------------------------------

        /// <summary>
        /// Walks every row of m_leafTable, not only the displayed ones, and calls
        /// NotifyEditValueChanged on each of its cells. Rows without a cell dictionary are skipped,
        /// and nothing happens before the grid is built.
        /// </summary>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            if (this.GridBuilt)
            {
                foreach (DataRow row in m_leafTable.InnerTable.Rows)
                {
                    RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                    if (dict != null)
                    {
                        foreach (CellElement element in dict.Dictionary.Values)
                        {
                            element.NotifyEditValueChanged();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pairs with ResumeUI; it only suspends layout of the control.
        /// </summary>
        public void SuspendUI()
        {
            base.SuspendLayout();
        }

        /// <summary>
        /// Resumes layout, then invalidates the control and all its children so everything is
        /// repainted after the suspended period.
        /// </summary>
        public void ResumeUI()
        {
            base.ResumeLayout();
            this.Invalidate(true);
        }

        #endregion // IUICulture implementation


        #region ICTRLPARAMETERMODELS INTERFACE --------------------------------

        /// <summary>
        /// Set the grid configuration model (default model id)
        /// </summary>
        /// <param name="paramManagerPort">Parameters manager port</param>
        /// <returns>true if the model was found</returns>
        public bool SetConfigurationPM(IParametersManagerPort paramManagerPort)
        {
            // Uses the default configuration model id; see the two-argument overload for the
            // rebuild rules.
            return SetConfigurationPM(paramManagerPort, "GridPM");
        }

        /// <summary>
        /// Set the grid configuration model
        /// </summary>
        /// <param name="paramManagerPort">Parameters manager port</param>
        /// <param name="modelId">Configuration model id</param>
        /// <returns>true if the model was found</returns>
        public bool SetConfigurationPM(IParametersManagerPort paramManagerPort, string modelId)
        {
            // Returns false, changing nothing, when the port is null or has no model with this id.
            // Passing the model already in use returns true without a rebuild.
            bool modelSet = false;
            if (paramManagerPort != null)
            {
                IModel model = paramManagerPort.GetModel(modelId);
                if (model != null)
                {
                    // Reference comparison: only a different model object triggers the reload and
                    // rebuild.
                    if (m_gridConfigPM != model)
                    {
                        m_gridConfigPM = model;
                        // The old setting content is released before loading, so the column
                        // settings come only from the new model. Tables are rebuilt afterwards
                        // because their columns come from those settings.
                        m_gridSetting.Release();
                        m_gridSetting.LoadConfiguration(m_gridConfigPM);
                        // The order matters: BuildDataSourceTables creates the tables and the
                        // descriptor that BuildGridView fills and updates. Both return early until
                        // the data source model is also set.
                        BuildDataSourceTables();
                        BuildGridView();
                    }
                    // True is returned whether or not a rebuild happened, as long as the model was
                    // found.
                    modelSet = true;
                }
            }
            return modelSet;
        }

        /// <summary>
        /// Set the data source model
        /// </summary>
        /// <param name="paramManagerPort">Parameters manager port</param>
        /// <param name="modelId">Data source model id</param>
        /// <returns>true if the model was found</returns>
        public bool SetDataSourcePM(IParametersManagerPort paramManagerPort, string modelId)
        {
            // Same contract as SetConfigurationPM: false for a null port or an unknown id, true
            // when the model is found.
            bool modelSet = false;
            if (paramManagerPort != null)
            {
                IModel model = paramManagerPort.GetModel(modelId);
                if (model != null)
                {
                    // Only a different model object rebuilds; setting the same model again keeps
                    // the current tables and the view state.
                    if (m_dataSourcePM != model)
                    {
                        m_dataSourcePM = model;
                        // Tables are rebuilt before the view because BuildGridView copies rows out
                        // of the leaf table built here. BuildGridView still needs a displayed data
                        // set, so nothing shows until SelectDisplayedData has been called.
                        BuildDataSourceTables();
                        BuildGridView();
                    }
                    modelSet = true;
                }
            }
            return modelSet;
        }

        /// <summary>
        /// Select the data set (group or configuration) displayed in the grid
        /// </summary>
        /// <param name="dataSetId">Id of the group or configuration</param>
        /// <returns>true if a data set is displayed</returns>
        public bool SelectDisplayedData(string dataSetId)
        {
            // Selects without a label attribute for the root row.
            return SelectDisplayedData(dataSetId, null);
        }

        /// <summary>
        /// Select the data set (group or configuration) displayed in the grid
        /// </summary>
        /// <param name="dataSetId">Id of the group or configuration</param>
        /// <param name="attribLabel">Attribute used as label of the displayed data set</param>
        /// <returns>true if a data set is displayed</returns>
        public bool SelectDisplayedData(string dataSetId, IExtendedAttribute attribLabel)
        {
            // Returns false only when no data source model is set; any id, even an unknown one,
            // ends with some data set displayed.
            bool selected = false;
            if (m_dataSourcePM != null)
            {
                IElement dataSet = null;
                // Ids are looked up as a group first, then as a configuration. A null, empty or
                // unknown id falls through to the whole model.
                if (!string.IsNullOrEmpty(dataSetId))
                {
                    dataSet = m_dataSourcePM.GetGroup(dataSetId);
                    if (dataSet == null)
                    {
                        dataSet = m_dataSourcePM.GetConfiguration(dataSetId);
                    }
                }

                // Default displayed data set is the whole data source
                if (dataSet == null)
                {
                    // The model itself is the default data set, so its path becomes the root path
                    // and every leaf row under it is shown.
                    dataSet = m_dataSourcePM;
                }

                // The view is rebuilt only when the data set object changes. Selecting the same
                // set again with a different label stores the label but does not rebuild, so the
                // root row keeps its old label until the next rebuild.
                if (m_selectedDisplayedDataSet != dataSet)
                {
                    m_selectedDisplayedDataSet = dataSet;
                    m_selectedDisplayedDataSetLabel = attribLabel;
                    BuildGridView();
                }
                selected = true;
                // Assigned again in both branches, so the last label passed is the one kept.
                m_selectedDisplayedDataSetLabel = attribLabel;
            }
            return selected;
        }

        #endregion // ICtrlParameterModels implementation


        #region EVENTS PROCESSING ---------------------------------------------

        private bool ExtPSGridGrouping_GetThumbnailImageAbort()
        {
            return false;
        }

        /// <summary>
        /// Called by the grid for each cell it styles. Node rows are tried first and leaf cells
        /// second, and rows that are neither keep the grid's default style.
        /// </summary>
        private void ExtPSGridGrouping_QueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e)
        {
            // Try to retrieve a node for the item being initialized
            NodeElement nodeElt = m_nodeTable.GetNode(e.TableCellIdentity, m_rootTable);

            // Case of a node
            if (nodeElt != null)
            {
                SetNodeStyle(nodeElt, e);
            }
            // Node not found => try to retrieve a cell and style it
            else
            {
                // Try to retrieve a cell for the item being initialized
                DataRow dataRow = null;
                // The flat table resolves both the CellElement and its DataRow from the cell
                // identity, and both are passed to the three-argument SetCellStyle overload.
                CellElement cellElt = m_flatTable.GetCell(e.TableCellIdentity, out dataRow);

                // Case of a cell
                if (cellElt != null)
                {
                    SetCellStyle(cellElt, dataRow, e);
                }
            }
        }

        /// <summary>
        /// Returns a CellDescriptor given a line and a column in the ExtPSGridGrouping control.
        /// The line returned can also be a node minus the column parameter 
        /// that is set to null in this case.
        /// </summary>
        /// <param name="tableCellIdentity">Line and column to find the cell.</param>
        /// <returns>a CellDescriptor</returns>
        public CellDescriptor GetCell(GridTableCellStyleInfoIdentity tableCellIdentity)
        {
            // Returns null for any position that does not resolve to a flat-table cell, including
            // node and root rows, since only m_flatTable is searched.
            CellDescriptor cellDescriptor = null;

            // First we find a LeafRow (or a NodeRow if it is a root element).
            DataRow data = null;
            // The returned descriptor carries only the row and column ids, not the cell object.
            CellElement cellElt = m_flatTable.GetCell(tableCellIdentity, out data);
            if (cellElt != null)
            {
                cellDescriptor = new CellDescriptor(cellElt.RowId, cellElt.ColId);
            }

            return cellDescriptor;
        }

        private void ExtPSGridGrouping_TableControlPrepareViewStyleInfo(object sender, GridTableControlPrepareViewStyleInfoEventArgs e)
        {
            // Only the leaf table's view is touched, and only in hierarchized mode with parameter
            // borders enabled. The grid border is added at the outer edges of each leaf row.
            if (e.TableControl.TableDescriptor.Name == "ExtPSGridGrouping_LeafTable")
            {
                if (m_gridSetting != null)
                {
                    if ((m_gridSetting.GridMode == eGridMode.Hierarchized) && (m_gridSetting.ShowParameterTableBorders))
                    {
                        // Column index 1 is treated as the first data column and gets a left
                        // border. The column whose index equals the visible column count is the
                        // last one and gets a right border: with 4 visible columns, column 1 gets
                        // the left border and column 4 the right one.
                        if (e.Inner.ColIndex == 1)
                        {
                            e.Inner.Style.Borders.Left = m_gridSetting.GridBorder;
                        }
                        else if (e.Inner.ColIndex == e.TableControl.TableDescriptor.VisibleColumns.Count)
                        {
                            e.Inner.Style.Borders.Right = m_gridSetting.GridBorder;
                        }
                    }
                }
            }
        }

        private void ExtPSGridGrouping_TableControlCellButtonClicked(object sender, GridTableControlCellButtonClickedEventArgs e)
        {
            // Only the node button type toggles expansion; other cell buttons are left to the
            // grid.
            if (e.Inner.Button is NodeButtonStaticCellButton)
            {
                Element displayElement = e.TableControl.Table.DisplayElements[e.Inner.RowIndex];
                // The clicked row must belong to the node table and be a record, not a caption or
                // a summary element.
                if ((e.TableControl.TableDescriptor.Name == "ExtPSGridGrouping_NodeTable") && Element.IsRecord(displayElement))
                {
                    Record record = Element.GetRecord(displayElement);
                    // Toggling flips the record between expanded and collapsed, which redraws its
                    // button through SetNodeButtonStyle.
                    record.IsExpanded = !record.IsExpanded;
                }
            }
        }

        /// <summary>
        /// Display text comes from the CellElement rather than the bound DataRow value, so the
        /// cell's own formatting is what is shown.
        /// </summary>
        private void ExtPSGridGrouping_TableControlDrawCellDisplayText(object sender, GridTableControlDrawCellDisplayTextEventArgs e)
        {
            DataRow dataRow;
            GridTableCellStyleInfo style = e.Inner.Style as GridTableCellStyleInfo;
            CellElement cellElt = m_flatTable.GetCell(style.TableCellIdentity, out dataRow);
            if (cellElt != null)
            {
                // Do not refresh display text during cell editing (or checkbox may cancel the current editing...)
                if (! cellElt.IsEdited)
                {
                    // Replaced only while the cell is not edited; during editing the grid keeps
                    // the text the user is typing.
                    e.Inner.DisplayText = cellElt.ToString();
                }
            }
        }

        private void ExtPSGridGrouping_TableControlDrawCell(object sender, GridTableControlDrawCellEventArgs e)
        {
            DataRow dataRow;
            GridTableCellStyleInfo style = e.Inner.Style as GridTableCellStyleInfo;
            CellElement cellElt = m_flatTable.GetCell(style.TableCellIdentity, out dataRow);
            if (cellElt != null)
            {
                // Do not refresh display text during cell editing (or checkbox may cancel the current editing...)
                if (! cellElt.IsEdited)
                {
                    // Special case of checkbox
                    if (e.Inner.Style.CellType == global::Syncfusion.Windows.Forms.Grid.GridCellTypeName.CheckBox)
                    {
                        // Checkbox cells get their checked state from the cell text: "True" or
                        // "False" in any case parses, and any other text leaves CellValue
                        // unchanged.
                        bool border;
                        if (bool.TryParse(cellElt.ToString(), out border))
                        {
                            e.Inner.Style.CellValue = border;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The flat table maps the current row and column indexes to a CellElement; positions
        /// outside leaf cells give null and editing proceeds without tracking.
        /// </summary>
        private void ExtPSGridGrouping_TableControlCurrentCellStartEditing(object sender, GridTableControlCancelEventArgs e)
        {
            this.currentCellInEditing = m_flatTable.GetCell(e.TableControl, e.TableControl.CurrentCell.RowIndex, e.TableControl.CurrentCell.ColIndex);

            if (this.currentCellInEditing != null)
            {
                // SetEditedState(true) returning false vetoes the edit, and the grid does not open
                // its editor.
                if (! this.currentCellInEditing.SetEditedState(true))
                {
                    e.Inner.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Ends the edited state of the tracked cell. The field is not cleared, so a later
        /// CurrentCellChanged may see the same cell again.
        /// </summary>
        private void ExtPSGridGrouping_TableControlCurrentCellEditingComplete(object sender, GridTableControlEventArgs e)
        {
            if (this.currentCellInEditing != null)
            {
                this.currentCellInEditing.SetEditedState(false);
            }
        }

        /// <summary>
        /// CheckBox click event
        /// </summary>
        private void ExtPSGridGrouping_TableControlCheckBoxClick(object sender, GridTableControlCellClickEventArgs e)
        {
            // Do the same thing as when a cell is selected
            this.ExtPSGridGrouping_TableControlCellClick(sender, e);
        }

        /// <summary>
        /// Left and right clicks both select. Modifier keys are read at click time and passed to
        /// SelectCell, which decides between replacing and extending the selection.
        /// </summary>
        private void ExtPSGridGrouping_TableControlCellClick(object sender, GridTableControlCellClickEventArgs e)
        {
            Keys keys = Control.ModifierKeys;
            if (e.Inner.MouseEventArgs.Button == MouseButtons.Left ||
                e.Inner.MouseEventArgs.Button == MouseButtons.Right)
            {
                CellElement cellElt = m_flatTable.GetCell(e.TableControl, e.Inner.RowIndex, e.Inner.ColIndex);
                if (cellElt != null)
                {
                    // Clicking an invalid cell moves focus to the grid control itself.
                    if (!cellElt.IsValid)
                    {
                        this.Focus();
                    }

                    // A right click on an already selected cell keeps the current selection, so
                    // the context-menu copy acts on the whole multi-cell selection. Any left
                    // click, or a right click on an unselected cell, reselects.
                    if (!cellElt.IsSelected || e.Inner.MouseEventArgs.Button == MouseButtons.Left)
                    {
                        // Locks on this control, like the model event handlers, so a selection
                        // change does not interleave with table updates from those handlers.
                        lock (this)
                        {
                            m_flatTable.SelectCell(new SelectedCellIdentity(e.TableControl, e.Inner.RowIndex,
                                e.Inner.ColIndex, cellElt), keys, m_gridSetting.MultiSelection);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ignored until the setting object exists, and ignored when the font did not actually
        /// change.
        /// </summary>
        private void ExtPSGridGrouping_FontChanged(object sender, EventArgs e)
        {
            if(m_gridSetting != null)
            {
                // The header bar height and table styles are recomputed only once a descriptor
                // exists; before that, the new font is only stored.
                if(! this.Font.Equals(m_gridSetting.DefaultFont))
                {
                    m_gridSetting.DefaultFont = this.Font;
                    if(m_gridDescriptor != null)
                    {
                        // Header height is recalculated before ApplyTableStyle so the styles
                        // applied use the new height.
                        m_gridDescriptor.UpdateGridHeaderBarHeight(); // grid header Height depends on grid Font size
                        ApplyTableStyle();
                    }
                }
            }
        }

        /// <summary>
        /// The text color is stored in the setting even without a descriptor; table styles are
        /// reapplied only when one exists.
        /// </summary>
        private void ExtPSGridGrouping_ForeColorChanged(object sender, EventArgs e)
        {
            if(m_gridSetting != null)
            {
                m_gridSetting.DefaultTextColor = this.ForeColor;
                if (m_gridDescriptor != null)
                {
                    m_gridDescriptor.SetTableStyles(m_gridSetting);
                }
            }
        }
        
        /// <summary>
        /// Runs when a value of a flat-table column changes. If that column's cell is being edited,
        /// the proposed value is pushed into the cell's EditValue.
        /// </summary>
        private void m_flatTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            RowCellDictionary dict = e.Row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
            if (dict != null)
            {
                if (dict.Dictionary.ContainsKey(e.Column.ColumnName))
                {
                    CellElement cell = dict.Dictionary[e.Column.ColumnName];
                    // The edit value is written only when it differs from the proposed text.
                    // Cell_EditValueChanged writes cell values back into this table, and the
                    // comparison stops a second write when both already agree.
                    if (cell.IsEdited && (cell.EditValue != e.ProposedValue.ToString()))
                    {
                        cell.EditValue = e.ProposedValue.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Any mode change rebuilds everything, since flat and hierarchized modes bind different
        /// tables and use different descriptors.
        /// </summary>
        private void m_gridSetting_GridModeChanged(eGridMode oldMode, eGridMode newMode)
        {
            this.BuildDataSourceTables();
            this.BuildGridView();
        }

        /// <summary>
        /// Add copy menu strip event handlers
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param>
        private void m_copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Runs the grid's copy command, which raises ClipboardCopy; TableModel_ClipboardCopy
            // then replaces the content when cells are selected.
            this.TableModel.CutPaste.Copy();
        }

        /// <summary>
        /// Add copy keyboard shortcut
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param>
        private void ExtPSGridGrouping_TableControlKeyDown(object sender, GridTableControlKeyEventArgs e)
        {
            // Ctrl+C copies, Ctrl+X and Ctrl+V are swallowed so the grid never cuts or pastes, and
            // Ctrl+A selects every displayed cell of every visible leaf row. Other keys pass
            // through.
            if (e.Inner.Control)  // is ctrl key pressed
            {
                if (e.Inner.KeyCode == Keys.C)
                {
                    this.TableModel.CutPaste.Copy();
                    e.Inner.Handled = true;
                }
                else if ((e.Inner.KeyCode == Keys.X) || (e.Inner.KeyCode == Keys.V))
                {
                    // Marked handled with no action, so the grid's own cut and paste never run.
                    e.Inner.Handled = true;
                }
                else if (e.Inner.KeyCode == Keys.A)
                {
                    // Only leaf records present in the grid are visited, so rows filtered out or
                    // in collapsed groups are not selected.
                    List<GridRecord> recordList = null;
                    int myleafIndex = this.GetLeafRecordList(this.Table.Records, ref recordList);
                    GridVisibleColumnDescriptorCollection columnsToDisplay = m_gridDescriptor.GetColumnsOrder();
                    int columnSelectedStart = 0;
                    // The range covers every displayed column, in display order.
                    int columnSelectedEnd = columnsToDisplay.Count;

                    for(int i = myleafIndex; i < recordList.Count; i++)
                    {
                        GridRecord record = recordList[i];
                        string id = string.Empty;
                        if (record.PrimaryKeys.Length > 0)
                        {
                            id = record.PrimaryKeys[0].ToString();
                        }

                        DataRow row = m_flatTable.FindRow(id);
                        if (row != null)
                        {
                            RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                            for (int j = columnSelectedStart; j < columnSelectedEnd; j++)
                            {
                                if (dict.Dictionary.ContainsKey(columnsToDisplay[j].Name))
                                {
                                    CellElement cell = dict.Dictionary[columnsToDisplay[j].Name];
                                    // Each cell not yet selected is added with Control semantics
                                    // and multi-selection forced on, so the existing selection is
                                    // kept.
                                    if (!cell.IsSelected)
                                    {
                                        m_flatTable.SelectCell(new SelectedCellIdentity(cell), Keys.Control, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the default copy when at least one cell is selected: the selection is written
        /// as tab-separated rows covering the column range that holds any selected cell. Otherwise
        /// the grid's own copy runs.
        /// </summary>
        private void TableModel_ClipboardCopy(object sender, GridCutPasteEventArgs e)
        {
            // get visible leaf record list
            List<GridRecord> visibleLeafRecordList = null;
            int leafRecordIndexStart = this.GetLeafRecordList(this.Table.Records, ref visibleLeafRecordList);
            GridVisibleColumnDescriptorCollection columnsToDisplay = m_gridDescriptor.GetColumnsOrder();

            // if there is at least one cell selected we override default clipboard copy
            if (m_flatTable.SelectedCellRange.Count > 0)
            {
                // determine the range of selected cells (columns only)
                int columnSelectedStart = columnsToDisplay.Count;
                // The range starts inverted (start at the column count, end at 0) so the first
                // selected cell sets both bounds.
                int columnSelectedEnd = 0;
                string clipboardData = string.Empty;

                /***************************/
                // search for column range //
                for (int i = leafRecordIndexStart; i < visibleLeafRecordList.Count; i++)
                {
                    GridRecord record = visibleLeafRecordList[i];
                    string id = string.Empty;
                    if (record.PrimaryKeys.Length > 0)
                    {
                        id = record.PrimaryKeys[0].ToString();
                    }

                    DataRow row = m_flatTable.FindRow(id);
                    if (row != null)
                    {
                        RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                        // First pass: find the leftmost and rightmost displayed column that hold a
                        // selected cell in any visible leaf row. Selected cells in columns 1 and 3
                        // of different rows give start 1 and end 3.
                        for (int j = 0; j < columnsToDisplay.Count; j++)
                        {
                            if (dict.Dictionary.ContainsKey(columnsToDisplay[j].Name))
                            {
                                CellElement cell = dict.Dictionary[columnsToDisplay[j].Name];
                                if (cell.IsSelected)
                                {
                                    // Check if column is the last found
                                    if (columnSelectedStart > j) columnSelectedStart = j;
                                    // Start and end only widen, so the range is the union across
                                    // all rows.
                                    if (columnSelectedEnd < j) columnSelectedEnd = j;
                                }
                            }
                        }
                    }
                }

                /*************************/
                // copy data to clipboard
                for (int i = leafRecordIndexStart; i < visibleLeafRecordList.Count; i++)
                {
                    GridRecord record = visibleLeafRecordList[i];
                    string id = string.Empty;
                    if (record.PrimaryKeys.Length > 0)
                    {
                        id = record.PrimaryKeys[0].ToString();
                    }

                    DataRow row = m_flatTable.FindRow(id);
                    if (row != null)
                    {
                        // Tracks whether this row contributed any selected cell; only such rows
                        // end with a line break.
                        bool onRow = false;
                        RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                        // Second pass: each row is written over the whole start-to-end range, so
                        // unselected cells inside the range are left empty between tabs and the
                        // columns stay aligned.
                        for (int j = columnSelectedStart; j <= columnSelectedEnd; j++)
                        {
                            if (dict.Dictionary.ContainsKey(columnsToDisplay[j].Name))
                            {
                                CellElement cell = dict.Dictionary[columnsToDisplay[j].Name];
                                if (cell.IsSelected)
                                {
                                    onRow = true;

                                    // copy cell data
                                    if (cell.DefaultStyleType == StyleDefinitionSetting.eStyleType.TextStyle)
                                    {
                                        // retrieve string value from cell
                                        clipboardData += cell.DisplayValue;
                                    }
                                    else if (cell.DefaultStyleType == StyleDefinitionSetting.eStyleType.BmpStyle)
                                    {
                                        // retrieve IMG link from cell
                                        StyleDefinitionSetting styleDef = cell.Style;
                                        // Bitmap cells copy their bitmap path instead of text;
                                        // with no style object they copy nothing.
                                        if (styleDef != null)
                                        {
                                            clipboardData += cell.Style.BitmapPath;
                                        }
                                    }
                                }

                                // insert textual delimiter
                                if (j < columnSelectedEnd)
                                {
                                    // Each column before the last of the range adds a tab, whether
                                    // or not its cell is selected.
                                    clipboardData += "\t";
                                }
                                else if (onRow)
                                {
                                    // A row with a selection ends with CRLF, including the last
                                    // row.
                                    clipboardData += "\r\n";
                                }
                                else
                                {
                                    // A row with no selection has already written one tab per gap
                                    // in the range, so those characters are cut off again. With
                                    // start 1 and end 3, such a row has added two tabs, and 2 × 1
                                    // = 2 characters are removed.
                                    clipboardData = clipboardData.Substring(0, clipboardData.Length - ((columnSelectedEnd - columnSelectedStart) * "\t".Length));
                                }
                            }
                        }
                    }
                }

                // save data to clipboard
                Clipboard.SetDataObject(new DataObject(clipboardData),true);

                // The second argument to SetDataObject keeps the data on the clipboard after the
                // application exits. Handled stops the grid from overwriting it with its default
                // copy.
                e.Handled = true;  // cancel default clipboard copy
            }
        }

        /// <summary>
        /// Cancels an open edit when a cell that is being edited becomes read-only, then forwards
        /// the transition to the registered subscribers on the UI thread.
        /// </summary>
        private void Cell_BeforeStateTransition(object sender, StateTransitionEventArgs e)
        {
            bool mustCancelEdit = false;
            // Only a transition into read-only while the cell's current state includes the edited
            // flag needs the edit cancelled.
            if (e.CellState == CellStates.CSReadOnly && e.StateValue == true)
            {
                if ((e.CellCurrentState & CellStates.CSEdited) == CellStates.CSEdited)
                {
                    mustCancelEdit = true;
                }
            }

            if (this.InvokeRequired)  // is not owner of the object?
            {
                // Off the UI thread, the cell is flagged at once so it knows a cancel is pending;
                // the actual cancel happens when the re-posted call runs.
                if (mustCancelEdit && sender is CellElement)
                {
                    CellElement cell = sender as CellElement;
                    cell.IsCancelEditInvoked = true;
                }
                // BeginInvoke does not wait, so the caller continues while this handler runs again
                // on the UI thread with the same arguments and recomputes the same decision there.
                BeginInvoke(new InvokeCellBeforeStateTransition(Cell_BeforeStateTransition), new object[] { sender, e });
            }
            else
            {
                // On the UI thread the edit is cancelled and the current element cleared before
                // subscribers are told, so they see no open editor.
                if (mustCancelEdit && sender is CellElement)
                {
                    CellElement cell = sender as CellElement;
                    // CancelEdit drops the edit without committing it, and clearing CurrentElement
                    // closes the current cell.
                    this.CancelEdit();
                    this.Table.CurrentElement = null;
                    cell.IsCancelEditInvoked = false;
                }

                // Subscribers are only notified on the UI thread, never from the posting thread.
                if (OnBeforeStateTransition != null)
                {
                    OnBeforeStateTransition(sender, e);
                }
            }
        }

        private void Cell_AfterStateTransition(object sender, StateTransitionEventArgs e)
        {
            // Only marshals to the UI thread and forwards to subscribers; nothing here changes the
            // grid.
            if (this.InvokeRequired)  // is not owner of the object?
            {
                BeginInvoke(new InvokeCellAfterStateTransition(Cell_AfterStateTransition), new object[] { sender, e });
            }
            else
            {
                if (OnAfterStateTransition != null)
                {
                    OnAfterStateTransition(sender, e);
                }
            }
        }

        private void Cell_EditValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Writes the new cell value into the bound flat-table row so the grid shows it. This
            // runs on the UI thread after being re-posted.
            if (this.InvokeRequired)  // is not owner of the object?
            {
                BeginInvoke(new InvokeCellEditValueChanged(Cell_EditValueChanged), new object[] { sender, e });
            }
            else
            {
                // Ignored before the control's handle is created, so values set during
                // construction are not pushed into the grid.
                if (this.Created)
                {
                    try
                    {
                        // Rows not present in the flat table, such as parameters outside the
                        // displayed set, are skipped.
                        DataRow dataRow = m_flatTable.FindRow(e.RowId);
                        if (dataRow != null)
                        {
                            // The column is addressed by the column id, which
                            // CreateLeafTableColumns used as the DataColumn name. Setting it
                            // raises m_flatTable_ColumnChanged.
                            dataRow[e.ColId] = e.Value;
                            Refresh();
                        }
                    }
                    catch (NullReferenceException ex)
                    {
                        Debug.WriteLine("DBG::NullReferenceException while cell edit. Message=" + ex.Message + ", e.RowId=" + e.RowId);
                    }
                }
            }
        }

        /// <summary>
        /// A cell's hide-row flag changed, so the whole row's visibility is re-evaluated on the UI
        /// thread once the grid exists and is built.
        /// </summary>
        private void Cell_HideRowChanged(object sender, HideRowChangedEventArgs e)
        {
            if (this.InvokeRequired)  // is not owner of the object?
            {
                BeginInvoke(new InvokeHideRowChanged(Cell_HideRowChanged), new object[] { sender, e });
            }
            else
            {
                if (this.Created)
                {
                    if (GridBuilt)
                    {
                        // Passing no DataRow makes ProcessHideRow look the row up and, when
                        // no-child hiding is on, re-run HideRootNodesWithNoChild.
                        ProcessHideRow(e.RowId, null);
                    }
                }
            }
        }

        /// <summary>
        /// A group or configuration was removed from the model. Its node row is detached and its
        /// children are dropped, and then the flat table and the parent's visibility are brought up
        /// to date.
        /// </summary>
        private void nodeElement_OnNodeSubNodeRemoved(IElement node, IElement subNode)
        {
            if (this.InvokeRequired)  // is not owner of the object?
            {
                BeginInvoke(new InvokeOnNodeSubNodeRemoved(nodeElement_OnNodeSubNodeRemoved), new object[] { node, subNode });
            }
            else 
            {
                lock (this)
                {
                    // For sub-nodes that are neither group nor configuration, id stays empty.
                    // UpdateGrid then treats the empty id as a change anywhere and resynchronizes
                    // the whole flat table.
                    string id = string.Empty;
                    if (subNode is IGroup)
                    {
                        IGroup subGroup = subNode as IGroup;
                        id = RemoveGroup(subGroup, node.Path);
                    }
                    else if (subNode is IConfiguration)
                    {
                        IConfiguration subConfig = subNode as IConfiguration;
                        id = RemoveConfiguration(subConfig, node.Path);
                    }

                    // The path returned by the removal decides whether the flat table has to be
                    // resynchronized, which happens only when it lies under the displayed root.
                    UpdateGrid(id);
                    // The parent may now have no visible child and is hidden when no-child hiding
                    // is enabled.
                    HideNodeWithNoChild(node);
                }
            }
        }

        /// <summary>
        /// Reacts to a node's hide attribute changing: true hides the node, and false re-evaluates
        /// it through the no-child rules, which only act when that option is on.
        /// </summary>
        private void nodeElement_OnNodeHideStatusChanged(IElement node, IAttribute hiddenStatus)
        {
            if (this.InvokeRequired)  // is not owner of the object?
            {
                BeginInvoke(new InvokeOnNodeToHide(nodeElement_OnNodeHideStatusChanged), new object[] { node, hiddenStatus });
            }
            else
            {
                lock (this)
                {
                    if (node is IGroup || node is IConfiguration)
                    {
                        // The attribute value is read directly; a true value hides the node by its
                        // path whatever children it has.
                        if (hiddenStatus.AsBoolean())   // When IGroup is hidden with attribute "HideGroupStatus"
                        {
                            HideNode(node.Path);
                        }
                        else
                        {
                            // When no-child hiding is off, this call does nothing, so a node
                            // hidden earlier stays filtered.
                            HideNodeWithNoChild(node);  // Must check it it has to be hidden or not
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A new group or configuration under the node gets its node row, its nested rows and its
        /// event handlers through AddGroup or AddConfiguration before the grid is updated.
        /// </summary>
        private void nodeElement_OnNodeSubNodeAdded(IElement node, IElement subNode)
        {
            if (this.InvokeRequired)  // is not owner of the object?
            {
                BeginInvoke(new InvokeOnNodeSubNodeAdded(nodeElement_OnNodeSubNodeAdded), new object[] { node, subNode });
            }
            else
            {
                lock (this)
                {
                    string id = string.Empty;
                    if (subNode is IGroup)
                    {
                        IGroup subGroup = subNode as IGroup;
                        // AddGroup recurses into the subgroups and parameters of the new group, so
                        // a whole subtree arrives in one notification.
                        id = AddGroup(subGroup, node.Path);
                    }
                    else if (subNode is IConfiguration)
                    {
                        IConfiguration subConfig = subNode as IConfiguration;
                        id = AddConfiguration(subConfig, node.Path);
                    }

                    // Leaf rows of the new subtree are copied into the flat table only if its path
                    // lies under the displayed root.
                    UpdateGrid(id);
                    HideNodeWithNoChild(node);
                }
            }
        }

        /// <summary>
        /// Removes the parameter's leaf row. The flat table drops its copy during UpdateGrid
        /// because the leaf row is gone.
        /// </summary>
        private void nodeElement_OnNodeParameterRemoved(IElement node, IParameter parameter)
        {
            if (this.InvokeRequired)  // is not owner of the object?
            {
                BeginInvoke(new InvokeOnNodeParameterRemoved(nodeElement_OnNodeParameterRemoved), new object[] { node, parameter });
            }
            else
            {
                lock (this)
                {
                    // The path is rebuilt from the parameter id and the node's path, matching the
                    // path AddParameter created.
                    string id = RemoveParameter(parameter, node.Path);

                    UpdateGrid(id);
                    HideNodeWithNoChild(node);
                }
            }
        }

        /// <summary>
        /// Adds a leaf row and its cells, then copies the row into the flat table when it lies
        /// under the displayed root.
        /// </summary>
        private void nodeElement_OnNodeParameterAdded(IElement node, IParameter parameter)
        {
            if (this.InvokeRequired)  // is not owner of the object?
            {
                BeginInvoke(new InvokeOnNodeParameterAdded(nodeElement_OnNodeParameterAdded), new object[] { node, parameter });
            }
            else
            {
                lock (this)
                {
                    // AddParameter subscribes this control to each new cell, so later value and
                    // hide changes reach the grid.
                    string id = AddParameter(parameter, node.Path);

                    UpdateGrid(id);
                    HideNodeWithNoChild(node);
                }
            }
        }

        /// <summary>
        /// All direct children of the node are dropped from the node and leaf tables; the node's
        /// own row stays.
        /// </summary>
        private void nodeElement_OnNodeCleared(IElement node)
        {
            if (this.InvokeRequired)  // is not owner of the object?
            {
                BeginInvoke(new InvokeOnNodeCleared(nodeElement_OnNodeCleared), new object[] { node });
            }
            else
            {
                lock (this)
                {
                    // The node's own path is rebuilt with the path format of its kind, and its direct
                    // children are removed.
                    string id = (node is IConfiguration) ? HierarchyLevelList._GetConfigAbsolutePath(node.Id, node.Parent.Path)
                                                         : HierarchyLevelList._GetGroupAbsolutePath(node.Id, node.Parent.Path);

                    // ClearNode removes only rows whose parent id equals this path, so
                    // grandchildren keep their rows.
                    ClearNode(id);
                    UpdateGrid(id);
                }
            }
        }

        #endregion // Events Processing


        #region PUBLIC METHODS ------------------------------------------------

        /// <summary>
        /// Registration of a specific CellModel & CellRenderer couple for one CellElement
        /// </summary>
        /// <param name="customCellId">Name of the custom cell renderer</param>
        /// <param name="customCellType">Type of the Syncfusion specific cell model</param>
        public void RegisterCustomCellModel(string customCellId, Type customCellType)
        {
            // Builds a cell model of the given type through its constructor taking the grid model,
            // and registers it under the given name both in the grid and in m_customCellModels.
            // Failures, such as no matching constructor or a name already present in
            // m_customCellModels, are written to the debug output and swallowed.
            GridCellModelBase cellModel = null;
            try
            {
                // The type must derive from GridCellModelBase and have a public constructor
                // accepting the table model, or the cast or the creation throws into the catch
                // below.
                cellModel = (GridCellModelBase)Activator.CreateInstance(customCellType, this.TableModel.Rows.Model);
                if (cellModel != null)
                {
                    // The grid registration comes first; if recording the name then throws, the
                    // grid keeps the model but Dispose will not remove it.
                    this.TableModel.CellModels.Add(customCellId, cellModel);
                    m_customCellModels.Add(customCellId, customCellType);
                }
                else
                {
                    Debug.WriteLine("ExtPSGridGrouping: unable to register custom cell model (" + customCellId + ")");
                }
            }
            catch (Exception e)
            {
                // Registration failures never reach the caller; only the debug output shows them.
                Debug.WriteLine("ExtPSGridGrouping: unable to register custom cell model (" + customCellId + ")");
                Debug.WriteLine(e);
            }
        }

        /// <summary>
        /// Applies the setting's predefined blue theme and reapplies table styles. Called off the
        /// UI thread, it re-posts itself and returns before the theme is applied.
        /// </summary>
        public void SetBarsDefaultBlueTheme()
        {
            if (this.InvokeRequired)  // is not owner of the object?
            {
                // The re-posted call runs later on the UI thread, so reading styles right after
                // calling from another thread may still show the old theme.
                BeginInvoke(new InvokeSetBarsDefaultTheme(SetBarsDefaultBlueTheme));
            }
            else
            {
                if (m_gridSetting != null)
                {
                    this.m_gridSetting.SetDefaultBlueTheme();
                    ApplyTableStyle();
                }
            }
        }

        public void SetBarsDefaultOrangeTheme()
        {
            if (this.InvokeRequired)  // is not owner of the object?
            {
                BeginInvoke(new InvokeSetBarsDefaultTheme(SetBarsDefaultOrangeTheme));
            }
            else
            {
                if (m_gridSetting != null)
                {
                    this.m_gridSetting.SetDefaultOrangeTheme();
                    ApplyTableStyle();
                }
            }
        }

        /// <summary>
        /// Sets the header, scrollbar and group bar colors in one call, asynchronously when called
        /// off the UI thread.
        /// </summary>
        public void SetBarsColors(global::Syncfusion.Windows.Forms.GridVisualStyles headerBarStyle, 
                                  global::Syncfusion.Windows.Forms.Office2007ColorScheme scrollBarStyle, 
                                  System.Drawing.Color groupBarMainColor, System.Drawing.Color groupBarDarkColor)
        {
            if (this.InvokeRequired)  // is not owner of the object?
            {
                BeginInvoke(new InvokeSetBarsColors(SetBarsColors), new object[] { headerBarStyle, scrollBarStyle, 
                                                                                   groupBarMainColor, groupBarDarkColor });
            }
            else
            {
                if (m_gridSetting != null)
                {
                    // The grid back color and line color are passed back unchanged, so only the
                    // four given styles change.
                    this.m_gridSetting.SetGeneralStyles(headerBarStyle, scrollBarStyle, groupBarMainColor, groupBarDarkColor,
                        m_gridSetting.GridBackColor, m_gridSetting.GridLineColor);
                    ApplyTableStyle();
                }
            }
        }

        /// <summary>
        /// Expands every record at every nesting level.
        /// </summary>
        public void ExpandAllGroups()
        {
            this.Table.ExpandAllRecords();
        }

        /// <summary>
        /// Collapses everything and then reopens the top-level records, so the root row stays
        /// expanded and its direct children stay visible.
        /// </summary>
        public void CollapseAllGroups()
        {
            // The edit is cancelled and the current element cleared first, so no open editor stays
            // inside a record that collapses.
            this.CancelEdit();
            this.Table.CurrentElement = null;
            this.Table.CollapseAllRecords();

            // Only top-level record rows are reopened; nested records stay collapsed.
            if (this.Table.Elements.Count > 0)
            {
                foreach (Element element in this.Table.Elements)
                {
                    if (element is GridRecordRow)
                    {
                        Record rec = Element.GetRecord(element);
                        // Each top-level record is reopened after the full collapse.
                        rec.IsExpanded = true;
                    }
                }
            }
        }

        /// <summary>
        /// A null handler is ignored. Subscribers are called on the UI thread from
        /// Cell_BeforeStateTransition.
        /// </summary>
        public void RegisterFunctionOnBeforeStateTransition(EventHandler<StateTransitionEventArgs> handlerToRegister)
        {
            if (handlerToRegister != null)
            {
                OnBeforeStateTransition += handlerToRegister;
            }
        }

        /// <summary>
        /// A null handler is ignored; removing a handler not registered has no effect.
        /// </summary>
        public void UnregisterFunctionOnBeforeStateTransition(EventHandler<StateTransitionEventArgs> handlerToUnregister)
        {
            if (handlerToUnregister != null)
            {
                OnBeforeStateTransition -= handlerToUnregister;
            }
        }

        public void RegisterFunctionOnAfterStateTransition(EventHandler<StateTransitionEventArgs> handlerToRegister)
        {
            if (handlerToRegister != null)
            {
                OnAfterStateTransition += handlerToRegister;
            }
        }

        public void UnregisterFunctionOnAfterStateTransition(EventHandler<StateTransitionEventArgs> handlerToUnregister)
        {
            if (handlerToUnregister != null)
            {
                OnAfterStateTransition -= handlerToUnregister;
            }
        }
        


        /// <summary>
        /// Searches the next or the previous cell with a given value. Leaf cell must be in edit mode 
        /// (embedded edit Environment)to get its DisplayValue. 
        /// Search is effecting on the current displayed columns and with string value 
        /// similar to the string given (not case sensitive).
        /// A search all is needed if the sorting is changed. 
        /// </summary>
        /// <param name="dataValue">Data value we are searching in the grid.</param>
        /// <returns>Returns true if the dataValue was found, false otherwise.</returns>
        public bool Search(string dataValue, string columnName, eSearchWay way)
        {
            // Walks visible leaf records forward or backward from the last hit, testing one column
            // or all displayed columns, and selects the first cell whose displayed text contains
            // the value, ignoring case. Position is kept in m_currentSearchItemId and
            // m_currentSearchColumnName, so the same call repeated continues after the last hit.
            // There is no wrap-around: reaching the end returns false and resets the position.
            bool search = false;

            // Holds the same lock as the model event handlers, so tables do not change under the
            // walk.
            lock (this)
            {
                if (this.GridBuilt)
                {
                    int rowIndex = 0;
                    int increment = 1;
                    List<GridRecord> visibleRecordList = null;
                    // Columns are tested in their current display order.
                    GridVisibleColumnDescriptorCollection columnsToDisplay = m_gridDescriptor.GetColumnsOrder();
                    bool columnInDescriptor = true;

                    // A null, empty or not-displayed column name switches to testing every
                    // displayed column of each row.
                    if (string.IsNullOrEmpty(columnName) || columnsToDisplay.Contains(columnName) == false)
                    {
                        columnInDescriptor = false;
                    }

                    // Previous walks with step -1; everything else walks with step +1.
                    if (way == eSearchWay.Previous)
                    {
                        increment = -increment;                     
                    }


                    // search criteria must be initialized or have changed
                    if (m_flatTable.ContainsRow(m_currentSearchItemId) == false || m_currentSearch.SameParameters(dataValue, columnName) == false)
                    {
                        // A new search starts when the value or column changed, or when the last
                        // hit's row is no longer in the flat table. Its column position is cleared
                        // so the first row is tested from its first column.
                        m_currentSearch = new SearchParameters(dataValue, columnName);
                        m_currentSearchColumnName = string.Empty;

                        // With no record id, the returned start index is 0: the first visible leaf
                        // record.
                        rowIndex = this.GetLeafRecordList(this.Table.Records, ref visibleRecordList);

                        // for previous search the index is the last element of the list
                        if (way == eSearchWay.Previous)
                        {
                            // Count plus the -1 step starts a backward search at the last record:
                            // with 5 records it starts at index 4.
                            rowIndex = visibleRecordList.Count + increment;
                        }
                    }
                    // search criteria has not changed so we must found next available cell
                    else
                    {
                        // Continuing search: start one step after the last hit's row. If that row
                        // is no longer visible, the returned index is 0, so the search starts at 0
                        // + step.
                        rowIndex = this.GetLeafRecordList(this.Table.Records, m_currentSearchItemId, ref visibleRecordList) + increment;

                        // In all-columns mode, a last hit that was not in the last displayed
                        // column stays on the same row, so the following columns of that row are
                        // tested next. A hit in the last column moves on to the next row starting
                        // at its first column.
                        if (columnInDescriptor == false && !string.IsNullOrEmpty(m_currentSearchColumnName))
                        {
                            if (columnsToDisplay.IndexOf(m_currentSearchColumnName) < columnsToDisplay.Count-1)
                            {
                                rowIndex-=increment;
                            }
                            else
                            {
                                m_currentSearchColumnName = string.Empty;
                            }
                        }
                    }

                    // Backward searches keep the end index at 0.
                    int rowEnd = 0;

                    if(way == eSearchWay.Next)
                    {
                        // Forward searches end at the last index: with 5 records, 5 - 1 = 4.
                        rowEnd = (visibleRecordList.Count) - increment;
                    }

                    // The loop stops one step past the end: after index 4 going forward (4 + 1 =
                    // 5) or after index 0 going backward (0 - 1 = -1), or as soon as a hit is
                    // found.
                    for (int i = rowIndex; !search && (rowIndex != rowEnd + increment); rowIndex += increment)
                    {
                        GridRecord currentElt = visibleRecordList[rowIndex];

                        string id = string.Empty;
                        if (currentElt.PrimaryKeys.Length > 0)
                        {
                            id = currentElt.PrimaryKeys[0].ToString();
                        }

                        DataRow row = m_flatTable.FindRow(id);
                        if (row != null)
                        {
                            RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                            // Each tested row becomes the current position, so the next call
                            // continues from here even without a hit in it.
                            m_currentSearchItemId = row["ExtPSGridGrouping_ItemId"] as string;

                            // All-columns mode: skip columns up to and including the last hit's
                            // column, then test each remaining column in turn.
                            if (columnInDescriptor == false)
                            {
                                bool found = false;
                                foreach (GridVisibleColumnDescriptor column in columnsToDisplay)
                                {
                                    if (found == false)
                                    {
                                        // With no saved column, testing starts at the first
                                        // displayed column.
                                        if (string.IsNullOrEmpty(m_currentSearchColumnName))
                                        {
                                            found = true;
                                        }
                                        else
                                        {
                                            // The saved column itself is skipped by the continue
                                            // below; only the columns after it are tested.
                                            if (column.Name == m_currentSearchColumnName)
                                            {
                                                found = true;
                                            }

                                            // Columns before and including the saved column are
                                            // skipped without testing.
                                            continue;
                                        }
                                    }

                                    // The column being tested is saved first, because
                                    // SearchSelectCurrentCell reads the cell through this field.
                                    m_currentSearchColumnName = column.Name;
                                    search = SearchSelectCurrentCell(currentElt, dict, dataValue);
                                    if (search)
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Single-column mode tests only the requested column of each row.
                                m_currentSearchColumnName = columnName;
                                search = SearchSelectCurrentCell(currentElt, dict, dataValue);
                            }
                            
                            // A row without a hit clears the column position, so the next row is
                            // tested from its first column.
                            if (search == false)
                            {
                                m_currentSearchColumnName = string.Empty;
                                continue;
                            }
                            else
                            {
                                // A hit inside collapsed groups expands its ancestors first; the
                                // record is scrolled into view again only when something was
                                // expanded.
                                if (this.ExpandAllParentRecords(this.Table.Records, id))
                                {
                                    this.TableControl.ScrollInView(currentElt);
                                }
                            }
                        }
                    }
                }
            }

            // On failure the item position is cleared, so the next call starts a new search from
            // the beginning or the end.
            if (search == false)
            {
                m_currentSearchItemId = string.Empty;
            }

            return search;
        }

        /// <summary>
        /// Returns all the columns of the ExtPSGridGrouping control.
        /// </summary>
        /// <returns>all the columns of the control.</returns>
        public ColumnDescriptorCollection GetColumns()
        {
            // Lists every configured column, displayed or hidden, in settings order with id and
            // label.
            ColumnDescriptorCollection columns = new ColumnDescriptorCollection();

            if(m_gridSetting != null)
            {
                foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
                {
                    columns.Add(new ColumnDescriptor(colSetting.Id, colSetting.Label));
                }
            }

            return columns;
        }

        /// <summary>
        /// Returns the current column order of the ExtPSGridGrouping.
        /// </summary>
        /// <returns>All the column in their display order position.</returns>
        public ColumnDescriptorCollection GetColumnOrder()
        {
            // Lists the displayed columns in display order; displayed columns without a setting
            // are left out.
            ColumnDescriptorCollection columnOrder = new ColumnDescriptorCollection();

             if (m_gridDescriptor != null)
            {              
                GridVisibleColumnDescriptorCollection columnsToDisplay = m_gridDescriptor.GetColumnsOrder();
                foreach (GridVisibleColumnDescriptor column in columnsToDisplay)
                {
                    // Searchable is carried over so callers can tell which columns a search may
                    // target.
                    ColumnSetting colSetting = m_gridSetting.GetColumnSetting(column.Name);
                    if (colSetting != null)
                    {
                        columnOrder.Add(new ColumnDescriptor(colSetting.Id, colSetting.Label, colSetting.Searchable));
                    }
                }
            }

            return columnOrder;
        }

        /// <summary>
        /// Set the choosen column order for the grid. Only the columns that are included in columnOrder 
        /// will be displayed.
        /// </summary>
        /// <param name="columnOrder">Collection containing the columns to be displayed (and in their order).</param>
        public void SetColumnOrder(ColumnDescriptorCollection columnOrder)
        {
            // The given order replaces the displayed column set: ids without a setting are
            // dropped, and configured columns not listed are no longer displayed.
            if (m_gridSetting != null && m_gridDescriptor != null && columnOrder != null)
            {
                GridVisibleColumnDescriptorCollection collumnsToDisplay = new GridVisibleColumnDescriptorCollection();
                foreach (ColumnDescriptor column in columnOrder)
                {
                    // Unknown ids are skipped silently.
                    ColumnSetting colSetting = m_gridSetting.GetColumnSetting(column.Id);
                    if (colSetting != null)
                    {
                        collumnsToDisplay.Add(colSetting.Id);
                    }
                }
                // The whole collection is written back in one call, so the new order applies at
                // once.
                m_gridDescriptor.SetColumnsOrder(collumnsToDisplay);
            }
        }

        /// <summary>
        /// Remove a column of the ExtPSGridGrouping control. The hidden column will not be displayed.
        /// </summary>
        /// <param name="columnName">Name of the column to be hidden.</param>
        public void HideColumn(string columnName)
        {
            // Hides a displayed column and refits the remaining ones to the client width; a column
            // not currently displayed is left alone.
            if (m_gridDescriptor != null)
            {
                GridVisibleColumnDescriptorCollection columnsToDisplay = m_gridDescriptor.GetColumnsOrder();
                ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting.ColumnSetting colSetting = m_gridSetting.GetColumnSetting(columnName);
                // The Hidden flag in the setting is only changed when the column was displayed.
                if (columnsToDisplay.Contains(columnName))
                {
                    if (colSetting != null)
                    {
                        colSetting.Hidden = true;
                    }
                    columnsToDisplay.Remove(columnName);

                    m_gridDescriptor.SetColumnsOrder(columnsToDisplay);
                    // Remaining columns are resized to fill the current client width.
                    m_gridDescriptor.ResizeAllColumns(this.ClientSize.Width);
                }                    
            }
        }

        /// <summary>
        /// Show the column in the ExtPSGridGrouping control. The column will be shown at the end of the grid 
        /// or just before the lastcolumn may be smarter.
        /// </summary>
        /// <param name="columnName">Column to be shown.</param>
        public void ShowColumn(string columnName)
        {
            // With a descriptor, the column is inserted near its configured position and the
            // columns are refitted. Without one, only its Hidden flag is cleared so it shows once
            // the grid is built.
            if (m_gridSetting != null && m_gridDescriptor != null)
            {
                GridVisibleColumnDescriptorCollection columnsToDisplay = m_gridDescriptor.GetColumnsOrder();
                ColumnSetting colSetting = m_gridSetting.GetColumnSetting(columnName);
                if (colSetting != null && columnsToDisplay.Contains(columnName) == false)
                {
                    colSetting.Hidden = false;
                    // The insert position comes from the column's configured number: a number
                    // below the displayed count inserts at number - 1 (number 3 with 5 displayed
                    // columns goes to index 2), 0 inserts at 0, and larger numbers append at the
                    // end.
                    if (colSetting.ColumnNumber < columnsToDisplay.Count)
                    {
                        if (colSetting.ColumnNumber > 0)
                        {
                            // The column number is treated as 1-based here.
                            columnsToDisplay.Insert(colSetting.ColumnNumber - 1, columnName);
                        }
                        else
                        {
                            columnsToDisplay.Insert((int)colSetting.ColumnNumber, columnName);
                        }
                    }
                    else
                    {
                        columnsToDisplay.Add(columnName);
                    }

                    m_gridDescriptor.SetColumnsOrder(columnsToDisplay);
                    m_gridDescriptor.ResizeAllColumns(this.ClientSize.Width);
                }                    
            }

            else if (m_gridSetting != null)
            {
                // No descriptor yet: only the setting flag changes, and the column appears when
                // the descriptor is created.
                ColumnSetting colSetting = m_gridSetting.GetColumnSetting(columnName);
                if (colSetting != null)
                {
                    colSetting.Hidden = false;
                }
            }
        }

        /// <summary>
        /// Resize all the colmun to there max width need. Mainly used when we add columns.
        /// </summary>
        public void ResizeAllColumns()
        {
            if (m_gridDescriptor != null)
            {
                m_gridDescriptor.ResizeAllColumns(this.ClientSize.Width);
            }
        }

        /// <summary>
        /// Change the header of a column.
        /// </summary>
        /// <param name="columnId">Column ID to be changed.</param>
        /// <param name="columnHeader">The column new header.</param>
        public void SetColumnHeader(string columnId, string columnHeader)
        {
            // A null or empty header is ignored. The label is stored in the setting even without a
            // descriptor, so a later build uses it.
            if (m_gridSetting != null && string.IsNullOrEmpty(columnHeader) == false)
            {
                ColumnSetting colSetting = m_gridSetting.GetColumnSetting(columnId);
                if (colSetting != null)
                {
                    colSetting.Label = columnHeader;
                    if (m_gridDescriptor != null)
                    {
                        m_gridDescriptor.SetColumnHeader(columnId, columnHeader);
                    }
                }
            }
        }
                
        /// <summary>
        /// Set the readOnly state of a columnId
        /// </summary>
        /// <param name="columnName">ColumnName.</param>
        /// <param name="bReadOnly">Read only State.</param>
        public void SetColumnReadOnlyState(string columnName, bool bReadOnly)
        {
            // Only the column setting changes; the rows already shown pick up the new state only
            // where they read the setting.
            if (m_gridSetting != null)
            {
                ColumnSetting colSetting = m_gridSetting.GetColumnSetting(columnName);
                if (colSetting != null)
                {
                    colSetting.IsReadOnly = bReadOnly;
                }
            }
        }

        /// <summary>
        /// Suspend grid edition
        /// </summary>
        public void SuspendEditing()
        {
            // Free the dictionary
            m_previousReadOnlyStates.Clear();

            // Suspend editing
            foreach(ColumnDescriptor columnDescriptor in this.GetColumns())
            {
                // Each column's current read-only flag is saved before being forced to true, so
                // ResumeEditing restores only the columns that were writable. Calls must alternate
                // with ResumeEditing: the saved map is cleared and refilled on each call, so it
                // holds the states at the latest call.
                ColumnSetting colSetting = m_gridSetting.GetColumnSetting(columnDescriptor.Id);
                m_previousReadOnlyStates.Add(columnDescriptor.Id, colSetting.IsReadOnly);
                // Columns that are already read-only are left as they are and recorded as
                // read-only.
                if (colSetting.IsReadOnly == false)
                {
                    colSetting.IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Resume grid edition
        /// </summary>
        public void ResumeEditing()
        {
            // Only columns recorded by SuspendEditing are considered, and only those saved as
            // writable are reset to writable; the saved map is kept.
            foreach (ColumnDescriptor columnDescriptor in this.GetColumns())
            {
                if (m_previousReadOnlyStates.ContainsKey(columnDescriptor.Id))
                {
                    ColumnSetting colSetting = m_gridSetting.GetColumnSetting(columnDescriptor.Id);
                    // A column added after SuspendEditing is not in the map and is left untouched.
                    if (m_previousReadOnlyStates[columnDescriptor.Id] == false)
                    {
                        colSetting.IsReadOnly = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the hidden columns of the ExtPSGridGrouping.
        /// </summary>
        /// <returns>All the hidden columns (not displayed in the grid).</returns>
        public ColumnDescriptorCollection GetHiddenColumns()
        {
            // A column counts as hidden when it has a setting but is not in the displayed order,
            // whatever its Hidden flag says.
            ColumnDescriptorCollection hiddenColOrder = new ColumnDescriptorCollection();

            if (m_gridSetting != null && m_gridDescriptor != null)
            {
                GridVisibleColumnDescriptorCollection columnsToDisplay = m_gridDescriptor.GetColumnsOrder();

                foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
                {
                    // Columns are listed in settings order with their id and label.
                    if (columnsToDisplay.Contains(colSetting.Id) == false)
                    {
                        hiddenColOrder.Add(new ColumnDescriptor(colSetting.Id, colSetting.Label));
                    }
                }
            }

            return hiddenColOrder;
        }

        /// <summary>
        /// Show all the columns that were hidden.
        /// </summary>
        public void ShowAllColumns()
        {
            // The displayed order becomes the settings order, and every Hidden flag is cleared;
            // any custom order is lost.
            if (m_gridSetting != null && m_gridDescriptor != null)
            {
                GridVisibleColumnDescriptorCollection collumnsToDisplay = new GridVisibleColumnDescriptorCollection();
                foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
                {
                    colSetting.Hidden = false;
                    collumnsToDisplay.Add(colSetting.Id);
                }
                m_gridDescriptor.SetColumnsOrder(collumnsToDisplay);
            }
        }

        /// <summary>
        /// Apply a sort filter on a column (or reset it).
        /// </summary>
        /// <param name="columnName">Column's name.</param>
        /// <param name="direction">Filter sort direction.</param>
        public void SortColumn(string columnName, eColumnSortDirection direction)
        {
            // Adds, updates or removes one column in the sort list; a column without a setting is
            // ignored.
            if (m_gridSetting != null && m_gridDescriptor != null)
            {
                SortColumnDescriptorCollection sort = m_gridDescriptor.GetSortedColumn();
                ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting.ColumnSetting colSetting = m_gridSetting.GetColumnSetting(columnName);
                if (colSetting != null)
                {
                    // None removes the column from the sort; a column that was not sorted is left
                    // as is.
                    if (direction == eColumnSortDirection.None)
                    {
                        if (sort.Contains(columnName))
                        {
                            sort.Remove(columnName);
                        }
                    }
                    else
                    {
                        // A column already sorted keeps its place in the sort priority and only
                        // its direction changes; a new one is added last.
                        if (sort.Contains(columnName) == false)
                        {
                            sort.Add(columnName);
                        }
                        if (direction == eColumnSortDirection.Ascending)
                        {
                            sort[columnName].SortDirection = ListSortDirection.Ascending;
                        }
                        else
                        {
                            sort[columnName].SortDirection = ListSortDirection.Descending;
                        }

                    }
                    // The modified collection is written back so the grid re-sorts.
                    m_gridDescriptor.SetSortedColumn(sort);
                }
            }
        }

        /// <summary>
        /// Filter the content of the table. Every rows are filtered with the element on the 
        /// left side of the pair having the same value as the one on the right. The filter 
        /// is not case sensitive.
        /// </summary>
        /// <param name="filters">The items to filter.</param>
        public void SetColumnFilters(Dictionary<string, string> filters)
        {
            // Each pair adds an Equals condition between a column name and a value on top of the
            // filters already present; nothing is removed.
            RecordFilterDescriptorCollection recFilter = null;
            if (m_gridDescriptor != null)
            recFilter = m_gridDescriptor.GetRecordFilters();

            // Without a descriptor a new collection is built, but it is not stored anywhere, so
            // the filters are dropped.
            if (recFilter == null) recFilter = new RecordFilterDescriptorCollection();

            if (filters != null)
            {
                foreach (KeyValuePair<string, string> filter in filters)
                {
                    // The dictionary key is the column name and the value is the compared text.
                    recFilter.Add(filter.Key, FilterCompareOperator.Equals, filter.Value);
                }
            }

            if (m_gridDescriptor != null)
            {
                m_gridDescriptor.SetRecordFilters(recFilter);
            }

        }

        /// <summary>
        /// Returns all the selected cells descriptors.
        /// </summary>
        /// <returns>All the selected cells.</returns>
        public CellDescriptorCollection GetSelectedCells()
        {
            // Reads the flat table's selection and returns row and column ids; entries missing
            // either id are skipped.
            CellDescriptorCollection cells = new CellDescriptorCollection();

            if (m_flatTable != null)
            {
                 foreach (SelectedCellIdentity selectedCell in m_flatTable.SelectedCellRange)
                 {
                     string rowId = selectedCell.CellElement.RowId;
                     string colId = selectedCell.CellElement.ColId;

                     // Only cells with both ids are reported.
                     if (rowId != null && colId != null)
                     {
                         cells.Add(new CellDescriptor(rowId, colId));
                     }
                 }
            }           

            return cells;
        }

        /// <summary>
        /// Select a set of cells of the grid.
        /// </summary>
        /// <param name="selectedCells">List of cells to be selected.</param>
        public void SetSelectedCells(CellDescriptorCollection selectedCells)
        {
            // A null collection changes nothing; an empty one clears the selection.
            if (m_flatTable != null && selectedCells != null)
            {
                bool firstCell = true;
                // Selecting an empty identity clears the current selection.
                if (selectedCells.Count == 0)
                {
                    m_flatTable.SelectCell(new SelectedCellIdentity(), m_gridSetting.MultiSelection);
                }
                else
                {
                    foreach (CellDescriptor cell in selectedCells)
                    {
                        DataRow row = m_flatTable.FindRow(cell.RowId);
                        if (row != null)
                        {
                            RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                            if (dict.Dictionary.ContainsKey(cell.ColumnId))
                            {
                                // The first matching cell is selected without modifiers, replacing
                                // the old selection; later ones use Control to add to it. Cells
                                // whose row or column is unknown are skipped, so if none match,
                                // the old selection stays.
                                Keys keys = Keys.Control;
                                if (firstCell)
                                {
                                    keys = Keys.None;
                                    firstCell = false;
                                }
                                lock (this)
                                {
                                    m_flatTable.SelectCell(new SelectedCellIdentity(dict.Dictionary[cell.ColumnId]), keys, m_gridSetting.MultiSelection);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns all the rows descriptors.
        /// </summary>
        /// <returns>All the rows.</returns>
        public RowDescriptorCollection GetRows()
        {
            // Returns the flat table's row descriptors, so only rows under the current displayed
            // data set are included; with no flat table the result is empty.
            RowDescriptorCollection rows = new RowDescriptorCollection();

            if (m_flatTable != null)
            {
                rows = m_flatTable.RowDescriptors;
            }

            return rows;
        }

        /// <summary>
        /// Show all the rows that were hidden.
        /// </summary>
        public void ShowAllRows()
        {
            // Removes every row-hiding filter on the item id column and keeps the other filters,
            // such as those from SetColumnFilters.
            if (m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recFilter = m_gridDescriptor.GetRecordFilters();

                // Filters are removed by name until none with that name remains.
                while (recFilter.Contains("ExtPSGridGrouping_ItemId"))
                {
                    recFilter.Remove("ExtPSGridGrouping_ItemId");
                }

                m_gridDescriptor.SetRecordFilters(recFilter);
            }
        }

        /// <summary>
        /// Hide the row in the ExtPSGridGrouping control. The row will not be displayed anymore in the grid
        /// and will not be visible to the user.
        /// </summary>
        /// <param name="rowDesc">Row to be hidden.</param>
        public void HideRow(RowDescriptor rowDesc)
        {
            // Hiding a row means adding a NotEquals filter on the item id column for that id. Ids
            // not in the flat table are ignored.
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recFilter = m_gridDescriptor.GetRecordFilters();

                if (m_flatTable.ContainsRow(rowDesc.Id))
                {
                    RecordFilterDescriptor filter = null;
                    // A row already hidden does not get a second filter, so one ShowRow call is
                    // enough to show it again.
                    if (IsRecordFiltered(recFilter, rowDesc.Id, out filter) == false)
                    {
                        // The filter is written back right away, so the row disappears at once.
                        recFilter.Add("ExtPSGridGrouping_ItemId", FilterCompareOperator.NotEquals, rowDesc.Id);
                        m_gridDescriptor.SetRecordFilters(recFilter);
                    }
                }
            }
        }

        /// <summary>
        /// Hide the rows in the ExtPSGridGrouping control. The rows will not be displayed anymore in
        /// the grid and will not be visible to the user.
        /// </summary>
        /// <remarks> The name that will be hidden is the rowName and not the rowId.</remarks>
        /// <param name="rowName">Name of the rows to be hidden.</param>
        public void HideRow(string rowName)
        {
            // Hides every flat-table row whose name column equals the given name; several
            // parameters under different nodes can share a name.
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recFilter = m_gridDescriptor.GetRecordFilters();
                // The name is escaped so a quote inside it does not end the filter literal.
                DataRow[] data = m_flatTable.InnerTable.Select("ExtPSGridGrouping_Name = '" + EscapeFilterValue(rowName) + "'");
                foreach (DataRow row in data)
                {
                    RecordFilterDescriptor filter = null;
                    if (IsRecordFiltered(recFilter, (string)row["ExtPSGridGrouping_ItemId"], out filter) == false)
                    {
                        recFilter.Add("ExtPSGridGrouping_ItemId", FilterCompareOperator.NotEquals, row["ExtPSGridGrouping_ItemId"]);
                    }
                }

                // Filters are written back once, after all matching rows are processed.
                m_gridDescriptor.SetRecordFilters(recFilter);
            }
        }

        /// <summary>
        /// Show a hidden row in the ExtPSGridGrouping control.
        /// </summary>
        /// <param name="rowDesc">Row to be shown.</param>
        public void ShowRow(RowDescriptor rowDesc)
        {
            // Removes the hiding filter for this id, if any; filters are written back even when
            // none was found.
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recFilter = m_gridDescriptor.GetRecordFilters();

                if (m_flatTable.ContainsRow(rowDesc.Id))
                {
                    RecordFilterDescriptor filter = null;
                    if (IsRecordFiltered(recFilter, rowDesc.Id, out filter))
                    {
                        // Only the first filter matching the id is removed; HideRow never adds a
                        // second one.
                        recFilter.Remove(filter);
                    }
                    m_gridDescriptor.SetRecordFilters(recFilter);
                }
            }
        }

        /// <summary>
        /// Show the rows in the ExtPSGridGrouping control.
        /// </summary>
        /// <remarks> The name that will be shown is the rowName and not the rowId.</remarks>
        /// <param name="rowName">Name of the rows to be shown.</param>
        public void ShowRow(string rowName)
        {
            // Shows every flat-table row whose name column equals the given name.
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recFilter = m_gridDescriptor.GetRecordFilters();
                RecordFilterDescriptorCollection filtersToRemove = new RecordFilterDescriptorCollection();
                DataRow[] data = m_flatTable.InnerTable.Select("ExtPSGridGrouping_Name = '" + EscapeFilterValue(rowName) + "'");

                // The item ids of matching rows are collected so each filter can be checked by its
                // compared text.
                Dictionary<string, DataRow> dict = new Dictionary<string, DataRow>();

                foreach(DataRow row in data)
                {
                    dict.Add(row["ExtPSGridGrouping_ItemId"] as string, row);
                }

                foreach (RecordFilterDescriptor filter in recFilter)
                {
                    if (filter.Name == "ExtPSGridGrouping_ItemId" && filter.Conditions.Count > 0)
                    {
                        if (dict.ContainsKey(filter.Conditions[0].CompareText))
                        {
                            filtersToRemove.Add(filter);
                        }
                    }
                }

                // Filters are gathered first and removed afterwards, since the collection cannot
                // change while it is enumerated.
                foreach(RecordFilterDescriptor filter in filtersToRemove)
                {
                    recFilter.Remove(filter);
                }

                m_gridDescriptor.SetRecordFilters(recFilter);
            }
        }

        /// <summary>
        /// Returns all the hidden rows of the ExtPSGridGrouping.
        /// </summary>
        /// <returns>All the hidden rows (not displayed in the grid).</returns>
        public RowDescriptorCollection GetHiddenRows()
        {
            // Each item-id filter's compared text is returned as a hidden row id; other filters
            // are ignored.
            RowDescriptorCollection hidenRows = new RowDescriptorCollection();
            if (m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recFilter = m_gridDescriptor.GetRecordFilters();
                foreach (RecordFilterDescriptor filter in recFilter)
                {
                    // Only the first condition of each filter carries the id, matching how HideRow
                    // creates them.
                    if (filter.Name == "ExtPSGridGrouping_ItemId" && filter.Conditions.Count > 0)
                    {
                        hidenRows.Add(new RowDescriptor(filter.Conditions[0].CompareText));
                    }
                }
            }
            return hidenRows;
        }

        /// <summary>
        /// Reload row data of ExtPSGridGrouping control.
        /// </summary>
        /// <param name="rowDesc">Row to be reloaded.</param>
        public void ReloadRowData(RowDescriptor rowDesc, List<string> columnIdList)
        {
            // Refreshes cell attributes of one row from the model. A null column list refreshes
            // every column, and a row not in the flat table is ignored.
            DataRow row = m_flatTable.FindRow(rowDesc.Id);
            if (row != null)
            {
                RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
                {
                    // Column ids in the list that have no setting are never reached, since the
                    // loop walks the settings.
                    if(columnIdList == null || columnIdList.Contains(colSetting.Id))
                    {
                        dict.Dictionary[colSetting.Id].UpdateAttributes();
                    }
                }
            }
        }

        /// <summary>
        /// Reload all the rows of the control (use by list of Row).
        /// </summary>
        /// <param name="rowName">Rows to be reloaded.</param>
        public void ReloadRowData(string rowName, List<string> columnIdList)
        {
            // Reloads each flat-table row carrying this name, with the same column rules as the
            // descriptor overload.
            DataRow[] data = m_flatTable.InnerTable.Select("ExtPSGridGrouping_Name = '" + EscapeFilterValue(rowName) + "'");
            foreach (DataRow row in data)
            {
                RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
                {
                    if (columnIdList == null || columnIdList.Contains(colSetting.Id))
                    {
                        dict.Dictionary[colSetting.Id].UpdateAttributes();
                    }
                }
            }
        }

        /// <summary>
        /// Set the read only states (Cell, Row or Column) of a list of data rows (keyed by their names)
        /// </summary>
        /// <param name="rowNameList"> List of row names</param>
        /// <param name="columnIdList"> List of column ids</param>
        /// <param name="isReadOnly"> Read-only state applied</param>
        public void SetRowsReadOnlyState(List<string> rowNameList, List<string> columnIdList, bool isReadOnly)
        {
            // Rows are matched on the name column, and names with no match add nothing. The
            // read-only state is then set per cell on the chosen columns, or on all columns when
            // the column list is null.
            List<DataRow> dataRows = new List<DataRow>();
            foreach(string rowName in rowNameList)
            {
                DataRow[] foundRows = m_flatTable.InnerTable.Select("ExtPSGridGrouping_Name = '" + EscapeFilterValue(rowName) + "'");
                if(foundRows.Length > 0) 
                    dataRows.AddRange(foundRows);
            }

            // The state is set on each CellElement, not on the column setting, so it applies to
            // those cells only.
            foreach (DataRow row in dataRows)
            {
                RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
                {
                    if(columnIdList == null || columnIdList.Contains(colSetting.Id))
                    {
                        dict.Dictionary[colSetting.Id].SetReadOnlyState(isReadOnly);
                    }
                }
            }
        }

        /// <summary>
        /// Reload all the rows of the grid.
        /// </summary>
        public void ReloadAllRowsData()
        {
            // Refreshes every cell of every row in the flat table; rows outside the displayed data
            // set are not touched.
            foreach (DataRow row in m_flatTable.InnerTable.Rows)
            {
                RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
                {
                    dict.Dictionary[colSetting.Id].UpdateAttributes();
                }
            }
        }

        /// <summary>
        /// Hide the node in the ExtPSGridGrouping control. The node will not be displayed anymore in the grid
        /// and will not be visible to the user.
        /// </summary>
        /// <param name="nodeDesc">Node to be hidden.</param>
        public void HideNode(RowDescriptor nodeDesc)
        {
            // Node hiding uses the node record filters, kept apart from the leaf row filters, with
            // the same NotEquals rule on the item id.
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                // Node filters live in their own collection, so ShowAllRows and HideRow never
                // touch hidden nodes.
                RecordFilterDescriptorCollection recFilter = m_gridDescriptor.GetNodeRecordFilters();

                if (m_nodeTable.ContainsRow(nodeDesc.Id))
                {
                    RecordFilterDescriptor filter = null;

                    bool rowIsFiltered = IsRecordFiltered(recFilter, nodeDesc.Id, out filter);
                    if (rowIsFiltered == false)
                    {
                        recFilter.Add("ExtPSGridGrouping_ItemId", FilterCompareOperator.NotEquals, nodeDesc.Id);
                        m_gridDescriptor.SetNodeRecordFilters(recFilter);
                    }                    
                }
            }
        }

        /// <summary>
        /// Hide the nodes in the ExtPSGridGrouping control. The nodes will not be displayed anymore in
        /// the grid and will not be visible to the user.
        /// </summary>
        /// <remarks> The name that will be hidden is the nodeName and not the nodeId.</remarks>
        /// <param name="nodeName">Name of the nodes to be hidden.</param>
        public void HideNode(string nodeName)
        {
            // Rows are matched on the item id column, which AddGroup and AddConfiguration fill
            // with the node's absolute path; callers in this class pass node paths here.
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recFilter = m_gridDescriptor.GetNodeRecordFilters();
                // The value is escaped before being placed between quotes in the select
                // expression.
                DataRow[] data = m_nodeTable.InnerTable.Select("ExtPSGridGrouping_ItemId = '" + EscapeFilterValue(nodeName) + "'");
                
                foreach (DataRow row in data)
                {
                    RecordFilterDescriptor filter = null;
                    if (IsRecordFiltered(recFilter, (string)row["ExtPSGridGrouping_ItemId"], out filter) == false)
                    {
                        recFilter.Add("ExtPSGridGrouping_ItemId", FilterCompareOperator.NotEquals, row["ExtPSGridGrouping_ItemId"]);
                    }
                }

                m_gridDescriptor.SetNodeRecordFilters(recFilter);
            }
        }

        /// <summary>
        /// Show a hidden node in the ExtPSGridGrouping control.
        /// </summary>
        /// <param name="nodeDesc">Node to be shown.</param>
        public void ShowNode(RowDescriptor nodeDesc)
        {
            // Removes the filter hiding this node and writes the node filters back; ids not in the
            // node table are ignored.
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recFilter = m_gridDescriptor.GetNodeRecordFilters();

                if (m_nodeTable.ContainsRow(nodeDesc.Id))
                {
                    RecordFilterDescriptor filter = null;
                    if (IsRecordFiltered(recFilter, nodeDesc.Id, out filter))
                    {
                        recFilter.Remove(filter);
                    }
                    m_gridDescriptor.SetNodeRecordFilters(recFilter);
                }
            }
        }

        /// <summary>
        /// Show the nodes in the ExtPSGridGrouping control.
        /// </summary>
        /// <remarks> The name that will be shown is the nodeName and not the nodeId.</remarks>
        /// <param name="nodeName">Name of the nodes to be shown.</param>
        public void ShowNode(string nodeName)
        {
            // Shows every node row whose item id equals the given value, removing their hiding
            // filters after enumeration.
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recFilter = m_gridDescriptor.GetNodeRecordFilters();
                RecordFilterDescriptorCollection filtersToRemove = new RecordFilterDescriptorCollection();
                DataRow[] data = m_nodeTable.InnerTable.Select("ExtPSGridGrouping_ItemId = '" + EscapeFilterValue(nodeName) + "'");

                Dictionary<string, DataRow> dict = new Dictionary<string, DataRow>();

                foreach (DataRow row in data)
                {
                    dict.Add(row["ExtPSGridGrouping_ItemId"] as string, row);
                }

                foreach (RecordFilterDescriptor filter in recFilter)
                {
                    if (filter.Name == "ExtPSGridGrouping_ItemId" && filter.Conditions.Count > 0)
                    {
                        if (dict.ContainsKey(filter.Conditions[0].CompareText))
                        {
                            filtersToRemove.Add(filter);
                        }
                    }
                }

                foreach (RecordFilterDescriptor filter in filtersToRemove)
                {
                    recFilter.Remove(filter);
                }

                m_gridDescriptor.SetNodeRecordFilters(recFilter);
            }
        }

        /// <summary>
        /// Show all the nodes that were hidden.
        /// </summary>
        public void ShowAllNodes()
        {
            // Removes every node-hiding filter by name and keeps the other node filters.
            if (m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recFilter = m_gridDescriptor.GetNodeRecordFilters();

                while (recFilter.Contains("ExtPSGridGrouping_ItemId"))
                {
                    recFilter.Remove("ExtPSGridGrouping_ItemId");
                }

                m_gridDescriptor.SetNodeRecordFilters(recFilter);
            }
        }

        /// <summary>
        /// Returns all the hidden nodes of the ExtPSGridGrouping.
        /// </summary>
        /// <returns>All the hidden nodes (not displayed in the grid).</returns>
        public RowDescriptorCollection GetHiddenNodes()
        {
            // Lists the compared text of each item-id node filter as a hidden node id.
            RowDescriptorCollection hidenNodes = new RowDescriptorCollection();
            if (m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recFilter = m_gridDescriptor.GetNodeRecordFilters();
                foreach (RecordFilterDescriptor filter in recFilter)
                {
                    if (filter.Name == "ExtPSGridGrouping_ItemId" && filter.Conditions.Count > 0)
                    {
                        hidenNodes.Add(new RowDescriptor(filter.Conditions[0].CompareText));
                    }
                }
            }
            return hidenNodes;
        }

        #endregion // Public Methods


        #region PRIVATE UTILITY METHODS (FILTERS, SEARCH...) ------------------

        /// <summary>
        /// Escapes a value inserted between quotes in a DataTable filter expression
        /// </summary>
        /// <param name="value">Value to escape</param>
        /// <returns>Escaped value</returns>
        private static string EscapeFilterValue(string value)
        {
            // DataTable filter literals escape a quote by doubling it, so "O'Neil" becomes
            // "O''Neil". Null is returned as null, which string concatenation then turns into an
            // empty literal.
            return (value == null) ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Determine if a record is included in a list of filtered records
        /// </summary>
        /// <param name="row"> DataRow keyed by ExtPSGridGrouping_RowId column</param>
        /// <returns> true if row is found, false otherwise</returns>
        private bool IsRecordFiltered(RecordFilterDescriptorCollection recordFilters, string rowIdFilter, out RecordFilterDescriptor filter)
        {
            // A filter matches only when its name is the item id column and its first condition's
            // text equals the id exactly, case-sensitively. The first match is returned through
            // the out parameter.
            filter = null;

            foreach (RecordFilterDescriptor recordFilter in recordFilters)
            {
                if (recordFilter.Name == "ExtPSGridGrouping_ItemId" && recordFilter.Conditions.Count > 0)
                {
                    // Only the first condition is compared, matching how the hide methods build
                    // their filters.
                    if (recordFilter.Conditions[0].CompareText == rowIdFilter)
                    {
                        filter = recordFilter;
                        break;
                    }
                }
            }

            return (filter != null);
        }

        /// <summary>
        /// Tests the cell of the saved search column: a valid text cell whose displayed text
        /// contains the value, ignoring case, and whose row is not hidden is selected and scrolled
        /// into view. Any other outcome clears the selection.
        /// </summary>
        private bool SearchSelectCurrentCell(GridRecord record, RowCellDictionary rowDict, string dataValueFilter)
        {
            bool found = false;

            // Search value in the cell
            CellElement currentCell = rowDict.Dictionary[m_currentSearchColumnName];
            // Invalid cells and bitmap cells never match.
            if (currentCell.IsValid)
            {
                if(currentCell.DefaultStyleType == StyleDefinitionSetting.eStyleType.TextStyle)
                {
                    string val = currentCell.DisplayValue;
                    if (val != null)
                    {
                        // Both strings are lowered with the current culture before the substring
                        // test.
                        if (val.ToLower().Contains(dataValueFilter.ToLower()))
                        {
                            if (m_gridDescriptor != null)
                            {
                                RecordFilterDescriptorCollection recFilter = m_gridDescriptor.GetRecordFilters();
                                RecordFilterDescriptor filter = null;
                                // Rows hidden through HideRow are skipped, even if their text
                                // matches.
                                bool rowIsFiltered = this.IsRecordFiltered(recFilter, currentCell.RowId, out filter);
                                if (rowIsFiltered == false)
                                {
                                    m_flatTable.SelectCell(new SelectedCellIdentity(currentCell), m_gridSetting.MultiSelection);
                                    this.TableControl.ScrollInView(record);
                                    this.Refresh();
                                    found = true;
                                }
                            }
                        }
                    }
                }
            }

            // A failed test clears the selection, so a search without any hit ends with nothing
            // selected.
            if (found == false)
            {
                m_flatTable.SelectCell(null, m_gridSetting.MultiSelection);
            }

            return found;
        }

        /// <summary>
        /// Collects all leaf records; the returned index is 0.
        /// </summary>
        private int GetLeafRecordList(IEnumerable tableRecords, ref List<GridRecord> recordList)
        {
            return this.GetLeafRecordList(tableRecords, null, ref recordList);
        }

        private int GetLeafRecordList(IEnumerable tableRecords, string recordId, ref List<GridRecord> recordList)
        {
            return this.GetLeafRecordList(tableRecords, recordId, 0, ref recordList);
        }

        /// <summary>
        /// Walks the records depth first in display order and appends each leaf record whose key is
        /// in m_leafTable. It returns the list index of recordId, or the incoming index when the id
        /// is not found. Example: leaves A, B, C with recordId B return 1; an unknown id returns 0.
        /// </summary>
        private int GetLeafRecordList(IEnumerable tableRecords, string recordId, int recordIndex, ref List<GridRecord> recordList)
        {
            // Initialize the list only if it HAS NOT been initialized recursivly
            if (recordList == null)
            {
                // The list is created once and shared across recursive calls through the ref
                // parameter, so nested records are appended to the same list.
                recordList = new List<GridRecord>();
            }

            foreach (GridRecord record in tableRecords)
            {
                // Records with nested tables are node rows; only records without them are leaf
                // candidates.
                if (record.HasNestedTables == false)
                {
                    string id = record.PrimaryKeys[0].ToString();

                    // Records whose key is not a parameter row, such as empty nodes, are left out.
                    if (m_leafTable.ContainsRow(id))
                    {
                        recordList.Add(record);
                        if (recordId != null && string.IsNullOrEmpty(recordId) == false)
                        {
                            if (id == recordId)
                            {
                                // Later calls with the same id would overwrite the index, but a
                                // record is added only once.
                                recordIndex = recordList.IndexOf(record);
                            }
                        }
                    }
                }
                else
                {
                    // The index found so far is threaded through each nested call, so a match in
                    // any subtree is kept.
                    foreach (NestedTable nested in record.NestedTables)
                    {
                        recordIndex = GetLeafRecordList(nested.Records, recordId, recordIndex, ref recordList);
                    }
                }
            }

            // Returns the found index or the incoming default.
            return recordIndex;
        }

        /// <summary>
        /// Expands each record whose key is an ancestor of recordId, descending only into those
        /// ancestors. Returns true when at least one record was collapsed and is now expanded.
        /// </summary>
        private bool ExpandAllParentRecords(IEnumerable tableRecords, string recordId)
        {
            bool expand = false;
            foreach (GridRecord record in tableRecords)
            {
                if (record.PrimaryKeys.Length > 0) // exclude empty node (happens when fill table filter is enabled)
                {
                    // Is subelement of the group
                    bool isSubElement = HierarchyLevelList._IsSubElementOf(recordId, record.PrimaryKeys[0].ToString());
                    // Records on other branches are neither expanded nor descended into.
                    if (isSubElement)
                    {
                        // Records already expanded are left alone and do not count as a change.
                        if (! record.IsExpanded)
                        {
                            record.IsExpanded = true;
                            expand = true;
                        }

                        // Look for another nested sub element
                        if (record.HasNestedTables)
                        {
                            foreach (NestedTable nested in record.NestedTables)
                            {
                                expand |= ExpandAllParentRecords(nested.Records, recordId);
                            }
                        }
                    }
                }
            }

            // False means every ancestor was already open, so the caller skips scrolling.
            return expand;
        }

        /// <summary>
        /// Recursive method collecting Ids of expanded items
        /// </summary>
        /// <param name="tableRecords"></param>
        /// <param name="expandedRecords"></param>
        private void GetExpandedRecords(IEnumerable tableRecords, ref List<string> expandedRecords)
        {
            // Collects the keys of every expanded record at every depth into the shared list;
            // records without a key are skipped together with their nested records.
            if (expandedRecords == null)
            {
                expandedRecords = new List<string>();
            }

            foreach (GridRecord record in tableRecords)
            {
                // Keyless records appear when a fill-table filter is on, and their subtrees are
                // not walked.
                if (record.PrimaryKeys.Length > 0)
                {
                    if (record.IsExpanded)
                    {
                        expandedRecords.Add(record.PrimaryKeys[0].ToString());
                    }

                    // Look for another nested sub element
                    if (record.HasNestedTables)
                    {
                        foreach (NestedTable nested in record.NestedTables)
                        {
                            GetExpandedRecords(nested.Records, ref expandedRecords);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Set directly the scope of visible items of the grid
        ///   Note: this recursive method is not optimal since item have already reached this scope,
        ///  it should be enough to set Expanded recusivly just as Group's are displayed for the first time.
        /// </summary>
        /// <param name="tableRecords"></param>
        /// <param name="recordsToExpand"></param>
        private void SetExpandedRecords(IEnumerable tableRecords, List<string> recordsToExpand)
        {
            // Expands each record whose key is in the list and walks all nested tables; records
            // not in the list keep their current state.
            foreach (GridRecord record in tableRecords)
            {
                if (record.PrimaryKeys.Length > 0)
                {
                    // Only expands, never collapses.
                    if (recordsToExpand.Contains(record.PrimaryKeys[0].ToString()))
                    {
                        record.IsExpanded = true;
                    }

                    // Look for another nested sub element
                    if (record.HasNestedTables)
                    {
                        foreach (NestedTable nested in record.NestedTables)
                        {
                            SetExpandedRecords(nested.Records, recordsToExpand);
                        }
                    }
                }
            }
        }

        #endregion  // Private utility Methods


        #region DEVELOPER'S UTILITY METHODS (MODEL CUSTOMIZATION) -------------

        /// <summary>
        /// Applies the setting's visual styles to the grid and its scrollbars and re-reads the
        /// no-child option. The constructor calls it before any descriptor exists, in which case
        /// table styles are applied later.
        /// </summary>
        private void ApplyTableStyle()
        {
            // The header bar style from the setting becomes the grid's visual style.
            this.GridVisualStyles = m_gridSetting.HeaderBarStyle;

            // exceptions for Tool Box Mode, not linked to headers bar...
            hideNodeWithNoChild = m_gridSetting.HideNodeWithNoChild;

            if(m_gridDescriptor != null)
            {
                m_gridDescriptor.SetTableStyles(m_gridSetting);
            }

            // The scrollbars always use the Office 2007 look, colored by the setting, with the
            // vertical bar shown only when needed.
            this.TableControl.Office2007ScrollBars = true;
            this.TableControl.Office2007ScrollBarsColorScheme = m_gridSetting.ScrollBarStyle;
            this.TableControl.VScrollBehavior = global::Syncfusion.Windows.Forms.Grid.GridScrollbarMode.Automatic;

            // Row heights depend on the grid mode and are only set once the grid is built.
            this.SetRowHeights();
        }

        /// <summary>
        /// Handler for the grid table control field when the VScroll is added or removed, 
        /// 
        /// This handler is not invoked when the grid table control is scrolled.
        /// </summary>
        /// <param name="sender">Object that sent the event.</param>
        /// <param name="e">Event sent when a control is removed from the Control.ControlCollection.</param>
        private void OnControlAddedOrRemoved(object sender, ControlEventArgs e)
        {
            // Resize of the last column needed when a vertical scroll is added/removed (no horizontal scroll)
            // Do not resize columns if the user can scroll to horiziontal direction.
            if (e.Control is VScrollBarCustomDraw)
            {
                // Columns are refitted only for the vertical scrollbar control, and only once the
                // control exists and a descriptor is present.
                if (this.Created)
                {
                    if (m_gridDescriptor != null)
                    {
                        m_gridDescriptor.ResizeAllColumns(e.Control as VScrollBarCustomDraw);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the grid's current-cell border and turns off its list-box row selection, because
        /// selection is drawn and tracked through m_flatTable.SelectCell instead.
        /// </summary>
        private void SetSelectionOptions()
        {
            this.TableModel.Options.ShowCurrentCellBorderBehavior = GridShowCurrentCellBorder.HideAlways;
            this.TableOptions.ListBoxSelectionMode = SelectionMode.None;
        }

        /// <summary>
        /// Build the grouping elements and dictionnaries from the data sources
        /// </summary>
        private void BuildDataSourceTables()
        {
            // Needs both models; otherwise nothing is rebuilt. Builds the node table and full leaf
            // table from the model and recreates the descriptor, leaving the flat table empty
            // until BuildGridView fills it.
            if ((m_dataSourcePM != null) && (m_gridConfigPM != null))
            {
                lock (this)
                {
                    string rootPath = null;

                    // The kernel is fetched once from a FunctionalPanel parent; one given earlier
                    // through SetKernel is kept.
                    if ((m_Kernel == null) && (Parent is FunctionalPanel))
                    {
                        m_Kernel = (IKernel)(Parent as FunctionalPanel).GetPropertyValue("KERNEL");
                    }

                    // Null lists mean no root of that kind; both stay null when an optimized root
                    // id matches nothing of either kind.
                    IList<IGroup> rootGroups = null;
                    IList<IConfiguration> rootConfigurations = null;

                    // Remove event handlers for tables
                    RemoveTableEventHandlers();

                    // Free data source tables
                    ReleaseDataSourceTables();

                    // Create the root node table
                    m_rootTable = new NodeDataTable();

                    // Create the leaf table for flat mode
                    m_flatTable = new LeafDataTable();

                    // Create the node table for hierarchized mode
                    m_nodeTable = new NodeDataTable();

                    // Create the leaf table for hierarchized mode
                    m_leafTable = new LeafDataTable();

                    // Create the specific columns for leaf Tables
                    CreateLeafTableColumns(m_flatTable);
                    // Both leaf tables get the same columns in settings order, so UpdateFlatTable
                    // can copy values by index.
                    CreateLeafTableColumns(m_leafTable);


                    // Retrieve optimized root Group if set
                    if (! string.IsNullOrEmpty(m_gridSetting.OptimizedRootDataSourceId))
                    {
                        // The optimized root is looked up as a group first, then as a
                        // configuration; only that single element and its subtree are loaded.
                        IGroup optGroup = m_dataSourcePM.GetGroup(m_gridSetting.OptimizedRootDataSourceId);
                        if (optGroup != null)
                        {
                            // The root path is the element's parent path, so AddGroup computes the
                            // element's own path as a child of it, the same path it has in a full
                            // load.
                            rootPath = optGroup.Parent.Path;
                            rootGroups = new List<IGroup>();
                            rootGroups.Add(optGroup);
                        }
                        else
                        {
                            // Retrieve optimized root Configuration if set
                            IConfiguration optConfig = m_dataSourcePM.GetConfiguration(m_gridSetting.OptimizedRootDataSourceId);
                            if (optConfig != null)
                            {
                                rootPath = optConfig.Parent.Path;
                                rootConfigurations = new List<IConfiguration>();
                                rootConfigurations.Add(optConfig);
                            }
                        }
                    }

                    // Default root node is the PM itself
                    if (string.IsNullOrEmpty(rootPath))
                    {
                        // With no optimized root, or an unknown one, the model's path is the root
                        // and all root groups and configurations are loaded.
                        rootPath = m_dataSourcePM.Path;
                        
                        // Add every root elements
                        rootGroups = m_dataSourcePM.GetRootGroups();
                        rootConfigurations = m_dataSourcePM.GetRootConfigurations();
                    }

                    // Create HierarchyLevelList
                    m_hierarchyLevelList = new HierarchyLevelList(rootPath);
                   
                    // Add group elements to tables and dictionnaries
                    if (rootGroups != null)
                    {
                        // Groups are added before configurations, and each call recurses into
                        // sub-nodes and parameters.
                        AddGroups(rootGroups, rootPath);
                    }

                    // Add config elements to tables and dictionnaries
                    if (rootConfigurations != null)
                    {
                        AddConfigurations(rootConfigurations, rootPath);
                    }

                    // Complete informations of Column settings
                    m_gridSetting.FilterHeaderSetting = new FilterHeaderSetting(m_imageListGroupBarIcon.Images[(int)eGridButtonImage.Filter], m_imageListGroupBarIcon.Images[(int)eGridButtonImage.FilterInactive], m_flatTable.InnerTable);

                    // Release grid descriptor resources
                    if (m_gridDescriptor != null)
                    {
                        // The old descriptor is released before a new one is created for the
                        // current mode.
                        m_gridDescriptor.Release();
                    }

                    // What is the current grid mode ?
                    if (m_gridSetting.GridMode == eGridMode.Flat)
                    {
                        // Set GridGroupControl data source
                        this.DataSource = m_flatTable.InnerTable;                            

                        // Create grid descriptor
                        m_gridDescriptor = new PSGridDescriptor(this, m_gridSetting);
                    }
                    else if (m_gridSetting.GridMode == eGridMode.Hierarchized)
                    {
                        // Set GridGroupControl data source
                        this.DataSource = m_rootTable.InnerTable;

                        // Create the data sources
                        this.Engine.SourceListSet.Add("ExtPSGridGrouping_NodeTable", m_nodeTable.InnerTable);
                        // The flat table is registered under the leaf source name, so the nested
                        // leaf rows show only the rows copied under the current root.
                        this.Engine.SourceListSet.Add("ExtPSGridGrouping_LeafTable", m_flatTable.InnerTable);

                        // Create grid descriptor
                        m_gridDescriptor = new PSGridDescriptor(this, m_gridSetting, m_hierarchyLevelList);
                    }
                    
                    // The group drop area is hidden, then table options and styles are applied to
                    // the new descriptor.
                    this.ShowGroupDropArea = false;
                    // Assumes a descriptor exists; the grid mode must be Flat or Hierarchized when
                    // models are set.
                    m_gridDescriptor.SetTableOptions();
                    m_gridDescriptor.SetTableStyles(m_gridSetting);
                    

                    // Behavior options for selection
                    SetSelectionOptions();

                    // Define table styles
                    ApplyTableStyle();

                    // Add table event handlers
                    AddTableEventHandlers();
                }
            }
        }

        /// <summary>
        /// Releases and nulls all four tables; GridBuilt is false until BuildDataSourceTables
        /// creates new ones.
        /// </summary>
        private void ReleaseDataSourceTables()
        {
            // Root
            if (m_rootTable != null)
            {
                m_rootTable.Release();
                m_rootTable = null;
            }

            // Flat
            if (m_flatTable != null)
            {
                m_flatTable.Release();
                m_flatTable = null;
            }

            // Hierarchized
            if (m_nodeTable != null)
            {
                m_nodeTable.Release();
                m_nodeTable = null;
            }

            if (m_leafTable != null)
            {
                m_leafTable.Release();
                m_leafTable = null;
            }
        }

        /// <summary>
        /// Needs both models and a displayed set. Rebuilds the root row for the displayed set,
        /// syncs the flat table, rebinds the grid and restores expansion and node hiding.
        /// </summary>
        private void BuildGridView()
        {
            if ((m_dataSourcePM != null) && (m_gridConfigPM != null) && (m_selectedDisplayedDataSet != null))
            {
                // Any edit is cancelled and the current element cleared before the data source
                // changes.
                this.CancelEdit();
                this.Table.CurrentElement = null;

                lock (this)
                {
                    // Save expanded items
                    if (m_rootTable != null && m_rootTable.InnerTable.Rows.Count > 0 && m_gridSetting.GridMode == eGridMode.Hierarchized)
                    {
                        List<string> expandedItemsList = null;
                        // Expansion is saved under the current root row's id, which is the path of
                        // the previously displayed set. Coming back to that set later restores its
                        // expanded records.
                        string viewRootId = m_rootTable.InnerTable.Rows[0]["ExtPSGridGrouping_ItemId"] as string;
                        
                        // Captured before the root table is replaced, while the grid still shows
                        // the old records.
                        GetExpandedRecords(this.Table.Records, ref expandedItemsList);
                        if (m_expandedItems.ContainsKey(viewRootId))
                        {
                            m_expandedItems[viewRootId] = expandedItemsList;
                        }
                        else
                        {
                            m_expandedItems.Add(viewRootId, expandedItemsList);
                        }
                    }                    

                    // Free old data source table
                    if (m_rootTable != null)
                    {
                        m_rootTable.Release();
                        m_rootTable = null;
                    }
                    m_rootTable = new NodeDataTable();

                    // Insert a root row (item to be displayed) in the node data source table
                    DataRow rootRow = m_rootTable.AddRow(m_selectedDisplayedDataSet.Path, null, m_selectedDisplayedDataSet.Id);
                    // The root NodeElement is built with the label attribute; unlike AddGroup, no
                    // model event handlers are attached to it.
                    rootRow["ExtPSGridGrouping_NodeElement"] = new NodeElement(rootRow, m_selectedDisplayedDataSet, m_selectedDisplayedDataSet.Path, 
                                                                             m_gridSetting.GroupBarSettings, m_selectedDisplayedDataSetLabel);

                    // Null means a full resync: every flat row outside the new root is removed and
                    // every leaf row under it is added.
                    UpdateFlatTable(null);

                    // What is the current grid mode ?
                    if (m_gridSetting.GridMode == eGridMode.Flat)
                    {
                        // Set GridGroupControl data source
                        this.DataSource = m_flatTable.InnerTable;
                    }
                    else if (m_gridSetting.GridMode == eGridMode.Hierarchized)
                    {                        
                        // Set GridGroupControl data source
                        this.DataSource = m_rootTable.InnerTable;

                        // Create the data sources
                        this.Engine.SourceListSet.Add("ExtPSGridGrouping_NodeTable", m_nodeTable.InnerTable);
                        // The data sources are re-registered after rebinding so the nested tables
                        // exist for the new root table.
                        this.Engine.SourceListSet.Add("ExtPSGridGrouping_LeafTable", m_flatTable.InnerTable);
                        
                        // Define whether or not the expand/collapse button has to be displayed
                        hasGroupBars = false;
                        // The whole model as displayed set is neither group nor configuration, so
                        // hasGroupBars stays false.
                        if (m_selectedDisplayedDataSet is IGroup)
                        {
                            IGroup group = (IGroup) m_selectedDisplayedDataSet;
                            if (group.GetSubgroups().Count > 0)
                            {
                                hasGroupBars = true;
                            }
                        }
                        if (m_selectedDisplayedDataSet is IConfiguration)
                        {
                            IConfiguration config = (IConfiguration)m_selectedDisplayedDataSet;
                            if (config.GetSubConfigurations().Count > 0)
                            {
                                hasGroupBars = true;
                            }
                        }
                    }

                    // Resize all columns if grid is already built
                    if (this.Created)
                    {
                        // Columns are refitted to the client width only once the control has been
                        // created.
                        if (m_gridDescriptor != null)
                        {
                            m_gridDescriptor.ResizeAllColumns(this.ClientSize.Width);
                        }
                    }

                    // Update grid descriptor
                    UpdateGridDescriptor();
                    if(m_gridDescriptor != null)
                    {
                        // The current sort is written back so it is reapplied to the new rows.
                        m_gridDescriptor.SetSortedColumn(m_gridDescriptor.GetSortedColumn());
                    }

                    // Update HideRows for Hierarchized Mode
                    if (m_gridSetting.GridMode == eGridMode.Hierarchized)
                    {
                        // Restore expanded items
                        if (m_expandedItems.ContainsKey(m_selectedDisplayedDataSet.Path))
                        {
                            // Restores the expansion saved under the new set's path; a set shown
                            // for the first time has nothing saved.
                            SetExpandedRecords(this.Table.Records, m_expandedItems[m_selectedDisplayedDataSet.Path]);
                        }

                        // Selected dataset is expanded
                        if (this.Table.Records.Count > 0)
                        {
                            // The root record is expanded together with its nested tables so the
                            // first level is always visible.
                            this.Table.Records[0].SetExpanded(true, true, true);
                        }

                        // Update HideNode rows
                        foreach (DataRow row in m_nodeTable.InnerTable.Rows)
                        {
                            // Nodes whose hide status is set are filtered again, since they are
                            // rebuilt visible.
                            NodeElement node = row["ExtPSGridGrouping_NodeElement"] as NodeElement;
                            if (node != null)
                            {
                                if (node.HideNodeStatus)
                                {
                                    this.HideNode(node.Id);
                                }
                            }
                        }


                        if (hideNodeWithNoChild == true)
                        {
                            // No-child hiding runs last, after the status-based hiding.
                            HideRootNodesWithNoChild();                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Syncs the flat table for one changed path and refreshes the descriptor only when rows
        /// were added or removed.
        /// </summary>
        private void UpdateGrid(string changedId)
        {
            bool updateDataSource = UpdateFlatTable(changedId);

            if (updateDataSource)
            {
                UpdateGridDescriptor();
            }
        }

        /// <summary>
        /// The descriptor is updated with the current column sizes, so user widths are kept.
        /// </summary>
        private void UpdateGridDescriptor()
        {
            if (m_gridSetting != null && m_gridDescriptor != null)
            {
                m_gridDescriptor.UpdateDescriptor(m_gridSetting, m_gridDescriptor.GetColumnSize());
            }
        }

        /// <summary>
        /// Brings m_flatTable in line with m_leafTable for the current root path and returns
        /// whether rows changed. It does nothing when changedId is set and lies outside the root.
        /// </summary>
        private bool UpdateFlatTable(string changedId)
        {
            bool dataSourceChanged = false;

            // The root row's item id is the displayed set's path, used for every under-root test.
            string rootPath = m_rootTable.InnerTable.Rows[0]["ExtPSGridGrouping_ItemId"] as string;

            // An empty id means the change could be anywhere, so both passes run.
            if (string.IsNullOrEmpty(changedId) || HierarchyLevelList._IsSubElementOf(changedId, rootPath))
            {
                // Rows to add are keyed by the string form of their rank, so they are added in
                // that string order.
                SortedDictionary<string, DataRow> tempDictionary = new SortedDictionary<string, DataRow>();

                // Removing of rows not corresponding anymore
                foreach (RowDescriptor descriptor in m_flatTable.RowDescriptors)
                {
                    DataRow row = m_leafTable.FindRow(descriptor.Id);
                    if(row != null)
                    {
                        // A leaf row with an empty parent id counts as detached and its flat copy
                        // is removed.
                        if(string.IsNullOrEmpty((string)row["ExtPSGridGrouping_ParentId"]))
                        {
                            row = null;
                        }
                    }
                    
                    // A flat row is removed when it is no longer under the root or has no live
                    // leaf row behind it.
                    if (HierarchyLevelList._IsSubElementOf(descriptor.Id, rootPath) == false || row == null)
                    {
                        // Flat mode passes an extra true to RemoveRow; hierarchized mode uses the
                        // one-argument call.
                        if (m_gridSetting.GridMode == eGridMode.Flat)
                            m_flatTable.RemoveRow(descriptor.Id, true);
                        else if (m_gridSetting.GridMode == eGridMode.Hierarchized)
                            m_flatTable.RemoveRow(descriptor.Id);

                        dataSourceChanged = true;
                    }    
                }


                // Add missing rows corresponding to the rootNode
                foreach (DataRow row in m_leafTable.InnerTable.Rows)
                {
                    DataRow findRow = m_flatTable.FindRow((string)row["ExtPSGridGrouping_ItemId"]);
                    if (HierarchyLevelList._IsSubElementOf((string)row["ExtPSGridGrouping_ItemId"], rootPath) && (!string.IsNullOrEmpty((string) row["ExtPSGridGrouping_ParentId"])))
                    {
                        if (findRow == null || string.IsNullOrEmpty((string)findRow["ExtPSGridGrouping_ParentId"]))
                        {
                            // A leaf row is added when it is under the root, attached to a parent,
                            // and either missing from the flat table or present there only as a
                            // detached copy.
                            tempDictionary.Add(row["ExtPSGridGrouping_Rank"].ToString(), row);
                            dataSourceChanged = true;
                        }
                    }

                }

                // Rows are appended in rank order with their id, parent id and name.
                foreach (DataRow row in tempDictionary.Values)
                {
                    DataRow addRow = m_flatTable.AddRow(row["ExtPSGridGrouping_ItemId"] as string, row["ExtPSGridGrouping_ParentId"] as string,
                                                             row["ExtPSGridGrouping_Name"] as string);

                    // The flat row stores the same cell dictionary value as the leaf row, so both
                    // rows reach the same CellElement objects.
                    addRow["ExtPSGridGrouping_RowDictionary"] = row["ExtPSGridGrouping_RowDictionary"];

                    // Column values start after the internal columns and follow the settings
                    // order, matching CreateLeafTableColumns.
                    int index = m_leafTable.InternalColumnsCount;

                    RowCellDictionary currentDict = addRow["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                    string id = addRow["ExtPSGridGrouping_ItemId"] as string;

                    foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
                    {
                        CellElement element = currentDict.Dictionary[colSetting.Id];

                        if (element.EditValue != null)
                        {
                            addRow[index] = element.EditValue;
                        }
                        else
                        {
                            addRow[index] = DBNull.Value;
                        }
                        index++;
                    }

                    // The hide rules are applied to each new row. Because the DataRow is passed,
                    // the root no-child pass is skipped per row.
                    this.ProcessHideRow(id, addRow);
                }

                // Default widths are recomputed after any change, and also when the flat table is
                // empty so the headers alone set the widths.
                if (dataSourceChanged || m_flatTable.InnerTable.Rows.Count == 0)
                {
                    using (Graphics g = this.CreateGraphics())
                    {
                        Dictionary<string, int> columnLabelWidthDict = new Dictionary<string, int>();
                        foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
                        {
                            // Keys.W adds the text "W" as padding: a label "Name" is measured as
                            // "NameW".
                            columnLabelWidthDict.Add(colSetting.Id, (int)g.MeasureString(colSetting.Label + Keys.W, this.Font).Width);// add width to be sure to display
                        }

                        foreach (DataRow row in m_flatTable.InnerTable.Rows)
                        {
                            RowCellDictionary rowDict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                            CalculateColumnsDefaultWidth(g, columnLabelWidthDict, rowDict);
                        }

                        if(m_flatTable.InnerTable.Rows.Count == 0)
                        {
                            // With no rows, each column is measured with an empty value and its
                            // label width.
                            CalculateColumnsDefaultWidth(g, columnLabelWidthDict, null);
                        }
                    }
                }
            }
            return dataSourceChanged;
        }

        /// <summary>
        /// Measures each column's displayed text with one extra "W" and passes it, with the label
        /// width, to the column setting. A null dictionary or null text is measured as an empty
        /// string.
        /// </summary>
        private void CalculateColumnsDefaultWidth(Graphics g, Dictionary<string, int> columnLabelWidthDict, RowCellDictionary rowDict)
        {
            foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
            {
                string str = null;
                if (rowDict != null)
                {
                    str = rowDict.Dictionary[colSetting.Id].DisplayValue; // Get string value or empty
                }
                if (str == null) str = string.Empty;

                // Uses the control's font, the same one used for the labels.
                colSetting.CalculateDefaultWidth((int)g.MeasureString(str + Keys.W, this.Font).Width, columnLabelWidthDict[colSetting.Id]);
            }
        }

        /// <summary>
        /// Hides the row when any cell's HideRow flag is set and shows it otherwise, so a hide
        /// filter set earlier through HideRow is removed when no cell asks for hiding. Rows not in
        /// the flat table are ignored.
        /// </summary>
        private void ProcessHideRow(string rowId, DataRow dataRow)
        {
            bool searchDataRow = false;
            // Without a DataRow, the row is looked up by id, and that case alone later re-runs
            // no-child hiding.
            if (dataRow == null)
            {
                searchDataRow = true;
                dataRow = m_flatTable.FindRow(rowId);
            }
            if (dataRow != null)
            {
                RowCellDictionary currentDict = dataRow["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                bool hideRow = false;
                foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
                {
                    CellElement element = currentDict.Dictionary[colSetting.Id];
                    // A single cell with the flag set is enough to hide the row.
                    hideRow = hideRow || element.HideRow;
                }

                if (hideRow)
                {
                    this.HideRow(new RowDescriptor(rowId));
                }
                else
                {
                    // Showing removes any item-id filter for this row.
                    this.ShowRow(new RowDescriptor(rowId));
                }

                // Only event-driven calls re-evaluate the root nodes; the bulk path in
                // UpdateFlatTable skips it.
                if (hideNodeWithNoChild && searchDataRow)
                {
                    HideRootNodesWithNoChild();
                }
            }
        }
        #endregion // PRIVATE

        #region PRIVATE TREE MANAGEMENT ---------------------------------------

        /// <summary>
        /// Adds each group and its subtree under the same parent path.
        /// </summary>
        private void AddGroups(IList<IGroup> list, string parentPath)
        {
            foreach (IGroup group in list)
            {
                AddGroup(group, parentPath);
            }
        }

        /// <summary>
        /// Creates the node row and NodeElement for a group, subscribes to its model events and
        /// records its level. It then recurses into subgroups and parameters and returns the
        /// group's absolute path.
        /// </summary>
        private string AddGroup(IGroup group, string parentPath)
        {
            // The absolute path from the group id and parent path is the row's item id, and every
            // later lookup of this node uses it.
            string path = HierarchyLevelList._GetGroupAbsolutePath(group.Id, parentPath);
   
            DataRow row = m_nodeTable.AddRow(path, parentPath, group.Id);
            NodeElement element = new NodeElement(row, group, path, m_gridSetting.GroupBarSettings);
            row["ExtPSGridGrouping_Name"] = element.Name;
            row["ExtPSGridGrouping_NodeElement"] = element;
            
            // Events registerings
            element.OnNodeCleared += new NodeElement.NodeCleared(nodeElement_OnNodeCleared);
            element.OnNodeParameterAdded += new NodeElement.NodeParameterAdded(nodeElement_OnNodeParameterAdded);
            element.OnNodeParameterRemoved += new NodeElement.NodeParameterRemoved(nodeElement_OnNodeParameterRemoved);
            element.OnNodeSubNodeAdded += new NodeElement.NodeSubNodeAdded(nodeElement_OnNodeSubNodeAdded);
            element.OnNodeSubNodeRemoved += new NodeElement.NodeSubNodeRemoved(nodeElement_OnNodeSubNodeRemoved);
            element.OnNodeHideStatusChanged += new NodeElement.NodeHideStatusChanged(nodeElement_OnNodeHideStatusChanged);

            // Stored so Dispose can unsubscribe and release the node.
            this.nodeEltList.Add(element);

            // The level must be recorded before the children are added, because their paths extend
            // it.
            m_hierarchyLevelList.AddLevel(path);

            // Subgroups are added before parameters, and each subgroup recurses in turn.
            IList<IGroup> subGroups = group.GetSubgroups();
            if (subGroups != null)
            {
                AddGroups(subGroups, path);
            }

            IList<IParameter> parameters = group.GetParameters();
            if (parameters != null)
            {
                AddParameters(parameters, path);
            }

            // The returned path lets callers resync only this subtree.
            return path;
        }

        /// <summary>
        /// Detaches the group's node row by clearing its parent id and drops its direct children.
        /// The row itself stays, and the computed path is returned even when no row existed.
        /// </summary>
        private string RemoveGroup(IGroup group, string parentPath)
        {
            string path = HierarchyLevelList._GetGroupAbsolutePath(group.Id, parentPath);
            DataRow row = m_nodeTable.FindRow(path);
            if(row != null)
            {
                // An empty parent id marks the row as detached.
                row["ExtPSGridGrouping_ParentId"] = string.Empty;
                ClearNode(path);
            }

            // Returned so UpdateGrid can sync the flat table for this path.
            return path;
        }

        private void AddConfigurations(IList<IConfiguration> list, string parentPath)
        {
            foreach (IConfiguration config in list)
            {
                AddConfiguration(config, parentPath);
            }
        }
        
        /// <summary>
        /// Same as AddGroup for a configuration, using the configuration path format and recursing
        /// into subconfigurations; the NodeElement is not added to nodeEltList.
        /// </summary>
        private string AddConfiguration(IConfiguration config, string parentPath)
        {
            string path = HierarchyLevelList._GetConfigAbsolutePath(config.Id, parentPath);

            DataRow row = m_nodeTable.AddRow(path, parentPath, config.Id);
            NodeElement element = new NodeElement(row, config, path, m_gridSetting.GroupBarSettings);
            row["ExtPSGridGrouping_Name"] = element.Name;
            row["ExtPSGridGrouping_NodeElement"] = element;

            // Events registerings
            element.OnNodeCleared += new NodeElement.NodeCleared(nodeElement_OnNodeCleared);
            element.OnNodeParameterAdded += new NodeElement.NodeParameterAdded(nodeElement_OnNodeParameterAdded);
            element.OnNodeParameterRemoved += new NodeElement.NodeParameterRemoved(nodeElement_OnNodeParameterRemoved);
            element.OnNodeSubNodeAdded += new NodeElement.NodeSubNodeAdded(nodeElement_OnNodeSubNodeAdded);
            element.OnNodeSubNodeRemoved += new NodeElement.NodeSubNodeRemoved(nodeElement_OnNodeSubNodeRemoved);
            element.OnNodeHideStatusChanged += new NodeElement.NodeHideStatusChanged(nodeElement_OnNodeHideStatusChanged);

            m_hierarchyLevelList.AddLevel(path);

            IList<IConfiguration> subConfig = config.GetSubConfigurations();
            if (subConfig != null)
            {
                AddConfigurations(subConfig, path);
            }

            IList<IParameter> parameters = config.GetParameters();
            if (parameters != null)
            {
                AddParameters(parameters, path);
            }

            return path;
        }

        /// <summary>
        /// Same as RemoveGroup for a configuration path: the row is detached and its direct
        /// children are dropped.
        /// </summary>
        private string RemoveConfiguration(IConfiguration config, string parentPath)
        {
            string path = HierarchyLevelList._GetConfigAbsolutePath(config.Id, parentPath);
            
            DataRow row = m_nodeTable.FindRow(path);
            if (row != null)
            {
                row["ExtPSGridGrouping_ParentId"] = string.Empty;
                ClearNode(path);
            }

            return path;
        }

        /// <summary>
        /// Adds each parameter as a leaf row under the same parent path.
        /// </summary>
        private void AddParameters(IList<IParameter> list, string parentPath)
        {
            foreach (IParameter param in list)
            {
                AddParameter(param, parentPath);
            }
        }

        /// <summary>
        /// Creates a leaf row for the parameter with a fresh cell dictionary and one cell per
        /// column, and registers the path as a leaf level.
        /// </summary>
        private string AddParameter(IParameter param, string parentPath)
        {
            string path = HierarchyLevelList._GetParameterAbsolutePath(param.Id, parentPath);
            RowCellDictionary dict = new RowCellDictionary();
            
            // Added to m_leafTable only; UpdateFlatTable decides whether it reaches the flat
            // table.
            DataRow row = m_leafTable.AddRow(path, parentPath, param.Id);
            row["ExtPSGridGrouping_RowDictionary"] = dict;

            CreateRowCells(param, path, dict, row);

            // The true argument marks the path as a leaf level in the hierarchy list.
            m_hierarchyLevelList.AddLevel(path, true);

            return path;
        }

        /// <summary>
        /// Creates one CellElement per configured column, subscribes this control to its four
        /// events and writes its initial value into the row.
        /// </summary>
        private void CreateRowCells(IParameter param, string paramPath, RowCellDictionary rowDict, DataRow dataRow)
        {
            // Cell values start after the table's internal columns, in settings order.
            int index = m_leafTable.InternalColumnsCount;
            foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
            {
                // Every cell is created with the TextBox type name for both type arguments.
                string cellTypeName = global::Syncfusion.Windows.Forms.Grid.GridCellTypeName.TextBox;
                CellElement element = null;
                element = new CellElement(paramPath, colSetting.Id, param, colSetting, global::Syncfusion.Windows.Forms.Grid.GridCellTypeName.TextBox, cellTypeName, new GetServicesManagerExecuteInternalService(this.GetServicesManagerExecuteInternalService));

                // These handlers re-post to the UI thread, so cells may raise events from any
                // thread.
                element.BeforeStateTransition += new EventHandler<StateTransitionEventArgs>(Cell_BeforeStateTransition);
                element.AfterStateTransition += new EventHandler<StateTransitionEventArgs>(Cell_AfterStateTransition);
                element.EditValueChanged += new EventHandler<CellValueChangedEventArgs>(Cell_EditValueChanged);
                element.HideRowChanged += new EventHandler<HideRowChangedEventArgs>(Cell_HideRowChanged);

                rowDict.Dictionary.Add(colSetting.Id, element);

                // A null edit value is stored as DBNull so the column holds no value.
                if (element.EditValue != null)
                {
                    dataRow[index] = element.EditValue;
                }
                else
                {
                    dataRow[index] = DBNull.Value;
                }
                index++;
            }
        }

        /// <summary>
        /// Removes only the leaf row. UpdateGrid then removes the flat copy because its leaf row is
        /// gone.
        /// </summary>
        private string RemoveParameter(IParameter param, string parentPath)
        {
            string path = HierarchyLevelList._GetParameterAbsolutePath(param.Id, parentPath);

            // The path is rebuilt from the id and parent path, matching the path AddParameter
            // created.
            m_leafTable.RemoveRow(path);

            return path;
        }

        /// <summary>
        /// Removes the node and leaf rows whose parent id equals nodeId; rows deeper down keep
        /// theirs.
        /// </summary>
        private void ClearNode(string nodeId)
        {
            // Node children go first, then leaf children; both use the parent-id selection.
            RowDescriptorCollection nodeRows = m_nodeTable.SelectRowFromParentId(nodeId);
            foreach (RowDescriptor desc in nodeRows)
            {
                m_nodeTable.RemoveRow(desc.Id);
            }

            // Leaf rows removed here drop out of the flat table at the next UpdateFlatTable.
            RowDescriptorCollection leafRows = m_leafTable.SelectRowFromParentId(nodeId);
            foreach (RowDescriptor desc in leafRows)
            {
                m_leafTable.RemoveRow(desc.Id);
            }
        }
        #endregion // Private Tree Management


        #region ADDITIONAL METHODS --------------------------------------------

        /// <summary>
        /// Insert columns to the grid style table:
        ///   Create the dictionary for the path items indexed by columns.
        /// </summary>
        /// <param name="dataTable">Data table</param>
        private void CreateLeafTableColumns(LeafDataTable dataTable)
        {
            // Create columns
            foreach (ColumnSetting colSetting in m_gridSetting.ColumnSettings)
            {
                // Adds a string column named after each column id, in settings order; existing
                // columns are kept.
                DataColumn col = dataTable.InnerTable.Columns[colSetting.Id];
                if (col == null)
                {
                    col = dataTable.InnerTable.Columns.Add(colSetting.Id);
                }
            }
        }

        /// <summary>
        /// Builds the node button info stored in the style Tag: indentation, enabled state and the
        /// arrow image, from the node's level relative to the root and its expanded state.
        /// Non-record rows get no button.
        /// </summary>
        private void SetNodeButtonStyle(GridTableCellStyleInfo style)
        {
            if (Element.IsRecord(style.TableCellIdentity.DisplayElement))
            {
                NodeButtonStaticInfo button = new NodeButtonStaticInfo();

                // Determine the indentation level
                Record record = Element.GetRecord(style.TableCellIdentity.DisplayElement);
                string id = record.PrimaryKeys[0].ToString();

                // Is group node with only subgroup
                bool parameterLess = false;
                // Levels come from the hierarchy list for the node path and for the root node.
                int nodeLevel = m_hierarchyLevelList.GetRelativeLevelFromPath(id);
                NodeElement rootNode = m_rootTable.InnerTable.Rows[0]["ExtPSGridGrouping_NodeElement"] as NodeElement;
                int rootLevel = m_hierarchyLevelList.GetRelativeLevelFromPath(rootNode.Id);
                // Nodes one level below the root are direct children of the displayed set and use
                // the "Level" arrow images.
                if (nodeLevel - rootLevel == 1)
                {
                    parameterLess = true;
                }

                // Define indentation level
                button.FlatStyle = true;
                // The root row gets indent 0 and a disabled button. A node at root level + 1 gets
                // indent 0, and root level + 2 gets indent 1: with the root at level 2, a level-4
                // node is indented 4 - 2 - 1 = 1.
                if (nodeLevel == rootLevel)
                {
                    button.Indent = 0;
                    button.Enabled = false;
                }
                else
                {
                    // Indentation grows by one per level below the direct children.
                    button.Indent = nodeLevel - rootLevel - 1;
                    button.Enabled = true;
                }

                // Define button image
                if (record.IsExpanded)
                {
                    // Expanded first-level nodes show DownLevel; deeper ones show Down.
                    if (parameterLess)
                    {
                        button.ButtonImage = m_imageListGroupBarIcon.Images[(int)eGridButtonImage.DownLevel];
                    }
                    else
                    {
                        button.ButtonImage = m_imageListGroupBarIcon.Images[(int)eGridButtonImage.Down];
                    }
                }
                else
                {
                    if (parameterLess)
                    {
                        button.ButtonImage = m_imageListGroupBarIcon.Images[(int)eGridButtonImage.RightLevel];
                    }
                    else
                    {
                        button.ButtonImage = m_imageListGroupBarIcon.Images[(int)eGridButtonImage.Right];
                    }
                }
                // Stored in the style's Tag for the node button cell type.
                style.Tag = button;
            }
        }

        /// <summary>
        /// Applies the node's own style when it names a font and a positive size. Otherwise
        /// last-level nodes get a flat fill and other nodes a gradient, both from the group bar
        /// colors. The button style is set in every case.
        /// </summary>
        private void SetNodeStyle(NodeElement node, GridTableCellStyleInfoEventArgs e)
        {
            if (node != null)
            {
                bool defaultStyle = true;
                StyleDefinitionSetting style = node.Style;

                SetNodeButtonStyle(e.Style);
                
                if (style != null)
                {
                    // A style with no font name or a size of 0 counts as no style.
                    if (style.FontName != string.Empty && style.FontSize > 0)
                    {
                        defaultStyle = false;
                    }
                }
                
                
                if (defaultStyle == false)
                {
                    // Set custom styles
                    e.Style.BackColor = style.BackColor;
                    e.Style.TextColor = style.FontColor;
                    e.Style.Font.Facename = style.FontName;
                    e.Style.Font.Bold = style.Bold;
                    e.Style.Font.Italic = style.Italic;
                    e.Style.Font.Size = style.FontSize;
                }
                else if (m_gridSetting != null)
                {
                    // Set defaults styles depending on node's hierarchy  (blue pattern)
                    if (m_hierarchyLevelList.IsLastLevel(node.Id))
                    {
                        // Last-level nodes use a solid main-color fill.
                        e.Style.Interior = new BrushInfo(m_gridSetting.GroupBarMainColor);
                    }
                    else
                    {
                        // Other nodes use a backward diagonal gradient from main to dark color.
                        e.Style.Interior = new BrushInfo(GradientStyle.BackwardDiagonal, m_gridSetting.GroupBarMainColor, m_gridSetting.GroupBarDarkColor);
                    }
                }

                // Marks the node so it is known its style was applied at least once.
                node.IsStyleApplied = true;
            }
        }
        
        
        // Specific treatement for Hierarchized mode with group bars... Style problem of Syncfusion?
        private void SetRowHeights()
        {
            // Only runs on a built grid.
            if (this.GridBuilt)
            {
                if (m_gridSetting.GridMode == eGridMode.Hierarchized)
                {
                    // In hierarchized mode, row 0 is set to height 0.
                    this.TableControl.Model.RowHeights.SetRange(0, 0, 0); // Specific treatement for Hierarchized mode
                }
                else
                {
                    // In flat mode, row 0 is fitted to its content.
                    this.TableControl.Model.RowHeights.ResizeToFit(GridRangeInfo.Rows(0, 0));
                }
            }
        }


        // Individualize grid callback methods to track events
        private void AddTableEventHandlers()
        {
            // Registers every grid, table and setting handler. It must run after the tables are
            // created, because the ColumnChanged handler binds to the current flat table object,
            // and it is paired with RemoveTableEventHandlers.
            this.TableControlPrepareViewStyleInfo += new GridTableControlPrepareViewStyleInfoEventHandler(this.ExtPSGridGrouping_TableControlPrepareViewStyleInfo);
            this.TableControlDrawCellDisplayText += new GridTableControlDrawCellDisplayTextEventHandler(this.ExtPSGridGrouping_TableControlDrawCellDisplayText);
            this.TableControlDrawCell += new GridTableControlDrawCellEventHandler(this.ExtPSGridGrouping_TableControlDrawCell);
            this.TableControlCurrentCellStartEditing += new GridTableControlCancelEventHandler(this.ExtPSGridGrouping_TableControlCurrentCellStartEditing);
            this.TableControlCurrentCellEditingComplete += new GridTableControlEventHandler(this.ExtPSGridGrouping_TableControlCurrentCellEditingComplete); 
            this.TableControlCheckBoxClick += new GridTableControlCellClickEventHandler(this.ExtPSGridGrouping_TableControlCheckBoxClick);
            this.TableControlCurrentCellChanging += new GridTableControlCancelEventHandler(this.ExtPSGridGrouping_TableControlCurrentCellChanging);
            this.TableControlCurrentCellChanged += new GridTableControlEventHandler(this.ExtPSGridGrouping_TableControlCurrentCellChanged);
            this.TableControlCellButtonClicked += new GridTableControlCellButtonClickedEventHandler(this.ExtPSGridGrouping_TableControlCellButtonClicked);
            this.TableControlCellClick += new GridTableControlCellClickEventHandler(this.ExtPSGridGrouping_TableControlCellClick);
            this.TableModel.ClipboardCopy += new GridCutPasteEventHandler(this.TableModel_ClipboardCopy);
            this.TableControlKeyDown += new GridTableControlKeyEventHandler(this.ExtPSGridGrouping_TableControlKeyDown);
            this.QueryCellStyleInfo += new GridTableCellStyleInfoEventHandler(this.ExtPSGridGrouping_QueryCellStyleInfo);

            // Bound to the flat table instance current at this point; a new table needs this
            // method to run again.
            m_flatTable.InnerTable.ColumnChanged += new DataColumnChangeEventHandler(this.m_flatTable_ColumnChanged);
            m_gridSetting.GridModeChanged += new PSGridSetting.GridModeChangedEventHandler(this.m_gridSetting_GridModeChanged);

            // Vertical scrollbar appearance and removal trigger a column refit.
            this.TableControl.ControlAdded += new ControlEventHandler(this.OnControlAddedOrRemoved);
            this.TableControl.ControlRemoved += new ControlEventHandler(this.OnControlAddedOrRemoved);
        }

        /// <summary>
        /// A checkbox in customized editing does not go through StartEditing, so the edited state
        /// is set here; a refusal cancels the current-cell change.
        /// </summary>
        private void ExtPSGridGrouping_TableControlCurrentCellChanging(object sender, GridTableControlCancelEventArgs e)
        {
            // Only checkbox renderers in customized editing are handled; other cells pass through.
            if ((e.TableControl.CurrentCell != null) &&
                (e.TableControl.CurrentCell.Renderer is CheckBoxCellRenderer) &&
                ((CheckBoxCellRenderer)e.TableControl.CurrentCell.Renderer).IsInCustomizedEditing)
            {
                this.currentCellInEditing = m_flatTable.GetCell(e.TableControl, e.TableControl.CurrentCell.RowIndex, e.TableControl.CurrentCell.ColIndex);

                if (this.currentCellInEditing != null)
                {
                    if (!this.currentCellInEditing.SetEditedState(true))
                    {
                        e.Inner.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Indicates when the current cell has changed
        /// CheckBoxCell current state never calls ExtPSGridGrouping_TableControlCurrentCellEditingComplete() 
        /// so we call this method to finish the edition.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param>
        private void ExtPSGridGrouping_TableControlCurrentCellChanged(object sender, GridTableControlEventArgs e)
        {
            // Checkbox cells never raise EditingComplete, so the edited state set in
            // CurrentCellChanging is cleared when the current cell moves.
            if ((e.TableControl.CurrentCell != null) &&
                e.TableControl.CurrentCell.Renderer.CurrentStyle.CellType == global::Syncfusion.Windows.Forms.Grid.GridCellTypeName.CheckBox)
            {
                if(currentCellInEditing != null && currentCellInEditing.IsEdited)
                {
                    currentCellInEditing.SetEditedState(false);
                }
            }
        }

        /// <summary>
        /// Remove grid callback methods
        /// </summary>
        private void RemoveTableEventHandlers()
        {
            // Called from BuildDataSourceTables and Dispose before the tables are released, while
            // m_flatTable still refers to the table its handler was attached to.
            m_gridSetting.GridModeChanged -= new PSGridSetting.GridModeChangedEventHandler(m_gridSetting_GridModeChanged);

            if(m_flatTable != null)
            {
                // A null flat table skips only this removal.
                m_flatTable.InnerTable.ColumnChanged -= new DataColumnChangeEventHandler(this.m_flatTable_ColumnChanged);
            }
            this.QueryCellStyleInfo -= new GridTableCellStyleInfoEventHandler(this.ExtPSGridGrouping_QueryCellStyleInfo);
            this.TableModel.ClipboardCopy -= new GridCutPasteEventHandler(this.TableModel_ClipboardCopy);
            this.TableControlKeyDown -= new GridTableControlKeyEventHandler(this.ExtPSGridGrouping_TableControlKeyDown);
            this.TableControlPrepareViewStyleInfo -= new GridTableControlPrepareViewStyleInfoEventHandler(this.ExtPSGridGrouping_TableControlPrepareViewStyleInfo);
            this.TableControlDrawCellDisplayText -= new GridTableControlDrawCellDisplayTextEventHandler(this.ExtPSGridGrouping_TableControlDrawCellDisplayText);
            this.TableControlDrawCell -= new GridTableControlDrawCellEventHandler(this.ExtPSGridGrouping_TableControlDrawCell);
            this.TableControlCurrentCellStartEditing -= new GridTableControlCancelEventHandler(this.ExtPSGridGrouping_TableControlCurrentCellStartEditing);
            this.TableControlCurrentCellEditingComplete -= new GridTableControlEventHandler(this.ExtPSGridGrouping_TableControlCurrentCellEditingComplete); 
            this.TableControlCheckBoxClick -= new GridTableControlCellClickEventHandler(this.ExtPSGridGrouping_TableControlCheckBoxClick);
            this.TableControlCurrentCellChanging -= new GridTableControlCancelEventHandler(this.ExtPSGridGrouping_TableControlCurrentCellChanging);
            this.TableControlCurrentCellChanged -= new GridTableControlEventHandler(this.ExtPSGridGrouping_TableControlCurrentCellChanged);
            this.TableControlCellButtonClicked -= new GridTableControlCellButtonClickedEventHandler(this.ExtPSGridGrouping_TableControlCellButtonClicked);
            this.TableControlCellClick -= new GridTableControlCellClickEventHandler(this.ExtPSGridGrouping_TableControlCellClick);
            this.TableControl.ControlAdded -= new ControlEventHandler(this.OnControlAddedOrRemoved);
            this.TableControl.ControlRemoved -= new ControlEventHandler(this.OnControlAddedOrRemoved);
        }
        #endregion // Additional
        

        /// <summary>
        /// Creates the image list from resources with its six icon keys in the order
        /// eGridButtonImage expects, builds the context menu with its copy item, and hooks the font
        /// and fore color handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.ExtPSGridGrouping));
            this.m_imageListGroupBarIcon = new System.Windows.Forms.ImageList(this.components);
            this.m_contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this)).BeginInit();
            this.SuspendLayout();
            // 
            // m_imageListGroupBarIcon
            // 
            this.m_imageListGroupBarIcon.ImageStream = ((System.Windows.Forms.ImageListStreamer) (resources.GetObject("m_imageListGroupBarIcon.ImageStream")));
            this.m_imageListGroupBarIcon.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageListGroupBarIcon.Images.SetKeyName(0, "RightLevel.ico");
            this.m_imageListGroupBarIcon.Images.SetKeyName(1, "DownLevel.ico");
            this.m_imageListGroupBarIcon.Images.SetKeyName(2, "Right.ico");
            this.m_imageListGroupBarIcon.Images.SetKeyName(3, "Down.ico");
            this.m_imageListGroupBarIcon.Images.SetKeyName(4, "Filter.ico");
            this.m_imageListGroupBarIcon.Images.SetKeyName(5, "");
            // 
            // m_contextMenuStrip
            // 
            this.m_contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_copyToolStripMenuItem});
            this.m_contextMenuStrip.Name = "m_contextMenuStrip";
            resources.ApplyResources(this.m_contextMenuStrip, "m_contextMenuStrip");
            // 
            // m_copyToolStripMenuItem
            // 
            resources.ApplyResources(this.m_copyToolStripMenuItem, "m_copyToolStripMenuItem");
            this.m_copyToolStripMenuItem.Name = "m_copyToolStripMenuItem";
            this.m_copyToolStripMenuItem.Click += new System.EventHandler(this.m_copyToolStripMenuItem_Click);
            // 
            // ExtPSGridGrouping
            // 
            this.ContextMenuStrip = this.m_contextMenuStrip;
            this.PSText.AttributeName = "";
            this.PSText.AttributeType = "";
            this.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.ForeColorChanged += new System.EventHandler(this.ExtPSGridGrouping_ForeColorChanged);
            this.FontChanged += new System.EventHandler(this.ExtPSGridGrouping_FontChanged);
            this.m_contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) (this)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Reads the hide-row element named by the first column that has one and returns true as
        /// soon as one parameter has that element reading false. Parameters where the element
        /// cannot be read are skipped, and when no column names an element the result is false.
        /// </summary>
        private bool GetParameterHiddenStatus(IList<IParameter> parameters)
        {
            bool prmHiddenStatus = false;
            eElementType type = eElementType.Property;
            IAttribute currentAttribute = null;
            foreach (ColumnSetting cs in m_gridSetting.ColumnSettings)
            {
                // The loop stops at the first column with a name; the element type and the
                // property holder come from that same column.
                attrName = cs.HideRowElementName;
                if (!string.IsNullOrEmpty(attrName))
                {
                    type = cs.HideRowElementType;
                    // For property elements, the holding attribute name is also taken from the
                    // same column.
                    if (type == eElementType.Property)
                        editAttrName = cs.EditParamAttribName;
                    break;
                }
            }

            foreach (IParameter prm in parameters)
            {
                // Case of an attribute
                if (type == eElementType.Attribute && !string.IsNullOrEmpty(attrName)) currentAttribute = prm.GetAttribute(attrName);

                // Case of a property
                else if (type == eElementType.Property && !string.IsNullOrEmpty(attrName) && !string.IsNullOrEmpty(editAttrName)) currentAttribute = prm.GetAttribute(editAttrName).GetProperty(attrName);
                
                // A null element leaves the result unchanged for that parameter.
                if (currentAttribute != null)
                {
                    Debug.WriteLine("ExtPSGridGrouping::HideNodeWithNoChild::prm=" + prm.Id + " hidden=" + currentAttribute.AsBoolean().ToString());
                    // One false value is enough: the result turns true and the loop stops.
                    prmHiddenStatus |= !(currentAttribute.AsBoolean());
                    if(prmHiddenStatus) 
                        break;
                }
            }

            return prmHiddenStatus;
        }
        
        /// <summary>
        /// Hides a group that has no child left to show and shows it otherwise, recursing into
        /// subgroups. It returns true when the group ends up hidden, which the parent uses to
        /// decide its own state.
        /// </summary>
        private bool HideNodeWithNoChild(IGroup group)
        {
            Debug.WriteLine("ExtPSGridGrouping::HideNodeWithNoChild grp=" + group.Id);

            // Block Hiding of node if has HideGroupStatus attribute..
            IAttribute modeVisu = group.GetAttribute("HideGroupStatus");
            // A true HideGroupStatus attribute stops this logic and returns false, so the parent
            // treats the group as visible.
            if (modeVisu != null)
            {
                bool blockHiding = modeVisu.AsBoolean();
                if (blockHiding)
                {
                    return false;
                }
            }

            IList<IGroup> subGroups = group.GetSubgroups();
            IList<IParameter> parameters = group.GetParameters();

            // Parameters count only if at least one passes GetParameterHiddenStatus.
            bool parametersHave = parameters.Count > 0;
            bool subGroupsHave = subGroups.Count > 0;

            // A group whose parameters all read true counts as having no parameters.
            if (parametersHave) parametersHave &= GetParameterHiddenStatus(parameters);

            //Hide this node if it has no child at all
            if (!subGroupsHave && !parametersHave)
            {
                Debug.WriteLine("ExtPSGridGrouping::HideNodeWithNoChild::HideNode(" + group.Path + ")");
                // Hidden by path through the node filters.
                HideNode(group.Path);
                return true;
            }
            else
            {
                //Showing node if it has a parameter 
                if (parametersHave)
                {
                    Debug.WriteLine("ExtPSGridGrouping::HideNodeWithNoChild::ShowNode(" + group.Path + ")");
                    // Shown here only when exactly one node row has this path and its own hide
                    // status is not set.
                    DataRow[] drArray = m_nodeTable.InnerTable.Select("ExtPSGridGrouping_ItemId = '" + EscapeFilterValue(group.Path) + "'");
                    // A node whose hide status is set is not shown by this step.
                    if (drArray.Length == 1 && !((NodeElement)drArray[0]["ExtPSGridGrouping_NodeElement"]).HideNodeStatus)
                        ShowNode(group.Path);
                }

                //it is hidden only when all its child are hidden.
                bool isHidden = true;
                // Every subgroup is visited even after one stays visible, so the whole subtree is
                // updated.
                foreach (IGroup subgroup in subGroups)
                {
                    bool hideChild = HideNodeWithNoChild(subgroup);
                    // Stays true only when every subgroup was hidden; with no subgroups it stays
                    // true.
                    isHidden &= hideChild;
                }

                //also if it has a parameter or child hiding it
                if (isHidden && !parametersHave)
                {
                    // Hidden when every subgroup is hidden and no parameter counts. Example: a
                    // group with no parameters and two empty subgroups ends hidden.
                    HideNode(group.Path);
                    return true;
                }
                else
                {
                    // Otherwise the node filter for this path is removed.
                    ShowNode(group.Path);
                    return false;
                }
            }
        }

        /// <summary>
        /// True when some direct subgroup or subconfiguration of the displayed set has a node row
        /// not filtered out; false for the whole model or before the descriptor exists.
        /// </summary>
        private bool IsThereVisibleNodeOnFirstLevel()
        {
            bool result = false;
            if (m_gridDescriptor != null && m_selectedDisplayedDataSet != null)
            {
                RecordFilterDescriptorCollection recFilter = m_gridDescriptor.GetRecordFilters();
                RecordFilterDescriptor filter = null;

                if (m_selectedDisplayedDataSet is IGroup)
                {
                    // Every node row is checked for being a direct subgroup of the displayed
                    // group, by its element id.
                    foreach (DataRow row in m_nodeTable.InnerTable.Rows)
                    {
                        NodeElement node = row["ExtPSGridGrouping_NodeElement"] as NodeElement;
                        if (node != null)
                        {
                            // Deeper nodes give null and are skipped.
                            IGroup group = ((IGroup)m_selectedDisplayedDataSet).GetSubgroup(node.ElementId);
                            if(group != null)
                            {
                                // The first unfiltered match ends the search.
                                if (IsRecordFiltered(recFilter, node.Id, out filter) == false)
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (m_selectedDisplayedDataSet is IConfiguration)
                {
                    // Same check for a displayed configuration against its subconfigurations.
                    foreach (DataRow row in m_nodeTable.InnerTable.Rows)
                    {
                        NodeElement node = row["ExtPSGridGrouping_NodeElement"] as NodeElement;
                        if (node != null)
                        {
                            IConfiguration config = ((IConfiguration)m_selectedDisplayedDataSet).GetSubConfiguration(node.ElementId);
                            if(config != null)
                            {
                                if (IsRecordFiltered(recFilter, node.Id, out filter) == false)
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }


        #region Hide Node With No Child --------------------------------------

        /// <summary>
        /// Starts from the optimized root, a group or a configuration, or from every root group
        /// and configuration of the model when no optimized root is set.
        /// </summary>
        private void HideRootNodesWithNoChild()
        {
            // An id matching neither a group nor a configuration passes null, which the dispatcher
            // ignores.
            string rootId = m_gridSetting.OptimizedRootDataSourceId;
            if (!string.IsNullOrEmpty(rootId))
            {
                // The group is tried first, then the configuration with the same id.
                HideNodeWithNoChild((IElement)m_dataSourcePM.GetGroup(rootId) ?? m_dataSourcePM.GetConfiguration(rootId));
                return;
            }
            // Without an optimized root, every root group and root configuration is walked.
            foreach (IGroup group in m_dataSourcePM.GetRootGroups())
                HideNodeWithNoChild(group);
            foreach (IConfiguration configuration in m_dataSourcePM.GetRootConfigurations())
                HideNodeWithNoChild(configuration);
        }

        //hide node if it does not have any children which displayed
        private void HideNodeWithNoChild(IElement node)
        {
            // Does nothing unless the no-child option is on, and dispatches by node kind; other
            // kinds and null are ignored.
            if (hideNodeWithNoChild == true && node is IGroup)
            {
                HideNodeWithNoChild(node as IGroup);
            }
            else if (hideNodeWithNoChild == true && node is IConfiguration)
            {
                HideNodeWithNoChild(node as IConfiguration);
            }
        }
            
        /// <summary>
        /// Configuration form of the group version, without the HideGroupStatus check. It returns
        /// true when the configuration ends up hidden.
        /// </summary>
        private bool HideNodeWithNoChild(IConfiguration configuration)
        {
            // Measures time only for the debug output written in the visible branch.
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            Debug.WriteLine("ExtPSGridGrouping::HideNodeWithNoChild cfg=" + configuration.Id);

            IList<IConfiguration> subConfigurations = configuration.GetSubConfigurations();
            IList<IParameter> parameters = configuration.GetParameters();

            bool parametersHave = parameters.Count > 0;
            bool subConfigHave = subConfigurations.Count > 0;

            // Parameters count only if at least one passes GetParameterHiddenStatus.
            if (parametersHave) parametersHave &= GetParameterHiddenStatus(parameters); 
            
            //Hide this node if it has no child at all
            if (!subConfigHave && !parametersHave)
            {
                // No subconfiguration and no counted parameter hides the node.
                HideNode(configuration.Path);
                return true;
            }
            else
            {
                //Showing node if it has a parameter 
                if (parametersHave)
                {
                    Debug.WriteLine("ExtPSGridGrouping::HideNodeWithNoChild::ShowNode(" + configuration.Path + ")");
                    DataRow[] drArray = m_nodeTable.InnerTable.Select("ExtPSGridGrouping_ItemId = '" + EscapeFilterValue(configuration.Path) + "'");
                    if (drArray.Length == 1 && !((NodeElement)drArray[0]["ExtPSGridGrouping_NodeElement"]).HideNodeStatus)
                        ShowNode(configuration.Path);
                }

                //it is hidden only when all its child are hidden.
                bool isHidden = true;
                // Every subconfiguration is visited; the node counts as hidden only if all of them
                // are.
                foreach (IConfiguration subconfig in subConfigurations)
                {
                    bool hideChild = HideNodeWithNoChild(subconfig);
                    isHidden &= hideChild;
                }

                //also if it has a parameter or child hiding it
                if (isHidden && !parametersHave)
                {
                    // Hidden when every child is hidden and no parameter counts.
                    HideNode(configuration.Path);
                    return true;
                }
                else
                {
                    // Otherwise shown, and the time spent is written to the debug output.
                    ShowNode(configuration.Path);
                    stopWatch.Stop();
                    Debug.WriteLine("ExtPSGridGrouping::HideNodeWithNoChild ElapsedTime=" + stopWatch.ElapsedMilliseconds);

                    return false;
                }
            }
        }
        #endregion // Hide Node With No Child


        /// <summary>
        /// Stored kernel; BuildDataSourceTables does not look up the parent's kernel while this is
        /// set.
        /// </summary>
        public void SetKernel(IKernel kernel)
        {
            m_Kernel = kernel;
        }


        #region ITELEVENTHANDLERS ---------------------------------------------
        /// <summary>
        /// Raised only on the UI thread, by the cell state transition handlers; subscribers are
        /// added through the Register methods.
        /// </summary>
        private event EventHandler<StateTransitionEventArgs> OnBeforeStateTransition;
        private event EventHandler<StateTransitionEventArgs> OnAfterStateTransition;

        /// <summary>
        /// Delegate types used to re-post each handler to the UI thread through BeginInvoke.
        /// </summary>
        private delegate void InvokeCellBeforeStateTransition(object sender, StateTransitionEventArgs e);
        private delegate void InvokeCellAfterStateTransition(object sender, StateTransitionEventArgs e);
        private delegate void InvokeCellEditValueChanged(object sender, CellValueChangedEventArgs e);
        private delegate void InvokeHideRowChanged(object sender, HideRowChangedEventArgs e);
        private delegate void InvokeOnNodeCleared(IElement node);
        private delegate void InvokeOnNodeParameterAdded(IElement node, IParameter parameter);
        private delegate void InvokeOnNodeParameterRemoved(IElement node, IParameter parameter);
        private delegate void InvokeOnNodeSubNodeAdded(IElement node, IElement subNode);
        private delegate void InvokeOnNodeSubNodeRemoved(IElement node, IElement subNode);
        private delegate void InvokeOnNodeToHide(IElement node, IAttribute hiddenStatus);
        private delegate void InvokeSetBarsDefaultTheme();
        private delegate void InvokeSetBarsColors(global::Syncfusion.Windows.Forms.GridVisualStyles headerBarStyle,
                                                  global::Syncfusion.Windows.Forms.Office2007ColorScheme scrollBarStyle,
                                                  System.Drawing.Color groupBarMainColor, System.Drawing.Color groupBarDarkColor);
        #endregion  // ItelEventHandlers
    }
}
