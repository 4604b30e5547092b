/*
 * Produces the bitmap of the digit 0: the six outer segments A to F go to DrawCustom of
 * DefaultDigitDrawer, and only the middle segment G is left out.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    /// <summary>
    /// Lights A, B, C, D, E and F for the digit 0.
    /// </summary>
    public class DigitZeroDrawer : DefaultDigitDrawer
    {
        /// <summary>
        /// The five drawing settings are handed to the base constructor without change.
        /// </summary>
        public DigitZeroDrawer(int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor) : base(segmentThickness, segmentInactiveAlpha, segmentSpaceWidth, drawMode, segmentColor) { }
        public override Bitmap GetBitmap()
        {
            return DrawZERO();
        }
        private Bitmap DrawZERO()
        {
            var toDraw = new List<string>();
            toDraw.Add("A");
            toDraw.Add("B");
            toDraw.Add("C");
            toDraw.Add("D");
            toDraw.Add("E");
            toDraw.Add("F");
            return DrawCustom(toDraw);
        }
    }
}
