// Stand-in for Netron.GraphLib: Connection, a link drawn from one connector to another, with its wire label
// and line number.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using Netron.GraphLib.Interfaces;

namespace Netron.GraphLib
{
    [Serializable]
    public class Connection : Entity
    {
        [NonSerialized]
        private Pen pen;
        private Color color = Color.Black;

        public Connection(IGraphSite site)
        {
            Site = site;
        }

        public Connector From { get; set; }

        public Connector To { get; set; }

        public string Text { get; set; }

        public string LineNumber { get; set; }

        /// <summary>
        /// Shows the Text label near the source end.
        /// </summary>
        public bool ShowLabel { get; set; } = true;

        /// <summary>
        /// Shows the LineNumber label in the middle of the line.
        /// </summary>
        public bool LinesVisible { get; set; } = true;

        /// <summary>
        /// "Default" draws a straight line; any other path is drawn with right angles.
        /// </summary>
        public string LinePath { get; set; } = "Default";

        public Pen Pen
        {
            get { return pen ?? (pen = new Pen(color)); }
        }

        [OnSerializing]
        private void KeepColor(StreamingContext context)
        {
            color = Pen.Color;
        }

        private PointF[] GetPoints()
        {
            PointF p1 = From.Point, p2 = To.Point;
            if (LinePath == "Default")
                return new PointF[] { p1, p2 };
            float middle = (p1.X + p2.X) / 2;
            return new PointF[] { p1, new PointF(middle, p1.Y), new PointF(middle, p2.Y), p2 };
        }

        internal void Paint(Graphics g, Font font, bool arrow)
        {
            PointF[] points = GetPoints();
            using (Pen line = (Pen)Pen.Clone())
            {
                if (IsSelected)
                    line.Width = 2;
                if (arrow)
                    line.CustomEndCap = new AdjustableArrowCap(4, 4);
                g.DrawLines(line, points);
            }
            if (ShowLabel && Text != null)
                g.DrawString(Text, font, Brushes.Black, points[0].X + 6, points[0].Y - 14);
            PointF middle = points[points.Length / 2];
            if (LinesVisible && LineNumber != null)
                g.DrawString(LineNumber, font, Brushes.DimGray, middle.X + 2, middle.Y + 2);
        }

        /// <summary>
        /// True when the point lies within 4 units of one of the line's segments.
        /// </summary>
        internal bool Hit(PointF p)
        {
            PointF[] points = GetPoints();
            for (int i = 1; i < points.Length; i++)
            {
                PointF a = points[i - 1], b = points[i];
                float dx = b.X - a.X, dy = b.Y - a.Y;
                float length = dx * dx + dy * dy;
                float t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / length));
                float ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
                if (ex * ex + ey * ey <= 16)
                    return true;
            }
            return false;
        }
    }
}
