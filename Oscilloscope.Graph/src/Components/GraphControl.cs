/*
 * Displays oscilloscope traces on a Syncfusion chart, giving each measurement unit one vertical
 * axis that is shared and reference-counted by every series with that unit. SeriesAdd,
 * SeriesRemove and SeriesClear keep axisList and axesCount in step with the chart's Axes
 * collection. Hover tooltips use two timers: MouseMove restarts a one-second delay, ToolTipTick
 * hit-tests the cursor and shows the value, and a five-second timer hides it again. A click on a
 * series records its index, and the context menu and its items read that index to raise
 * TraceSelected, TraceCommentAdd or TraceRemove. Cleanup runs through a Disposer in the components
 * container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.Serialization;

using Oscilloscope.Graph.Data;
using Oscilloscope.Graph.Properties;

using ScopeGUI;

using Syncfusion.Drawing;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Chart;

namespace Oscilloscope.Graph.Components
{
    /// <summary>
    /// Event data pairing a tool name with an enabled flag; both values are fixed once the
    /// constructor has run.
    /// </summary>
    public class ToolEnabledEventArgs : EventArgs
    {
        public ToolEnabledEventArgs(string name, bool enabled)
        {
            Name = name;
            Enabled = enabled;
        }

        public string Name { get; private set; }

        public bool Enabled { get; private set; }
    }

    /// <summary>
    /// Event data pairing a tool name with a checked flag; both values are fixed once the
    /// constructor has run.
    /// </summary>
    public class ToolCheckedEventArgs : EventArgs
    {
        public ToolCheckedEventArgs(string name, bool c)
        {
            Name = name;
            Checked = c;
        }

        public string Name { get; private set; }

        public bool Checked { get; private set; }
    }

    /// <summary>
    /// Chart control that owns the per-unit Y axes, the hover tooltip and the trace context menu;
    /// ToolboxItem(false) keeps it out of the designer toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public class GraphControl : ChartControl
    {
        /// <summary>
        /// Sentinel in clickedSeriesIndex meaning no series is selected; a clicked region whose
        /// SeriesIndex equals it is ignored.
        /// </summary>
        private const int INVALID_REGION_INDEX = -1;
        /// <summary>
        /// Per unit, the number of series now sharing that unit's axis; its keys are added and
        /// removed together with axisList.
        /// </summary>
        private readonly Dictionary<string, int> axesCount = new Dictionary<string, int>();
        private readonly Dictionary<string, ChartAxis> axisList = new Dictionary<string, ChartAxis>();
        private readonly Color _GridColor = Color.FromArgb(192,192,255);
        private bool allowGridView;
        /// <summary>
        /// Set by GraphControl_ChartRegionClick and read by the context-menu handlers; while it is
        /// -1 the menu will not open.
        /// </summary>
        private int clickedSeriesIndex = -1;
        private System.ComponentModel.IContainer components = null;
        private ContextMenuStrip graphContextMenu;
        /// <summary>
        /// Last seen cursor position, so repeated MouseMove events at the same point do not restart
        /// the hover timer.
        /// </summary>
        private Point m_lastMousePoint = Point.Empty;
        private ToolTipAdv m_toolTip;

        /// <summary>
        /// Hover delay before the tooltip appears (1000 ms); it is disabled again once the popup
        /// shows.
        /// </summary>
        private Timer m_toolTipTimer;
        /// <summary>
        /// Auto-hide timer (5000 ms), enabled only while the popup is visible.
        /// </summary>
        private Timer m_toolTipTimer_Stop;
        /// <summary>
        /// True while the custom popup is shown; every hide path checks it first.
        /// </summary>
        private bool m_toolTip_Visible;
        private ToolStripMenuItem toolStripAddTraceComment;
        private ToolStripMenuItem toolStripDeleteTrace;
        private Color xAxisColor;

        public GraphControl() : base(false)
        {
            InitializeComponent();

            // Turns on Syncfusion's rendering-performance options, which suits charts holding many
            // points.
            this.ImprovePerformance = true;
            this.NeedPerformance = true;
            this.DropSeriesPoints = true;

            this.ChartRegionClick += GraphControl_ChartRegionClick;
            this.MouseMove += GraphControl_MouseMove;
            this.MouseDown += GraphControl_MouseDown;
            this.MouseLeave += GraphControl_MouseLeave;
            this.PrimaryXAxis.DimensionsChanged += PrimaryXAxis_DimensionsChanged;

            // The chart's own tooltips are off because ToolTipTick shows a custom popup built from
            // the per-unit axes.
            this.ShowToolTips = false;

            xAxisColor = Color.Black;

            // Tool tip:
            m_toolTip = new ToolTipAdv(this)
                            {
                                BackgroundColor = new BrushInfo(SystemColors.Info),
                                ForeColor = SystemColors.InfoText,
                                BorderStyle = BorderStyle.FixedSingle
                            };

            m_toolTipTimer = new Timer {Interval = 1000};
            m_toolTipTimer.Tick += ToolTipTick;
            m_toolTipTimer_Stop = new Timer {Interval = 5000};
            m_toolTipTimer_Stop.Tick += ToolTipStopTick;

            // InitializeComponent has already created components, so the Disposer joins the same
            // container that Dispose disposes, and OnDispose runs then.
            if (components == null) components = new Container();

            components.Add(new Disposer(OnDispose));

            // The primary Y axis stays hidden; visible Y axes come from SeriesAdd, one per unit.
            PrimaryYAxis.IsVisible = false;
            PrimaryXAxis.GridLineType.ForeColor = _GridColor;
        }

        [Category("Scope Graph Component")]
        [Browsable(true)]
        public event EventHandler<TraceEventArgs> TraceRemove;

        [Category("Scope Graph Component")]
        [Browsable(true)]
        public event EventHandler<TraceEventArgs> TraceCommentAdd;

        [Category("Scope Graph Component")]
        [Browsable(true)]
        public event EventHandler<TraceEventArgs> TraceSelected;

        /// <summary>
        /// Toggles the grid on the X axis only; Y axes keep their own grid settings.
        /// </summary>
        [Category("Scope Graph Component")]
        [Browsable(true)]
        public bool AllowGridView
        {
            get { return allowGridView; }
            set
            {
                allowGridView = value;
                PrimaryXAxis.DrawGrid = allowGridView;
            }
        }

        /// <summary>
        /// The getter reads the Y axis style only, while the setter applies the value to both
        /// primary axes.
        /// </summary>
        [Category("Scope Graph Component")]
        [Browsable(true)]
        public DashStyle DashStyle
        {
            get => PrimaryYAxis.GridLineType.DashStyle;
            set
            {
                PrimaryYAxis.GridLineType.DashStyle = value;
                PrimaryXAxis.GridLineType.DashStyle = value;
            }
        }

        [Category("Scope Graph Component")]
        [Browsable(true)]
        public Color GraphBackgroundColor
        {
            get => ChartInterior.BackColor;
            // Replaces the whole interior brush with a solid brush of the given colour.
            set => ChartInterior = new BrushInfo(value);
        }

        [Category("Scope Graph Component")]
        [Browsable(true)]
        public double YAxisMaxValue { get; set; }

        /// <summary>
        /// Repaints the axis line only when the colour actually changes.
        /// </summary>
        [Category("Scope Graph Component")]
        [Browsable(true)]
        public Color XAxisColor
        {
            get => xAxisColor;
            set
            {
                if (xAxisColor != value)
                {
                    xAxisColor = value;
                    PrimaryXAxis.LineType.ForeColor = xAxisColor;
                }
            }
        }

        /// <summary>
        /// The live dictionary keyed by unit, not a copy; changes made through it skip the counts
        /// in axesCount.
        /// </summary>
        public Dictionary<string, ChartAxis> AxisList { get { return axisList; } }

        /// <summary>
        /// A zoom or resize moves the plot under the cursor, so an open tooltip is cancelled and
        /// its auto-hide timer stopped.
        /// </summary>
        private void PrimaryXAxis_DimensionsChanged(object sender, EventArgs e)
        {
            if (m_toolTip_Visible)
            {
                m_toolTip.HidePopup(PopupCloseType.Canceled);
                m_toolTipTimer_Stop.Enabled = false;
            }
        }

        /// <summary>
        /// Detaches every handler the constructor attached, drops outside subscribers, and disposes
        /// the timers and popup; the null checks and nulling make a second call harmless.
        /// </summary>
        private void OnDispose(bool disposing)
        {
            ChartRegionClick -= GraphControl_ChartRegionClick;
            MouseMove -= GraphControl_MouseMove;
            MouseDown -= GraphControl_MouseDown;
            MouseLeave -= GraphControl_MouseLeave;
            if (PrimaryXAxis != null)
            {
                PrimaryXAxis.DimensionsChanged -= PrimaryXAxis_DimensionsChanged;
            }
            TraceSelected = null;
            TraceCommentAdd = null;
            TraceRemove = null;

            if (m_toolTipTimer != null)
            {
                m_toolTipTimer.Tick -= ToolTipTick;
                m_toolTipTimer.Dispose();
                m_toolTipTimer = null;
            }
            if (m_toolTipTimer_Stop != null)
            {
                m_toolTipTimer_Stop.Tick -= ToolTipStopTick;
                m_toolTipTimer_Stop.Dispose();
                m_toolTipTimer_Stop = null;
            }
            if (m_toolTip != null)
            {
                m_toolTip.Dispose();
                m_toolTip = null;
            }
        }

        /// <summary>
        /// Fires once after the cursor rests for a second; shows the value under the cursor if it
        /// is over a series, otherwise hides any open popup.
        /// </summary>
        private void ToolTipTick(object sender, EventArgs e)
        {
            if (Series.Count == 0)
                return;
            // MousePosition is in screen coordinates, so it is converted to client coordinates
            // before hit-testing.
            var region = ChartRegions.HitTest(PointToClient(MousePosition));
            // The popup appears only when no mouse button is held and the hit region is a series,
            // so drags and zooms never show it.
            if (region != null && MouseButtons == MouseButtons.None && region.Type == ChartRegionType.Series)
            {
                // The cursor is mapped to a chart value and back to a point, then the Y value is
                // read from the series' own axis, because each unit has its own Y axis.
                var cursorValue = ChartArea.GetValueByPoint(PointToClient(MousePosition));
                var cursorPoint = ChartArea.GetPointByValue(cursorValue);
                var series = Series[region.SeriesIndex];
                var y = series.YAxis.GetRealValue(cursorPoint);
                var yUnit = series.YAxisLabel;
                var xUnit = series.XAxisLabel;
                var seriesText = series.Text;
                string text;

                var yRound = Series[region.SeriesIndex].YAxis.RoundingPlaces;
                var xRound = Series[region.SeriesIndex].XAxis.RoundingPlaces;
                // X values in "ms" become readable durations through GetFormatedLabel; any other
                // unit is rounded to the axis RoundingPlaces and given its unit suffix.
                if ("ms".Equals(xUnit))
                {
                    text = string.Format(Resources.TOOLTIP_FORMAT, seriesText, GetFormatedLabel(cursorValue.X), Math.Round(y, yRound) + " " + yUnit);
                }
                else
                {
                    text = string.Format(Resources.TOOLTIP_FORMAT, seriesText, Math.Round(cursorValue.X, xRound) + " " + xUnit, Math.Round(y, yRound) + " " + yUnit);
                }
                // Offsets the popup 10 pixels right and down in screen coordinates so it does not
                // sit under the cursor.
                var popupLocation = MousePosition;
                popupLocation.Offset(10, 10);
                m_toolTip.Text = text;
                m_toolTip.ShowPopup(popupLocation);

                // Starts the five-second auto-hide and stops the hover timer so the popup is not
                // rebuilt every second.
                m_toolTip_Visible = true;
                m_toolTipTimer_Stop.Enabled = true;
                m_toolTipTimer.Enabled = false;
            }
            else if (m_toolTip_Visible)
            {
                m_toolTip.HidePopup(PopupCloseType.Canceled);
                m_toolTip_Visible = false;
                m_toolTipTimer_Stop.Enabled = false;
            }
        }

        /// <summary>
        /// Auto-hides the popup five seconds after it appeared and then stops itself.
        /// </summary>
        private void ToolTipStopTick(object sender, EventArgs e)
        {
            if (m_toolTip_Visible)
            {
                m_toolTip.HidePopup(PopupCloseType.Canceled);
                m_toolTip_Visible = false;
                m_toolTipTimer_Stop.Enabled = false;
            }
        }

        /// <summary>
        /// Turns a millisecond value into a duration label; the size of the value picks the unit.
        /// For example, 1500 gives 1 s 500 ms, and 150000 gives 2 min 30 s.
        /// </summary>
        private string GetFormatedLabel(double value)
        {
            //Formatting tooltip
            var label = string.Empty;
            // The cast truncates toward zero before scaling, so 1500.7 becomes 1500 ms; fractional
            // milliseconds appear only in the sub-second branch.
            var span = new TimeSpan((long)value * TimeSpan.TicksPerMillisecond);

            // Values under one second are shown as raw milliseconds rounded to three decimals.
            if (value < 1000 && value > -1000)
            {
                label = string.Format(Resources.AxisLabel_0_ms, Math.Round(value, 3));
            }
            else if (value < 120000 && value > -120000)
            {
                // seconds
                var totalSec = (span.Minutes * 60) + span.Seconds;
                var ms = span.Milliseconds;
                label = ms == 0 ? string.Format(Resources.AxisLabel_0_sec, totalSec) : string.Format(Resources.AxisLabel_0_sec_1_ms, totalSec, ms);
            }
            else if (value < 7.2E+06 && value > -7.2E+06)
            {
                // minutes
                var totalMin = (span.Hours * 60) + span.Minutes;
                var sec = span.Seconds;
                label = sec == 0 ? string.Format(Resources.AxisLabel_0_min, totalMin) : string.Format(Resources.AxisLabel_0_min_1_sec, totalMin, sec);
            }
            else
            {
                // hours
                var totalHour = (span.Days * 24) + span.Hours;
                var sec = span.Seconds;
                // Seconds only choose the format here; minutes are always shown, even when zero.
                if (sec == 0)
                {
                    label = string.Format(Resources.AxisLabel_0_hr_1_min, totalHour, span.Minutes);
                }
                else
                {
                    label = string.Format(Resources.AxisLabel_0_hr_1_min_2_sec, totalHour, span.Minutes, sec);
                }
            }
            return label;
        }

        /// <summary>
        /// Stops both timers when the cursor leaves the control; the popup itself is not hidden
        /// here.
        /// </summary>
        private void GraphControl_MouseLeave(object sender, EventArgs e)
        {
            if (Series.Count == 0)
                return;

            m_toolTipTimer.Enabled = false;
            m_toolTipTimer_Stop.Enabled = false;
        }

        /// <summary>
        /// Hides an open tooltip as soon as a button is pressed.
        /// </summary>
        private void GraphControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (Series.Count == 0)
                return;

            // Prevent flickering caused by tool-tip that appears
            // while at one of the modes (Add marker, delete marker,...)
            if (m_toolTip_Visible)
            {
                m_toolTip.HidePopup(PopupCloseType.Canceled);
                m_toolTip_Visible = false;
                m_toolTipTimer_Stop.Enabled = false;
            }
        }

        /// <summary>
        /// Each real move hides the popup and restarts the one-second hover delay.
        /// </summary>
        private void GraphControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (Series.Count == 0)
                return;

            Point p = new Point(e.X, e.Y);
            if (m_lastMousePoint != p)
            {
                if (m_toolTip_Visible)
                {
                    m_toolTip.HidePopup();
                    m_toolTip_Visible = false;
                }
                // Disabling and then re-enabling the timer restarts its interval; it is re-armed
                // only when no button is held, so dragging never shows a tooltip.
                m_toolTipTimer.Enabled = false;
                m_toolTipTimer.Enabled = (MouseButtons == MouseButtons.None);
            }

            m_lastMousePoint = new Point(e.X, e.Y);
        }

        /// <summary>
        ///     Gets fired when the element is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GraphControl_ChartRegionClick(object sender, ChartRegionMouseEventArgs e)
        {
            if (e != null)
            {
                if (e.Region != null)
                {
                    this.clickedSeriesIndex = e.Region.SeriesIndex;
                    if (this.clickedSeriesIndex == INVALID_REGION_INDEX)
                    {
                        return;
                    }
                    if (e.Region.Type == ChartRegionType.Series)
                    {
                        // Indexes Model.Series by the region's SeriesIndex, which is valid here
                        // because -1 has already returned.
                        ChartSeries series = this.Model.Series[this.clickedSeriesIndex];
                        if (series != null)
                        {
                            if (TraceSelected != null)
                            {
                                TraceSelected.Invoke(this, new TraceEventArgs(null, series.Name));
                            }
                        }
                    }
                    else
                    {
                        this.clickedSeriesIndex = INVALID_REGION_INDEX;
                    }
                }
            }
        }

        /// <summary>
        ///     Occurs before the context menu is displayed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void graphContextMenu_Opening(object sender, CancelEventArgs e)
        {
            // If series is not clicked, cancel the context menu
            if (this.clickedSeriesIndex == INVALID_REGION_INDEX)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        ///     Occurs when the Add Note item is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripAddTraceComment_Click(object sender, EventArgs e)
        {
            if (this.clickedSeriesIndex == INVALID_REGION_INDEX)
            {
                return;
            }
            ChartSeries series = this.Model.Series[this.clickedSeriesIndex];
            if (series != null)
            {
                if (TraceCommentAdd != null)
                {
                    TraceCommentAdd.Invoke(sender, new TraceEventArgs(null, series.Name));
                }
            }
        }

        /// <summary>
        ///     Occurs when the Remove item is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripDeleteTrace_Click(object sender, EventArgs e)
        {
            if (this.clickedSeriesIndex == INVALID_REGION_INDEX)
            {
                return;
            }
            ChartSeries series = this.Model.Series[this.clickedSeriesIndex];
            if (series != null)
            {
                if (TraceRemove != null)
                {
                    TraceRemove.Invoke(sender, new TraceEventArgs(null, series.Name));
                }
            }
        }

        /// <summary>
        /// Attaches a trace to the axis for its unit, creating that axis on first use and otherwise
        /// adding one to the unit's count. For example, two voltage channels share one axis whose
        /// count becomes 2.
        /// </summary>
        internal void SeriesAdd(ChannelGraphInfo channelGraphInfo, TraceGraphInfo traceInfo)
        {
            var unit = channelGraphInfo.Unit;
            if (this.axisList.ContainsKey(unit))
            {
                var count = this.axesCount[unit];
                this.axesCount[unit] = count + 1;
            }
            else
            {
                // The first channel of a unit sets the axis colour and title; later channels with
                // the same unit leave them alone, and only UpdateColor changes them.
                var yAxis = new ChartAxis(ChartOrientation.Vertical)
                  {
                      GridLineType = { ForeColor = _GridColor},
                      DesiredIntervals = 10,
                      EdgeLabelsDrawingMode = ChartAxisEdgeLabelsDrawingMode.Cut,
                      LabelAlignment = StringAlignment.Near,
                      LabelIntersectAction = ChartLabelIntersectAction.Cut,
                      MakeBreaks = false,
                      PreferZero = false,
                      ForeColor = channelGraphInfo.Color,
                      TitleColor = channelGraphInfo.Color,
                      LineType =
                          {
                              Width = 1.5f,
                              ForeColor = channelGraphInfo.Color
                          },
                      Title = channelGraphInfo.LabelY
                  };
                this.Axes.Add(yAxis);

                this.axisList.Add(unit, yAxis);
                this.axesCount.Add(unit, 1);

                // Keeps RoundingPlaces matched to the axis interval whenever the axis is zoomed or
                // rescaled.
                yAxis.VisibleRangeChanged += axis_VisibleRangeChanged;
            }

            // Assigns the shared axis before the series is added, then looks the series up again
            // by traceInfo.Id to set the labels the tooltip reads.
            traceInfo.DataSeries.YAxis = this.axisList[unit];
            this.Series.Add(traceInfo.DataSeries);
            this.Series[traceInfo.Id].XAxisLabel = channelGraphInfo.LabelX;
            this.Series[traceInfo.Id].YAxisLabel = channelGraphInfo.LabelY;
            this.Series[traceInfo.Id].Text = channelGraphInfo.DisplayText;
        }

        /// <summary>
        /// Picks decimal places from the interval magnitude: 0.00005 fails the first two bounds and
        /// passes ±0.0001, giving 5. Any interval wider than ±0.001 gives 3.
        /// </summary>
        private void axis_VisibleRangeChanged(object sender, EventArgs e)
        {
            var axis = sender as ChartAxis;
            if (axis == null)
            {
                return;
            }
            if (axis.Range.Interval >= -0.000001 && axis.Range.Interval <= 0.000001)
            {
                axis.RoundingPlaces = 7;
            }
            else if (axis.Range.Interval >= -0.00001 && axis.Range.Interval <= 0.00001)
            {
                axis.RoundingPlaces = 6;
            }
            else if (axis.Range.Interval >= -0.0001 && axis.Range.Interval <= 0.0001)
            {
                axis.RoundingPlaces = 5;
            }
            else if (axis.Range.Interval >= -0.001 && axis.Range.Interval <= 0.001)
            {
                axis.RoundingPlaces = 4;
            }
            else if (axis.Range.Interval >= -0.01 && axis.Range.Interval <= 0.01)
            {
                axis.RoundingPlaces = 3;
            }
            else
            {
                axis.RoundingPlaces = 3;
            }
        }

        /// <summary>
        /// Removes every per-unit axis and resets both dictionaries; the Series collection is not
        /// touched here.
        /// </summary>
        internal void SeriesClear()
        {
            foreach (var pair in axisList)
            {
                this.Axes.Remove(pair.Value);
            }
            this.axisList.Clear();
            this.axesCount.Clear();
        }

        /// <summary>
        /// Recolours the unit's axis line, labels and title; does nothing if no axis exists for
        /// that unit.
        /// </summary>
        internal void UpdateColor(ChannelGraphInfo channelGraphInfo)
        {
            if (axisList.ContainsKey(channelGraphInfo.Unit))
            {
                axisList[channelGraphInfo.Unit].LineType.ForeColor = channelGraphInfo.Color;
                axisList[channelGraphInfo.Unit].ForeColor = channelGraphInfo.Color;
                axisList[channelGraphInfo.Unit].TitleColor = channelGraphInfo.Color;
            }
        }

        /// <summary>
        /// Lowers the unit's count and removes the axis when its last series goes; the series
        /// itself is removed even if the unit has no axis.
        /// </summary>
        internal void SeriesRemove(ChannelGraphInfo channelGraphInfo, TraceGraphInfo traceGraphInfo)
        {
            var unit = channelGraphInfo.Unit;
            if (this.axisList.ContainsKey(unit))
            {
                var count = this.axesCount[unit];
                if (count == 1)
                {
                    var axis = this.axisList[unit];
                    this.Axes.Remove(axis);
                    this.axisList.Remove(unit);
                    this.axesCount.Remove(unit);
                }
                else
                {
                    // The prefix decrement stores the lowered count, so 3 becomes 2.
                    this.axesCount[unit] = --this.axesCount[unit];
                }
            }
            // Remove series.
            this.Series.Remove(traceGraphInfo.Series);
        }

        /// <summary>
        /// Disposing components also runs the Disposer, so OnDispose cleanup happens before the
        /// base chart is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the context menu and sets chart, legend and axis defaults, partly from resources.
        /// It must run first because it creates the components container; the X axis starts at a
        /// user range of 0 to 1 with interval 0.2.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphControl));
            this.graphContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripDeleteTrace = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripAddTraceComment = new System.Windows.Forms.ToolStripMenuItem();
            this.graphContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // graphContextMenu
            // 
            resources.ApplyResources(this.graphContextMenu, "graphContextMenu");
            this.graphContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDeleteTrace,
            this.toolStripAddTraceComment});
            this.graphContextMenu.Name = "graphContextMenu";
            this.graphContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.graphContextMenu_Opening);
            // 
            // toolStripDeleteTrace
            // 
            this.toolStripDeleteTrace.Image = global::Oscilloscope.Graph.Properties.Resources.delete;
            this.toolStripDeleteTrace.Name = "toolStripDeleteTrace";
            resources.ApplyResources(this.toolStripDeleteTrace, "toolStripDeleteTrace");
            this.toolStripDeleteTrace.Click += new System.EventHandler(this.toolStripDeleteTrace_Click);
            // 
            // toolStripAddTraceComment
            // 
            this.toolStripAddTraceComment.Image = global::Oscilloscope.Graph.Properties.Resources.addcomment;
            this.toolStripAddTraceComment.Name = "toolStripAddTraceComment";
            resources.ApplyResources(this.toolStripAddTraceComment, "toolStripAddTraceComment");
            this.toolStripAddTraceComment.Click += new System.EventHandler(this.toolStripAddTraceComment_Click);
            // 
            // GraphControl
            // 
            this.AddRandomSeries = false;
            this.ContextMenuStrip = this.graphContextMenu;
            this.DisplayChartContextMenu = false;
            this.DisplaySeriesContextMenu = false;
            this.ElementsSpacing = 0;
            // 
            // Legend
            // 
            this.Legend.BackInterior = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.BackwardDiagonal, System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192))))), System.Drawing.Color.Transparent);
            this.Legend.Font = ((System.Drawing.Font)(resources.GetObject("GraphControl.Legend.Font")));
            this.Legend.ItemsSize = new System.Drawing.Size(10, 10);
            this.Legend.Location = ((System.Drawing.Point)(resources.GetObject("GraphControl.Legend.Location")));
            this.Legend.RepresentationType = Syncfusion.Windows.Forms.Chart.ChartLegendRepresentationType.Line;
            this.Legend.Spacing = 10;
            this.Legend.TabStop = false;
            this.Legend.Visible = ((bool)(resources.GetObject("GraphControl.Legend.Visible")));
            resources.ApplyResources(this, "$this");
            this.MinZoomFactorX = 0.002;
            // 
            // xAxis
            // 
            this.PrimaryXAxis.DesiredIntervals = 10;
            this.PrimaryXAxis.EdgeLabelsDrawingMode = Syncfusion.Windows.Forms.Chart.ChartAxisEdgeLabelsDrawingMode.Cut;
            this.PrimaryXAxis.ForceZero = true;
            this.PrimaryXAxis.LabelIntersectAction = Syncfusion.Windows.Forms.Chart.ChartLabelIntersectAction.Cut;
            this.PrimaryXAxis.LabelRotateAngle = 45;
            this.PrimaryXAxis.Range = new Syncfusion.Windows.Forms.Chart.MinMaxInfo(0D, 1D, 0.2D);
            this.PrimaryXAxis.RangePaddingType = Syncfusion.Windows.Forms.Chart.ChartAxisRangePaddingType.None;
            this.PrimaryXAxis.RangeType = Syncfusion.Windows.Forms.Chart.ChartAxisRangeType.User;
            this.PrimaryXAxis.RoundingPlaces = 4;
            // 
            // yAxis
            // 
            this.PrimaryYAxis.DesiredIntervals = 10;
            this.PrimaryYAxis.EdgeLabelsDrawingMode = Syncfusion.Windows.Forms.Chart.ChartAxisEdgeLabelsDrawingMode.Cut;
            this.PrimaryYAxis.LabelAlignment = System.Drawing.StringAlignment.Near;
            this.PrimaryYAxis.LabelIntersectAction = Syncfusion.Windows.Forms.Chart.ChartLabelIntersectAction.Cut;
            this.PrimaryYAxis.PreferZero = false;
            this.PrimaryYAxis.RoundingPlaces = 3;
            this.ShadowColor = new Syncfusion.Drawing.BrushInfo();
            this.Title.Name = "Default";
            this.graphContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
