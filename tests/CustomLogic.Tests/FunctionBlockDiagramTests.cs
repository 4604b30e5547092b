/*
 * Checks the function block diagram outside the editor. Saving and reopening a diagram keeps its
 * blocks, its link and its hidden block, showing a hidden block several times reroutes a link
 * once, and a block turns its wired connectors into logic statements. The diagram makes blocks
 * from their type identifiers, they are added to its shapes, and each link is added to the diagram
 * and to both of its connectors. Every test runs its body through UiThread.Run and disposes the
 * diagrams it makes. The Code helper wires a lone block with links that have no other end and
 * returns its statements as text.
 */
using System.IO;
using System.Linq;
using Netron.GraphLib;
using TeSysTCustomLogic.LogicFunctions;
using ExtGUILibrary.Tests;
using Xunit;
using Zallanex.FunctionBlock.Core;
using Zallanex.FunctionBlock.Libraries;

namespace CustomLogic.Tests
{
    public class FunctionBlockDiagramTests
    {
        [Fact]
        public void DiagramOfTwoConnectedBlocksIsSavedOpenedAgainAndGivesCodeThatCompiles()
        {
            // The random name keeps tests from sharing a file.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".Gef");
            UiThread.Run(() =>
            {
                // Blocks come from the diagram's libraries, as the editor's toolbox takes them.
                var diagram = new FunctionBlockDiagram();
                var constant = (ConstantBitFB)diagram.GetShapeInstance("80376F9D-1D46-4adc-8BC8-317777F16507");
                var not = (LogicNotFB)diagram.GetShapeInstance("D134B9D5-AADF-4817-8778-1F15182B10AB");
                diagram.Shapes.Add(constant);
                diagram.Shapes.Add(not);
                Connector output = constant.Connectors[0], input = not.Connectors[0];
                // No renumbering runs here, so register 70, bit 2 and the text are set by hand,
                // and all three must survive the reopen.
                var wire = new FunctionBlockConnection(diagram) { From = output, To = input, RegisterAddress = 70, BitPosition = 2, Text = "B0" };
                diagram.Connections.Add(wire);
                output.Connections.Add(wire);
                input.Connections.Add(wire);
                // SaveAs returns whether the diagram was written.
                Assert.True(diagram.SaveAs(path));

                var opened = new FunctionBlockDiagram();
                opened.Open(path);
                // Single throws unless the reopened diagram has exactly one link.
                var link = (FunctionBlockConnection)opened.Connections.Single();
                var block = (LogicNotFB)link.To.BelongsTo;
                Assert.IsType<ConstantBitFB>(link.From.BelongsTo);
                // The NOT block's connector holds the reopened link too, not only the diagram's
                // list.
                Assert.Same(link, block.Connectors[0].Connections.Single());
                Assert.Equal(ConnectorType.Input, ((FunctionBlockConnector)link.To).ConnectorType);
                Assert.Equal("B0", link.Text);

                var statements = new LogicStatementList();
                // LOGIC_ID leads because the compiler reports Logic_ID_Missing when the first
                // statement is something else.
                statements.Add(new LogicStatement("LOGIC_ID 300"));
                // Code is gathered shape by shape in the order of Shapes, so the constant's
                // statements come before the NOT block's.
                foreach (FunctionBlockUIBase shape in opened.Shapes)
                    foreach (LogicPrimitive primitive in shape.GetCode())
                        statements.Add(new LogicStatement(primitive.ToString()));
                // The wire's register and bit, 70 and 2, appear in both the store and the negated
                // load.
                Assert.Equal(new[] { "LOGIC_ID 300", "LOAD_K_BIT  0", "SET_TMP_BIT  70 2", "LOAD_NOT_TMP_BIT  70 2" },
                    statements.Cast<LogicStatement>().Select(s => s.CodeSection));
                var compiler = new LogicCompiler();
                compiler.Compile(statements);
                Assert.Empty(compiler.Errors);
                diagram.Dispose();
                opened.Dispose();
            });
        }

