/*
 * Renders a minus sign by lighting only G, the middle bar. The other six segments are drawn at
 * inactive alpha.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    public class DigitMinusDrawer : DefaultDigitDrawer
    {
        public DigitMinusDrawer(int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor) : base(segmentThickness, segmentInactiveAlpha, segmentSpaceWidth, drawMode, segmentColor) { }
        
        public override Bitmap GetBitmap()
        {
            return DrawMinusSign();
        }
        
        /// <summary>
        /// This method is public, so callers can request the sign directly without going through
        /// GetBitmap.
        /// </summary>
        public Bitmap DrawMinusSign()
        {
            var toDraw = new List<string>();
            toDraw.Add("G");
            return DrawCustom(toDraw);
        }
    }
}
