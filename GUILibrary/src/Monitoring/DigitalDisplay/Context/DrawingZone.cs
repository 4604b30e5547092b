using System.Drawing;
using System.Windows.Forms;
using GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Context
{
    /// <summary>
    /// One cell of the digital display; it paints the bitmap of the drawer it is given.
    /// </summary>
    public class DrawingZone : Control
    {
        private Drawer drawerObject;

        public DrawingZone()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            Dock = DockStyle.Fill;
            Margin = new Padding(0);
        }

        public Drawer DrawerObject
        {
            get { return drawerObject; }
            set
            {
                drawerObject = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (drawerObject != null)
            {
                // The zone is handed over at paint time, so the drawer uses the current size.
                drawerObject.Zone = this;
                using (Bitmap bitmap = drawerObject.GetBitmap())
                {
                    e.Graphics.DrawImage(bitmap, 0, 0);
                }
            }
        }
    }
}
