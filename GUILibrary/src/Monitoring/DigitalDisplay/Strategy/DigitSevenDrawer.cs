/*
 * Produces the bitmap of the digit 7, using the usual seven-segment lettering: the top segment A
 * and the two right segments B and C are handed to DrawCustom of the base drawer.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    /// <summary>
    /// Lights A, B and C for the digit 7.
    /// </summary>
    public class DigitSevenDrawer : DefaultDigitDrawer
    {
        /// <summary>
        /// Settings are only forwarded to the base constructor.
        /// </summary>
        public DigitSevenDrawer(int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor) : base(segmentThickness, segmentInactiveAlpha, segmentSpaceWidth, drawMode, segmentColor) { }
        public override Bitmap GetBitmap()
        {
            return DrawSEVEN();
        }
        private Bitmap DrawSEVEN()
        {
            var toDraw = new List<string>();
            toDraw.Add("A");
            toDraw.Add("B");
            toDraw.Add("C");
            return DrawCustom(toDraw);
        }
    }
}
