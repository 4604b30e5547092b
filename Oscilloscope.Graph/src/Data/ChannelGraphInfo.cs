/*
 * Groups one channel's traces in a dictionary and pushes channel-level changes out to every trace
 * in it: visibility, color, axis titles and the X-axis unit chosen by display type. Each property
 * setter returns early when the value is unchanged, so traces are touched only on a real change. A
 * trace added to Traces later does not pick up the current channel state. Aggregates such as the X
 * range, emptiness and the cursor flag are recomputed by scanning the traces on every read.
 * Defining DEBUG here keeps this file's Debug.WriteLine calls compiled in any build.
 */
#define DEBUG
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using Syncfusion.Windows.Forms.Chart;

using ScopeGUI;

namespace Oscilloscope.Graph.Data
{
    public class ChannelGraphInfo
    {
        /// <summary>
        /// Callers fill this map through Traces, under string keys of their choosing. This class
        /// never adds or removes entries.
        /// </summary>
        readonly Dictionary<string, TraceGraphInfo> traces = new Dictionary<string, TraceGraphInfo>();

        bool isVisible = true;
        private Color channelColor;
        private string labelX;
        private string labelY;
        /// <summary>
        /// Copied from labelY at construction only, so it keeps the first Y label even after LabelY
        /// changes.
        /// </summary>
        private readonly string unit;

        ScopeGUI.TraceDisplayType _displayType;
           private bool _selected = false;
        private bool _ShowGridLines = false;

        public ChannelGraphInfo(string id, string displayText, string labelX, string labelY, Color color)
        {
            DisplayText = displayText;
            Id = id;
            this.labelX = labelX;
            this.labelY = labelY;
            this.unit = labelY;
            this.channelColor = color;
            // isVisible already starts true and no traces exist yet, so this assignment changes
            // nothing.
            this.Visible = true;
        }

        public ChannelGraphInfo(string id, string displayText, string labelX, string labelY, Color color, bool visible)
            : this(id, displayText, labelX, labelY, color)
        {
            // No traces exist yet, so setting false here only flips the flag for traces added
            // later.
            this.Visible = visible;
        }

        /// <summary>
        /// channel visibility
        /// </summary>
        public bool Visible
        {
            get { return isVisible; }

            set
            {
                if (isVisible != value)
                {
                    isVisible = value;

                    foreach (var t in this.Traces)
                    {
                        t.Value.Visible = this.isVisible;
                    }
                }
            }
        }

        public string Id { get; set; }

        public Color Color
        {
            get { return this.channelColor; }
            set
            {
                if (this.channelColor != value)
                {
                    this.channelColor = value;

                    //apply the channel color to all traces
                    foreach (var t in this.Traces)
                    {
                        t.Value.Color = this.channelColor;
                    }
                }
            }
        }

        public string LabelX
        {
            get { return this.labelX; }
            set
            {
                if (this.labelX != value)
                {
                    this.labelX = value;

                    foreach (var t in this.Traces)
                    {
                        // Writes the title onto each trace series' own X axis rather than storing
                        // it in a single shared place.
                        t.Value.Series.XAxis.Title = this.labelX;
                    }
                }
            }
        }

        public string LabelY
        {
            get { return this.labelY; }
            set
            {
                if (this.labelY != value)
                {
                    this.labelY = value;

                    foreach (var t in this.Traces)
                    {
                        t.Value.Series.YAxis.Title = this.labelY;
                    }
                }
            }
        }

        /// <summary>
        /// The quantity displayed by the traces in this channel.
        /// </summary>
        public string Unit
        {
            get { return this.unit; }
        }

        public bool Active { get; set; }

        public Dictionary<string, TraceGraphInfo> Traces
        {
            get { return this.traces; }
        }

        public string DisplayText { get; set; }

        public double XMin
        {
            get
            {
                // With no traces this returns double.MaxValue, and XMax returns double.MinValue. A
                // trace with no points reports those same extremes, so it never narrows the
                // result.
                double min = double.MaxValue;
                foreach (var t in traces)
                {
                    if (min > t.Value.XMin)
                        min = t.Value.XMin;
                }

                return min;
            }
        }

        public double XMax
        {
            get
            {
                double max = double.MinValue;
                foreach (var t in traces)
                {
                    if (max < t.Value.XMax)
                        max = t.Value.XMax;
                }

                return max;
            }
        }

        public bool IsEmpty
        {
            get
            {
                // Starts true, so a channel with no traces, or with only null entries, counts as
                // empty.
                bool result = true;
                foreach (var t in this.traces)
                {
                    if (t.Value != null)
                        result &= t.Value.IsEmpty;
                }
                return result;
            }
        }

        public bool ShowCursors
        {
            get
            {
                // True as soon as any non-null trace wants cursors shown.
                bool videOuCacher = false;
                foreach (var t in this.traces)
                {
                    if (t.Value != null)
                        videOuCacher |= t.Value.ShowCursors;
                }
                return videOuCacher;
            }
        }

        public TraceDisplayType DisplayType
        {
            get { return _displayType; }
            set
            {
                if (_displayType != value)
                {
                    this._displayType = value;
                    // This writes the field directly instead of going through LabelX. Only each
                    // series' XAxisLabel is updated; the axis titles are left as they were. For
                    // example, TDT_Frequency gives "Hz" and every other type gives "ms".
                    this.labelX = (this._displayType == TraceDisplayType.TDT_Frequency) ? "Hz" : "ms";

                    foreach (var t in this.traces)
                    {
                        if (t.Value != null)
                            t.Value.DataSeries.XAxisLabel = this.labelX;
                    }
                }
            }
        }

   
        
        public string DeviceName { get; set; }

        public string ParameterPath { get; set; }

        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }

        public bool ShowGridLines
        {
            get { return _ShowGridLines; }
            set { _ShowGridLines = value; }
        }

        internal void DrawGrid()
        {

            // The loop breaks after the first trace, so only that trace's Y axis gets the grid
            // setting. The grid is drawn only when the channel is both selected and has
            // ShowGridLines on.
            foreach (var t in this.Traces)
            {
                t.Value.Series.YAxis.DrawGrid = (_selected && _ShowGridLines);
                break;
            }
        }

        public void UpdateLegends()
        {
            // Only the first trace in dictionary order keeps a visible legend item, giving one
            // legend entry per channel. The counter still advances past a trace whose legend item
            // throws, so a later trace cannot take its place.
            int i = 0;
            foreach (var t in this.Traces)
            {
                try
                {
                    ((ChartLegendItem)t.Value.DataSeries.LegendItem).Visible = (i++ == 0);
                }
                catch (NullReferenceException null_ex)
                {
                    Debug.WriteLine("Scope::UpdateLegends()()::Exception=" + null_ex.Message);
                }
            }
        }
    }
}
