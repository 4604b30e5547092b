// Stand-in for the Syncfusion Windows Forms chart library: an axis with its range (set by the
// program or worked out from the series on it), zoom window, labels, grid and line settings.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Syncfusion.Windows.Forms.Chart.Scrolling;

namespace Syncfusion.Windows.Forms.Chart
{
    public class ChartAxis
    {
        private MinMaxInfo range = new MinMaxInfo(0, 1, 0.2);
        private double zoomFactor = 1;
        private double zoomPosition;
        private float dimension;
        private bool isVisible = true;
        private bool drawGrid = true;
        private AxisScrollBar scrollBar;

        public ChartAxis() : this(ChartOrientation.Horizontal)
        {
        }

        public ChartAxis(ChartOrientation orientation)
        {
            Orientation = orientation;
        }

        public event EventHandler Zoomed;

        public event EventHandler VisibleRangeChanged;

        public event EventHandler DimensionsChanged;

        public ChartOrientation Orientation { get; }

        /// <summary>The whole range of the axis. Setting it fixes the range; otherwise it follows the series.</summary>
        public MinMaxInfo Range
        {
            get => RangeType == ChartAxisRangeType.Auto ? AutoRange() : range;
            set
            {
                range = value;
                RangeType = ChartAxisRangeType.User;
                RangeChanged();
            }
        }

        public ChartAxisRangeType RangeType { get; set; } = ChartAxisRangeType.Auto;

        public ChartAxisRangePaddingType RangePaddingType { get; set; }

        /// <summary>The part of the range shown, 1 for all of it.</summary>
        public double ZoomFactor
        {
            get => zoomFactor;
            set
            {
                zoomFactor = Math.Max(0.0001, Math.Min(1, value));
                zoomPosition = Math.Max(0, Math.Min(1 - zoomFactor, zoomPosition));
                RangeChanged();
            }
        }

        /// <summary>Where the shown part starts, as a share of the whole range.</summary>
        public double ZoomPosition
        {
            get => zoomPosition;
            set
            {
                zoomPosition = Math.Max(0, Math.Min(1 - zoomFactor, value));
                RangeChanged();
            }
        }

        /// <summary>The range shown after zooming.</summary>
        public MinMaxInfo ZoomedRange
        {
            get
            {
                MinMaxInfo whole = Range;
                return new MinMaxInfo(whole.Min + whole.Delta * zoomPosition,
                    whole.Min + whole.Delta * (zoomPosition + zoomFactor), whole.Interval * zoomFactor);
            }
        }

        public double GetScrollBarValueFromZoomPosition() => zoomPosition;

        /// <summary>The scroll bar that moves the zoom window; its value follows ZoomPosition.</summary>
        public ChartScrollBar ScrollBar => scrollBar ?? (scrollBar = new AxisScrollBar(this));

        public bool IsVisible
        {
            get => isVisible;
            set { isVisible = value; Chart?.Invalidate(); }
        }

        public bool DrawGrid
        {
            get => drawGrid;
            set { drawGrid = value; Chart?.Invalidate(); }
        }

        public ChartLineInfo GridLineType { get; } = new ChartLineInfo { ForeColor = Color.LightGray };

        public ChartLineInfo LineType { get; } = new ChartLineInfo();

        public int DesiredIntervals { get; set; } = 6;

        public ChartAxisEdgeLabelsDrawingMode EdgeLabelsDrawingMode { get; set; }

        public StringAlignment LabelAlignment { get; set; } = StringAlignment.Center;

        public ChartLabelIntersectAction LabelIntersectAction { get; set; }

        public int LabelRotateAngle { get; set; }

        public bool MakeBreaks { get; set; }

        public bool PreferZero { get; set; } = true;

        public bool ForceZero { get; set; }

        public Color ForeColor { get; set; } = Color.Black;

        public Color TitleColor { get; set; } = Color.Black;

        public string Title { get; set; } = string.Empty;

        public int RoundingPlaces { get; set; } = 2;

        /// <summary>The breadth given to the axis; changing it lays the chart out again.</summary>
        public float Dimension
        {
            get => dimension;
            set
            {
                dimension = value;
                DimensionsChanged?.Invoke(this, EventArgs.Empty);
                Chart?.Invalidate();
            }
        }

        /// <summary>Where the axis line starts; for a vertical axis, a larger X moves the plot area right.</summary>
        public PointF Location
        {
            get => new PointF(Rect.X + (Orientation == ChartOrientation.Vertical ? Rect.Width : 0), Rect.Y);
            set
            {
                RequestedLocation = value;
                Chart?.Invalidate();
            }
        }

