/*
 * Shows scope traces in a chart with a toolbar of acquisition and view buttons, and acts as the
 * view that a TraceController presenter drives. The presenter pushes channels, traces and sample
 * data in through AddChannel, UpdateTrace and the sampling setters, which turn the model objects
 * into ChannelGraphInfo and TraceGraphInfo records and hand them to scopeControl. Toolbar clicks
 * go back out either as presenter calls or as the widget's public events. LoadData must run before
 * most members, because they dereference scopeConfiguration without a check; it also hooks the
 * acquisition events, whose handlers move work onto the UI thread with BeginInvoke. Keep-trace
 * state is spread over the keepTrace and firstRun fields and the configuration's KeepTrace flag
 * and next-active-trace counter, and ManageKeepTrace rotates trace ages across four slots per
 * channel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using RENLAVO.FM;
using GUILibraryInterfaces.Architecture;
using Oscilloscope.Graph;
using Oscilloscope.Graph.Components;
using Oscilloscope.Graph.Data;
using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.IView;
using ScopeGUI.Services;
using ScopePanel.CommonControls;
using ScopePanel.Properties;
using Syncfusion.Windows.Forms.Tools;

namespace ScopePanel.Widgets.Trace
{
    [ToolboxItem(false)]
    public sealed partial class TraceWidget : UserControl, ITraceView, IUICulture
    {
        #region Private Fields
        #region Default Properties
        /// <summary>
        /// Backing value of BorderColor. Setting it through the property also invalidates the
        /// control's bounds.
        /// </summary>
        private Color color = SystemColors.ButtonShadow;
        #endregion //Default Properties 

        /// <summary>
        /// Created in the constructor and filled by SetLanguage. ChangeUICulture runs SetLanguage
        /// again, so the tooltip texts are re-read from Resources.
        /// </summary>
        private readonly ToolTip toolTip;
        /// <summary>
        /// Backing value of ForceTriggerSupported. Its setter also shows or hides the force-trigger
        /// button.
        /// </summary>
        private bool forceTriggerSupported;
        /// <summary>
        /// Mirrors btnKeepTrace.Checked. The KeepTrace setter copies it into scopeConfiguration
        /// once LoadData has run.
        /// </summary>
        private bool keepTrace;
        /// <summary>
        /// Value shown by the remaining-time progress bar, kept within 0..100 by the
        /// RemainingRecordingTime setter.
        /// </summary>
        private int remainingRecordingTime;
        private bool remainingRecordingTimeVisible;
        private bool supportedRemainingRecordingTime;
        /// <summary>
        /// Passed to every DialogService call so that dialogs and message boxes are resolved
        /// through it.
        /// </summary>
        private readonly IKernel kernel;
        /// <summary>
        /// Last duration handed to either public sampling setter. btnMultiView_Click and
        /// PrepareScopeDataAcquisition apply it to the chart again.
        /// </summary>
        private double _samplingDuration;
        /// <summary>
        /// Set only by SetTraceSamplingWindow and used only for SlowScope in
        /// PrepareScopeDataAcquisition, so it stays 0 until that call.
        /// </summary>
        private double _windowSize;
        /// <summary>
        /// Null until LoadData. Dispose and the KeepTrace setter check for null; the other members
        /// assume it is set.
        /// </summary>
        private IScopeConfiguration scopeConfiguration;
        /// <summary>
        /// Must be assigned through ColorManager before AddChannel(TraceData) or
        /// RemoveChannel(string) runs, since both call it directly.
        /// </summary>
        TraceColorManager colorManager = null;
        /// <summary>
        /// True at start and again after every KeepTrace assignment. The next keep-trace run in
        /// ManageKeepTrace only clears it and skips the age rotation.
        /// </summary>
        bool firstRun = true;
        #endregion Private Fields

        #region Public Fields

        /// <summary>
        /// Each event starts with an empty delegate, so it can be raised without a null check even
        /// when nobody subscribes.
        /// </summary>
        public event EventHandler<EventArgs> TraceFullScreenEvent = delegate { };
        public event EventHandler KeepTraceChanged = delegate { };
        public event EventHandler<EventArgs> ShowHelpEvent = delegate { };

        #endregion Public Fields

        #region constructors

        /// <summary>
        /// The kernel is stored before anything else because the comment dialogs need it later.
        /// </summary>
        public TraceWidget(IKernel kernel)
        {
            this.kernel = kernel;
            // InitializeComponent must run before SetLanguage, because the tooltips are attached
            // to the buttons it creates.
            InitializeComponent();
            toolTip = new ToolTip();
            SetLanguage();
            // These handlers use presenter and scopeConfiguration, so chart events that fire
            // before Presenter and LoadData are set would hit null references.
            scopeControl.TraceSelected += scopeTrace_TraceSelected;
            scopeControl.TraceRemoved += scopeTrace_TraceRemoved;
            scopeControl.TraceCommentAdd += scopeTrace_TraceCommentAdd;
            // The designer starts the chart with gridlines off; both are switched on here so the
            // grid button and the chart agree.
            scopeControl.ShowGridlines = true;
            btnShowGrid.Checked = true;
        }


        #endregion constructors

        /// <summary>
        /// Exposes the inner chart for callers that need direct access, such as saving or
        /// configuring it.
        /// </summary>
        public ScopeControl ScopeControl
        {
            get { return scopeControl; }
        }

        /// <summary>
        /// Sets the color manager used for the trace colors
        /// </summary>
        public TraceColorManager ColorManager
        {
            set { colorManager = value; }
        }

        /// <summary>
        /// Show Comment for trace
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void scopeTrace_TraceCommentAdd(object sender, TraceEventArgs args)
        {
            // Searches the model's trace list for the id the chart reported. Only the first match
            // is handled, and the loop is left right after it through break or return.
            foreach (TraceData trace in scopeConfiguration.TraceDataList)
            {
                if (trace.Id.Equals(args.TraceId))
                {
                    // The dialog is seeded with the current comment. A null result means no dialog
                    // could be shown and is reported with the panel-not-defined message.
                    object[] result = DialogService.ShowDialog("AddTraceComment", kernel, trace.Comments);
                    if (result == null)
                    {
                        //log as per exception
                        List<String> errorLogMessage = new List<String>();
                        errorLogMessage.Add(String.Format(Resources.Exception_DialogPanelNotDefined,
                                                          "AddTraceComment"));
                        MsgConf messageConfiguration = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok,
                                                                   Resources.Message_Title_Error);
                        DialogService.DisplayMessageDialogBox(messageConfiguration, kernel, errorLogMessage);
                        break;
                    }

                    // The first result element is expected to be an object array holding the
                    // pressed button's name at index 0 and the comment text at index 1.
                    object[] controlType = result[0] as object[];
                    if (controlType == null)
                        //if the user close the dialog using X 
                        break;
                    // An empty array ends the handling and leaves the comment unchanged.
                    if (controlType.Length == 0)
                        //String.Emty error case
                        break;
                    else
                    {
                        string controlName = controlType[0] as string; ;
                        // Only a button named "OK" stores the text; any other name falls through
                        // to the break and keeps the old comment.
                        if (controlName.Equals("OK"))
                        {
                            // A non-string value at index 1 becomes a null comment because of the
                            // as cast.
                            trace.Comments = (controlType[1] as String);
                            return;
                        }
                    }
                    break;
                }
            }
        }

        #region Properties

        [Browsable(true)]
        // The border color of the control
        public Color BorderColor
        {
            // Stores the color and requests a repaint of the control's bounds area.
            set
            {
                color = value;
                Invalidate(Bounds);
            }
            get
            {
                return color;
            }
        }


        /// <summary>
        /// Sets the Trace Widget Presenter
        /// </summary>
        public TraceController Presenter
        {
            get { return presenter; }
            // The presenter is linked back to this view on assignment, so the value must not be
            // null.
            set
            {
                presenter = value;
                presenter.View = this;
            }
        }

        /// <summary>
        /// Set scope control Display Type
        /// </summary>
        public TraceDisplayType DisplayType
        {
            get { return displayType; }
            // Acts only on a real change, and keeps the toolbar's FFT switch in step: Time to FFT
            // checks it, and FFT to Time unchecks it. Toolbar must be set before this runs.
            set
            {
                if (displayType != value)
                {
                    displayType = value;
                    scopeControl.DisplayType = displayType;
                    //Update FFT(Max Trace) tool button
                    if ((displayType != TraceDisplayType.FFT) && Toolbar.SwitchFftChecked)
                    {
                        Toolbar.SwitchFftChecked = false;
                    }
                    else if (displayType == TraceDisplayType.FFT)
                    {
                        Toolbar.SwitchFftChecked = true;
                    }
                }
            }
        }

        #endregion Properties

        #region Implement ITraceView

        /// <summary>
        /// Adds the specified channel
        /// </summary>
        /// <param name="channelData"></param>
        public void AddChannel(ChannelData channelData)
        {
            //check wether unit is null then assign space(" ") which is the default value in scope.
            //so that the existing behavior is not changed
            string currentUnit = " ";
            // An empty or missing Y-axis label becomes a single space, which is the unit the chart
            // uses by default.
            if (!String.IsNullOrEmpty(channelData.ActiveTraceData.AxisLabelY))
            {
                currentUnit = channelData.ActiveTraceData.AxisLabelY;
            }

            string channelName;
            // The channel is named from caption index 0 and falls back to the parameter id when
            // the caption is empty.
            channelName = channelData.ChannelParamInfo.ParameterCaption(0);
            if (String.IsNullOrEmpty(channelName))
            {
                channelName = channelData.ChannelParamInfo.Id;
            }

            // The channel takes its color and enabled state from the parameter info, unlike
            // AddChannel(TraceData), which draws its color from colorManager.
            ChannelGraphInfo channelGraphInfo = new ChannelGraphInfo(
                channelData.Id, channelName,
                channelData.ActiveTraceData.AxisLabelX, currentUnit,
                channelData.ChannelParamInfo.ChannelColor,
                channelData.ChannelParamInfo.ChannelEnabled);
            // Device name and path are what ChannelParamInfo_UnitChanged later uses to find this
            // channel when its unit changes.
            channelGraphInfo.DeviceName = channelData.ChannelParamInfo.DeviceName;
            channelGraphInfo.ParameterPath = channelData.ChannelParamInfo.Path;

            // The new channel copies the chart's current grid setting, so it follows the grid
            // toggle.
            channelGraphInfo.ShowGridLines = scopeControl.ShowGridlines;
            scopeControl.AddChannel(channelGraphInfo);

            // The active trace is registered as the present run, attached to the channel, then
            // filled with points, and only after that is the chart refreshed and autoscaled.
            TraceGraphInfo traceGraphInfo = new TraceGraphInfo(channelData.ActiveTraceData.Id, channelData.Id,
                                                               TraceAge.present, channelData.ActiveTraceData.Type);
            scopeControl.AddTrace(traceGraphInfo, channelData.Id);
            traceGraphInfo.AddTracePoints(channelData.ActiveTraceData.Data);
            scopeControl.RefreshScopeControl();
            scopeControl.AutoScale();

            //handle UnitChanged event from PSParameterInfo
            channelData.ChannelParamInfo.UnitChanged += ChannelParamInfo_UnitChanged;
        }

        /// <summary>
        /// Subscribed in AddChannel(ChannelData). It passes device name, path and new unit on, so
        /// the chart relabels the matching channel.
        /// </summary>
        void ChannelParamInfo_UnitChanged(object sender, UnitChangedEventArgs e)
        {
            //When source event sender is PSParameterInfo, update unit in pScope
            scopeControl.UpdateUnit(e.DeviceName, e.Path, e.Unit);
        }

        /// <summary>
        /// Adds the specified channel
        /// </summary>
        /// <param name="traceData"></param>
        public void AddChannel(TraceData traceData)
        {
            // Used for traces that have no channel parameter info: the color comes from
            // colorManager, and the name falls back to ParameterId when Name is empty.
            Debug.WriteLine("Scope::TraceWidget::AddChannel()");
            //check wether unit is null then assign space(" ") which is the default value in scope.
            //so that the existing behavior is not changed
            string currentUnit = " ";
            if (!String.IsNullOrEmpty(traceData.AxisLabelY))
            {
                currentUnit = traceData.AxisLabelY;
            }
            // The color is taken and then marked as used, so the next call gets a different one.
            // RemoveChannel(string) releases it again.
            Color channelColor = colorManager.GetUnUsedColor();
            colorManager.SetColorAsUsed(channelColor);
            String channelName = String.IsNullOrEmpty(traceData.Name) ? traceData.ParameterId : traceData.Name;
            ChannelGraphInfo channelGraphInfo = new ChannelGraphInfo(
                traceData.Id, channelName,
                traceData.AxisLabelX, currentUnit,  
                channelColor);

            channelGraphInfo.ShowGridLines = scopeControl.ShowGridlines;
            scopeControl.AddChannel(channelGraphInfo);

            // The trace id also serves as the channel id, which lets RemoveChannel(string) remove
            // the channel by the trace id alone.
            TraceGraphInfo traceGraphInfo = new TraceGraphInfo(traceData.Id, traceData.Id, TraceAge.present, traceData.Type);
            scopeControl.AddTrace(traceGraphInfo, traceData.Id);
            traceGraphInfo.AddTracePoints(traceData.Data);
            scopeControl.RefreshScopeControl();
            // Goes through the public AutoScale so that the debug trace line is written, unlike
            // the other AddChannel overload.
            AutoScale();
        }

        /// <summary>
        /// Clear all trace data points in data buffer
        /// </summary>
        public void ClearDataPoints()
        {
            // Clears the points of every trace but keeps the channels and traces themselves.
            scopeControl.ClearDataPoints();
        }

        /// <summary>
        /// The presenter updates the model first. The keep-trace counter is then reset so the next
        /// run starts from the first slot, and only after that is the chart redrawn.
        /// </summary>
        public void DeleteAllTrace()
        {
            //Model Updates
            presenter.DeleteAllTrace();
            scopeConfiguration.ResetNextActiveTrace();
            scopeControl.RefreshScopeControl();
        }

        /// <summary>
        /// Clear UI traces
        /// </summary>
        public void ClearTraceHMI()
        {
            // Clears the chart's trace display, while the model keeps its data.
            scopeControl.ClearTraceHMI();
        }

        /// <summary>
        /// Clear Trace's Data points
        /// </summary>
        /// <param name="traceId"></param>
        public void ClearDataPoints(string traceId)
        {
            // Clears the points of the one trace with this id.
            scopeControl.ClearDataPoints(traceId);
        }

        /// <summary>
        /// Set required setting for sampling rate and sampling duration
        /// </summary>
        public void SetTraceSampling(double samplingDuration)
        {
            // Stored as well as applied, so later multi-view toggles and acquisition starts can
            // apply the same duration again.
            this._samplingDuration = samplingDuration;
            scopeControl.SetTraceSampling(samplingDuration);
        }

        /// <summary>
        /// Get trace present status of keep trace if it is on.
        /// </summary>
        /// <returns></returns>
        private Boolean IsTracePresentInKeepTrace()
        {
            // Collects the active scope channels that have parameter info, then for each linked
            // channel with parameter info looks for a model channel with the same device name and
            // path. It stops at the first match that has trace data.
            Boolean otherTracePresent = false;
            List<ChannelInfo> channels = scopeConfiguration.ActiveScope.Channels.FindAll(delegate(ChannelInfo c)
            {
                if (c.ChannelParamInfo != null)
                    return true;
                return false;
            });
            for (int channelIdx = 0; channelIdx < scopeConfiguration.ChannelLinkList.Count; channelIdx++)
            {
                if (scopeConfiguration.ChannelLinkList[channelIdx].ChannelParamInfo != null)
                {
                    ChannelInfo isChannelInModel = channels.Find(delegate(ChannelInfo c)
                    {
                        if (c.ChannelParamInfo == null)
                            return true;
                        if (c.DeviceName == scopeConfiguration.ChannelLinkList[channelIdx].ChannelParamInfo.DeviceName &&
                            c.ParameterPath == scopeConfiguration.ChannelLinkList[channelIdx].ChannelParamInfo.Path)
                            return true;
                        return false;
                    });
                    if (isChannelInModel != null)
                    {
                        for (int traceIndex = 0; traceIndex < scopeConfiguration.ChannelLinkList[channelIdx].Traces.Count;
                             traceIndex++)
                        {
                            //make sure that atleast one Data point is available
                            if (scopeConfiguration.ChannelLinkList[channelIdx].Traces[traceIndex] != null &&
                                scopeConfiguration.ChannelLinkList[channelIdx].Traces[0].Data.Count != 0)
                            {
                                otherTracePresent = true;
                                break;
                            }
                        }
                        if (otherTracePresent)
                            break;
                    }
                }
            }
            return otherTracePresent;
        }

        /// <summary>
        /// Set required setting for sampling rate and sampling duration
        /// </summary>
        private void SetTraceSampling()
        {
            // Only updates the stored duration and does not touch the chart. With Duration 2000
            // the result is 2.0; with Duration -1 and Rate 10 it is 50 × 10 / 1000 = 0.5.
            double samplingDuration;
            //SpectrumMeasurement does not has Model
            if (scopeConfiguration.ActiveScope.Sampling.Duration == -1d)
                samplingDuration = 50d * scopeConfiguration.ActiveScope.Sampling.Rate;
            else
                samplingDuration = scopeConfiguration.ActiveScope.Sampling.Duration;
            samplingDuration = samplingDuration / 1000d;
            this._samplingDuration = samplingDuration;
        }

        public void SetTraceSamplingWindow(double windowSize, double duration)
        {
            // Both values are stored so PrepareScopeDataAcquisition can apply them again for
            // SlowScope.
            this._windowSize = windowSize;
            this._samplingDuration = duration;
            scopeControl.SetTraceSamplingWindow(windowSize, duration);
        }

        public void SetTraceDelay(double tDelay)
        {
            // The delay is passed straight to the chart and is not stored here.
            scopeControl.SetTraceDelay(tDelay);
        }

        /// <summary>
        /// Performs Autoscale action in pSCOPE.
        /// </summary>
        public void AutoScale()
        {
            Debug.WriteLine("Scope::TraceWidget::AutoScale()");
            // Fits the chart axes to the data currently loaded.
            scopeControl.AutoScale();
        }

        /// <summary>
        /// Updates the channel
        /// </summary>
        /// <param name="channelData"></param>
        /// <param name="keepTraceActive"></param>
        public void UpdateChannel(ChannelData channelData, bool keepTraceActive)
        {
            // With keep trace on, every trace of the channel is added, and each one's age is its
            // list position cast to TraceAge, so the first trace gets value 0 and the second value
            // 1. The legends are updated afterwards.
            if (keepTraceActive)
            {
                int activeTraceIndex = 0;
                foreach (var traceData in channelData.Traces)
                {
                    TraceGraphInfo traceGraphInfo = new TraceGraphInfo(traceData.Id,
                                                                       channelData.Id, (TraceAge)activeTraceIndex,
                                                                       traceData.Type);
                    traceGraphInfo.AddTracePoints(traceData.Data);
                    scopeControl.AddTrace(traceGraphInfo, channelData.Id);
                    activeTraceIndex++;
                }
                scopeControl.UpdateLegends();
            }
            else
            {
                // Without keep trace, ActiveTrace is read as a 1-based position, and every
                // non-null trace at another position is removed. For example, ActiveTrace 2 with
                // four traces removes positions 1, 3 and 4.
                int activeTraceIndex = 1;
                foreach (var traceData in channelData.Traces)
                {
                    if (channelData.ActiveTrace != activeTraceIndex && traceData != null)
                    {
                        scopeControl.RemoveTrace(traceData.Id);
                    }
                    activeTraceIndex++;
                }
                scopeControl.RefreshScopeControl();
            }
        }

        /// <summary>
        /// Removes the specified channel
        /// </summary>
        /// <param name="channelData"></param>
        public void RemoveChannel(ChannelData channelData)
        {
            // Removes the channel by the channel id of the model object.
            scopeControl.RemoveChannel(channelData.Id);
        }

        /// <summary>
        /// Removes the specified channel
        /// </summary>
        /// <param name="traceId"></param>
        public void RemoveChannel(string traceId)
        {
            // The channel is looked up by trace id first, so its color can be returned to
            // colorManager. If nothing is found, no color is released, but the removal is still
            // requested.
            TraceGraphInfo traceGraphInfo;
            ChannelGraphInfo channelGraphInfo;
            scopeControl.GetChannelAndTraceByTraceId(out traceGraphInfo, out channelGraphInfo, traceId);
            if (channelGraphInfo != null)
            {
                colorManager.SetColorAsUnUsed(channelGraphInfo.Color);
            }
            scopeControl.RemoveChannel(traceId);
        }

        /// <summary>
        /// Changes the color of specified channel
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="channelColor"></param>
        public void ChangeTraceColor(String channelId, Color channelColor)
        {
            // Recolors the channel on the chart only; colorManager is not told.
            scopeControl.SetChannelColor(channelId, channelColor);
        }

        /// <summary>
        /// Shows the specified trace
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="showTrace"></param>
        public void ShowTrace(string channelId, bool showTrace)
        {
            // Shows or hides the whole channel on the chart.
            scopeControl.SetChannelVisibility(channelId, showTrace);
        }

        /// <summary>
        /// Updates the specified trace
        /// </summary>
        /// <param name="traceId"></param>
        /// <param name="data"></param>
        public void UpdateTrace(string traceId, Dictionary<double, double> data)
        {
            //Code for thread safe
            if (InvokeRequired)
            {
                // Calls from another thread are posted to the UI thread and return at once, so the
                // caller does not wait for the update.
                BeginInvoke(new InvokeUpdateTrace(UpdateTrace), new object[] { traceId, data });
                return;
            }

            // FastScope data replaces the trace points and is autoscaled, SlowScope data goes
            // through the chart's UpdateTrace, and any other scope type is ignored.
            if (scopeConfiguration.ActiveScopeType == ScopeType.FastScope)
            {
                UpdateTraceData(traceId, data);
            }
            else if (scopeConfiguration.ActiveScopeType == ScopeType.SlowScope)
            {
                UpdateSlowScopeTrace(traceId, data);
            }
        }

        public void UpdateSlowScopeTrace(string traceId, Dictionary<double, double> data)
        {
            // Legends are refreshed after the data, and no autoscale runs on this path. This
            // method does not switch threads itself.
            scopeControl.UpdateTrace(traceId, data);
            scopeControl.UpdateLegends();
        }

        public void UpdateTraceData(string traceId, Dictionary<double, double> data)
        {
            // The chart's points for the trace are replaced, then the legends are refreshed.
            scopeControl.UpdateTraceData(traceId, data);
            scopeControl.UpdateLegends();
            // The scope-type test matters for direct callers: a SlowScope call updates the data
            // without autoscaling.
            if (scopeConfiguration.ActiveScopeType == ScopeType.FastScope)
            {
                scopeControl.AutoScale();
            }
        }

        public void BeginUpdate()
        {
            // Must be paired with EndUpdate, as the SlowScope rebuild in ScopesStatusManagement
            // does.
            scopeControl.BeginUpdate();
        }

        public void EndUpdate()
        {
            scopeControl.EndUpdate();
        }

        /// <summary>
        /// Changes the trace selection
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="isSelected"></param>
        public void ChangeTraceSelection(String channelId, bool isSelected)
        {
            // Selection is handed to the chart by channel id.
            scopeControl.SelectChannel(channelId);
        }

        /// <summary>
        /// To Hold Model Data
        /// </summary>
        /// <param name="iScopeConfiguration"></param>
        public void LoadData(IScopeConfiguration iScopeConfiguration)
        {
            // Five acquisition handlers are hooked here and unhooked in Dispose.
            scopeConfiguration = iScopeConfiguration;
            scopeConfiguration.Acquisition.RemainingTimeChange += Acquisition_RemainingTimeChange;
            scopeConfiguration.Acquisition.RunChange += Acquisition_RunChange;
            scopeConfiguration.Acquisition.StartEnableChange += Acquisition_StartEnableChange;
            scopeConfiguration.Acquisition.StatusChange += Acquisition_StatusChange;
            scopeConfiguration.Acquisition.StopEnableChange += Acquisition_StopEnableChange;

            // The current acquisition state is copied right away, so the buttons and label are
            // correct before any change event arrives. Keep trace is enabled together with Start.
            StartEnable = scopeConfiguration.Acquisition.StartEnable;
            StopEnable = scopeConfiguration.Acquisition.StopEnable;
            btnKeepTrace.Enabled = scopeConfiguration.Acquisition.StartEnable;
            lblRecordingStatus.Text = scopeConfiguration.Acquisition.Status;
        }

        /// <summary>
        /// Senders other than ScopeAcquisition are ignored. Off the UI thread, the value is read
        /// from the model when the posted delegate runs, not when the event fired.
        /// </summary>
        void Acquisition_StopEnableChange(object sender, EventArgs e)
        {
            ScopeAcquisition scopeAcquisitionModel = sender as ScopeAcquisition;
            if (scopeAcquisitionModel != null)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new MethodInvoker(delegate
                    {
                        StopEnable = scopeAcquisitionModel.StopEnable;
                    }));
                }
                else
                {
                    StopEnable = scopeAcquisitionModel.StopEnable;
                }
            }
        }

        /// <summary>
        /// Copies the model's status text into the recording-status label, on the UI thread.
        /// </summary>
        void Acquisition_StatusChange(object sender, EventArgs e)
        {
            ScopeAcquisition scopeAcquisitionModel = sender as ScopeAcquisition;
            if (scopeAcquisitionModel != null)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new MethodInvoker(delegate
                    {
                        AcquisitionStatus = scopeAcquisitionModel.Status;
                    }));
                }
                else
                {
                    AcquisitionStatus = scopeAcquisitionModel.Status;
                }
            }
        }

        /// <summary>
        /// Mirrors the model's StartEnable on the start button, on the UI thread.
        /// </summary>
        void Acquisition_StartEnableChange(object sender, EventArgs e)
        {
            ScopeAcquisition scopeAcquisitionModel = sender as ScopeAcquisition;
            if (scopeAcquisitionModel != null)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new MethodInvoker(delegate
                    {
                        StartEnable = scopeAcquisitionModel.StartEnable;
                    }));
                }
                else
                {
                    StartEnable = scopeAcquisitionModel.StartEnable;
                }
            }
        }

        /// <summary>
        /// The start button is enabled only while the acquisition is not running: Run true disables
        /// it.
        /// </summary>
        void Acquisition_RunChange(object sender, EventArgs e)
        {
            ScopeAcquisition scopeAcquisitionModel = sender as ScopeAcquisition;
            if (scopeAcquisitionModel != null)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new MethodInvoker(delegate
                    {
                        StartEnable = !scopeAcquisitionModel.Run;
                    }));
                }
                else
                {
                    StartEnable = !scopeAcquisitionModel.Run;
                }
            }
        }

        /// <summary>
        /// The remaining time is truncated to int, and a 100 that arrives while the bar shows 0
        /// keeps it at 0. For example: 0 and 100.0 give 0, 40 and 100 give 100, 37.9 gives 37.
        /// </summary>
        void Acquisition_RemainingTimeChange(object sender, EventArgs e)
        {
            ScopeAcquisition scopeAcquisitionModel = sender as ScopeAcquisition;
            if (scopeAcquisitionModel != null)
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new MethodInvoker(delegate
                    {
                        RemainingRecordingTime = (RemainingRecordingTime == 0
                            && (int)scopeAcquisitionModel.RemainingTime == 100)
                            ? 0
                            : (int)scopeAcquisitionModel.RemainingTime;

                    }));
                }
                else
                {
                    RemainingRecordingTime = (RemainingRecordingTime == 0 
                        && (int)scopeAcquisitionModel.RemainingTime == 100)
                        ? 0 
                        : (int)scopeAcquisitionModel.RemainingTime;
                }
            }
        }


        /// <summary>
        /// Sets the Tooltips for the SCOPE Buttons
        /// </summary>
        private void SetLanguage()
        {
            // The texts are read from Resources on every call, so calling it after a culture
            // change picks up the new strings.
            toolTip.SetToolTip(btnKeepTrace, Resources.Tooltip_Command_Trace_KeeTrace);
            toolTip.SetToolTip(btnFullScreen, Resources.Tooltip_Command_Trace_ToggleFullScreen);
            toolTip.SetToolTip(btnShowGrid, Resources.Tooltip_Command_Trace_ToggleGridLine);
            toolTip.SetToolTip(btnMultiView, Resources.Tooltip_Command_Trace_ToggleMultiView);
            toolTip.SetToolTip(btnStartTrace, Resources.Tooltip_Command_Trace_StartTrace);
            toolTip.SetToolTip(btnStopTrace, Resources.Tooltip_Command_Trace_StopTrace);
            toolTip.SetToolTip(btnForceTrigger, Resources.Tooltip_Command_Trace_ForceTrigger);
            toolTip.SetToolTip(lblRecordingStatus, Resources.Tooltip_Command_TraceRecordingStatus);
            toolTip.SetToolTip(pbRemainingTime, Resources.Tooltip_Command_Trace_RemainingTimeStatus);
        }

        /// <summary>
        /// TraceRemoved Event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void scopeTrace_TraceRemoved(object sender, TraceEventArgs args)
        {
            // With keep trace on, the loop checks whether the removed id is the first trace of a
            // channel whose active trace is above zero.
            Boolean removePrimaryTrace = false;
            if (KeepTrace)
            {
                for (int channelIdx = 0; channelIdx < scopeConfiguration.ChannelLinkList.Count; channelIdx++)
                {
                    if (scopeConfiguration.ChannelLinkList[channelIdx].ActiveTrace > 0)
                    {
                        if (scopeConfiguration.ChannelLinkList[channelIdx].Traces[0].Id == args.TraceId)
                        {
                            removePrimaryTrace = true;
                            break;
                        }
                    }
                }
            }
            // The deletion itself is passed to the presenter by trace id.
            presenter.TraceDeleted(args.TraceId);
        }

        /// <summary>
        /// Show warning
        /// </summary>
        private void ShowWarning()
        {
            // Builds a single-line information box with the cannot-delete-primary text and shows
            // it through DialogService.
            List<String> errorLogMessage = new List<String>();
            errorLogMessage.Add(Resources.CANNOT_DELETE_PRIMARY_TRACE);
            MsgConf messageConfiguration = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok,
                                                       Resources.CANNOT_DELETE_PRIMARY_TRACE_TITLE);
            DialogService.DisplayMessageDialogBox(messageConfiguration, kernel, errorLogMessage);
        }

        /// <summary>
        /// TraceSelected Event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        void scopeTrace_TraceSelected(object sender, TraceEventArgs args)
        {
            // Forwards the chart's selection to the presenter with both the channel id and the
            // trace id.
            presenter.SelectTrace(args.ChannelId, args.TraceId);
        }        

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base painting runs first, then a 1-pixel gray rounded border with radius 5 is
            // drawn. Width - 1 and Height - 1 keep the right and bottom edges inside the client
            // area; the border is skipped in the designer.
            base.OnPaint(e);
            if(!DesignMode)
            DrawRoundRect(e.Graphics, new Pen(Color.Gray, 1), 0, 0, Width - 1, Height - 1, 5);
        }

        private void DrawRoundRect(Graphics g, Pen p, float x, float y, float width, float height, float radius)
        {
            // Traces the outline clockwise from the top edge, with one 90-degree arc of diameter 2
            // × radius at each corner. For width 199 and radius 5, the top line runs from 5 to 189
            // and the top-right arc spans 189 to 199.
            GraphicsPath gp = new GraphicsPath();
            gp.AddLine(x + radius, y, x + width - (radius * 2), y);
            gp.AddArc(x + width - (radius * 2), y, radius * 2, radius * 2, 270, 90);
            gp.AddLine(x + width, y + radius, x + width, y + height - (radius * 2));
            gp.AddArc(x + width - (radius * 2), y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
            gp.AddLine(x + width - (radius * 2), y + height, x + radius, y + height);
            gp.AddArc(x, y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
            gp.AddLine(x, y + height - (radius * 2), x, y + radius);
            gp.AddArc(x, y, radius * 2, radius * 2, 180, 90);
            // CloseFigure joins the last arc back to the start of the top line. The path is
            // disposed once it has been drawn.
            gp.CloseFigure();
            g.DrawPath(p, gp);
            gp.Dispose();
        }

        /// <summary>
        /// Toggle grid display
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShowGrid_Click(object sender, EventArgs e)
        {
            // Flips the chart's gridlines. Channels added later copy this state in AddChannel.
            scopeControl.ShowGridlines = !scopeControl.ShowGridlines;
        }

        /// <summary>
        /// Toggle Multi view functionality
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMultiView_Click(object sender, EventArgs e)
        {
            // The four view buttons are disabled while the chart switches layout and then get back
            // their earlier Enabled values, so buttons that were already disabled stay disabled.
            Boolean multiview = btnMultiView.Enabled;
            Boolean keeptrace = btnKeepTrace.Enabled;
            Boolean fullscreen = btnFullScreen.Enabled;
            Boolean showgrid = btnShowGrid.Enabled;
            btnMultiView.Enabled = false;
            btnKeepTrace.Enabled = false;
            btnFullScreen.Enabled = false;
            btnShowGrid.Enabled = false;
            scopeControl.AllowMultiview = !scopeControl.AllowMultiview;
            // For FastScope, the stored sampling duration is applied again after the switch.
            if (scopeConfiguration.ActiveScopeType == ScopeType.FastScope)
            {
                scopeControl.SetTraceSampling(_samplingDuration);
            }
            btnMultiView.Enabled = multiview;
            btnKeepTrace.Enabled = keeptrace;
            btnFullScreen.Enabled = fullscreen;
            btnShowGrid.Enabled = showgrid;
        }

        /// <summary>
        /// Toggle Full screen functionality
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFullScreen_Click(object sender, EventArgs e)
        {
            // Only raises the event; the subscriber decides how full screen is entered or left.
            TraceFullScreenEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Invoke Force trigger. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnForceTrigger_Click(object sender, EventArgs e)
        {
            // Force trigger is handled entirely by the presenter.
            presenter.ForceTrigger();
        }

        /// <summary>
        /// Stopping data acquisition
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStopTrace_Click(object sender, EventArgs e)
        {
            // Stopping goes straight to the presenter, and the button states then follow the
            // acquisition events.
            presenter.StopDataAcquisition();
        }

        /// <summary>
        /// Start Data Acquisition
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStartTrace_Click(object sender, EventArgs e)
        {
            // Start goes to the presenter's prepare step rather than directly to
            // StartDataAcquisition.
            presenter.PrepareStartDataAcquisition();
        }

        /// <summary>
        /// PrepareScopeDataAcquisition
        /// </summary>
        public void PrepareScopeDataAcquisition()
        {
            // If (Keep Trace Active)
            if (scopeConfiguration.KeepTrace)
            {
                //Conceptual Code
                if (presenter.ScopeConfiguration.ActiveScopeType == ScopeType.FastScope)
                {
                    // With keep trace on, the existing traces stay and only the time axis is set
                    // again: FastScope uses the duration alone, SlowScope uses the window and the
                    // duration.
                    scopeControl.SetTraceSampling(_samplingDuration);
                }
                    //spectrum Code
                else if (presenter.ScopeConfiguration.ActiveScopeType == ScopeType.SlowScope)
                {
                    scopeControl.SetTraceSamplingWindow(_windowSize, _samplingDuration);
                }
            }
            else
            {
                // Without keep trace, ResetActiveTraces runs first, and then the same sampling
                // step follows.
                ResetActiveTraces();
                //Conceptual Code
                if (presenter.ScopeConfiguration.ActiveScopeType == ScopeType.FastScope)
                {
                    scopeControl.SetTraceSampling(_samplingDuration);
                }
                    //spectrum Code
                else if (presenter.ScopeConfiguration.ActiveScopeType == ScopeType.SlowScope)
                {
                    // Set the time range for the signal trace
                    scopeControl.SetTraceSamplingWindow(_windowSize, _samplingDuration);
                }
            }
            // Acquisition starts only after the time axis is set. For scope types that are neither
            // FastScope nor SlowScope, no sampling is applied before the start.
            presenter.StartDataAcquisition();
        }

        /// <summary>
        /// Increment active trace
        /// </summary>
        public void ManageKeepTrace()
        {
            // Does nothing unless the configuration's keep-trace flag is set. The parameter
            // settings model is updated before any rotation.
            if (scopeConfiguration.KeepTrace)
            {
                scopeConfiguration.ActiveScope.SettingsData.UpdateParameterSettingsModel();
                //Skip 1st run Trace Age update as 1st channel colors are not changed. need to keep track of it 
                if (!firstRun)
                {
                    foreach (ChannelData channelData in scopeConfiguration.ChannelLinkList)
                    {
                        if (channelData.ChannelParamInfo != null)
                        {
                            // The post-increment keeps the previous slot in oldTrace while
                            // ActiveTrace moves on one. The chart is told about both numbers
                            // first.
                            int oldTrace = channelData.ActiveTrace++;
                            scopeControl.UpdateTraceAge(channelData.Id, oldTrace, channelData.ActiveTrace);
                            try
                            {
                                // The active slot becomes present, the slot before it thirdRun,
                                // two before fourthRun, and three before fifthRun, counting
                                // backward with wrap. For ActiveTrace 2: trace 1 present, trace 0
                                // third, trace 3 fourth, trace 2 fifth. Values outside 1..4 match
                                // no case.
                                switch (channelData.ActiveTrace)
                                {
                                    case 1:
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[0].Id,
                                                                    TraceAge.present);
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[1].Id,
                                                                    TraceAge.fifthRun);
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[2].Id,
                                                                    TraceAge.fourthRun);
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[3].Id,
                                                                    TraceAge.thirdRun);
                                        break;
                                    case 2:
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[0].Id,
                                                                    TraceAge.thirdRun);
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[1].Id,
                                                                    TraceAge.present);
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[2].Id,
                                                                    TraceAge.fifthRun);
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[3].Id,
                                                                    TraceAge.fourthRun);
                                        break;
                                    case 3:
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[0].Id,
                                                                    TraceAge.fourthRun);
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[1].Id,
                                                                    TraceAge.thirdRun);
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[2].Id,
                                                                    TraceAge.present);
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[3].Id,
                                                                    TraceAge.fifthRun);
                                        break;
                                    case 4:
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[0].Id,
                                                                    TraceAge.fifthRun);
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[1].Id,
                                                                    TraceAge.fourthRun);
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[2].Id,
                                                                    TraceAge.thirdRun);
                                        scopeControl.UpdateTraceAge(channelData.Id, channelData.Traces[3].Id,
                                                                    TraceAge.present);
                                        break;
                                }
                            }
                            catch (Exception e)
                            {
                                // A channel with fewer than four traces throws on the index; the
                                // exception is only logged, and the next channel is still
                                // processed.
                                Debug.WriteLine("Scope::ManageKeepTrace()::Exception=" + e.Message);
                            }
                        }
                    }
                }
                else
                {
                    // The first keep-trace run after KeepTrace was set only clears the flag and
                    // leaves the ages as they are.
                    firstRun = false;
                }
                // The configuration's counter advances on every keep-trace run, including the
                // first one that skipped the rotation.
                scopeConfiguration.IncrementNextActiveTrace();
            }
        }

        /// <summary>
        /// Set active trace to default trace for pSCOPE
        /// </summary>
        private void ResetActiveTraces()
        {
            foreach (ChannelData channelData in scopeConfiguration.ChannelLinkList)
            {
                if (channelData.ChannelParamInfo != null)
                {
                }
            }
        }

        public void ResetTraceAge(ChannelData channelData)
        {
            // Clears the chart's fifth-trace flag and moves the channel's age from slot 0 to slot
            // 1 through the integer overload.
            scopeControl.FifthTraceReached = false;
            scopeControl.UpdateTraceAge(channelData.Id, 0, 1);            
        }

        internal void CopyTraceImage(String fileName, System.Drawing.Imaging.ImageFormat imgFormat)
        {
            // Saves the chart image to the given file in the requested image format.
            scopeControl.SaveTraceImage(fileName, imgFormat);
        }

        private void btnKeepTrace_Click(object sender, EventArgs e)
        {
            // Goes through the property, so the button, the event, firstRun and the model all
            // follow the change.
            KeepTrace = !KeepTrace;
        }

        #endregion

        /// <summary>
        /// Must be set before DisplayType changes or state updates, because both use it without a
        /// null check.
        /// </summary>
        public Tools Toolbar
        {
            get; 
            set;
        }

        #region Iview

        /// <summary>
        /// Flag for checking and set state for Full Screen button
        /// </summary>
        public Boolean TraceFullScreenEnabled
        {
            // Always reports full screen as available.
            get { return true; }
        }

        /// <summary>
        /// Set Or Get Acquisition Status in Recording Status Of Control Panel
        /// </summary>
        public String AcquisitionStatus
        {
            // Reads and writes the recording-status label directly; this is not marshalled to the
            // UI thread.
            get { return lblRecordingStatus.Text; }
            set { lblRecordingStatus.Text = value; }
        }

        /// <summary>
        /// Set Or Get Start Button status from the Control Panel
        /// </summary>
        public Boolean StartEnable
        {
            // Reads and writes the start button's Enabled state. The acquisition handlers set it
            // on the UI thread.
            get { return btnStartTrace.Enabled; }
            set { btnStartTrace.Enabled = value; }
        }

        /// <summary>
        /// Set Or Get Stop Button status from Control Panel
        /// </summary>
        public Boolean StopEnable
        {
            // Reads and writes the stop button's Enabled state.
            get { return btnStopTrace.Enabled; }
            set { btnStopTrace.Enabled = value; }
        }

        /// <summary>
        /// Set Or Get Force Trigger Button status from Control Panel
        /// </summary>
        public Boolean ForceTriggerStartEnable
        {
            // Reads and writes the force-trigger button's Enabled state.
            get { return btnForceTrigger.Enabled; }
            set { btnForceTrigger.Enabled = value; }
        }

        /// <summary>
        /// Sets Or Gets Force Trigger Button Visibility status from Control Panel
        /// </summary>
        public Boolean IsForceTriggerSupported
        {
            // Sets Visible directly, unlike ForceTriggerSupported, which marshals to the UI thread
            // first.
            get { return btnForceTrigger.Visible; }
            set { btnForceTrigger.Visible = value; }
        }

        /// <summary>
        /// Sets or Gets the remaining time for recording.
        /// </summary>
        public int RemainingRecordingTime
        {
            get { return remainingRecordingTime; }
            set
            {
                // Values outside 0..100 are dropped without notice, so 120 or -1 leave the bar as
                // it was. An equal value skips the repaint.
                if (value >= 0 && value <= 100)
                {
                    if (remainingRecordingTime != value)
                    {
                        remainingRecordingTime = value;
                        Debug.WriteLine("TraceWidget: RemainingRecordingTime - " + value);
                        pbRemainingTime.Value = remainingRecordingTime;
                        // Refresh repaints the bar at once instead of waiting for the next paint
                        // cycle.
                        pbRemainingTime.Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// Sets Or Gets visibility of remaining time progress bar.
        /// </summary>   
        public bool RemainingRecordingTimeVisible
        {
            get { return remainingRecordingTimeVisible; }
            set
            {
                // Shows or hides the progress bar; UpdateButtonStatus sets this for each scope
                // state.
                remainingRecordingTimeVisible = value;
                pbRemainingTime.Visible = remainingRecordingTimeVisible;
            }
        }
        /// <summary>
        /// Sets Or Gets supported Remaining Recording Time.
        /// </summary>   
        public bool SupportedRemainingRecordingTime
        {
            get { return supportedRemainingRecordingTime; }
            set
            {
                // Without a known remaining time, the bar switches to a marquee at speed 30.
                // Otherwise it shows blocks; the designer starts it as blocks with speed 100.
                supportedRemainingRecordingTime = value;
                if (!supportedRemainingRecordingTime)
                {
                    pbRemainingTime.Style = ProgressBarStyle.Marquee;
                    pbRemainingTime.MarqueeAnimationSpeed = 30;
                }
                else
                {
                    pbRemainingTime.Style = ProgressBarStyle.Blocks;
                }
            }
        }

        private delegate void InvokeSetForceTriggerVisible(bool isVisible);
        /// <summary>
        /// Signature used by UpdateTrace to post itself to the UI thread.
        /// </summary>
        private delegate void InvokeUpdateTrace(string traceId, Dictionary<double, double> data);

        void SetForceTriggerVisible(bool isVisible)
        {
            // Uses Invoke, so a caller on another thread waits until the button's visibility is
            // set.
            if (InvokeRequired)
            {
                InvokeSetForceTriggerVisible invokeable = new InvokeSetForceTriggerVisible(SetForceTriggerVisible);
                this.Invoke(invokeable, new object[] { isVisible });
            }
            else
            {
                btnForceTrigger.Visible = isVisible;
            }
        }
        /// <summary>
        /// Sets Or Gets supported ForceTrigger.
        /// </summary>
        public bool ForceTriggerSupported
        {
            get { return forceTriggerSupported; }
            set
            {
                // The flag is stored and the button's visibility set on the UI thread.
                forceTriggerSupported = value;
                SetForceTriggerVisible(value);  
            }
        }

        /// <summary>
        /// For holding Keep Trace Model value
        /// </summary>
        public Boolean KeepTrace
        {
            get { return keepTrace; }
            set
            {
                // Runs even when the value is unchanged: it updates the button, raises
                // KeepTraceChanged and sets firstRun again. Turning keep trace off also resets the
                // next-active-trace counter.
                keepTrace = value;
                btnKeepTrace.Checked = value;
                KeepTraceChanged(this, EventArgs.Empty);
                firstRun = true;
                if(scopeConfiguration != null)
                {
                    scopeConfiguration.Acquisition.KeepTrace = keepTrace;
                    scopeConfiguration.KeepTrace = keepTrace;
                    if (!keepTrace)
                        scopeConfiguration.ResetNextActiveTrace();
                }
            }
        }

        private ScopeStates scopesStatusManagement;
        /// <summary>
        /// Previous state, captured by the ScopesStatusManagement setter before it stores the new
        /// one.
        /// </summary>
        private ScopeStates lastScopeState;
        private TraceController presenter;
        private TraceDisplayType displayType;

        /// <summary>
        /// Sets Or Gets Scopes State
        /// </summary>
        public ScopeStates ScopesStatusManagement
        {
            get { return scopesStatusManagement; }
            set
            {
                // The previous state is saved before the new one is stored and pushed to the
                // chart.
                lastScopeState = scopesStatusManagement;
                scopesStatusManagement = value;
                scopeControl.ScopesStatusManagement = scopesStatusManagement;
                // In case of switching from Measurement state to pause State, we have to
                // 1. remove data points and update with trace's data points
                // 2. AutoScale the Trace
                if (scopeConfiguration.ActiveScopeType == ScopeType.SlowScope
                    && lastScopeState == ScopeStates.TRIGGERING)
                {
                    Debug.WriteLine("Scope::Clear, Update n Auto Scale Trace");
                    scopeControl.BeginUpdate();
                    scopeControl.ClearDataPoints();
                    foreach (var trace in scopeConfiguration.TraceDataList)
                    {
                        scopeControl.UpdateTraceData(trace.Id, trace.Data);
                    }
                    scopeControl.AutoScale();
                    scopeControl.EndUpdate();
                }

                // Button states follow every assignment, including one with an unchanged value.
                UpdateButtonStatus();
            }
        }

        /// <summary>
        /// Update Button status state of different button based on the State.
        /// </summary>
        private void UpdateButtonStatus()
        {
            // Keep trace, multi-view and cursors are enabled only in STOPPED. This overrides the
            // keep-trace state that LoadData set from StartEnable.
            btnKeepTrace.Enabled = (scopesStatusManagement == ScopeStates.STOPPED) ? true : false;
            btnMultiView.Enabled = (scopesStatusManagement == ScopeStates.STOPPED) ? true : false;
            Toolbar.CursorEnabled = (scopesStatusManagement == ScopeStates.STOPPED) ? true : false;
            // The progress bar is visible only in TRIGGERING. WAITING and TRIGGERING also turn off
            // delete-all on the chart, and states without a case leave the bar as it was.
            switch (scopesStatusManagement)
            {
                case ScopeStates.READY:
                    RemainingRecordingTimeVisible = false;
                    break;
                case ScopeStates.STOPPED:
                    RemainingRecordingTimeVisible = false;
                    scopeControl.RefreshScopeControl();
                    break;
                case ScopeStates.WAITING:
                    RemainingRecordingTimeVisible = false;
                    scopeControl.DisableDeleteAllTrace();
                    break;
                case ScopeStates.TRIGGERING:
                    RemainingRecordingTimeVisible = true;
                    scopeControl.DisableDeleteAllTrace();
                    break;
            }
        }

        /// <summary>
        /// Lets other code set the first-run skip of ManageKeepTrace again or read it.
        /// </summary>
        public bool FirstRun
        {
            get { return firstRun; }
            set { firstRun = value; }
        }

        #endregion

        #region IUICulture members
        /// <summary>
        /// Changes the language of the control
        /// </summary>
        /// <param name="newCulture"></param>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            // The tooltips are refreshed first. Then each top-level control gets its resources by
            // name, and the whole subtree below it is walked by ChangeCulture.
            SetLanguage();
            ComponentResourceManager resources = new ComponentResourceManager(this.GetType());
            foreach (Control control in this.Controls)
            {
                resources.ApplyResources(control, control.Name, newCulture);
                // A top-level control that implements IUICulture gets both the resource pass and
                // its own culture change.
                if (control is IUICulture)
                {
                    (control as IUICulture).ChangeUICulture(newCulture);
                }
                ChangeCulture(control, resources, newCulture);
            }
            // The widget's own resources, stored under "$this", are applied last, after all of its
            // children.
            resources.ApplyResources(this, "$this", newCulture);
        }
        
        /// <summary>
        /// The changed culture for controls
        /// </summary>
        /// <param name="control1"></param>
        /// <param name="resources"></param>
        /// <param name="newCulture"></param>
        void ChangeCulture(Control control1, ComponentResourceManager resources, CultureInfo newCulture)
        {
            // Walks depth first. Children that implement IUICulture handle their own culture and
            // skip ApplyResources, but their descendants are still visited.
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
                        // An exception from ApplyResources is dropped, and the walk goes on with
                        // the next child.
                        resources.ApplyResources(control, control.Name, newCulture);
                    }
                    catch
                    {

                    }
                }
                ChangeCulture(control, resources, newCulture);
            }
        }
        #endregion

        public void SuspendUI()
        {
            //Suspend Layout
            this.SuspendLayout();
        }

        public void ResumeUI()
        {
            //Resume Layout
            this.ResumeLayout();
        }

        public void AddTraceComment()
        {
            Boolean result; 
            TraceGraphInfo traceGraphInfo;
            ChannelGraphInfo channelGraphInfo;
            // Works on the chart's current selection, and goes on only when both the trace and its
            // channel are returned.
            result = scopeControl.GetChannelAndTraceSelected(out traceGraphInfo, out channelGraphInfo);
            if (result)
            {
                if (traceGraphInfo != null && channelGraphInfo != null)
                {
                    // The model trace is found by the chart trace's id; when there is none,
                    // nothing happens.
                    TraceData traceData = scopeConfiguration.GetTraceData(traceGraphInfo.Id);
                    if (traceData != null)
                    {
                        // Follows the same dialog result layout as scopeTrace_TraceCommentAdd: a
                        // null result is reported, and a missing or empty array ends the method.
                        object[] resultObj = DialogService.ShowDialog("AddTraceComment", kernel, traceData.Comments);
                        if (resultObj == null)
                        {
                            //log as per exception
                            List<String> errorLogMessage = new List<String>();
                            errorLogMessage.Add(String.Format(Resources.Exception_DialogPanelNotDefined, "AddTraceComment"));
                            MsgConf messageConfiguration = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Resources.Message_Title_Error);
                            DialogService.DisplayMessageDialogBox(messageConfiguration, kernel, errorLogMessage);
                            return;
                        }

                        object[] controlType = resultObj[0] as object[];
                        if (controlType == null)
                            //if the user close the dialog using X 
                            return;
                        if (controlType.Length == 0)
                            //String.Emty error case
                            return;
                        else
                        {
                            string controlName = controlType[0] as string; ;
                            // Writing the literal first lets a null button name simply fail the
                            // test.
                            if ("OK".Equals(controlName))
                            {
                                traceData.Comments = (controlType[1] as String);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Launch Scope Help
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            // Passes the original sender and arguments on to help subscribers.
            ShowHelpEvent(sender, e);
        }

        /// <summary>
        /// Forces the splitter to repaint after Full screen is Exited.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The base handler is posted to run after the current message, so SizeChanged
            // subscribers see it later. Before the handle exists, the base handler is not called
            // at all.
            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new MethodInvoker(delegate
                                                       {
                                                           base.OnSizeChanged(e);
                                                       }));
            }
        }

    }
}
