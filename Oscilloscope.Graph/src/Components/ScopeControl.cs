/*
 * Plots oscilloscope traces in Syncfusion charts, either with every channel on one shared default
 * graph (single view) or with one stacked GraphControlContainer per channel (multiview), chosen by
 * AllowMultiview. The channels dictionary, keyed by channel id and holding each channel's traces,
 * is the only model. Add, remove, update and select calls send each change to the graph the
 * current mode uses, through GetGraphControlByChannelId or graphControlsList. Larger changes clear
 * the refresh flag while they rebuild, then call RefreshScopeControl once to resize graphs and
 * re-sync legends, grid lines, cursors and tool state. Tool state is published only as
 * ToolEnabledEvent and ToolCheckedEvent keyed by tool name, and X ranges come from channel extents
 * or from the sampling, window and delay settings, rounded to nice intervals.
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

using GUILibraryInterfaces.Architecture;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Chart;
using Syncfusion.Windows.Forms.Chart.Scrolling;
using Oscilloscope.Graph.Data;
using Oscilloscope.Graph.Properties;
using ScopeGUI;

namespace Oscilloscope.Graph.Components
{
     /// <summary>
     /// Implements IUICulture so a host can relocalize it through ChangeUICulture, which walks the
     /// whole child control tree and applies this type's resources.
     /// </summary>
     public class ScopeControl : UserControl, IUICulture
     {
        #region Fields

        /// <summary>
        /// Backing flag for LegendsVisible; the default graph and every new multiview container
        /// copy it into Legend.Visible when they are created or reset.
        /// </summary>
        private bool showLegends = true;
        /// <summary>
        /// Backing flag for ShowGridlines; it is copied into each graph's AllowGridView and,
        /// through UpdateGridLines, decides which Y axis draws a grid.
        /// </summary>
        private bool showGridLines = true;
        /// <summary>
        /// Parameter passed to every ChartCommand.Execute call made by the zoom helpers and
        /// AutoScale.
        /// </summary>
        private const string COMMAND_PARAMETER = "chart";

        private TraceDisplayType _displayType;
        /// <summary>
        /// Zoom factors below this count as zoomed in; ActivateZoomButton compares both axes with
        /// it, so an axis at 0.5 marks the control as zoomed.
        /// </summary>
        private const double MinimumZoomfactor = 1;
        /// <summary>
        /// Channels by id; every view is built from this dictionary, and a mode switch rebuilds the
        /// graphs entirely from it.
        /// </summary>
        private readonly Dictionary<string, ChannelGraphInfo> channels = new Dictionary<string, ChannelGraphInfo>();
        /// <summary>
        /// Multiview only: one container per channel id, kept in step with channels by AddChannel,
        /// RemoveChannel, RemoveTrace and SwitchToMultiView, and emptied by ClearAdditionalGraphs
        /// when returning to single view.
        /// </summary>
        private readonly Dictionary<string, GraphControlContainer> graphControlsList = new Dictionary<string, GraphControlContainer>();
        /// <summary>
        /// Set by the pan MouseDown handler and cleared on MouseUp; MouseMove only scrolls while it
        /// is true.
        /// </summary>
        private bool mouseDown;
        private readonly BrushInfo backInterior = new BrushInfo(Color.White);
        /// <summary>
        /// Chart-value coordinates of the point where the pan drag started; each MouseMove measures
        /// its offset from these, not from the previous move.
        /// </summary>
        private double panClickPointX;
        private double panClickPointY;

        private ScopeStates _scopesStatusManagement;

        /// <summary>
        /// Backing field for ZoomAreaChecked, also read by ManageAxisZooming and ZoomOutHorizantal
        /// to restore the zoom flags after a command.
        /// </summary>
        private bool _ZoomAreaChecked;

        /// <summary>
        /// Last result of ActivateZoomButton, read by UpdateButtonStatus so ZoomOut is only enabled
        /// while an axis is zoomed in.
        /// </summary>
        private bool zoomed;

        /// <summary>
        /// Backing field for AllowMultiview; false means every channel shares defaultGraph.
        /// </summary>
        private bool allowMultiView;
        /// <summary>
        /// Starting height of a new multiview container before RefreshScopeControl shares out the
        /// panel height.
        /// </summary>
        private const int CONTROL_HEIGHT = 150;
        /// <summary>
        /// Tag put on defaultGraph; ClearAdditionalGraphs removes only untagged containers, so this
        /// is what keeps the default graph alive.
        /// </summary>
        private const string GRAPHCONTROL_TAG = "defaultGraph";
        /// <summary>
        /// Most multiview graphs that split the panel height between them; with more visible graphs
        /// each keeps a quarter of the panel and the holder scrolls.
        /// </summary>
        private const int MULTI_VISIBLE_VIEWS = 4;
        private const int NUMBER_ZERO = 0;
        /// <summary>
        /// Number of intervals an unrounded X range is divided into, e.g. a 0..500 span gets an
        /// interval of 50.
        /// </summary>
        private const int VISIBLE_GRID = 10;
        /// <summary>
        /// Highest trace number in the age rotation kept by UpdateTraceAge and ResetTraceAge.
        /// </summary>
        private const int NUMBER_OF_TRACES_MAX = 4;

        /// <summary>
        /// Gate for RefreshScopeControl. It starts false, so refreshing does nothing until an
        /// operation that sets it true has run; bulk operations clear it while they work and set it
        /// again so the refresh happens once at the end.
        /// </summary>
        private bool refresh;

        /// <summary>
        /// Width of the sliding X window used by UpdateTrace; SetTraceSamplingWindow caps it at
        /// duration.
        /// </summary>
        private double windowSize;
        /// <summary>
        /// Upper X limit that UpdateTrace holds the axis to while sampligWindowSet is true.
        /// </summary>
        private double duration;
        /// <summary>
        /// True after SetTraceSamplingWindow and false after SetTraceSampling; decides whether
        /// UpdateTrace pins the axis end at duration.
        /// </summary>
        private bool sampligWindowSet;
        /// <summary>
        /// Id of the channel of the last selected trace, written by SelectTrace and UpdateGridLines
        /// and read by SwitchToSingleView to restore the selection.
        /// </summary>
        private string selectedChannelId;

        private IContainer components = null;
        private Panel graphHolder;
        private GraphControlContainer defaultGraph;
        private ChartHScrollBarEx horizontalScroll;
        private Panel panel;
        #endregion

        public ScopeControl()
        {
          // Set before any range is built, because GetXAxisRange and GetXAxisNiceRange fall back
          // to XAxisMax when no channel has data; XAxisMin stays at its default of 0.
          XAxisMax = 100;
          InitializeComponent();
            // Must follow InitializeComponent, which creates the defaultGraph, graphHolder and
            // horizontalScroll that this method wires up.
            InitializeDefaultGraph();
        }

        /// <summary>
        /// Raised with this control as sender when a graph asks to remove a trace; the removal
        /// itself is left to the subscriber, which can call RemoveTrace.
        /// </summary>
        public event EventHandler<TraceEventArgs> TraceRemoved;
        /// <summary>
        /// Raised from SelectTrace when a graph reports a selection, and with an empty trace id
        /// when SwitchToSingleView or RemoveChannel picks a channel on its own.
        /// </summary>
        public event EventHandler<TraceEventArgs> TraceSelected;
        /// <summary>
        /// Forwards a graph's comment request unchanged, with the graph rather than this control as
        /// sender.
        /// </summary>
        public event EventHandler<TraceEventArgs> TraceCommentAdd;

        /// <summary>
        /// Tool state leaves this control only through these two events, keyed by names such as
        /// "Pan", "ZoomArea", "Cursor" or "Legend"; the host decides how to show it.
        /// </summary>
        public event EventHandler<ToolEnabledEventArgs> ToolEnabledEvent;
        public event EventHandler<ToolCheckedEventArgs> ToolCheckedEvent;

        /// <summary>
        /// Shows or hides the legends of the graph controls
        /// </summary>
        public bool LegendsVisible
        {
            get { return showLegends; }
            set
            {
                showLegends = value;
                // The Legend tool is reported checked only when at least one channel exists, even
                // if showLegends is true.
                Checked("Legend", showLegends && channels.Count > 0);
                // Multiview containers exist only for channels, so they take showLegends as is;
                // the default graph also needs a channel before its legend is shown.
                if (AllowMultiview)
                {
                    foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
                    {
                        pair.Value.GraphControl.Legend.Visible = showLegends;
                    }
                }
                else
                {
                    defaultGraph.GraphControl.Legend.Visible = showLegends && channels.Count > 0;
                }
            }
        }

        /// <summary>
        /// Display type of the traces
        /// </summary>
        public TraceDisplayType DisplayType
        {
            get { return _displayType; }
            set
            {
                // Returns early when the type is unchanged, so the channels are not touched again
                // and the axis adjustment below is not applied twice.
                if (_displayType == value)
                {
                    return;
                }
                _displayType = value;
                // Every non-null channel receives the new type and applies it to its own traces.
                foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
                {
                    if (pair.Value != null)
                    {
                        pair.Value.DisplayType = _displayType;
                    }
                }
                defaultGraph.GraphControl.PrimaryXAxis.Dimension += 0.5f;
            }
        }

        /// <summary>
        /// Switches between single view and one view per channel
        /// </summary>
        public bool AllowMultiview
        {
            get { return allowMultiView; }
            set
            {
                // No-op when the mode is unchanged, so the full rebuild below only runs on a real
                // switch.
                if (allowMultiView == value)
                {
                    return;
                }
                allowMultiView = value;
                // refresh is cleared during the rebuild so nested RefreshScopeControl calls return
                // at once; one refresh and one AutoScale run after the new graphs exist.
                refresh = false;
                // Layout stays suspended for the whole rebuild and is resumed without forcing an
                // immediate layout pass.
                SuspendLayout();
                if (allowMultiView)
                {
                    SwitchToMultiView();
                }
                else
                {
                    SwitchToSingleView();
                }
                refresh = true;
                RefreshScopeControl();
                AutoScale();
                ResumeLayout(false);
            }
        }

        /// <summary>
        /// Raises ToolEnabledEvent for the named tool; with no subscriber the call does nothing.
        /// </summary>
        private void Enable(string name, bool enable)
        {
            if (ToolEnabledEvent != null)
            {
                ToolEnabledEvent(this, new ToolEnabledEventArgs(name, enable));
            }
        }

        /// <summary>
        /// Raises ToolCheckedEvent for the named tool; with no subscriber the call does nothing.
        /// </summary>
        private void Checked(string name, bool isChecked)
        {
            if (ToolCheckedEvent != null)
            {
                ToolCheckedEvent(this, new ToolCheckedEventArgs(name, isChecked));
            }
        }

        /// <summary>
        /// Moves every trace of every channel onto defaultGraph, restores the channel selection,
        /// then discards the multiview containers. Pan and ZoomArea are enabled again because they
        /// work on defaultGraph.
        /// </summary>
        private void SwitchToSingleView()
        {
            defaultGraph.GraphControl.BeginUpdate();
            Enable("Pan", true);
            Enable("ZoomArea", true);
            defaultGraph.Visible = true;
            defaultGraph.Dock = DockStyle.Fill;
            // Existing series are cleared first so that traces already on the default graph are
            // not added a second time.
            defaultGraph.GraphControl.SeriesClear();
            defaultGraph.GraphControl.Legend.Visible = showLegends;
            defaultGraph.GraphControl.AllowGridView = showGridLines;

            bool selectedChannelFound = false;
            foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
            {
                foreach (KeyValuePair<string, TraceGraphInfo> trace in pair.Value.Traces)
                {
                    defaultGraph.GraphControl.SeriesAdd(pair.Value, trace.Value);
                    // Each trace's data series is bound to the default graph's X axis, replacing
                    // the axis of the container it was drawn in before.
                    trace.Value.DataSeries.XAxis = defaultGraph.GraphControl.PrimaryXAxis;
                    // Cursors on the default graph were removed when multiview was entered, so
                    // they are recreated here for traces that still have ShowCursors and allow
                    // cursors.
                    if (trace.Value.ShowCursors && trace.Value.CanConfigureCursor)
                    {
                        ConfigureCursors(defaultGraph.GraphControl, trace.Value.Series, true);
                    }
                }
                // Only the channel whose id equals selectedChannelId stays Selected; every other
                // channel is cleared.
                if (!string.IsNullOrEmpty(selectedChannelId) && selectedChannelId.Equals(pair.Value.Id))
                {
                    selectedChannelFound = true;
                    pair.Value.Selected = true;
                }
                else
                {
                    pair.Value.Selected = false;
                }
            }

            // Without a remembered selection the first channel in dictionary order becomes
            // Selected and TraceSelected is raised with an empty trace id; the loop breaks after
            // that one item.
            if (!selectedChannelFound && channels.Count > 0)
            {
                foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
                {
                    pair.Value.Selected = true;
                    if (TraceSelected != null)
                    {
                        TraceSelected(this, new TraceEventArgs(pair.Value.Id, string.Empty));
                    }
                    break;
                }
            }

            // Containers are removed only after all series have moved to the default graph.
            ClearAdditionalGraphs();
            defaultGraph.GraphControl.EndUpdate();
            horizontalScroll.Visible = false;
        }

        /// <summary>
        /// Switches to one graph per channel: Pan and ZoomArea are disabled and unchecked, the pan
        /// handlers are detached and every cursor on the default graph is removed before the
        /// containers are built.
        /// </summary>
        private void SwitchToMultiView()
        {
            defaultGraph.GraphControl.BeginUpdate();
            Enable("Pan", false);
            Enable("ZoomArea", false);
            Checked("Pan", false);
            Checked("ZoomArea", false);
            // Pan(true) attaches these handlers to defaultGraph, which is hidden in multiview, so
            // they are detached here.
            defaultGraph.GraphControl.MouseDown -= defaultGraph_MouseDown;
            defaultGraph.GraphControl.MouseUp -= defaultGraph_MouseUp;
            defaultGraph.GraphControl.MouseMove -= defaultGraph_MouseMove;

            // remove all cursors of the default graph
            List<ChartInteractiveCursor> cursors = new List<ChartInteractiveCursor>();
            // Cursors are copied to a list first so InteractiveCursors is not changed while it is
            // being enumerated.
            foreach (ChartInteractiveCursor item in defaultGraph.GraphControl.ChartArea.InteractiveCursors)
            {
                cursors.Add(item);
            }
            foreach (ChartInteractiveCursor item in cursors)
            {
                defaultGraph.GraphControl.ChartArea.InteractiveCursors.Remove(item);
            }
            cursors.Clear();
            defaultGraph.GraphControl.EndUpdate();

            // With no channels the empty default graph stays visible and fills the holder.
            if (channels.Count == 0)
            {
                defaultGraph.Visible = true;
                defaultGraph.Dock = DockStyle.Fill;
            }
            else
            {
                defaultGraph.Visible = false;
                // The channels are copied to an array so they can be walked by index from the end.
                ChannelGraphInfo[] channelInfos = new ChannelGraphInfo[channels.Count];
                channels.Values.CopyTo(channelInfos, 0);

                // Containers are created from the last channel to the first, docked to the top,
                // and shown only if their channel is Visible. Each channel is also marked
                // Selected.
                for (int index = channelInfos.Length - 1; index >= 0; index--)
                {
                    GraphControlContainer graphControl = new GraphControlContainer();
                    graphControl.GraphControl.BeginUpdate();
                    graphControl.Dock = DockStyle.Top;
                    graphControl.Height = CONTROL_HEIGHT;
                    SetGraphControlProperties(graphControl.GraphControl);
                    graphControl.Visible = channelInfos[index].Visible;
                    graphControlsList.Add(channelInfos[index].Id, graphControl);
                    graphHolder.Controls.Add(graphControl);
                    BindChannelInfoToGraph(graphControl.GraphControl, channelInfos[index]);
                    channelInfos[index].Selected = true;
                    graphControl.GraphControl.EndUpdate();
                }
                horizontalScroll.Visible = false;
            }
        }

        /// <summary>
        /// Add trace to existing channel
        /// </summary>
        /// <param name="traceInfo">Trace information</param>
        /// <param name="channelId">Channel to which to be added</param>
        public void AddTrace(TraceGraphInfo traceInfo, string channelId)
        {
            // Argument check
            if (traceInfo != null && !string.IsNullOrEmpty(channelId))
            {
                // Channel exists
                ChannelGraphInfo channelInfo;
                // An unknown channel id or a trace id already in the channel leaves everything
                // unchanged, without an error.
                if (channels.TryGetValue(channelId, out channelInfo))
                {
                    if (!channelInfo.Traces.ContainsKey(traceInfo.Id))
                    {
                        // Bind Trace to its parent channel
                        GraphControl graph = GetGraphControlByChannelId(channelId);
                        // graph is the channel's container in multiview and defaultGraph in single
                        // view.
                        graph.BeginUpdate();
                        // The trace takes its color, visibility and display text from the parent
                        // channel before it is plotted, so it looks like the channel's other
                        // traces.
                        traceInfo.Color = channelInfo.Color;
                        traceInfo.Visible = channelInfo.Visible;
                        traceInfo.DisplayText = channelInfo.DisplayText;
                        channelInfo.Traces.Add(traceInfo.Id, traceInfo);
                        // CalcRegions is turned off only around SeriesAdd and turned back on right
                        // after.
                        graph.CalcRegions = false;
                        graph.SeriesAdd(channelInfo, traceInfo);
                        graph.CalcRegions = true;
                        graph.EndUpdate();
                        // Read by SetTraceSampling to decide whether the X range comes from the
                        // data or from the sampling duration.
                        IsTracePresent = true;
                    }
                }
            }
        }

        /// <summary>
        /// Adds channel information to Scope control
        /// </summary>
        /// <param name="channelInfo"> Channel information containing listed traces</param>
        public void AddChannel(ChannelGraphInfo channelInfo)
        {
          // A null channel or an id already present is ignored, so adding the same id twice keeps
          // the first channel.
          if (channelInfo == null)
          {
            return;
          }

          if (channels.ContainsKey(channelInfo.Id))
          {
            return;
          }

          // The channel is registered before any graph work, so the RefreshScopeControl call at
          // the end counts it.
          channels.Add(channelInfo.Id, channelInfo);
          refresh = false;

          // Multiview gets a new top-docked container for the channel; single view only adds the
          // channel's series to the shared default graph.
          if (AllowMultiview)
          {
            // Create GraphControl and add it to Panel for measurement view
            GraphControlContainer graphControl = new GraphControlContainer();
            graphControl.GraphControl.BeginUpdate();
            graphControl.Dock = DockStyle.Top;
            graphControl.Height = CONTROL_HEIGHT;
            SetGraphControlProperties(graphControl.GraphControl);
            graphControlsList.Add(channelInfo.Id, graphControl);

            graphControl.Visible = channelInfo.Visible;
            graphHolder.Controls.Add(graphControl);
            BindChannelInfoToGraph(graphControl.GraphControl, channelInfo);

            channelInfo.Selected = true;

            graphControl.GraphControl.EndUpdate();
          }
          else
          {
            defaultGraph.GraphControl.BeginUpdate();
            foreach (KeyValuePair<string, TraceGraphInfo> keyValuePair in channelInfo.Traces)
            {
              defaultGraph.GraphControl.SeriesAdd(channelInfo, keyValuePair.Value);
            }
            defaultGraph.GraphControl.EndUpdate();
          }
          refresh = true;
          RefreshScopeControl();
        }

        /// <summary>
        /// Generate the image of the chart trace
        /// </summary>
        /// <param name="imageFormat">Required image format</param>
        /// <returns>Image of trace</returns>
        public Image ExportImage(ImageFormat imageFormat)
        {
            return new Bitmap(string.Empty);
        }

        /// <summary>
        /// Removes channel with given channel Id
        /// </summary>
        /// <param name="channelId">identifier of the channel to be removed</param>
        public void RemoveChannel(string channelId)
        {
          // Removes the channel's series and cursors from the graph of the current mode, drops the
          // channel, rescales the X axis and refreshes once.
          Debug.WriteLine("Scope::ScopeControl::RemoveChannel Id=" + channelId);


          // Null, empty or unknown ids return before refresh or any graph is touched.
          if (string.IsNullOrEmpty(channelId))
          {
            return;
          }
            
          if (!channels.ContainsKey(channelId))
          {
            return;
          }
            
          // refresh stays off until the end so the removals and AutoScale do not each start a
          // refresh.
          refresh = false;
          if (AllowMultiview)
          {
            // Remove traces of requested channel from multiview screen
            foreach (KeyValuePair<string, TraceGraphInfo> keyValuePair in channels[channelId].Traces)
            {
              if (graphControlsList.ContainsKey(channelId))
              {
                // Cursors are removed before the series, and ShowCursors is cleared so a later
                // rebuild does not create them again.
                if (keyValuePair.Value.ShowCursors)
                {
                  ConfigureCursors(graphControlsList[channelId].GraphControl, keyValuePair.Value.Series, false);
                  keyValuePair.Value.ShowCursors = false;
                }
                graphControlsList[channelId].GraphControl.SeriesRemove(channels[channelId], keyValuePair.Value);
              }
            }

            // Dispose up the respective graph container
            var container = graphControlsList[channelId];
            // The container leaves the panel and its handlers are detached before disposal, so its
            // events no longer reach this control.
            graphHolder.Controls.Remove(container);
            UnRegisterGraphControlEvents(container.GraphControl);
            graphControlsList.Remove(channelId);
            container.Dispose();
          }
          else
          {
              // remove all series
              foreach (KeyValuePair<string, TraceGraphInfo> keyValuePair in channels[channelId].Traces)
              {
                if (keyValuePair.Value.ShowCursors)
                {
                  ConfigureCursors(defaultGraph.GraphControl, keyValuePair.Value.Series, false);
                  keyValuePair.Value.ShowCursors = false;
                }
                defaultGraph.GraphControl.SeriesRemove(channels[channelId], keyValuePair.Value);
              }
          }

          // remove channel
          channels.Remove(channelId);

          // In single view only the first remaining channel is checked: if it is not Selected it
          // becomes Selected and TraceSelected is raised with an empty trace id; if it already is,
          // nothing changes.
          if (!AllowMultiview)
          {
            //if all the channels are deleted make any channel Selected
            foreach (var item in channels)
            {
              if (item.Value.Selected)
              {
                break;
              }
              item.Value.Selected = true;
              if (TraceSelected != null)
              {
                TraceSelected(this, new TraceEventArgs(item.Value.Id, string.Empty));
              }
              break;
            }
          }
          // AutoScale recomputes the X range without the removed channel's data.
          AutoScale();

          refresh = true;
          RefreshScopeControl();
        }

        /// <summary>
        /// Removes the trace with respective id. 
        /// If there are no traces left in the channel, Channel will also be removed
        /// </summary>
        /// <param name="traceId">Id of the trace to be removed</param>
        public void RemoveTrace(string traceId)
        {
            // An empty id does nothing. An id equal to a channel id removes that whole channel
            // through RemoveChannel; otherwise the matching trace is removed from each channel
            // that has it.
            if (string.IsNullOrEmpty(traceId))
            {
                return;
            }

            // remove whole channel if only one trace is present
            if (channels.ContainsKey(traceId))
            {
              RemoveChannel(traceId);
            }
            else
            {
                // find trace and delete it from its parent channel
                List<ChannelGraphInfo> channelsToRemove = new List<ChannelGraphInfo>();
              // In each channel the loop breaks right after the matching trace is removed, which
              // also keeps the modified Traces dictionary from being enumerated further.
              foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
              {
                string channelId = pair.Value.Id;

                foreach (KeyValuePair<string, TraceGraphInfo> trace in pair.Value.Traces)
                {
                  if (!trace.Value.Id.Equals(traceId))
                  {
                    continue;
                  }

                  // In multiview a channel whose last trace goes loses its container at once,
                  // while the channel itself is queued in channelsToRemove because channels is
                  // still being enumerated.
                  if (AllowMultiview)
                  {
                    // Remove Graph control if no traces remain
                    if (graphControlsList.ContainsKey(channelId) == false)
                    {
                      // A channel with no container skips to its next trace and keeps this one.
                      continue;
                    }

                    if (trace.Value.ShowCursors)
                    {
                      ConfigureCursors(graphControlsList[channelId].GraphControl, trace.Value.Series, false);
                      trace.Value.ShowCursors = false;
                    }

                    graphControlsList[channelId].GraphControl.SeriesRemove(pair.Value, trace.Value);
                    pair.Value.Traces.Remove(traceId);
                    if (pair.Value.Traces.Count == 0)
                      {
                          channelsToRemove.Add(channels[channelId]);
                          GraphControlContainer container = graphControlsList[channelId];
                          graphHolder.Controls.Remove(container);
                          UnRegisterGraphControlEvents(container.GraphControl);
                          graphControlsList.Remove(channelId);
                          container.Dispose();
                      }
                  }
                  else
                  {
                    // In single view the channel stays registered even after its last trace is
                    // removed.
                    if (trace.Value.ShowCursors)
                    {
                      ConfigureCursors(defaultGraph.GraphControl, trace.Value.Series, false);
                      trace.Value.ShowCursors = false;
                    }

                    defaultGraph.GraphControl.SeriesRemove(pair.Value, trace.Value);
                    pair.Value.Traces.Remove(traceId);
                  }

                  // trace found, return
                  break;
                }
              }
              // The queued channels are removed after the enumeration has finished. RemoveTrace
              // does not call RefreshScopeControl.
              foreach (var c in channelsToRemove)
              {
                 channels.Remove(c.Id);
              }
            }
        }

        /// <summary>
        /// Sets the channel color to its default base color when its no longer the selected channel.
        /// </summary>
        /// <param name="channelId">identifier of the channel to be updated</param>
        /// <param name="channelColor">color of the channel to be set</param>
        public void SetChannelColor(string channelId, Color channelColor)
        {
            // Stores the color on the channel, recolors the cursors of its traces, and repaints
            // the graph of the current mode. Null, empty or unknown ids change nothing.
            if (string.IsNullOrEmpty(channelId))
            {
                return;
            }

            if (channels.ContainsKey(channelId))
            {
                channels[channelId].Color = channelColor;

                // Cursors are recolored only when the channel reports ShowCursors, and then only
                // for its traces whose own ShowCursors is set; a cursor is matched to its trace by
                // series reference.
                if (channels[channelId].ShowCursors)
                {
                  ChartAreaCursorCollection cursorCollection = null;
                  if (AllowMultiview)
                  {
                    if (graphControlsList.ContainsKey(channelId))
                    {
                      cursorCollection = graphControlsList[channelId].GraphControl.ChartArea.InteractiveCursors;
                    }
                  }
                  else
                  {
                    cursorCollection = defaultGraph.GraphControl.ChartArea.InteractiveCursors;
                  }

                  if (cursorCollection != null)
                  {
                    Dictionary<string, TraceGraphInfo> traceDictionary = channels[channelId].Traces;
                    foreach (KeyValuePair<string, TraceGraphInfo> pair in traceDictionary)
                    {
                      if (pair.Value.ShowCursors)
                      {
                        foreach (ChartInteractiveCursor item in cursorCollection)
                        {
                          if (item.Series == pair.Value.Series)
                          {
                            item.Color = channelColor;
                          }
                        }
                      }
                    }
                  }
                }
                // The graph recolors its series from the channel and repaints; a multiview channel
                // without a container only keeps the stored color.
                if (AllowMultiview)
                {
                  if (graphControlsList.ContainsKey(channelId))
                  {
                    graphControlsList[channelId].GraphControl.UpdateColor(channels[channelId]);
                    graphControlsList[channelId].Refresh();
                  }
                }
                else
                {
                  defaultGraph.GraphControl.UpdateColor(channels[channelId]);
                  defaultGraph.Refresh();
                }
            }
        }

        /// <summary>
        /// Displays and hides the channel based on the value.
        /// </summary>
        /// <param name="channelId">identifier of the channel to be displayed</param>
        /// <param name="isVisible">true- channel needs to be displayed, false - channel needs to be hidden</param>
        public void SetChannelVisibility(string channelId, bool isVisible)
        {
          // Unknown ids are ignored; a null id reaches Dictionary.ContainsKey, which throws
          // ArgumentNullException.
          if (!channels.ContainsKey(channelId))
            {
                return;
            }
            refresh = false;
            channels[channelId].Visible = isVisible;
            // Multiview hides the whole container, and the refresh below then shares the panel
            // height among the graphs still visible. Single view hides each series and adds or
            // removes its cursors with it.
            if (AllowMultiview)
            {
              graphControlsList[channelId].Visible = isVisible;
            }
            else
            {
              foreach (KeyValuePair<string, TraceGraphInfo> pair in channels[channelId].Traces)
              {
                if (pair.Value.ShowCursors)
                {
                  ConfigureCursors(defaultGraph.GraphControl, pair.Value.Series, isVisible);
                }
                // The series is looked up on the default graph by the trace's Id.
                defaultGraph.GraphControl.Series[pair.Value.Id].Visible = isVisible;
              }
            }
            refresh = true;
            RefreshScopeControl();
        }

        /// <summary>
        /// Get the visibility status of the given channel
        /// </summary>
        /// <param name="channelId">Requested channel id</param>
        public bool GetChannelVisibility(string channelId)
        {
            // An unknown channel reports false. In single view the channel counts as visible when
            // any of its traces' series is visible, so a channel with no traces reports false.
            bool isChannelVisible = false;
            if (channels.ContainsKey(channelId))
			{
                if (AllowMultiview)
                {
                    isChannelVisible = graphControlsList[channelId].Visible;
                }
                else
                {
                    foreach (KeyValuePair<string, TraceGraphInfo> pair in channels[channelId].Traces)
                    {
                        isChannelVisible |= defaultGraph.GraphControl.Series[pair.Value.Id].Visible;

                    }
                }
            }
            return isChannelVisible;
        }

        /// <summary>
        /// Selects the traces of the channel whose age is Age1
        /// </summary>
        /// <param name="channelId">Id of the channel to be selected</param>
        public void SelectChannel(string channelId)
        {
          // SelectTrace is called with selectedInTraceView false so TraceSelected is not raised.
          // Each call first unselects all traces, so with several Age1 traces the last one
          // enumerated stays selected.
          if (!channels.ContainsKey(channelId))
            {
                return;
            }
            foreach (KeyValuePair<string, TraceGraphInfo> pair in channels[channelId].Traces)
            {
                if (pair.Value.Age == TraceAge.Age1)
                {
                    SelectTrace(pair.Value.Id,false);
                }
            }
        }

        /// <summary>
        /// Updates the x-axis and y-axis of the data
        /// </summary>
        /// <param name="traceId">identifier of the trace to be updated</param>
        /// <param name="data">list of float x and y axis pair</param>
        public void UpdateTrace(string traceId, Dictionary<double, double> data)
        {
          // Both branches append the points and, when the trace's XMax reaches the right end of
          // the axis, slide the range to [Min + windowSize/2, XMax + windowSize/2]. Example: range
          // 0..10000 with windowSize 10000 and XMax 10000 becomes 5000..15000 with interval 1000.
          if (!AllowMultiview)
            {
                defaultGraph.GraphControl.BeginUpdate();
                // canRemovePoints is declared once for the whole pass, not per trace: once the
                // matching trace sets it true, every trace enumerated after it in the same pass is
                // trimmed too.
                bool canRemovePoints=false;
                foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
                {
                    foreach (KeyValuePair<string, TraceGraphInfo> trace in pair.Value.Traces)
                    {
                        if (trace.Value.Id.Equals(traceId))
                        {
                            trace.Value.AddTracePoints(data);

                            double traceXmax = pair.Value.Traces[traceId].XMax;

                            if (traceXmax >= defaultGraph.GraphControl.PrimaryXAxis.Range.Max)  
                            {
                                double xMax = traceXmax + windowSize/ 2;
                                double xMin = defaultGraph.GraphControl.PrimaryXAxis.Range.Min + windowSize/ 2;
                                // With a sampling window set and the new end past duration, the
                                // end is pinned at duration and the start kept; with duration
                                // 12000 the example gives 0..12000 with interval 1200, and nothing
                                // is trimmed.
                                if (xMax > duration && sampligWindowSet)
                                {
                                    canRemovePoints = false;
                                    xMax = duration;
                                    xMin = defaultGraph.GraphControl.PrimaryXAxis.Range.Min;                          
                                }
                                else
                                {
                                    canRemovePoints = true;
                                }
                                // The interval splits the new span into VISIBLE_GRID parts.
                                double intv = (xMax - xMin) / VISIBLE_GRID;

                                MinMaxInfo xAxisRange = new MinMaxInfo(xMin, xMax, intv);
                                defaultGraph.GraphControl.PrimaryXAxis.Range = xAxisRange;                               
                            }

                        }
                        // The trim count is (int)windowSize / 1000 / 2 in integer arithmetic, e.g.
                        // windowSize 10000 gives 5 and 1500 gives 0.
                        if (canRemovePoints)
                        {
                            Debug.WriteLine("Scope::ScopeControl::RemovePoints()");
                            trace.Value.RemoveTracePoint((int)windowSize / 1000 / 2);
                        }
                    }
                }
                defaultGraph.GraphControl.EndUpdate();
            }
          else
            {
                bool canRemovePoints=false;
                foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
                {
                    foreach (KeyValuePair<string, TraceGraphInfo> trace in pair.Value.Traces)
                    {
                        if (trace.Value.Id.Equals(traceId))
                        {
                            // The container is found through the trace's ParentChannelId rather
                            // than the channel key being enumerated; the indexer throws
                            // KeyNotFoundException when no container has that id.
                            if (graphControlsList[pair.Value.Traces[traceId].ParentChannelId] != null)
                            {
                            GraphControl graphControl = graphControlsList[pair.Value.Traces[traceId].ParentChannelId].GraphControl;

                            trace.Value.AddTracePoints(data);

                            double traceXmax = pair.Value.Traces[traceId].XMax;

                            // The single view slides as soon as XMax equals the axis maximum; this
                            // branch slides only when XMax is strictly greater.
                            if (traceXmax > graphControl.PrimaryXAxis.Range.Max)
                            {
                                double xMax = traceXmax + windowSize / 2;
                                double xMin = graphControl.PrimaryXAxis.Range.Min + windowSize / 2;
                                if (xMax > duration && sampligWindowSet)
                                {
                                    canRemovePoints = false;
                                    xMax = duration;
                                    xMin = graphControl.PrimaryXAxis.Range.Min;
                                }
                                else
                                {
                                    canRemovePoints = true;
                                }

                                double intv = (xMax - xMin) / VISIBLE_GRID;
                                MinMaxInfo xAxisRange = new MinMaxInfo(xMin, xMax, intv);
                                graphControl.PrimaryXAxis.Range = xAxisRange;
                            }
                            }
                        }
                        // Same shared flag as in the single view branch: traces enumerated after a
                        // slide in this pass are trimmed as well.
                        if (canRemovePoints)
                        {
                            Debug.WriteLine("Scope::ScopeControl::RemovePoints()");
                            trace.Value.RemoveTracePoint((int)windowSize / 1000 / 2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the data in internal data structure used for ChartDataPointSeries. This method doesn't update the
        /// UI ie does not add the update to chart
        /// </summary>
        /// <param name="traceId">Identifier of the traces</param>
        /// <param name="data">list of float x and y axis pair</param>
        public void UpdateTraceData(string traceId, Dictionary<double, double> data)
        {
          // Appends points to the trace data only: the axis range is not moved and no points are
          // trimmed. Each matching trace gets its own BeginUpdate/EndUpdate pair on its graph.
          if (!AllowMultiview)
            {
                foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
                {
                    foreach (KeyValuePair<string, TraceGraphInfo> trace in pair.Value.Traces)
                    {
                        if (trace.Value.Id.Equals(traceId))
                        {
                            defaultGraph.GraphControl.BeginUpdate();
                            trace.Value.AddTracePoints(data);
                            defaultGraph.GraphControl.EndUpdate();
                        }
                    }
                }
            }
          else
            {
                foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
                {
                    foreach (KeyValuePair<string, TraceGraphInfo> trace in pair.Value.Traces)
                    {
                        if (trace.Value.Id.Equals(traceId))
                        {
                            if (graphControlsList[pair.Value.Traces[traceId].ParentChannelId] != null)
                            {
                                GraphControl graphControl = graphControlsList[pair.Value.Traces[traceId].ParentChannelId].GraphControl;
                                graphControl.BeginUpdate();
                                trace.Value.AddTracePoints(data);
                                graphControl.EndUpdate();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set by UpdateTraceAge when the active trace wraps from NUMBER_OF_TRACES_MAX back to 1;
        /// from then on ages rotate instead of being derived from the active trace number. No
        /// method of this class sets it back to false.
        /// </summary>
        public bool FifthTraceReached { get; set; }

        /// <summary>
        /// Only update trace age when new trace is added
        /// This method is called when trace is added
        /// </summary>
        /// <param name="channelId">Channel ID</param>
        /// <param name="oldActiveTrace">Active trace number before new trace is added</param>
        /// <param name="newActiveTrace">Active trace number loaded after new trace is added</param>
        public void UpdateTraceAge(string channelId, int oldActiveTrace, int newActiveTrace)
        {
            // Reassigns the ages of the channel's traces after a new trace becomes active; an
            // unknown channel id changes nothing.
            Debug.WriteLine("Scope::UpdateTraceAge() oldActiveTrace=" + oldActiveTrace + " newActiveTrace=" + newActiveTrace);
            if(channels.ContainsKey(channelId))
			{
				int traceCount = 0;

                // The wrap from trace 4 back to trace 1 switches this and every later call to the
                // rotating branch.
                if(oldActiveTrace == NUMBER_OF_TRACES_MAX && newActiveTrace == 1)
                {
                    Debug.WriteLine("Update Trace Age:: Passed 4 traces");
                    FifthTraceReached = true;
                }
                foreach (KeyValuePair<string, TraceGraphInfo> pair in channels[channelId].Traces)
                {
                    // Each visited trace records how many traces its channel holds.
                    pair.Value.RangeTrace = channels[channelId].Traces.Count;
                    if (!FifthTraceReached)
                    {
                        // Before the wrap the k-th trace in dictionary order (k from 0) gets
                        // |newActiveTrace - (k + 1)| cast to TraceAge, and only the first
                        // newActiveTrace traces are visited, e.g. newActiveTrace 3 gives 2, 1 and
                        // 0.
                        switch (traceCount)
                        {
                            case 0:
                                pair.Value.Age = (TraceAge)Math.Abs(newActiveTrace - 1);
                                Debug.WriteLine("Update Trace Age::Trace-1 Age="+pair.Value.Age);
                                break;
                            case 1:
                                pair.Value.Age = (TraceAge)Math.Abs(newActiveTrace - 2);
                                Debug.WriteLine("Update Trace Age::Trace-2 Age=" + pair.Value.Age);
                                break;
                            case 2:
                                pair.Value.Age = (TraceAge)Math.Abs(newActiveTrace - 3);
                                Debug.WriteLine("Update Trace Age::Trace-3 Age=" + pair.Value.Age);
                                break;
                            case 3:
                                pair.Value.Age = (TraceAge)Math.Abs(newActiveTrace - 4);
                                Debug.WriteLine("Update Trace Age::Trace-4 Age=" + pair.Value.Age);
                                break;
                        }

                        traceCount++;
                        if (traceCount >= newActiveTrace)
                        {
                            Debug.WriteLine("Update Trace Age::Completed updating age of "+newActiveTrace+" traces");
                            break;
                        }
                    }
                    else if (FifthTraceReached)
                    {
                        int currentTraceAge = (int)pair.Value.Age;
                        Debug.WriteLine("Update Trace Age::Fifth Trace reached - Current Trace Age is "+currentTraceAge);
                        // After the wrap each age steps up by one and an age above 2 becomes 3 -
                        // age, so the values cycle 0, 1, 2, 3, 0.
                        if (currentTraceAge > 2) currentTraceAge = 3 - currentTraceAge;
                        else currentTraceAge++;

                       // The switch covers traceCount 0 to 3 and the loop stops once traceCount
                       // passes NUMBER_OF_TRACES_MAX, so a fifth trace is visited but its Age is
                       // not assigned.
                       switch (traceCount)
                        {
                            case 0:
                                pair.Value.Age = (TraceAge)currentTraceAge;
                                Debug.WriteLine("Update Trace Age::Trace-1 Age=" + pair.Value.Age);
                                break;
                            case 1:
                                pair.Value.Age = (TraceAge)currentTraceAge;
                                Debug.WriteLine("Update Trace Age::Trace-2 Age=" + pair.Value.Age);
                                break;
                            case 2:
                                pair.Value.Age = (TraceAge)currentTraceAge;
                                Debug.WriteLine("Update Trace Age::Trace-3 Age=" + pair.Value.Age);
                                break;
                            case 3:
                                pair.Value.Age = (TraceAge)currentTraceAge;
                                Debug.WriteLine("Update Trace Age::Trace-4 Age=" + pair.Value.Age);
                                break;
                        }
                       traceCount++;
                       if (traceCount > NUMBER_OF_TRACES_MAX)
                       {
                           Debug.WriteLine("Update Trace Age::Completed updating age of 1,2,3,4 traces");
                           break;
                       }
                    }
                }
            }
        }

        /// <summary>
        /// This method is called when user wants to change the age of the trace
        /// </summary>
        /// <param name="channelId">channelId of the channel that has the trace.</param>
        /// <param name="traceId">traceId of the trace.</param>
        /// <param name="age">Age to be set.</param>
        public void UpdateTraceAge(string channelId, string traceId, TraceAge age)
        {
          // Sets one trace's age directly; an unknown channel or trace id changes nothing.
          if(channels.ContainsKey(channelId))
			{
				if (channels[channelId].Traces.ContainsKey(traceId))
				{
                    Debug.WriteLine("Scope::UpdateTraceAge() channelId="+channelId+" traceId="+traceId);
					channels[channelId].Traces[traceId].Age = age;
				}
            }
        }

        /// <summary>
        /// Assigns fixed ages by position: the first trace gets Age4, then Age1, Age2 and Age3;
        /// later traces keep theirs. The channel id must exist, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private void ResetTraceAge(string channelId)
        {
            int counter = 0;
            foreach (KeyValuePair<string, TraceGraphInfo> pair in channels[channelId].Traces)
            {
                switch (counter)
                {
                    case 0:
                        pair.Value.Age = TraceAge.Age4;
                        break;
                    case 1:
                        pair.Value.Age = TraceAge.Age1;
                        break;
                    case 2:
                        pair.Value.Age = TraceAge.Age2;
                        break;
                    case 3:
                        pair.Value.Age = TraceAge.Age3;
                        break;
                }

                counter++;
                if (counter > NUMBER_OF_TRACES_MAX)
                {
                    break;
                }
            }
        }

        public void ClearTraceHMI()
        {
          Debug.WriteLine("Scope::ScopeControl::ClearTraceHMI");
            // The ids are copied first because RemoveChannel removes entries from channels, which
            // cannot change while it is being enumerated. Each RemoveChannel runs its own
            // AutoScale and refresh.
            List<string> lstIds = new List<string>();
            foreach (KeyValuePair<string, ChannelGraphInfo> trace in channels)
            {
                lstIds.Add(trace.Value.Id);
            }

            foreach (string id in lstIds)
            {
                RemoveChannel(id);
            }
        }

        /// <summary>
        /// Clears all trace's data points 
        /// </summary>
        public void ClearDataPoints()
        {
          // Every trace's points are reset while channels and series stay in place; traces showing
          // cursors first have them removed from the graph of the current mode, and the Cursor
          // tool is re-evaluated.
          Debug.WriteLine("Scope::ScopeControl::ClearDataPoints");
          foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
            {
              foreach (KeyValuePair<string, TraceGraphInfo> keyValuePair in pair.Value.Traces)
              {
                if (keyValuePair.Value.ShowCursors)
                {
                  if (AllowMultiview)
                  {
                    ConfigureCursors(graphControlsList[pair.Key].GraphControl, keyValuePair.Value.Series, false);
                  }
                  else
                  {
                    ConfigureCursors(defaultGraph.GraphControl, keyValuePair.Value.Series, false);
                  }
                  keyValuePair.Value.ShowCursors = false;
                  ManageChartCursors();
                }
                keyValuePair.Value.Reset();
              }
            }
        }

        /// <summary>
        /// clear the value of provided trace in its parent channel
        /// </summary>
        /// <param name="traceId">Id of the trace whose value is cleared</param>
        public void ClearDataPoints(string traceId)
        {
          // Resets only the trace with this id, in every channel that holds it, removing its
          // cursors first in the same way.
          Debug.WriteLine("Scope::ScopeControl::ClearDataPoints TraceId=" + traceId);
          foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
            {
                if (pair.Value.Traces.ContainsKey(traceId))
                {
                  if (pair.Value.Traces[traceId].ShowCursors)
                  {
                    if (AllowMultiview)
                    {
                      ConfigureCursors(graphControlsList[pair.Key].GraphControl, pair.Value.Traces[traceId].Series, false);
                    }
                    else
                    {
                      ConfigureCursors(defaultGraph.GraphControl, pair.Value.Traces[traceId].Series, false);
                    }
                    pair.Value.Traces[traceId].ShowCursors = false;
                    ManageChartCursors();
                  }
                  pair.Value.Traces[traceId].Reset();
                }
            }
        }
        /// <summary>
        /// The argument attaches or detaches the drag handlers on defaultGraph. Each += adds
        /// another subscription, so two Pan(true) calls need two Pan(false) calls to detach
        /// completely. ZoomArea availability follows the PanChecked property, not the argument.
        /// </summary>
        public void Pan(bool pan)
        {
          // In multiview the Pan tool is disabled, yet the handlers are still attached or detached
          // on the hidden default graph.
          if (AllowMultiview)
          {
            Enable("Pan", false);
          }
            if (defaultGraph != null)
            {
                if (pan)
                {
                    defaultGraph.GraphControl.MouseDown += defaultGraph_MouseDown;
                    defaultGraph.GraphControl.MouseUp += defaultGraph_MouseUp;
                    defaultGraph.GraphControl.MouseMove += defaultGraph_MouseMove;
                }
                else
                {
                    defaultGraph.GraphControl.MouseDown -= defaultGraph_MouseDown;
                    defaultGraph.GraphControl.MouseUp -= defaultGraph_MouseUp;
                    defaultGraph.GraphControl.MouseMove -= defaultGraph_MouseMove;
                }
            }
            Enable("ZoomArea", !PanChecked);
        }

        public bool PanChecked { get; set; }

        /// <summary>
        /// While the button is down, the distance dragged since MouseDown, in chart values, becomes
        /// a scroll bar offset on each axis that is zoomed in (ZoomFactor not 1). With the button
        /// up it only shows the pan-ready cursor.
        /// </summary>
        private void defaultGraph_MouseMove(object sender, MouseEventArgs e)
        {
            if (mouseDown)
            {
                defaultGraph.SuspendLayout();
                // The cursor is built from embedded resource bytes on every move.
                byte[] bytes = Resources.Panning;
                MemoryStream ms = new MemoryStream(bytes, 0, bytes.Length, false, true);

                Cursor cursor = new Cursor(ms);
                Cursor.Current = cursor;
                Point p = new Point(e.X, e.Y);
                if (defaultGraph != null)
                {
                    double tempX = defaultGraph.GraphControl.ChartArea.GetValueByPoint(p).X;
                    double tempY = defaultGraph.GraphControl.ChartArea.GetValueByPoint(p).YValues[NUMBER_ZERO];
                    // Points outside the plot area are ignored, so dragging past the edge does not
                    // scroll.
                    if (defaultGraph.GraphControl.ChartArea.RenderBounds.Contains(p))
                    {
                        double movedValueX = Math.Abs(panClickPointX - tempX);
                        double movedValueY = Math.Abs(panClickPointY - tempY);
                        // Offset = distance / visible X span × horizontalScroll.Maximum, e.g. 5
                        // units over a 0..50 span with Maximum 1000 gives 100. When the pointer
                        // has moved to smaller X than the click point the offset is added to the
                        // scroll value, otherwise subtracted.
                        if (panClickPointX > tempX)
                        {
                            double scrollBarValue = (movedValueX /
                            (defaultGraph.GraphControl.PrimaryXAxis.Range.Max - defaultGraph.GraphControl.PrimaryXAxis.Range.Min)) *
                            Convert.ToDouble(horizontalScroll.Maximum);
                            if (defaultGraph.GraphControl.PrimaryXAxis.ScrollBar != null)
                            {
                                if (defaultGraph.GraphControl.PrimaryXAxis.ZoomFactor != 1)
                                {
                                    int scrollBarSum = defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Value + ConverToInt32(scrollBarValue);
                                    // The sum is capped so Value + LargeChange never exceeds
                                    // Maximum, the last position the bar accepts.
                                    if (defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.LargeChange + scrollBarSum > defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Maximum)
                                    {
                                        scrollBarSum = defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Maximum - defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.LargeChange;
                                    }

                                    defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Value = scrollBarSum;
                                }
                            }
                        }
                        else
                        {
                            double scrollBarValue = (movedValueX /
                             (defaultGraph.GraphControl.PrimaryXAxis.Range.Max - defaultGraph.GraphControl.PrimaryXAxis.Range.Min))
                             * Convert.ToDouble(horizontalScroll.Maximum);

                            if (defaultGraph.GraphControl.PrimaryXAxis.ScrollBar != null)
                            {
                                if (defaultGraph.GraphControl.PrimaryXAxis.ZoomFactor != 1)
                                {

                                    // The subtraction is floored at 0 before the same upper cap
                                    // applies.
                                    int scrollBarSum = Math.Max(0, defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Value - ConverToInt32(scrollBarValue));
                                    if (defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.LargeChange + scrollBarSum > defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Maximum)
                                    {
                                        scrollBarSum = defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Maximum - defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.LargeChange;
                                    }
                                    defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Value = scrollBarSum;
                                }
                            }
                        }

                        // The Y offset uses the Y axis's own scroll bar Maximum, and its direction
                        // is reversed: moving to a smaller Y value than the click point lowers the
                        // scroll value, with the same floor and cap.
                        if (defaultGraph.GraphControl.PrimaryYAxis.ScrollBar != null)
                        {
                            if (panClickPointY > tempY)
                            {

                                double scrollBarValue =
                                    (movedValueY / (defaultGraph.GraphControl.PrimaryYAxis.Range.Max - defaultGraph.GraphControl.PrimaryYAxis.Range.Min))
                                    * Convert.ToDouble(defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Maximum);

                                if (defaultGraph.GraphControl.PrimaryYAxis.ScrollBar != null)
                                {
                                    if (defaultGraph.GraphControl.PrimaryYAxis.ZoomFactor != 1)
                                    {
                                        int scrollBarSum = Math.Max(0, defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Value - ConverToInt32(scrollBarValue));
                                        if (defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.LargeChange + scrollBarSum > defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Maximum)
                                        {
                                            scrollBarSum = defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Maximum - defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.LargeChange;
                                        }
                                        defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Value = scrollBarSum;
                                    }
                                }

                            }
                            else
                            {
                                double scrollBarValue =
                               (movedValueY / (defaultGraph.GraphControl.PrimaryYAxis.Range.Max - defaultGraph.GraphControl.PrimaryYAxis.Range.Min))
                               * Convert.ToDouble(defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Maximum);

                                if (defaultGraph.GraphControl.PrimaryYAxis.ScrollBar != null)
                                {
                                    if (defaultGraph.GraphControl.PrimaryYAxis.ZoomFactor != 1)
                                    {
                                        int scrollBarSum = defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Value + ConverToInt32(scrollBarValue);
                                        if (defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.LargeChange + scrollBarSum > defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Maximum)
                                        {
                                            scrollBarSum = defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Maximum - defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.LargeChange;
                                        }
                                        defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Value = scrollBarSum;
                                    }
                                }
                            }
                        }
                    }
                    defaultGraph.ResumeLayout();
                }
            }
            else
            {
                byte[] bytes = Resources.PanReady;
                MemoryStream ms = new MemoryStream(bytes, 0, bytes.Length, false, true);
                Cursor cursor = new Cursor(ms);
                Cursor.Current = cursor;
            }
        }

        /// <summary>
        /// Clamps to the Int32 range before converting; Convert.ToInt32 rounds halves to the even
        /// neighbour, e.g. 2.5 becomes 2 and 3.5 becomes 4. NaN passes both checks, and
        /// Convert.ToInt32 then throws OverflowException.
        /// </summary>
        private int ConverToInt32(double doubleValue)
        {
          if (doubleValue > Int32.MaxValue)
            {
                return Int32.MaxValue;
            }

          if (doubleValue < Int32.MinValue)
            {
                return Int32.MinValue;
            }

          return Convert.ToInt32(doubleValue);
        }

        private void defaultGraph_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends the drag, so later moves only show the pan-ready cursor.
            mouseDown = false;
        }

        /// <summary>
        /// Records the drag start in chart values; X and the first Y value come from the same point
        /// lookup and are the reference for every later MouseMove.
        /// </summary>
        private void defaultGraph_MouseDown(object sender, MouseEventArgs e)
        {
            byte[] bytes = Resources.PanReady;
            MemoryStream ms = new MemoryStream(bytes, 0, bytes.Length, false, true);

            Cursor cursor = new Cursor(ms);
            Cursor.Current = cursor;
            mouseDown = true;
            Point p = new Point(e.X, e.Y);
            if (defaultGraph != null)
            {
                panClickPointX = defaultGraph.GraphControl.ChartArea.GetValueByPoint(p).X;
                panClickPointY = defaultGraph.GraphControl.ChartArea.GetValueByPoint(p).YValues[NUMBER_ZERO];
            }
        }

        public void ShowLegend(bool show)
        {
            // Visibility comes from ShowLegendChecked, so the host sets that property before
            // calling; the show argument is not read.
            LegendsVisible = ShowLegendChecked;
        }

        public bool ShowLegendChecked { get; set; }
        
        // shows the cursors for the selected trace
        public void ShowCursors(bool show)
        {
            // Acts only on the currently selected trace and only if it allows cursors; in
            // multiview the graph is that trace's channel container. With no selected trace
            // nothing happens.
            ChannelGraphInfo channelGraphInfo = null;
            TraceGraphInfo traceGraphInfo = null;
            if (GetChannelAndTraceSelected(out traceGraphInfo, out channelGraphInfo))
            {
              if (traceGraphInfo.CanConfigureCursor)
              {
                GraphControl graph = null;
                if (AllowMultiview)
                {
                  graph = graphControlsList[channelGraphInfo.Id].GraphControl;
                }
                else
                {
                  graph = defaultGraph.GraphControl;
                }
                // Only for line chart cursors are enabled
                traceGraphInfo.ShowCursors = show;
                ConfigureCursors(graph, traceGraphInfo.Series, show);
              }
            }
        }

        /// <summary>
        /// Sets cursors for the selected trace
        /// </summary>
        /// <param name="graphControl">Graph control Id of channel</param>
        /// <param name="chartSeries">selected trace's series</param>
        /// <param name="isAddCursor">Pass true for adding the cursor else false</param>
        private void ConfigureCursors(GraphControl graphControl, ChartSeries chartSeries, bool isAddCursor)
        {
            // Adding creates two cursors in the series' interior back color and switches the
            // second to horizontal movement; each call with true adds another pair.
            Color chartSeriesColor = chartSeries.Style.Interior.BackColor;
            if (isAddCursor)
            {
                ChartInteractiveCursor chartCursor = new ChartInteractiveCursor(chartSeries, chartSeriesColor);
                graphControl.ChartArea.InteractiveCursors.Add(chartCursor);
                ChartInteractiveCursor chartCursorVertical = new ChartInteractiveCursor(chartSeries, chartSeriesColor);
                graphControl.ChartArea.InteractiveCursors.Add(chartCursorVertical);
                chartCursorVertical.HorizontalMove(true);
            }
            else
            {
                // Removal first collects every cursor bound to this series, then removes them, so
                // both cursors of each pair go without changing the collection during enumeration.
                List<ChartInteractiveCursor> chartInteractiveCursorList = new List<ChartInteractiveCursor>();
                foreach (ChartInteractiveCursor item in graphControl.ChartArea.InteractiveCursors)
                {
                  if (item.Series == chartSeries)
                    {
                        chartInteractiveCursorList.Add(item);
                    }
                }
                foreach (ChartInteractiveCursor item in chartInteractiveCursorList)
                {
                    graphControl.ChartArea.InteractiveCursors.Remove(item);
                }
                chartInteractiveCursorList.Clear();
            }
        }

        /// <summary>
        /// Only to sync the toolstrip status
        /// </summary>
        public void ZoomArea()
        {
          // Area zoom is available only in single view; both axes' zooming on defaultGraph follows
          // ZoomAreaChecked, and Pan is disabled while area zoom is checked.
          Enable("ZoomArea", !AllowMultiview);
            defaultGraph.GraphControl.EnableXZooming = ZoomAreaChecked;
            defaultGraph.GraphControl.EnableYZooming = ZoomAreaChecked;
            Enable("Pan", !ZoomAreaChecked);
        }

        public void ZoomOut()
        {
          // Multiview zooms every container; the shared scroll bar is then synced from the last
          // container visited, since all received the same command.
          if (AllowMultiview && graphControlsList.Count > 0)
          {
              GraphControl control = null;

            foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
            {
              control = pair.Value.GraphControl;
              ExcuteChartCommand(pair.Value.GraphControl, ChartCommands.ZoomOut);
            }
              ManageHorizantalScroll(control);
          }
          else
          {
            ExcuteChartCommand(defaultGraph.GraphControl, ChartCommands.ZoomOut);
          }
        }

        /// <summary>
        /// Only X zooming is enabled while the command runs, so only the X axis zooms out; both
        /// flags then return to ZoomAreaChecked.
        /// </summary>
        private void ZoomOutHorizantal()
        {
            if (AllowMultiview && graphControlsList.Count > 0)
            {
                GraphControl control = null;

                foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
                {
                  control = pair.Value.GraphControl;
                  pair.Value.GraphControl.EnableYZooming = false;
                  pair.Value.GraphControl.EnableXZooming = true;
                    ChartCommands.ZoomOut.Execute(pair.Value.GraphControl, COMMAND_PARAMETER);
                    pair.Value.GraphControl.EnableXZooming = ZoomAreaChecked;
                    pair.Value.GraphControl.EnableYZooming = ZoomAreaChecked;
                }
                ManageHorizantalScroll(control);
            }
            else
            {
               defaultGraph.GraphControl.EnableYZooming = false;
               defaultGraph.GraphControl.EnableXZooming = true;
                ChartCommands.ZoomOut.Execute(defaultGraph.GraphControl, COMMAND_PARAMETER);
                defaultGraph.GraphControl.EnableXZooming = ZoomAreaChecked;
                defaultGraph.GraphControl.EnableYZooming = ZoomAreaChecked;
            }
        }

        public void ZoomIn()
        {
          if (AllowMultiview && graphControlsList.Count > 0)
          {
              GraphControl control = null;

            foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
            {
              control = pair.Value.GraphControl;
              ExcuteChartCommand(pair.Value.GraphControl, ChartCommands.ZoomIn);
            }
              ManageHorizantalScroll(control);
          }
          else
          {
            ExcuteChartCommand(defaultGraph.GraphControl, ChartCommands.ZoomIn);
          }
        }

        /// <summary>
        /// Copies the X axis scroll bar settings onto the shared horizontalScroll. A 1/ZoomFactor
        /// of 1 or less means the axis shows its full range and the bar is hidden; ZoomFactor 0.5
        /// gives 2 and shows it. A null control changes nothing.
        /// </summary>
        private void ManageHorizantalScroll(GraphControl control)
        {
          if (control == null)
          {
              return;
          }
          ChartAxis axis = control.PrimaryXAxis;
          double zoomFactor = 1 / axis.ZoomFactor;

          if (zoomFactor <= 1)
          {
            horizontalScroll.Visible = false;
              return;
          }

          horizontalScroll.Visible = true;
          horizontalScroll.Minimum = 0;
          horizontalScroll.Maximum = axis.ScrollBar.Maximum;
          horizontalScroll.LargeChange = axis.ScrollBar.LargeChange;
          horizontalScroll.SmallChange = axis.ScrollBar.SmallChange;
          horizontalScroll.Value = axis.ScrollBar.Value;

        }

        /// <summary>
        /// Enabling turns on zooming for both axes; disabling sets them back to ZoomAreaChecked, so
        /// area zoom stays on when it is checked.
        /// </summary>
        private void ManageAxisZooming(GraphControl graphControl, bool enable)
        {
            if (graphControl != null)
            {
                if (enable)
                {
                    graphControl.EnableXZooming = enable;
                    graphControl.EnableYZooming = enable;
                }
                else
                {
                    graphControl.EnableXZooming = enable | ZoomAreaChecked;
                    graphControl.EnableYZooming = enable | ZoomAreaChecked;
                }
            }
        }

        /// <summary>
        /// Zooms in for active zoom Factor value
        /// </summary>
        public bool ZoomAreaChecked
        {
            get { return _ZoomAreaChecked; }
            set
            {
                // Multiview pushes the value to every existing container and single view only to
                // defaultGraph; SetGraphControlProperties does not copy it onto containers created
                // later.
                _ZoomAreaChecked = value;
                if (AllowMultiview)
                {
                  foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
                  {
                      pair.Value.ZoomAreaChecked = _ZoomAreaChecked;
                  }
                }
                else
                {
                    defaultGraph.ZoomAreaChecked = _ZoomAreaChecked;
                }

            }
        }

        /// <summary>
        /// Handles a zoom on either axis; in multiview only the first container's axes decide the
        /// zoomed state, because the loop breaks after it.
        /// </summary>
        private void PrimaryAxis_Zoomed(object sender, EventArgs e)
        {
            if (AllowMultiview)
            {
                if (graphControlsList.Count > 0)
                {
                    foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
                    {
                        GraphControl graphControl = pair.Value.GraphControl;
                        if (graphControl != null)
                        {
                            ActivateZoomButton(graphControl.PrimaryXAxis, graphControl.PrimaryYAxis);
                            break;
                        }
                    }
                }
            }
            else
            {
              if (defaultGraph != null)
              {
                  ChartAxis xAxis = defaultGraph.GraphControl.PrimaryXAxis;
                  ChartAxis yAxis = defaultGraph.GraphControl.PrimaryYAxis;
                  ActivateZoomButton(xAxis, yAxis);
              }
            }
        }

        /// <summary>
        /// Rebuilds horizontalScroll from an X zoom, only in single view or when no containers
        /// exist. With zoomFactor = 1/ZoomFactor, Maximum = ScrollPrecision × zoomFactor ×
        /// intervals; e.g. precision 100, 10 intervals and ZoomFactor 0.25 give Maximum 4000 and
        /// LargeChange 1000, and a scroll position of 0.5 sets Value 2000.
        /// </summary>
        private void PrimaryXAxis_Zoomed(object sender, EventArgs e)
        {
          ChartAxis axis = sender as ChartAxis;
          if (axis != null)
          {
              if (!AllowMultiview || graphControlsList.Count <= 0)
              {
                  MinMaxInfo range = axis.ZoomedRange;
                  double zoomFactor = 1 / axis.ZoomFactor;
                  double scrollBarValue = axis.GetScrollBarValueFromZoomPosition();

                  if (zoomFactor <= 1)
                  {
                      horizontalScroll.Visible = false;
                      return;
                  }

                  horizontalScroll.Visible = true;
                  horizontalScroll.Minimum = 0;
                  horizontalScroll.Maximum = (int)Math.Round(defaultGraph.GraphControl.ScrollPrecision * zoomFactor * range.NumberOfIntervals);
                  horizontalScroll.LargeChange = range.NumberOfIntervals * defaultGraph.GraphControl.ScrollPrecision;
                  horizontalScroll.SmallChange = defaultGraph.GraphControl.ScrollPrecision;
                  // A negative scroll position is clamped to 0.
                  int scrollValue = (int)Math.Max(0, Math.Round(horizontalScroll.Maximum * scrollBarValue));
                  horizontalScroll.Value = scrollValue;
              }
          }
        }

        /// <summary>
        /// The bar value becomes a zoom position by Value / Maximum, e.g. 250 of 1000 gives 0.25;
        /// graphs in a zoom transaction are left untouched.
        /// </summary>
        private void horizontalScroll_ValueChanged(object sender, ChartScrollBarValueChangedEventArgs args)
        {
          if (AllowMultiview)
          {
              foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
              {
                if (!pair.Value.GraphControl.InZoomTransaction)
                {
                  double zoomPosition = (double) horizontalScroll.Value/(double) horizontalScroll.Maximum;
                  pair.Value.GraphControl.PrimaryXAxis.ZoomPosition = zoomPosition;
                }
              }
          }
          else
          {
              if (!defaultGraph.GraphControl.InZoomTransaction)
              {
                  double zoomPosition = (double)horizontalScroll.Value / (double)horizontalScroll.Maximum;
                  defaultGraph.GraphControl.PrimaryXAxis.ZoomPosition = zoomPosition;
              }
          }
        }

        private void horizontalScroll_ZoomButtonClicked(object sender, ChartScrollBarZoomButtonClickedEventArgs args)
        {
          // The scroll bar's zoom button zooms out along X only.
          ZoomOutHorizantal();
        }


        /// <summary>
        /// Enable or Disables zoom out button
        /// </summary>
        private void ActivateZoomButton(ChartAxis xAxis, ChartAxis yAxis)
        {
            // zoomed is true when either axis has a ZoomFactor below 1; AutoScale and ZoomOut are
            // enabled to match, and zoomed is kept for UpdateButtonStatus.
            Debug.Assert(xAxis != null);
            Debug.Assert(yAxis != null);

            zoomed = (xAxis.ZoomFactor < MinimumZoomfactor || yAxis.ZoomFactor < MinimumZoomfactor);

            Enable("AutoScale", zoomed);
            Enable("ZoomOut", zoomed);
        }

        /// <summary>
        /// Excutes chart commands on graph control
        /// </summary>
        /// <param name="control">graph control</param>
        /// <param name="command">chart command</param>
        private void ExcuteChartCommand(GraphControl control, ChartCommand command)
        {
            // Both axes are enabled for zooming so the command applies to both, then restored to
            // ZoomAreaChecked. The non-short-circuit & evaluates both null checks.
            ManageAxisZooming(control, true);
            if (command != null & control != null)
            {
                command.Execute(control, COMMAND_PARAMETER);
            }
            ManageAxisZooming(control, false);
        }

        /// <summary>
        /// To save the image in the given format to the given file name
        /// </summary>
        /// <param name="fileName">provide file name</param>
        /// <param name="imgFormat">image format</param>
        public void SaveTraceImage(string fileName, ImageFormat imgFormat)
        {
            // Each container's image is collected in dictionary order and the list is reversed,
            // then the images are stacked top to bottom into one bitmap whose height is their sum
            // and whose width is that of the last image, e.g. three 800×150 images give 800×450.
            if (AllowMultiview && graphControlsList.Count > 0)
            {
                List<Bitmap> bitmapList = new List<Bitmap>();
                foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
                {
                  bitmapList.Add(pair.Value.GraphControl.SaveImage());
                }
                Bitmap[] arr = bitmapList.ToArray();
                Array.Reverse(arr);

                bitmapList = new List<Bitmap>(arr);

                int offset = 0;
                int width = 0;

                foreach (Bitmap bitmap in bitmapList)
                {
                    width = bitmap.Width;
                    offset += bitmap.Height;
                }

                using (Bitmap bitmap = new Bitmap(width, offset))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                        int yPos = 0;
                        foreach (Bitmap loadedBitmap in bitmapList)
                        {
                          g.DrawImage(loadedBitmap, new Rectangle(0, yPos, loadedBitmap.Width, loadedBitmap.Height), new Rectangle(0, 0, loadedBitmap.Width, loadedBitmap.Height), GraphicsUnit.Pixel);
                          yPos += loadedBitmap.Height;
                        }
                        g.Save();
                    }
                    bitmap.Save(fileName, imgFormat);
                }
            }
            else
            {
                  // Single view saves straight to the file name; imgFormat is not passed to
                  // SaveImage here.
                  defaultGraph.GraphControl.SaveImage(fileName);
            }
        }

        public void AutoScale()
        {
          // Resets zoom and sets the X range to the nice range over all channel data; multiview
          // repeats this for each container and syncs the scroll bar from the last one. AutoScale
          // then stays enabled only while the scope is Stopped.
          Debug.WriteLine("Scope::ScopeControl::AutoScale()");
          if (AllowMultiview && graphControlsList.Count > 0)
          {
              GraphControl control = null;
            foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
            {
              ExcuteChartCommand(pair.Value.GraphControl, ChartCommands.ResetZooming);
              pair.Value.GraphControl.PrimaryXAxis.Range = GetXAxisNiceRange();
              control = pair.Value.GraphControl;
            }
              
              ManageHorizantalScroll(control);
          }
          else
          {
            ExcuteChartCommand(defaultGraph.GraphControl, ChartCommands.ResetZooming);
            defaultGraph.GraphControl.PrimaryXAxis.Range = GetXAxisNiceRange();
          }

          Enable("AutoScale", ScopesStatusManagement == ScopeStates.Stopped);
        }

        #region private methods
        /// <summary>
        /// Prepares the default graph control and registers the events
        /// </summary>
        private void InitializeDefaultGraph()
        {
            // The tag makes ClearAdditionalGraphs keep this graph. Both axes start hidden, and
            // RefreshScopeControl shows the X axis once a channel exists.
            defaultGraph.Tag = GRAPHCONTROL_TAG;
            defaultGraph.GraphControl.BackInterior = backInterior;
            defaultGraph.GraphControl.PrimaryXAxis.IsVisible = false;
            defaultGraph.GraphControl.PrimaryYAxis.IsVisible = false;
            defaultGraph.GraphControl.Legend.Visible = showLegends;
            RegisterGraphControlEvents(defaultGraph.GraphControl);
            // Resizing the holder runs RefreshScopeControl so multiview heights follow the new
            // panel height.
            graphHolder.SizeChanged += graphHolder_SizeChanged;
            horizontalScroll.ZoomButtonClicked += horizontalScroll_ZoomButtonClicked;
            horizontalScroll.ValueChanged += horizontalScroll_ValueChanged;
        }

        private void graphHolder_SizeChanged(object sender, EventArgs e)
        {
            RefreshScopeControl();
        }

        /// <summary>
        /// Register events for graph controls
        /// </summary>
        /// <param name="control"></param>
        private void RegisterGraphControlEvents(GraphControl control)
        {
          // Every subscription here must be mirrored in UnRegisterGraphControlEvents; the X axis
          // Zoomed event gets two handlers, one for the zoom tools and one for the scroll bar.
          control.TraceCommentAdd += Graph_TraceCommentAdd;
          control.TraceRemove += Graph_TraceRemove;
          control.TraceSelected += Graph_TraceSelected;
          control.PrimaryXAxis.Zoomed += PrimaryAxis_Zoomed;
          control.PrimaryXAxis.Zoomed += PrimaryXAxis_Zoomed;
          control.PrimaryYAxis.Zoomed += PrimaryAxis_Zoomed;
          control.ChartFormatAxisLabel += control_ChartFormatAxisLabel;
          control.PrimaryYAxis.DimensionsChanged += PrimaryYAxis_DimensionsChanged;
          control.PrimaryXAxis.DimensionsChanged += PrimaryXAxis_DimensionsChanged;
        }

        void PrimaryXAxis_DimensionsChanged(object sender, EventArgs e)
        {
            DimentionChange(sender,e);
        }

        void PrimaryYAxis_DimensionsChanged(object sender, EventArgs e)
        {
            DimentionChange(sender, e);
        }

        /// <summary>
        /// Gives every multiview container the same axis x position: the largest Y-axis Location.X
        /// is applied to every Y and X axis, e.g. 42, 55 and 48 all become 55. In single view
        /// graphControlsList is empty and nothing changes.
        /// </summary>
        private void DimentionChange(object sender, EventArgs e)
        {
            float maxValue = 0;
            foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
            {
                    maxValue = Math.Max(maxValue, pair.Value.GraphControl.PrimaryYAxis.Location.X);
             }

            foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
            {
                pair.Value.GraphControl.PrimaryYAxis.Location = new PointF(maxValue, pair.Value.GraphControl.PrimaryYAxis.Location.Y);
                pair.Value.GraphControl.PrimaryXAxis.Location = new PointF(maxValue, pair.Value.GraphControl.PrimaryXAxis.Location.Y);
            }

        }

        /// <summary>
        /// Formats the axis labels
        /// </summary>
        private void control_ChartFormatAxisLabel(object sender, ChartFormatAxisLabelEventArgs e)
        {
            // Only horizontal labels are rewritten. A frequency display shows the raw value with "
            // Hz"; otherwise the value is read as milliseconds. Handled tells the chart to use the
            // label as given.
            if (e.AxisOrientation != ChartOrientation.Horizontal)
            {
                return;
            }
            if (_displayType == TraceDisplayType.FrequencyAxisTime)
            {
                e.Label = e.Value + " Hz";
            }
            else
            {
            e.Label = GetFormatedLabel(e.Value);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Treats value as milliseconds, truncated to whole milliseconds for the TimeSpan. Below 1
        /// s it shows milliseconds rounded to 3 decimals, below 2 min total seconds, below 2 h
        /// total minutes, otherwise total hours; zero trailing parts are left out of the label.
        /// </summary>
        private string GetFormatedLabel(Double value)
            {
            string formattedString = string.Empty;
            TimeSpan ts = new TimeSpan((long)value * TimeSpan.TicksPerMillisecond);

            if (value < 1000 && value > -1000)
            {
                formattedString = string.Format(Resources.AxisLabel_0_ms, Math.Round(value,3));
            }
            else if (value < 120000 && value > -120000)
                {
                // Example: 90500 gives a TimeSpan of 1 min 30.5 s, so 90 seconds and 500 ms.
                int minute = ts.Minutes * 60; //because min to second 
                int totalSeconds = minute + ts.Seconds;
                int ms = ts.Milliseconds;
                formattedString = ms == 0 ? string.Format(Resources.AxisLabel_0_sec, totalSeconds) : string.Format(Resources.AxisLabel_0_sec_1_ms, totalSeconds, ms);

                }
            else if (value < 7200000 && value > -7200000)
                {
                    // Example: 5430000 gives 1 h 30 min 30 s, so 90 minutes and 30 seconds.
                    int hour = ts.Hours * 60; //because hour to minute 
                    int totalMinus = hour + ts.Minutes;
                    int sec = ts.Seconds;
                    formattedString = sec == 0 ? string.Format(Resources.AxisLabel_0_min, totalMinus) : string.Format(Resources.AxisLabel_0_min_1_sec, totalMinus, sec);
                }
                else
                {
                    // Example: 93600000 gives 1 day 2 h, so 26 hours and 0 minutes; seconds appear
                    // only when non-zero and milliseconds are dropped.
                    int day = ts.Days * 24; //because day to hour 
                    int totalHours = day + ts.Hours;
                    int sec = ts.Seconds;
                    if (sec == 0)
                    {
                        formattedString = string.Format(Resources.AxisLabel_0_hr_1_min, totalHours, ts.Minutes);
                    }
                    else
                    {
                        formattedString = string.Format(Resources.AxisLabel_0_hr_1_min_2_sec, totalHours, ts.Minutes, sec);
                    }

                }
            return formattedString;
            }


        /// <summary>
        /// UnRegister events for graph controls
        /// </summary>
        /// <param name="control"></param>
        private void UnRegisterGraphControlEvents(GraphControl control)
        {
          // Detaches exactly the handlers RegisterGraphControlEvents attached, both Zoomed
          // handlers of the X axis included.
          control.TraceSelected -= Graph_TraceSelected;
          control.TraceRemove -= Graph_TraceRemove;
          control.TraceCommentAdd -= Graph_TraceCommentAdd;
          control.PrimaryXAxis.Zoomed -= PrimaryAxis_Zoomed;
          control.PrimaryXAxis.Zoomed -= PrimaryXAxis_Zoomed;
          control.PrimaryYAxis.Zoomed -= PrimaryAxis_Zoomed;
          control.ChartFormatAxisLabel -= control_ChartFormatAxisLabel;
          control.PrimaryYAxis.DimensionsChanged -= PrimaryYAxis_DimensionsChanged;
          control.PrimaryXAxis.DimensionsChanged -= PrimaryXAxis_DimensionsChanged;
        }

        /// <summary>
        /// Sets the graph control properties
        /// </summary>
        private void SetGraphControlProperties(GraphControl control)
        {
          // Called for every new multiview container; handlers are registered first, then the Y
          // axis is set to ForceZero without its own grid, and legend and grid flags are copied
          // from this control.
          RegisterGraphControlEvents(control);
          control.PrimaryYAxis.ForceZero = true;
          control.PrimaryYAxis.DrawGrid = false;
          control.BackInterior = backInterior;
          control.Legend.Visible = showLegends;
          control.AllowGridView = showGridLines;
        }

        /// <summary>
        /// Notify trace comment add request to top control
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> trace event args </param>
        private void Graph_TraceCommentAdd(object sender, TraceEventArgs e)
        {
          // Forwarded only when a subscriber exists.
          if (TraceCommentAdd != null)
          {
              TraceCommentAdd(sender, e);
          }
        }

        /// <summary>
        /// Notify trace deletion request to top control
        /// </summary>
        /// <param name="sender"> graph control </param>
        /// <param name="e"> trace event data </param>
        private void Graph_TraceRemove(object sender, TraceEventArgs e)
        {
          if (TraceRemoved != null)
          {
            // New args carry the same ids, with this control as sender.
            TraceRemoved(this, new TraceEventArgs(e.ChannelId, e.TraceId));
          }
        }

        /// <summary>
        /// Notify trace selected to top control
        /// </summary>
        /// <param name="sender"> graph control </param>
        /// <param name="e"> trace event data </param>
        private void Graph_TraceSelected(object sender, TraceEventArgs e)
        {
            // A selection made in a graph is reported back through TraceSelected.
            SelectTrace(e.TraceId, true);
        }

        /// <summary>
        /// Selects the trace in both the graph control and Imports and measurement traces view
        /// </summary>
        /// <param name="traceId">identifier of the selected trace</param>
        private void SelectTrace(string traceId, bool selectedInTraceView)
        {
            // An empty id returns without changing the selection.
            if (string.IsNullOrEmpty(traceId))
            {
                return;
            }

            // Unselect the currently selected trace
            UnselectAllTraces();

            TraceGraphInfo selectedTraceGraphInfo;
            ChannelGraphInfo selectedChannelGraphInfo;

            // An unknown id leaves every trace unselected and disables the Cursor tool.
            bool traceFound = GetChannelAndTraceByTraceId(out selectedTraceGraphInfo, out selectedChannelGraphInfo, traceId);

            if (traceFound)
            {
                // 1. Select the trace in graph control
                selectedTraceGraphInfo.IsSelected = true;

                selectedChannelId = selectedChannelGraphInfo.Id;
                if (!AllowMultiview)
                {
                  selectedChannelGraphInfo.Selected = true;
                  // In single view, channels with a different Unit lose Selected while those with
                  // the same unit keep it; UpdateGridLines then draws the grid of the first
                  // Selected channel's unit.
                  foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
                  {
                    if (!pair.Value.Unit.Equals(selectedChannelGraphInfo.Unit))
                    {
                      pair.Value.Selected = false;
                    }
                  }
                }
                // 2. Configure the axis
              SetChannelAxis(selectedChannelGraphInfo);

                // 3. Enable the toolbar framework cursor active and disabled according to graph
                Enable("Cursor", selectedTraceGraphInfo.CanConfigureCursor);
                // The Cursor tool is enabled when the trace allows cursors and checked when it
                // shows them.
                Checked("Cursor", selectedTraceGraphInfo.ShowCursors);

                if (selectedInTraceView)
                {
                  // 3. Notify the trace view to select the required trace in trace selector control
                  if (TraceSelected != null)
                  {
                      TraceSelected(this, new TraceEventArgs(selectedChannelGraphInfo.Id, traceId));
                  }
                }
            }
            else
            {
                Enable("Cursor", false);
            }
            UpdateGridLines();
            // A full garbage collection is forced on every selection.
            GC.Collect();
        }

        /// <summary>
        /// Configures the selcted trace control by setting the axis
        /// </summary>
        /// <param name="channelGraphInfo">channel graph information</param>
        private void SetChannelAxis(ChannelGraphInfo channelGraphInfo)
        {
          // Recolors and repaints the graph that holds the channel; a null channel only writes a
          // debug line.
          if (channelGraphInfo != null)
          {
              GraphControl graphControl = GetGraphControlByChannelId(channelGraphInfo.Id);
              graphControl.UpdateColor(channelGraphInfo);
              graphControl.Refresh();
          }
          else
          {
            Debug.WriteLine("ScopeControl.SetChannelAxis: channelGraphInfo is null");
          }
        }

        /// <summary>
        /// Clears aditional graph controls
        /// </summary>
        private void ClearAdditionalGraphs()
        {
          // Untagged containers are collected first, then removed and disposed, and
          // graphControlsList is emptied; defaultGraph carries a Tag and is kept.
          List<Control> controls = new List<Control>();
          foreach (Control control in graphHolder.Controls)
          {
            if (control is GraphControlContainer)
            {
              if (control.Tag == null)//Exclude default graph 
              {
                controls.Add(control);
              }
            }
          }

          foreach (Control control in controls)
          {
            graphHolder.Controls.Remove(control);
            control.Dispose();
          }

          graphControlsList.Clear();
          controls.Clear();
        }

        /// <summary>
        /// Binds the channel graph info data to graph control
        /// </summary>
        /// <param name="control"> graph control </param>
        /// <param name="channelGraphInfo"> channel info </param>
        private void BindChannelInfoToGraph(GraphControl control, ChannelGraphInfo channelGraphInfo)
        {
          // Adds each trace's series, binds its data series to this graph's X axis, and recreates
          // cursors for traces with ShowCursors.
          foreach (KeyValuePair<string, TraceGraphInfo> pair in channelGraphInfo.Traces)
            {
              control.SeriesAdd(channelGraphInfo, pair.Value);
              pair.Value.DataSeries.XAxis = control.PrimaryXAxis;
              if (pair.Value.ShowCursors)
              {
                ConfigureCursors(control, pair.Value.Series, true);
              }
            }
        }

        /// <summary>
        /// Refreshes the Scope control and initiates changes to each and every child controls like Legends and cursors etc.,
        /// </summary>
        public void RefreshScopeControl()
        {
            // Returns at once while refresh is false.
            if (!refresh)
            {
                return;
            }
            if (AllowMultiview)
            {
              if (graphControlsList.Count > 0)
              {
                defaultGraph.Visible = false;
                // Heights come from the number of visible containers, capped at
                // MULTI_VISIBLE_VIEWS.
                int newHeight = CalculateMultiviewControlHeight(VisibleGraphControlCount, MULTI_VISIBLE_VIEWS, graphHolder.Height);

                foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
                {
                  pair.Value.Height = newHeight;
                }
              }
              else
              {
                // Multiview with no containers clears the default graph's series and shows it
                // filling the holder.
                defaultGraph.GraphControl.SeriesClear();
                defaultGraph.Dock = DockStyle.Fill;
                defaultGraph.GraphControl.PrimaryXAxis.IsVisible = channels.Count > 0;
                defaultGraph.Visible = true;

              }
            }
            else
            {
                defaultGraph.GraphControl.PrimaryXAxis.IsVisible = channels.Count > 0;
                defaultGraph.Dock = DockStyle.Fill;
                defaultGraph.Visible = true;
            }
            // Reassigning LegendsVisible after this reapplies legend visibility to the graphs that
            // exist now.
            Enable("Legend", channels.Count > 0);
            // Update Legends
            LegendsVisible = showLegends;
            UpdateLegends();
            // GridLines
            UpdateGridLines();
            //Update the button Status
            ManageChartCursors();
            // Tool states are recomputed from the scope state.
            UpdateButtonStatus();
        }

        public void UpdateLegends()
        {
          // Each channel's legends are updated; DeleteAllTrace is enabled when any trace has data
          // and the scope is Stopped. Once a trace with data is found, later inner loops break at
          // their first trace, but every channel still updates its legends.
          bool tracePresent = false;
          foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
          {
            pair.Value.UpdateLegends();
            foreach (KeyValuePair<string, TraceGraphInfo> keyValuePair in pair.Value.Traces)
            {
              tracePresent |= !(keyValuePair.Value.IsEmpty);
              if (tracePresent)
              {
                  break;
              }
            }
          }
          Enable("DeleteAllTrace", tracePresent && (ScopesStatusManagement == ScopeStates.Stopped));
      }

      /// <summary>
      /// A height is the panel height over the visible count, or over the maximum if more are
      /// visible, e.g. 600 px with 3 graphs gives 200, with 6 gives 150, with 0 keeps 600.
      /// </summary>
      private int CalculateMultiviewControlHeight(int nbControlToDisplay, int nbMaxVisibleControl, int panelHeight)
        {
            int newHeight = panelHeight;

            if (nbControlToDisplay > 0)
            {
                if (nbControlToDisplay > nbMaxVisibleControl)
                {
                    newHeight = panelHeight / nbMaxVisibleControl;
                }
                else
                {
                    newHeight = panelHeight / nbControlToDisplay;
                }
            }

            return newHeight;
        }

        /// <summary>
        /// Used to Set cursor status based on the selected trace
        /// </summary>
        private void ManageChartCursors()
        {
            // The Cursor tool follows the selected trace; with no selection it is disabled and
            // unchecked.
            TraceGraphInfo selectedTrace = null;
            ChannelGraphInfo channelInfo = null;

            if (GetChannelAndTraceSelected(out selectedTrace, out channelInfo))
            {
                Enable("Cursor", selectedTrace.CanConfigureCursor);
                Checked("Cursor", selectedTrace.ShowCursors);
            }
            else
            {
                Enable("Cursor", false);
                Checked("Cursor", false);
            }
        }

        /// <summary>
        /// Takes the lowest XMin and highest XMax over all channels, written into the xMin and xMax
        /// fields, with interval span / VISIBLE_GRID, e.g. 0..500 gives 50. The bounds are not
        /// rounded.
        /// </summary>
        private MinMaxInfo GetXAxisRange()
        {
            bool isChannelEmpty = true;

            xMax = double.MinValue;
            xMin = double.MaxValue;

          foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
            {
                isChannelEmpty &= pair.Value.IsEmpty;
                if (xMax < pair.Value.XMax)
                {
                    xMax = pair.Value.XMax;
                }
                if (xMin > pair.Value.XMin)
                {
                    xMin = pair.Value.XMin;
                }
            }

            // The sentinels survive only when there are no channels; then, or when every channel
            // IsEmpty, XAxisMin and XAxisMax are used.
            if (xMax == double.MinValue)
            {
                xMax = XAxisMax;
            }

            if (xMin == double.MaxValue)
            {
                xMin = XAxisMin;
            }

            if (isChannelEmpty)
            {
                Debug.WriteLine("Scope::ScopeControl::GetXAxisRange() isChannelEmpty=" + isChannelEmpty);

              xMax = XAxisMax;
              xMin = XAxisMin;
            }
            MinMaxInfo xAxisRange = new MinMaxInfo(xMin, xMax, (xMax - xMin) / VISIBLE_GRID);
            Debug.WriteLine("Scope::ScopeControl::GetXAxisRange xAxisRange Max=" + xAxisRange.Max + " Min=" + xAxisRange.Min);
            return xAxisRange;
        }

        /// <summary>
        /// Same bounds and fallbacks as GetXAxisRange, passed through SetNiceRange so both ends sit
        /// on a round interval.
        /// </summary>
        private MinMaxInfo GetXAxisNiceRange()
        {
            bool isChannelEmpty = true;

            xMax = double.MinValue;
            xMin = double.MaxValue;

            foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
            {
                isChannelEmpty &= pair.Value.IsEmpty;
                if (xMax < pair.Value.XMax)
                {
                    xMax = pair.Value.XMax;
                }
                if (xMin > pair.Value.XMin)
                {
                    xMin = pair.Value.XMin;
                }
            }

            if (xMax == double.MinValue)
            {
                xMax = XAxisMax;
            }

            if (xMin == double.MaxValue)
            {
                xMin = XAxisMin;
            }

            if (isChannelEmpty)
            {
                Debug.WriteLine("Scope::ScopeControl::GetXAxisRange() isChannelEmpty=" + isChannelEmpty);
                xMax = XAxisMax;
                xMin = XAxisMin;
            }

            return SetNiceRange(new DoubleRange(xMin, xMax));
        }

        /// <summary>
        /// Target number of intervals SetNiceRange aims for.
        /// </summary>
        double m_desiredIntervals = 10;
        /// <summary>
        /// Zero-inclusion flags read by CalculatePadding and TweakToZero.
        /// </summary>
        private bool m_forceZero = true;
        private bool m_preferZero = true;

        /// <summary>
        /// Example: 0..95 gives a raw interval of 9.5, a nice interval of 10 and the range 0..100.
        /// </summary>
        private MinMaxInfo SetNiceRange(DoubleRange baseRange)
        {
            // A zero-width range is widened with DoubleRange.Inflate by 0.5 so the interval has a
            // non-zero span to divide.
            if (baseRange.Delta == 0)
            {
                baseRange = DoubleRange.Inflate(baseRange, 0.5);
            }

            //// first calculate a reasonable build interval.
            double rawInterval = baseRange.Delta / m_desiredIntervals;

            //// then find the nice value that is the closest to the interval.
            double niceInterval = CalculateNiceInternal(rawInterval);

            //// next, readjust the range, stretching it at the start/end to fall nicely on
            //// the marks.
            DoubleRange expandedRange = CalculatePadding(baseRange, niceInterval);

            return new MinMaxInfo(expandedRange.Start, expandedRange.End, niceInterval);
        }

        /// <summary>
        /// The mantissas a nice interval may take, each multiplied by a power of ten.
        /// </summary>
        static readonly double[] c_intervalDivs = new double[] { 1.0, 2.0, 5.0, 10.0 };

        /// <summary>
        /// Given a raw interval, find the next "nicer" interval that it falls between and set it.
        /// </summary>
        /// <param name="desiredInterval"></param>
        /// <returns>nice interval</returns>
        private double CalculateNiceInternal(double desiredInterval)
        {
            // Example: 0.037 has order 0.01 and mantissa 3.7; its distances to 1, 2, 5 and 10 are
            // 2.7, 1.7, 1.3 and 6.3, so the result is 0.05. On a tie the strict < keeps the
            // smaller candidate, e.g. 1.5 gives 1.
            double intervalOrder = Math.Pow(10, Math.Floor(Math.Log10(desiredInterval)));
            double adjustedDesiredInterval = desiredInterval / intervalOrder;

            double closestDist = double.MaxValue;

            foreach (double div in c_intervalDivs)
            {
                double dist = Math.Abs(div - adjustedDesiredInterval);//we need closest distance
                if (dist < closestDist)
                {
                    closestDist = dist;
                    desiredInterval = div * intervalOrder;
                }
            }

            return desiredInterval;
        }


        /// <summary>
        /// Tweaks the range by "expanding" each end to either the next or previous major interval.  
        /// The resulting range will be an exact multiple of the label interval.
        /// </summary>
        /// <param name="baseRange"></param>
        /// <param name="interval"></param>
        /// <returns></returns>
        private DoubleRange CalculatePadding(DoubleRange baseRange, double interval)
        {
            // The start is rounded down and the end up to multiples of interval through
            // ChartMath.Round, e.g. 3..95 with interval 10 becomes 0..100.
            bool hasZeroPlease = m_forceZero || m_preferZero;

            //round down for the start of the range
            double start = ChartMath.Round(baseRange.Start, interval, false/*roundDown*/);

            //round up for the end of the range.
            double end = ChartMath.Round(baseRange.End, interval, true/*round up*/);

            return new DoubleRange(start, end);
        }

        /// <summary>
        /// If a range comes pretty close to the zero, we'll expand it just a tad to include it.
        /// </summary>
        /// <param name="range"></param>
        /// <param name="interval"></param>
        /// <returns></returns>
        private DoubleRange TweakToZero(DoubleRange range, double interval)
        {
            // With m_forceZero the range is extended to include 0. Otherwise m_preferZero adds 0
            // only when the start lies within half an interval of zero from above or the end
            // within half an interval of zero from below.
            if (m_forceZero)
            {
                range = DoubleRange.Union(range, 0.0);
            }
            else if (m_preferZero)
            {
                var snapHigh = new DoubleRange(0.0, interval / 2.0);
                var snapLow = new DoubleRange(0.0, -interval / 2.0);

                if (snapHigh.Inside(range.Start) || snapLow.Inside(range.End))
                {
                    range = DoubleRange.Union(range, 0.0);
                }
            }
            return range;
        }

        private MinMaxInfo GetXAxisRangeDelayDuration()
        {
          
            // Nice range over XAxisMin..XAxisMax as last set by sampling, window and delay; the
            // xMin and xMax fields are overwritten.
            xMax = this.XAxisMax;
            xMin = this.XAxisMin;

            return SetNiceRange(new DoubleRange(xMin, xMax));
        }

        /// <summary>
        /// Gets visible graph control count for multi-view
        /// </summary>
        private int VisibleGraphControlCount
        {
            get
            {
                // Counts only containers whose Visible flag is set, so hidden channels give their
                // space to the visible ones.
                int count = 0;
                foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
                {
                    if (pair.Value.Visible)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        #endregion

        public bool GetChannelAndTraceSelected(out TraceGraphInfo selectedTrace, out ChannelGraphInfo selectedChannel)
        {
          // The break leaves only the inner loop, so later channels are still searched and the
          // last channel with a selected trace wins; with none, both outputs are null and false is
          // returned.
          bool isSelected = false;
          selectedTrace = null;
          selectedChannel = null;
          foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
            {
              foreach (KeyValuePair<string, TraceGraphInfo> keyValuePair in pair.Value.Traces)
              {
                if (keyValuePair.Value.IsSelected)
                {
                  selectedTrace = keyValuePair.Value;
                  selectedChannel = pair.Value;
                  isSelected = true;
                  break;
                }
              }
            }
            return isSelected;
        }

        public bool GetChannelAndTraceByTraceId(out TraceGraphInfo foundTrace, out ChannelGraphInfo foundChannel, string traceId)
        {
            // As in GetChannelAndTraceSelected, the break leaves only the inner loop, so if two
            // channels share a trace id the later channel wins.
            bool found = false;
            foundTrace = null;
            foundChannel = null;

            foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
            {
              foreach (KeyValuePair<string, TraceGraphInfo> keyValuePair in pair.Value.Traces)
              {
                if (keyValuePair.Value.Id.Equals(traceId))
                {
                  foundTrace = keyValuePair.Value;
                  foundChannel = pair.Value;
                  found = true;
                  break;
                }
              }
            }
            return found;
        }

        /// <summary>
        /// loop through channels and unselect all the traces
        /// </summary>
        private void UnselectAllTraces()
        {
          // Clears IsSelected on every trace and unchecks the Cursor tool; channel Selected flags
          // are left as they are.
          foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
            {
              foreach (KeyValuePair<string, TraceGraphInfo> keyValuePair in pair.Value.Traces)
              {
                keyValuePair.Value.IsSelected = false;
              }
            }
            Checked("Cursor", false);
        }

        /// <summary>
        /// Return the corresponding graphcontrol 
        /// </summary>
        /// <param name="channelIdentifier">channalidentifier is channelid or null for default graph control</param>
        /// <returns>return graphControl based on channel identifer</returns>
        private GraphControl GetGraphControlByChannelId(string channelIdentifier)
        {
            // Single view always returns defaultGraph, whatever the id; multiview returns null for
            // a null id or an id without a container.
            GraphControl graphControl = null;
            GraphControlContainer containerControl = null;
            if (AllowMultiview)
            {
                if (channelIdentifier != null)
                {
                    if (graphControlsList.TryGetValue(channelIdentifier, out containerControl) == false)
                    {
                        Debug.WriteLine("ScopeControl.GetGraphControlByChannelId: graphcontrol not found");
                    }
                    else
                    {
                        graphControl = containerControl.GraphControl;
                    }
                }
                else
                {
                    Debug.WriteLine("ScopeControl.GetGraphControlByChannelId: Channelidentifier is null");
                }
            }
            else
            {
                graphControl = defaultGraph.GraphControl;
            }
            return graphControl;
        }        

        /// <summary>
        /// Indicates status of scope
        /// </summary>
        public ScopeStates ScopesStatusManagement
        {
            get { return _scopesStatusManagement; }
            set
            {
                // Every change of state re-evaluates which tools are enabled.
                _scopesStatusManagement = value;
                UpdateButtonStatus();
            }
        }

        private void UpdateButtonStatus()
        {
          // Most tools are enabled only when Stopped; ZoomArea also needs single view, ZoomOut an
          // active zoom, and CopyTrace at least one channel.
          Debug.WriteLine("Scope::GraphToolbar::UpdateButtonStatus ScopeState=" + _scopesStatusManagement);

          Enable("SwitchFft", _scopesStatusManagement == ScopeStates.Stopped);
          Enable("CopyTrace", channels.Count > 0 && (_scopesStatusManagement == ScopeStates.Stopped));

          Enable("ZoomArea", _scopesStatusManagement == ScopeStates.Stopped && !AllowMultiview);
          Enable("ZoomIn", _scopesStatusManagement == ScopeStates.Stopped);
          Enable("ZoomOut", _scopesStatusManagement == ScopeStates.Stopped && zoomed);
          Enable("AutoScale", _scopesStatusManagement == ScopeStates.Stopped);
        }

        /// <summary>
        /// Fallback end of the X range and target of the sampling methods; 100 until changed.
        /// </summary>
        private double XAxisMax { get; set; }

        private double XAxisMin { get; set; }

        /// <summary>
        /// Scratch bounds overwritten by each range helper on every call.
        /// </summary>
        private double xMax = 100;
        private double xMin = 0;

        /// <summary>
        /// Gets the dictionary containing detailed channel information
        /// </summary>
        public Dictionary<string, ChannelGraphInfo> Channels
        {
            // Returns the live dictionary, not a copy; adding or removing through it does not
            // touch any graph.
            get { return channels; }
        }

        #region Language
        public void ChangeUICulture(CultureInfo newCulture)
        {
            // The resource manager is built for the runtime type, so a derived control looks up
            // its own resources; IUICulture children also relocalize themselves.
            ComponentResourceManager resources = new ComponentResourceManager(this.GetType());
            foreach (Control control in this.Controls)
            {
                resources.ApplyResources(control, control.Name, newCulture);
                if (control is IUICulture)
                {
                    (control as IUICulture).ChangeUICulture(newCulture);
                }
                ChangeCulture(control, resources, newCulture);
            }
            //Changing culture of the top most control
            resources.ApplyResources(this, "$this", newCulture);
        }

        /// <summary>
        /// Walks every descendant; IUICulture controls relocalize themselves, the rest get
        /// resources by control name.
        /// </summary>
        private void ChangeCulture(Control control1, ComponentResourceManager resources, CultureInfo newCulture)
        {
            foreach (Control control in control1.Controls)
            {
                if (control is IUICulture)
                {
                    (control as IUICulture).ChangeUICulture(newCulture);
                }
                else
                {
                    // Failures applying resources to nested controls are swallowed so one control
                    // cannot stop the walk.
                    try
                    {
                        resources.ApplyResources(control, control.Name, newCulture);
                    }
                    catch
                    {
                        //if user loaded a custom control, which doesn't support IUICulture, then this exception is ignored
                    }
                }
                // The walk also descends into IUICulture controls, so their children are also
                // given resources from this manager.
                ChangeCulture(control, resources, newCulture);
            }
        }

        #endregion

      public void SuspendUI()
      {
        SuspendLayout();
      }

      public void ResumeUI()
      {
        ResumeLayout();
      }

      public void BeginUpdate()
      {
        // Both BeginUpdate and EndUpdate do nothing in multiview, so a pair only balances if the
        // mode does not change between the two calls.
        if (AllowMultiview)
        {
          return;
        }
        defaultGraph.GraphControl.BeginUpdate();
      }

      public void EndUpdate()
      {
        if (AllowMultiview)
        {
          return;
        }
        defaultGraph.GraphControl.EndUpdate();
      }

      /// <summary>
      /// Updates the y axis label of the channels of the given device parameter
      /// </summary>
      /// <param name="deviceName">name of the device</param>
      /// <param name="path">parameter path</param>
      /// <param name="unit">new unit</param>
      public void UpdateUnit(string deviceName, string path, string unit)
      {
        // Sets LabelY on every channel with this device name and parameter path; nothing is
        // refreshed here.
        foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
        {
          ChannelGraphInfo channelInfo = pair.Value;
          if (channelInfo.DeviceName.Equals(deviceName) && channelInfo.ParameterPath.Equals(path))
          {
            channelInfo.LabelY = unit;
          }
        }
      }

      public bool ShowGridlines
      {
        get
        {
          return showGridLines;
        }
        set
        {
            // Only a real change touches the graphs: every container and the default graph get the
            // flag, then the Y axis grids are redrawn.
            if (showGridLines != value)
            {
                showGridLines = value;
                foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
                {
                    pair.Value.GraphControl.AllowGridView = showGridLines;
                }
                defaultGraph.GraphControl.AllowGridView = showGridLines;
                UpdateGridLines();
            }
        }
      }

      /// <summary>
      /// Gridline for the individual graph controls
      /// </summary>
      private void UpdateGridLines()
      {
        // No channels: the default Y axis draws the grid. Multiview: every channel is Selected and
        // draws its own grid. Single view: only the Y axis whose AxisList key equals the first
        // Selected channel's Unit draws it.
        if (channels.Count == 0)
        {
            defaultGraph.GraphControl.PrimaryYAxis.DrawGrid = showGridLines;
        }
        //Multiview->update all channel
        else if (AllowMultiview)
        {
            foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
            {
                pair.Value.Selected = true;
                pair.Value.ShowGridLines = showGridLines;
                pair.Value.DrawGrid();
            }
        }
        else if (!AllowMultiview)
        {
            bool isAnyChanneSelected = false;
            bool isChannelFound = false;
            string unit = string.Empty;
            defaultGraph.GraphControl.PrimaryYAxis.DrawGrid = false;
                      
            foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
            {
                if (!isChannelFound)
                {
                    isChannelFound = pair.Value.Selected;
                    if (isChannelFound)
                    {
                        selectedChannelId = pair.Value.Id;
                        unit = pair.Value.Unit;
                    }
                }
                isAnyChanneSelected |= pair.Value.Selected;
                pair.Value.ShowGridLines = showGridLines;
            }
            
            // With nothing Selected, the first channel becomes Selected and supplies the unit.
            if (!isAnyChanneSelected)
            {
                foreach (KeyValuePair<string, ChannelGraphInfo> pair in channels)
                {
                    pair.Value.Selected = true;
                    selectedChannelId = pair.Value.Id;
                    unit = pair.Value.Unit;
                    break;
                }
            }
            //based on unit update gridline
            if (!string.IsNullOrEmpty(unit))
            {
                // An empty unit leaves every axis as it was, with the default Y grid already
                // turned off above.
                foreach (KeyValuePair<string, ChartAxis> pair in defaultGraph.GraphControl.AxisList)
                {
                    if (unit.Equals(pair.Key))
                    {
                        pair.Value.DrawGrid = showGridLines;
                    }
                    else
                    {
                        pair.Value.DrawGrid = false;
                    }
                }
            }
        }
      }
      public void DisableDeleteAllTrace()
      {
	  Enable("DeleteAllTrace", false);
      }

        public void SetTraceSampling(double samplingDuration)
        {
            // Clears the sampling window, so UpdateTrace no longer pins to duration. Before any
            // trace was added the duration becomes XAxisMax; afterwards both bounds come from the
            // data.
            sampligWindowSet = false;
            if (IsTracePresent == false)
            {
                this.XAxisMax = samplingDuration;
            }
            else
            {
                MinMaxInfo rangeInfo = GetXAxisRange();
                this.XAxisMax = rangeInfo.Max;
                this.XAxisMin = rangeInfo.Min;
            }
          if (AllowMultiview)
          {
              foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
              {
                pair.Value.GraphControl.PrimaryXAxis.Range = GetXAxisRangeDelayDuration();
              }
          }
          else
            {
                // The default graph's range is only set when it has series; otherwise the stored
                // bounds apply at the next range computation.
                if (defaultGraph.GraphControl.Series.Count > 0)
                {
                    defaultGraph.GraphControl.PrimaryXAxis.Range = GetXAxisRangeDelayDuration();
                }
            }
            Enable("AutoScale", true);
        }

        public void SetTraceSamplingWindow(double windowSize, double duration)
        {
            // The window is capped at duration, e.g. 20000 over 10000 gives 10000, and becomes
            // XAxisMax, the end of the nice range applied below.
            Debug.WriteLine("Scope::ScopeControl::SetTraceSamplingWindow. windowSize=" + windowSize + " duration=" + duration);
            sampligWindowSet = true;
            this.duration = duration;
            this.windowSize = (windowSize > duration) ? duration : windowSize;
            this.XAxisMax = this.windowSize;
            
            if (AllowMultiview)
            {
                foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
                {
                    pair.Value.GraphControl.PrimaryXAxis.Range = GetXAxisRangeDelayDuration();
                }
            }
            else
            {
                if (defaultGraph.GraphControl.Series.Count > 0)
                {
                    defaultGraph.GraphControl.PrimaryXAxis.Range = GetXAxisRangeDelayDuration();
                }
            }
            Enable("AutoScale", true);
        }

        public void SetTraceDelay(double timeDelay)
        {
            // The delay becomes the start of the X axis, applied through the same nice range as
            // the sampling settings.
            this.XAxisMin = timeDelay;
            if (AllowMultiview)
          {
              foreach (KeyValuePair<string, GraphControlContainer> pair in graphControlsList)
              {
                  pair.Value.GraphControl.PrimaryXAxis.Range = GetXAxisRangeDelayDuration();
              }
          }
          else
            {
                if (defaultGraph.GraphControl.Series.Count > 0)
                {
                    defaultGraph.GraphControl.PrimaryXAxis.Range = GetXAxisRangeDelayDuration();
                }
            }
            Enable("AutoScale", true);
        }

        /// <summary>
        /// Set by AddTrace and not cleared by any method of this class.
        /// </summary>
        public bool IsTracePresent { get; set; }

        protected override void Dispose(bool disposing)
        {
            // Only components is disposed here; base.Dispose disposes the child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the layout: graphHolder holds defaultGraph and fills panel, and horizontalScroll
        /// is docked at the bottom of panel and starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.graphHolder = new Panel();
            this.defaultGraph = new GraphControlContainer();
            this.panel = new Panel();
            this.horizontalScroll = new ChartHScrollBarEx();
            this.graphHolder.SuspendLayout();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // graphHolder
            // 
            this.graphHolder.AutoScroll = true;
            this.graphHolder.AutoSize = true;
            this.graphHolder.BackColor = Color.White;
            this.graphHolder.Controls.Add(this.defaultGraph);
            this.graphHolder.Dock = DockStyle.Fill;
            this.graphHolder.Location = new Point(0, 0);
            this.graphHolder.Name = "graphHolder";
            this.graphHolder.Size = new Size(951, 386);
            this.graphHolder.TabIndex = 1;
            // 
            // defaultGraph
            // 
            this.defaultGraph.Dock = DockStyle.Fill;
            this.defaultGraph.Location = new Point(0, 0);
            this.defaultGraph.Margin = new Padding(2);
            this.defaultGraph.Name = "defaultGraph";
            this.defaultGraph.Size = new Size(951, 386);
            this.defaultGraph.TabIndex = 0;
            this.defaultGraph.ZoomAreaChecked = false;
            // 
            // panel
            // 
            this.panel.Controls.Add(this.graphHolder);
            this.panel.Controls.Add(this.horizontalScroll);
            this.panel.Dock = DockStyle.Fill;
            this.panel.Location = new Point(0, 0);
            this.panel.Name = "panel";
            this.panel.Size = new Size(951, 401);
            this.panel.TabIndex = 1;
            // 
            // horizontalScroll
            // 
            this.horizontalScroll.BackColor = SystemColors.Control;
            this.horizontalScroll.ChartArea = null;
            this.horizontalScroll.ChartAxis = null;
            this.horizontalScroll.Dock = DockStyle.Bottom;
            this.horizontalScroll.LargeChange = 10;
            this.horizontalScroll.Location = new Point(0, 386);
            this.horizontalScroll.Maximum = 100;
            this.horizontalScroll.Minimum = 0;
            this.horizontalScroll.Name = "horizontalScroll";
            this.horizontalScroll.Size = new Size(951, 15);
            this.horizontalScroll.SmallChange = 1;
            this.horizontalScroll.TabIndex = 2;
            this.horizontalScroll.Value = 0;
            this.horizontalScroll.Visible = false;
            // 
            // ScopeControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ControlDark;
            this.Controls.Add(this.panel);
            this.Margin = new Padding(2);
            this.Name = "ScopeControl";
            this.Size = new Size(951, 441);
            this.graphHolder.ResumeLayout(false);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
