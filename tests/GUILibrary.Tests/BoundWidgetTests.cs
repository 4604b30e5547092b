/*
 * Checks three widgets from the outside: the pixels an LED paints after its logical value is set,
 * the item a combo box keeps after validation, and the text a button shows after its bound label
 * is pushed. Each test builds its controls inside UiThread.Run and runs its whole body there.
 */
using System.Drawing;
using System.Windows.Forms;
using GUILibrary.Controls.Monitoring;
using GUILibrary.Controls.Syncfusion;
using GUILibrary.Controls.WindowsForms;
using ExtGUILibrary.Tests;
using Xunit;

namespace GUILibrary.Tests
{
    /// <summary>
    /// What the widgets bound to attributes show, and what they keep, for a value the model pushes
    /// or the user picks.
    /// </summary>
    public class BoundWidgetTests
    {
        /// <summary>
        /// Makes the protected OnValidating callable, so validation can run without moving focus.
        /// </summary>
        private class Combo : PSComboBoxAdv
        {
            public void Validate() { OnValidating(new System.ComponentModel.CancelEventArgs()); }
        }

        [Fact]
        public void LedSwitchedOnIsPaintedInItsOnColours()
        {
            UiThread.Run(() =>
            {
                var led = new PSLed();
                // Sets the value by property name, as a pushed model value arrives.
                led.SetPropertyValue("PSLogicalValue", 1);
                using (var bitmap = new Bitmap(led.Width, led.Height))
                {
                    led.DrawToBitmap(bitmap, new Rectangle(0, 0, led.Width, led.Height));
                    // Only the centre pixel is sampled, and the assertion needs green to outweigh
                    // red there.
                    Color middle = bitmap.GetPixel(led.Center.X, led.Center.Y);
                    // The default On gradient runs from white to green, the Off one to red.
                    Assert.True(middle.G > middle.R, middle.ToString());
                }
                led.Dispose();
            });
        }

        [Fact]
        public void ComboKeepsTheObjectItemTheUserSelected()
        {
            UiThread.Run(() =>
            {
                var form = new Form();
                var combo = new Combo();
                form.Controls.Add(combo);
                form.Show();
                combo.Items.AddRange(new object[] { 10, 20, 30 });
                combo.SelectedIndex = 2;

                // Validation runs after index 2 is picked, and the selected item must still be the
                // boxed int 30.
                combo.Validate();
                Assert.Equal(30, combo.SelectedItem);
                form.Dispose();
            });
        }

        [Fact]
        public void ButtonBoundByAnAttributeShowsTheLabelTheModelPushes()
        {
            UiThread.Run(() =>
            {
                var form = new Form();
                var button = new PSButton();
                // The label is bound to an attribute path before the form shows the button.
                button.PSLabel.AttributeName = "MDL#M|CFG#C|PRM#P|ATB#Label";
                form.Controls.Add(button);
                form.Show();

                button.SetPropertyValue("PSLabel", "Start");
                Assert.Equal("Start", button.Text);
                form.Dispose();
            });
        }
    }
}
