using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ExtGUILibrary.Tests;
using TeSysTCustomLogic;
using TeSysTCustomLogic.LogicFunctions;
using Xunit;

namespace CustomLogic.Tests
{
    public class CustomLogicPanelTests
    {
        /// <summary>
        /// Makes the panel as the GUI manager does, runs the test on it and releases it. The panel's finaliser
        /// unregisters its link through the linker that only SetKernel makes, so it is not left to run here.
        /// </summary>
        internal static void WithPanel(Action<TeSysTCustomLogicPanel, Crownwood.Magic.Controls.TabControl> test)
        {
            UiThread.Run(() => OnPanel(test));
        }

        /// <summary>As <see cref="WithPanel"/>, on the calling (UI) thread.</summary>
        internal static void OnPanel(Action<TeSysTCustomLogicPanel, Crownwood.Magic.Controls.TabControl> test)
        {
            var form = new Form();
            var panel = new TeSysTCustomLogicPanel { Dock = DockStyle.Fill };
            form.Controls.Add(panel);
            form.Show();
            try
            {
                test(panel, (Crownwood.Magic.Controls.TabControl)panel.Controls.Find("tcLogicEditor", true).Single());
            }
            finally
            {
                form.Dispose();
                GC.SuppressFinalize(panel);
            }
        }

        internal static string[] Program(TabPage tab)
        {
            return DocumentManager.GetDocument(((LogicEditorTabPage)tab).DocumentId).LogicStatementList.Cast<LogicStatement>()
                .Select(s => s.CodeSection.Trim() + "//" + s.CommentSection.Trim()).ToArray();
        }

        [Fact]
        public void NewThenOpenOfALogicFileThenSaveAsOpensAgainAsTheSameProgram()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "Pump.lf"), copy = Path.Combine(folder, "PumpCopy.lf");
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Instructions xmlns=\"http://tempuri.org/Instructions.xsd\">"
                + "<!-- Pump start --><Instruction><Command>LOGIC_ID</Command><ARG1>300</ARG1></Instruction>"
                + "<Instruction><Command>LOAD_BIT</Command><ARG1>457</ARG1><ARG2>3</ARG2><!-- start input --></Instruction>"
                + "<Instruction><Command>SET_BIT</Command><ARG1>704</ARG1><ARG2>1</ARG2></Instruction></Instructions>");

            WithPanel((panel, tabs) =>
            {
                // The properties that the New, Open and Save As commands set through the GUI manager.
                panel.SetPropertyValue("NewFile", 1);
                Assert.EndsWith(".lf", ((LogicEditorTabPage)tabs.SelectedTab).FileName);
                Assert.StartsWith("Untitled", ((LogicEditorTabPage)tabs.SelectedTab).FileName);

                panel.SetPropertyValue("OpenFile", path);
                Assert.Equal(2, tabs.TabPages.Count);
                string[] opened = Program(tabs.SelectedTab);
                Assert.Equal(new[] { "//Pump start", "LOGIC_ID 300//", "LOAD_BIT 457 3//start input", "SET_BIT 704 1//" }, opened);

                // Save As ends here once its dialog has given the path.
                panel.SaveFileAs(copy);
                panel.SetPropertyValue("OpenFile", copy);
                Assert.Equal(3, tabs.TabPages.Count);
                Assert.Equal(copy, ((LogicEditorTabPage)tabs.SelectedTab).FileName);
                Assert.Equal(opened, Program(tabs.SelectedTab));

                // Opening a file that is open already selects its tab.
                panel.SetPropertyValue("OpenFile", path);
                Assert.Equal(3, tabs.TabPages.Count);
                Assert.Equal(path, ((LogicEditorTabPage)tabs.SelectedTab).FileName);

                // Close takes off the selected tab, which is unchanged, without asking.
                panel.SetPropertyValue("CloseFile", 1);
                Assert.Equal(2, tabs.TabPages.Count);
            });
        }

        /// <summary>
        /// An opened file changed, then its folder gone: Save fails (its box says so) and leaves the tab changed, and
        /// Close, told to save the changes, keeps the tab open once that save fails.
        /// </summary>
        [Fact]
        public void ASaveThatCannotWriteLeavesTheTabChangedAndOpen()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "Pump.lf");
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Instructions xmlns=\"http://tempuri.org/Instructions.xsd\">"
                + "<Instruction><Command>LOGIC_ID</Command><ARG1>300</ARG1></Instruction></Instructions>");
            var boxes = new List<string>();

            WithPanel((panel, tabs) =>
            {
                panel.SetPropertyValue("OpenFile", path);
                var page = (LogicEditorTabPage)tabs.SelectedTab;
                page.TextualEditor.AppendText("\nLOAD_K_REG 5");
                Directory.Delete(folder, true);
                // The message boxes, answered as a user would: Yes to saving the changes.
                using (var answer = new Timer { Interval = 100 })
                {
                    answer.Tick += delegate
                    {
                        foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                        {
                            boxes.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                            box.DialogResult = boxes.Last().Contains("save the changes") ? DialogResult.Yes : DialogResult.OK;
                        }
                    };
                    answer.Start();

                    panel.SetPropertyValue("SaveFile", 1);
                    Assert.True(page.IsDirty);
                    panel.SetPropertyValue("CloseFile", 1);
                    Assert.Same(page, tabs.SelectedTab);
                }
            });
            Assert.Equal(3, boxes.Count);
        }
    }
}
