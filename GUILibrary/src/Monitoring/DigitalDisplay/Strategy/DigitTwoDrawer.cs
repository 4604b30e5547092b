/*
 * Produces the bitmap of the digit 2: DrawCustom of the base drawer receives A, B, G, E and D, the
 * path from the top right down to the bottom left, leaving out C and F.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    /// <summary>
    /// Lights A, B, D, E and G for the digit 2.
    /// </summary>
    public class DigitTwoDrawer : DefaultDigitDrawer
    {
        /// <summary>
        /// Constructor arguments are forwarded unchanged to the base drawer.
        /// </summary>
        public DigitTwoDrawer(int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor) : base(segmentThickness, segmentInactiveAlpha, segmentSpaceWidth, drawMode, segmentColor) { }
        public override Bitmap GetBitmap()
        {
            return DrawTWO();
        }
        private Bitmap DrawTWO()
        {
            var toDraw = new List<string>();
            toDraw.Add("A");
            toDraw.Add("B");
            toDraw.Add("D");
            toDraw.Add("E");
            toDraw.Add("G");
            return DrawCustom(toDraw);
        }
    }
}