        internal PointF? RequestedLocation { get; private set; }

        /// <summary>The rectangle the axis covers, labels included.</summary>
        public RectangleF Rect { get; internal set; }

        internal ChartControl Chart { get; set; }

        internal int PlotStart { get; set; }

        internal int PlotLength { get; set; } = 1;

        /// <summary>The value on this axis at the point, in the chart's client coordinates.</summary>
        public double GetRealValue(Point point)
        {
            MinMaxInfo shown = ZoomedRange;
            double share = Orientation == ChartOrientation.Horizontal
                ? (point.X - PlotStart) / (double)PlotLength
                : (PlotStart + PlotLength - point.Y) / (double)PlotLength;
            return shown.Min + share * shown.Delta;
        }

        internal float ToPixel(double value)
        {
            MinMaxInfo shown = ZoomedRange;
            double share = shown.Delta == 0 ? 0 : (value - shown.Min) / shown.Delta;
            return Orientation == ChartOrientation.Horizontal
                ? (float)(PlotStart + share * PlotLength)
                : (float)(PlotStart + PlotLength - share * PlotLength);
        }

        /// <summary>The label values of the shown range, one every interval.</summary>
        internal IEnumerable<double> LabelValues()
        {
            MinMaxInfo shown = ZoomedRange;
            double interval = shown.Interval > 0 ? shown.Interval : Math.Max(shown.Delta / Math.Max(1, DesiredIntervals), double.Epsilon);
            int count = (int)Math.Min(200, Math.Floor(shown.Delta / interval + 1e-9) + 1);
            for (int i = 0; i < count; i++)
                yield return shown.Min + i * interval;
        }

        internal void Zoom(double factor, double position)
        {
            zoomFactor = Math.Max(0.0001, Math.Min(1, factor));
            zoomPosition = Math.Max(0, Math.Min(1 - zoomFactor, position));
            RangeChanged();
            Zoomed?.Invoke(this, EventArgs.Empty);
        }

        internal void RangeChanged()
        {
            scrollBar?.Follow();
            VisibleRangeChanged?.Invoke(this, EventArgs.Empty);
            Chart?.Invalidate();
        }

        /// <summary>A nice range around the values of the visible series on this axis.</summary>
        private MinMaxInfo AutoRange()
        {
            var bounds = (Chart?.SeriesOn(this) ?? Enumerable.Empty<ChartSeries>())
                .Select(s => s.Bounds(Orientation == ChartOrientation.Horizontal))
                .Where(b => b.HasValue).Select(b => b.Value).ToList();
            if (bounds.Count == 0)
                return range;
            var data = new DoubleRange(bounds.Min(b => b.Start), bounds.Max(b => b.End));
            if (ForceZero)
                data = DoubleRange.Union(data, 0);
            if (data.Delta == 0)
                data = DoubleRange.Inflate(data, data.Start == 0 ? 0.5 : Math.Abs(data.Start) / 2);
            double raw = data.Delta / Math.Max(1, DesiredIntervals);
            double order = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double interval = new[] { 1.0, 2.0, 5.0, 10.0 }.Select(d => d * order).First(d => d >= raw * 0.999);
            return new MinMaxInfo(ChartMath.Round(data.Start, interval, false), ChartMath.Round(data.End, interval, true), interval);
        }

        /// <summary>The hidden scroll bar of the axis; moving it moves the zoom window.</summary>
        private sealed class AxisScrollBar : ChartScrollBar
        {
            private readonly ChartAxis axis;
            private bool following;

            public AxisScrollBar(ChartAxis axis)
            {
                this.axis = axis;
                ChartAxis = axis;
                Follow();
                ValueChanged += (sender, e) =>
                {
                    if (!following && Maximum > 0)
                        axis.ZoomPosition = (double)Value / Maximum;
                };
            }

            protected override System.Windows.Forms.ScrollBar CreateScrollBar() => new System.Windows.Forms.HScrollBar();

            internal void Follow()
            {
                int precision = axis.Chart?.ScrollPrecision ?? 100;
                int intervals = axis.Range.NumberOfIntervals;
                following = true;
                LargeChange = precision * intervals;
                Maximum = (int)Math.Round(precision * intervals / axis.zoomFactor);
                SmallChange = precision;
                Value = (int)Math.Round(axis.zoomPosition * Maximum);
                following = false;
            }
        }
    }
}
