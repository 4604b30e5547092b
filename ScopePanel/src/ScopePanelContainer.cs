/*
 * Hosts an oscilloscope screen in a WinForms panel. The left pane of a split container stacks four
 * settings widgets (channels, triggers, parameter settings, capture data) separated by thin
 * splitters, and the right pane holds a toolbar above the trace view. The host calls SetKernel
 * first, which builds the controls and wires the widget, toolbar and trace events. It then calls
 * BuildLayout, which binds the ScopeController, the scope configuration and the scope services and
 * replays their current state; Unload undoes those subscriptions. Acquisition-state and service
 * events, which may arrive off the UI thread, are marshalled onto it and fanned out to the
 * widgets, the toolbar and the function manager's "SystemFunctions" states, while the channel and
 * trace widgets share one TraceColorManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using RENLAVO.FM;
using RENLAVO.FM.Architecture;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.FunctionalPanel;
using ScopeGUI.Services;
using ScopeGUI;
using ScopeGUI.IView;
using ScopePanel.Widgets.Channels;
using ScopePanel.Widgets.Settings;
using ScopePanel.Widgets.Trace;
using ScopePanel.Widgets.Trigger;
using ScopePanel.CommonControls;
using ScopePanel.Widgets.CaptureData;
using Oscilloscope.Graph.Components;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.DialogBox;
using ParametersManager;
using ScopeGUI.Architecture;
using ScopeGUI.Controller;
using ScopeGUI.Architecture.ScopeModel;


namespace ScopePanel
{
    /// <summary>
    /// Hidden from the designer toolbox. It implements IUICulture so culture changes reach it, and
    /// IScopeView so the ScopeController can drive it once BuildLayout assigns it as the
    /// controller's View.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class ScopePanelContainer : FunctionalPanel, IUICulture, IScopeView
    {
        ///
        /// Container Control Variables
        ///
        #region Private Variables and Constants

        private Dictionary<WidgetType, IWidgetBase> widgets = new Dictionary<WidgetType, IWidgetBase>();
        /// <summary>
        /// Scope services obtained in BuildLayout. Their enable events drive the trace widget's
        /// start, stop and force-trigger buttons and the left pane's enabled state, and Unload
        /// detaches them.
        /// </summary>
        private IScopeServices iScopeServices;
        /// <summary>
        /// Taken from the "ScopeController" property in BuildLayout. Most public operations call
        /// into it, so they need BuildLayout to have run and Unload not to have run yet.
        /// </summary>
        private ScopeController scopeController;
        private IScopeConfiguration scopeConfiguration;
        /// <summary>
        /// Last acquisition state pushed through ScopesStatusManagement. It is kept even when no
        /// window handle exists yet and the widgets cannot be updated.
        /// </summary>
        private ScopeStates scopesStatus;
        /// <summary>
        /// Property name handled in SetPropertyValue; its boolean value enables or disables the
        /// whole panel.
        /// </summary>
        private const string _EDITING_MODE = "EDITING_MODE";
        /// <summary>
        /// Function manager of the scope brick, set in BuildLayout. Toolbar and widget state is
        /// mirrored into its "SystemFunctions" entries, so handlers that use it need BuildLayout to
        /// have run.
        /// </summary>
        private IFunctionsProvider functionManager;
        /// <summary>
        /// True while the trace view fills the panel. It is toggled by the trace widget's
        /// full-screen event and combined with widget visibility in SetTracePanelSize and
        /// ShowTraceFull.
        /// </summary>
        bool isShowTraceFull = false;
        /// <summary>
        /// Shared by the channel and trace widgets so both use the same colour assignment. It is
        /// replaced with a fresh instance in both widgets whenever the scope type actually
        /// switches.
        /// </summary>
        TraceColorManager traceColorManager = new TraceColorManager();

        /// <summary>
        /// The four left-pane widgets live in scopeSplitContainer.Panel1, each paired with a
        /// splitter whose visibility ManageSplitControl derives from the widgets' IsVisible flags.
        /// </summary>
        private ChannelWidget channelWidget;
        private SplitContainer scopeSplitContainer;
        private Splitter splitterChannel;
        private TriggerWidget triggerWidget;
        private Splitter splitterTrigger;
        private CaptureDataWidget captureDataWidget;
        private Splitter splitterSettings;
        private TraceWidget traceWidget;
        /// <summary>
        /// Toolbar docked above the trace widget in Panel2. The trace widget's scope control
        /// reports tool enable and check changes, which are copied onto it.
        /// </summary>
        private Tools toolBar;
        private ParameterSettingsWidget settingsWidget;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Events

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check. It is raised
        /// after any left-pane widget opens or closes.
        /// </summary>
        public event EventHandler BaseControlVisibilityChangedEvent = (c, e) => { };
        #endregion

        #region Constructor And Overriden Methods
        /// <summary>
        /// At run time the constructor builds nothing, because the widgets take the kernel in their
        /// constructors and InitializeComponent therefore waits for SetKernel. Only the design-mode
        /// branch builds controls here.
        /// </summary>
        public ScopePanelContainer()
        {
            Debug.WriteLine("ScopePanel::ctr()");
            if (DesignMode)
            {
                InitializeComponent();
                channelWidget.ColorManager = traceColorManager;
                traceWidget.ColorManager = traceColorManager;
            }
        }
        /// <summary>
        /// Opens help for the key stored in the sender's Tag. A sender that is not a Control, or a
        /// Tag that is not a non-empty string, shows nothing.
        /// </summary>
        private void Widget_ShowHelp(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                string helpKey = control.Tag as string;
                if (!String.IsNullOrEmpty(helpKey))
                {
                    ShowHelp(helpKey);
                }
            }
        }
        /// <summary>
        /// Tears down in reverse of SetKernel and BuildLayout. Each widget loses the handlers added
        /// there and is disposed, and then the service and acquisition subscriptions are removed.
        /// Every step is null-guarded, so Unload also completes when BuildLayout never ran.
        /// </summary>
        public override void Unload()
        {
            Debug.WriteLine("ScopePanel::Unload() Start");
            Debug.WriteLine("Dispose::ScopePanelContainer::UnLoad");
            if (channelWidget != null)
            {
                channelWidget.ControlClosedEvent -= Widget_ControlClosedEvent;
                channelWidget.TraceSelectChanged -= channelWidget_TraceSelectChanged;
                channelWidget.ControlOpenEvent -= Widget_ControlOpenEvent;
                channelWidget.ShowHelpEvent -= Widget_ShowHelp;
                // Only the channel widget's presenter is released, and this happens before its
                // widget is disposed.
                if (channelWidget.Presenter != null)
                    channelWidget.Presenter.Release();
                channelWidget.Dispose();
            }
            if (captureDataWidget != null)
            {
                captureDataWidget.ControlClosedEvent -= Widget_ControlClosedEvent;
                captureDataWidget.ControlOpenEvent -= Widget_ControlOpenEvent;
                captureDataWidget.ShowHelpEvent -= Widget_ShowHelp;
                captureDataWidget.Dispose();
            }
            if (triggerWidget != null)
            {
                triggerWidget.ControlOpenEvent -= Widget_ControlOpenEvent;
                triggerWidget.ControlClosedEvent -= Widget_ControlClosedEvent;
                triggerWidget.ShowHelpEvent -= Widget_ShowHelp;
                triggerWidget.Dispose();
            }
            if (settingsWidget != null)
            {
                settingsWidget.ControlOpenEvent -= Widget_ControlOpenEvent;
                settingsWidget.ControlClosedEvent -= Widget_ControlClosedEvent;
                settingsWidget.ShowHelpEvent -= Widget_ShowHelp;
                settingsWidget.Dispose();
            }
            if (traceWidget != null)
            {
                traceWidget.TraceFullScreenEvent -= TraceWidget_TraceFullScreenEvent;
                traceWidget.KeepTraceChanged -= traceWidget_KeepTraceChanged;
                traceWidget.ShowHelpEvent -= Widget_ShowHelp;
                traceWidget.Dispose();
            }
            if (iScopeServices != null)
            {
                iScopeServices.ScopeConfigureEnable -= iScopeServices_ScopeConfigureEnable;
                iScopeServices.ScopeForceTriggerStartEnable -= iScopeServices_ScopeForceTriggerStartEnable;
                iScopeServices.ScopeForceTriggerStopEnable -= iScopeServices_ScopeForceTriggerStopEnable;
                iScopeServices.ScopeStartEnable -= iScopeServices_ScopeStartEnable;
                iScopeServices.ScopeStopEnable -= iScopeServices_ScopeStopEnable;
                iScopeServices.PrepareToExecute -= iScopeServices_PrepareToExecute;
                iScopeServices.ProcessKeepTrace -= iScopeServices_ProcessKeepTrace;
            }
            if (scopeConfiguration != null)
                scopeConfiguration.Acquisition.ScopeStateCurrentChanged -= Acquisition_ScopeStateCurrentChanged;
            // The controller, which hears the devices tree's changes, lets go of the released screen.
            if (scopeController != null && scopeController.View == this)
                scopeController.View = null;
            // Once these fields are cleared the panel cannot be used again. ToggleWidget and
            // GetWidget would throw on the null dictionary, and handlers that reach a widget would
            // hit a null reference.
            channelWidget = null;
            triggerWidget = null;
            settingsWidget = null;
            captureDataWidget = null;
            traceWidget = null;
            widgets = null;
            scopeController = null;
            scopeConfiguration = null;
            // base.Unload runs last, after this class has detached everything it attached.
            base.Unload();
            Debug.WriteLine("ScopePanel::Unload() Unload");
        }
        /// <summary>
        /// Must run once, before BuildLayout. base.SetKernel comes first because
        /// InitializeComponent passes the kernel to every widget constructor. A second call would
        /// add duplicate keys to widgets and throw ArgumentException. The method ends by applying
        /// the current language to the four left-pane widgets.
        /// </summary>
        public override void SetKernel(IKernel kernel)
        {
            Debug.WriteLine("ScopePanel::SetKernel() Start");
            base.SetKernel(kernel);
            //
            // InitializeComponent: Initializes the container control and all child controls.
            //
            InitializeComponent();
            InitToolbar();
            // Setting both the minimum and the maximum size to height 4 pins each splitter to a
            // fixed 4-pixel bar between the stacked widgets.
            splitterTrigger.MinimumSize = new Size(0, 4);
            splitterTrigger.MaximumSize = new Size(0, 4);
            splitterChannel.MinimumSize = new Size(0, 4);
            splitterChannel.MaximumSize = new Size(0, 4);
            splitterSettings.MinimumSize = new Size(0, 4);
            splitterSettings.MaximumSize = new Size(0, 4);
            // Both widgets get the same colour manager instance, and the scope-type checked
            // handlers later replace it in both at once.
            channelWidget.ColorManager = traceColorManager;
            traceWidget.ColorManager = traceColorManager;
            // Only the four left-pane widgets are keyed; the trace widget stays outside the
            // dictionary. As a result, ToggleWidget and GetWidget cannot reach it.
            widgets.Add(WidgetType.Channel, channelWidget);
            widgets.Add(WidgetType.Settings, settingsWidget);
            widgets.Add(WidgetType.Trigger, triggerWidget);
            widgets.Add(WidgetType.CaptureData, captureDataWidget);
            //
            //Control events registration
            //
            channelWidget.ControlClosedEvent += Widget_ControlClosedEvent;
            triggerWidget.ControlClosedEvent += Widget_ControlClosedEvent;
            settingsWidget.ControlClosedEvent += Widget_ControlClosedEvent;
            captureDataWidget.ControlClosedEvent += Widget_ControlClosedEvent;

            // The same open and closed handlers serve all four widgets. SetOpenWidget and
            // SetClosedWidget tell the widgets apart by the sender's runtime type.
            channelWidget.ControlOpenEvent += Widget_ControlOpenEvent;
            triggerWidget.ControlOpenEvent += Widget_ControlOpenEvent;
            settingsWidget.ControlOpenEvent += Widget_ControlOpenEvent;
            captureDataWidget.ControlOpenEvent += Widget_ControlOpenEvent;

            // Full-screen toggling and keep-trace changes come only from the trace widget. Trace
            // selection comes from the channel widget and is forwarded to the settings widget.
            traceWidget.TraceFullScreenEvent += TraceWidget_TraceFullScreenEvent;
            traceWidget.KeepTraceChanged += traceWidget_KeepTraceChanged;
            channelWidget.TraceSelectChanged += channelWidget_TraceSelectChanged;
            Debug.WriteLine("ScopePanel::SetKernel() End");

            // The trace widget also raises help requests, so five widgets share Widget_ShowHelp,
            // and Unload removes all five subscriptions.
            channelWidget.ShowHelpEvent += Widget_ShowHelp;
            triggerWidget.ShowHelpEvent += Widget_ShowHelp;
            settingsWidget.ShowHelpEvent += Widget_ShowHelp;
            captureDataWidget.ShowHelpEvent += Widget_ShowHelp;
            traceWidget.ShowHelpEvent += Widget_ShowHelp;

            //Set Language on start of ScopePanel
            channelWidget.SetLanguage();
            triggerWidget.SetLanguage();
            settingsWidget.SetLanguage();
            captureDataWidget.SetLanguage();
        }
        /// <summary>
        /// Connects the toolbar in both directions. The toolbar gets a back reference to this panel
        /// and is handed to the trace widget. Its scope-type click and checked events, and the
        /// trace control's tool events, are routed to handlers here.
        /// </summary>
        private void InitToolbar()
        {
            this.toolBar.ScopePanel = this;

            this.toolBar.FastScopeCheckedChangedEvent += new EventHandler<EventArgs>(fastToolStripMenuItem_CheckedChanged);
            this.toolBar.SlowScopeCheckedChangedEvent += new EventHandler<EventArgs>(slowToolStripMenuItem_CheckedChanged);
            this.toolBar.SlowScopeClickEvent += new EventHandler<EventArgs>(slowToolStripMenuItem_Click);
            this.toolBar.FastScopeClickEvent += new EventHandler<EventArgs>(fastToolStripMenuItem_Click);

            // The trace control owns the zoom, pan, cursor and similar tools; these two events
            // keep the toolbar's matching buttons in step with it.
            this.traceWidget.ScopeControl.ToolCheckedEvent += new EventHandler<ToolCheckedEventArgs>(ScopeControl_ToolCheckedEvent);
            this.traceWidget.ScopeControl.ToolEnabledEvent += new EventHandler<ToolEnabledEventArgs>(ScopeControl_ToolEnabledEvent);
            this.traceWidget.Toolbar = this.toolBar;
        }
        /// <summary>
        /// Maps a tool name onto the toolbar property for the same tool. An unknown name fails the
        /// Debug.Assert in debug builds and is otherwise ignored. Example: Name "Pan" with Enabled
        /// false sets PanEnabled to false and greys out the toolbar's pan button.
        /// </summary>
        private void ScopeControl_ToolEnabledEvent(object sender, ToolEnabledEventArgs e)
        {
            switch (e.Name)
            {
                case "SwitchFft":
                    this.toolBar.SwitchFftEnabled = e.Enabled;
                    break;
                case "CopyTrace":
                    this.toolBar.CopyTraceEnabled = e.Enabled;
                    break;
                case "ZoomArea":
                    this.toolBar.ZooomAreaEnabled = e.Enabled;
                    break;
                case "ZoomIn":
                    this.toolBar.ZooomInEnabled = e.Enabled;
                    break;
                case "ZoomOut":
                    this.toolBar.ZooomOutEnabled = e.Enabled;
                    break;
                case "AutoScale":
                    this.toolBar.AutoScaleEnabled = e.Enabled;
                    break;
                case "Pan":
                    this.toolBar.PanEnabled = e.Enabled;
                    break;
                case "Cursor":
                    this.toolBar.CursorEnabled = e.Enabled;
                    break;
                case "Legend":
                    this.toolBar.LegendEnabled = e.Enabled;
                    break;
                case "DeleteAllTrace":
                    this.toolBar.DeleteAllTraceEnabled = e.Enabled;
                    break;
                default:
                    Debug.Assert(false, e.Name);
                    break;
            }
        }
        /// <summary>
        /// Only the four toggle tools carry a checked state. Any other name asserts in debug builds
        /// and is otherwise ignored.
        /// </summary>
        private void ScopeControl_ToolCheckedEvent(object sender, ToolCheckedEventArgs e)
        {
            switch (e.Name)
            {
                case "ZoomArea":
                    this.toolBar.ZooomAreaChecked = e.Checked;
                    break;
                case "Pan":
                    this.toolBar.PanChecked = e.Checked;
                    break;
                case "Cursor":
                    this.toolBar.CursorChecked = e.Checked;
                    break;
                case "Legend":
                    this.toolBar.LegendChecked = e.Checked;
                    break;
                default:
                    Debug.Assert(false, e.Name);
                    break;
            }
        }
        /// <summary>
        /// Passes the persistence choice straight to the controller, so it requires BuildLayout to
        /// have set scopeController.
        /// </summary>
        public void SetTraceDataPersistanceState(bool state)
        {
            this.scopeController.SetTraceDataPersistence(state);
        }
        /// <summary>
        /// Cancel is the default button, so only an explicit Ok deletes all traces and clears the
        /// settings widget's keep-trace label. Any other answer leaves everything unchanged.
        /// </summary>
        public void DeleteAllTraces()
        {
            //Display warning
            MsgBt result = DialogService.DisplayMessageDialogBox(new MsgConf(MsgIco.Question, MsgStyle.OkCancel, MsgBt.Cancel, Properties.Resources.Message_Title_DeleteAllTrace), kernel, new List<string>() { Properties.Resources.Message_DeleteAllTraces });
            if (result == MsgBt.Ok)
            {
                //Delete all traces
                traceWidget.DeleteAllTrace();
                settingsWidget.ClearKeeptraceLabel();
            }
        }
        /// <summary>
        /// The setter may be called from any thread. The value is stored first, and then
        /// UpdateScopeStatus runs on the UI thread: it is posted with BeginInvoke from other
        /// threads, so the caller does not wait, or called directly on the UI thread. Without a
        /// window handle nothing is pushed, and the stored value waits for the next assignment.
        /// </summary>
        public ScopeStates ScopesStatusManagement
        {
            get
            {
                return scopesStatus;
            }
            set
            {
                scopesStatus = value;
                if (InvokeRequired)
                {
                    if(IsHandleCreated)
                        BeginInvoke(new InvokeScopesStatusManagement(UpdateScopeStatus), new object[] { scopesStatus });
                }
                else
                {
                    if (IsHandleCreated)
                        UpdateScopeStatus(scopesStatus);
                }
            }
        }

        /// <summary>
        /// Fans one acquisition state out to all five widgets, then enables the file, comment, copy
        /// and FFT buttons only in READY. The slow and fast buttons and their function states also
        /// need the controller to report support. Example: in READY with SlowScopeSupported false,
        /// SlowScopeEnabled becomes false and ScopeSlowService gets "False", while fast stays
        /// enabled if it is supported.
        /// </summary>
        private void UpdateScopeStatus(ScopeStates newScopesStatus)
        {
            Debug.WriteLine("Scope::ScopePanel::UpdateScopeStatus() newScopesStatus=" + newScopesStatus);
            settingsWidget.ScopesStatusManagement = newScopesStatus;
            channelWidget.ScopesStatusManagement = newScopesStatus;
            triggerWidget.ScopesStatusManagement = newScopesStatus;
            traceWidget.ScopesStatusManagement = newScopesStatus;
            captureDataWidget.ScopesStatusManagement = newScopesStatus;

            toolBar.ExportEnabled = (newScopesStatus == ScopeStates.READY);
            toolBar.ImportEnabled = (newScopesStatus == ScopeStates.READY);
            toolBar.SaveConfigEnabled = (newScopesStatus == ScopeStates.READY);
            toolBar.OpenConfigEnabled = (newScopesStatus == ScopeStates.READY);
            toolBar.SaveAllEnabled = (newScopesStatus == ScopeStates.READY);
            toolBar.CopyTraceEnabled = (newScopesStatus == ScopeStates.READY);
            toolBar.AddCommentEnabled = (newScopesStatus == ScopeStates.READY);
            toolBar.FFTSettingsEnabled = (newScopesStatus == ScopeStates.READY);

            // Without a controller, the scope-type buttons keep their previous enabled state.
            // functionManager is used here without its own check, so it must have been set
            // alongside scopeController in BuildLayout.
            if (scopeController != null)
            {
                toolBar.SlowScopeEnabled = (newScopesStatus == ScopeStates.READY && scopeController.SlowScopeSupported);
                Debug.WriteLine("Scope::newScopesStatus == " + ScopeStates.READY + " && scopeController.SlowScopeSupported=" + scopeController.SlowScopeSupported);
                functionManager.ChangeFunctionState("SystemFunctions", "ScopeSlowService", "Status.enabled", (newScopesStatus == ScopeStates.READY && scopeController.SlowScopeSupported).ToString());

                toolBar.FastScopeEnabled = (newScopesStatus == ScopeStates.READY && scopeController.FastScopeSupported);
                Debug.WriteLine("Scope::newScopesStatus == " + ScopeStates.READY + " && scopeController.FastScopeSupported=" + scopeController.FastScopeSupported);
                functionManager.ChangeFunctionState("SystemFunctions", "ScopeFastService", "Status.enabled", (newScopesStatus == ScopeStates.READY && scopeController.FastScopeSupported).ToString());
            }
        }
        /// <summary>
        /// Reads and writes Panel1MinSize, the pane's minimum width, not its current width.
        /// ReloadData restores it from user preferences, and SetSettingsFrameControlsMinSize
        /// overwrites it whenever the panel is resized.
        /// </summary>
        public int SettingPanelWidth
        {
            get
            {
                return scopeSplitContainer.Panel1MinSize;
            }
            set
            {
                scopeSplitContainer.Panel1MinSize = value;
            }
        }
        /// <summary>
        /// Uses Invoke, so a caller on another thread blocks until the trace widget has cleared its
        /// display.
        /// </summary>
        public void ClearTraceHMI()
        {
            if(InvokeRequired)
            {
                Invoke(new InvokeClearTraceHMI(ClearTraceHMI));
            }
            else
            {
                traceWidget.ClearTraceHMI();
            }
        }
        /// <summary>
        /// Only sets the widget's IsVisible flag. Any WidgetType other than the four keyed in
        /// SetKernel throws KeyNotFoundException.
        /// </summary>
        public void ToggleWidget(WidgetType widgetType, bool show)
        {
            widgets[widgetType].IsVisible = show;
        }
        /// <summary>
        /// Collapsing the left pane is what lets the trace fill the panel. Leaving full-screen
        /// expands the pane only if at least one left widget is visible; with all four hidden,
        /// ShowTraceFull(false) still leaves Panel1 collapsed. Calls from other threads are
        /// marshalled with a blocking Invoke.
        /// </summary>
        public void ShowTraceFull(bool show)
        {
            if (InvokeRequired)
            {
                Invoke(new InvokeShowTraceFull(ShowTraceFull), new object[] { show });
            }
            else
            {
                isShowTraceFull = show;
                if (isShowTraceFull)
                {
                    scopeSplitContainer.Panel1Collapsed = isShowTraceFull;
                }
                else
                {
                    scopeSplitContainer.Panel1Collapsed = !(channelWidget.IsVisible || triggerWidget.IsVisible || settingsWidget.IsVisible || captureDataWidget.IsVisible);
                }
            }
        }

        /// <summary>
        /// Casts the stored widget to T, so a T that the widget does not implement throws
        /// InvalidCastException.
        /// </summary>
        public T GetWidget<T>(WidgetType widgetType)
        {
            return (T)widgets[widgetType];
        }
        public ITraceView GetTraceWidget()
        {
            return traceWidget;
        }
        /// <summary>
        /// Mirrors a new scope type onto the toolbar checks, switches keep-trace off and lets each
        /// left widget adapt. It then re-reads from the controller every capability that depends on
        /// the type: capture, force trigger, remaining recording time and trace persistence. A type
        /// other than slow or fast leaves the toolbar checks untouched but still refreshes the
        /// rest.
        /// </summary>
        public void ScopeTypeChanged(ScopeType scopeType)
        {
            if(InvokeRequired)
            {
                Invoke(new InvokeScopeTypeChanged(ScopeTypeChanged), new object[] { scopeType });
            }
            else
            {
                if(scopeType == ScopeType.SlowScope)
                {
                    toolBar.SlowScopeChecked = true;
                    toolBar.FastScopeChecked = false;
                }
                else if(scopeType == ScopeType.FastScope)
                {
                    toolBar.SlowScopeChecked = false;
                    toolBar.FastScopeChecked = true;
                }
                traceWidget.KeepTrace = false;
                settingsWidget.ScopeTypeChanged(scopeType);
                channelWidget.ScopeTypeChanged(scopeType);
                triggerWidget.ScopeTypeChanged(scopeType);
                captureDataWidget.ScopeTypeChanged(scopeType);
                toolBar.CaptureEnabled = scopeController.CaptureSupported;
                traceWidget.ForceTriggerSupported = scopeController.ForceTriggerSupported;
                Debug.WriteLine("Scope:: SupportedRemainingRecordingTime - " + scopeController.SupportedRemainingRecordingTime);
                traceWidget.SupportedRemainingRecordingTime = scopeController.SupportedRemainingRecordingTime;
                // Re-sends the sampling duration selected in the channel widget to its presenter,
                // the same step ProcessKeepTrace takes before its keep-trace work.
                channelWidget.Presenter.SetSamplingDuration(channelWidget.GetSelectedSamplingDuration());
                functionManager.ChangeFunctionState("SystemFunctions", "ScopeCaptureDataService", "Status.enabled", scopeController.CaptureSupported.ToString());
                toolBar.SetToolBarButtonVisibility(scopeController.IsTraceDataPersistenceSuported);
            }
        }
        /// <summary>
        /// Rebuilds the panel from the controller and configuration. The toolbar checks come first,
        /// then stray channels are dropped, and only after that do the four presenters reload.
        /// Visibility and pane width are restored from user preferences only when the controller
        /// has them; otherwise the current layout is kept.
        /// </summary>
        public void ReloadData()
        {
            if (scopeController.SelectedScopeType == ScopeType.SlowScope)
            {
                toolBar.SlowScopeChecked = true;
                toolBar.FastScopeChecked = false;
            }
            else if (scopeController.SelectedScopeType == ScopeType.FastScope)
            {
                toolBar.SlowScopeChecked = false;
                toolBar.FastScopeChecked = true;
            }
            RemoveAnyStrayChannels();
            settingsWidget.Presenter.ReloadData();
            channelWidget.Presenter.ReloadData();
            captureDataWidget.Presenter.ReloadData();
            triggerWidget.Presenter.ReloadData();

            //Get the User defined Values
            if (scopeController.UserPreferenceData != null)
            {
                // Restores the user's pane width as Panel1MinSize through SettingPanelWidth, then
                // each left widget's visibility.
                SettingPanelWidth = scopeController.UserPreferenceData.SettingPanelWidth;
                settingsWidget.IsVisible = scopeController.UserPreferenceData.SettingsVisible;
                triggerWidget.IsVisible = scopeController.UserPreferenceData.TriggerVisible;
                channelWidget.IsVisible = scopeController.UserPreferenceData.ChannelVisible;
                captureDataWidget.IsVisible = scopeController.UserPreferenceData.CaptureVisible;
            }
            traceWidget.ForceTriggerSupported = scopeController.ForceTriggerSupported;
        }

        /// <summary>
        /// Drops channels that the channel link list holds but the active scope configuration no
        /// longer does. Only parameter-based channels are compared, matched by device name and
        /// parameter path. For an unmatched channel whose first trace holds no data, each non-null
        /// Free trace becomes Acquired and the channel is removed from the trace widget. Links
        /// without parameter info are never touched.
        /// </summary>
        public void RemoveAnyStrayChannels()
        {
            //Storing all the Channels available in ScopeConfiguration.
            List<ChannelInfo> storedChannels = scopeConfiguration.ActiveScope.Channels.FindAll(
                    delegate(ChannelInfo c)
                    {
                        // Keeps only parameter-based channels, so the lookup below compares
                        // against those alone.
                        if (c.ChannelParamInfo != null)
                            return true;
                        else
                            return false;
                    }
                );
            //Traversing all the channels available in Channel List.
            for (int channelIdx = 0; channelIdx < scopeConfiguration.ChannelLinkList.Count; channelIdx++)
            {
                    //If Channel is derived from Parameter.
                    if (scopeConfiguration.ChannelLinkList[channelIdx].ChannelParamInfo != null)
                    {
                        //Find the Channel in the stored channels list.
                        ChannelInfo Item =
                        storedChannels.Find(
                            delegate(ChannelInfo c)
                            {
                                // A stored channel matches only when both the device name and the
                                // parameter path equal the link's. Example: a link to path P on
                                // device D finds nothing if the stored channel with path P belongs
                                // to another device.
                                if (c.ChannelParamInfo == null)
                                    return true;
                                else
                                    return
                                    (
                                        c.DeviceName == scopeConfiguration.ChannelLinkList[channelIdx].ChannelParamInfo.DeviceName &&
                                        c.ParameterPath == scopeConfiguration.ChannelLinkList[channelIdx].ChannelParamInfo.Path
                                    );
                            }
                        );
                        //If Channel is not available in Scope Configuration then Item is assigned to null.
                        if(Item == null)
                        {
                            for(int traceIdx=0; traceIdx<scopeConfiguration.ChannelLinkList[channelIdx].Traces.Count; traceIdx++)
                            {
                                // A trace qualifies only when it is not null and the channel's
                                // first trace has an empty Data list. If that first trace holds
                                // data, nothing on this channel changes.
                                if (scopeConfiguration.ChannelLinkList[channelIdx].Traces[traceIdx] != null && scopeConfiguration.ChannelLinkList[channelIdx].Traces[0].Data.Count == 0)
                                {
                                    if (scopeConfiguration.ChannelLinkList[channelIdx].Traces[traceIdx].Type == TraceType.Free)
                                    {
                                        scopeConfiguration.ChannelLinkList[channelIdx].Traces[traceIdx].Type = TraceType.Acquired;
                                        traceWidget.RemoveChannel(scopeConfiguration.ChannelLinkList[channelIdx]);
                                    }
                                }
                            }
                        }
                    }
            }
        }
        #endregion

        ///
        /// Implementing IUICulture interface
        ///
        #region For Culture Change implementation

        void IUICulture.ChangeUICulture(CultureInfo newCulture)
        {            
            // Called by the culture framework. It marshals ChangeCulture to the UI thread with
            // BeginInvoke when needed and does nothing before the handle exists. Any exception,
            // including one from a direct call on the UI thread, is swallowed, so a failing
            // control can leave the culture partly applied without notice.
            try
            {
                if (InvokeRequired)
                {
                    if (IsHandleCreated)
                    {
                        BeginInvoke(new InvokeChangeCulture(ChangeCulture), new object[] { newCulture });
                    }
                }
                else
                {
                    if (IsHandleCreated)
                    {
                        ChangeCulture(newCulture);
                    }
                }
            }
            catch (Exception)
            {
                //EAT THE EXCEPTION
            }
        }

        /// <summary>
        /// SuspendUI and ResumeUI are meant to be paired around layout work; an unmatched SuspendUI
        /// leaves layout suspended.
        /// </summary>
        void IUICulture.SuspendUI()
        {
            this.SuspendLayout();
        }

        void IUICulture.ResumeUI()
        {
            this.ResumeLayout();
        }

        #endregion

        ///
        /// Public members expected by the FunctionalPanel class 
        ///
        #region PUBLIC MEMBER METHODS FOR CULTURE CHANGE IMPLEMENTATION

        private delegate void InvokeChangeCulture(CultureInfo newCulture);

        /// <summary>
        /// Keeps the settings widget's selected trace in step with the channel widget's selection.
        /// </summary>
        private void channelWidget_TraceSelectChanged(object sender, TraceSelectChangedEvent e)
        {
            settingsWidget.SelectedTraceId = e.TraceId;
        }

        /// <summary>
        /// Copies the trace widget's keep-trace flag to the two widgets that depend on it, so all
        /// three agree.
        /// </summary>
        private void traceWidget_KeepTraceChanged(object sender, EventArgs e)
        {
            settingsWidget.KeepTrace = traceWidget.KeepTrace;
            channelWidget.KeepTraceActive = traceWidget.KeepTrace;
        }


        //Method made for changing the culture.
        private void ChangeCulture(CultureInfo newCulture)
        {
            ComponentResourceManager resources;

            resources = new ComponentResourceManager(this.GetType());
            // Walks the whole control tree first, so the child controls switch culture before this
            // control's own resources are reapplied.
            ChangeControlCulture(this, newCulture);

            //Change the ContainerControl "STRING RESOURCES"
            resources.ApplyResources(this, "$this", newCulture);

        }
        /// <summary>
        /// Depth-first walk over every descendant. A control implementing IUICulture gets
        /// ChangeUICulture, and the walk then descends into its children whether or not it
        /// implements the interface.
        /// </summary>
        private static void ChangeControlCulture(Control control1, CultureInfo newCulture)
        {
            foreach (Control ctrl in control1.Controls)
            {
                if (ctrl is IUICulture)
                {
                    (ctrl as IUICulture).ChangeUICulture(newCulture);
                }

                ChangeControlCulture(ctrl, newCulture);
            }
        }

        #endregion

        /// <summary>
        /// The trace widget only asks for a toggle; the new state is computed here and applied
        /// through ShowTraceFull.
        /// </summary>
        private void TraceWidget_TraceFullScreenEvent(object sender, EventArgs e)
        {
            //Show FullScreen here
            isShowTraceFull = !isShowTraceFull;
            ShowTraceFull(isShowTraceFull);
        }

        /// <summary>
        /// Runs after SetKernel. The controller and configuration are bound, and the panel is set
        /// as the controller's View, before the HMI reload. Toolbar and widget states are then
        /// seeded from the controller and function states. Finally the service events are
        /// subscribed and their current values replayed.
        /// </summary>
        public override void BuildLayout(string context)
        {
            Debug.WriteLine("ScopePanel::BuildLayout() Start");
            base.BuildLayout(context);
            // A property value that is not a ScopeController becomes null, and the Debug.Assert
            // reports this only in debug builds.
            scopeController = GetPropertyValue("ScopeController") as ScopeController;

            // check the values and raise an exception in the next line
            Debug.Assert(scopeController != null);

            // Exactly one scope brick is expected. Its service manager supplies the configuration
            // and services, and its FunctionManager supplies the function states.
            var kernelElements = kernel.ElementsProvider.GetElements<ScopeGUIBrick>();

            Debug.Assert(kernelElements.Count == 1);

            ServiceManager serviceManager = kernelElements[0].ServicesManager;
            scopeConfiguration = serviceManager.GetService<IScopeConfiguration>();
            functionManager = kernelElements[0].FunctionManager;
            // From here on, the controller calls back into this panel through IScopeView.
            scopeController.View = this;

            if (kernelElements.Count == 1)
            {
                kernelElements[0].ReloadScopeHmi();
            }

            // A selected type that the controller does not support leaves both toolbar checks as
            // they were.
            if (scopeController.SelectedScopeType == ScopeType.FastScope && scopeController.FastScopeSupported)
            {
                toolBar.FastScopeChecked = true;
            }
            else if (scopeController.SelectedScopeType == ScopeType.SlowScope && scopeController.SlowScopeSupported)
            {
                toolBar.SlowScopeChecked = true;
            }

            // The checked states decide each widget's initial visibility. The casts throw if a
            // state is not a boxed bool.
            bool showChannelWidget = (bool)functionManager.GetFunctionState("SystemFunctions", "ScopeChannelService", "Status.checked");
            bool showTriggerWidget = (bool)functionManager.GetFunctionState("SystemFunctions", "ScopeTriggerService", "Status.checked");
            bool showSettingsWidget = (bool)functionManager.GetFunctionState("SystemFunctions", "ScopeParameterSettingsService", "Status.checked");
            bool showCaptureDataWidget = (bool)functionManager.GetFunctionState("SystemFunctions", "ScopeCaptureDataService", "Status.checked");

            // Toolbar and trace capabilities are taken from the controller once here;
            // ScopeTypeChanged refreshes them after each type change.
            toolBar.FastScopeEnabled = scopeController.FastScopeSupported;
            toolBar.SlowScopeEnabled = scopeController.SlowScopeSupported;
            toolBar.CaptureEnabled = scopeController.CaptureSupported;
            traceWidget.ForceTriggerSupported = scopeController.ForceTriggerSupported;
            traceWidget.SupportedRemainingRecordingTime = scopeController.SupportedRemainingRecordingTime;
            functionManager.ChangeFunctionState("SystemFunctions", "ScopeCaptureDataService", "Status.enabled", scopeController.CaptureSupported.ToString());
            ToggleWidget(WidgetType.Channel, showChannelWidget);
            ToggleWidget(WidgetType.Trigger, showTriggerWidget);
            ToggleWidget(WidgetType.Settings, showSettingsWidget);
            ToggleWidget(WidgetType.CaptureData, showCaptureDataWidget);
            // Acquisition state changes reach ScopesStatusManagement through this subscription,
            // and Unload removes it.
            if (scopeConfiguration != null)
            {
                scopeConfiguration.Acquisition.ScopeStateCurrentChanged += Acquisition_ScopeStateCurrentChanged;
            }
            iScopeServices = serviceManager.GetService<IScopeServices>();
            Debug.Assert(iScopeServices != null);

            iScopeServices.ScopeConfigureEnable += iScopeServices_ScopeConfigureEnable;
            iScopeServices.ScopeForceTriggerStartEnable +=iScopeServices_ScopeForceTriggerStartEnable;
            iScopeServices.ScopeForceTriggerStopEnable += iScopeServices_ScopeForceTriggerStopEnable;
            iScopeServices.ScopeStartEnable += iScopeServices_ScopeStartEnable;
            iScopeServices.ScopeStopEnable += iScopeServices_ScopeStopEnable;
            iScopeServices.PrepareToExecute += iScopeServices_PrepareToExecute;
            iScopeServices.ProcessKeepTrace += iScopeServices_ProcessKeepTrace;

            // The handlers are called once by hand with the services' current flags, so the
            // buttons and left pane reflect the present state without waiting for the next event.
            ScopeStateEnableEventArgs startEnable = new ScopeStateEnableEventArgs(iScopeServices.StartEnable);
            ScopeStateEnableEventArgs stopEnable = new ScopeStateEnableEventArgs(iScopeServices.StopEnable);
            ScopeStateEnableEventArgs forceStartEnable = new ScopeStateEnableEventArgs(iScopeServices.ForceStartEnable);
            ScopeStateEnableEventArgs forceStopEnable = new ScopeStateEnableEventArgs(iScopeServices.ForceStopEnable);
            ScopeStateEnableEventArgs configureEnable = new ScopeStateEnableEventArgs(iScopeServices.ConfigureEnable);
            iScopeServices_ScopeStartEnable(this, startEnable);
            iScopeServices_ScopeStopEnable(this, stopEnable);
            iScopeServices_ScopeConfigureEnable(this, configureEnable);
            iScopeServices_ScopeForceTriggerStartEnable(this, forceStartEnable);
            iScopeServices_ScopeForceTriggerStopEnable(this, forceStopEnable);
            // Set after the ToggleWidget calls, so the capture widget starts hidden whatever
            // checked state ScopeCaptureDataService reported.
            captureDataWidget.IsVisible = false;
            toolBar.SetToolBarButtonVisibility(scopeController.IsTraceDataPersistenceSuported);
            // The persisted-state flag is initialised in the configuration before the toolbar item
            // reads it.
            scopeConfiguration.InitializeTraceDataPersistedState();
            toolBar.InitializeTraceDataPersistedToolBarItem(scopeConfiguration.IsTraceDataPersisted);
            // Widget heights are spread last, once visibility has been settled.
            AutoSizeWidgets();
            Debug.WriteLine("ScopePanel::BuildLayout() End");
        }

        /// <summary>
        /// Besides the base class's handling, only the editing-mode property has an effect here.
        /// Its value must be a boxed bool, or the cast throws.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            base.SetPropertyValue(propertyName, propertyValue);

            switch (propertyName)
            {
                case _EDITING_MODE:
                    Enabled = (bool)propertyValue;
                    break;
            }
        }

        /// <summary>
        /// Raised by the acquisition model; the ScopesStatusManagement setter marshals the state to
        /// the UI thread.
        /// </summary>
        private void Acquisition_ScopeStateCurrentChanged(object sender, EventArgs e)
        {
            Debug.WriteLine("ButtonStateIssue::Acquisition_ScopeStateCurrentChanged= " + scopeConfiguration.Acquisition.ScopeStateCurrent);
            ScopesStatusManagement = scopeConfiguration.Acquisition.ScopeStateCurrent;
        }
        /// <summary>
        /// Uses a blocking Invoke from other threads, so the service's thread waits until the stop
        /// button is updated.
        /// </summary>
        private void iScopeServices_ScopeStopEnable(object sender, ScopeStateEnableEventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => { traceWidget.StopEnable = e.Enable; }));
            }
            else
            {
                traceWidget.StopEnable = e.Enable;
            }
        }
        /// <summary>
        /// Posts with BeginInvoke so the raising thread does not wait. Before the handle exists,
        /// the value is not applied.
        /// </summary>
        private void iScopeServices_ScopeStartEnable(object sender, ScopeStateEnableEventArgs e)
        {
            if (InvokeRequired)
            {
                if(IsHandleCreated)
                {
                    BeginInvoke(new MethodInvoker(delegate
                    {
                        traceWidget.StartEnable = e.Enable;
                    }));
                }
            }
            else
            {
                if (IsHandleCreated)
                {
                    traceWidget.StartEnable = e.Enable;
                }
            }

        }
        private void iScopeServices_ScopeForceTriggerStopEnable(object sender, ScopeStateEnableEventArgs e)
        {
        }
        /// <summary>
        /// Same pattern as the start handler, applied to the force-trigger start button.
        /// </summary>
        private void iScopeServices_ScopeForceTriggerStartEnable(object sender, ScopeStateEnableEventArgs e)
          {
            if (InvokeRequired)
            {
                if(IsHandleCreated)
                    BeginInvoke(new MethodInvoker(() =>{ traceWidget.ForceTriggerStartEnable = e.Enable; }));
            }
            else
            {
                if (IsHandleCreated)
                    traceWidget.ForceTriggerStartEnable = e.Enable;
            }
        }
        /// <summary>
        /// Enables or disables the whole left pane, then mirrors the same flag into seven
        /// configuration and trace functions. The function states change even when no handle exists
        /// and the pane is left as it was. Example: Enable false greys out the widgets and sets
        /// each service's "Status.enabled" to "False".
        /// </summary>
        private void iScopeServices_ScopeConfigureEnable(object sender, ScopeStateEnableEventArgs e)
        {
            if (InvokeRequired)
            {
                if(IsHandleCreated)
                    BeginInvoke(new MethodInvoker(() => { scopeSplitContainer.Panel1.Enabled = e.Enable; })); 
            }
            else
            {
                if (IsHandleCreated)
                    scopeSplitContainer.Panel1.Enabled = e.Enable;
            }           
            functionManager.ChangeFunctionState("SystemFunctions", "ScopeOpenConfigurationService", "Status.enabled", e.Enable.ToString());
            functionManager.ChangeFunctionState("SystemFunctions", "ScopeSaveConfigurationService", "Status.enabled", e.Enable.ToString());
            functionManager.ChangeFunctionState("SystemFunctions", "ScopeImportService", "Status.enabled", e.Enable.ToString());
            functionManager.ChangeFunctionState("SystemFunctions", "ScopeExportService", "Status.enabled", e.Enable.ToString());
            functionManager.ChangeFunctionState("SystemFunctions", "ScopeFFTConfigurationService", "Status.enabled", e.Enable.ToString());
            functionManager.ChangeFunctionState("SystemFunctions", "ScopeAddTraceCommentService", "Status.enabled", e.Enable.ToString());
            functionManager.ChangeFunctionState("SystemFunctions", "ScopeCopyTraceImageService", "Status.enabled", e.Enable.ToString());
        }
        /// <summary>
        /// Before acquisition starts, the channel widget is put into the display mode that
        /// SwitchFFT selects with true, and the trace widget prepares for new data.
        /// </summary>
        private void iScopeServices_PrepareToExecute(object sender, PrepareToExecuteEventArgs e)
        {
            channelWidget.ChangeDisplayMode(true); 
            traceWidget.PrepareScopeDataAcquisition();
        }
        /// <summary>
        /// Only an enabling event acts. The presenter receives the selected sampling duration
        /// first, and then the trace widget runs its keep-trace step.
        /// </summary>
        private void iScopeServices_ProcessKeepTrace(object sender, ScopeStateEnableEventArgs e)
        {
            Debug.WriteLine("Scope::iScopeServices_ProcessKeepTrace() e.Enable=" + e.Enable);
            if (e.Enable)
            {
                channelWidget.Presenter.SetSamplingDuration(channelWidget.GetSelectedSamplingDuration());
                traceWidget.ManageKeepTrace();
            }
        }
        /// <summary>
        /// Divides Panel1's height evenly among the visible widgets using integer division.
        /// Example: a height of 610 with three visible widgets gives 203 pixels each. Every
        /// WidgetBase in the pane gets that height, hidden ones included; with none visible,
        /// heights stay as they are.
        /// </summary>
        private void AutoSizeWidgets()
        {
            int visibleWidgetsCount=0;
            foreach (Control control in scopeSplitContainer.Panel1.Controls)
            {
                WidgetBase widget = control as WidgetBase;

                if (widget == null)
                    continue;
                else if(widget.IsVisible)
                {
                    ++visibleWidgetsCount;
                }
            }
            if(visibleWidgetsCount != 0)
            {
                int widgetHeight = scopeSplitContainer.Panel1.Height / visibleWidgetsCount;
                foreach (Control control in scopeSplitContainer.Panel1.Controls)
                {
                    if (control is WidgetBase)
                    {
                        control.Height = widgetHeight;
                    }
                }
            }
        }
        /// <summary>
        /// Delegate types used to marshal calls onto the UI thread through Invoke and BeginInvoke.
        /// </summary>
        private delegate void InvokeDelegate();
        private delegate void InvokeScopesStatusManagement(ScopeStates scopesStatus);
        private delegate void InvokeClearTraceHMI();
        private delegate void InvokeShowTraceFull(bool show);
        private delegate void InvokeScopeTypeChanged(ScopeType scopeType);
        private delegate void InvokeCopyTraceDelegate(string fileName, ImageFormat imgFormat);

        /// <summary>
        /// Shared by the four left widgets. The toolbar check, splitters and function state are
        /// updated first, then the left pane collapses if nothing is left, listeners are told, and
        /// docking is rebuilt last.
        /// </summary>
        private void Widget_ControlClosedEvent(object sender, EventArgs args)
        {
            SetClosedWidget((Control)sender);
            SetTracePanelSize();
            BaseControlVisibilityChangedEvent(this, args);
            RefreshControlsInWidgetPanel();
        }
        /// <summary>
        /// Follows the same sequence as closing, except that SetOpenWidget also re-spreads the
        /// widget heights.
        /// </summary>
        private void Widget_ControlOpenEvent(object sender, EventArgs args)
        {
            SetOpenWidget((Control)sender);
            SetTracePanelSize();
            BaseControlVisibilityChangedEvent(this, args);
            RefreshControlsInWidgetPanel();
        }

        /// <summary>
        /// Makes the last visible widget in Panel1's tab order fill the remaining space and docks
        /// everything else to the top. Example: with only channel and trigger visible, whichever of
        /// the two the walk reaches last gets DockStyle.Fill, the other gets Top, hidden widgets
        /// get None and splitters get Top. With no visible widget, docking is left unchanged.
        /// </summary>
        internal void RefreshControlsInWidgetPanel()
        {
            Control maximisedWidget = null;

            // Starts at channelWidget and follows GetNextControl forward within Panel1 until it
            // returns null. The variable keeps the last visible widget seen.
            for (Control ctrl = channelWidget; ctrl != null; ctrl = scopeSplitContainer.Panel1.GetNextControl(ctrl, true))
            {
                Control tempCtrl = ctrl;
                WidgetBase tempWidget = tempCtrl as WidgetBase;
                if (tempWidget != null)
                {
                    if (tempWidget.IsVisible == true)
                    {
                        maximisedWidget = tempCtrl;
                    }
                }
            }

            if (maximisedWidget != null)
            {
                maximisedWidget.Dock = DockStyle.Fill;
                foreach (Control ctrl in scopeSplitContainer.Panel1.Controls)
                {
                    if (ctrl != maximisedWidget)
                    {
                        WidgetBase tempWidget = ctrl as WidgetBase;
                        if (tempWidget != null)
                        {
                            if (tempWidget.IsVisible == true)
                            {
                                ctrl.Dock = DockStyle.Top;
                            }
                            else
                            {
                                ctrl.Dock = DockStyle.None;
                            }
                        }
                        else
                        {
                            ctrl.Dock = DockStyle.Top;
                        }
                    }
                }
            }
            Refresh();
        }
        /// <summary>
        /// Every resize recomputes the pane minimums.
        /// </summary>
        private void ScopeContainer_SizeChanged(object sender, EventArgs e)
        {
            SetSettingsFrameControlsMinSize();
        }
        /// <summary>
        /// With at least one visible widget, sets the left pane's minimum to 20% and the right
        /// pane's to 65% of the container width. Convert.ToInt32 rounds to the nearest integer,
        /// sending halves to even. Example: a width of 1003 gives 200.6 → 201 and 651.95 → 652.
        /// With no visible widget, the minimums keep their previous values.
        /// </summary>
        internal void SetSettingsFrameControlsMinSize()
        {
            int visibleWidgetCount = 0;
            foreach (Control ctrl in scopeSplitContainer.Panel1.Controls)
            {
                WidgetBase wigetBase = ctrl as WidgetBase;
                if (wigetBase != null)
                {
                    if (wigetBase.IsVisible == true)
                    {
                        visibleWidgetCount++;
                    }
                }
            }
            if (visibleWidgetCount > 0)
            {
                scopeSplitContainer.Panel1MinSize = Convert.ToInt32(scopeSplitContainer.Width * 0.2);
                scopeSplitContainer.Panel2MinSize = Convert.ToInt32(scopeSplitContainer.Width * 0.65);
            }
            Refresh();
        }

        /// <summary>
        /// Write-only helpers; each one only updates the toolbar's check for its widget.
        /// </summary>
        private bool ChannelWidgetShown
        {
            set
            {
                toolBar.ChannelChecked = value;
            }
        }
        private bool SettingWidgetShown
        {
            set
            {
                toolBar.SettingsChecked = value;
            }
        }
        private bool CaptureWidgetShown
        {
            set
            {
                toolBar.CaptureChecked = value;
            }
        }
        private bool TriggerWidgetShown
        {
            set
            {
                toolBar.TriggerChecked = value;
            }
        }

        /// <summary>
        /// Exposes the concrete trace widget, alongside the ITraceView returned by GetTraceWidget.
        /// </summary>
        public TraceWidget TraceWidget
        {
            get
            {
                return traceWidget;
            }
        }

        /// <summary>
        /// Identifies the widget by its runtime type, unchecks its toolbar item, updates the
        /// splitters and records "false" in the matching function state. A control of any other
        /// type gets only the splitter update.
        /// </summary>
        private void SetClosedWidget(Control widget)
        {
            string Id = string.Empty;
            if (widget is ChannelWidget)
            {
                ChannelWidgetShown = false;
                Id = "ScopeChannelService";
            }
            else if (widget is TriggerWidget)
            {
                TriggerWidgetShown = false;
                Id = "ScopeTriggerService";
            }
            else if (widget is ParameterSettingsWidget)
            {
                SettingWidgetShown = false;
                Id = "ScopeParameterSettingsService";
            }
            else if (widget is CaptureDataWidget)
            {
                CaptureWidgetShown = false;
                Id = "ScopeCaptureDataService";
            }
            ManageSplitControl();
            if (!string.IsNullOrEmpty(Id))
            {
                functionManager.ChangeFunctionState("SystemFunctions", Id, "Status.checked", "false");
            }
        }
        /// <summary>
        /// Mirror of SetClosedWidget that records "true". In addition, function notifications are
        /// switched on and widget heights are re-spread.
        /// </summary>
        private void SetOpenWidget(Control widget)
        {
            string Id = string.Empty;
            if (widget is ChannelWidget)
            {
                ChannelWidgetShown = true;
                Id = "ScopeChannelService";
            }
            else if (widget is TriggerWidget)
            {
                TriggerWidgetShown = true;
                Id = "ScopeTriggerService";
            }
            else if (widget is ParameterSettingsWidget)
            {
                SettingWidgetShown = true;
                Id = "ScopeParameterSettingsService";
            }
            else if (widget is CaptureDataWidget)
            {
                CaptureWidgetShown = true;
                Id = "ScopeCaptureDataService";
            }
            ManageSplitControl();
            if (!string.IsNullOrEmpty(Id))
            {
                functionManager.ChangeFunctionState("SystemFunctions", Id, "Status.checked", "true");
                functionManager.EnableNotifications(true);
            }
            AutoSizeWidgets();
        }

        /// <summary>
        /// The channel splitter shows only if the channel widget and at least one widget below it
        /// are visible. The trigger splitter shows only if the trigger widget and settings or
        /// capture are visible, and the settings splitter only if settings and capture are both
        /// visible. Example: with channel and capture visible and trigger and settings hidden, only
        /// the channel splitter shows.
        /// </summary>
        private void ManageSplitControl()
        {
            splitterChannel.Visible = channelWidget.IsVisible;
            splitterTrigger.Visible = triggerWidget.IsVisible;
            splitterSettings.Visible = settingsWidget.IsVisible && captureDataWidget.IsVisible;

            if(!settingsWidget.IsVisible && !captureDataWidget.IsVisible)
            {
                splitterTrigger.Visible = false;
            }
            if(!triggerWidget.IsVisible && !settingsWidget.IsVisible && !captureDataWidget.IsVisible)
            {
                splitterChannel.Visible = false;
            }
        }
        /// <summary>
        /// Collapses the left pane when no left widget is visible or full-screen mode is on.
        /// </summary>
        internal void SetTracePanelSize()
        {
            scopeSplitContainer.Panel1Collapsed = !(channelWidget.IsVisible || triggerWidget.IsVisible || settingsWidget.IsVisible || captureDataWidget.IsVisible)
                                                    || isShowTraceFull;
        }
        /// <summary>
        /// Runs on the UI thread, re-entering itself through Invoke when needed. When a file name
        /// comes back, the channel widget is switched to the mode SwitchFFT selects with true
        /// before importing. A false result from the controller shows the import-failed message;
        /// any exception shows the invalid-file message instead.
        /// </summary>
        public void ImportScopeTrace()
        {
            if(InvokeRequired)
            {
                Invoke(new InvokeDelegate(ImportScopeTrace));
            }
            else
            {
                string fileName = Utility.GetFileOfTypeDialog(functionManager, kernel, new FileDialogSettings("OpenFileDialog",
                    Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "", Properties.Resources.TraceImport_FileFilter, false));
                if (fileName != null)
                {
                    channelWidget.ChangeDisplayMode(true);
                    try
                    {
                        bool result = scopeController.ImportTrace(fileName);
                        if(!result)
                        {
                            List<string> messages = new List<string>();
                            messages.Add(Properties.Resources.Exception_ImportTrace_Failed);
                            MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                            DialogService.DisplayMessageDialogBox(msgConf, kernel, messages);
                        }
                    }
                    catch (Exception)
                    {
                        List<string> messages = new List<string>();
                        messages.Add(Properties.Resources.Exception_ImportTrace_InvalidFile);
                        MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                        DialogService.DisplayMessageDialogBox(msgConf, kernel, messages);
                    }
                }
            }
        }

        /// <summary>
        /// fileName is declared outside the try so the access-denied message can name the chosen
        /// file. If that exception comes before the dialog returns, the message gets an empty name.
        /// Every other exception shows the generic export failure.
        /// </summary>
        public void ExportScopeTrace()
        {
            if(InvokeRequired)
            {
                Invoke(new InvokeDelegate(ExportScopeTrace));
                return;
            }

            string fileName = string.Empty;
            try
            {
                string fileNameLocal = Utility.GetFileOfTypeDialog(functionManager, kernel, new FileDialogSettings("SaveFileDialog",
                    Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Properties.Resources.Setting_Untitled_FileName, Properties.Resources.TraceExport_FileFilter, false));
                if (null != fileNameLocal)
                {
                    fileName = fileNameLocal;
                    scopeController.ExportTrace(kernel.DomainId, fileNameLocal);
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                Debug.WriteLine("Scope::ExportTrace::Exception=" + ex.Message);
                List<string> messages = new List<string>();
                messages.Add(string.Format(Properties.Resources.Exception_UnAuthorisedFileAccess,fileName));
                MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConf, kernel, messages);
            }
            catch (Exception)
            {
                List<string> messages = new List<string>();
                messages.Add(Properties.Resources.Exception_ExportTrace_Failed);
                MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConf, kernel, messages);
            }
        }
        /// <summary>
        /// Acts only when slow is not yet checked and the controller reports FastScopeSupported.
        /// With traces present the user must confirm, and Cancel leaves the toolbar as it was. The
        /// actual switch happens in the checked-changed handlers wired in InitToolbar.
        /// </summary>
        private void slowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!toolBar.SlowScopeChecked && scopeController.FastScopeSupported)
            {
                if (scopeController.HasTrace)
                {
                    if (AskUserConfirmationOnTypeChange())
                    {
                        toolBar.SlowScopeChecked = true;
                        toolBar.FastScopeChecked = false;
                    }
                }
                else
                {
                    toolBar.SlowScopeChecked = true;
                    toolBar.FastScopeChecked = false;
                }
            }
        }
        /// <summary>
        /// Follows the same path as a toolbar click, confirmation included.
        /// </summary>
        public void SelectSlowScope()
        {
            slowToolStripMenuItem_Click(this, new EventArgs());
        }
        /// <summary>
        /// Mirror of the slow click, requiring SlowScopeSupported instead.
        /// </summary>
        private void fastToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!toolBar.FastScopeChecked && scopeController.SlowScopeSupported)
            {
                if (scopeController.HasTrace)
                {
                    if (AskUserConfirmationOnTypeChange())
                    {
                        toolBar.SlowScopeChecked = false;
                        toolBar.FastScopeChecked = true;
                    }
                }
                else
                {
                    toolBar.SlowScopeChecked = false;
                    toolBar.FastScopeChecked = true;
                }
            }
        }
        public void SelectFastScope()
        {
            fastToolStripMenuItem_Click(this, new EventArgs());
        }

        /// <summary>
        /// Reacts only when slow becomes checked and differs from the controller's selected type,
        /// so re-checking the current type keeps the colour assignment. A real switch installs a
        /// fresh colour manager in both widgets, then sets the controller's type and both function
        /// checks.
        /// </summary>
        private void slowToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            if (toolBar.SlowScopeChecked)
            {
                if (scopeController.SelectedScopeType == ScopeType.SlowScope)
                {
                    return;
                }
                traceColorManager = new TraceColorManager();
                channelWidget.ColorManager = traceColorManager;
                traceWidget.ColorManager = traceColorManager;

                scopeController.SelectedScopeType = ScopeType.SlowScope;
                functionManager.ChangeFunctionState("SystemFunctions", "ScopeSlowService", "Status.checked", "true");
                functionManager.ChangeFunctionState("SystemFunctions", "ScopeFastService", "Status.checked", "false");
            }
        }
        /// <summary>
        /// Fast counterpart of the slow checked handler, with the function checks reversed.
        /// </summary>
        private void fastToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            if (toolBar.FastScopeChecked)
            {
                if (scopeController.SelectedScopeType == ScopeType.FastScope)
                {
                    return;
                }
                traceColorManager = new TraceColorManager();
                channelWidget.ColorManager = traceColorManager;
                traceWidget.ColorManager = traceColorManager;

                scopeController.SelectedScopeType = ScopeType.FastScope;
                functionManager.ChangeFunctionState("SystemFunctions", "ScopeFastService", "Status.checked", "true");
                functionManager.ChangeFunctionState("SystemFunctions", "ScopeSlowService", "Status.checked", "false");
            }
        }
        /// <summary>
        /// Returns true only when traces exist and the user answers Ok. With no traces it returns
        /// false, so callers check HasTrace before asking.
        /// </summary>
        private bool AskUserConfirmationOnTypeChange()
        {
            bool ret = false;

            if (scopeController.HasTrace)
            {
                List<String> messageToUser = new List<String>();
                messageToUser.Add(Properties.Resources.USER_CONFIRMATION_ON_TYPE_CHANGE);

                MsgConf msgConfig = new MsgConf(MsgIco.Question, MsgStyle.OkCancel, MsgBt.Cancel, Properties.Resources.USER_CONFIRMATION_ON_TYPE_CHANGE_TITLE);
                MsgBt messageBoxResult = DialogService.DisplayMessageDialogBox(msgConfig, kernel, messageToUser);
                if (messageBoxResult == MsgBt.Ok)
                    ret = true;
                else
                    ret = false;
            }
            return ret;
        }

        /// <summary>
        /// The controller fills fileName through ref, so the access-denied message can name the
        /// file. Other exceptions show the generic save failure.
        /// </summary>
        public void SaveScopeConfiguration()
        {
            if(InvokeRequired)
            {
                Invoke(new InvokeDelegate(SaveScopeConfiguration));
                return;
            }

            string fileName = string.Empty;
            try
            {
                scopeController.SaveConfig(this, ref fileName);
            }
            catch (UnauthorizedAccessException ex)
            {
                Debug.WriteLine("Scope::SaveScopeConfiguration::Exception=" + ex.Message);
                List<string> messages = new List<string>();
                messages.Add(string.Format(Properties.Resources.Exception_UnAuthorisedFileAccess, fileName));
                MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConf, kernel, messages);
            }
            catch (Exception)
            {
                List<string> messages = new List<string>();
                messages.Add(Properties.Resources.Exception_SaveConfig_Failed);
                MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConf, kernel, messages);
            }
        }

        /// <summary>
        /// Warns first that the current configuration will be overwritten; only Cancel aborts, and
        /// any other answer proceeds. A false result, a device mismatch and an invalid file each
        /// show their own message. Other exceptions are not caught here.
        /// </summary>
        public void OpenScopeConfiguration()
        {
            if(InvokeRequired)
            {
                Invoke(new InvokeDelegate(OpenScopeConfiguration));
                return;
            }

            MsgBt result = DialogService.DisplayMessageDialogBox(new MsgConf(MsgIco.Warning, MsgStyle.OkCancel, MsgBt.Cancel, Properties.Resources.Message_Title_Warning), kernel, new List<string>() { Properties.Resources.Message_ConfigOverwrite });
            if (result == MsgBt.Cancel)
            {
                return;
            }
            try
            {
                if (!scopeController.OpenConfig(this))
                {
                    List<string> messages = new List<string>();
                    messages.Add(Properties.Resources.Exception_OpenConfig_Failed);
                    MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                    DialogService.DisplayMessageDialogBox(msgConf, kernel, messages);
                }
            }
            catch (DeviceMismatchException)
            {
                List<string> messages = new List<string>();
                messages.Add(Properties.Resources.Exception_OpenConfig_DeviceMisMatch);
                MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConf, kernel, messages);
            }
            catch (InvalidScopeConfigFileException)
            {
                List<string> messages = new List<string>();
                messages.Add(Properties.Resources.Exception_OpenConfig_InvalidFile);
                MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConf, kernel, messages);
            }
        }

        /// <summary>
        /// Saves the configuration and the trace to the desktop under names stamped with the
        /// current local time, and shows the user both paths before anything is written. The two
        /// saves sit in separate try blocks, so a failed configuration save does not stop the trace
        /// export.
        /// </summary>
        public void SaveAll()
        {
            string timeStamp = DateTime.Now.ToString("dd-MM-yy-Hmms");
            string deskTopFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            string configFileName = String.Format("scopeconfig_{0}.ps3sconfig", timeStamp);
            string traceFileName = String.Format("scopetrace_{0}.ps3trace", timeStamp);
            configFileName = Path.Combine(deskTopFolderPath, configFileName);
            traceFileName = Path.Combine(deskTopFolderPath, traceFileName);

            //Show Trace and Config file path
            string messageText = String.Format(Properties.Resources.Message_Save_Scope_Configuration_Trace,configFileName,traceFileName);
            List<string> messageList = new List<string>{ messageText };
            MsgConf msgConfig = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Information);
            DialogService.DisplayMessageDialogBox(msgConfig, kernel, messageList);

            try
            {
                scopeController.SaveConfig(configFileName, true);
            }
            catch (UnauthorizedAccessException ex)
            {
                Debug.WriteLine("Scope::SaveScopeConfiguration::Exception=" + ex.Message);
                messageList = new List<string>();
                messageList.Add(string.Format(Properties.Resources.Exception_UnAuthorisedFileAccess, configFileName));
                msgConfig = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConfig, kernel, messageList);
            }
            catch (Exception)
            {
                messageList = new List<string>();
                messageList.Add(Properties.Resources.Exception_SaveConfig_Failed);
                msgConfig = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConfig, kernel, messageList);
            }
            try
            {
                scopeController.ExportTrace(kernel.DomainId, traceFileName);
            }
            catch (UnauthorizedAccessException ex)
            {
                Debug.WriteLine("Scope::ExportTrace::Exception=" + ex.Message);
                messageList = new List<string>();
                messageList.Add(string.Format(Properties.Resources.Exception_UnAuthorisedFileAccess, traceFileName));
                msgConfig = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConfig, kernel, messageList);
            }
            catch (Exception)
            {
                messageList = new List<string>();
                messageList.Add(Properties.Resources.Exception_ExportTrace_Failed);
                msgConfig = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConfig, kernel, messageList);
            }
        }

        /// <summary>
        /// The channel widget gets the first chance to take the comment; only when it returns false
        /// does the trace widget add one.
        /// </summary>
        public void AddTraceComment()
        {
            if (InvokeRequired)
            {
                Invoke(new InvokeDelegate(AddTraceComment));
                return;
            }
            bool commentToChannel = channelWidget.AddComment();
            if (!commentToChannel)
            {
                traceWidget.AddTraceComment();
            }
        }

        /// <summary>
        /// Uses a blocking Invoke from other threads, so the caller waits until the trace widget
        /// has handled the copy.
        /// </summary>
        public void CopyTraceImage(string fileName, System.Drawing.Imaging.ImageFormat imgFormat)
        {
            if (InvokeRequired)
            {
                Invoke(new InvokeCopyTraceDelegate(CopyTraceImage), new object[] { fileName, imgFormat });
            }
            else
                traceWidget.CopyTraceImage(fileName, imgFormat);
        }

        /// <summary>
        /// Shows a save dialog and proceeds only when the returned array's first element is 1. The
        /// filter index chooses the default format (0 PNG, 1 BMP, 2 JPEG), and a recognised
        /// extension overrides it. Example: "trace.bmp" saved with filter 0 is passed on as BMP,
        /// while "trace" with no extension uses the filter's format. Any other extension, ".jpg"
        /// included, sets invalidExtn and nothing is copied.
        /// </summary>
        public void SaveCopyTraceImage()
        {
            // Bring up file dialog box to get filename.

            var resultFileDialog = functionManager.DisplayFileDialogBox(new FileDialogSettings("SaveFileDialog",
                Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Properties.Resources.TraceImage_FileName, Properties.Resources.CopyTrace_Filter, false));

            if (resultFileDialog != null && (int)resultFileDialog[0] == 1)
            {
                FileDialogSettings fileSettings = (FileDialogSettings)resultFileDialog[1];
                ImageFormat imgFormat = null;

                ImageFormat extensionFormat = null;
                string extension = Path.GetExtension(fileSettings.SelectedFile);
                bool invalidExtn = false;
                if (!extension.Equals(String.Empty))
                {
                    if (extension.Equals(".bmp", StringComparison.CurrentCultureIgnoreCase))
                    {
                        extensionFormat = ImageFormat.Bmp;
                    }
                    else if (extension.Equals(".jpeg", StringComparison.CurrentCultureIgnoreCase))
                    {
                        extensionFormat = ImageFormat.Jpeg;
                    }
                    else if (extension.Equals(".png", StringComparison.CurrentCultureIgnoreCase))
                    {
                        extensionFormat = ImageFormat.Png;
                    }
                    else
                    {
                        invalidExtn = true;
                    }
                }
                // A filter index outside 0 to 2 leaves imgFormat null, and that null is passed on
                // when the extension is empty.
                switch (fileSettings.FilterIndex)
                {
                    case 0:
                        imgFormat = ImageFormat.Png;
                        break;
                    case 1:
                        imgFormat = ImageFormat.Bmp;
                        break;
                    case 2:
                        imgFormat = ImageFormat.Jpeg;
                        break;
                }
                if (!invalidExtn)
                {
                    // If the extension matches the filter, or there is no extension, the filter's
                    // format is used; otherwise the extension's format wins.
                    if (extensionFormat == imgFormat || extension.Equals(String.Empty))
                    {
                        CopyTraceImage(fileSettings.SelectedFile, imgFormat);
                    }
                    else
                    {
                        CopyTraceImage(fileSettings.SelectedFile, extensionFormat);
                    }
                }
            }
        }

        /// <summary>
        /// An InvalidOperationException from the controller is shown to the user with its own
        /// message text; other exceptions propagate.
        /// </summary>
        public void GetFftConfiguration()
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new InvokeDelegate(GetFftConfiguration));
                    return;
                }
                scopeController.GetFftConfiguration();
        }
            catch (InvalidOperationException ex)
            {
                List<string> messages = new List<string>();
                messages.Add(ex.Message);
                MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConf, kernel, messages);
            }
        }
        /// <summary>
        /// The flag is passed unchanged to the channel widget's display mode; the import and
        /// prepare paths pass true.
        /// </summary>
        public void SwitchFFT(bool time)
        {
            channelWidget.ChangeDisplayMode(time);
        }


        /// <summary>
        /// Defers the base handling, and with it the SizeChanged event that
        /// ScopeContainer_SizeChanged listens to, until queued messages have run. Without a handle,
        /// the base is not called and no SizeChanged is raised.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if(IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(delegate
                {
                    base.OnSizeChanged(e);
                }));
            }
        }

        #region Overridden Dispose to fix memory leak since in component designer there might be some components (LABELS) that need to be disposed

        /// <summary>
        /// Disposes the designer components, if any, before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the control tree with layout suspended, and runs in SetKernel because the widgets
        /// take the kernel. Panel1's widgets are added bottom-up: WinForms docks from the end of
        /// the collection, so with top docking channelWidget, added last, sits highest, followed by
        /// trigger, settings and capture.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScopePanelContainer));
            this.scopeSplitContainer = new System.Windows.Forms.SplitContainer();
            this.captureDataWidget = new ScopePanel.Widgets.CaptureData.CaptureDataWidget(kernel);
            this.splitterSettings = new System.Windows.Forms.Splitter();
            this.settingsWidget = new ScopePanel.Widgets.Settings.ParameterSettingsWidget(kernel);
            this.splitterTrigger = new System.Windows.Forms.Splitter();
            this.triggerWidget = new ScopePanel.Widgets.Trigger.TriggerWidget(kernel);
            this.splitterChannel = new System.Windows.Forms.Splitter();
            this.channelWidget = new ScopePanel.Widgets.Channels.ChannelWidget(kernel);
            this.traceWidget = new ScopePanel.Widgets.Trace.TraceWidget(kernel);
            this.toolBar = new Tools();
            this.scopeSplitContainer.Panel1.SuspendLayout();
            this.scopeSplitContainer.Panel2.SuspendLayout();
            this.scopeSplitContainer.SuspendLayout();
            this.toolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // scopeSplitContainer
            // 
            resources.ApplyResources(this.scopeSplitContainer, "scopeSplitContainer");
            this.scopeSplitContainer.Name = "scopeSplitContainer";
            // 
            // scopeSplitContainer.Panel1
            // 
            this.scopeSplitContainer.Panel1.Controls.Add(this.captureDataWidget);
            this.scopeSplitContainer.Panel1.Controls.Add(this.splitterSettings);
            this.scopeSplitContainer.Panel1.Controls.Add(this.settingsWidget);
            this.scopeSplitContainer.Panel1.Controls.Add(this.splitterTrigger);
            this.scopeSplitContainer.Panel1.Controls.Add(this.triggerWidget);
            this.scopeSplitContainer.Panel1.Controls.Add(this.splitterChannel);
            this.scopeSplitContainer.Panel1.Controls.Add(this.channelWidget);
            // 
            // scopeSplitContainer.Panel2
            // 
            this.scopeSplitContainer.Panel2.Controls.Add(this.traceWidget);
            this.scopeSplitContainer.Panel2.Controls.Add(this.toolBar);
            // 
            // captureDataWidget
            // 
            this.captureDataWidget.BackColor = System.Drawing.Color.White;
            this.captureDataWidget.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            resources.ApplyResources(this.captureDataWidget, "captureDataWidget");
            this.captureDataWidget.ForeColor = System.Drawing.SystemColors.ControlText;
            this.captureDataWidget.TitleText = "Capture Data";
            this.captureDataWidget.IsCaptureSupported = false;
            this.captureDataWidget.IsVisible = true;
            this.captureDataWidget.Name = "captureDataWidget";
            this.captureDataWidget.WidgetIcon = global::ScopePanel.Properties.Resources.capturedata1;
            // 
            // splitterSettings
            // 
            this.splitterSettings.BackColor = System.Drawing.SystemColors.Control;
            this.splitterSettings.Cursor = System.Windows.Forms.Cursors.HSplit;
            resources.ApplyResources(this.splitterSettings, "splitterSettings");
            this.splitterSettings.Name = "splitterSettings";
            this.splitterSettings.TabStop = false;
            // 
            // settingsWidget
            // 
            this.settingsWidget.BackColor = System.Drawing.SystemColors.Control;
            this.settingsWidget.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            resources.ApplyResources(this.settingsWidget, "settingsWidget");
            this.settingsWidget.ForeColor = System.Drawing.SystemColors.ControlText;
            this.settingsWidget.TitleText = "Settings";
            this.settingsWidget.IsVisible = true;
            this.settingsWidget.KeepTrace = false;
            this.settingsWidget.Name = "settingsWidget";
            this.settingsWidget.SelectedTraceId = null;
            this.settingsWidget.WidgetIcon = global::ScopePanel.Properties.Resources.settings;
            // 
            // splitterTrigger
            // 
            this.splitterTrigger.BackColor = System.Drawing.SystemColors.Control;
            this.splitterTrigger.Cursor = System.Windows.Forms.Cursors.HSplit;
            resources.ApplyResources(this.splitterTrigger, "splitterTrigger");
            this.splitterTrigger.Name = "splitterTrigger";
            this.splitterTrigger.TabStop = false;
            // 
            // triggerWidget
            // 
            this.triggerWidget.BackColor = System.Drawing.SystemColors.Control;
            this.triggerWidget.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            resources.ApplyResources(this.triggerWidget, "triggerWidget");
            this.triggerWidget.ForeColor = System.Drawing.SystemColors.ControlText;
            this.triggerWidget.TitleText = "Triggers";
            this.triggerWidget.IsVisible = true;
            this.triggerWidget.Name = "triggerWidget";
            this.triggerWidget.SelectedTriggerType = default(TriggerType);
            this.triggerWidget.WidgetIcon = global::ScopePanel.Properties.Resources.trigger;
            // 
            // splitterChannel
            // 
            this.splitterChannel.BackColor = System.Drawing.SystemColors.Control;
            this.splitterChannel.Cursor = System.Windows.Forms.Cursors.HSplit;
            resources.ApplyResources(this.splitterChannel, "splitterChannel");
            this.splitterChannel.Name = "splitterChannel";
            this.splitterChannel.TabStop = false;
            // 
            // channelWidget
            // 
            this.channelWidget.BackColor = System.Drawing.SystemColors.Control;
            this.channelWidget.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            resources.ApplyResources(this.channelWidget, "channelWidget");
            this.channelWidget.ForeColor = System.Drawing.SystemColors.ControlText;
            this.channelWidget.TitleText = "Channels";
            this.channelWidget.IsVisible = true;
            this.channelWidget.Name = "channelWidget";
            this.channelWidget.WidgetIcon = global::ScopePanel.Properties.Resources.channel;
            // 
            // traceWidget
            // 
            resources.ApplyResources(this.traceWidget, "traceWidget");
            this.traceWidget.BackColor = System.Drawing.SystemColors.Control;
            this.traceWidget.BorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.traceWidget.ForceTriggerSupported = false;
            this.traceWidget.KeepTrace = false;
            this.traceWidget.Name = "traceWidget";
            this.traceWidget.RemainingRecordingTime = 0;
            this.traceWidget.RemainingRecordingTimeVisible = false;
            this.traceWidget.StartEnable = true;
            this.traceWidget.StopEnable = true;
            // 
            // toolBar
            // 
            resources.ApplyResources(this.toolBar, "toolBar");
            this.toolBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBar.Name = "toolBar";
            // 
            // ScopePanelContainer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.scopeSplitContainer);
            this.Name = "ScopePanelContainer";
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.SizeChanged += new System.EventHandler(this.ScopeContainer_SizeChanged);
            this.scopeSplitContainer.Panel1.ResumeLayout(false);
            this.scopeSplitContainer.Panel2.ResumeLayout(false);
            this.scopeSplitContainer.Panel2.PerformLayout();
            this.scopeSplitContainer.ResumeLayout(false);
            this.toolBar.ResumeLayout(false);
            this.toolBar.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
