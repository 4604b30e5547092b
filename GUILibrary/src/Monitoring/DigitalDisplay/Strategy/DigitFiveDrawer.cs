/*
 * Renders the digit five by lighting the top, lower right, bottom, upper left and middle bars (A,
 * C, D, F and G). B and E stay at inactive alpha.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    public class DigitFiveDrawer : DefaultDigitDrawer
    {
        public DigitFiveDrawer( int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor ) : base(segmentThickness, segmentInactiveAlpha, segmentSpaceWidth, drawMode, segmentColor) { }
        
        public override Bitmap GetBitmap()
        {
            return DrawFIVE();
        }
        
        /// <summary>
        /// A fresh list is built on every call, and its order does not matter because DrawCustom
        /// only checks whether each letter is present.
        /// </summary>
        private Bitmap DrawFIVE()
        {
            var toDraw = new List<string>();
            toDraw.Add("A");
            toDraw.Add("C");
            toDraw.Add("D");
            toDraw.Add("F");
            toDraw.Add("G");
            return DrawCustom(toDraw);
        }
    }
}