        [Fact]
        public void DiagramWithAHiddenBlockIsOpenedAndSavedAgain()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".Gef");
            UiThread.Run(() =>
            {
                var diagram = new FunctionBlockDiagram();
                var not = (LogicNotFB)diagram.GetShapeInstance("D134B9D5-AADF-4817-8778-1F15182B10AB");
                var hidden = (FunctionBlockHideUnHide)diagram.GetShapeInstance("{56F3EB1C-4039-4673-8372-EF44813AD3B3}");
                diagram.Shapes.Add(not);
                diagram.Shapes.Add(hidden);
                // The hidden block refers to the NOT block only through its UID.
                hidden.UIDList.Add(not.UID);
                // As the editor's hidden blocks window does: the hidden block is shown, and holds the NOT block.
                diagram.HiddenControl = hidden;
                Assert.True(diagram.SaveAs(path));

                // Opened, its visibility not switched since, and saved again.
                var opened = new FunctionBlockDiagram();
                opened.Open(path);
                // A diagram that was just opened is saved again without its visibility being
                // switched, and this save must keep the UID list.
                Assert.True(opened.SaveAs(path));
                var again = new FunctionBlockDiagram();
                again.Open(path);
                // UIDList holds Guid values, so it is cast before the lookup.
                Assert.Contains(not.UID, again.Shapes.OfType<FunctionBlockHideUnHide>().Single().UIDList.Cast<System.Guid>());
                diagram.Dispose();
                opened.Dispose();
                again.Dispose();
            });
            // The file is deleted only after the UI work is done.
            File.Delete(path);
        }

        [Fact]
        public void HiddenBlockShownTwiceReroutesTheLinkOnce()
        {
            UiThread.Run(() =>
            {
                var diagram = new FunctionBlockDiagram();
                var constant = (ConstantBitFB)diagram.GetShapeInstance("80376F9D-1D46-4adc-8BC8-317777F16507");
                var not = (LogicNotFB)diagram.GetShapeInstance("D134B9D5-AADF-4817-8778-1F15182B10AB");
                var hidden = (FunctionBlockHideUnHide)diagram.GetShapeInstance("{56F3EB1C-4039-4673-8372-EF44813AD3B3}");
                diagram.Shapes.Add(constant);
                diagram.Shapes.Add(not);
                Connector output = constant.Connectors[0], input = not.Connectors[0];
                var wire = new FunctionBlockConnection(diagram) { From = output, To = input };
                diagram.Connections.Add(wire);
                output.Connections.Add(wire);
                input.Connections.Add(wire);
                diagram.Shapes.Add(hidden);
                hidden.UIDList.Add(not.UID);

                // Shown, hidden and shown again: the NOT block's link goes through the hidden block once.
                diagram.HiddenControl = hidden;
                diagram.HiddenControl = hidden;
                diagram.HiddenControl = hidden;

                // Had each assignment rerouted the link anew, the diagram and the constant's
                // output would hold more than two links, and the hidden block more than one
                // connector.
                Assert.Equal(2, diagram.Connections.Count);
                Assert.Equal(2, output.Connections.Count);
                Assert.Single(hidden.Connectors);
                diagram.Dispose();
            });
        }

        /// <summary>Wires each (connector, register, bit) given to the block, and returns its code as statements.</summary>
        private static string[] Code(FunctionBlockDiagram diagram, FunctionBlockUIBase block, params ushort[][] wires)
        {
            foreach (ushort[] wire in wires)
                block.Connectors[wire[0]].Connections.Add(new FunctionBlockConnection(diagram) { RegisterAddress = wire[1], BitPosition = wire[2] });
            // Temporary registers are numbered from 200 up, one for each register the block asks
            // for. For example, the timer's three are 200, 201 and 202.
            block.AllocateTempRegisters(Enumerable.Range(200, block.RequiredTempRegisters).Select(r => (ushort)r).ToArray());
            // Each primitive is passed through LogicStatement so the result has the code text that
            // the editor shows.
            return block.GetCode().Cast<LogicPrimitive>().Select(p => new LogicStatement(p.ToString()).CodeSection).ToArray();
        }

        [Fact]
        public void DivisionWithItsDividendUnwiredGivesItsResultToTheWiredOutputs()
        {
            UiThread.Run(() =>
            {
                var diagram = new FunctionBlockDiagram();
                var division = (ComputeDivFB)diagram.GetShapeInstance("BF9CFFCD-F33F-43bc-8742-75C739AEA841");
                // Y, Z(h) and Z(l) wired; X(h) and X(l) not.
                string[] code = Code(diagram, division, new ushort[] { 2, 160, 0 }, new ushort[] { 3, 161, 0 }, new ushort[] { 4, 162, 0 });
                // Zero goes into the registers of Z(h) and Z(l), and the division leaves its result there.
                Assert.Equal(new[] { "ON_SET_TMP_REG  161 0", "ON_SET_TMP_REG  162 0" }, code.Where(s => s.StartsWith("ON_SET_TMP_REG")));
                // The division is the block's last statement and reads the zeroed registers 161
                // and 162.
                Assert.Equal("ON_DIV  161 162 150", code.Last());
                diagram.Dispose();
            });
        }

        [Fact]
        public void TimerWithItsTimeUnwiredKeepsItsEnableBit()
        {
            UiThread.Run(() =>
            {
                var diagram = new FunctionBlockDiagram();
                var timer = (TimerTenthSecondFB)diagram.GetShapeInstance("7FC28309-53A0-4a17-80D0-00AA481425AC");
                // Enable and Timed wired; Time not.
                string[] code = Code(diagram, timer, new ushort[] { 1, 70, 2 }, new ushort[] { 2, 71, 0 });
                // The enable bit goes to bit 0 of the timer's control register; the zero preset goes to a register of its own.
                Assert.Equal(new[] { "LOAD_TMP_BIT  70 2", "SET_TMP_BIT  201 0", "LOAD_K_BIT  1", "SET_NOT_TMP_BIT  150 3", "LOAD_TMP_REG  0",
                    "ON_SET_TMP_REG  202 0", "TIMER_TENTHS  202 200 201", "LOAD_TMP_BIT  201 1", "SET_TMP_BIT  71 0" }, code);
                diagram.Dispose();
            });
        }
    }
}
