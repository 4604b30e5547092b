/*
 * Hosts monitoring widgets for device parameters on a dynamic panel. A SHOW_DYNAMIC_PANEL
 * property, marshalled onto the UI thread, makes ShowPanel resolve a model from the stored
 * port/model pair and dataset path. ShowPanel loads widget types by reflection from the model's
 * "MonitoringWidgetList" group and prepares a cached child for the selected group's parameter,
 * with the widgets filtered by that group's subgroups. A mouse click adds the parameter to the
 * model's ActiveMonitoringParameterList group. Closing a child, "clear all" or UNREGISTER_CLIENT
 * removes it, and a per-Id reference counter keeps it in the group while any child still uses it.
 * A context menu arranges the children in rows or closes them all.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using ArchitectureLayer.Architecture;
using DeviceView.TabsPanel.MonitoringPanel.SubPanels.Properties;
using GUILibrary.Panels;
using static GUILibraryInterfaces.Common.PropertyModel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;


namespace DeviceView.TabsPanel.MonitoringPanel.SubPanels
{
    public class MonitoringDynamicPanel : DynamicPanel
    {
        #region Constants

        private const string DATA_SOURCE_PMPORT_MODELID = "DATA_SOURCE_PMPORT_MODELID";
        private const string DATA_SOURCE_DATASET = "DATA_SOURCE_DATASET";
        private const string SHOW_DYNAMIC_PANEL = "SHOW_DYNAMIC_PANEL";
        private const string ACTIVE_MONITORING_GROUP = "ActiveMonitoringParameterList";
        private const string REGISTER_CLIENT = "REGISTER_CLIENT";
        private const string UNREGISTER_CLIENT = "UNREGISTER_CLIENT";

        #endregion

        #region Private fields

        /// <summary>
        /// Widget types keyed by the subgroup Id under MonitoringWidgetList. Entries are only ever
        /// added, so a later model cannot replace a widget type whose Id is already registered.
        /// </summary>
        private IDictionary<string, WidgetDescription> allAvailableWidgets;
        /// <summary>
        /// Number of outstanding ADDs per parameter Id in the active monitoring group. An entry
        /// starts at 1 when the parameter first enters the group and is deleted together with the
        /// group entry when the count drops back to 0.
        /// </summary>
        private IDictionary<string, int> parameterReferencesCounter;

        private ToolTip notificationTooltip;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem arrangeAllToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem clearAllToolStripMenuItem;

        /// <summary>
        /// While true, SetPropertyValue ignores every property, including the ones the base panel
        /// would store.
        /// </summary>
        private bool isUnloaded = false;

        private IContainer components = null;

        #endregion

        #region Public methods

        /// <summary>
        /// The designer controls are created first. InitializeComponent2 then registers the
        /// data-source properties and creates both dictionaries.
        /// </summary>
        public MonitoringDynamicPanel()
            : base()
        {
            InitializeComponent();
            InitializeComponent2();
        }

        /// <summary>
        /// Goes through SetPropertyValue, so applied properties get the same UI-thread marshalling
        /// and dispatch.
        /// </summary>
        public override void ApplyProperty(string propertyName, object propertyValue)
        {
            SetPropertyValue(propertyName, propertyValue);
        }

        /// <summary>
        /// Only the two client properties are reported as supported. SHOW_DYNAMIC_PANEL and the
        /// data-source properties are still handled by SetPropertyValue, but they are not listed
        /// here.
        /// </summary>
        public override bool IsPropertySupported(string propertyName)
        {
            bool result = false;

            switch (propertyName)
            {
                case REGISTER_CLIENT:
                case UNREGISTER_CLIENT:
                    result = true;
                    break;
            }

            return result;
        }

        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // Off the UI thread, the call is re-posted asynchronously with BeginInvoke and the
            // caller does not wait. The re-posted call then takes the else branch.
            if (this.InvokeRequired)
            {
                BeginInvoke((MethodInvoker)delegate()
                {
                    SetPropertyValue(propertyName, propertyValue);
                });
            }
            else
            {
                if (!isUnloaded)
                {
                    if (propertyName == SHOW_DYNAMIC_PANEL)
                    {
                        // The value must be a boxed bool; unboxing any other type throws
                        // InvalidCastException.
                        bool show = (bool)propertyValue;

                        if (show)
                        {
                            ShowPanel();
                        }
                        else
                        {
                            HidePanel();
                        }
                    }
                    else if (propertyName == UNREGISTER_CLIENT)
                    {
                        // The value must be an object array whose first element is the client id
                        // string. For example, DomainId "D1" and client "C2" give
                        // "D1#C2#DeviceModule.CD.ParameterModel", which is then compared with each
                        // child parameter's PMId.
                        string ownerId = kernel.DomainId + "#" + (string)((object[])propertyValue)[0] + "#DeviceModule.CD.ParameterModel";

                        UpdateWidgetsList(propertyName, ownerId);
                    }
                    else
                    {
                        // Every other name, REGISTER_CLIENT and the data-source properties
                        // included, is stored by the base panel.
                        base.SetPropertyValue(propertyName, propertyValue);
                    }
                }
            }
        }

        /// <summary>
        /// An IGroup context that has parameters prepares the next child for its first parameter
        /// and shows the hint tooltip. A group with no parameters leaves both unchanged. Any
        /// non-group context, null included, clears the pending child and hides the tooltip.
        /// </summary>
        public override void SetNextChildToDisplay(object context)
        {
            IGroup group = context as IGroup;

            if (group != null)
            {
                if (group.GetParameters().Count > 0)
                {
                    Debug.Assert(group.GetParameters().Count == 1, "The group " + group.Id + " must contain only one parameter");

                    // The widgets offered are those whose Id matches one of the group's subgroup
                    // Ids, in subgroup order.
                    IList<WidgetDescription> filteredWidgets = GetFilteredWidgets(group, allAvailableWidgets);
                    var parameterToMonitor = group.GetParameters()[0];

                    CurrentCachedChild = new MonitoringDynamicPanelChild(parameterToMonitor, filteredWidgets, kernel);

                    ShowNotificationControl(parameterToMonitor);
                }
            }
            else
            {
                CurrentCachedChild = null;

                HideNotificationControl();
            }
        }

        #endregion

        #region Control events

        /// <summary>
        /// When a child is pending, its parameter is registered as actively monitored before the
        /// base panel handles the click.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (CurrentCachedChild != null)
            {
                notificationTooltip.Hide(this);
                AddActiveMonitoringParameter((CurrentCachedChild as MonitoringDynamicPanelChild).CurrentParameter);
            }

            base.OnMouseClick(e);
        }

        protected override void OnChildClose(object child)
        {
            // Decrements the parameter's reference count; the parameter leaves the active group
            // only when its last child closes.
            RemoveActiveMonitoringParameter((child as MonitoringDynamicPanelChild).CurrentParameter);

            base.OnChildClose(child);
        }

        /// <summary>
        /// Places the children left to right from (5,5), each in a cell 5 pixels larger than the
        /// child in both directions, wrapping to a new row. AutoScroll is switched off while the
        /// children move and switched back on at the end.
        /// </summary>
        private void arrangeAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.AutoScroll = false;

            int rowHeight = 0;
            int x = 5;
            int y = 5;

            Control[] children = new Control[this.Controls.Count];
            this.Controls.CopyTo(children, 0);
            // The layout walks the Controls collection from its last index to its first.
            Array.Reverse(children);

            foreach (Control child in children)
            {
                int cellWidth = child.Width + 5;
                int cellHeight = child.Height + 5;

                // rowHeight keeps the largest cell height of every child placed so far, not only
                // of the current row, and each wrap advances y by that amount.
                if (cellHeight > rowHeight)
                {
                    rowHeight = cellHeight;
                }

                child.Location = new Point(x, y);
                x += cellWidth;

                // The wrap test uses the width of the child just placed. With a panel width of 300
                // and 100-pixel children (105-pixel cells), x goes 5 → 110 (110+105=215 fits) →
                // 215 (215+105=320 > 300, wrap), so two children fit per row.
                if (x + cellWidth > this.Width)
                {
                    x = 5;
                    y += rowHeight;
                }
            }

            this.AutoScroll = true;
        }

        /// <summary>
        /// The menu opens only when the panel has children and the cursor is not over any of them.
        /// Right-clicking on a child cancels it.
        /// </summary>
        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            bool isOverChild = false;

            foreach (Control control in this.Controls)
            {
                if (control.Bounds.Contains(this.PointToClient(Control.MousePosition)))
                {
                    isOverChild = true;
                }
            }

            e.Cancel = this.Controls.Count <= 0 || isOverChild;
        }

        /// <summary>
        /// The loop iterates over a snapshot array rather than Controls itself, so children can be
        /// closed while it runs.
        /// </summary>
        private void clearAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Control[] children = new Control[this.Controls.Count];
            this.Controls.CopyTo(children, 0);

            foreach (MonitoringDynamicPanelChild child in children)
            {
                if (child != null && child.CurrentParameter != null)
                {
                    RemoveActiveMonitoringParameter(child.CurrentParameter);
                    // Calls the base handler directly, skipping this class's OnChildClose
                    // override, so each parameter is removed only once, by the explicit call
                    // above.
                    base.OnChildClose(child);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The components container owns the tooltip and context menu, so disposing it
                // releases both.
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        private void InitializeComponent2()
        {
            // These names fall through to base.SetPropertyValue, so the properties exist from
            // construction with null values. ShowPanel later asserts that real values have been
            // set.
            SetPropertyValue(DATA_SOURCE_PMPORT_MODELID, null);
            SetPropertyValue(DATA_SOURCE_DATASET, null);

            allAvailableWidgets = new Dictionary<string, WidgetDescription>();
            parameterReferencesCounter = new Dictionary<string, int>();
        }

        /// <summary>
        /// Requires DATA_SOURCE_PMPORT_MODELID to hold a KeyValuePair of port and model name; the
        /// direct cast throws for any other type.
        /// </summary>
        private void ShowPanel()
        {
            object propertyValue;
            object dataSourceDataSet;
            IKernel kernelParam;
            string dataSourcePath;
            IGroup parameterGroup;

            // Get linked data values
            propertyValue = GetPropertyValue(DATA_SOURCE_PMPORT_MODELID);
            dataSourceDataSet = GetPropertyValue(DATA_SOURCE_DATASET);

            Debug.Assert(propertyValue != null, "The functional property 'DATA_SOURCE_PMPORT_MODELID' was not initialized.");
            Debug.Assert(dataSourceDataSet != null, "The functional property 'DATA_SOURCE_DATASET' was not initialized.");

            // Get the kernel 
            kernelParam = GetPropertyValue("KERNEL") as IKernel;
            Debug.Assert(kernelParam != null, "The functional property 'KERNEL' was not initialized.");

            {
                parameterGroup = null;

                // Retrieve the model where the data to be paint
                IModel parametersModel;
                KeyValuePair<IParametersManagerPort, string> pairPmPortModel = (KeyValuePair<IParametersManagerPort, string>)propertyValue;
                // The dataset value's ToString() is used as the group path in the model.
                dataSourcePath = dataSourceDataSet.ToString();
                parametersModel = pairPmPortModel.Key.GetModel(pairPmPortModel.Value.ToString());
                Debug.Assert(parametersModel != null, "The model '" + pairPmPortModel.Value.ToString() + "' was not found.");

                // Widget types must be registered before the group is resolved so that
                // GetFilteredWidgets can match them.
                UpdateAvailableWidgetsListFrom(parametersModel, allAvailableWidgets, kernelParam);

                // Create the IGroup from the group expression
                parameterGroup = parametersModel.GetGroup(dataSourcePath);
                Debug.Assert(parameterGroup != null, "The model doesn't contain the group " + dataSourceDataSet.ToString() + " referenced by the treeview");

                // If the group is not found, passing null clears the pending child and hides the
                // tooltip.
                SetNextChildToDisplay(parameterGroup);
            }
        }

        private void HidePanel()
        {
            HideNotificationControl();
        }

        /// <summary>
        /// Each subgroup of MonitoringWidgetList describes one widget: its assembly file (resolved
        /// through the kernel's bin path), its full type name and its label. The type is loaded
        /// with Assembly.LoadFrom. If the model has no such group, nothing changes.
        /// </summary>
        private void UpdateAvailableWidgetsListFrom(IModel model, IDictionary<string, WidgetDescription> availableWidgets, IKernel theKernel)
        {
            IGroup group;

            group = model.GetGroup("MonitoringWidgetList");
            if (group != null)
            {
                string assemblyFilename;
                string widgetFullTypeName;
                string widgetLabel;

                foreach (IGroup widgetTypeGroup in group.GetSubgroups())
                {
                    // Ids already registered are skipped, so repeated ShowPanel calls load each
                    // widget type only once.
                    if (!availableWidgets.ContainsKey(widgetTypeGroup.Id))
                    {
                        assemblyFilename = widgetTypeGroup.GetAttribute("WidgetAssemblyFile").AsString();
                        widgetFullTypeName = widgetTypeGroup.GetAttribute("WidgetFullTypeName").AsString();
                        widgetLabel = widgetTypeGroup.GetAttribute("WidgetLabel").AsString();

                        string assemblyFilenameWithPath = theKernel.GetFullAbsoluteBinPath(assemblyFilename);
                        Debug.Assert(File.Exists(assemblyFilenameWithPath), "The assembly " + assemblyFilenameWithPath + " could not found");

                        var widgetDescription = new WidgetDescription();
                        widgetDescription.Id = widgetTypeGroup.Id;
                        widgetDescription.Label = widgetLabel;

                        Assembly assembly = System.Reflection.Assembly.LoadFrom(assemblyFilenameWithPath);
                        Debug.Assert(assembly != null, "The assembly '" + assemblyFilenameWithPath + "' could not found");

                        Type controlType = assembly.GetType(widgetFullTypeName);
                        Debug.Assert(controlType != null, "The type '" + widgetFullTypeName + "' could not be loaded from assembly '" + assemblyFilenameWithPath + "'");

                        widgetDescription.WidgetType = controlType;

                        var attributes = widgetTypeGroup.GetAttributes();
                        if (attributes != null)
                        {
                            foreach (KeyValuePair<string, IExtendedAttribute> pair in attributes)
                            {
                                var mappingExtendedAttr = pair.Value;
                                // Only attributes whose IsMonitoringMapping property is present
                                // and true become mappings. Each maps the attribute key, used as
                                // the widget property name, to the attribute's string value.
                                IAttribute mappingMonitoringProp = mappingExtendedAttr.GetProperty("IsMonitoringMapping");

                                if (mappingMonitoringProp != null && mappingMonitoringProp.AsBoolean())
                                {
                                    var mapping = new WidgetMapping();
                                    mapping.PropertyName = pair.Key;
                                    // PSHidden is special. When HiddenElementType is "Property"
                                    // and HiddenElementName is present, the mapping is flagged
                                    // IsProperty, Attribute holds the element name and Property
                                    // holds the attribute's own value. In every other case the
                                    // value goes into Attribute.
                                    if ("PSHidden".Equals(mapping.PropertyName))
                                    {
                                        IAttribute elementType = mappingExtendedAttr.GetProperty("HiddenElementType");
                                        IAttribute elementName = mappingExtendedAttr.GetProperty("HiddenElementName");
                                        string att = mappingExtendedAttr.AsString();

                                        if (elementType != null && elementName != null)
                                        {
                                            if ("Property".Equals(elementType.AsString()))
                                            {
                                                string property = elementName.AsString();

                                                mapping.IsProperty = true;
                                                mapping.Attribute = property;
                                                mapping.Property = att;
                                            }
                                            else
                                            {
                                                mapping.Attribute = att;
                                            }
                                        }
                                        else
                                        {
                                            mapping.Attribute = att;
                                        }
                                    }
                                    else
                                    {
                                        mapping.Attribute = mappingExtendedAttr.AsString();
                                    }
                                    widgetDescription.MappingList.Add(mapping);
                                }
                            }
                        }
                        // The ContainsKey guard above keeps Add from throwing on a duplicate Id.
                        availableWidgets.Add(widgetDescription.Id, widgetDescription);
                    }
                }
            }
        }

        private IList<WidgetDescription> GetFilteredWidgets(IGroup parameterGroup, IDictionary<string, WidgetDescription> widgetsToFilter)
        {
            IList<WidgetDescription> filteredWidgets;
            IList<IGroup> subgroups;

            filteredWidgets = new List<WidgetDescription>();
            subgroups = parameterGroup.GetSubgroups();
            foreach (IGroup group in subgroups)
            {
                if (widgetsToFilter.ContainsKey(group.Id))
                {
                    filteredWidgets.Add(widgetsToFilter[group.Id]);
                }
            }

            return filteredWidgets;
        }

        /// <summary>
        /// Sets the tooltip title from BuildParameterLabel, keeping the previous title if the label
        /// is empty, then shows the resource hint at (5,5) on this panel for 5000 ms.
        /// </summary>
        private void ShowNotificationControl(IParameter selectedParameterToMonitor)
        {
            if (notificationTooltip != null)
            {
                ComponentResourceManager resources = new ComponentResourceManager(typeof(MonitoringDynamicPanel));
                string toolTipTitle = CommonUtils.BuildParameterLabel(selectedParameterToMonitor);

                if (!string.IsNullOrEmpty(toolTipTitle))
                {
                    notificationTooltip.ToolTipTitle = toolTipTitle;
                }
                notificationTooltip.Show(Resources.TOOLTIP_TEXT, this, new Point(5, 5), 5000);
            }
        }

        private void HideNotificationControl()
        {
            if (notificationTooltip != null)
            {
                notificationTooltip.Hide(this);
            }
        }

        private void AddActiveMonitoringParameter(IParameter parameter)
        {
            AddOrRemoveActiveMonitoringParameter("ADD", parameter);
        }

        private void RemoveActiveMonitoringParameter(IParameter parameter)
        {
            AddOrRemoveActiveMonitoringParameter("REMOVE", parameter);
        }

        /// <summary>
        /// Does nothing unless the data-source property holds the expected pair; the model and the
        /// active group are looked up again on every call. For two children of P1, ADD makes the
        /// count 1 and then 2. Closing one child drops it to 1 and P1 stays in the group; closing
        /// the other drops it to 0 and removes P1 from both the group and the counter.
        /// </summary>
        private void AddOrRemoveActiveMonitoringParameter(string operation, IParameter parameter)
        {
            // Get linked data values
            object propertyValue = GetPropertyValue(DATA_SOURCE_PMPORT_MODELID);

            if (propertyValue != null)
            {
                if (propertyValue is KeyValuePair<IParametersManagerPort, string>)
                {
                    // Retrieve the model where the data to be paint
                    KeyValuePair<IParametersManagerPort, string> pairPmPortModel = (KeyValuePair<IParametersManagerPort, string>)propertyValue;
                    IModel parametersModel = pairPmPortModel.Key.GetModel(pairPmPortModel.Value.ToString());
                    IKernel kernelParam = GetPropertyValue("KERNEL") as IKernel;
                    Debug.Assert(parametersModel != null, "The functional property 'DATA_SOURCE_PMPORT_MODELID' was not initialized.");
                    Debug.Assert(kernelParam != null, "The functional property 'KERNEL' was not initialized.");

                    IGroup activeMonitoringGroup = parametersModel.GetGroup(ACTIVE_MONITORING_GROUP);
                    Debug.Assert(activeMonitoringGroup != null, "The model doesn't contain the group 'ActiveMonitoringParameterList'");

                    if (operation == "ADD")
                    {
                        // Whether the parameter is already in the group decides between creating
                        // its counter and incrementing it.
                        if (activeMonitoringGroup.GetParameter(parameter.Id) == null)
                        {
                            activeMonitoringGroup.AddParameter(parameter, parameter.Id);
                            parameterReferencesCounter.Add(parameter.Id, 1);
                        }
                        else
                        {
                            parameterReferencesCounter[parameter.Id] += 1;
                        }
                    }
                    if (operation == "REMOVE")
                    {
                        // Requires an earlier ADD for the same Id; without a counter entry the
                        // dictionary indexer throws KeyNotFoundException.
                        --parameterReferencesCounter[parameter.Id];

                        if (parameterReferencesCounter[parameter.Id] == 0)
                        {
                            activeMonitoringGroup.RemoveParameter(parameter.Id);
                            parameterReferencesCounter.Remove(parameter.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only UNREGISTER_CLIENT has an effect. Children whose parameter PMId equals uiOwner are
        /// collected and their parameters unregistered during the scan.
        /// </summary>
        private void UpdateWidgetsList(string operation, string uiOwner)
        {
            if (operation == UNREGISTER_CLIENT)
            {
                List<MonitoringDynamicPanelChild> controlsToRemove = new List<MonitoringDynamicPanelChild>();

                foreach (Control control in this.Controls)
                {
                    if (control is MonitoringDynamicPanelChild)
                    {
                        MonitoringDynamicPanelChild monitoringControl = (MonitoringDynamicPanelChild)control;
                        if (monitoringControl.CurrentParameter.PMId == uiOwner)
                        {
                            controlsToRemove.Add(monitoringControl);
                            AddOrRemoveActiveMonitoringParameter("REMOVE", monitoringControl.CurrentParameter);
                        }
                    }
                }
                // The controls are removed in a second pass, after enumerating Controls has
                // finished, so the collection is not modified while it is being enumerated.
                foreach (MonitoringDynamicPanelChild control in controlsToRemove)
                {
                    this.Controls.Remove(control);
                }
                controlsToRemove.Clear();
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Creates the tooltip and context menu inside the components container, wires the menu's
        /// Opening and item Click handlers, and applies localized resources, including the panel's
        /// own tooltip text.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonitoringDynamicPanel));
            this.notificationTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.arrangeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.clearAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // notificationTooltip
            // 
            this.notificationTooltip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.arrangeAllToolStripMenuItem,
            this.toolStripSeparator1,
            this.clearAllToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // arrangeAllToolStripMenuItem
            // 
            this.arrangeAllToolStripMenuItem.Image = Resources.AlignToGridHS;
            this.arrangeAllToolStripMenuItem.Name = "arrangeAllToolStripMenuItem";
            resources.ApplyResources(this.arrangeAllToolStripMenuItem, "arrangeAllToolStripMenuItem");
            this.arrangeAllToolStripMenuItem.Click += new System.EventHandler(this.arrangeAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // clearAllToolStripMenuItem
            // 
            this.clearAllToolStripMenuItem.Image = Resources.delete_12x12;
            this.clearAllToolStripMenuItem.Name = "clearAllToolStripMenuItem";
            resources.ApplyResources(this.clearAllToolStripMenuItem, "clearAllToolStripMenuItem");
            this.clearAllToolStripMenuItem.Click += new System.EventHandler(this.clearAllToolStripMenuItem_Click);
            // 
            // MonitoringDynamicPanel
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.Silver;
            this.ContextMenuStrip = this.contextMenuStrip;
            this.Name = "MonitoringDynamicPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(OperationValue);
            this.notificationTooltip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
