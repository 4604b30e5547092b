/*
 * Draws the digit 1 of a seven-segment display: GetBitmap names the segments to light, and
 * DefaultDigitDrawer.DrawCustom turns that list into the bitmap.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    /// <summary>
    /// Lights B and C for the digit 1.
    /// </summary>
    public class DigitOneDrawer : DefaultDigitDrawer
    {
        /// <summary>
        /// All display settings are passed unchanged to the base drawer.
        /// </summary>
        public DigitOneDrawer(int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor) : base(segmentThickness, segmentInactiveAlpha, segmentSpaceWidth, drawMode, segmentColor) { }
        public override Bitmap GetBitmap()
        {
            return DrawONE();
        }
        private Bitmap DrawONE()
        {
            var toDraw = new List<string>();
            toDraw.Add("B");
            toDraw.Add("C");
            return DrawCustom(toDraw);
        }
    }
}
