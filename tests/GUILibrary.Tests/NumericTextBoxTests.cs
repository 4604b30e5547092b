/*
 * Checks how a numeric text box normalises its text on validation. Text outside the range is
 * clamped to the bounds of the selected numeric type, and the typed value can be read back through
 * the PSText property.
 */
using System.ComponentModel;
using GUILibrary.Common;
using GUILibrary.Controls.WindowsForms;
using ExtGUILibrary.Tests;
using Xunit;

namespace GUILibrary.Tests
{
    public class NumericTextBoxTests
    {
        /// <summary>
        /// Sets the text, then calls the protected OnValidating, as losing focus would.
        /// </summary>
        private class Box : PSNumericTextBox
        {
            public void Validate(string text)
            {
                Text = text;
                OnValidating(new CancelEventArgs());
            }
        }

        [Fact]
        public void ValidatedTextIsClampedToTheRangeOfItsNumericType()
        {
            UiThread.Run(() =>
            {
                var box = new Box { NumericType = NumericDataTypes.UInt16 };

                // 70000 is above ushort's maximum of 65535, and -5 is below its minimum of 0.
                box.Validate("70000");
                Assert.Equal("65535", box.Text);
                box.Validate("-5");
                Assert.Equal("0", box.Text);
                Assert.IsType<ushort>(box.GetPropertyValue("PSText"));

                box.NumericType = NumericDataTypes.Int16;
                // After switching to Int16, -40000 is clamped to its minimum of -32768 and stored
                // as a short.
                box.Validate("-40000");
                Assert.Equal((short)-32768, box.GetPropertyValue("PSText"));
                box.Dispose();
            });
        }

        [Fact]
        public void BoxMadeInCodeKeepsATypedValueInsideItsInt16Range()
        {
            UiThread.Run(() =>
            {
                // No NumericType is set here, and the short read back shows that Int16 is the
                // default.
                var box = new Box();

                box.Validate("123");
                Assert.Equal("123", box.Text);
                Assert.Equal((short)123, box.GetPropertyValue("PSText"));
                box.Dispose();
            });
        }

        [Fact]
        public void DoubleValidatedInExponentNotationIsReadBack()
        {
            UiThread.Run(() =>
            {
                var box = new Box { NumericType = NumericDataTypes.Double };

                // Twenty-one digits are read back as the double 1e20.
                box.Validate("100000000000000000000");
                Assert.Equal(1e20, box.GetPropertyValue("PSText"));
                box.Dispose();
            });
        }
    }
}
