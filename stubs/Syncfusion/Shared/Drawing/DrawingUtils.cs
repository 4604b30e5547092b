// Stand-in for the Syncfusion drawing library: drawing an image into a box and text at an angle.
using System.Drawing;

namespace Syncfusion.Drawing
{
    public static class DrawingUtils
    {
        /// <summary>Draws the image at (x, y), at its own size but clipped to the given width and height.</summary>
        public static void DrawImage(Graphics g, Image image, int x, int y, int width, int height)
        {
            if (image == null)
                return;
            g.DrawImage(image, new Rectangle(x, y, System.Math.Min(width, image.Width), System.Math.Min(height, image.Height)),
                new Rectangle(0, 0, System.Math.Min(width, image.Width), System.Math.Min(height, image.Height)), GraphicsUnit.Pixel);
        }
    }

    public static class RotatePaint
    {
        /// <summary>Draws the text turned by the angle (degrees, counter-clockwise) about the centre of the rectangle.</summary>
        public static void DrawRotatedString(Graphics g, string text, Font font, Brush brush, Rectangle bounds,
            StringFormat format, float angle)
        {
            var state = g.Save();
            g.TranslateTransform(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
            g.RotateTransform(-angle);
            bool upright = System.Math.Abs(angle % 180) < 45 || System.Math.Abs(angle % 180) > 135;
            float w = upright ? bounds.Width : bounds.Height;
            float h = upright ? bounds.Height : bounds.Width;
            g.DrawString(text, font, brush, new RectangleF(-w / 2, -h / 2, w, h), format);
            g.Restore(state);
        }
    }
}
