using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ArchitectureLayer;
using CommonTools.IO;
using DeviceSimulator;
using ExtGUILibrary.Tests;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using TeSysTCustomLogic;
using TeSysTCustomLogic.LogicFunctions;
using Xunit;

namespace TeSysT.Tests
{
    /// <summary>
    /// The custom-logic panel's download and upload, as its Download and Upload commands set them with the system
    /// device of a TeSysT architecture, over Modbus SL to the fake device with a controller's logic memory behind it.
    /// </summary>
    [Collection("Kernel")]
    public class CustomLogicTransferTests : IDisposable
    {
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private const string CURRENTOPERATION_LABEL = "MDL#Environment|CFG#DTMStatusBar|PRM#CurrentOperation_Area|ATB#label.Text";
        private readonly TestHost host = new TestHost();
        private readonly Kernel kernel = new Kernel();
        private readonly SystemDeviceBrick system;
        private readonly LogicMemory logic;

        public CustomLogicTransferTests()
        {
            FilesManager filesManager = new FilesManager("TeSysT.Tests");
            Assert.True(kernel.Initialize(host, host, filesManager, "Tag", Path.Combine(filesManager.BinFolderAbsolutePath, "data\\TeSysT\\kernel.config")), string.Join("\n", host.Device.Events));
            system = kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
            Assert.True(kernel.ElementsProvider.GetElements<ProtocolsManagerBrick>()[0].protocolsManagerPort.SetWorkingPhysicalProtocol(ReadWriteUtilsTests.MODBUS_SL));
            ushort[] registers = host.Device.Registers;
            logic = new LogicMemory(address => registers[address], (address, value) => registers[address] = value);
            host.Device.Written = logic.Written;
        }

        public void Dispose()
        {
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// The tab's code lines, their arguments parted as the compiler parts them (blanks, commas or dots).
        /// </summary>
        private static string[] Code(TabPage tab)
        {
            return DocumentManager.GetDocument(((LogicEditorTabPage)tab).DocumentId).LogicStatementList.Cast<LogicStatement>()
                .Select(s => Regex.Replace(s.CodeSection.Trim(), @"[.,]|\s+", " ")).Where(s => s.Length != 0).ToArray();
        }

        /// <summary>
        /// A program of 17 lines, more than one 16-word block of p-code, in a new file.
        /// </summary>
        private static string ProgramFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".lf");
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Instructions xmlns=\"http://tempuri.org/Instructions.xsd\">"
                + "<Instruction><Command>LOGIC_ID</Command><ARG1>300</ARG1></Instruction>"
                + string.Concat(Enumerable.Range(0, 8).Select(i => "<Instruction><Command>LOAD_BIT</Command><ARG1>457</ARG1><ARG2>" + i + "</ARG2></Instruction>"
                    + "<Instruction><Command>SET_BIT</Command><ARG1>704</ARG1><ARG2>" + i + "</ARG2></Instruction>"))
                + "</Instructions>");
            return path;
        }

        /// <summary>
        /// Runs the test on the panel given the kernel. Its message boxes are answered as a user would and what they say
        /// kept in messages; a device gone silent answers again once a box is up.
        /// </summary>
        private void WithPanel(List<string> messages, Action<TeSysTCustomLogicPanel, Crownwood.Magic.Controls.TabControl> test)
        {
            UiThread.Run(() =>
            {
                Form form = new Form();
                TeSysTCustomLogicPanel panel = new TeSysTCustomLogicPanel { Dock = DockStyle.Fill };
                form.Controls.Add(panel);
                form.Show();
                Timer answer = new Timer { Interval = 100 };
                answer.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        messages.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(box));
                        host.Device.Silent = false;
                        box.Close();
                    }
                };
                answer.Start();
                try
                {
                    panel.SetKernel(kernel);
                    test(panel, (Crownwood.Magic.Controls.TabControl)panel.Controls.Find("tcLogicEditor", true).Single());
                }
                finally
                {
                    answer.Dispose();
                    form.Dispose();
                    GC.SuppressFinalize(panel);
                }
            });
        }

        [Fact]
        public void DownloadWritesThePCodeToTheDeviceAndUploadReadsItBackIntoANewTab()
        {
            string path = ProgramFile();
            List<string> messages = new List<string>();
            WithPanel(messages, (panel, tabs) =>
            {
                panel.SetPropertyValue("OpenFile", path);
                string[] program = Code(tabs.SelectedTab);
                panel.SetPropertyValue("CompileToPCode", 1);

                panel.SetPropertyValue("DownloadPCodeToDevice", system);
                // The p-code words: their count, then LOGIC_ID's opcode and argument, then the 16 other lines.
                ushort[] stored = logic.Program;
                Assert.True(stored.Length > 16 * 2, string.Join("\n", messages));
                Assert.Equal(stored.Length, stored[0]);
                Assert.Equal(300, stored[2]);
                Assert.Equal(300, host.Device.Registers[540]);

                panel.SetPropertyValue("UploadPCodeFromDevice", system);
                Assert.Equal(2, tabs.TabPages.Count);
                Assert.NotEqual(path, ((LogicEditorTabPage)tabs.SelectedTab).FileName);
                Assert.Equal(program, Code(tabs.SelectedTab));
            });
        }

        /// <summary>
        /// The device stops answering after the first block of a download: the download says it failed, not that it
        /// completed, and once the device answers again the logic-only bit is cleared, the device disconnected and the
        /// status bar idle.
        /// </summary>
        [Fact]
        public void ADownloadThatFailsAtABlockEndsClearedAndDisconnected()
        {
            string path = ProgramFile();
            host.Device.Written = (start, quantity) =>
            {
                logic.Written(start, quantity);
                host.Device.Silent |= quantity == 19;
            };
            List<string> messages = new List<string>();
            WithPanel(messages, (panel, tabs) =>
            {
                panel.SetPropertyValue("OpenFile", path);
                panel.SetPropertyValue("CompileToPCode", 1);
                panel.SetPropertyValue("DownloadPCodeToDevice", system);
                Assert.Equal("Error", messages.Single().Split(':')[0]);
                Assert.Equal(0, host.Device.Registers[601] & 1);
                Assert.StartsWith("<MBDisconnectRequest", host.Device.Requests.Last());
                Assert.Equal(string.Empty, system.ExtraDataParametersManager.GetAttribute(CURRENTOPERATION_LABEL).AsString());
            });
        }

        /// <summary>
        /// The device does not answer a block read of an upload: once it answers again the logic-only bit is cleared and
        /// the device disconnected, and no tab is opened on the words not read.
        /// </summary>
        [Fact]
        public void AnUploadThatFailsAtABlockEndsClearedAndDisconnectedWithNoTab()
        {
            host.Device.Written = (start, quantity) =>
            {
                bool blockRead = start <= LogicMemory.TOKEN && start + quantity > LogicMemory.TOKEN && (host.Device.Registers[LogicMemory.TOKEN] & 0xFF) == 1;
                logic.Written(start, quantity);
                host.Device.Silent |= blockRead;
            };
            List<string> messages = new List<string>();
            WithPanel(messages, (panel, tabs) =>
            {
                panel.SetPropertyValue("UploadPCodeFromDevice", system);
                Assert.Single(messages);
                Assert.Equal(0, tabs.TabPages.Count);
                Assert.Equal(0, host.Device.Registers[601] & 1);
                Assert.StartsWith("<MBDisconnectRequest", host.Device.Requests.Last());
            });
        }
    }
}
