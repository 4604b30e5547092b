/*
 * Shows the scope's channel list as one row control per traced parameter, with a collapsible
 * sampling panel for duration, rate, preset level and display mode, and passes every user change
 * to the ChannelController presenter. The presenter and the TraceColorManager come in through
 * properties. LoadData then clears the rows, rebinds the sampling combo boxes from ChannelData and
 * rebuilds one row per configured channel, with the loading flag muting the combo handlers until
 * it pushes the final selection to the presenter itself. Rows are added, edited and removed
 * through the SelectParameter dialog or through presenter calls, and the remove paths keep
 * channelCount, the channelRowControls list, the row numbering and the color manager's used colors
 * in step. The three SelectionChangeCommitted handlers record which sampling combo the user last
 * picked in, and the SelectedValueChanged handlers use that to decide whether to pair rate with
 * duration from the Rdc list or to apply a preset.
 */
#region [Using Directives]

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Globalization;

using ArchitectureLayer.Architecture;
using RENLAVO.FM;
using GUILibraryInterfaces.Architecture;

using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.ScopeData;
using ChannelData = ScopeGUI.ScopeData.ChannelData;
using ScopeGUI.Services;

using ScopePanel.CommonControls;

#endregion [Using Directives]

namespace ScopePanel.Widgets.Channels
{
	[ToolboxItem(false)]
    public sealed class ChannelWidget : WidgetBase, ScopeGUI.IView.IChannelView, IUICulture
	{
        #region [Private fields]

        /// <summary>
        /// Number of rows currently in flpWorkspace; AddParameter increments it and every removal
        /// path decrements it, and UpdateButtonStatus compares it against maxChannelsAllowed.
        /// </summary>
        private int channelCount;
        /// <summary>
        /// Must be assigned through ColorManager before LoadData, AddItem or any removal runs,
        /// because those paths dereference it without a null check.
        /// </summary>
        private TraceColorManager colorManager = null;
        /// <summary>
        /// Mirrors the ChannelRowControl instances in flpWorkspace so callers can reach them
        /// through ChannelRowControls; every add and remove path updates both collections together.
        /// </summary>
        private readonly IList<ChannelRowControl> channelRowControls = new List<ChannelRowControl>();
        
        /// <summary>
        /// Upper bound on rows, taken from ChannelData.ScopeMaxParameters in LoadData; it stays 0
        /// until then, so the Add button remains disabled before the first load.
        /// </summary>
        public int maxChannelsAllowed;

        /// <summary>
        /// Set through the Presenter property, which also sets the presenter's View back to this
        /// widget.
        /// </summary>
        private ChannelController presenter;
        /// <summary>
        /// True while LoadData rebinds and preselects the combo boxes, so the SelectedValueChanged
        /// handlers return early instead of pushing every intermediate selection to the presenter.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Set only by the SelectionChangeCommitted handlers, which fire for user picks and not for
        /// SelectedItem assignments made in code; exactly one of these three flags is true after a
        /// user pick.
        /// </summary>
        private bool presetLevelChanged;
        private bool durationChanged;
        private bool rateChanged;
        private readonly ToolTip toopTip;
        /// <summary>
        /// Allowed rate/duration pairs from ChannelData.SupportedRdc, searched when the user picks
        /// a rate or a duration to choose the matching other value.
        /// </summary>
        private IList<Rdc> rdcList;

        /// <summary>
        /// Scope state; UpdateButtonStatus enables the sampling combos when it is STOPPED.
        /// </summary>
        private ScopeStates scopesStatusManagement;
        /// <summary>
        /// When true, UpdateButtonStatus disables the Add, Edit and Delete buttons regardless of
        /// channelCount.
        /// </summary>
        private bool keepTraceActive;
        
        private IScopeConfiguration scopeConfiguration;
    
        /// <summary>
        /// Created on first color change and then reused for later ones.
        /// </summary>
        private ColorDialog colorDlg;
        #endregion [Private fields]

        #region [Designer fields]

        private System.Windows.Forms.Panel panelChannel;
        private Syncfusion.Windows.Forms.Tools.GradientLabel lblSampling;
        private System.Windows.Forms.Panel pnlSampling;
        private Syncfusion.Windows.Forms.Tools.GradientLabel lblDisplayMode;
        private Syncfusion.Windows.Forms.Tools.GradientLabel lblSamplingRateLevel;
        private Syncfusion.Windows.Forms.Tools.GradientLabel lblSamplingRate;
        private Syncfusion.Windows.Forms.Tools.GradientLabel lblSamplingDuration;
        private System.Windows.Forms.ComboBox cmbSamplingRate;
        private System.Windows.Forms.ComboBox cmbDisplayMode;
        private System.Windows.Forms.ComboBox cmbSamplingRateLevel;
        private System.Windows.Forms.ComboBox cmbSamplingDuration;

        /// <summary>
        /// Designer variable used to keep track of non-visual components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion [Designer fields]

        /// <summary>
        /// Matches LoadData's signature so a call from a non-UI thread can be marshalled with
        /// Invoke.
        /// </summary>
        private delegate void InvokeLoadData(ChannelData channelData, IScopeConfiguration iScopeConfiguration);

        #region [Constructors]

        /// <summary>
        /// Builds the designer controls, stacks rows top-down in a non-wrapping flow panel, starts
        /// with the sampling panel collapsed, then applies text and button state. The
        /// SelectedValueChanged handlers are attached only after that setup, while the
        /// SelectionChangeCommitted handlers are attached inside InitializeComponent.
        /// </summary>
        public ChannelWidget(IKernel kernel)
            : base(kernel)
        {
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

            //
            //Configure layout
            //
            flpWorkspace.FlowDirection = FlowDirection.TopDown;
            // Rows are sized to the panel width in OnSizeChanged and AddParameter, so wrapping
            // would place rows side by side.
            flpWorkspace.WrapContents = false;
            flpWorkspace.AutoScroll = false;
            flpWorkspace.Dock = DockStyle.Top;

            // The collapsed state shows the open image; LblSampling_Click swaps it with the close
            // image when it toggles the panel.
            lblSampling.Image = Properties.Resources.open_sampling;
            // With the sampling panel hidden, the specific-controls area is only as tall as the
            // clickable header label.
            pnlWidgetSpecificControls.Height = this.lblSampling.Height;
            pnlSampling.Visible = false;

            pnlflpWorkspaceContainer.Dock = DockStyle.Top;

            //
            //Tooltip init
            //
            toopTip = new ToolTip();

            //
            //Apply language
            //
            SetLanguage();
        
            //
            // Configure
            //
            UpdateButtonStatus();

            //
            //List Events
            //
            this.cmbSamplingDuration.SelectedValueChanged += this.cmbSamplingDuration_SelectedValueChanged;
            // SelectedValueChanged fires for code changes as well as user picks, which is why each
            // handler checks the loading flag and the committed-change flags.
            this.cmbSamplingRate.SelectedValueChanged += this.cmbSamplingRate_SelectedValueChanged;
            this.cmbSamplingRateLevel.SelectedValueChanged += this.cmbSamplingRateLevel_SelectedValueChanged;
            this.cmbDisplayMode.SelectedValueChanged += this.cmbDisplayMode_SelectedValueChanged;
        }

		#endregion [Constructors]

