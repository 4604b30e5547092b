using System.IO;
using ArchitectureLayer;
using CommonDomain.Tests;
using CommonTools.IO;
using DeviceView.CommandPanel.Commands.Stie.Reset;
using DeviceView.CommandPanel.Panels.Generic;
using DeviceView.CommandPanel.Panels.Stie;
using ExtGUILibrary.Tests;
using ParametersManager.Architecture;
using Xunit;

namespace DeviceView.Tests
{
    /// <summary>
    /// A command of the command panel, made, handed the panel's tool, initialized, configured from its
    /// description file and enabled as the panel does it, writes its command attribute.
    /// </summary>
    public class CommandPanelTests
    {
        private const string Reset = "MDL#Commands|CFG#Drive|PRM#Reset|ATB#";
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

        private string Value(string attribute)
        {
            return brick.parameterManagerPort.GetAttribute(Reset + attribute).AsString();
        }

        private ResetCommandStie MakeReset()
        {
            var command = new ResetCommandStie(CommandPanelStieDefault._ResetCommandStieId, kernel);
            command.Tool = new DefaultCommandTool { Kernel = kernel, ArchitectureElementOwner = brick };
            command.Initialize();
            command.LoadConfiguration(command.Tool.GetFullAbsoluteDataPath(null, "data\\CPTest\\CommandPanel\\Reset.Command.xml"));
            return command;
        }

        private static void Release(ResetCommandStie command)
        {
            var control = command.Control;
            command.Release();
            control.Dispose();
        }

        [Fact]
        public void ResetWritesItsCommandAndRequestUntilTheDeviceAnswers()
        {
            UiThread.Run(() =>
            {
                var command = MakeReset();
                // The panel enables its commands once it is active; until then the button can't be pressed.
                Assert.False(command.Control.Enabled);
                command.Enabled = true;
                Assert.True(command.Control.Enabled);

                command.LaunchCommand(this, "Reset");
                Assert.Equal("True", Value("value"));
                Assert.Equal("1", Value("request"));

                // The device has done it: the request is cleared.
                Assert.True(brick.parameterManagerPort.GetAttribute(Reset + "request").ChangeFromString(this, "2"));
                Assert.Equal("0", Value("request"));
                Release(command);
            });
            kernel.PrepareToRelease();
        }

        [Fact]
        public void ARefusedResetIsClearedAndCanBeAskedAgain()
        {
            UiThread.Run(() =>
            {
                var command = MakeReset();
                command.Enabled = true;
                command.LaunchCommand(this, "Reset");
                Assert.True(brick.parameterManagerPort.GetAttribute(Reset + "request").ChangeFromString(this, "-1"));
                Assert.Equal("0", Value("request"));

                command.LaunchCommand(this, "Reset");
                Assert.Equal("1", Value("request"));
                Release(command);
            });
            kernel.PrepareToRelease();
        }
    }
}
