/*
 * Renders an E shape by lighting the top bar, the bottom bar, both left bars and the middle bar
 * (A, D, E, F and G). B and C, the right-hand bars, stay at inactive alpha.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    public class DigitErrorDrawer : DefaultDigitDrawer
    {
        public DigitErrorDrawer(int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor) : base(segmentThickness, segmentInactiveAlpha, segmentSpaceWidth, drawMode, segmentColor) { }
        public override Bitmap GetBitmap()
        {
            return DrawERROR();
        }
        /// <summary>
        /// This method is public, so callers can draw this state directly as well as through
        /// GetBitmap.
        /// </summary>
        public Bitmap DrawERROR()
        {
            var toDraw = new List<string>();
           
            toDraw.Add("A");
            
            toDraw.Add("D");
            toDraw.Add("E");
            toDraw.Add("F");
            toDraw.Add("G");
            return DrawCustom(toDraw);
        }
    }
}