        /// <summary>
        /// Re-applies the collapsed height at load time in case layout during construction changed
        /// the container height.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if(!pnlSampling.Visible)
                pnlWidgetSpecificControls.Height = lblSampling.Height;            
        }

        /// <summary>
        /// Update UI with the correct language text.
        /// </summary>
        internal void SetLanguage()
        {
            // Called from the constructor and from ChangeUICulture, so the tooltips and title
            // follow the current resource culture.
            TitleText = Properties.Resources.Title_Channels;
        
            toopTip.SetToolTip(this.btnAdd, Properties.Resources.Tooltip_Command_Channel_Add);
            toopTip.SetToolTip(this.btnDelete, Properties.Resources.Tooltip_Command_Channel_Remove);
            toopTip.SetToolTip(this.btnEdit, Properties.Resources.Tooltip_Command_Channel_Edit);
            toopTip.SetToolTip(this.btnHelp, Properties.Resources.Tooltip_Command_Channel_Help);
            toopTip.SetToolTip(this.btnCloseWindow, Properties.Resources.Tooltip_Command_Widget_Close);
        }

        /// <summary>
        /// Rebuilds the whole widget from the given channel data and the active scope
        /// configuration. Presenter and ColorManager must already be set. Handlers are muted
        /// through the loading flag, and the selected duration, rate and preset level are sent to
        /// the presenter once at the end.
        /// </summary>
        public void LoadData(ChannelData channelData, IScopeConfiguration iScopeConfiguration)
        {
            Debug.Assert(channelData != null);
            Debug.Assert(iScopeConfiguration != null);

            // When called from a worker thread, the call is re-run on the UI thread with the same
            // arguments and this invocation does nothing else.
            if (InvokeRequired)
            {
                Invoke(new InvokeLoadData(LoadData), new object[] { channelData, iScopeConfiguration });
            }
            else
            {
                this.loading = true;

                this.scopeConfiguration = iScopeConfiguration;

                // Removes the existing rows first so the channels below are not added twice, and
                // resets channelCount toward zero.
                this.ClearHMI();

                // Set before any row is added so the UpdateButtonStatus calls inside AddParameter
                // compare against the new limit.
                this.maxChannelsAllowed = channelData.ScopeMaxParameters;

                // Clearing DataSource before assigning a new list forces the combo to rebind; each
                // list is a fresh copy of the supported values.
                this.cmbSamplingDuration.DataSource = null;
                this.cmbSamplingDuration.DataSource = new System.Collections.Generic.List<RateDuration>(channelData.SupportedDurations);
                this.cmbSamplingDuration.DisplayMember = "Label";
                this.cmbSamplingDuration.ValueMember = "Value";

                this.cmbSamplingRate.DataSource = null;
                this.cmbSamplingRate.DataSource = new System.Collections.Generic.List<RateDuration>(channelData.SupportedRates);
                this.cmbSamplingRate.DisplayMember = "Label";
                this.cmbSamplingRate.ValueMember = "Value";

                this.cmbSamplingRateLevel.DataSource = null;
                // Presets are bound without a ValueMember; the handlers read Label, Rate and
                // Duration directly from the selected Preset.
                this.cmbSamplingRateLevel.DataSource = new System.Collections.Generic.List<Preset>(channelData.SupportedPresetRates);
                this.cmbSamplingRateLevel.DisplayMember = "Label";

                this.rdcList = channelData.SupportedRdc;

                // Resets the display mode to the first entry; loading is true, but this handler
                // does not check that flag, so the presenter receives this mode.
                if (this.cmbDisplayMode.Items.Count > 0)
                    this.cmbDisplayMode.SelectedIndex = 0;

                // Collects whether any configured channel is enabled; when none is, the first row
                // is enabled below so at least one trace is active.
                var firstTrace = false;
                foreach (ChannelInfo chData in this.scopeConfiguration.ActiveScope.Channels)
                {
                    if (chData.ChannelParamInfo != null)
                    {
                        firstTrace |= chData.ChannelParamInfo.ChannelEnabled;

                        // A channel without a stored color gets the next unused one, and the
                        // chosen color is then marked used either way, so later additions avoid
                        // it.
                        if (chData.ChannelParamInfo.ChannelColor.IsEmpty)
                        {
                            chData.ChannelParamInfo.ChannelColor = this.colorManager.GetUnUsedColor();
                        }
                        this.colorManager.SetColorAsUsed(chData.ChannelParamInfo.ChannelColor);

                        // Adds the row to the UI, then registers the channel with the presenter's
                        // trace.
                        this.AddParameter(chData.ChannelParamInfo);
                        this.presenter.AddChannelInfoToTrace(chData);
                    }
                }

                if(!firstTrace)
                {
                    // Only the first row is touched; the break stops after one iteration, and
                    // nothing happens when there are no rows.
                    foreach(ChannelRowControl crc in flpWorkspace.Controls)
                    {
                        crc.ChannelEnabled = true;
                        break;
                    }
                }

                // Selects the duration item whose Value equals the stored duration exactly; if
                // none matches, the combo keeps the first item that data binding selected.
                var duration = this.scopeConfiguration.ActiveScope.Sampling.Duration;
                foreach (var item in this.cmbSamplingDuration.Items)
                {
                    var rd = item as RateDuration;
                    if (rd != null)
                    {
                        if (rd.Value == duration)
                        {
                            this.cmbSamplingDuration.SelectedItem = rd;
                            break;
                        }
                    }
                }

                // Same exact-match selection for the stored sampling rate.
                var rate = this.scopeConfiguration.ActiveScope.Sampling.Rate;
                foreach (var item in this.cmbSamplingRate.Items)
                {
                    var rd = item as RateDuration;
                    if (rd != null)
                    {
                        if (rd.Value == rate)
                        {
                            this.cmbSamplingRate.SelectedItem = rd;
                            break;
                        }
                    }
                }

                // Presets are matched by Label text; an empty stored preset leaves the combo's
                // default selection.
                if (!String.IsNullOrEmpty(this.scopeConfiguration.ActiveScope.Sampling.PresetRate))
                {
                    string presetLevel = this.scopeConfiguration.ActiveScope.Sampling.PresetRate;
                    foreach (var item in this.cmbSamplingRateLevel.Items)
                    {
                        var preset = item as Preset;
                        if (preset != null)
                        {
                            if (preset.Label.Equals(presetLevel))
                            {
                                this.cmbSamplingRateLevel.SelectedItem = item;
                                break;
                            }
                        }
                    }
                }

                // Pushes the final choices to the presenter here because the combo handlers
                // returned early while loading was true.
                if (this.SelectedSamplingDuration != null)
                    this.presenter.SetSamplingDuration(this.SelectedSamplingDuration.Value);

                if (this.SelectedSamplingRate != null)
                    this.presenter.SetSamplingRate(this.SelectedSamplingRate.Value);

                this.presenter.SetSamplingLevel(this.SelectedSamplingLevel);

                this.UpdateButtonStatus();

                this.loading = false;
            }
        }

        /// <summary>
        /// Keeps every row 6 pixels narrower than the flow panel's client width, the same margin
        /// AddParameter uses for new rows.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            this.Invalidate();
            
            base.OnSizeChanged(e);

