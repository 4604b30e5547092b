/*
 * Produces the bitmap of the digit 3: the three horizontal segments A, G and D and the right-hand
 * B and C go to DrawCustom of the base drawer, leaving out the left segments E and F.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    /// <summary>
    /// Lights A, B, C, D and G for the digit 3.
    /// </summary>
    public class DigitThreeDrawer : DefaultDigitDrawer
    {
        /// <summary>
        /// Constructor arguments are forwarded unchanged.
        /// </summary>
        public DigitThreeDrawer(int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor) : base(segmentThickness, segmentInactiveAlpha, segmentSpaceWidth, drawMode, segmentColor) { }
        public override Bitmap GetBitmap()
        {
            return DrawTHREE();
        }
        private Bitmap DrawTHREE()
        {
            var toDraw = new List<string>();
            toDraw.Add("A");
            toDraw.Add("B");
            toDraw.Add("C");
            toDraw.Add("D");
            toDraw.Add("G");
            return DrawCustom(toDraw);
        }
    }
}
