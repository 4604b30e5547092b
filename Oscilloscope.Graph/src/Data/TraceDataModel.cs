/*
 * Supplies a chart series from a dictionary that maps X to Y, through the IChartSeriesModel
 * members Count, GetX and GetY. An index means a position in the dictionary's enumeration, so each
 * lookup walks the entries from the start. Adding points skips X values already present. Only when
 * a point was really added and Changed has a subscriber does it recompute a padded range and raise
 * Changed. With no subscriber, the range stays at its last value. The public range setters can
 * only widen the range; RecalculateRange is the one place that sets it outright.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;

namespace Oscilloscope.Graph.Data
{
    using Syncfusion.Windows.Forms.Chart;

    public class TraceDataModel : IChartSeriesModel
    {
        private Dictionary<double, double> data = new Dictionary<double, double>();
        /// <summary>
        /// Default range 0..100 on both axes, which is also what RecalculateRange restores for an
        /// empty model.
        /// </summary>
        private double xMax = 100;
        private double xMin;
        private double yMax = 100;
        private double yMin;
        Stopwatch getYWatch = new Stopwatch();
        Stopwatch watch = new Stopwatch();

        public TraceDataModel()
        {
        }

        public TraceDataModel(Dictionary<double, double> data)
        {
            // Keeps the caller's dictionary itself, so later changes the caller makes to it show
            // through here. The range stays at the defaults until a point is added.
            this.data = data;
        }

        #region IChartSeriesModel members

        public double XMin
        {
            get { return xMin; }
            set
            {
                // Setting can only widen the range. For example, with xMin = 0, setting 5 leaves 0
                // and setting -3 gives -3. The other three setters follow the same rule in their
                // own direction.
                if (xMin > value)
                    xMin = value;
            }
        }

        public double XMax
        {
            get { return xMax; }
            set
            {
                if (xMax < value)
                    xMax = value;
            }
        }

        public double YMin
        {
            get { return yMin; }
            set
            {
                if (yMin > value)
                    yMin = value;
            }
        }

        public double YMax
        {
            get { return yMax; }
            set
            {
                if (yMax < value)
                    yMax = value;
            }
        }

        public int Count
        {
            get
            {
                // Replaces a null dictionary, for instance one passed to the constructor, so Count
                // and later adds work on an empty set.
                if (data == null)
                {
                    data = new Dictionary<double, double>();
                }
                return data.Count;
            }
        }

        public double[] GetY(int xIndex)
        {
            Debug.WriteLine("GetY(" + xIndex + ") ");
            // An index past the end leaves the array's default of 0. Each call also logs its own
            // elapsed time.
            double[] yPoint = new double[1]; // one serie only. therefore we retrun a single Y
           
            getYWatch.Start();
            int i = 0;
            foreach (var dataPoint in this.data)
            {
                if (i == xIndex)
                {
                    yPoint[0] = dataPoint.Value;
                    break;
                }
                i++;
            }
            getYWatch.Stop();
            Debug.WriteLine(getYWatch.ElapsedMilliseconds);
            getYWatch.Reset();
            return yPoint;
        }

        public double GetX(int xIndex)
        {
            Debug.WriteLine("GetX(" + xIndex + ") ");

            // An index past the end returns 0.
            double x = 0;

            int i = 0;
            foreach (var dataPoint in this.data)
            {
                if (i == xIndex)
                {
                    x = dataPoint.Key;
                    break;
                }
                i++;
            }

            return x;
        }

        /// <remarks>This method does nothing.</remarks>
        public bool GetEmpty(int index)
        {
            return false;
        }

        public event ListChangedEventHandler Changed;

        #endregion

        /// <summary>
        /// Add a point to this ChartSeriesModel
        /// </summary>
        /// <param name="point"></param>
        public void AddPoint(PointF point)
        {
            int oldCount = this.data.Count;

            bool pointAdded = false;

            // A duplicate X is ignored, and its existing Y is not overwritten. PointF's float X
            // becomes the double key.
            if (!this.data.ContainsKey(point.X))
            {
                this.data.Add(point.X, point.Y);
                pointAdded = true;
            }

            if (this.Changed != null && pointAdded) // call Changed event only if a point was effectively added
            {
                this.RecalculateRange();

                // The event index is the count before the add, which is the new point's position
                // when it lands at the end of enumeration.
                this.Changed(this, new ListChangedEventArgs(ListChangedType.ItemAdded, oldCount));
            }
        }

        /// <summary>
        /// Add a point to this ChartSeriesModel
        /// </summary>
        public void AddPoint(double x, double y)
        {
            int oldCount = this.data.Count;

            bool pointAdded = false;

            if (!this.data.ContainsKey(x))
            {
                this.data.Add(x, y);
                pointAdded = true;
            }

            if (this.Changed != null && pointAdded) // call Changed event only if a point was effectively added
            {
                this.RecalculateRange();
                this.Changed(this, new ListChangedEventArgs(ListChangedType.ItemAdded, oldCount));
            }
        }

        public void AddPoints(Dictionary<double, double> newPoints)
        {
            watch.Start();
            int oldCount = this.data.Count;

            int nbNewDataPoints = 0;

            foreach (var newPoint in newPoints)
            {
                // Duplicate keys are skipped and do not count toward nbNewDataPoints.
                if (!this.data.ContainsKey(newPoint.Key))
                {
                    this.data.Add(newPoint.Key, newPoint.Value);
                    nbNewDataPoints++;
                }
            }

            if (this.Changed != null && nbNewDataPoints > 0) // call Changed event only if a point was effectively added
            {
                this.RecalculateRange();
                // A single new point is reported as ItemAdded at its index. Two or more are
                // reported as one Reset, so the series reloads everything.
                if(nbNewDataPoints == 1)
                {
                    this.Changed(this, new ListChangedEventArgs(ListChangedType.ItemAdded, oldCount));
                    Debug.WriteLine("Scope::TraceDataModel::AddPoints ListChangedType.ItemAdded newDataPointsCount=" + nbNewDataPoints);
                }
                else
                {
                    this.Changed(this, new ListChangedEventArgs(ListChangedType.Reset, 0));
                    Debug.WriteLine("Scope::TraceDataModel::AddPoints ListChangedType.Reset newDataPointsCount=" + nbNewDataPoints);

                }
            }

            watch.Stop();
            Debug.WriteLine("Scope::TraceDataModel::AddPoints Time=" + watch.ElapsedMilliseconds);
            watch.Reset();
        }

        internal void Clear()
        {
            // The range is not recalculated here, so it stays padded around the data that was just
            // removed. Reset is raised even when the model was already empty.
            this.data.Clear();
            if (Changed != null)
            {
                Changed(this, new ListChangedEventArgs(ListChangedType.Reset, 0));
            }
        }

        internal void RecalculateRange()
        {
            if (this.data == null || this.data.Count == 0)
            {
                this.xMax = 100;
                this.xMin = 0;

                this.yMax = 100;
                this.yMin = 0;

                return;
            }

            double maxX, minX, maxY, minY;
            // The key and value arrays are copied only to seed the running min and max with real
            // data.
            var keys = new double[data.Keys.Count];
            var values = new double[data.Keys.Count];
            data.Keys.CopyTo(keys, 0);
            data.Values.CopyTo(values, 0);

            // The seeds are the first key and first value, so the range covers only the data.
            maxX = minX = keys[0];
            maxY = minY = values[0];

            foreach (var point in this.data)
            {
                if (point.Key > maxX)
                    maxX = point.Key;

                if (point.Key < minX)
                    minX = point.Key;

                if (point.Value > maxY)
                    maxY = point.Value;

                if (point.Value < minY)
                    minY = point.Value;
            }

            // Padding is fixed: X by 500 each side, Y by 10 below and 40 above; for Y 2..7 that
            // gives -8..47.
            xMin = minX - 500;
            // Worked example: keys spanning 10..20 give an X range of -490..520.
            xMax = maxX + 500;

            yMin = minY - 10;
            yMax = maxY + 40;
        }
    }
}
