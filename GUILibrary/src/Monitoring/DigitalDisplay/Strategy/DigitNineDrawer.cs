/*
 * Renders the digit nine by lighting every segment except E, the lower left bar, which stays at
 * inactive alpha.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    public class DigitNineDrawer : DefaultDigitDrawer
    {
        public DigitNineDrawer(int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor) : base(segmentThickness, segmentInactiveAlpha, segmentSpaceWidth, drawMode, segmentColor) { }
        public override Bitmap GetBitmap()
        {
            return DrawNINE();
        }
        /// <summary>
        /// E is left out of the list, and DrawCustom draws any letter that is not present as unlit.
        /// </summary>
        private Bitmap DrawNINE()
        {
            var toDraw = new List<string>();
            toDraw.Add("A");
            toDraw.Add("B");
            toDraw.Add("C");
            toDraw.Add("D");
           
            toDraw.Add("F");
            toDraw.Add("G");
            return DrawCustom(toDraw);
        }
    }
}
