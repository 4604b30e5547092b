/*
 * Renders the digit four by lighting both right bars, the upper left bar and the middle bar (B, C,
 * F and G). The top, bottom and lower left bars stay dim.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    public class DigitFourDrawer : DefaultDigitDrawer
    {
        public DigitFourDrawer( int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor) : base( segmentThickness , segmentInactiveAlpha, segmentSpaceWidth, drawMode, segmentColor) {}
        public override Bitmap GetBitmap()
        {
            return DrawFOUR();
        }
        private Bitmap DrawFOUR()
        {
            var toDraw = new List<string>();
            toDraw.Add("B");
            toDraw.Add("C");
            toDraw.Add("F");
            toDraw.Add("G");
            return DrawCustom(toDraw);
        }
    }
}
