using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    /// <summary>
    /// Draws one zone of the digital display into a bitmap of the zone's size.
    /// </summary>
    public abstract class Drawer
    {
        private Context.DrawingZone zone;

        /// <summary>
        /// Client area of the zone; empty until a zone is assigned.
        /// </summary>
        protected Rectangle drawingZone = Rectangle.Empty;

        protected Color foreColor = Color.Black;

        /// <summary>
        /// The zone drawn into; setting it takes the zone's current size.
        /// </summary>
        public virtual Context.DrawingZone Zone
        {
            get { return zone; }
            set
            {
                zone = value;
                drawingZone = (value == null) ? Rectangle.Empty : value.ClientRectangle;
            }
        }

        public abstract Bitmap GetBitmap();
    }
}
