/*
 * Builds function block diagrams in a shown FBEditorPanel on the UI thread and compiles them to
 * structured text through the panel's properties, reading the statements from GECompiledevent. One
 * test wires a constant into a NOT block and then opens the compiled statements in a text editor
 * panel. The other compiles a lone timer and checks which register its preset takes.
 */
using System.Linq;
using System.Windows.Forms;
using ExtGUILibrary.Tests;
using FBEditor;
using Netron.GraphLib;
using TeSysTCustomLogic.LogicFunctions;
using Xunit;
using Zallanex.FunctionBlock.Core;
using Zallanex.FunctionBlock.Libraries;

namespace CustomLogic.Tests
{
    public class FBEditorTests
    {
        [Fact]
        public void DiagramOfTwoConnectedBlocksCompilesToStructuredTextThatCompiles()
        {
            OnNewDiagram((panel, diagram) =>
            {
                // The diagram makes a shape from its type id; the casts fix which block each id
                // must give.
                var constant = (ConstantBitFB)diagram.GetShapeInstance("80376F9D-1D46-4adc-8BC8-317777F16507");
                var not = (LogicNotFB)diagram.GetShapeInstance("D134B9D5-AADF-4817-8778-1F15182B10AB");
                constant.Location = new System.Drawing.PointF(20, 20);
                not.Location = new System.Drawing.PointF(200, 20);
                diagram.Shapes.Add(constant);
                diagram.Shapes.Add(not);
                Connector output = constant.Connectors[0], input = not.Connectors[0];
                // The wire is registered with the diagram and with the connector at each end, so
                // both blocks see the link.
                var wire = new FunctionBlockConnection(diagram) { From = output, To = input };
                diagram.Connections.Add(wire);
                output.Connections.Add(wire);
                input.Connections.Add(wire);
                // Renumbering names the blocks and links: the one link becomes B0, and the blocks
                // FB0 and FB1, names that return as comments in the text editor.
                panel.SetPropertyValue("ReNumberFBs", null);
                panel.SetPropertyValue("ReNumberLinks", null);
                Assert.Equal("B0", wire.Text);

                // As the menu's "compile to structured text" does; the statements go to the text editor.
                LogicStatementList compiled = null;
                panel.GECompiledevent += statements => compiled = statements;
                panel.SetPropertyValue("CompileToST", null);
                // The double space between opcode and argument is part of each compiled code
                // section.
                Assert.Equal(new[] { "LOAD_K_BIT  0", "SET_TMP_BIT  70 0", "LOAD_NOT_TMP_BIT  70 0" },
                    compiled.Cast<LogicStatement>().Select(s => s.CodeSection));

                // The text editor takes them (what the compile's event sets on "CustomLogicPanel"), puts the
                // Logic ID first, compiles them and opens them in a new tab.
                CustomLogicPanelTests.OnPanel((textPanel, tabs) =>
                {
                    textPanel.SetPropertyValue("OpenLogicPanel", compiled);
                    Assert.EndsWith(".glf", ((LogicEditorTabPage)tabs.SelectedTab).FileName);
                    // The text editor puts LOGIC_ID 256 first and turns each block's name into the
                    // comment of that block's first statement.
                    Assert.Equal(new[] { "LOGIC_ID  256//", "LOAD_K_BIT  0//FB0", "SET_TMP_BIT  70 0//", "LOAD_NOT_TMP_BIT  70 0//FB1" },
                        CustomLogicPanelTests.Program(tabs.SelectedTab));
                });
            });
        }

        [Fact]
        public void TimerWithNoTimeWiredKeepsItsPresetApartFromItsTemporaries()
        {
            OnNewDiagram((panel, diagram) =>
            {
                var timer = (TimerSecondFB)diagram.GetShapeInstance("CE80D9FA-EAF7-42d2-B3F1-6ED6A4EC4398");
                timer.Location = new System.Drawing.PointF(20, 20);
                diagram.Shapes.Add(timer);
                // Only the blocks are renumbered, and the timer's time input stays unwired, the
                // case in which its preset is loaded with 0.
                panel.SetPropertyValue("ReNumberFBs", null);

                LogicStatementList compiled = null;
                panel.GECompiledevent += statements => compiled = statements;
                panel.SetPropertyValue("CompileToST", null);
                // Its two temporaries are 151 and 152; the preset loaded with 0 takes the next register.
                var code = compiled.Cast<LogicStatement>().Select(s => s.CodeSection).ToList();
                Assert.Contains("ON_SET_TMP_REG  153 0", code);
                Assert.Contains("TIMER_SEC  153 151 152", code);
            });
        }

        // A shown editor on a new diagram, released after the steps.
        private static void OnNewDiagram(System.Action<FBEditorPanel, FunctionBlockDiagram> steps)
        {
            // The steps run on a UI thread; the form is disposed even when a step throws, so no
            // window outlives the test.
            UiThread.Run(() =>
            {
                var form = new Form();
                var panel = new FBEditorPanel { Dock = DockStyle.Fill };
                form.Controls.Add(panel);
                form.Show();
                try
                {
                    var diagram = (FunctionBlockDiagram)panel.Controls.Find("functionBlockDiagram1", true).Single();
                    panel.SetPropertyValue("NewFile", null);
                    steps(panel, diagram);
                }
                finally
                {
                    form.Dispose();
                }
            });
        }
    }
}
