/*
 * Renders an unlit digit cell. DrawCustom receives null, so all seven segments are drawn at the
 * inactive alpha and none at full color.
 */
using System.Drawing;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    public class DigitInactiveDrawer : DefaultDigitDrawer
    {
        public DigitInactiveDrawer( int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor) : base(segmentThickness, segmentInactiveAlpha, segmentSpaceWidth, drawMode, segmentColor) { }
        public override Bitmap GetBitmap()
        {
            return DrawInactiveState();
        }

        public Bitmap DrawInactiveState()
        {
            return DrawCustom(null); 
        }
    }
}
