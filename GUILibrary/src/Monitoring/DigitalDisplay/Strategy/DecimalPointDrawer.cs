using System;
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    /// <summary>
    /// Draws the decimal point at the bottom of a separator zone: lit when active, else at the
    /// inactive alpha.
    /// </summary>
    public class DecimalPointDrawer : Drawer
    {
        private readonly bool active;
        private readonly int segmentThickness;
        private readonly int segmentInactiveAlpha;
        private readonly DrawDigitMode drawMode;

        public DecimalPointDrawer(bool active, int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor)
        {
            this.active = active;
            this.segmentThickness = segmentThickness;
            this.segmentInactiveAlpha = segmentInactiveAlpha;
            this.drawMode = drawMode;
            this.foreColor = segmentColor;
        }

        public override Bitmap GetBitmap()
        {
            if (drawingZone.Width <= 0 || drawingZone.Height <= 0)
                return new Bitmap(10, 10);
            Bitmap bmpResult = new Bitmap(drawingZone.Width, drawingZone.Height);
            // A square as wide as a segment, or as the zone when that is narrower, on the bottom line.
            int side = Math.Max(1, Math.Min(segmentThickness, drawingZone.Width) - 1);
            Rectangle point = new Rectangle((drawingZone.Width - side) / 2, drawingZone.Height - side - 2, side, side);
            Color color = active ? foreColor : Color.FromArgb(segmentInactiveAlpha, foreColor);
            using (Graphics graph = Graphics.FromImage(bmpResult))
            {
                if (drawMode == DrawDigitMode.FillOnlyBackground)
                {
                    using (Brush brush = new SolidBrush(color))
                        graph.FillRectangle(brush, point);
                }
                else
                {
                    using (Pen pen = new Pen(color))
                        graph.DrawRectangle(pen, point);
                }
            }
            return bmpResult;
        }
    }
}
