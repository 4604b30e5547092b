/*
 * Wraps one line-type ChartSeries for a trace and styles it from its age, its RangeTrace row and
 * its selection state. Age picks the dash style. The RangeTrace row of the width table, together
 * with Age, picks the line width. Selection adds a fixed extra width and a white highlight. The
 * double-valued add methods track the min and max of the points they add. Reset restores those
 * bounds to their empty extremes and clears the series model. Width is recomputed only when Age or
 * IsSelected is set, so RangeTrace must be set before Age for the new row to take effect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Chart;

using ScopeGUI;

namespace Oscilloscope.Graph.Data
{
    /// <summary>
    /// One row of the width table, holding one line width per trace age; a width of 0 is stored for
    /// ages beyond the row's count.
    /// </summary>
    public class RangeWidth
    {
        public float Age1width;
        public float Age2width;
        public float Age3width;
        public float Age4width;

        public RangeWidth(float age1width, float age2width, float age3width, float age4width)
        {
            this.Age1width = age1width;
            this.Age2width = age2width;
            this.Age3width = age3width;
            this.Age4width = age4width;
        }
    }

    public class TraceGraphInfo
    {

        #region constants

        /// <summary>
        /// Extra width added while selected, so a 1.5 base width draws at 2.3.
        /// </summary>
        private const float TRACE_SELECT_FACTOR = 0.8f;

        #endregion

        #region fields

        /// <summary>
        /// The constructor overrides these initial values with MaxValue and MinValue, so the first
        /// added point sets both bounds of each axis.
        /// </summary>
        double xMax = 100.0;
        double xMin;
        double yMax = 100.0;
        double yMin;


        /// <summary>
        /// A 1-based row number into rangesWidth, read by TraceWidth.
        /// </summary>
        private int rangeTrace;

        readonly string parentChannelId;
        private readonly ChartSeries series;

        private TraceAge age;
        /// <summary>
        /// Holds a copy of the last batch given to AddTracePoints. It is not updated by the
        /// single-point adds.
        /// </summary>
        private Dictionary<double, double> traceData;

        string displayText;
        private bool isSelected;

        bool isVisible;

        Color traceColor;

        readonly string traceId;

        private float traceWidth;

        /// <summary>
        /// Row n gives widths for n ages, newest first. For example, with RangeTrace 3, Age2 draws
        /// at 1.5 and Age4 at 0.
        /// </summary>
        private RangeWidth[] rangesWidth = new RangeWidth[]
                                               {new RangeWidth(1f, 0f, 0f, 0f), new RangeWidth(1.5f, 1f, 0f, 0f),
                                                new RangeWidth(2f, 1.5f, 1f, 0f), new RangeWidth(2.5f, 2f, 1.5f, 1f)};

        /// <summary>
        /// Defaults to Measured. The four-argument constructor replaces it and marks the series
        /// Imported when the type is Imported.
        /// </summary>
        private readonly TraceType _tracetype = TraceType.Measured;

        private DashStyle seriesStyle = DashStyle.Solid;

        #endregion

        #region constructor

        public TraceGraphInfo(string traceId, string parentChannelId, TraceAge age)
        {
            System.Diagnostics.Debug.Assert(!String.IsNullOrEmpty(traceId));
            this.parentChannelId = parentChannelId;
            this.traceId = traceId;

            xMin = double.MaxValue;
            xMax = double.MinValue;
            yMin = double.MaxValue;
            yMax = double.MinValue;

            series = new ChartSeries(traceId);

            series.Type = ChartSeriesType.Line;
            // Setting Age here applies the dash style and width right away. The two border lines
            // below then write the same values again after styles are disabled.
            Age = age;

            series.EnableStyles = false;
            series.Style.Border.Width = TraceWidth;
            series.Style.Border.DashStyle = SeriesStyle;

            // isVisible starts false, matching this hidden series, so a later Visible = true is
            // what first shows the trace.
            series.Visible = false;
        }

        public TraceGraphInfo(string traceId, string parentChannelId, TraceAge age, TraceType tracetype)
            : this(traceId, parentChannelId, age)
        {
            this._tracetype = tracetype;
            series.Imported = this._tracetype == TraceType.Imported;

        }

        #endregion

        #region properties

        public bool IsSelected
        {
            get { return isSelected; }

            set
            {
                // Setting the same value again returns here without touching the series style.
                if (isSelected == value) return;

                isSelected = value;

                if (isSelected)
                {
                    series.Style.Border.Width = TraceWidth + TRACE_SELECT_FACTOR;
                    series.Style.HighlightInterior = new BrushInfo(Color.White);
                }
                else
                {
                    series.Style.Border.Width = TraceWidth;
                    series.Style.ResetHihglightInterior();
                }
            }
        }

        /// <summary>
        /// The getter also stores the chosen style in seriesStyle. An age outside the four cases
        /// returns the last stored style, which is Solid at first.
        /// </summary>
        DashStyle SeriesStyle
        {
            get
            {
                switch (Age)
                {
                    case TraceAge.Age1:
                        seriesStyle = DashStyle.Solid;
                        break;
                    case TraceAge.Age2:
                        seriesStyle = DashStyle.Dot;
                        break;
                    case TraceAge.Age3:
                        seriesStyle = DashStyle.DashDot;
                        break;
                    case TraceAge.Age4:
                        seriesStyle = DashStyle.Dash;
                        break;
                }

                return seriesStyle;
            }
        }

        private float TraceWidth
        {
            get
            {
                RangeWidth rangeWidth = rangesWidth[0];

                // Row RangeTrace − 1 is used only when that index fits the table and the age's
                // integer value is no greater than RangeTrace − 1. Otherwise row 0 is used and a
                // message is logged. For example, RangeTrace 5 gives index 4, which does not fit
                // four rows, so the width falls back to row 0.
                if ((rangesWidth.Length > (RangeTrace - 1)) && ((int) Age <= (RangeTrace - 1)))
                {
                    rangeWidth = rangesWidth[RangeTrace - 1];
                }
                else
                {
                    Debug.WriteLine("TraceGraphInfo:TraceWidth Width not found");
                }

                // An age outside the four cases keeps the previously computed width.
                switch (Age)
                {
                    case TraceAge.Age1:
                        traceWidth = rangeWidth.Age1width;
                        break;
                    case TraceAge.Age2:
                        traceWidth = rangeWidth.Age2width;
                        break;
                    case TraceAge.Age3:
                        traceWidth = rangeWidth.Age3width;
                        break;
                    case TraceAge.Age4:
                        traceWidth = rangeWidth.Age4width;
                        break;
                }

                return traceWidth;
            }
        }

        public int RangeTrace
        {
            get { return rangeTrace; }

            set { rangeTrace = value; }
        }

        public TraceAge Age
        {
            get { return age; }

            // There is no equality check, so every assignment restyles the series. The width is
            // set without the selection bonus, so a selected trace shows its base width until
            // IsSelected is switched off and on again.
            set
            {
                Debug.WriteLine("Scope::TraceGraphInfo::Age=" + value + " traceId" + traceId);
                age = value;
                series.Style.Border.DashStyle = SeriesStyle;
                series.Style.Border.Width = TraceWidth;
            }
        }

        public Color Color
        {
            get { return traceColor; }
            set
            {
                if (traceColor == value) return;

                traceColor = value;

                // The trace color is applied as the series' interior brush.
                series.Style.Interior = new BrushInfo(this.traceColor);
            }
        }

        public bool Visible
        {
            get { return isVisible; }

            set
            {
                if (isVisible == value) return;

                series.Visible = isVisible = value;

            }
        }

        public string Id
        {
            get { return traceId; }
        }

        public string DisplayText
        {
            get { return displayText; }

            set
            {
                if (displayText != value)
                {
                    // The text is stored locally and also given to the series, so one assignment
                    // changes both.
                    series.Text = displayText = value;
                }
            }
        }

        public double XMin
        {
            get { return xMin; }
        }

        public double XMax
        {
            get { return xMax; }
        }

        public double YMin
        {
            get { return yMin; }
        } 
        
        public double YMax
        {
            get { return yMax; }
        }

        public ChartSeries Series
        {
            get { return series; }
        }

        /// <summary>
        /// Returns the same ChartSeries object as Series.
        /// </summary>
        public ChartSeries DataSeries
        {
            get { return series; }
        }

        public string ParentChannelId
        {
            get { return parentChannelId; }
        }

        public bool CanConfigureCursor
        {
            // Cursors need at least two plotted points on a visible series.
            get { return series.Points.Count > 1 && series.Visible; }
        }

        public bool IsEmpty
        {
            // This checks the series' own point list, not the tracked min and max, so points added
            // through the float overload count here.
            get { return series.Points.Count == 0; }
        }

        public bool ShowCursors { get; set; }

        public TraceType Type
        {
            get { return _tracetype; }
        }
        #endregion

        #region public methods

        public void AddTracePoints(Dictionary<double, double> data)
        {
            // The incoming batch is copied, but its points are appended to the series rather than
            // replacing the series' existing points. The range only ever widens.
            traceData = new Dictionary<double, double>(data);
            foreach (var point in traceData)
            {
                if (point.Key > xMax)
                {
                    xMax = point.Key;
                }

                if (point.Key < xMin)
                {
                    xMin = point.Key;
                }

                if (point.Value > yMax)
                {
                    yMax = point.Value;
                }

                if (point.Value < yMin)
                {
                    yMin = point.Value;
                }

                series.Points.Add(point.Key, point.Value);
            }
        }

        public void AddTracePoint(float xValue, float yValue)
        {
            // This overload adds to the series without updating xMin, xMax, yMin or yMax.
            series.Points.Add(xValue, yValue);
        }

        public void AddTracePoint(double xValue, double yValue)
        {
            if (xValue > xMax)
            {
                xMax = xValue;
            }

            if (xValue < xMin)
            {
                xMin = xValue;
            }

            if (yValue > yMax)
            {
                yMax = yValue;
            }

            if (yValue < yMin)
            {
                yMin = yValue;
            }

            this.series.Points.Add(xValue, yValue);
        }

        public void Reset()
        {
            xMin = double.MaxValue;
            xMax = double.MinValue;
            yMin = double.MaxValue;
            yMax = double.MinValue;

            if (traceData != null)
            {
                traceData.Clear();
            }

            // The bounds go back to their empty extremes, so XMin and XMax read MaxValue and
            // MinValue until a double-valued point is added.
            series.ResetSeriesModel();
        }

        /// <summary>
        /// Points are removed from the highest index down, so each removal leaves the lower indices
        /// still to be removed unchanged. The tracked min and max are not narrowed afterwards.
        /// </summary>
        public void RemoveTracePoint(int nbPoints)
        {
            if (nbPoints <= 0)
                return;

            Debug.WriteLine("Scope::RemovePoints()::Series Name=" + series.Text +
                            " series.Points.Count=" + series.Points.Count +
                            " nbPoints=" + nbPoints);

            // Removes the first nbPoints points, or every point when fewer remain.
            for (int i = Math.Min(nbPoints, series.Points.Count) - 1; i >= 0; i--)
                series.Points.RemoveAt(i);



        }

        #endregion
    }
}
