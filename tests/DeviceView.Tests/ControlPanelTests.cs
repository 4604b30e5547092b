using DeviceView.ControlPanel.Controls;
using ExtGUILibrary.Tests;
using Syncfusion.Windows.Forms;
using Xunit;

namespace DeviceView.Tests
{
    /// <summary>
    /// The control panel's zones press and release their buttons in code, as the device's states change.
    /// </summary>
    public class ControlPanelTests
    {
        [Fact]
        public void AShadedButtonPressedOrReleasedInCodeTakesTheBorderOfItsState()
        {
            UiThread.Run(() =>
            {
                using (var button = new RectangularShadedButton())
                {
                    button.State |= ButtonAdvState.Pressed;
                    Assert.Equal(ButtonAdvBorderStyle.InsetX, button.BorderStyleAdv);
                    button.State &= ~ButtonAdvState.Pressed;
                    Assert.Equal(ButtonAdvBorderStyle.OutsetFlat, button.BorderStyleAdv);
                }
            });
        }
    }
}
