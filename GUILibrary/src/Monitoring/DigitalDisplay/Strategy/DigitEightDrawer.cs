/*
 * Renders the digit eight: GetBitmap passes DrawCustom a list holding all seven letters, so every
 * segment is drawn at full color.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    public class DigitEightDrawer : DefaultDigitDrawer
    {
        public DigitEightDrawer( int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor ) : base( segmentThickness , segmentInactiveAlpha, segmentSpaceWidth, drawMode, segmentColor ) {}
        public override Bitmap GetBitmap()
        {
            return DrawEIGTH();
        }
        /// <summary>
        /// A fresh list is built on every call, and list order is irrelevant because DrawCustom
        /// only tests membership.
        /// </summary>
        private Bitmap DrawEIGTH()
        {
            var toDraw = new List<string>();
            toDraw.Add("A");
            toDraw.Add("B");
            toDraw.Add("C");
            toDraw.Add("D");
            toDraw.Add("E");
            toDraw.Add("F");
            toDraw.Add("G");
            return DrawCustom(toDraw);
        }
    }
}
