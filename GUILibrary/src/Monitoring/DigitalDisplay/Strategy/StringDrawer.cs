/*
 * Renders a text into a bitmap the size of the inherited drawing zone. The text is centred both
 * ways, in the colour given to the constructor and in the font of Zone.
 */
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    /// <summary>
    /// Draws a text, centred in the zone, in the zone's font.
    /// </summary>
    public class StringDrawer : Drawer
    {
        public StringDrawer(string stringValue, Color color)
        {
            StringValue = stringValue;
            foreColor = color;
        }

        public string StringValue { get; set; }

        public override Bitmap GetBitmap()
        {
            // A bitmap cannot be created with a zero or negative size, so an empty zone yields a
            // blank 10 by 10 bitmap instead.
            if (drawingZone.Width <= 0 || drawingZone.Height <= 0)
                return new Bitmap(10, 10);
            Bitmap bmpResult = new Bitmap(drawingZone.Width, drawingZone.Height);
            using (Graphics graph = Graphics.FromImage(bmpResult))
            using (Brush brush = new SolidBrush(foreColor))
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                // A null StringValue draws nothing rather than failing.
                graph.DrawString(StringValue ?? string.Empty, Zone.Font, brush, new RectangleF(0, 0, drawingZone.Width, drawingZone.Height), format);
            }
            return bmpResult;
        }
    }
}
