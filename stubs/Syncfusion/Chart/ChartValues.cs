// Stand-in for the Syncfusion Windows Forms chart library: ranges, points, rounding and the
// enumerations of the chart's settings.
using System;

namespace Syncfusion.Windows.Forms.Chart
{
    public enum ChartOrientation { Horizontal, Vertical }

    public enum ChartSeriesType { Line, Scatter }

    public enum ChartRegionType { Series, ChartArea, Legend, Axis }

    public enum ChartAxisEdgeLabelsDrawingMode { Center, Cut, Shift }

    public enum ChartLabelIntersectAction { None, Cut, Rotate, MultipleRows, Wrap }

    public enum ChartAxisRangePaddingType { Calculate, None }

    public enum ChartAxisRangeType { Auto, User, Set }

    public enum ChartLegendRepresentationType { None, Line, Rectangle }

    /// <summary>A closed range of doubles, Start never above End.</summary>
    public struct DoubleRange
    {
        public DoubleRange(double start, double end)
        {
            Start = Math.Min(start, end);
            End = Math.Max(start, end);
        }

        public double Start { get; }

        public double End { get; }

        public double Delta => End - Start;

        public bool Inside(double value) => value >= Start && value <= End;

        public static DoubleRange Union(DoubleRange range, double value) =>
            new DoubleRange(Math.Min(range.Start, value), Math.Max(range.End, value));

        /// <summary>Widens the range by the value on both sides.</summary>
        public static DoubleRange Inflate(DoubleRange range, double value) =>
            new DoubleRange(range.Start - value, range.End + value);
    }

    /// <summary>An axis range with its label interval.</summary>
    public class MinMaxInfo
    {
        public MinMaxInfo(double min, double max, double interval)
        {
            Min = min;
            Max = max;
            Interval = interval;
        }

        public double Min { get; }

        public double Max { get; }

        public double Interval { get; }

        public double Delta => Max - Min;

        public int NumberOfIntervals => Interval > 0 ? Math.Max(1, (int)Math.Round(Delta / Interval)) : 1;
    }

    /// <summary>A chart value: an X and its Y values.</summary>
    public class ChartPoint
    {
        public ChartPoint(double x, params double[] yValues)
        {
            X = x;
            YValues = yValues;
        }

        public double X { get; }

        public double[] YValues { get; }
    }

    public static class ChartMath
    {
        /// <summary>Rounds the value to a multiple of the interval, up or down.</summary>
        public static double Round(double value, double interval, bool up)
        {
            if (interval <= 0)
                return value;
            double steps = value / interval;
            return (up ? Math.Ceiling(steps) : Math.Floor(steps)) * interval;
        }
    }
}
