/*
 * Builds a two-block diagram in the function block editor panel, compiles it through the panel's
 * CompileToST property and hands the result to the text editor panel, which must open and compile
 * it. The panel is driven by property names, as its menu drives it. The compiled statements leave
 * through the GECompiledevent handler before the text editor takes them.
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
            UiThread.Run(() =>
            {
                var form = new Form();
                var panel = new FBEditorPanel { Dock = DockStyle.Fill };
                form.Controls.Add(panel);
                form.Show();
                try
                {
                    // The diagram control is searched for by name through all nested controls, and
                    // Single throws if it is missing or found twice.
                    var diagram = (FunctionBlockDiagram)panel.Controls.Find("functionBlockDiagram1", true).Single();
                    // A new file leaves the diagram holding only the two blocks added below.
                    panel.SetPropertyValue("NewFile", null);
                    var constant = (ConstantBitFB)diagram.GetShapeInstance("80376F9D-1D46-4adc-8BC8-317777F16507");
                    var not = (LogicNotFB)diagram.GetShapeInstance("D134B9D5-AADF-4817-8778-1F15182B10AB");
                    constant.Location = new System.Drawing.PointF(20, 20);
                    not.Location = new System.Drawing.PointF(200, 20);
                    diagram.Shapes.Add(constant);
                    diagram.Shapes.Add(not);
                    Connector output = constant.Connectors[0], input = not.Connectors[0];
                    // The link is added to the diagram and to both connectors, so each side sees
                    // it.
                    var wire = new FunctionBlockConnection(diagram) { From = output, To = input };
                    diagram.Connections.Add(wire);
                    output.Connections.Add(wire);
                    input.Connections.Add(wire);
                    // Renumbering names the blocks and the links, and the only link becomes "B0".
                    panel.SetPropertyValue("ReNumberFBs", null);
                    panel.SetPropertyValue("ReNumberLinks", null);
                    Assert.Equal("B0", wire.Text);

                    // As the menu's "compile to structured text" does; the statements go to the text editor.
                    LogicStatementList compiled = null;
                    // The handler keeps the statements of the compile. If the event never fires,
                    // compiled stays null and the assertion below throws.
                    panel.GECompiledevent += statements => compiled = statements;
                    panel.SetPropertyValue("CompileToST", null);
                    // The compile gives the link temporary bit 70 0: the constant is loaded and
                    // stored there, then the NOT block loads it negated.
                    Assert.Equal(new[] { "LOAD_K_BIT  0", "SET_TMP_BIT  70 0", "LOAD_NOT_TMP_BIT  70 0" },
                        compiled.Cast<LogicStatement>().Select(s => s.CodeSection));

                    // The text editor takes them (what the compile's event sets on "CustomLogicPanel"), puts the
                    // Logic ID first, compiles them and opens them in a new tab.
                    CustomLogicPanelTests.OnPanel((textPanel, tabs) =>
                    {
                        textPanel.SetPropertyValue("OpenLogicPanel", compiled);
                        Assert.EndsWith(".glf", ((LogicEditorTabPage)tabs.SelectedTab).FileName);
                        // LOGIC_ID 256 is put in front, and every line ends in "//" plus its
                        // comment, so each block's statement carries that block's name, FB0 or
                        // FB1.
                        Assert.Equal(new[] { "LOGIC_ID  256//", "LOAD_K_BIT  0//FB0", "SET_TMP_BIT  70 0//", "LOAD_NOT_TMP_BIT  70 0//FB1" },
                            CustomLogicPanelTests.Program(tabs.SelectedTab));
                    });
                }
                finally
                {
                    // Disposing in finally closes the form even when an assertion fails.
                    form.Dispose();
                }
            });
        }
    }
}
