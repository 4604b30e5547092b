/*
 * Produces the bitmap of the digit 6 by passing every segment except B, the upper right one, to
 * DrawCustom of DefaultDigitDrawer.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    /// <summary>
    /// Lights A, C, D, E, F and G for the digit 6.
    /// </summary>
    public class DigitSixDrawer : DefaultDigitDrawer
    {
        /// <summary>
        /// The five display settings are passed to the base constructor as they come.
        /// </summary>
        public DigitSixDrawer(int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor) : base(segmentThickness, segmentInactiveAlpha, segmentSpaceWidth, drawMode, segmentColor) { }
        public override Bitmap GetBitmap()
        {
            return DrawSIX();
        }
        private Bitmap DrawSIX()
        {
            var toDraw = new List<string>();
            toDraw.Add("A");
            toDraw.Add("C");
            toDraw.Add("D");
            toDraw.Add("E");
            toDraw.Add("F");
            toDraw.Add("G");
            return DrawCustom(toDraw);
        }
    }
}
