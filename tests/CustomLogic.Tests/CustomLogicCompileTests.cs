using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AKLoaderTechnoLayer;
using ArchitectureLayer;
using ExtGUILibrary.Tests;
using RENLAVO.SysDev.Architecture;
using Xunit;

namespace CustomLogic.Tests
{
    /// <summary>
    /// The panel's compile, with the system device of the program's architecture (AKLoader's kernel.config).
    /// </summary>
    public class CustomLogicCompileTests : AKLoaderTL.IDemoFrame
    {
        private readonly List<string> messages = new List<string>();
        private readonly AKLoaderTL akLoaderTL = new AKLoaderTL();

        public void LogMessage(string messageGroup, string message)
        {
            lock (messages)
            {
                messages.Add(messageGroup + " " + message);
            }
        }

        public string ExecuteExternalService(string serviceId, string arguments)
        {
            return null;
        }

        [Fact]
        public void CompileShowsTheErrorAtTheLineThePrimitivesRefuseAndPCodeForARightProgram()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string wrong = Path.Combine(folder, "Wrong.lf");
            File.WriteAllText(wrong, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Instructions xmlns=\"http://tempuri.org/Instructions.xsd\">"
                + "<Instruction><Command>LOGIC_ID</Command><ARG1>300</ARG1></Instruction>"
                + "<Instruction><Command>LOAD_BIT</Command><ARG1>457</ARG1><ARG2>3</ARG2></Instruction>"
                + "<Instruction><Command>SET_BIT</Command><ARG1>704</ARG1></Instruction></Instructions>");
            string right = Path.Combine(folder, "Right.lf");
            File.WriteAllText(right, File.ReadAllText(wrong).Replace("<ARG1>704</ARG1>", "<ARG1>704</ARG1><ARG2>1</ARG2>"));

            Assert.True(akLoaderTL.StartArchi(this, AppDomain.CurrentDomain.BaseDirectory, null), string.Join("\n", messages));
            try
            {
                // The TeSysT device's architecture is not in the tree: its system device is looked up at the
                // TeSysT path, so the program architecture's system device is named there too.
                SystemDeviceBrick systemDevice = Kernel.Instance.ElementsProvider.GetElements<SystemDeviceBrick>()[0];
                Kernel.Instance.ElementsProvider.RegisterElement("TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice", systemDevice);

                CustomLogicPanelTests.WithPanel((panel, tabs) =>
                {
                    panel.SetKernel(Kernel.Instance);
                    panel.SetPropertyValue("OpenFile", wrong);
                    panel.SetPropertyValue("CompileToPCode", 1);
                    // Finds the one open form with that title; Single throws when there is none or
                    // there are several.
                    Control Window(string title) => Application.OpenForms.Cast<Form>().Single(f => f.Text == title);
                    var errors = (ListView)Window("Errors").Controls[0];
                    Assert.True(errors.Parent.Visible);
                    Assert.Equal("3", errors.Items.Cast<ListViewItem>().Single().Text);

                    panel.SetPropertyValue("OpenFile", right);
                    panel.SetPropertyValue("CompileToPCode", 1);
                    // The same Errors window is kept and hidden once the compile succeeds.
                    Assert.False(errors.Parent.Visible);
                    var pcode = (ListBox)Window("P-Code").Controls[0];
                    Assert.True(pcode.Parent.Visible);
                    Assert.NotEmpty(pcode.Items);
                });
            }
            finally
            {
                akLoaderTL.StopArchi();
            }
        }
    }
}
