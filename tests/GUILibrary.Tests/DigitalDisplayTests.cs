/*
 * Paints a digital display on a shown form and checks which drawer object sits in each column of
 * its digit table. Columns alternate: digits sit at the odd indexes 1, 3, 5, 7 and 9, and
 * separators such as the decimal point sit at the even ones, so the displays here have five digit
 * places. Values are right-aligned, unused places stay inactive, and a value with more digits than
 * places turns every digit place into an error drawer.
 */
using System.Drawing;
using System.Windows.Forms;
using GUILibrary.Controls.Monitoring;
using GUILibrary.Controls.Monitoring.DigitalDisplay.Context;
using GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy;
using ExtGUILibrary.Tests;
using Xunit;

namespace GUILibrary.Tests
{
    public class DigitalDisplayTests
    {
        /// <summary>
        /// The drawers of the digit and separator columns of the shown display, from left to right,
        /// once it is painted.
        /// </summary>
        private static Drawer[] PaintedDrawers(PSDigitalDisplay display)
        {
            // Refresh and DoEvents let the pending paint run, because the drawers are only read
            // after painting.
            display.Refresh();
            Application.DoEvents();
            // The display's first control is an outer table, and its cell at column 0, row 1 holds
            // the table of digit and separator columns.
            TableLayoutPanel digits = (TableLayoutPanel)((TableLayoutPanel)display.Controls[0]).GetControlFromPosition(0, 1);
            var drawers = new Drawer[digits.ColumnCount];
            for (int i = 0; i < drawers.Length; i++)
            {
                // Row 0 of each column holds a DrawingZone, and its DrawerObject is what that
                // column draws.
                drawers[i] = ((DrawingZone)digits.GetControlFromPosition(i, 0)).DrawerObject;
            }
            return drawers;
        }

        [Fact]
        public void ValueSetThroughItsPropertyShowsRightAlignedWithItsDecimalPoint()
        {
            UiThread.Run(() =>
            {
                var form = new Form { Size = new Size(260, 140) };
                var display = new PSDigitalDisplay { Size = new Size(200, 80) };
                form.Controls.Add(display);
                form.Show();
                // Traced from the right: 5 lands at 9, the point at 8, 2 at 7, 1 at 5 and the
                // minus at 3, which leaves place 1 inactive.
                display.SetPropertyValue("PSValue", "-12.5");

                Drawer[] drawers = PaintedDrawers(display);

                Assert.IsType<DigitInactiveDrawer>(drawers[1]);
                Assert.IsType<DigitMinusDrawer>(drawers[3]);
                Assert.IsType<DigitOneDrawer>(drawers[5]);
                Assert.IsType<DigitTwoDrawer>(drawers[7]);
                Assert.IsType<DecimalPointDrawer>(drawers[8]);
                Assert.IsType<DigitFiveDrawer>(drawers[9]);

                // A lit digit draws more of its segments than an unlit one.
                Assert.True(LitPixels(drawers[7].GetBitmap()) > LitPixels(drawers[1].GetBitmap()));

                // Six digits do not fit five places, so every digit place shows the error drawer.
                display.Value = "123456";
                Assert.All(new[] { 1, 3, 5, 7, 9 }, i => Assert.IsType<DigitErrorDrawer>(PaintedDrawers(display)[i]));
                form.Dispose();
            });
        }

        [Fact]
        public void ValueWithAsManyDigitsAsTheDisplayAndAPointIsShown()
        {
            UiThread.Run(() =>
            {
                var form = new Form { Size = new Size(260, 140) };
                var display = new PSDigitalDisplay { Size = new Size(200, 80) };
                form.Controls.Add(display);
                form.Show();
                // Five digits fill every place, and the point lands at index 6, between the 3 and
                // the 4.
                display.Value = "123.45";

                Drawer[] drawers = PaintedDrawers(display);

                Assert.IsType<DigitOneDrawer>(drawers[1]);
                Assert.IsType<DigitTwoDrawer>(drawers[3]);
                Assert.IsType<DigitThreeDrawer>(drawers[5]);
                Assert.IsType<DecimalPointDrawer>(drawers[6]);
                Assert.IsType<DigitFourDrawer>(drawers[7]);
                Assert.IsType<DigitFiveDrawer>(drawers[9]);
                form.Dispose();
            });
        }

        /// <summary>
        /// Counts the pixels whose alpha exceeds 128, so two drawers' bitmaps can be compared by
        /// how much of each is drawn.
        /// </summary>
        private static int LitPixels(Bitmap bitmap)
        {
            int lit = 0;
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    if (bitmap.GetPixel(x, y).A > 128)
                    {
                        lit++;
                    }
                }
            }
            return lit;
        }
    }
}
