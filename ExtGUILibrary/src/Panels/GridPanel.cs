/*
 * Hosts one grouping grid control inside a functional panel and turns named property values into
 * calls on that grid. Values arrive through SetPropertyValue, which is re-posted to the UI thread
 * when needed and acts on every set, or through UpdatePropertyValue, which acts only when the base
 * reports a change. Each handled name maps to a grid call such as binding a data source, selecting
 * a data set, searching, filtering, coloring or showing and hiding columns. GetPropertyValue reads
 * a few names live from the grid and passes the rest to the base store. Hooks on the grid's cell
 * state transitions publish the owning parameter's "editing" attribute and reapply the stored
 * column filters when editing ends. SetConfiguration reads an XML buffer, finds the matching
 * parameter manager port, loads the model into it and configures the grid with it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Syncfusion.Windows.Forms;


namespace ExtGUILibrary.Panels
{
    /// <summary>
    /// Panel displaying grid type 
    /// </summary>
    public class GridPanel : FunctionalPanel
    {
        /// <summary>Model of the Grid configuration stored in ParamManager</summary>
        private const string _GRID_CONFIG_PMPORT_MODELID = "GRID_CONFIG_PMPORT_MODELID";

        /// <summary>Model of the Data Source stored in ParamManager</summary>
        protected const string _DATA_SOURCE_PMPORT_MODELID = "DATA_SOURCE_PMPORT_MODELID";

        /// <summary>
        /// Property name for the data set id passed to the grid's SelectDisplayedData; the
        /// constructor stores an empty string under it.
        /// </summary>
        protected const string _DATA_SOURCE_DATASET = "DATA_SOURCE_DATASET";

        /// <summary>
        /// Property name for column filters held as a string-to-string dictionary; public, unlike
        /// the other names, so code outside this class can address it.
        /// </summary>
        public const string _DATA_SOURCE_FILTERSET = "DATA_SOURCE_FILTERSET";

        protected const string _ENVIRONMENT_PMPORT_MODELID = "ENVIRONMENT_PMPORT_MODELID";

        /// <summary>
        /// Property name whose bool value expands (true) or collapses (false) every group; only
        /// UpdatePropertyValue acts on it.
        /// </summary>
        protected const string _EXPAND_ALL = "EXPAND_ALL";
        /// <summary>
        /// This flag and the search flag below are read from the grid's capability properties each
        /// time GetPropertyValue is called.
        /// </summary>
        protected const string _EXPAND_SUPPORTED = "EXPAND_SUPPORTED";
        protected const string _SEARCH_SUPPORTED = "SEARCH_SUPPORTED";
        /// <summary>
        /// Search request layout: Key is the value to find, Value.Key the column name, Value.Value
        /// the direction name parsed into eSearchWay.
        /// </summary>
        protected const string _SEARCH = "SEARCH";
        /// <summary>
        /// Read back from m_bLastSearchSuccessfull, which both property paths set when a _SEARCH
        /// value is handled.
        /// </summary>
        protected const string _LAST_SEARCH_SUCCESSFULL = "LAST_SEARCH_SUCCESSFULL";
        /// <summary>
        /// GetPropertyValue answers this name from the grid's current column order, not from the
        /// dictionary the constructor stores.
        /// </summary>
        protected const string _VISIBLE_COLUMNS_ORDER = "VISIBLE_COLUMNS_ORDER";
        /// <summary>
        /// Expects a Color array whose first entry is the main bar color and whose second is the
        /// dark one.
        /// </summary>
        protected const string _COLORS = "COLORS";
        /// <summary>
        /// SetPropertyValue only stores this value in the base; no grid call follows.
        /// </summary>
        protected const string _OWNER_REMOVED = "OWNER_REMOVED";
        protected const string _SYNCHRONIZED_STATE = "SYNCHRONIZED_STATE";
        /// <summary>
        /// String value; only the exact text "dtmThread" sets dtmThread to true.
        /// </summary>
        protected const string _DTM_THREADING_MODEL = "DTM_THREADING_MODEL";
        /// <summary>
        /// This name, _SHOW_COLUMN and _SET_COLUMN_HEADER are handled only by SetPropertyValue, not
        /// by UpdatePropertyValue.
        /// </summary>
        private const string _HIDE_COLUMN = "HideColumn";
        private const string _SHOW_COLUMN = "ShowColumn";
        private const string _SET_COLUMN_HEADER = "SetColumnHeader";
        /// <summary>
        /// Bool value: true resumes grid editing and redraws the grid, false suspends editing.
        /// </summary>
        private const string _EDITING_MODE = "EDITING_MODE";
        /// <summary>
        /// The hosted grid, created in InitializeComponent; nearly all behaviour of the panel is
        /// delegated to it.
        /// </summary>
        protected ExtPSGridGrouping psGrid1;


        /// <summary>Context of the dispose</summary>
        private bool m_bDisposed;

        /// <summary>
        /// Result of the most recent search, exposed through the _LAST_SEARCH_SUCCESSFULL name.
        /// </summary>
        protected bool m_bLastSearchSuccessfull = false;
        /// <summary>
        /// Last bar colors applied; SetColors compares against them to skip reapplying the same
        /// pair. Both start as the default Color value.
        /// </summary>
        private Color currentBarMainColor;
        private Color currentBarDarkColor;
        /// <summary>
        /// Combined with dtmThread in EnableDoEvents to decide whether the grid may pump events.
        /// </summary>
        private bool isSynchronized = false;
        private bool dtmThread = false;

        //Public for the test.
        public bool test = false;


        /// <summary>
        /// Initializes a new instance of the GridPanel class
        /// </summary>
        public GridPanel()
        {
            // Must come first: it creates psGrid1, which the SetPropertyValue calls and callback
            // registrations below dereference.
            InitializeComponent();
            Dock = DockStyle.Fill; //permet d'affiché le panel dans la vue.
            // The default pair holds a null port and a null model id, and SetPropertyValue
            // forwards it to the grid's SetDataSourcePM as is.
            KeyValuePair<IParametersManagerPort, string> pmAndModelId = new KeyValuePair<IParametersManagerPort, string>();
            KeyValuePair<string, KeyValuePair<string, string>> searchParams = new KeyValuePair<string, KeyValuePair<string, string>>();
            Dictionary<string, string> newVisibleColumnsOrder = new Dictionary<string, string>();
            Dictionary<string, string> filterSet = new Dictionary<string, string>();
            // No window handle exists yet during construction, so InvokeRequired is false and each
            // of these calls runs synchronously.
            SetPropertyValue(_DATA_SOURCE_PMPORT_MODELID, pmAndModelId);
            SetPropertyValue(_DATA_SOURCE_DATASET, "");
            SetPropertyValue(_EXPAND_ALL, false);
            // The capability flags are also stored in the base here, but GetPropertyValue never
            // reads these stored copies.
            SetPropertyValue(_EXPAND_SUPPORTED, ExpandCollapseSupported());
            SetPropertyValue(_COLORS, null);
            SetPropertyValue(_SEARCH_SUPPORTED, SearchSupported());
            SetPropertyValue(_LAST_SEARCH_SUCCESSFULL, false);
            // The default search pair holds null strings, so Search sees a null direction and
            // returns false without querying the grid.
            SetPropertyValue(_SEARCH, searchParams);
            SetPropertyValue(_VISIBLE_COLUMNS_ORDER, newVisibleColumnsOrder);
            SetPropertyValue(_SYNCHRONIZED_STATE, false);
            SetPropertyValue(_DTM_THREADING_MODEL, "");
            SetPropertyValue(_DATA_SOURCE_FILTERSET, filterSet);
            // Both callbacks are removed again in Dispose.
            psGrid1.RegisterFunctionOnBeforeStateTransition(OnBeforeStateTransition);
            psGrid1.RegisterFunctionOnAfterStateTransition(OnAfterStateTransition);
            // Keeps the grid's font in step with the panel's font.
            FontChanged += new EventHandler(GridPanel_FontChanged);
        }


        /// <summary>
        /// Builds the grid docked to fill the panel at an initial 910 by 403 size, inside
        /// BeginInit/EndInit and a suspended layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.psGrid1 = new ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.ExtPSGridGrouping();
            ((System.ComponentModel.ISupportInitialize)(this.psGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // psGrid1
            // 
            this.psGrid1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.psGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.psGrid1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.psGrid1.GridVisualStyles = Syncfusion.Windows.Forms.GridVisualStyles.Office2007;
            this.psGrid1.Location = new System.Drawing.Point(0, 0);
            this.psGrid1.Name = "psGrid1";
            this.psGrid1.PropertyObjectType = null;
            this.psGrid1.PSText.AttributeName = "";
            this.psGrid1.PSText.AttributeType = "";
            this.psGrid1.Size = new System.Drawing.Size(910, 403);
            this.psGrid1.TabIndex = 0;
            this.psGrid1.Text = "psGrid1";
            this.psGrid1.VersionInfo = "1.0.0.0";
            // 
            // GridPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.psGrid1);
            this.Name = "GridPanel";
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.Size = new System.Drawing.Size(910, 403);
            ((System.ComponentModel.ISupportInitialize)(this.psGrid1)).EndInit();
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Gives callers direct access to the hosted grid for features this panel does not wrap.
        /// </summary>
        public ExtPSGridGrouping Grid
        {
            get
            {
                return psGrid1;
            }
        }

        /// <summary>
        /// Before The StateTransition event for the grid is treatment
        /// </summary>
        protected virtual void OnBeforeStateTransition(Object sender, StateTransitionEventArgs e)
        {
            // Only the transition into the edited state publishes editing = true; the matching
            // false is sent from OnAfterStateTransition.
            if ((e.CellState == CellStates.CSEdited) && (e.StateValue == true))
            {
                SetEditingAttribute(e.Attribute, true);
            }
        }

        /// <summary>
        /// After The StateTransition event for the grid is treatment
        /// </summary>
        protected virtual void OnAfterStateTransition(Object sender, StateTransitionEventArgs e)
        {
            // Leaving the edited state publishes editing = false, then reapplies the stored column
            // filters.
            if ((e.CellState == CellStates.CSEdited) && (e.StateValue == false))
            {
                SetEditingAttribute(e.Attribute, false);

                // This name has no case of its own in GetPropertyValue, so the value comes from
                // the base store.
                object newFilterSet = GetPropertyValue(_DATA_SOURCE_FILTERSET);
                if (newFilterSet is Dictionary<string, string> || newFilterSet == null)
                {
                    psGrid1.SetColumnFilters((Dictionary<string, string>)newFilterSet);
                }
            }
        }

        /// <summary>
        /// Walks from the cell's attribute to its owning parameter and that parameter's "editing"
        /// attribute; does nothing when any link is missing.
        /// </summary>
        private void SetEditingAttribute(IExtendedAttribute attrib, bool editingValue)
        {
            if (attrib != null)
            {
                if (attrib.Parent is IParameter)
                {
                    IParameter parameter = attrib.Parent as IParameter;
                    IExtendedAttribute editingAttribute = parameter.GetAttribute("editing");
                    if (editingAttribute != null)
                    {
                        // Publish event
                        editingAttribute.ChangeFrom(this, editingValue);
                    }
                }
            }
        }

        private void GridPanel_FontChanged(object sender, System.EventArgs e)
        {
            // Assigns only when the fonts differ.
            if (!psGrid1.Font.Equals(Font))
            {
                psGrid1.Font = Font;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated calls, for example Unload followed by disposal of a
            // container, skip the unregister and dispose steps; base.Dispose still runs each time.
            if (!m_bDisposed)
            {
                if (disposing)
                {
                }
                // Unregistered on both the disposing and the finalizer paths.
                psGrid1.UnregisterFunctionOnBeforeStateTransition(OnBeforeStateTransition);
                psGrid1.UnregisterFunctionOnAfterStateTransition(OnAfterStateTransition);
                // The grid is disposed with the panel; on the finalizer path it is left to its own
                // finalizer, which does not wait for the UI thread.
                if (disposing)
                {
                    psGrid1.Dispose();
                }
                // Removing a new delegate works because delegates compare equal by target and
                // method, matching the one added in the constructor.
                FontChanged -= new System.EventHandler(this.GridPanel_FontChanged);
                m_bDisposed = true;
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Notification that a property has been modified
        /// </summary>
        /// <param name="propertyName">the name of the property</param>
        /// <param name="propertyValue">the value of the property</param>
        public override bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            // The base decides whether the value changed; the switch forwards it only then, and
            // the method returns the base's result.
            bool bUpdate = base.UpdatePropertyValue(propertyName, propertyValue);
            if (bUpdate)
            {
                switch (propertyName)
                {
                case _DATA_SOURCE_PMPORT_MODELID:
                    // Unboxing throws when the value is null or of another type; the same holds
                    // for the other casts in this switch.
                    KeyValuePair<IParametersManagerPort, string> pmPortAndModelId = (KeyValuePair<IParametersManagerPort, string>)propertyValue;
                    psGrid1.SetDataSourcePM(pmPortAndModelId.Key, pmPortAndModelId.Value);
                    break;
                case _DATA_SOURCE_DATASET:
                    psGrid1.SelectDisplayedData((string)propertyValue);
                    break;
                case _EXPAND_ALL:
                    bool bExpandAll = (bool)propertyValue;
                    ExpandCollapseAll(bExpandAll);
                    bUpdate = true;
                    break;
                case _COLORS:
                    // The array needs at least two entries, otherwise indexing throws. The
                    // constructor's null value goes through SetPropertyValue, which has no _COLORS
                    // case, so no cast occurs there.
                    Color[] argbColors = (Color[])propertyValue;
                    Color mainColor = argbColors[0];
                    Color darkColor = argbColors[1];
                    SetColors(mainColor, darkColor);
                    bUpdate = true;
                    break;
                case _SEARCH:
                    KeyValuePair<string, KeyValuePair<string, string>> dataValueColumnNamePair = (KeyValuePair<string, KeyValuePair<string, string>>)propertyValue;
                    m_bLastSearchSuccessfull = Search(dataValueColumnNamePair.Key, dataValueColumnNamePair.Value.Key, dataValueColumnNamePair.Value.Value);
                    bUpdate = true;
                    break;
                case _SYNCHRONIZED_STATE:
                    this.isSynchronized = (bool)propertyValue;
                    break;
                case _DTM_THREADING_MODEL:
                    // Case-sensitive exact match; any other string, including the constructor's
                    // empty default, gives false.
                    this.dtmThread = ((string)propertyValue == "dtmThread");
                    break;
                case _DATA_SOURCE_FILTERSET:
                    // Unlike SetPropertyValue, this path also forwards a null value to the grid.
                    if (propertyValue is Dictionary<string, string> || propertyValue == null)
                    {
                        psGrid1.SetColumnFilters((Dictionary<string, string>)propertyValue);
                    }
                    break;
                }
            }
            return bUpdate;
        }


        /// <summary>
        /// Sets the property value (called from parameterBrick)
        /// </summary>
        /// <param name="propertyName">the name of the property</param>
        /// <param name="propertyValue">the value of the property</param>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // Calls from other threads are posted with BeginInvoke and return at once, so the
            // value is stored later on the UI thread and an immediate GetPropertyValue may still
            // see the old one.
            if (this.InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    SetPropertyValue(propertyName, propertyValue);
                }));
            }
            else
            {
                // The value is stored in the base before any grid side effect runs.
                base.SetPropertyValue(propertyName, propertyValue);

                switch (propertyName)
                {
                // Unlike UpdatePropertyValue, this path forwards every set, changed or not.
                case _DATA_SOURCE_PMPORT_MODELID:

                    KeyValuePair<IParametersManagerPort, string> pmPortAndModelId = (KeyValuePair<IParametersManagerPort, string>)propertyValue;
                    psGrid1.SetDataSourcePM(pmPortAndModelId.Key, pmPortAndModelId.Value);
                    break;

                case _DATA_SOURCE_DATASET:
                    psGrid1.SelectDisplayedData((string)propertyValue);
                    break;

                case _SEARCH:
                    KeyValuePair<string, KeyValuePair<string, string>> dataValueColumnNamePair = (KeyValuePair<string, KeyValuePair<string, string>>)propertyValue;
                    m_bLastSearchSuccessfull = Search(dataValueColumnNamePair.Key, dataValueColumnNamePair.Value.Key, dataValueColumnNamePair.Value.Value);
                    break;

                case _OWNER_REMOVED:
                    break;

                case _EDITING_MODE:
                    // Throws if the value is not a bool.
                    bool bEditingMode = (bool)propertyValue;
                    if (bEditingMode)
                    {
                        // Dégriser la cellule
                        psGrid1.ResumeEditing();
                        // Redraws so cells show the restored editing state.
                        psGrid1.Refresh();
                    }
                    else
                    {
                        // Désactivé le mode édition de la grille.
                        psGrid1.SuspendEditing();
                    }
                    break;

                case _SYNCHRONIZED_STATE:
                    this.isSynchronized = (bool)propertyValue;
                    break;

                case _DTM_THREADING_MODEL:
                    this.dtmThread = ((string)propertyValue == "dtmThread");
                    break;

                case _DATA_SOURCE_FILTERSET:
                    // A null value is only stored here; the grid's filters are left as they are.
                    if (propertyValue is Dictionary<string, string>)
                    {
                        psGrid1.SetColumnFilters((Dictionary<string, string>)propertyValue);
                    }
                    break;

                case _SHOW_COLUMN:
                    if (propertyValue is string)
                    {
                        psGrid1.ShowColumn(propertyValue as string);
                    }
                    break;

                case _HIDE_COLUMN:
                    if (propertyValue is string)
                    {
                        psGrid1.HideColumn(propertyValue as string);
                    }
                    break;

                case _SET_COLUMN_HEADER:
                    // A value that is not an array gives null and is skipped; array elements that
                    // are not strings reach the grid as null.
                    object[] values = propertyValue as object[];
                    if(values != null && values.Length == 2)
                    {
                        psGrid1.SetColumnHeader(values[0] as string, values[1] as string);
                    }
                    break;
                }
            }
        }


        /// <summary>
        /// Gets the property value (called from parameterBrick)
        /// </summary>
        /// <param name="propertyName">the name of the property</param>
        /// <returns>the value of the property</returns>
        public override object GetPropertyValue(string propertyName)
        {
            // A null name returns null without consulting the base.
            object propertyValue = null;
            if (propertyName != null)
            {
                switch (propertyName)
                {
                case _EXPAND_SUPPORTED:
                    propertyValue = ExpandCollapseSupported();
                    break;
                case _SEARCH_SUPPORTED:
                    propertyValue = SearchSupported();
                    break;
                case _LAST_SEARCH_SUCCESSFULL:
                    propertyValue = m_bLastSearchSuccessfull;
                    break;
                case _VISIBLE_COLUMNS_ORDER:
                    propertyValue = VisibleColumnsOrder();
                    break;
                default:
                    propertyValue = base.GetPropertyValue(propertyName);
                    break;
                }
            }
            return propertyValue;
        }


        /// <summary>
        /// DoEvents is enabled only for a synchronized view outside the dtmThread model:
        /// isSynchronized true and dtmThread false gives true, while dtmThread true gives false
        /// whatever isSynchronized is.
        /// </summary>
        private void EnableDoEvents()
        {
            //Attention, le composant ne gère pas la synchronisation
            //et ne doit donc pas être utilisé dans une vue synchronisée (ex : ModifVueMessage)
            //Pour le moment DtmThread n'est pas géré par le composant (il doit y avoir une sync avhec les vues).
            this.psGrid1.DoEventsEnabled = !this.dtmThread && this.isSynchronized;
        }

        /// <summary>
        /// Reapplies only when either color differs from the last applied pair; the visual style
        /// and scheme passed to the grid are fixed as Office2007 and Blue.
        /// </summary>
        public void SetColors(Color mainColor, Color darkColor)
        {
            if (!this.currentBarMainColor.Equals(mainColor) || !this.currentBarDarkColor.Equals(darkColor))
            {
                this.currentBarMainColor = mainColor;
                this.currentBarDarkColor = darkColor;
                psGrid1.SetBarsColors(Syncfusion.Windows.Forms.GridVisualStyles.Office2007,Syncfusion.Windows.Forms.Office2007ColorScheme.Blue,mainColor, darkColor);
            }
        }


        private void ExpandCollapseAll(bool bExpand)
        {
            if (bExpand)
            {
                psGrid1.ExpandAllGroups();
            }
            else
            {
                psGrid1.CollapseAllGroups();
            }
        }


        /// <summary>
        /// The initial true is always overwritten; the result is the grid's CanExpandAndCollapse.
        /// </summary>
        protected bool ExpandCollapseSupported()
        {
            bool expandSupported = true;
            expandSupported = psGrid1.CanExpandAndCollapse;
            return expandSupported;
        }



        /// <summary>
        /// Same pattern as ExpandCollapseSupported; the result is the grid's CanSearch.
        /// </summary>
        protected bool SearchSupported()
        {
            bool searchSupported = true;
            searchSupported = psGrid1.CanSearch;
            return searchSupported;
        }


        /// <summary>
        /// A null direction returns false without searching. Enum.Parse is case-sensitive: "Next"
        /// parses, while an unknown name throws, is caught and leaves Next in place.
        /// </summary>
        private bool Search(string dataValue, string columnName, string strWay)
        {
            bool bSearchSuccessfull = false;
            if (strWay != null)
            {
                eSearchWay searchWay = eSearchWay.Next;
                try
                {
                    searchWay = (eSearchWay)(Enum.Parse(typeof(eSearchWay), strWay));
                }
                catch
                {
                    // On laisse les impossibilité de caster à Next.
                }
                bSearchSuccessfull = psGrid1.Search(dataValue, columnName, searchWay);
            }
            return bSearchSuccessfull;
        }


        /// <summary>
        /// Asks the grid each time rather than caching the column order.
        /// </summary>
        protected ColumnDescriptorCollection VisibleColumnsOrder()
        {
            return psGrid1.GetColumnOrder();
        }


        /// <summary>
        /// Sets the current context as a configuration
        ///</summary>
        public override void BuildLayout(string context)
        {
            // Adds nothing to the base behaviour.
            base.BuildLayout(context);
        }


        /// <summary>
        /// Apply The configuration to destroy the layout current context 
        /// </summary>
        public override void DestroyLayout()
        {
            // Adds nothing to the base behaviour.
            base.DestroyLayout();
        }


        /// <summary>
        /// Disposes the panel.
        /// </summary>
        public override void Unload()
        {
            // The panel and its grid are disposed before base.Unload runs.
            this.Dispose();
            base.Unload();
        }


        /// <summary>
        /// Applies a panel configuration.
        /// </summary>
        /// <param name="buffer">llink to a paramManagerPort and the corresponding modelId</param>
        public override void SetConfiguration(string buffer)
        {
            // These three values stay null unless the buffer holds the expected elements; any one
            // still null stops the method with no effect.
            string paramManagerPortId = null;
            string modelId = null;
            //variable to temporarily store the string contained the ModelID, in order to convert
            string xmlModelID = null;
            //Parse the XML buffer
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, parsing fetches no external DTDs or entities.
            xmlDoc.XmlResolver = null;
            if (!string.IsNullOrEmpty(buffer) && !xmlDoc.Equals(string.Empty))
            {
                // Malformed XML throws XmlException here, and it is not caught in this method.
                xmlDoc.InnerXml = buffer;
                // Only the first ParameterManagerPortId element and its "value" attribute are
                // used.
                XmlNodeList pmPortIdNode = xmlDoc.GetElementsByTagName("ParameterManagerPortId");
                if (pmPortIdNode.Count > 0)
                {
                    XmlAttribute value = pmPortIdNode[0].Attributes["value"];
                    if (value != null)
                    {
                        paramManagerPortId = value.Value;
                    }
                }
                XmlNodeList modelIdNode = xmlDoc.GetElementsByTagName("Model");
                if (modelIdNode.Count > 0)
                {
                    XmlAttribute modelIdAtt = modelIdNode[0].Attributes["id"];
                    if (modelIdAtt != null)
                    {
                        modelId = modelIdAtt.Value;
                    }
                    // The whole first Model element, including its children, is kept as text to be
                    // loaded into the port as a model resource.
                    xmlModelID = modelIdNode[0].OuterXml;
                }
            }

            if (paramManagerPortId != null && modelId != null && xmlModelID != null)
            {
                IParametersManagerPort paramManagerPort = null;
                //find the correct paramManagerPort
                IEnumerable<ParametersManagerBrick> paramManagerBricks = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();
                foreach (var paramManagerBrick in paramManagerBricks)
                {
                    if (paramManagerBrick.parameterManagerPort.PMId == paramManagerPortId)
                    {
                        paramManagerPort = paramManagerBrick.parameterManagerPort;
                        break;
                    }
                }
                if (paramManagerPort != null)
                {
                    // The model is loaded into the port before the grid is configured with its id.
                    paramManagerPort.LoadModelFromResource(xmlModelID, null);
                    SetConfigurationPM(paramManagerPort, modelId);
                }
            }
        }

        /// <summary>
        /// Returns the grid's success flag; SetConfiguration ignores it.
        /// </summary>
        public bool SetConfigurationPM(IParametersManagerPort paramManagerPort, string modelId)
        {
            return psGrid1.SetConfigurationPM(paramManagerPort, modelId);
        }


        /// <summary>
        /// Sets the data Source
        /// </summary>
        /// <param name="paramManagerPort">the paramanagerport where the data are</param>
        /// <param name="modelId">the Id of the model</param>
        public bool SetDataSourcePM(IParametersManagerPort paramManagerPort, string modelId)
        {
            // Same grid call the _DATA_SOURCE_PMPORT_MODELID property triggers, but here its
            // result is returned to the caller.
            return psGrid1.SetDataSourcePM(paramManagerPort, modelId);
        }


        /// <summary>
        /// Selects the data displayed in the grid.
        /// </summary>
        /// <param name="dataSetId">the data set id of the data source</param>
        public bool SelectDisplayedData(string dataSetId)
        {
            // Same grid call the _DATA_SOURCE_DATASET property triggers, with its result returned.
            return psGrid1.SelectDisplayedData(dataSetId);
        }


        /// <summary>
        /// Returns the current grid setting (<c>PSGridSetting</c>) where all the configuration is serialized.
        /// Typically to be used in the plugin completing the Grid panel so that the latter inherit panel serialization capacity.
        /// </summary>
        /// <returns>The current grid setting <c>PSGridSetting</c>.</returns>
        public PSGridSetting GetGridSetting()
        {
            // Returns the grid's own setting object, through which the grid's configuration is
            // serialized.
            return psGrid1.GridSetting;
        }

        /// <summary>
        /// This method manage the change culture event is caused
        /// </summary>
        /// <param name="newCulture">newCulture cultureInfo</param>
        public override void ChangeUICulture(System.Globalization.CultureInfo newCulture)
        {
            // The grid is switched to the new culture before the base panel.
            this.psGrid1.ChangeUICulture(newCulture);

            base.ChangeUICulture(newCulture);
        }
    }
}
