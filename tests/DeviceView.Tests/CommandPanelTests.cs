using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using ArchitectureLayer;
using CommonDomain.Tests;
using CommonTools.IO;
using DeviceView.CommandPanel.Commands.Generic.Controls;
using DeviceView.CommandPanel.Commands.Generic.Trigger;
using DeviceView.CommandPanel.Panels.Generic;
using DeviceView.CommandPanel.Panels.Stie;
using ExtGUILibrary.Tests;
using ParametersManager.Architecture;
using Xunit;

namespace DeviceView.Tests
{
    /// <summary>
    /// The command panel, made and configured as the device brick does it (owner, initialize, its
    /// description file), shown, and made active by the device: a pressed command writes its command
    /// attribute and its request, and follows the device's answer.
    /// </summary>
    public class CommandPanelTests
    {
        private const string Drive = "MDL#Commands|CFG#Drive|PRM#";
        private readonly Kernel kernel;
        private readonly ParametersManagerBrick brick;

        public CommandPanelTests()
        {
            var technoLayer = new TechnoLayer();
            var filesManager = new FilesManager("DeviceView.Tests");
            kernel = new Kernel();
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "CPTest", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\CPTest\\kernel.config")), string.Join("\n", technoLayer.Events));
            brick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("CPTest#MainModule#PM");
        }

        private string Value(string path)
        {
            return brick.parameterManagerPort.GetAttribute(Drive + path).AsString();
        }

        private void Set(string path, string value)
        {
            Assert.True(brick.parameterManagerPort.GetAttribute(Drive + path).ChangeFromString(this, value));
        }

        /// <summary>Runs the test on the shown panel's reset button, then releases the panel.</summary>
        private void OnResetButton(System.Action<RectangularShadedButton> test)
        {
            UiThread.Run(() =>
            {
                var panel = new CommandPanelStie();
                panel.SetPropertyValue("KERNEL", kernel);
                panel.SetPropertyValue("ARCHITECTURE_ELEMENT_OWNER", brick);
                panel.SetPropertyValue("INITIALIZE", null);
                panel.SetPropertyValue("CONFIGURE", kernel.GetFullAbsoluteDataPath(null, "data\\CPTest\\CommandPanel\\Drive.CommandPanel.xml"));
                var form = new Form();
                form.Controls.Add(panel);
                form.Show();
                panel.BuildLayout("");
                // The reset command comes last in the panel.
                Control reset = ((TableLayoutPanel)panel.Controls[0]).Controls.Cast<Control>().Last();
                test(Descendants(reset).OfType<RectangularShadedButton>().Single());
                panel.DestroyLayout();
                panel.SetPropertyValue("RELEASE", null);
                form.Dispose();
            });
            kernel.PrepareToRelease();
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        [Fact]
        public void APressedResetWritesItsCommandAndRequestUntilTheDeviceHasDoneIt()
        {
            OnResetButton(button =>
            {
                // Until the panel is active its commands can't be pressed.
                Assert.False(button.CanSelect);
                Set("Panel|ATB#active", "true");
                Assert.True(button.CanSelect);

                button.PerformClick();
                Assert.Equal("True", Value("Reset|ATB#value"));
                Assert.Equal("1", Value("Reset|ATB#request"));
                // While the device hasn't answered, the command can't be pressed again.
                Assert.False(button.CanSelect);

                Set("Reset|ATB#request", "2");
                Assert.Equal("0", Value("Reset|ATB#request"));
                Assert.True(button.CanSelect);
            });
        }

        [Fact]
        public void ARefusedResetIsClearedAndCanBeAskedAgain()
        {
            OnResetButton(button =>
            {
                Set("Panel|ATB#active", "true");
                button.PerformClick();
                Set("Reset|ATB#request", "-1");
                Assert.Equal("0", Value("Reset|ATB#request"));

                button.PerformClick();
                Assert.Equal("1", Value("Reset|ATB#request"));
            });
        }

        /// <summary>A command's button pressed in code, as its command does, takes the look of a pressed button.</summary>
        [Fact]
        public void AButtonPressedInCodeTakesThePressedLook()
        {
            OnResetButton(button =>
            {
                button.State |= Syncfusion.Windows.Forms.ButtonAdvState.Pressed;
                Assert.Equal(Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Office2003DarkBorder, button.BorderStyleAdv);
            });
        }

        /// <summary>A released panel's command no longer listens to its request attribute, which would keep it alive.</summary>
        [Fact]
        public void AReleasedCommandNoLongerListensToItsRequest()
        {
            var request = brick.parameterManagerPort.GetAttribute(Drive + "Reset|ATB#request");
            OnResetButton(button => Set("Panel|ATB#active", "true"));
            var handlers = (System.Delegate)typeof(ParametersManager.Valorizations.Attributes.Attribute).GetField("ValueChanged", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(request);
            Assert.DoesNotContain(handlers?.GetInvocationList() ?? new System.Delegate[0], h => h.Target?.GetType().Assembly == typeof(CommandPanelStie).Assembly);
        }

        /// <summary>An active panel that is disabled is no longer active, and its active state says so.</summary>
        [Fact]
        public void AnActivePanelThatIsDisabledIsDeactivated()
        {
            OnResetButton(button =>
            {
                Set("Panel|ATB#active", "true");
                var panel = (CommandPanelBase)button.FindForm().Controls[0];
                Assert.True(panel.IsActive);
                panel.Enabled = false;
                Assert.False(panel.IsActive);
                Assert.Equal("False", Value("Panel|ATB#active"));
            });
        }

        /// <summary>
        /// A pressed reset's command component left to its finalizer, off the UI thread, once its window is gone: the
        /// finalizer does not call the button (its Invoke throws here, the window gone; in the program it ended in a
        /// fatal exception, the display gone).
        /// </summary>
        [Fact]
        public void ACommandLeftToItsFinalizerAfterItsWindowIsGoneDoesNotCallItsButton()
        {
            OnResetButton(button =>
            {
                Set("Panel|ATB#active", "true");
                button.PerformClick();
                var flags = BindingFlags.NonPublic | BindingFlags.Instance;
                var commands = (Dictionary<string, ICommand>)typeof(CommandPanelBase).GetProperty("RegisteredCommands", flags).GetValue(button.FindForm().Controls[0]);
                object component = typeof(TriggerCommand).GetProperty("TriggerCommandInterfaceComponent", flags).GetValue(commands["ResetCommandStie"]);
                button.FindForm().Dispose();
                Assert.True(Task.Run(() => typeof(object).GetMethod("Finalize", flags).Invoke(component, null)).Wait(10000));
            });
        }
    }
}
