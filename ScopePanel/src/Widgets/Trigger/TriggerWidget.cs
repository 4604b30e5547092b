/*
 * Provides the trigger editing panel of a scope window. It shows a mode/delay/filter bar, then
 * either one console per trigger parameter (Single and Auto modes) or a single start/stop console,
 * all inside a top-down flow panel, and it reports each user change to a TriggerController
 * presenter. LoadData runs on the UI thread: it fills the supported lists, the view combo and the
 * mode, then rebuilds the consoles from the active scope's trigger lists. During that rebuild the
 * loading flag mutes the change handlers and the presenter removals. Consoles are cached in
 * selectedTriggersList under a view-prefixed key, so ClearHMI can detach them and AddParameter can
 * attach them again. Button enabling depends on the view, the mode, the scope state and the number
 * of controls in the flow panel, whose first entry is the mode/delay bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using RENLAVO.FM;
using GUILibraryInterfaces.Architecture;
using ScopeGUI;
using ScopeGUI.Controller;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Services;
using ScopeGUI.ScopeData;
using TriggerData = ScopeGUI.ScopeData.TriggerData;
using ScopeGUI.IView;
using ScopePanel.CommonControls;
using TriggerType = ScopeGUI.TriggerType;
using ComboBox = ScopePanel.CommonControls.ComboBox;

namespace ScopePanel.Widgets.Trigger
{
    /// <summary>
    /// Hidden from the designer toolbox; the widget needs a kernel at construction and is built in
    /// code.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class TriggerWidget : WidgetBase, ITriggerView, IUICulture
    {
        // 124 == ascii code for '|'
        const int CTriggerSeparator = 124;

        /// <summary>
        /// Holds the hover texts of the header buttons; SetLanguage fills it again on each culture
        /// change.
        /// </summary>
        private readonly ToolTip toopTip = new ToolTip();

        /// <summary>
        /// Shared mode, delay and filter selector. It is added to the flow panel first, so the
        /// button rules and the selection logic count it as one extra control.
        /// </summary>
        readonly ModeDelay modeDelayControl;

        // To deny 2 successive calls
        bool loading;

        /// <summary>
        /// Copied from TriggerData in LoadData. When true, UpdateButtonStatus allows up to ten
        /// consoles in Single/Auto; when false, only one.
        /// </summary>
        bool multiTriggerSupported;

        /// <summary>
        /// Receives every change made in this widget; the Presenter setter also links it back to
        /// this view.
        /// </summary>
        TriggerController presenter;

        /// <summary>
        /// Set by LoadData. Its ActiveScope.Triggers data is read whenever consoles are rebuilt
        /// after a mode or view change.
        /// </summary>
        IScopeConfiguration scopeConfiguration;

        // For OPTxxxx triggers, only 1 control is created
        StartStopTrigger startStopTriggerControl;

        // For Single and Auto triggers, many controls could be created
        Dictionary<string, TriggerControl> selectedTriggersList =
            new Dictionary<string, TriggerControl>();

        /// <summary>
        /// Delay and filter choices from TriggerData, given both to the mode bar and to the
        /// start/stop console.
        /// </summary>
        List<RateDuration> supportedDelays;
        List<RateDuration> supportedFilters;

        /// <summary>
        /// Number of single/auto consoles currently shown. AddParameter and DeleteItem adjust it,
        /// ClearHMI and AddStartStopTrigger reset it, and DrawConditionLine uses it to find the
        /// last console.
        /// </summary>
        int triggerCount;

        /// <summary>
        /// Backing field of SelectedTriggerType. It also picks the view segment of the dictionary
        /// keys, so it must still hold the view a console was added under when that console is
        /// removed with deletion.
        /// </summary>
        TriggerType selectedTriggerType;

        /// <summary>
        /// Taken from the only ScopeGUIBrick in the kernel; used later to fetch
        /// DeviceScopeAttributeMapping.
        /// </summary>
        private readonly ServiceManager servicesManager;
        /// <summary>
        /// Fetched in LoadData, or lazily before the first start/stop console is built. It is
        /// passed to each console to fill its combo boxes.
        /// </summary>
        private DeviceScopeAttributeMapping scopeAttributeMapping;

        /// <summary>
        /// Scope running state; every add, delete and edit button requires ScopeStates.STOPPED.
        /// </summary>
        ScopeStates scopesStatusManagement;
        /// <summary>
        /// Supported types, modes and condition links from TriggerData. SelectedTriggerType and
        /// GetSupportedTriggerTypes filter them by Id, and AddItem and AddStartStopTrigger take
        /// defaults from them.
        /// </summary>
        private List<EnumDataObject> supportedTypes;
        private List<EnumDataObject> supportedModes;

        private List<EnumDataObject> supportedTriggerConditions;
        private readonly ScopeParameterManagerService parameterManagerService;
        /// <summary>
        /// Stays null when the configuration offers no view list. In that case the view combo is
        /// bound to the TriggerType values instead of EnumDataObject items.
        /// </summary>
        private List<EnumDataObject> triggerViews;

        /// <summary>
        /// Index of the last accepted view. cmbTriggerView_SelectionChangeCommitted compares
        /// against it to ignore re-selecting the same view.
        /// </summary>
        private int triggerViewSelectedIndex = 0;
        /// <summary>
        /// TriggerWidget constructor.
        /// </summary>
        public TriggerWidget(ArchitectureLayer.Architecture.IKernel kernel)
            : base(kernel)
        {
            // Creates the header combo and the inherited layout before anything below touches
            // flpWorkspace or the buttons.
            InitializeComponent();

            // These three styles make the widget do all its own painting and repaint on every
            // resize.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            modeDelayControl = new ModeDelay();
            // Only mode, delay and filter changes of the shared bar are routed here; each handler
            // returns early while loading is set.
            modeDelayControl.TriggerModeChanged += modeDelayControl_TriggerModeChanged;
            modeDelayControl.TriggerDelayChanged += modeDelayControl_TriggerDelayChanged;
            modeDelayControl.TriggerFilterChanged += modeDelayControl_TriggerFilterChanged;
            
            Margin = new Padding(0);
            //Initialize  FlowLayout as vertical flow, wrap content is false
            flpWorkspace.FlowDirection = FlowDirection.TopDown;
            // No wrapping, so each console occupies its own row under the mode bar and the width
            // set to the client width fills that row.
            flpWorkspace.WrapContents = false;

            flpWorkspace.SuspendLayout();

            // Added before any console, so the mode bar stays at index 0 of the flow panel.
            flpWorkspace.Controls.Add(modeDelayControl);

            flpWorkspace.ResumeLayout();


            SetLanguage();

            // To manage enabling or not the buttons' status
            UpdateButtonStatus();

            // Debug builds assert that exactly one ScopeGUIBrick exists; release builds index the
            // first entry without checking.
            var scopeGUIBricks = Kernel.ElementsProvider.GetElements<ScopeGUIBrick>();
            Debug.Assert(scopeGUIBricks.Count == 1);
            servicesManager = scopeGUIBricks[0].ServicesManager;

            parameterManagerService = servicesManager.GetService<ScopeParameterManagerService>();

            Debug.Assert(parameterManagerService != null);
        }

        /// <summary>
        /// Before the handle goes, detaches each cached console with deletion, which notifies the
        /// presenter unless loading is set, and unhooks the mode bar handlers.
        /// </summary>
        protected override void DestroyHandle()
        {
            // RemoveTriggerControl with deletion removes entries from selectedTriggersList.
            // Iterating a copy avoids changing the dictionary while enumerating it, which would
            // throw InvalidOperationException.
            Dictionary<string, TriggerControl> tmpTriggersCtrlList =
                new Dictionary<string, TriggerControl>(selectedTriggersList);

            foreach (KeyValuePair<string, TriggerControl> pair in tmpTriggersCtrlList)
            {
                RemoveTriggerControl(pair.Value, true);
            }
            tmpTriggersCtrlList.Clear();
            selectedTriggersList.Clear();

            modeDelayControl.TriggerModeChanged -= modeDelayControl_TriggerModeChanged;
            modeDelayControl.TriggerDelayChanged -= modeDelayControl_TriggerDelayChanged;
            base.DestroyHandle();
        }

        /// <summary>
        /// Function that enables us to initialize the combo boxes' display.
        /// </summary>
        internal void SetLanguage()
        {
            // Only the title and the tooltips come from resources here; other control texts are
            // refreshed in ChangeUICulture.
            TitleText = Properties.Resources.Title_Trigger;
            toopTip.SetToolTip(btnAdd, Properties.Resources.Tooltip_Command_Trigger_Add);
            toopTip.SetToolTip(btnDelete, Properties.Resources.Tooltip_Command_Trigger_Delete);
            toopTip.SetToolTip(btnEdit, Properties.Resources.Tooltip_Command_Trigger_Edit);
            toopTip.SetToolTip(btnHelp, Properties.Resources.Tooltip_Command_Trigger_Help);
            toopTip.SetToolTip(btnCloseWindow, Properties.Resources.Tooltip_Command_Widget_Close);
            
        }

        /// <summary>
        /// Setter of selectedTriggerType property.
        /// </summary>
        public TriggerType SelectedTriggerType
        {
            // Setting the view also limits the mode choices. Standard hides the delay and offers
            // only Single and Auto. Any other view shows the delay and also offers StartStop.
            set
            {
                selectedTriggerType = value;
                if (selectedTriggerType == TriggerType.Standard)
                {
                    modeDelayControl.ShowDelay = false;

                    // A count of one or less means only the mode bar is present, so there is
                    // nothing to edit or delete.
                    if (flpWorkspace.Controls.Count <= 1)
                    {
                        btnEdit.Enabled = false;
                        btnDelete.Enabled = false;
                    }

                    // Before LoadData supplies the modes there is nothing to filter, so the mode
                    // list on the bar is left untouched.
                    if (supportedModes == null) return;
                    List<EnumDataObject> tempModes = new List<EnumDataObject>();
                    foreach (EnumDataObject enumDataObj in supportedModes)
                    {
                        if (enumDataObj.Id.Equals("Single") | enumDataObj.Id.Equals("Auto"))
                        {
                            tempModes.Add(enumDataObj);
                        }
                    }
                    modeDelayControl.SupportedTriggerModes = tempModes;
                }
                else
                {
                        modeDelayControl.ShowDelay = true;
                    // Same early exit as in the Standard branch. The delay visibility is still
                    // applied, but the mode list is not.
                    if (supportedModes == null) return;
                    List<EnumDataObject> tempModes = new List<EnumDataObject>();
                    foreach (EnumDataObject enumDataObj in supportedModes)
                    {
                        if (enumDataObj.Id.Equals("Single") | enumDataObj.Id.Equals("Auto") | enumDataObj.Id.Equals("StartStop"))
                        {
                            tempModes.Add(enumDataObj);
                        }
                    }
                    modeDelayControl.SupportedTriggerModes = tempModes;
                }
            }

            get
            {
                return selectedTriggerType;
            }
        }


        /// <summary>
        /// To add the trigger's parameter.
        /// </summary>
        public override void AddItem()
        {
            // Builds the dialog input: the full parameter tree, plus the parameters already used
            // so the dialog can take them into account.
            TreeNode list = presenter.GetParameterList();
            List<ParameterInfo> selectedParameters = presenter.GetSelectedParameters();
            using (SelectParameter objpro = new SelectParameter(list, selectedParameters, WidgetType.Trigger, Kernel))
            {
                // One parameter per dialog run; the loop below still handles however many nodes
                // the dialog returns.
                objpro.MaxParameterAllowed = 1;
                if (objpro.ShowDialog() == DialogResult.OK)
                {
                    foreach (TriggerParameterInfo param in objpro.SelectedNodes)
                    {
                        if (param == null) continue;
                        // A parameter without a trigger type defaults to the entry with Id
                        // GrowingEdge. If no such entry exists, the type stays null.
                        if (param.Type == null)
                        {
                            foreach (EnumDataObject enumDataObj in supportedTypes)
                            {
                                if (enumDataObj.Id.Equals("GrowingEdge"))
                                {
                                    param.Type = enumDataObj;
                                    break;
                                }
                            }
                        }
                        // The link to the next condition defaults to the And entry, in the same
                        // way.
                        if (param.ConditionLinkWithNext == null)
                        {
                            foreach (EnumDataObject enumDataObj in supportedTriggerConditions)
                            {
                                if (enumDataObj.Id.Equals("And"))
                                {
                                    param.ConditionLinkWithNext = enumDataObj;
                                    break;
                                }
                            }
                        }

                        //which might eventually returns "moved" PTC parameters
                        if (!presenter.AddParameter(param))
                        {
                            continue;
                        }
                        AddParameter(param);
                    }
                }
            }
        }


        /// <summary>
        /// Removes the parameter.
        /// </summary>
        public override void DeleteItem()
        {
            // Deletes only the first selected console. The break is needed because
            // RemoveTriggerControl sets Parent to null, which changes flpWorkspace.Controls during
            // the loop.
            foreach (Control control in flpWorkspace.Controls)
            {
                TriggerControl triggerControl = control as TriggerControl;

                if (triggerControl == null) continue;

                if (triggerControl.IsSelected)
                {
                    RemoveTriggerControl(triggerControl, true);
                    // The count drops, then the last remaining console is selected and the
                    // connecting lines are redrawn.
                    triggerCount--;
                    ChangeControlSelection();
                    UpdateButtonStatus();
                    break; ;
                }
            }
        }


        /// <summary>
        /// Edits the parameter.
        /// </summary>
        public override void EditItem()
        {
            TriggerParameterInfo triggerParameter = null;
            TriggerControl triggerControl = null;
            TreeNode list;
            List<ParameterInfo> selectedParameters;
            // In StartStop mode the edited console is the start sub-console when it is selected,
            // and otherwise the stop sub-console.
            if (modeDelayControl.SelectedTriggerMode.Id == "StartStop")
            {
                StartStop triggerType ;
                if (startStopTriggerControl.StartTriggerControl.IsSelected)
                {
                    triggerType = StartStop.Start ;
                    triggerParameter = startStopTriggerControl.StartTriggerControl.TriggerParameter;
                    triggerControl = startStopTriggerControl.StartTriggerControl;
                }
                else
                {
                    triggerType = StartStop.Stop;
                    triggerParameter = startStopTriggerControl.StopTriggerControl.TriggerParameter;
                    triggerControl = startStopTriggerControl.StopTriggerControl;
                }
                list = presenter.GetParameterList();
                // Unlike AddItem, no list of selected parameters is passed here.
                using (SelectParameter objpro = new SelectParameter(list, null, WidgetType.Trigger, Kernel))
                {
                    objpro.MaxParameterAllowed = 1;
                    if (objpro.ShowDialog() == DialogResult.OK)
                    {
                        // A dialog confirmed with nothing chosen leaves the trigger unchanged.
                        if (objpro.SelectedNodes.Count == 0)
                        {
                            return;
                        }

                        TriggerParameterInfo param;
                        param = (TriggerParameterInfo)objpro.SelectedNodes[0];
                        // The new parameter inherits the old one's trigger type and condition
                        // link, so only the signal changes.
                        param.Type = triggerParameter.Type;
                        param.ConditionLinkWithNext =
                            triggerParameter.ConditionLinkWithNext;
                        //which might eventually returns "moved" PTC parameters
                        if (!presenter.ModifyParameter(triggerType,
                            triggerParameter, param))
                        {
                            return;
                        }

                        // Keeps the delay already chosen on the edited sub-console.
                        param.Delay = triggerControl.SelectedTriggerDelay;
                        triggerControl.TriggerParameter = param;

                        if (triggerType == StartStop.Start)
                        {
                            startStopTriggerControl.StartTriggerParameter = param;
                        }
                        else
                        {
                            startStopTriggerControl.StopTriggerParameter = param;
                        }
                        // The result goes to the start list or the stop list, depending on which
                        // sub-console was edited.
                        presenter.UpdateTrigger(triggerControl.TriggerParameter, triggerType ==
                            StartStop.Start ? TriggersList.ActiveStart : TriggersList.ActiveStop);
                    }
                }
            }
            else
            {
                // Single/Auto path: edits the first selected console. With none selected, the
                // method ends without opening the dialog.
                foreach (Control control in flpWorkspace.Controls)
                {
                    TriggerControl triggerCtrl = control as TriggerControl;

                    if (triggerCtrl == null) continue;

                    if (triggerCtrl.IsSelected)
                    {
                        triggerParameter = triggerCtrl.TriggerParameter;
                        triggerControl = triggerCtrl;
                        break;
                    }
                }
                if (triggerParameter == null)
                {
                    return;
                }


                list = presenter.GetParameterList();
                selectedParameters = presenter.GetSelectedParameters();
                using (SelectParameter objpro = new SelectParameter(list, selectedParameters, WidgetType.Trigger, Kernel))
                {
                    objpro.MaxParameterAllowed = 1;
                    if (objpro.ShowDialog() == DialogResult.OK)
                    {
                        if (objpro.SelectedNodes.Count == 0)
                        {
                            return;
                        }

                        TriggerParameterInfo param;
                        param = (TriggerParameterInfo)objpro.SelectedNodes[0];
                        param.Type = triggerParameter.Type;
                        param.ConditionLinkWithNext =
                            triggerParameter.ConditionLinkWithNext;
                        //which might eventually returns "moved" PTC parameters
                        if (selectedTriggersList.ContainsKey(
                            (TriggerType) ((int) selectedTriggerType + CTriggerSeparator) + triggerParameter.DeviceName + "|" +
                            triggerParameter.Id))
                        {
                            selectedTriggersList.Remove(
                                (TriggerType) ((int) selectedTriggerType + CTriggerSeparator) + triggerParameter.DeviceName + "|" +
                                triggerParameter.Id);
                        }

                        if (!presenter.ModifyParameter(triggerParameter, param))
                        {
                            return;
                        }

                        // The Standard view always stores a zero delay and filter. Other views
                        // copy the mode bar's current values onto the new parameter.
                        param.Delay = selectedTriggerType == TriggerType.Standard
                            ? 0
                            : modeDelayControl.SelectedTriggerDelay;
                        param.Filter = selectedTriggerType == TriggerType.Standard
                            ? 0
                            : modeDelayControl.SelectedTriggerFilter;

                        // The data type is set before the parameter, the same order AddParameter
                        // uses when it builds a console.
                        triggerControl.DataType = param.DataType;
                        triggerControl.TriggerParameter = param;


                        // Single and Auto consoles always report to the ActiveStart list.
                        presenter.UpdateTrigger(triggerControl.TriggerParameter, TriggersList.ActiveStart);
                        ChangeControlSelection();
                        UpdateButtonStatus();
                    }
                }
            }
        }

        /// <summary>
        /// To set the widget Presenter.
        /// </summary>
        public TriggerController Presenter
        {
            // Also sets presenter.View, so assigning a presenter links both sides; a null value
            // would throw here.
            set
            {
                presenter = value;
                presenter.View = this;
            }
            get { return presenter; }
        }

        /// <summary>
        /// Setter of scopesStatusManagement property;
        /// Used to enable/disable buttons.
        /// </summary>
        public ScopeStates ScopesStatusManagement
        {
            get
            {
                return scopesStatusManagement;
            }

            // The buttons are re-evaluated at once, so starting the scope disables add, edit and
            // delete immediately.
            set
            {
                scopesStatusManagement = value;
                UpdateButtonStatus();
            }
        }

        /// <summary>
        /// Load Data in the Edit Panel
        /// </summary>
        /// <param name="triggerData"> Triger Data </param>
        /// <param name="iScopeConfiguration">iScopeConfiguration</param>
        public void LoadData(TriggerData triggerData, IScopeConfiguration iScopeConfiguration)
        {
            Debug.Assert(triggerData != null);
            Debug.Assert(iScopeConfiguration != null);

            // Called from another thread, the load is forwarded synchronously to the UI thread
            // through the InvokeLoadData delegate, and this call returns once that finishes.
            if(this.InvokeRequired)
            {
                Invoke(new InvokeLoadData(LoadData), new object[] { triggerData, iScopeConfiguration });
                return;
            }

            // Blocks the mode, delay, filter and view handlers while the combos are set below. It
            // also keeps ClearHMI from asking the presenter to remove parameters.
            loading = true;

            // Detaches all consoles and drops them from the cache, so the reload starts from an
            // empty panel.
            ClearHMI(true);

            scopeConfiguration = iScopeConfiguration;

            // Used to get Combobox values
            scopeAttributeMapping = servicesManager.GetService<DeviceScopeAttributeMapping>();

            // Without a configured view list, the combo shows the TriggerType values. Clearing
            // DataSource first makes each new source bind fresh.
            if (scopeConfiguration.FmkTriggerViewsList == null)
            {
                cmbTriggerView.DataSource = null;
                cmbTriggerView.DataSource = Enum.GetValues(typeof(TriggerType));
            }
            else
            {
                // Each configured view is an EnumDataObject that displays Label and keeps Id, and
                // Id must match a TriggerType name for the selection code to work.
                triggerViews = scopeConfiguration.FmkTriggerViewsList;
                cmbTriggerView.DataSource = null;
                cmbTriggerView.DataSource = new List<EnumDataObject>(triggerViews);
                cmbTriggerView.DisplayMember = "Label";
                cmbTriggerView.ValueMember = "Id";
            }

            

            supportedDelays = triggerData.SupportedDelays;
            modeDelayControl.SupportedTriggerDelay = supportedDelays;

            supportedFilters = triggerData.SupportedFilters;
            modeDelayControl.SupportedTriggerFilter = supportedFilters;

            multiTriggerSupported = triggerData.MultiTriggerSupported;

            // The modes must be stored before SelectedTriggerType is set on the next lines,
            // because its setter filters supportedModes and does nothing while it is null.
            supportedModes = triggerData.SupportedModes;
            supportedTypes = triggerData.SupportedTypes;
            supportedTriggerConditions = triggerData.SupportedTriggerConditions;

            SelectedTriggerType = iScopeConfiguration.ActiveScope.Triggers.SelectedDisplay;

            if (triggerViews == null)
            {
                // With the enum binding, the saved view value itself is selected. With a
                // configured list, the entry whose Id equals the view's name is selected.
                cmbTriggerView.SelectedItem = iScopeConfiguration.ActiveScope.Triggers.SelectedDisplay;
            }
            else
            {
                foreach (EnumDataObject enumDataObj in triggerViews)
                {
                    if (enumDataObj.Id.Equals(SelectedTriggerType.ToString()))
                    {
                        cmbTriggerView.SelectedItem = enumDataObj;
                        break;
                    }
                }
            }

            // Records the starting index, so re-committing the same view later is ignored.
            triggerViewSelectedIndex = cmbTriggerView.SelectedIndex;

            // A missing mode falls back to the supported entry with Id Single. The loop has no
            // break, so the last matching entry wins.
            if (iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode == null)
            {
                foreach (EnumDataObject enumDataObj in supportedModes)
                {
                    if (enumDataObj.Id.Equals("Single"))
                    {
                        iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode = enumDataObj;
                    }
                }
            }

            modeDelayControl.SelectedTriggerMode =
                iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode;


            // StartStop reads the first condition of trigger lists 0 and 1 as the start and stop
            // parameters. Other modes take the delay and filter of list 0 and rebuild its
            // conditions as consoles.
            if (iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode.Id == "StartStop")
            {

                AddStartStopTrigger(
                        iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions[0].TriggerParameter,
                        iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Conditions[0].TriggerParameter);
            }
            else
            {
                modeDelayControl.SelectedTriggerDelay =
                                iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Delay;
                modeDelayControl.SelectedTriggerFilter =
                    iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Filter;

                RestoreTheLastParametersInSingleAutoModes();
            }

            // Cleared only after the rebuild, so the handlers fired by the combo changes above
            // have already returned.
            loading = false;

            UpdateButtonStatus();
        }


        /// <summary>
        /// For standard, single and auto modes :
        /// To add a new trigger condition console.
        /// (Note : DrawConditionLine() method is called after adding a new console)
        /// </summary>
        /// <param name="parameter">trigger parameter</param>
        private void AddParameter(TriggerParameterInfo parameter)
        {
            // Reuses a cached console when one exists for the current view, device and parameter
            // Id. Otherwise it builds a new one and caches it.
            if (parameter == null) return;

            TriggerControl triggerCtrl = null;

            if (!selectedTriggersList.ContainsKey((TriggerType) ((int) selectedTriggerType + CTriggerSeparator) + parameter.DeviceName + "|" +
                parameter.Id))
            {
                // New consoles are cached before they are set up. RemoveTriggerControl with
                // deletion is what later takes them out again.
                triggerCtrl = new TriggerControl(Kernel, parameter, scopeAttributeMapping, parameterManagerService);
                selectedTriggersList.Add((TriggerType) ((int) selectedTriggerType + CTriggerSeparator) + parameter.DeviceName + "|" +
                    parameter.Id, triggerCtrl);
                triggerCtrl.CreateControl();
                

                triggerCtrl.Anchor = AnchorStyles.Right;
                // IsLoading stays true while types, links, data type and parameter info are
                // loaded, and is cleared at the end of this block.
                triggerCtrl.IsLoading = true;
                triggerCtrl.TriggerSelected += control_TriggerSelectedEvent;
                triggerCtrl.TriggerDataChanged += control_TriggerDataChanged;
                //To adjust the widget width
                triggerCtrl.Width = flpWorkspace.ClientSize.Width - 6;
                triggerCtrl.ShowDelay = false;
                triggerCtrl.TrigView = selectedTriggerType;
                triggerCtrl.SupportedTriggerTypes = GetSupportedTriggerTypes();
                triggerCtrl.SupportedTriggerLinks = supportedTriggerConditions;

                triggerCtrl.DataType = parameter.DataType;

                triggerCtrl.ShowCondition = false;
                triggerCtrl.LoadParameterInfo();


                // The Standard view stores a zero delay and filter. Other views copy the mode
                // bar's values into the parameter.
                parameter.Delay = selectedTriggerType == TriggerType.Standard ? 0 : modeDelayControl.SelectedTriggerDelay;
                parameter.Filter = selectedTriggerType == TriggerType.Standard ? 0 : modeDelayControl.SelectedTriggerFilter;

                triggerCtrl.IsLoading = false;
            }
            else
            {
                // A console detached by ClearHMI without deletion is found here and shown again.
                triggerCtrl = selectedTriggersList[
                    (TriggerType) ((int) selectedTriggerType + CTriggerSeparator) + parameter.DeviceName + "|" + parameter.Id];
            }

            if (triggerCtrl != null)
            {
                // Re-subscribes the handlers, since RemoveTriggerControl unhooked them when a
                // cached console was detached.
                triggerCtrl.TriggerSelected += control_TriggerSelectedEvent;
                triggerCtrl.TriggerDataChanged += control_TriggerDataChanged;

                triggerCtrl.Dock = DockStyle.Fill;
                flpWorkspace.Controls.Add(triggerCtrl);
                // SendToBack moves the console to the end of the collection, the bottom of the
                // top-down flow. ChangeControlSelection then treats it as the last one added.
                triggerCtrl.SendToBack();


                // Each console shown, new or reused, is reported to the presenter's ActiveStart
                // list.
                presenter.UpdateTrigger(triggerCtrl.TriggerParameter, TriggersList.ActiveStart);

                triggerCount++;
                ChangeControlSelection();
                UpdateButtonStatus();
            }

            PerformLayout();
        }

        private void control_TriggerDataChanged(object sender, TriggerInfoUpdatedEventArgs e)
        {
            // Edits inside a single/auto console always go to the ActiveStart list.
            presenter.UpdateTrigger(e.TriggerParameter, TriggersList.ActiveStart);
        }

        /// <summary>
        /// Used to adjust all of the widget' childs size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Repaints the whole widget, because ResizeRedraw alone does not cover the child
            // layout change below.
            Invalidate();
            base.OnSizeChanged(e);

            // Each flow child, the mode bar included, is widened to the client width minus six
            // pixels, so the consoles follow the widget's width.
            foreach (Control control in flpWorkspace.Controls)
            {
                control.Width = flpWorkspace.ClientSize.Width - 6;
            }
        }

        /// <summary>
        /// Called when user change the Trigger Mode.
        /// Manage Trigger Delay visibility and non-display of Start, Stop trigger.
        /// </summary>
        private void modeDelayControl_TriggerModeChanged(object sender, EventArgs e)
        {
            // Ignored during LoadData, which sets the mode itself. Events whose sender is not the
            // project's ComboBox are also ignored.
            if (loading) return;

            // Manage the visibility of the trigger delay display
            ComboBox combo = sender as ComboBox;
            if (combo == null)
            {
                return;
            }

            // Detaches the current consoles without deleting them. The presenter keeps its
            // parameters and the cache keeps the controls for reuse.
            ClearHMI(false);

            // Delay only showed for Edge type trigger
            if (selectedTriggerType == TriggerType.Expert)
            {
                modeDelayControl.ShowDelay = true;
            }
            else
            {
                modeDelayControl.ShowDelay = false;
            }

            // For Single and Auto, the consoles are rebuilt before the presenter learns of the new
            // mode. The StartStop console is only built after it does.
            if (modeDelayControl.SelectedTriggerMode.Id == "Single" || modeDelayControl.SelectedTriggerMode.Id == "Auto")
            {
                RestoreTheLastParametersInSingleAutoModes();

            }

            presenter.SetTriggerMode(modeDelayControl.SelectedTriggerMode);

            if (modeDelayControl.SelectedTriggerMode != null &&
                modeDelayControl.SelectedTriggerMode.Id == "StartStop")
            {
                AddStartStopTrigger();
            }

            UpdateButtonStatus();
            Refresh();

        }

        private void RestoreTheLastParametersInSingleAutoModes()
        {
            int index = 0;
            flpWorkspace.SuspendLayout();
            // Rebuilds one console per filled condition of list 0, skipping entries with neither a
            // device name nor a path.
            foreach (TriggerCondition condition in scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions)
            {
                if (String.IsNullOrEmpty(condition.ParameterDeviceName) && String.IsNullOrEmpty(condition.ParameterPath))
                {
                    continue;
                }
                AddParameter(condition.TriggerParameter);
                // Every added condition after the first marks an earlier condition as Linked. The
                // entry marked is at position index-1, where index counts only the added
                // conditions. With three filled conditions A, B, C, Conditions[0] and
                // Conditions[1] become Linked and C does not.
                if (index > 0)
                {
                    scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions[index - 1].Linked = true;
                }
                index++;
            }

            flpWorkspace.ResumeLayout();
        }

        /// <summary>
        /// To Display or not the Trigger Delay value.
        /// </summary>
        private void modeDelayControl_TriggerDelayChanged(object sender, EventArgs e)
        {
            if (loading) return;

            // Only a selection that is a RateDuration is forwarded; its Value becomes the shared
            // delay of the single/auto trigger.
            ComboBox delayCombo = sender as ComboBox;
            if (delayCombo == null)
            {
                return;
            }

            RateDuration rateDurationSelected = delayCombo.SelectedItem as RateDuration;
            if (rateDurationSelected != null)
                presenter.SetTriggerDelay(rateDurationSelected.Value);

            Refresh();
        }

        private void modeDelayControl_TriggerFilterChanged(object sender, EventArgs e)
        {
            if (loading) return;

            // Same pattern as the delay handler: a RateDuration selection passes its Value to the
            // presenter as the filter.
            ComboBox filterCombo = sender as ComboBox;
            if (filterCombo == null)
            {
                return;
            }

            RateDuration rateDurationSelected = filterCombo.SelectedItem as RateDuration;
            if (rateDurationSelected != null)
            {
                presenter.SetTriggerFilter(rateDurationSelected.Value);
            }
            Refresh();
        }
        /// <summary>
        /// Used to delete a trigger parameter from the presenter and the HMI.
        /// </summary>
        /// <param name="triggerControl"> The selected Trigger Parameter</param>
        /// <param name="toDelete">to delete the trigger parameter: yes/no</param>
        private void RemoveTriggerControl(TriggerControl triggerControl, bool toDelete)
        {
            // Always unhooks the handlers and takes the console off the panel. With toDelete set,
            // it also removes the parameter from the presenter, unless loading is set, and drops
            // the cached entry.
            if (triggerControl == null) return;

            triggerControl.TriggerSelected -= control_TriggerSelectedEvent;
            triggerControl.TriggerDataChanged -= control_TriggerDataChanged;
            triggerControl.Parent = null;
            if (toDelete)
            {
                if (!loading)
                {
                    presenter.RemoveParameter(triggerControl.TriggerParameter, TriggersList.ActiveStart);
                }

                // The key uses the current view, so removal only finds consoles that were added
                // while that same view was selected.
                selectedTriggersList.Remove((TriggerType) ((int) selectedTriggerType + CTriggerSeparator) +
                    triggerControl.TriggerParameter.DeviceName + "|" + triggerControl.TriggerParameter.Id);
            }

        } //end of RemoveTriggerControl

        private void RemoveStartStopTrigger()
        {
            // The start/stop console object is kept after detaching, so a later
            // AddStartStopTrigger reuses it instead of building another.
            if (startStopTriggerControl == null) return;

            startStopTriggerControl.TriggerDataChanged -= startStopTriggerControl_TriggerDataChanged;
            startStopTriggerControl.TriggerDelayChanged -= startStopTriggerControl_TriggerDelayChanged;
            startStopTriggerControl.TriggerFilterChanged -= startStopTriggerControl_TriggerFilterChanged;
            startStopTriggerControl.Parent = null;

            // Outside of loading, only the stop parameter is removed from the presenter, under the
            // ActiveStop list.
            if (!loading)
            {
                presenter.RemoveParameter(startStopTriggerControl.StopTriggerParameter, TriggersList.ActiveStop);
            }
        }

        private void AddStartStopTrigger()
        {
            // Start/stop mode shows no single/auto consoles, so their count is reset for
            // DrawConditionLine.
            triggerCount = 0;

            TriggerParameterInfo start = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions[0].TriggerParameter;
            TriggerParameterInfo stop = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Conditions[0].TriggerParameter;

            // When both saved parameters exist they are shown as they are. Otherwise the presenter
            // supplies a default pair, and any configured entries replace its items.
            if (start != null && stop != null)
            {
                AddStartStopTrigger(start, stop);
            }
            else
            {
                List<TriggerParameterInfo> result = presenter.GetStartStopTriggerParameter();
                TriggerCondition startTriggerConf = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions[0];
                TriggerCondition stopTriggerConf = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions[1];

                if (!String.IsNullOrEmpty(startTriggerConf.ParameterDeviceName) &&
                    !String.IsNullOrEmpty(startTriggerConf.ParameterPath) && result.Count > 0)
                {
                    // RemoveRange followed by Insert replaces one item. Presenter defaults [p1,
                    // p2] with a configured start give [start, p2].
                    result.RemoveRange(0, 1);
                    result.Insert(0, startTriggerConf.TriggerParameter);
                }
                // The stop override comes from the second condition of trigger list 0, and needs
                // the default list to hold at least two items.
                if (!String.IsNullOrEmpty(stopTriggerConf.ParameterDeviceName) &&
                    !String.IsNullOrEmpty(stopTriggerConf.ParameterPath) && result.Count > 1)
                {
                    result.RemoveRange(1, 1);
                    result.Insert(1, stopTriggerConf.TriggerParameter);
                }

                // A console is built only for a complete pair, and the presenter then registers
                // both parameters.
                if (result.Count == 2)
                {
                    AddStartStopTrigger(result[0], result[1]);
                    presenter.AddParameter(result[0], result[1]);
                }
            }
        }

        private void AddStartStopTrigger(TriggerParameterInfo start, TriggerParameterInfo stop)
        {
            // Either parameter missing leaves the panel empty, with nothing added to the layout.
            if (start == null || stop == null) return;

            flpWorkspace.SuspendLayout();

            // A missing type on the start parameter sets the GrowingEdge entry on both parameters.
            // The stop parameter's own type is never checked.
            if (start.Type == null)
            {
                foreach (EnumDataObject enumDataObj in supportedTypes)
                {
                    if (enumDataObj.Id.Equals("GrowingEdge"))
                    {
                        start.Type = enumDataObj;
                        stop.Type = enumDataObj;
                        break;
                    }
                }
            }
            // The And link is applied to both parameters in the same way, again decided only by
            // the start parameter.
            if (start.ConditionLinkWithNext == null)
            {
                foreach (EnumDataObject enumDataObj in supportedTriggerConditions)
                {
                    if (enumDataObj.Id.Equals("And"))
                    {
                        start.ConditionLinkWithNext = enumDataObj;
                        stop.ConditionLinkWithNext = enumDataObj;
                        break;
                    }
                }
            }

            // The start/stop console has its own delays, so the shared delay on the mode bar is
            // hidden.
            modeDelayControl.ShowDelay = false;
            if (startStopTriggerControl == null)
            {
                // Normally set by LoadData; fetched here if a start/stop console is needed before
                // that.
                if (scopeAttributeMapping == null)
                {
                    scopeAttributeMapping = servicesManager.GetService<DeviceScopeAttributeMapping>();
                }
                startStopTriggerControl =
                    new StartStopTrigger(Kernel, start, stop, scopeAttributeMapping, parameterManagerService);
                // IsLoading wraps the setup and the initial delay and filter assignments below,
                // and is cleared at the end.
                startStopTriggerControl.IsLoading = true;
                startStopTriggerControl.Anchor = AnchorStyles.Right;
                startStopTriggerControl.SupportedTriggerType = supportedTypes;
                startStopTriggerControl.SupportedTriggerFilter = supportedFilters;
                startStopTriggerControl.SupportedTriggerDelay = supportedDelays;
                startStopTriggerControl.TriggerDataChanged += startStopTriggerControl_TriggerDataChanged;
                startStopTriggerControl.TriggerDelayChanged += startStopTriggerControl_TriggerDelayChanged;
                startStopTriggerControl.TriggerFilterChanged += startStopTriggerControl_TriggerFilterChanged;
                startStopTriggerControl.LoadParameterInfo();

                // Start delay and filter come from trigger list 0, and stop delay and filter from
                // list 1.
                startStopTriggerControl.SelectedStartDelay =
                    scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Delay;
                startStopTriggerControl.SelectedStopDelay =
                    scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Delay;

                startStopTriggerControl.SelectedStartFilter =
                    scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Filter;
                startStopTriggerControl.SelectedStopFilter =
                    scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Filter;
                startStopTriggerControl.IsLoading = false;
            }
            else
            {
                // On reuse, the handlers unhooked by RemoveStartStopTrigger are attached again,
                // and the new parameters and saved timings are applied.
                startStopTriggerControl.TriggerDataChanged += startStopTriggerControl_TriggerDataChanged;
                startStopTriggerControl.TriggerDelayChanged += startStopTriggerControl_TriggerDelayChanged;
                startStopTriggerControl.TriggerFilterChanged += startStopTriggerControl_TriggerFilterChanged;
                startStopTriggerControl.StartTriggerParameter = start;
                startStopTriggerControl.StopTriggerParameter = stop;

                startStopTriggerControl.SelectedStartDelay =
                    scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Delay;
                startStopTriggerControl.SelectedStopDelay =
                    scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Delay;

                startStopTriggerControl.SelectedStartFilter =
                    scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Filter;
                startStopTriggerControl.SelectedStopFilter =
                    scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Filter;
            }
            startStopTriggerControl.Dock = DockStyle.Fill;
            flpWorkspace.Controls.Add(startStopTriggerControl);

            flpWorkspace.ResumeLayout();
        }

        void startStopTriggerControl_TriggerDelayChanged(object sender, TriggerDelayEventArgs e)
        {
            //trigger start/stop delay changed
            presenter.SetTriggerDelay(e.TriggerStartStopType, e.Delay);
            Refresh();
        }
        void startStopTriggerControl_TriggerFilterChanged(object sender, TriggerFilterEventArgs e)
        {
            //trigger start/stop filter changed
            presenter.SetTriggerFilter(e.TriggerStartStopType, e.Filter);
            Refresh();
        }

        void startStopTriggerControl_TriggerDataChanged(object sender, TriggerInfoUpdatedEventArgs e)
        {
            // Data edits on either sub-console reach the presenter together with their start/stop
            // type.
            presenter.UpdateTrigger(e.Type, e.TriggerParameter);
            Refresh();
        }


        /// <summary>
        /// Called when Trigger View combobox is changed.
        /// Initializes the HMI.
        /// </summary>
        private void cmbTriggerView_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Ignored during LoadData, and when the committed index equals the last accepted one.
            if (loading)
                return;

            if (cmbTriggerView.SelectedIndex == triggerViewSelectedIndex)
                return;

            triggerViewSelectedIndex = cmbTriggerView.SelectedIndex;

            EnumDataObject enumDataObject = cmbTriggerView.SelectedItem as EnumDataObject;

            TriggerType triggerView;

            // The enum binding has no EnumDataObject items, so the combo text is parsed instead.
            // Either string must name a TriggerType member, otherwise Enum.Parse throws
            // ArgumentException.
            if(enumDataObject == null)
            {
                triggerView = (TriggerType)Enum.Parse(typeof(TriggerType), cmbTriggerView.Text);
            }
            else
            {
                triggerView = (TriggerType)Enum.Parse(typeof(TriggerType), enumDataObject.Id);
            }      
          
            // Only a switch away from Expert while consoles are shown, found by their Name
            // anywhere under the widget, needs confirmation.
            if (triggerView != TriggerType.Expert &&
                (Controls.Find("TriggerControl", true).Length != 0 ||
                 Controls.Find("StartStopTrigger", true).Length != 0))
            {
                if (!SwitchTriggerView(triggerView))
                {
                    // On cancel the combo is forced to index 1 and that index is recorded, so the
                    // panel is not rebuilt.
                    cmbTriggerView.SelectedIndex = 1;
                    triggerViewSelectedIndex = 1;
                    return;
                }
            }

            // Consoles are detached without deletion, the presenter gets the new view, and then
            // the view setter filters the modes.
            ClearHMI(false);
            presenter.SetTriggerView(triggerView);
            SelectedTriggerType = triggerView;

            // Same fallback as in LoadData: a missing mode takes the last supported entry with Id
            // Single.
            if (scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode == null)
            {
                foreach (EnumDataObject enumDataObj in supportedModes)
                {
                    if (enumDataObj.Id.Equals("Single"))
                    {
                        scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode = enumDataObj;
                    }
                }
            }

            // The rebuild matches LoadData: a start/stop console for StartStop, otherwise the list
            // 0 delay, filter and consoles.
            if (scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode.Id == "StartStop")
            {
                modeDelayControl.SelectedTriggerMode =
                    scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode;

      
                AddStartStopTrigger();
            }
            else
            {
                modeDelayControl.SelectedTriggerMode =
                    scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode;

                modeDelayControl.SelectedTriggerDelay =
                    scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Delay;

                modeDelayControl.SelectedTriggerFilter =
                    scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Filter;

                RestoreTheLastParametersInSingleAutoModes();
            }

            UpdateButtonStatus();
            Refresh();
        }


        private bool SwitchTriggerView(TriggerType triggerView)
        {
            // Expert needs no confirmation. Standard asks the user with an OK/Cancel warning,
            // Cancel being the default. Any other view returns false.
            bool retVal = false;
            if (triggerView == TriggerType.Expert)
            {
                retVal = true;
            }
            else if (triggerView == TriggerType.Standard)
            {
                List<string> msgTxt = new List<string>();

                msgTxt.Add(Properties.Resources.Switch_Trigger_View);

                MsgConf warningMsgConf = new MsgConf(MsgIco.Warning, MsgStyle.OkCancel,
                    MsgBt.Cancel, Properties.Resources.Message_Title_Warning);

                MsgBt msgRes = DialogService.DisplayMessageDialogBox(warningMsgConf, Kernel, msgTxt);
                if (msgRes == MsgBt.Ok)
                    retVal = true;
                else
                    retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// To draw a line or arrow between console trigger conditions.
        /// This apply only in case of "Single" or "Auto" trigger mode.
        /// </summary>
        private void DrawConditionLine()
        {
            // Condition lines are drawn only in the Expert view.
            if (selectedTriggerType != TriggerType.Expert)
                return;

            int count = triggerCount;
            int cmp = 0;
            foreach (Control control in flpWorkspace.Controls)
            {
                TriggerControl trigCtrl = control as TriggerControl;
                if (trigCtrl != null)
                {
                    // The first console is a line source only when more than one console exists.
                    // The last is a destination only, and middle ones are both. With three
                    // consoles, the first has its condition shown and starts a line, the second
                    // both ends and starts one, and the third only ends one.
                    if (cmp == 0)
                    {
                        // With a single console, count-1 is 0, but this first branch wins, so that
                        // console gets no line at all.
                        bool bExtremity = triggerCount > 1;
                        trigCtrl.ShowCondition = bExtremity;
                        trigCtrl.DrawConditionLine = bExtremity;
                        trigCtrl.Source = bExtremity;
                        trigCtrl.Destination = false;
                    }
                    else if (cmp == count - 1)
                    {
                        trigCtrl.ShowCondition = false;
                        trigCtrl.DrawConditionLine = true;
                        trigCtrl.Source = false;
                        trigCtrl.Destination = true;
                    }
                    else // several trigger conditions in the middle
                    {
                        trigCtrl.ShowCondition = true;
                        trigCtrl.DrawConditionLine = true;
                        trigCtrl.Source = true;
                        trigCtrl.Destination = true;
                    }
                    cmp++;
                }
            }

            // Invalidates the child controls too, so each console repaints its new line state.
            Invalidate(true);
        }

        /// <summary>
        /// Used to enable/disable the buttons: ADD, EDIT, DELETE.
        /// </summary>
        private void UpdateButtonStatus()
        {
            // In Standard, a count of 2 means the mode bar plus one console. Add is offered only
            // when no console is shown; delete and edit only when exactly one is.
            if (selectedTriggerType == TriggerType.Standard)
            {
                btnAdd.Enabled = !(flpWorkspace.Controls.Count == 2) && scopesStatusManagement == ScopeStates.STOPPED;
                btnDelete.Enabled = (flpWorkspace.Controls.Count == 2) && scopesStatusManagement == ScopeStates.STOPPED;
                btnEdit.Enabled = (flpWorkspace.Controls.Count == 2) && scopesStatusManagement == ScopeStates.STOPPED;
            }
            else
            {
                if (modeDelayControl.SelectedTriggerMode != null && modeDelayControl.SelectedTriggerMode.Id == "StartStop")
                {
                    // The start/stop pair is fixed, so only edit is offered, and only while the
                    // scope is stopped.
                    btnAdd.Enabled = false;
                    btnDelete.Enabled = false;
                    btnEdit.Enabled = scopesStatusManagement == ScopeStates.STOPPED;
                }
                else
                {
                    // The mode bar takes one slot. With multi-trigger, a count of 10 (nine
                    // consoles) still allows adding the tenth, and 11 blocks it. Without
                    // multi-trigger, adding needs the mode bar to be alone.
                    if ((multiTriggerSupported && (scopesStatusManagement == ScopeStates.STOPPED) && flpWorkspace.Controls.Count < 11) ||
                        (!multiTriggerSupported && (scopesStatusManagement == ScopeStates.STOPPED) && flpWorkspace.Controls.Count < 2))
                    {
                        btnAdd.Enabled = true;
                    }
                    else
                    {
                        btnAdd.Enabled = false;
                    }

                    // Delete and edit need at least one console besides the mode bar and a stopped
                    // scope.
                    btnDelete.Enabled = (flpWorkspace.Controls.Count >= 2) && scopesStatusManagement == ScopeStates.STOPPED;
                    btnEdit.Enabled = (flpWorkspace.Controls.Count >= 2) && scopesStatusManagement == ScopeStates.STOPPED;
                }
            }
        }

        /// <summary>
        /// Function called when a trigger view is selected: Standard or Expert to load appropriate supported types.
        /// </summary>
        private List<EnumDataObject> GetSupportedTriggerTypes()
        {
            // Returns a fresh list each time, in the order of supportedTypes. Any view other than
            // Standard or Expert gets an empty list.
            List<EnumDataObject> triggerTypes = new List<EnumDataObject>();
            if (selectedTriggerType == TriggerType.Standard)
            {
                foreach (EnumDataObject enumDataObj in supportedTypes)
                {
                    // Standard allows only the three edge types.
                    if (enumDataObj.Id.Equals("GrowingEdge") |
                        enumDataObj.Id.Equals("FallingEdge") |
                        enumDataObj.Id.Equals("FallingGrowingEdge"))
                    {
                        triggerTypes.Add(enumDataObj);
                    }
                }
            }
            else if (selectedTriggerType == TriggerType.Expert)
            {
                // Expert adds the window and binary types to the edge types.
                foreach (EnumDataObject enumDataObj in supportedTypes)
                {
                    if (enumDataObj.Id.Equals("GrowingEdge") |
                        enumDataObj.Id.Equals("FallingEdge") |
                        enumDataObj.Id.Equals("FallingGrowingEdge") |
                        enumDataObj.Id.Equals("WindowsIn") |
                        enumDataObj.Id.Equals("WindowsOut") |
                        enumDataObj.Id.Equals("BinaryAnd") |
                        enumDataObj.Id.Equals("BinaryOr"))
                    {
                        triggerTypes.Add(enumDataObj);
                    }
                }
            }
            return triggerTypes;
        }
        #region Selection management of trigger control consoles

        /// <summary>
        /// Raised when the currently selected console has changed.
        /// </summary>
        private void control_TriggerSelectedEvent(object sender, EventArgs e)
        {
            // Any sender that is not a TriggerControl is ignored.
            TriggerControl triggerControl = sender as TriggerControl;
            if (triggerControl != null)
            {
                ChangeControlSelection(triggerControl);
            }
        }
        /// <summary>
        /// To change the selection between trigger consoles.
        /// </summary>
        private void ChangeControlSelection(TriggerControl triggerControl)
        {
            foreach (Control control in flpWorkspace.Controls)
            {
                TriggerControl trigCtrl = control as TriggerControl;
                if (trigCtrl == null) continue;

                // Selection matches on parameter path and device name, so each console with the
                // same pair as the clicked one is selected and all others are cleared.
                trigCtrl.IsSelected = triggerControl.ParameterPath.Equals(trigCtrl.ParameterPath)
                                      && triggerControl.DeviceName.Equals(trigCtrl.DeviceName);
            } //end of 'foreach' loop
        } // end of ChangeControlSelection


        /// <summary>
        /// To Select the last parameter added to the Trigger window.
        /// </summary>
        private void ChangeControlSelection()
        {
            // index counts every flow child, the mode bar included. A console is selected only
            // when it sits at the last position, for example the third of three controls. If the
            // last child is not a console, none is selected.
            int index = 0;
            foreach (Control control in flpWorkspace.Controls)
            {
                index++;
                TriggerControl trigCtrl = control as TriggerControl;
                if (trigCtrl == null) continue;
                trigCtrl.IsSelected = (index == flpWorkspace.Controls.Count);
            } //end of 'foreach' loop

            // Redrawing the lines here keeps them in step with each add, delete and edit that
            // reselects.
            DrawConditionLine();
        } // end of ChangeControlSelection

        #endregion Selection management of trigger control consoles

        /// <summary>
        /// To reset the trigger widget panel in the list of modules
        /// i.e. removal of all trigger condition consoles.
        /// </summary>
        public void ScopeTypeChanged(ScopeType type)
        {
            // Deletes every console, and with it the presenter parameters unless loading is set,
            // then asks the presenter to supply data again for the new scope type.
            ClearHMI(true);
            presenter.ReloadData();
        }

        /// <summary>
        /// Used to Remove all of the trigger parameters from the widget.
        /// </summary>
        /// <param name="delete">bool to delete</param>
        private void ClearHMI(bool delete)
        {
            //1st: remove each trigger parameter
            for (int i = flpWorkspace.Controls.Count - 1; i >= 0; i--)
            {
                // The loop runs backwards because removing a console sets its Parent to null and
                // shrinks the collection; going forwards would skip entries.
                Control control = flpWorkspace.Controls[i];

                if (control is TriggerControl)
                {
                    RemoveTriggerControl((TriggerControl)control, delete);
                }
                else if (control is StartStopTrigger)
                {
                    // The start/stop console is handled through its field, which is the same
                    // instance shown in the panel.
                    RemoveStartStopTrigger();
                }
            }

            triggerCount = 0;
        }

        /// <see cref="IUICulture"/>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            // Tooltips come from SetLanguage. Texts and layout come from this type's resources,
            // applied by control Name.
            SetLanguage();

            ComponentResourceManager resources = new ComponentResourceManager(GetType());
            foreach (Control control in Controls)
            {
                // Top-level controls get the resources without a try block. Controls that
                // implement IUICulture are then asked to update themselves as well.
                resources.ApplyResources(control, control.Name, newCulture);
                if (control is IUICulture)
                {
                    (control as IUICulture).ChangeUICulture(newCulture);
                }
                ChangeCulture(control, resources, newCulture);
            }
            // "$this" is the resource prefix for the widget's own properties, applied after its
            // children.
            resources.ApplyResources(this, "$this", newCulture);
        }

        void ChangeCulture(Control control1, ComponentResourceManager resources, CultureInfo newCulture)
        {
            // Nested controls that implement IUICulture update themselves. The others get
            // resources by Name, and any failure is ignored. Recursion continues into every child
            // in both cases.
            foreach (Control control in control1.Controls)
            {
                if (control is IUICulture)
                {
                    (control as IUICulture).ChangeUICulture(newCulture);
                }
                else
                {
                    try
                    {
                        resources.ApplyResources(control, control.Name, newCulture);
                    }
                    catch
                    {
                    }
                }
                ChangeCulture(control, resources, newCulture);
            }
        }

        public void SuspendUI()
        {
            // Suspends the widget's layout; each call must be matched by a ResumeUI call.
            SuspendLayout();
        }

        public void ResumeUI()
        {
            ResumeLayout();
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases only the designer container. Base disposal then handles the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        // Delegate declaration
        private delegate void InvokeLoadData(TriggerData triggerData, IScopeConfiguration iScopeConfiguration);

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// View selector in the header. LoadData replaces its designer items with a bound data
        /// source.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbTriggerView;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbTriggerView = new System.Windows.Forms.ComboBox();
            this.pnlButtonsContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlHeader)).BeginInit();
            this.pnlHeader.SuspendLayout();
            this.pnlParent.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonsContainer
            // 
            this.pnlButtonsContainer.Location = new System.Drawing.Point(0, 335);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnHelp.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnHelp.Location = new System.Drawing.Point(228, 1);
            this.btnHelp.Tag = "HHID=DTMHelp::IDH_TRIGGER_WINDOW;";
            // 
            // btnAdd
            // 
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnAdd.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnAdd.Location = new System.Drawing.Point(253, 1);
            // 
            // btnDelete
            // 
            this.btnDelete.FlatAppearance.BorderSize = 0;
            this.btnDelete.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnDelete.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnDelete.Location = new System.Drawing.Point(303, 1);
            // 
            // btnEdit
            // 
            this.btnEdit.FlatAppearance.BorderSize = 0;
            this.btnEdit.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnEdit.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnEdit.Location = new System.Drawing.Point(278, 1);
            // 
            // pnlWidgetSpecificControls
            // 
            this.pnlWidgetSpecificControls.Location = new System.Drawing.Point(0, 361);
            // 
            // pnlflpWorkspaceContainer
            // 
            this.pnlflpWorkspaceContainer.Margin = new System.Windows.Forms.Padding(1);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.cmbTriggerView);
            this.pnlHeader.Controls.SetChildIndex(this.btnCloseWindow, 0);
            this.pnlHeader.Controls.SetChildIndex(this.cmbTriggerView, 0);
            // 
            // btnCloseWindow
            // 
            this.btnCloseWindow.FlatAppearance.BorderSize = 0;
            this.btnCloseWindow.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnCloseWindow.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnCloseWindow.Location = new System.Drawing.Point(309, 0);
            // 
            // pnlParent
            // 
            this.pnlParent.Location = new System.Drawing.Point(2, 2);
            this.pnlParent.Margin = new System.Windows.Forms.Padding(1);
            this.pnlParent.Size = new System.Drawing.Size(342, 379);
            // 
            // cmbTriggerView
            // 
            this.cmbTriggerView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTriggerView.FormattingEnabled = true;
            this.cmbTriggerView.Items.AddRange(new object[] {
            "Standard",
            "Expert"});
            this.cmbTriggerView.Location = new System.Drawing.Point(71, 2);
            this.cmbTriggerView.Name = "cmbTriggerView";
            this.cmbTriggerView.Size = new System.Drawing.Size(96, 21);
            this.cmbTriggerView.TabIndex = 7;
            this.cmbTriggerView.SelectionChangeCommitted += new System.EventHandler(this.cmbTriggerView_SelectionChangeCommitted);
            // 
            // TriggerWidget
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "TriggerWidget";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.TitleText = "Trigger";
            this.WidgetIcon = global::ScopePanel.Properties.Resources.trigger;
            this.pnlButtonsContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlHeader)).EndInit();
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.pnlParent.ResumeLayout(false);
            this.pnlParent.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
