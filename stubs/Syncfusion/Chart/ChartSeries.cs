// Stand-in for the Syncfusion Windows Forms chart library: a series of points with its style,
// legend item and axes, and the collection the chart keeps them in.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Chart
{
    /// <summary>A data source for a series, read point by point.</summary>
    public interface IChartSeriesModel
    {
        int Count { get; }

        double GetX(int xIndex);

        double[] GetY(int xIndex);

        bool GetEmpty(int index);

        event ListChangedEventHandler Changed;
    }

    public class ChartLineInfo
    {
        public Color ForeColor { get; set; } = Color.Black;

        public float Width { get; set; } = 1f;

        public DashStyle DashStyle { get; set; } = DashStyle.Solid;

        internal Pen CreatePen(Color color) => new Pen(color, Width) { DashStyle = DashStyle };
    }

    public class ChartStyleInfo
    {
        public ChartLineInfo Border { get; } = new ChartLineInfo();

        public BrushInfo Interior { get; set; } = new BrushInfo(Color.Blue);

        /// <summary>The fill of the series while it is highlighted; null when it has none.</summary>
        public BrushInfo HighlightInterior { get; set; }

        public void ResetHihglightInterior() => HighlightInterior = null;
    }

    public class ChartLegendItem
    {
        public bool Visible { get; set; } = true;
    }

    /// <summary>The points of a series, kept in the order they are added.</summary>
    public class ChartPointIndexer : IEnumerable
    {
        private readonly List<ChartPoint> points = new List<ChartPoint>();
        private readonly ChartSeries series;

        internal ChartPointIndexer(ChartSeries series)
        {
            this.series = series;
        }

        public int Count => points.Count;

        public ChartPoint this[int index] => points[index];

        public void Add(double x, double y)
        {
            points.Add(new ChartPoint(x, y));
            series.Changed();
        }

        public void RemoveAt(int index)
        {
            points.RemoveAt(index);
            series.Changed();
        }

        public void Clear()
        {
            points.Clear();
            series.Changed();
        }

        public IEnumerator GetEnumerator() => points.GetEnumerator();
    }

    public class ChartSeries
    {
        private bool visible = true;
        private string text;

        public ChartSeries(string name)
        {
            Name = name;
            Points = new ChartPointIndexer(this);
        }

        public string Name { get; set; }

        public string Text
        {
            get => text ?? Name;
            set { text = value; Changed(); }
        }

        public ChartSeriesType Type { get; set; } = ChartSeriesType.Line;

        public ChartStyleInfo Style { get; } = new ChartStyleInfo();

        public bool EnableStyles { get; set; } = true;

        public bool Visible
        {
            get => visible;
            set { visible = value; Changed(); }
        }

        /// <summary>Marks a series read from a file rather than recorded.</summary>
        public bool Imported { get; set; }

        public ChartPointIndexer Points { get; }

        /// <summary>The axes the series is drawn on; the chart's primary axes when null.</summary>
        public ChartAxis XAxis { get; set; }

        public ChartAxis YAxis { get; set; }

        public string XAxisLabel { get; set; }

        public string YAxisLabel { get; set; }

        public ChartLegendItem LegendItem { get; } = new ChartLegendItem();

        public void ResetSeriesModel() => Points.Clear();

        internal ChartControl Chart { get; set; }

        internal DoubleRange? Bounds(bool x)
        {
            if (Points.Count == 0)
                return null;
            var values = Points.Cast<ChartPoint>().Select(p => x ? p.X : p.YValues[0]).ToList();
            return new DoubleRange(values.Min(), values.Max());
        }

        internal void Changed() => Chart?.SeriesChanged();
    }

    public class ChartSeriesCollection : IEnumerable
    {
        private readonly List<ChartSeries> series = new List<ChartSeries>();
        private readonly ChartControl chart;

        internal ChartSeriesCollection(ChartControl chart)
        {
            this.chart = chart;
        }

        public int Count => series.Count;

        public ChartSeries this[int index] => index >= 0 && index < series.Count ? series[index] : null;

        public ChartSeries this[string name] => series.FirstOrDefault(s => s.Name == name);

        public int Add(ChartSeries item)
        {
            series.Add(item);
            item.Chart = chart;
            chart.SeriesChanged();
            return series.Count - 1;
        }

        public void Remove(ChartSeries item)
        {
            if (item == null || !series.Remove(item))
                return;
            item.Chart = null;
            chart.ChartArea.InteractiveCursors.RemoveSeries(item);
            chart.SeriesChanged();
        }

        public int IndexOf(ChartSeries item) => series.IndexOf(item);

        public IEnumerator GetEnumerator() => series.ToArray().GetEnumerator();
    }
}