            foreach (Control c in this.flpWorkspace.Controls)
                c.Width = this.flpWorkspace.ClientSize.Width - 6;
        }

        /// <summary>
        /// Toggles the sampling panel. When another visible WidgetBase follows this widget in tab
        /// order, the container two levels above the specific-controls panel grows or shrinks by
        /// the sampling panel's height, so the widgets below move with it.
        /// </summary>
        private void LblSampling_Click(object sender, EventArgs e)
        {
            Control above = pnlWidgetSpecificControls.Parent.Parent;
            Control bottom = null;

            // Walks controls in tab order starting after the container, stopping at the first
            // WidgetBase whose IsVisible is true; bottom stays null if none is found.
            for (Control c = above.Parent.GetNextControl(above, true);
                            c != null;
                            c = c.Parent.GetNextControl(c, true))
            {
                if (c as WidgetBase != null && ((WidgetBase)c).IsVisible)
                {
                    bottom = c;
                    break;
                }
            }

            // Collapsing: restore the open image and hide the panel, then give the height back if
            // a visible widget follows.
            if (pnlSampling.Visible)
            {
                this.lblSampling.Image = Properties.Resources.open_sampling;
                this.pnlSampling.Visible = false;
                panelChannel.Refresh();

                if (bottom != null && bottom is WidgetBase)
                    above.Height -= pnlSampling.Height;
            }
            else
            {
                // Expanding: show the close image and panel, and let the specific-controls area
                // size itself to include the panel.
                this.lblSampling.Image = Properties.Resources.close_sampling;
                this.pnlSampling.Visible = true;
                pnlWidgetSpecificControls.AutoSize = true;
                panelChannel.Refresh();

                if (bottom != null && bottom is WidgetBase)
                    above.Height += pnlSampling.Height;
            }
        }

        #region [Control Events]

        /// <summary>
        /// Returns the selected duration. An item value of 0 or less is replaced by the configured
        /// duration when that is positive. Example: item 0 and configured 5 give 5; item 0 and
        /// configured 0 give 0. Returns null when the combo is empty or nothing is selected.
        /// </summary>
        private double? SelectedSamplingDuration
        {
            get
            {
                double? val = null;
                if (this.cmbSamplingDuration.Items.Count > 0)
                {
                    var data = this.cmbSamplingDuration.SelectedItem as RateDuration;
                    if (data != null)
                    {
                        val = data.Value > 0 ? data.Value : this.scopeConfiguration.ActiveScope.Sampling.Duration > 0 ? this.scopeConfiguration.ActiveScope.Sampling.Duration : data.Value;
                    }
                }
                return val;
            }
        }

        /// <summary>
        /// Callers must ensure a duration is selected; casting a null double? to double throws
        /// InvalidOperationException.
        /// </summary>
        public double GetSelectedSamplingDuration()
        {
            return (double)this.SelectedSamplingDuration;
        }

        /// <summary>
        /// Returns the selected rate's Value, or null when the combo is empty or nothing is
        /// selected.
        /// </summary>
        private double? SelectedSamplingRate
        {
            get
            {
                double? val = null;
                if (this.cmbSamplingRate.Items.Count > 0)
                {
                    var data = this.cmbSamplingRate.SelectedItem as RateDuration;
                    if (data != null)
                    {
                        val = data.Value;
                    }
                }
                return val;
            }
        }

        /// <summary>
        /// Returns the selected preset's Label, or null when there is no selection; LoadData and
        /// the handlers pass this null on to the presenter as is.
        /// </summary>
        private string SelectedSamplingLevel
        {
            get
            {
                string val = null;
                if (this.cmbSamplingRateLevel.Items.Count > 0)
                {
                    var data = this.cmbSamplingRateLevel.SelectedItem as Preset;
                    if (data != null)
                    {
                        var str = data.Label;
                        if (str != null)
                        {
                            val = str;
                        }
                    }
                }
                return val;
            }
        }

        /// <summary>
        /// Converts the combo index to TraceDisplayType, so the order of the three resource items
        /// must match the enum's underlying values; any exception from the presenter is only
        /// written to debug output.
        /// </summary>
        private void cmbDisplayMode_SelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.cmbDisplayMode.SelectedIndex != -1)
                {
                    this.presenter.SetTraceDisplayMode((TraceDisplayType)this.cmbDisplayMode.SelectedIndex);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Scope::Exception::Message=" + ex.Message);
            }
        }

        /// <summary>
        /// Applies a preset only after the user picked it. It selects the rate and duration items
        /// equal to the preset's values, then sends level, duration and rate to the presenter. The
        /// nested rate and duration handlers fired by those selections see presetLevelChanged and
        /// skip their pairing and preset reset.
        /// </summary>
        private void cmbSamplingRateLevel_SelectedValueChanged(object sender, EventArgs e)
        {
            if (this.loading)
                return;

            Preset data = this.cmbSamplingRateLevel.SelectedItem as Preset;
            if (data == null)
                return;

            if (!this.presetLevelChanged)
                return;

            // No rate item may match the preset's Rate; the rate selection is then left unchanged.
            foreach(RateDuration rd in this.cmbSamplingRate.Items)
            {
                if(rd.Value == data.Rate)
                {
                    this.cmbSamplingRate.SelectedItem = rd;
                    break;
                }
            }

            foreach (RateDuration rd in this.cmbSamplingDuration.Items)
            {
                if (rd.Value == data.Duration)
                {
                    this.cmbSamplingDuration.SelectedItem = rd;
                    break;
                }
            }

            // The level is sent before the rate and duration so the presenter already knows the
            // preset when the combo values arrive.
            var selectedSamplingRateLevel = data.Label;

            this.presenter.SetSamplingLevel(selectedSamplingRateLevel);

            if (this.SelectedSamplingDuration != null)
                this.presenter.SetSamplingDuration((double)this.SelectedSamplingDuration);

            if (this.SelectedSamplingRate != null)
                this.presenter.SetSamplingRate((double)this.SelectedSamplingRate);
        }

        /// <summary>
        /// Sends the new rate to the presenter. After a user rate pick, it also selects a duration
        /// paired with that rate and switches the preset combo to its user-set entry.
        /// </summary>
        private void cmbSamplingRate_SelectedValueChanged(object sender, EventArgs e)
        {
            if (this.loading)
                return;

            var rateDuration = this.cmbSamplingRate.SelectedItem as RateDuration;
            if (rateDuration == null)
                return;

            var rate = rateDuration.Value;

            this.presenter.SetSamplingRate(rate);

            // Pairing runs only for a user rate pick. The duration selection it makes fires the
            // duration handler, where durationChanged is false, so that handler does not pair
            // back.
            if (!this.presetLevelChanged && this.rateChanged)
            {
                var hasDuration = false;
                // Takes the first Rdc whose rate matches and whose duration exists in the duration
                // combo. Example: pairs (10, 2) and (10, 5) with durations {5} select 5, because
                // the first pair finds no item and the search moves on.
                foreach (Rdc rdc in this.rdcList)
                {
                    if (rdc.Rate == rateDuration.Value)
                    {
                        foreach (RateDuration rd in this.cmbSamplingDuration.Items)
                        {
                            if (rd.Value == rdc.Duration)
                            {
                                this.cmbSamplingDuration.SelectedItem = rd;
                                hasDuration = true;
                            }

                            if (hasDuration)
                                break;
                        }
                    }

                    if (hasDuration)
                        break;
                }
            }

            // Unless the user picked a preset, any rate change marks the selection as custom by
            // choosing the first preset with IsUserSet; if none has it, the preset selection
            // stays.
            if (this.cmbSamplingRateLevel.Items.Count > 0 && !this.presetLevelChanged)
            {
                foreach (Preset p in this.cmbSamplingRateLevel.Items)
                {
                    if (p.IsUserSet)
                    {
                        this.cmbSamplingRateLevel.SelectedItem = p;
                        break;
                    }
                }
            }

            // Reports whichever preset is now selected, user-set or unchanged.
            this.presenter.SetSamplingLevel(this.SelectedSamplingLevel);
        }

        /// <summary>
        /// Mirror of the rate handler: sends the duration, pairs a rate from the Rdc list after a
        /// user duration pick, and falls back to the user-set preset.
        /// </summary>
        private void cmbSamplingDuration_SelectedValueChanged(object sender, EventArgs e)
        {
            if (this.loading)
                return;

            var rateDuration = this.cmbSamplingDuration.SelectedItem as RateDuration;
            if (rateDuration == null)
                return;

            var duration = rateDuration.Value;

            this.presenter.SetSamplingDuration(duration);

            if (!this.presetLevelChanged && this.durationChanged)
            {
                var hasRate = false;
                // Finds the first Rdc with this duration whose rate exists in the rate combo; the
                // nested rate handler then sees rateChanged false and does not pair back.
                foreach(Rdc rdc in this.rdcList)
                {
                    if(rdc.Duration == rateDuration.Value)
                    {
                        foreach (RateDuration rd in this.cmbSamplingRate.Items)
                        {
                            if (rd.Value == rdc.Rate)
                            {
                                this.cmbSamplingRate.SelectedItem = rd;
                                hasRate = true;
                            }

                            if (hasRate)
                                break;
                        }

                        if (hasRate)
                            break;
                    }
                }
            }

            if (this.cmbSamplingRateLevel.Items.Count > 0 && !this.presetLevelChanged)
            {
                foreach (Preset p in this.cmbSamplingRateLevel.Items)
                {
                    if (p.IsUserSet)
                    {
                        this.cmbSamplingRateLevel.SelectedItem = p;
                        break;
                    }
                }
            }

            this.presenter.SetSamplingLevel(this.SelectedSamplingLevel);
        }

        #endregion [Control Events]

        /// <summary>
        /// SelectionChangeCommitted fires only for a user pick, so these three handlers record
        /// which combo the user changed last and clear the other two flags.
        /// </summary>
        private void cmbSamplingDuration_SelectionChangeCommitted(object sender, EventArgs e)
        {
            this.durationChanged = true;
            this.rateChanged = false;
            this.presetLevelChanged = false;
        }

        private void cmbSamplingRate_SelectionChangeCommitted(object sender, EventArgs e)
        {
            this.rateChanged = true;
            this.durationChanged = false;
            this.presetLevelChanged = false;
        }

        private void cmbSamplingRateLevel_SelectionChangeCommitted(object sender, EventArgs e)
        {
            this.presetLevelChanged = true;
            this.rateChanged = false;
            this.durationChanged = false;
        }

        /// <summary>
        /// Write-only switch used by callers; Delete is only changed when at least one row exists,
        /// and Edit is not touched.
        /// </summary>
        public bool EnableButtons
        {
            set
            {
                this.btnAdd.Enabled = value;

                if (this.flpWorkspace.Controls.Count > 0)
                    this.btnDelete.Enabled = value;
            }
        }

        /// <summary>
        /// Presenter
        /// </summary>
        public ChannelController Presenter
        {
            // Wires both directions, so the presenter can call back into this view once it is
            // assigned.
            set
            {
                this.presenter = value;
                this.presenter.View = this;
            }
            get { return this.presenter; }
        }

        /// <summary>
        /// Scopes status management for create selective traces
        /// </summary>
        public ScopeStates ScopesStatusManagement
        {
            // Setting the state re-evaluates buttons and, for STOPPED, re-enables the sampling
            // combos.
            set
            {
                this.scopesStatusManagement = value;
                this.UpdateButtonStatus();
            }
            get { return this.scopesStatusManagement; }
        }

        /// <summary>
        /// Keep the traces active
        /// </summary>
        public bool KeepTraceActive
        {
            // Re-evaluates buttons at once so the Add, Edit and Delete lock takes effect when the
            // value changes.
            set
            {
                this.keepTraceActive = value;
                this.UpdateButtonStatus();
            }
            get { return this.keepTraceActive; }
        }

        /// <summary>
        /// Set theColorManager
        /// </summary>
        public TraceColorManager ColorManager
        {
            set
            {
                colorManager = value;
            }
        }

        /// <summary>
        /// Opens the parameter picker limited to the free slots. Example: 8 allowed and 3 present
        /// let the user choose up to 5. Each chosen parameter gets an unused color before the
        /// presenter is asked to add it, and a row is created only if the presenter accepts.
        /// </summary>
        public override void AddItem()
        {
            var treeView = this.presenter.GetParameterList();
            var parameters = this.presenter.GetSelectedParameters();
            using (var form = new SelectParameter(treeView, parameters, WidgetType.Channel, Kernel))
            {                
                form.MaxParameterAllowed = this.maxChannelsAllowed - this.channelCount;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    foreach (ChannelParameterInfo parameter in form.SelectedNodes)
                    {
                        parameter.ChannelColor = this.colorManager.GetUnUsedColor();
                        this.colorManager.SetColorAsUsed(parameter.ChannelColor);

                        if (this.presenter.AddParameter(parameter))
                        {
                            this.AddParameter(parameter);
                        }
                    }

                    // Renumbers all rows 1..n in display order after the additions.
                    var number = 0;
                    foreach (Control control in this.flpWorkspace.Controls)
                    {
                        var row = control as ChannelRowControl;
                        if (row != null)
                        {
                            row.ChannelNumber = ++number;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Creates and wires one row. Its number is the new channelCount, so callers that add out
        /// of order renumber afterwards. The first row in an empty panel is selected automatically.
        /// </summary>
        private void AddParameter(ChannelParameterInfo parameter)
        {
            this.channelCount++;

            var channelRow = new ChannelRowControl(this, parameter);
            this.channelRowControls.Add(channelRow);
            channelRow.ChannelEnableChanged += this.channelRow_ChannelEnableHandlerEvent;
            channelRow.ChannelSelectChanged += this.channelRow_ChannelSelectChanged;
            channelRow.ChangeChannelColor += this.channelRow_ChangeChannelColor;
            // Same 6-pixel margin that OnSizeChanged applies on resize.
            channelRow.Width = this.flpWorkspace.ClientSize.Width - 6;
            channelRow.ChannelNumber = this.channelCount;

            this.flpWorkspace.Controls.Add(channelRow);

            if (this.flpWorkspace.Controls.Count == 1)
            {
                channelRow.IsSelected = true;
            }

            this.UpdateButtonStatus();
        }
        
        /// <summary>
        /// Control access
        /// </summary>
        public IList<ChannelRowControl> ChannelRowControls
        {
            get { return this.channelRowControls; }
        }

        /// <summary>
        /// Lets the user pick a new row color until an unused one is chosen or the dialog is left.
        /// An unchanged color or Cancel ends the loop. An unused color is swapped into the manager
        /// and sent to the presenter. A color already in use shows a message and reopens the dialog
        /// when it returns Ok.
        /// </summary>
        private void channelRow_ChangeChannelColor(object sender, EventArgs e)
        {
            ChannelRowControl channelRow = sender as ChannelRowControl;
            if (channelRow == null)
                return;

            if (this.colorDlg == null)
            {
                this.colorDlg = new ColorDialog();
                this.colorDlg.AnyColor = true;
                this.colorDlg.ShowHelp = true;
            }

            this.colorDlg.Color = channelRow.ChannelColor;

            // The loop repeats only through the continue in the used-color branch; every other
            // path reaches the break at the bottom.
            while (true)
            {
                if (this.colorDlg.ShowDialog() == DialogResult.OK)
                {
                    Color selectedColor = this.colorDlg.Color;
                    bool usedColor = false;

                    // abort if nothing changes
                    if (selectedColor == channelRow.ChannelColor)
                    {
                        break;
                    }

                    // The row's own current color counts as used, but choosing it again was
                    // already handled by the unchanged check above.
                    usedColor = this.colorManager.IsColorUsed(selectedColor);

                    if (!usedColor)
                    {
                        // The old color is released before the new one is claimed, so both stay
                        // consistent in the manager.
                        var oldColor = channelRow.ChannelColor;
                        this.colorManager.SetColorAsUnUsed(oldColor);
                        this.colorManager.SetColorAsUsed(selectedColor);

                        channelRow.ChannelColor = selectedColor;

                        this.presenter.SetChannelColor(channelRow.ParameterPath, channelRow.ParameterDeviceName, channelRow.ChannelColor);
                    }
                    else
                    {
                        var msg = new List<string>();
                        msg.Add(Properties.Resources.Message_ChooseAnotherColor);
                        var conf = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Information);

                        if ((RENLAVO.FM.MsgBt)DialogService.DisplayMessageDialogBox(conf, Kernel, msg) == MsgBt.Ok)
                            continue;
                    }
                }
                break;
            }
        }
        
        /// <summary>
        /// Removes the first selected row that the presenter agrees to remove, frees its color and
        /// moves the selection to whichever row now sits at the same position. If the presenter
        /// refuses, the search continues with later rows.
        /// </summary>
        public override void DeleteItem()
        {
            var index = 0;

            foreach (ChannelRowControl channelRow in this.flpWorkspace.Controls)
            {
                if (channelRow == null)
                {
                    continue;
                }

                if (channelRow.IsSelected)
                {
                    Debug.WriteLine("Scope::ChannelWidget::DeleteItem::Parameter = " + channelRow.ChannelParameter.Id);

                    if (this.presenter.RemoveParameter(channelRow.ChannelParameter))
                    {
                        // index counts rows passed so far, so before removal it addresses the same
                        // control as channelRow.
                        if (this.flpWorkspace.Controls[index] is ChannelRowControl row)
                        {
                            this.colorManager.SetColorAsUnUsed(row.ChannelColor);
                        }

                        this.flpWorkspace.Controls.Remove(channelRow);

                        // Called after the control is removed, so index now points at the row that
                        // moved up into the freed position, or equals Count when the last row was
                        // deleted.
                        this.ChangeControlSelection(index);
                        this.channelRowControls.Remove(channelRow);
                        channelRow.Dispose();
                        this.channelCount--;
                        break;
                    }
                }
                index++;
            }
            this.UpdateButtonStatus();
        }

        /// <summary>
        /// Removes the row whose path and device name both match the given parameter, if the
        /// presenter agrees, and reselects a neighbour the same way DeleteItem does.
        /// </summary>
        public void RemoveTrace(ChannelParameterInfo channelParameterInfo, string traceId)
        {
            var index = 0;

            foreach (ChannelRowControl channelRow in this.flpWorkspace.Controls)
            {
                if (channelRow == null)
                {
                    continue;
                }

                // Rows that do not match are counted so index keeps tracking the row's position in
                // the panel.
                if (!channelRow.ParameterPath.Equals(channelParameterInfo.Path) || !channelRow.ParameterDeviceName.Equals(channelParameterInfo.DeviceName))
                {
                    index++;
                    continue;
                }

                if (this.presenter.RemoveParameter(channelRow.ChannelParameter))
                {
                    if (this.flpWorkspace.Controls[index] is ChannelRowControl row)
                    {
                        this.colorManager.SetColorAsUnUsed(row.ChannelColor);
                    }

                    this.flpWorkspace.Controls.Remove(channelRow);
                    this.channelRowControls.Remove(channelRow);
                    channelRow.Dispose();

                    this.ChangeControlSelection(index);

                    this.channelCount--;
                    break;
                }
                index++;
            }

            this.UpdateButtonStatus();
        }

        /// <summary>
        /// Update the button status, 
        /// minimum one parameter allowed,
        /// and not more than the maximum parameter supported by the scope controller
        /// </summary>
        private void UpdateButtonStatus()
        {
            // Edit and Delete need at least one row; Add needs a free slot. Example:
            // maxChannelsAllowed 8 and channelCount 8 disable Add. All three stay disabled while
            // KeepTraceActive is true.
            this.btnEdit.Enabled = this.channelCount > 0 && !this.keepTraceActive;
            this.btnDelete.Enabled = this.channelCount > 0 && !this.keepTraceActive;
            this.btnAdd.Enabled = this.channelCount < this.maxChannelsAllowed && !this.keepTraceActive;

            // Only STOPPED enables the sampling combos; other states leave their Enabled values as
            // they are.
            switch (scopesStatusManagement)
            {
                case ScopeStates.STOPPED:
                    this.cmbSamplingRateLevel.Enabled = true;
                    this.cmbSamplingRate.Enabled = true;
                    this.cmbDisplayMode.Enabled = true;
                    this.cmbSamplingDuration.Enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Replaces the selected row's parameter with one picked in a single-choice dialog. The new
        /// parameter inherits the row's color and enabled state, and the row is updated only when
        /// the presenter accepts the modification. Nothing happens without a selected row or a
        /// known existing parameter.
        /// </summary>
        public override void EditItem()
        {
            ChannelRowControl channelRow = null;
            var treeView = this.presenter.GetParameterList();
            var parameters = this.presenter.GetSelectedParameters();
            using (var form = new SelectParameter(treeView, parameters, WidgetType.Channel, Kernel))
            {
                form.MaxParameterAllowed = 1;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    if (form.SelectedNodes.Count == 1)
                    {
                        var selectedParameter = form.SelectedNodes[0] as ChannelParameterInfo;
                        foreach (ChannelRowControl row in this.flpWorkspace.Controls)
                        {
                            if (row != null && row.IsSelected)
                            {
                                channelRow = row;
                                break;
                            }
                        }

                        if (channelRow != null)
                        {
                            var existingParameter = this.presenter.GetParameter(channelRow.ParameterPath, channelRow.ParameterDeviceName);
                            if (selectedParameter != null && existingParameter != null)
                            {
                                selectedParameter.ChannelColor = channelRow.ChannelColor;
                                selectedParameter.ChannelEnabled = channelRow.ChannelEnabled;

                                if (this.presenter.ModifyParameter(existingParameter, selectedParameter))
                                {
                                    channelRow.ChannelParameter = selectedParameter;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Select the row of the given trace and notify the listeners
        /// </summary>
        /// <param name="path"></param>
        /// <param name="deviceName"></param>
        /// <param name="traceId"></param>
        public void SelectTrace(string path, string deviceName, string traceId)
        {
            // Selects the matching row first, then raises TraceSelectChanged with the trace id.
            this.ChangeControlSelection(path, deviceName);

            if (this.TraceSelectChanged != null)
            {
                this.TraceSelectChanged(this, new TraceSelectChangedEvent(traceId));
            }
        }

        /// <summary>
        /// Unselect all channel rows
        /// </summary>
        public void UnSelectChannels()
        {
            // Matches against empty strings, so every row with a non-empty path or device name
            // ends up unselected.
            this.ChangeControlSelection(string.Empty, string.Empty);
        }

        /// <summary>
        /// Switch the display mode selection
        /// </summary>
        /// <param name="timeDisplayMode"></param>
        public void ChangeDisplayMode(bool timeDisplayMode)
        {
            // Index 0 is used for time display and index 2 otherwise; the combo holds three items
            // and TraceDisplayType is cast from the same index.
            if (timeDisplayMode)
            {
                this.cmbDisplayMode.SelectedIndex = 0;
            }
            else
            {
                this.cmbDisplayMode.SelectedIndex = 2;
            }
        }
        
        /// <summary>
        /// Event that alerts all listeners about trace selection changes
        /// </summary>
        public event EventHandler<TraceSelectChangedEvent> TraceSelectChanged;

        /// <summary>
        /// Select the appropriated row by number
        /// </summary>
        /// <param name="index"></param>
        private void ChangeControlSelection(int index)
        {
            // Used after a removal. It selects the row at index, or the last row when index equals
            // the control count (the removed row was last). It renumbers rows 1..n and enables the
            // first row when none is enabled. Example: three rows, delete the third, index 2
            // equals count 2, so the row at position 1 is selected.
            var hasOneChannelEnabled = false;
            var idx = 0;
            foreach (var c in this.flpWorkspace.Controls)
            {
                var ch = c as ChannelRowControl;
                if (ch != null)
                {
                    if (ch.ChannelEnabled) hasOneChannelEnabled = ch.ChannelEnabled;
                    if (idx == index)
                    {
                        ch.IsSelected = true;
                    }
                    else
                    {
                        // Runs for every non-matching row when index is past the end; each run
                        // selects the same last row.
                        if (index == flpWorkspace.Controls.Count)
                        {
                            ((ChannelRowControl)flpWorkspace.Controls[index - 1]).IsSelected = true;
                        }
                    }
                    ch.ChannelNumber = ++idx;
                }
            }

            // Keeps at least one trace enabled after a removal, matching the rule LoadData applies
            // on load.
            if (!hasOneChannelEnabled)
            {
                foreach (var c in this.flpWorkspace.Controls)
                {
                    var ch = c as ChannelRowControl;
                    if (ch != null)
                    {
                        ch.ChannelEnabled = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Select the row matching the path and device name
        /// </summary>
        /// <param name="path"></param>
        /// <param name="deviceName"></param>
        private void ChangeControlSelection(string path, string deviceName)
        {
            // Selects exactly the rows whose path and device name both equal the arguments and
            // deselects all others.
            foreach (var c in this.flpWorkspace.Controls)
            {
                var ch = c as ChannelRowControl;
                if (ch != null)
                {
                    ch.IsSelected = ch.ParameterPath.Equals(path) && 
                                    ch.ParameterDeviceName.Equals(deviceName);
                }
            }
        }

        /// <summary>
        /// Trace Select Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void channelRow_ChannelSelectChanged(object sender, EventArgs e)
        {
            // A row reporting a select click becomes the only selected row, and the presenter is
            // told to select its trace.
            ChannelRowControl channelRow = sender as ChannelRowControl;
            if (channelRow != null)
            {
                this.ChangeControlSelection(channelRow);
                this.presenter.ChangeTraceSelection(channelRow.ParameterPath, channelRow.ParameterDeviceName, true);
            }
        }

        /// <summary>
        /// Select the row matching the given channel row
        /// </summary>
        /// <param name="channelControl"></param>
        private void ChangeControlSelection(ChannelRowControl channelControl)
        {
            // Compares by path and device name rather than by reference, so a distinct row with
            // the same parameter would also be selected.
            foreach (var c in this.flpWorkspace.Controls)
            {
                var ch = c as ChannelRowControl;
                if (ch == null) continue;
                ch.IsSelected = channelControl.ParameterPath.Equals(ch.ParameterPath) &&
                                channelControl.ParameterDeviceName.Equals(ch.ParameterDeviceName);
            }
        }

        /// <summary>
        /// On Channel Enabled state changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void channelRow_ChannelEnableHandlerEvent(object sender, ChannelEnableEventArgs e)
        {
            // Forwards the enabled state only when the event carries both a path and a device
            // name.
            if (sender != null & e != null)
            {
                if (!string.IsNullOrEmpty(e.Path) && !string.IsNullOrEmpty(e.DeviceName))
                {
                    presenter.SetChannelEnable(e.Path, e.DeviceName, e.Enabled);
                }
            }
        }

        /// <summary>
        /// Empties the rows first and then asks the presenter to reload for the new scope type; the
        /// scopeType argument is not read here.
        /// </summary>
        internal void ScopeTypeChanged(ScopeType scopeType)
        {
            this.ClearHMI();
            this.presenter.ReloadData();
        }

        /// <summary>
        /// Clear the HMI
        /// </summary>
        private void ClearHMI()
        {
            // Runs backwards so removing a control does not shift the indexes still to be visited;
            // each removed row is disposed and decrements channelCount.
            for (var index = this.flpWorkspace.Controls.Count - 1; index >= 0; index--)
            {
                if (this.flpWorkspace.Controls[index] is ChannelRowControl row)
                {
                    this.flpWorkspace.Controls.Remove(row);
                    this.channelRowControls.Remove(row);
                    row.Dispose();
                    this.channelCount--;
                }
            }
            this.UpdateButtonStatus();
        }

        /// <summary>
        /// Add a comment to a channel
        /// </summary>
        internal bool AddComment()
        {
            // Only the first selected row is used. Returns true once a selected row is found,
            // whatever the dialog outcome, and false when no row is selected.
            foreach(ChannelRowControl channelRow in this.flpWorkspace.Controls)
            {
                if(channelRow.IsSelected)
                {
                    var trace = this.presenter.GetTraceData(channelRow.ParameterPath, channelRow.ParameterDeviceName);
                    if (trace != null)
                    {
                        // The dialog receives the current comments. A null result means no dialog
                        // is registered under that name, and an error message is shown instead.
                        var result = ScopeGUI.DialogService.ShowDialog("AddTraceComment", Kernel, new object[] { trace.Comments } );                        
                        if (result == null)
                        {
                            var msg = new List<string>();
                            msg.Add(string.Format(Properties.Resources.Exception_DialogPanelNotDefined, "AddTraceComment"));
                            var conf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Properties.Resources.Message_Title_Error);
                            ScopeGUI.DialogService.DisplayMessageDialogBox(conf, Kernel, msg);
                        }
                        else
                        {
                            // The first result element is expected to be an object array whose
                            // item 0 is the status text and item 1 is the new comment; the comment
                            // is stored only when the status is "OK".
                            var dialogValues = result[0] as object[];
                            if (dialogValues == null) return true;
                            if (dialogValues.Length > 0)
                            {
                                var status = dialogValues[0] as String;
                                if (status.Equals("OK"))
                                {
                                    trace.Comments = dialogValues[1] as String;
                                }
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Like RemoveTrace, but it throws on a null argument, passes the given parameter to the
        /// presenter and updates buttons only when a row was actually removed.
        /// </summary>
        public void RemoveChannel(ChannelParameterInfo channelParameterInfo)
        {
            if(channelParameterInfo == null)
                throw new ArgumentNullException("channelParameterInfo");

            var index = 0;

            foreach (ChannelRowControl channelRow in this.flpWorkspace.Controls)
            {
                if (channelRow == null)
                {
                    index++;
                    continue;
                }
                    
                // Path and device name together identify the row; the first match that the
                // presenter agrees to remove ends the method.
                if (channelRow.ParameterPath.Equals(channelParameterInfo.Path) && channelRow.ParameterDeviceName.Equals(channelParameterInfo.DeviceName))
                {
                    if (this.presenter.RemoveParameter(channelParameterInfo))
                    {
                        this.colorManager.SetColorAsUnUsed(channelRow.ChannelColor);

                        this.flpWorkspace.Controls.Remove(channelRow);
                        this.channelRowControls.Remove(channelRow);
                        channelRow.Dispose();

                        // Called after removal, so index refers to the row now occupying the
                        // removed row's position.
                        this.ChangeControlSelection(index);

                        this.channelCount--;
                        this.UpdateButtonStatus();

                        return;
                    }
                }
            
                index++;
            }
        }

        /// <summary>
        /// Handles UI culture changes relative to user's language selection
        /// </summary>
        /// <param name="newCulture">New user culture</param>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            // Refreshes code-set texts, then applies localized designer resources to every
            // top-level control and its descendants. Controls that implement IUICulture also
            // localize themselves. The widget's own "$this" resources are applied last.
            this.SetLanguage();

            // Resources are looked up by the runtime type, so keys follow this widget's designer
            // names such as "$this" and each control's Name.
            var resources = new ComponentResourceManager(this.GetType());

            foreach (Control c in Controls)
            {
                resources.ApplyResources(c, c.Name, newCulture);

                var icon = c as IUICulture;
                if (icon != null)
                {
                    icon.ChangeUICulture(newCulture);
                }

                ChangeCulture(c, resources, newCulture);
            }
            resources.ApplyResources(this, "$this", newCulture);
        }

        /// <summary>
        /// Target control must contain the base objects to change the UI culture
        /// </summary>
        /// <param name="control1"></param>
        /// <param name="resources"></param>
        /// <param name="newCulture"></param>
        private void ChangeCulture(Control control1, ComponentResourceManager resources, CultureInfo newCulture)
        {
            // Recurses through all descendants. IUICulture controls localize themselves but are
            // still descended into. Any exception from applying resources to other controls is
            // ignored, so a child without resource entries does not stop the walk.
            foreach (Control c in control1.Controls)
            {
                var icon = c as IUICulture;
                if (icon != null)
                {
                    icon.ChangeUICulture(newCulture);
                }
                else
                {
                    try
                    {
                        resources.ApplyResources(c, c.Name, newCulture);
                    }
                    catch
                    {
                    }
                }
                this.ChangeCulture(c, resources, newCulture);
            }
        }

        /// <summary>
        /// Suspend the layout of the UI
        /// </summary>
        public void SuspendUI()
        {
            // Must be paired with ResumeUI; layout stays suspended until then.
            this.SuspendLayout();
        }
        /// <summary>
        /// Resume the layout of the UI
        /// </summary>
        public void ResumeUI()
        {
            this.ResumeLayout();
        }

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
        {
            // Disposes only designer-tracked components here; row controls are disposed as they
            // are removed.
            if (disposing)
                if (components != null)
                {
                    components.Dispose();
                }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Designer-generated layout. It attaches the SelectionChangeCommitted handlers for the
		/// three sampling combos and loads the three display-mode items, whose order backs the
		/// TraceDisplayType cast. The sampling controls live in pnlSampling inside
		/// pnlWidgetSpecificControls.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelWidget));
            this.panelChannel = new System.Windows.Forms.Panel();
            this.lblSampling = new Syncfusion.Windows.Forms.Tools.GradientLabel();
            this.pnlSampling = new System.Windows.Forms.Panel();
            this.lblDisplayMode = new Syncfusion.Windows.Forms.Tools.GradientLabel();
            this.lblSamplingRateLevel = new Syncfusion.Windows.Forms.Tools.GradientLabel();
            this.lblSamplingRate = new Syncfusion.Windows.Forms.Tools.GradientLabel();
            this.lblSamplingDuration = new Syncfusion.Windows.Forms.Tools.GradientLabel();
            this.cmbSamplingRate = new System.Windows.Forms.ComboBox();
            this.cmbDisplayMode = new System.Windows.Forms.ComboBox();
            this.cmbSamplingRateLevel = new System.Windows.Forms.ComboBox();
            this.cmbSamplingDuration = new System.Windows.Forms.ComboBox();
            this.pnlButtonsContainer.SuspendLayout();
            this.pnlWidgetSpecificControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlHeader)).BeginInit();
            this.pnlHeader.SuspendLayout();
            this.pnlParent.SuspendLayout();
            this.pnlSampling.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonsContainer
            // 
            resources.ApplyResources(this.pnlButtonsContainer, "pnlButtonsContainer");
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnHelp.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Tag = "HHID=DTMHelp::IDH_CHANNEL_WINDOW;";
            // 
            // btnAdd
            // 
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnAdd.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnAdd, "btnAdd");
            // 
            // btnDelete
            // 
            this.btnDelete.FlatAppearance.BorderSize = 0;
            this.btnDelete.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnDelete.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnDelete, "btnDelete");
            // 
            // btnEdit
            // 
            this.btnEdit.FlatAppearance.BorderSize = 0;
            this.btnEdit.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnEdit.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnEdit, "btnEdit");
            // 
            // pnlWidgetSpecificControls
            // 
            resources.ApplyResources(this.pnlWidgetSpecificControls, "pnlWidgetSpecificControls");
            this.pnlWidgetSpecificControls.BackColor = System.Drawing.SystemColors.Control;
            this.pnlWidgetSpecificControls.Controls.Add(this.lblSampling);
            this.pnlWidgetSpecificControls.Controls.Add(this.pnlSampling);
            // 
            // btnCloseWindow
            // 
            this.btnCloseWindow.FlatAppearance.BorderSize = 0;
            this.btnCloseWindow.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnCloseWindow.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.btnCloseWindow, "btnCloseWindow");
            // 
            // pnlParent
            // 
            resources.ApplyResources(this.pnlParent, "pnlParent");
            // 
            // panelChannel
            // 
            resources.ApplyResources(this.panelChannel, "panelChannel");
            this.panelChannel.Name = "panelChannel";
            // 
            // lblSampling
            // 
            this.lblSampling.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Horizontal, System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(240)))), ((int)(((byte)(247))))), System.Drawing.Color.White);
            this.lblSampling.BorderSides = System.Windows.Forms.Border3DSide.Left |
                                           System.Windows.Forms.Border3DSide.Top | 
                                           System.Windows.Forms.Border3DSide.Right | 
                                           System.Windows.Forms.Border3DSide.Bottom;
            this.lblSampling.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.lblSampling.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.lblSampling, "lblSampling");
            this.lblSampling.Image = global::ScopePanel.Properties.Resources.open_sampling;
            this.lblSampling.Name = "lblSampling";
            this.lblSampling.Click += new System.EventHandler(this.LblSampling_Click);
            // 
            // pnlSampling
            // 
            this.pnlSampling.BackColor = System.Drawing.SystemColors.Control;
            this.pnlSampling.Controls.Add(this.lblDisplayMode);
            this.pnlSampling.Controls.Add(this.lblSamplingRateLevel);
            this.pnlSampling.Controls.Add(this.lblSamplingRate);
            this.pnlSampling.Controls.Add(this.lblSamplingDuration);
            this.pnlSampling.Controls.Add(this.cmbSamplingRate);
            this.pnlSampling.Controls.Add(this.cmbDisplayMode);
            this.pnlSampling.Controls.Add(this.cmbSamplingRateLevel);
            this.pnlSampling.Controls.Add(this.cmbSamplingDuration);
            resources.ApplyResources(this.pnlSampling, "pnlSampling");
            this.pnlSampling.Name = "pnlSampling";
            // 
            // lblDisplayMode
            // 
            resources.ApplyResources(this.lblDisplayMode, "lblDisplayMode");
            this.lblDisplayMode.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Horizontal, System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(240)))), ((int)(((byte)(247))))), System.Drawing.Color.White);
            this.lblDisplayMode.BorderSides = System.Windows.Forms.Border3DSide.Left |
                                              System.Windows.Forms.Border3DSide.Top | 
                                              System.Windows.Forms.Border3DSide.Right | 
                                              System.Windows.Forms.Border3DSide.Bottom;
            this.lblDisplayMode.BorderStyle = System.Windows.Forms.Border3DStyle.Flat;
            this.lblDisplayMode.Name = "lblDisplayMode";
            // 
            // lblSamplingRateLevel
            // 
            resources.ApplyResources(this.lblSamplingRateLevel, "lblSamplingRateLevel");
            this.lblSamplingRateLevel.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Horizontal, System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(240)))), ((int)(((byte)(247))))), System.Drawing.Color.White);
            this.lblSamplingRateLevel.BorderSides = System.Windows.Forms.Border3DSide.Left | 
                                                    System.Windows.Forms.Border3DSide.Top | 
                                                    System.Windows.Forms.Border3DSide.Right |
                                                    System.Windows.Forms.Border3DSide.Bottom;
            this.lblSamplingRateLevel.BorderStyle = System.Windows.Forms.Border3DStyle.Flat;
            this.lblSamplingRateLevel.Name = "lblSamplingRateLevel";
            // 
            // lblSamplingRate
            // 
            resources.ApplyResources(this.lblSamplingRate, "lblSamplingRate");
            this.lblSamplingRate.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Horizontal, System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(240)))), ((int)(((byte)(247))))), System.Drawing.Color.White);
            this.lblSamplingRate.BorderSides = System.Windows.Forms.Border3DSide.Left | 
                                               System.Windows.Forms.Border3DSide.Top | 
                                               System.Windows.Forms.Border3DSide.Right | 
                                               System.Windows.Forms.Border3DSide.Bottom;
            this.lblSamplingRate.BorderStyle = System.Windows.Forms.Border3DStyle.Flat;
            this.lblSamplingRate.Name = "lblSamplingRate";
            // 
            // lblSamplingDuration
            // 
            resources.ApplyResources(this.lblSamplingDuration, "lblSamplingDuration");
            this.lblSamplingDuration.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Horizontal, System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(240)))), ((int)(((byte)(247))))), System.Drawing.Color.White);
            this.lblSamplingDuration.BorderSides = System.Windows.Forms.Border3DSide.Left | 
                                                   System.Windows.Forms.Border3DSide.Top | 
                                                   System.Windows.Forms.Border3DSide.Right | 
                                                   System.Windows.Forms.Border3DSide.Bottom;
            this.lblSamplingDuration.BorderStyle = System.Windows.Forms.Border3DStyle.Flat;
            this.lblSamplingDuration.Name = "lblSamplingDuration";
            // 
            // cmbSamplingRate
            // 
            resources.ApplyResources(this.cmbSamplingRate, "cmbSamplingRate");
            this.cmbSamplingRate.BackColor = System.Drawing.Color.GhostWhite;
            this.cmbSamplingRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSamplingRate.FormattingEnabled = true;
            this.cmbSamplingRate.Name = "cmbSamplingRate";
            this.cmbSamplingRate.SelectionChangeCommitted += new System.EventHandler(this.cmbSamplingRate_SelectionChangeCommitted);
            // 
            // cmbDisplayMode
            // 
            resources.ApplyResources(this.cmbDisplayMode, "cmbDisplayMode");
            this.cmbDisplayMode.BackColor = System.Drawing.Color.GhostWhite;
            this.cmbDisplayMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDisplayMode.FormattingEnabled = true;
            this.cmbDisplayMode.Items.AddRange(new object[] {
            resources.GetString("cmbDisplayMode.Items"),
            resources.GetString("cmbDisplayMode.Items1"),
            resources.GetString("cmbDisplayMode.Items2")});
            this.cmbDisplayMode.Name = "cmbDisplayMode";
            // 
            // cmbSamplingRateLevel
            // 
            resources.ApplyResources(this.cmbSamplingRateLevel, "cmbSamplingRateLevel");
            this.cmbSamplingRateLevel.BackColor = System.Drawing.Color.GhostWhite;
            this.cmbSamplingRateLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSamplingRateLevel.FormattingEnabled = true;
            this.cmbSamplingRateLevel.Name = "cmbSamplingRateLevel";
            this.cmbSamplingRateLevel.SelectionChangeCommitted += new System.EventHandler(this.cmbSamplingRateLevel_SelectionChangeCommitted);
            // 
            // cmbSamplingDuration
            // 
            resources.ApplyResources(this.cmbSamplingDuration, "cmbSamplingDuration");
            this.cmbSamplingDuration.BackColor = System.Drawing.Color.GhostWhite;
            this.cmbSamplingDuration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSamplingDuration.FormattingEnabled = true;
            this.cmbSamplingDuration.Name = "cmbSamplingDuration";
            this.cmbSamplingDuration.SelectionChangeCommitted += new System.EventHandler(this.cmbSamplingDuration_SelectionChangeCommitted);
            // 
            // ChannelWidget
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelChannel);
            this.Name = "ChannelWidget";
            this.TitleText = "Channels";
            this.WidgetIcon = global::ScopePanel.Properties.Resources.channel;
            this.Controls.SetChildIndex(this.panelChannel, 0);
            this.Controls.SetChildIndex(this.pnlParent, 0);
            this.pnlButtonsContainer.ResumeLayout(false);
            this.pnlWidgetSpecificControls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlHeader)).EndInit();
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.pnlParent.ResumeLayout(false);
            this.pnlParent.PerformLayout();
            this.pnlSampling.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
