// Stand-in for the Syncfusion Windows Forms chart library: the plot area with its interactive
// cursors, the regions a point hits, the legend, the title and the chart's model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Chart
{
    public class ChartArea
    {
        private readonly ChartControl chart;

        internal ChartArea(ChartControl chart)
        {
            this.chart = chart;
            InteractiveCursors = new ChartAreaCursorCollection(chart);
        }

        public ChartAreaCursorCollection InteractiveCursors { get; }

        /// <summary>The whole area of the chart, axes included.</summary>
        public Rectangle Bounds { get; internal set; }

        /// <summary>The rectangle the series are drawn in.</summary>
        public Rectangle RenderBounds { get; internal set; }

        /// <summary>The values of the primary axes at the point.</summary>
        public ChartPoint GetValueByPoint(Point point) =>
            new ChartPoint(chart.PrimaryXAxis.GetRealValue(point), chart.PrimaryYAxis.GetRealValue(point));

        public Point GetPointByValue(ChartPoint value) =>
            new Point((int)Math.Round(chart.PrimaryXAxis.ToPixel(value.X)),
                (int)Math.Round(chart.PrimaryYAxis.ToPixel(value.YValues.Length > 0 ? value.YValues[0] : 0)));
    }

    /// <summary>A cursor line on a series, which the user drags along the X axis.</summary>
    public class ChartInteractiveCursor
    {
        public ChartInteractiveCursor(ChartSeries series, Color color)
        {
            Series = series;
            Color = color;
        }

        public ChartSeries Series { get; }

        public Color Color { get; set; }

        /// <summary>The X value the cursor stands at; NaN until it is first placed.</summary>
        public double XValue { get; set; } = double.NaN;

        internal bool MovesHorizontally { get; private set; }

        /// <summary>Makes this the cursor whose horizontal line follows the series.</summary>
        public void HorizontalMove(bool horizontal) => MovesHorizontally = horizontal;

        /// <summary>The series' Y at the cursor, from the nearest point.</summary>
        internal double? YValue()
        {
            ChartPoint nearest = Series.Points.Cast<ChartPoint>().OrderBy(p => Math.Abs(p.X - XValue)).FirstOrDefault();
            return nearest?.YValues[0];
        }
    }

    public class ChartAreaCursorCollection : IEnumerable
    {
        private readonly List<ChartInteractiveCursor> cursors = new List<ChartInteractiveCursor>();
        private readonly ChartControl chart;

        internal ChartAreaCursorCollection(ChartControl chart)
        {
            this.chart = chart;
        }

        public int Count => cursors.Count;

        public void Add(ChartInteractiveCursor cursor)
        {
            cursors.Add(cursor);
            chart.Invalidate();
        }

        public void Remove(ChartInteractiveCursor cursor)
        {
            cursors.Remove(cursor);
            chart.Invalidate();
        }

        internal void RemoveSeries(ChartSeries series) => cursors.RemoveAll(c => c.Series == series);

        internal IEnumerable<ChartInteractiveCursor> Items => cursors;

        public IEnumerator GetEnumerator() => cursors.ToArray().GetEnumerator();
    }

    public class ChartRegion
    {
        public ChartRegion(ChartRegionType type, int seriesIndex)
        {
            Type = type;
            SeriesIndex = seriesIndex;
        }

        public ChartRegionType Type { get; }

        /// <summary>The index of the series hit, -1 for none.</summary>
        public int SeriesIndex { get; }
    }

    public class ChartRegions
    {
        private readonly ChartControl chart;

        internal ChartRegions(ChartControl chart)
        {
            this.chart = chart;
        }

        /// <summary>The series whose line passes within a few pixels of the point, else the plot area; null outside it.</summary>
        public ChartRegion HitTest(Point point)
        {
            if (!chart.ChartArea.RenderBounds.Contains(point))
                return null;
            for (int i = chart.Series.Count - 1; i >= 0; i--)
            {
                ChartSeries series = chart.Series[i];
                if (series.Visible && chart.Passes(series, point, 4))
                    return new ChartRegion(ChartRegionType.Series, i);
            }
            return new ChartRegion(ChartRegionType.ChartArea, -1);
        }
    }

    public class ChartRegionMouseEventArgs : EventArgs
    {
        public ChartRegionMouseEventArgs(ChartRegion region, Point point)
        {
            Region = region;
            Point = point;
        }

        public ChartRegion Region { get; }

        public Point Point { get; }
    }

    public delegate void ChartRegionMouseEventHandler(object sender, ChartRegionMouseEventArgs e);

    public class ChartFormatAxisLabelEventArgs : EventArgs
    {
        public ChartFormatAxisLabelEventArgs(ChartAxis axis, double value, string label)
        {
            Axis = axis;
            Value = value;
            Label = label;
        }

        public ChartAxis Axis { get; }

        public ChartOrientation AxisOrientation => Axis.Orientation;

        public double Value { get; }

        public string Label { get; set; }

        public bool Handled { get; set; }
    }

    public delegate void ChartFormatAxisLabelEventHandler(object sender, ChartFormatAxisLabelEventArgs e);

    public class ChartLegend
    {
        private bool visible = true;
        private readonly ChartControl chart;

        internal ChartLegend(ChartControl chart)
        {
            this.chart = chart;
        }

        public BrushInfo BackInterior { get; set; } = new BrushInfo(Color.White);

        public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 8f);

        public Size ItemsSize { get; set; } = new Size(10, 10);

        public Point Location { get; set; }

        public ChartLegendRepresentationType RepresentationType { get; set; } = ChartLegendRepresentationType.Line;

        public int Spacing { get; set; } = 4;

        public bool TabStop { get; set; }

        public bool Visible
        {
            get => visible;
            set { visible = value; chart.Invalidate(); }
        }
    }

    public class ChartTitle
    {
        public string Name { get; set; }

        public string Text { get; set; } = string.Empty;
    }

    public class ChartAxesCollection : IEnumerable
    {
        private readonly List<ChartAxis> axes = new List<ChartAxis>();
        private readonly ChartControl chart;

        internal ChartAxesCollection(ChartControl chart)
        {
            this.chart = chart;
        }

        public int Count => axes.Count;

        public ChartAxis this[int index] => axes[index];

        public int Add(ChartAxis axis)
        {
            axes.Add(axis);
            axis.Chart = chart;
            chart.Invalidate();
            return axes.Count - 1;
        }

        public void Remove(ChartAxis axis)
        {
            if (axes.Remove(axis))
                chart.Invalidate();
        }

        public IEnumerator GetEnumerator() => axes.ToArray().GetEnumerator();
    }

    public class ChartModel
    {
        internal ChartModel(ChartSeriesCollection series)
        {
            Series = series;
        }

        public ChartSeriesCollection Series { get; }
    }

    /// <summary>A chart command that the toolbar runs on a chart.</summary>
    public class ChartCommand
    {
        private readonly Action<ChartControl, object> action;

        internal ChartCommand(Action<ChartControl, object> action)
        {
            this.action = action;
        }

        public void Execute(ChartControl chart, object parameter) => action(chart, parameter);
    }

    public static class ChartCommands
    {
        /// <summary>Halves the shown range of each axis whose zooming is on, about its middle.</summary>
        public static readonly ChartCommand ZoomIn = new ChartCommand((chart, parameter) => chart.ZoomBy(0.5));

        public static readonly ChartCommand ZoomOut = new ChartCommand((chart, parameter) => chart.ZoomBy(2));

        public static readonly ChartCommand ResetZooming = new ChartCommand((chart, parameter) => chart.ResetZoom());
    }
}
