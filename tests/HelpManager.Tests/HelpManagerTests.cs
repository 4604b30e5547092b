using System.Collections.Generic;
using System.IO;
using ArchitectureLayer;
using CommonDomain.HelpManager.Architecture;
using CommonTools.IO;
using KernelInterfaces.Techno;
using CommonDomain.Tests;
using Xunit;

namespace HelpManager.Tests
{
    /// <summary>
    /// Starts the architecture of data\HelpTest: the help manager brick with the parameters manager
    /// that holds its help model. A device registers the shipped help model and menu.
    /// </summary>
    public class HelpManagerTests
    {
        private readonly TechnoLayer technoLayer = new TechnoLayer();
        private readonly Kernel kernel = new Kernel();
        private readonly IHelpManagerPort port;

        public HelpManagerTests()
        {
            FilesManager filesManager = new FilesManager("HelpManager.Tests");
            string kernelConfig = Path.Combine(filesManager.BinFolderAbsolutePath, "data\\HelpTest\\kernel.config");
            Assert.True(kernel.Initialize(technoLayer, technoLayer, filesManager, "Tag", kernelConfig), string.Join("\n", technoLayer.Events));
            port = kernel.ElementsProvider.GetElement<HelpManagerBrick>(kernel.DomainId + "#HelpModule#Help").iHelpManagerPort;
        }

        private void RegisterShippedHelp()
        {
            port.RegisterHelp(new Device(), File.ReadAllText(kernel.GetFullAbsoluteDataPath(null, "data\\HelpManager\\Help.PM.xml")),
                File.ReadAllText(kernel.GetFullAbsoluteDataPath(null, "data\\HelpManager\\HelpMenu.xml")));
        }

        [Fact]
        public void HelpDataOfADisplayIdComesBackForTheCurrentLanguage()
        {
            RegisterShippedHelp();

            // No languages manager runs, so the current language is 1033, whatever the id holds.
            Assert.Equal(new object[] { "Help\\Settings.1033.pdf", 2u, "Phases", "application/pdf" }, port.GetHelpData("Settings::Phases::1036"));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void HelpDataIsEmptyForAnUnknownSubDeviceAndNoneWithoutRegisteredHelp()
        {
            Assert.Null(port.GetHelpData("Settings::Phases::1033"));
            RegisterShippedHelp();

            Assert.Equal(new object[4], port.GetHelpData("Unknown::Phases::1033"));
            port.UnRegister(new Device());
            Assert.Null(port.GetHelpData("Settings::Phases::1033"));
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// The device brick that registers its help; only its id is read.
        /// </summary>
        private class Device : HelpManagerBrick
        {
            public Device() { id = "SystemDeviceModule.DD.SystemDevice"; }
        }
    }
}
