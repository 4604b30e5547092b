/*
 * Checks logic files. An XML logic file opens in its editor tab, compiles and is saved back with
 * its comments, and a plain text file opens as its statements. The p-code words of a compile
 * decode to the same program, and the compiler reports bad statements and out-of-range Logic IDs.
 * The Compile helper hands lines to a LogicCompiler through its LogicStatements property and
 * returns the compiler, so tests can read its Errors and LogicPrimitives. Each file-based test
 * writes into a fresh temporary folder.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TeSysTCustomLogic;
using TeSysTCustomLogic.LogicFunctions;
using ExtGUILibrary.Tests;
using Xunit;
using Zallanex.Windows.Forms.Docker;

namespace CustomLogic.Tests
{
    public class LogicFileTests
    {
        private static string NewFolder()
        {
            // A random name gives each test a folder of its own.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static LogicCompiler Compile(params string[] lines)
        {
            var statements = new LogicStatementList();
            foreach (string line in lines)
            {
                statements.Add(new LogicStatement(line));
            }
            var compiler = new LogicCompiler();
            compiler.LogicStatements = statements;
            compiler.Compile();
            return compiler;
        }

        [Fact]
        public void LogicFileOpenedInItsEditorCompilesAndIsSavedBack()
        {
            string folder = NewFolder();
            string path = Path.Combine(folder, "Pump.lf");
            // The XML comment before the first instruction and the one inside LOAD_BIT must both
            // come back as comments after the save.
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Instructions xmlns=\"http://tempuri.org/Instructions.xsd\">"
                + "<!-- Pump start --><Instruction><Command>LOGIC_ID</Command><ARG1>300</ARG1></Instruction>"
                + "<Instruction><Command>LOAD_BIT</Command><ARG1>457</ARG1><ARG2>3</ARG2><!-- start input --></Instruction>"
                + "<Instruction><Command>SET_BIT</Command><ARG1>704</ARG1><ARG2>1</ARG2></Instruction></Instructions>");

            UiThread.Run(() =>
            {
                // As the panel opens a file, compiles its tab and saves it.
                Document document = DocumentManager.CreateNewDocument();
                document.LogicStatementList = LogicHelper.LoadLogicFileFromFile(path);
                var page = new LogicEditorTabPage(path, document.LogicStatementList);
                DocumentManager.AddView(page, document);
                page.UpdateTextView(document.LogicStatementList);
                page.UpdateChanges();

                var compiler = new LogicCompiler();
                compiler.LogicStatements = document.LogicStatementList;
                compiler.Compile();
                Assert.Empty(compiler.Errors);
                // A primitive's text has two spaces after its mnemonic and a space after each
                // argument.
                Assert.Equal(new[] { "LOGIC_ID  300 ", "LOAD_BIT  457 3 ", "SET_BIT  704 1 " },
                    compiler.LogicPrimitives.Cast<LogicPrimitive>().Select(p => p.ToString()));

                // The name is given without an extension; the save adds ".lf", and the reload
                // below depends on that.
                LogicHelper.SaveLogicPrimitives(Path.Combine(folder, "Copy"), document.LogicStatementList, true);
                var saved = LogicHelper.LoadLogicFileFromFile(Path.Combine(folder, "Copy.lf")).Cast<LogicStatement>();
                // The standalone XML comment becomes a statement with no code, and the inner
                // comment stays with its own instruction.
                Assert.Equal(new[] { "|Pump start", "LOGIC_ID 300|", "LOAD_BIT 457 3|start input", "SET_BIT 704 1|" },
                    saved.Select(s => s.CodeSection + "|" + s.CommentSection.Trim()));
                page.Dispose();
            });
        }

        [Fact]
        public void PlainTextLogicFileIsOpenedAsItsStatements()
        {
            string path = Path.Combine(NewFolder(), "Pump.txt");
            // The file is split into lines, and the "//" comment is taken off the code, which is
            // trimmed before the comparison.
            File.WriteAllText(path, "LOGIC_ID 300\nLOAD_BIT 457 3 //start input\nSET_BIT 704 1\n");

            UiThread.Run(() =>
            {
                Assert.Equal(new[] { "LOGIC_ID 300", "LOAD_BIT 457 3", "SET_BIT 704 1" },
                    LogicHelper.LoadLogicFileFromFile(path).Cast<LogicStatement>().Select(s => s.CodeSection.Trim()));
            });
        }

        [Fact]
        public void PCodeOfACompileIsReadBackAsTheSameProgram()
        {
            LogicCompiler compiler = Compile("LOGIC_ID 300", "LOAD_BIT 457 3", "NOP", "SET_BIT 704 1");
            UiThread.Run(() =>
            {
                // The words the p-code window hands to the download are those an upload decodes.
                var window = new PCodeWindow(new DockManager());
                ushort[] words = null;
                // The download's sender is an ArrayList of ushort words, and it is copied into an
                // array.
                window.Download += (sender, e) => words = ((ArrayList)sender).Cast<ushort>().ToArray();
                window.Primitives = compiler.LogicPrimitives;
                // InvokeDownload raises Download with the words of the primitives set just before.
                window.InvokeDownload();
                Assert.Equal(new[] { "LOGIC_ID 300", "LOAD_BIT 457 3", "NOP", "SET_BIT 704 1" },
                    LogicHelper.LoadLogicFileFromDevice(words).Cast<LogicStatement>().Select(s => Regex.Replace(s.CodeSection, "[ .]+", " ")));
                window.Dispose();
            });
        }

        [Fact]
        public void CompileReportsTheLineOfAStatementThatBreaksItsSchema()
        {
            // Error indices count every line from zero, the comment included. "LOAD_BIT 457" at 3
            // has too few arguments, bit 16 at 4 is out of range, JUMP at 5 is unknown, and "LOAD
            // BIT 1" at 6 is not a statement.
            LogicCompiler compiler = Compile("// header", "LOGIC_ID 300", "LOAD_BIT 457 3", "LOAD_BIT 457", "LOAD_BIT 457 16", "JUMP 1 2", "LOAD BIT 1");

            Assert.Equal(new uint[] { 3, 4, 5, 6 }, compiler.Errors.Cast<LogicError>().Select(e => e.Index));
            Assert.StartsWith(LogicMessages.InvalidNumberOfArguments, compiler.Errors[0].Description);
            Assert.StartsWith(LogicMessages.ArgumentOutOfRange, compiler.Errors[1].Description);
            Assert.StartsWith(LogicMessages.Unknown_Mnemonic, compiler.Errors[2].Description);
            // Only this message is compared whole, since the other three may carry more text after
            // the message.
            Assert.Equal(LogicMessages.Invalid_Statement, compiler.Errors[3].Description);
        }

        [Fact]
        public void CompileRefusesALogicIdOutOfItsRangeOrMissing()
        {
            // 512 and 255 are reserved and 99999 is invalid. A LOGIC_ID placed after another
            // statement counts as missing. Only the first error of each compile is checked.
            Assert.Equal(LogicMessages.Reserved_Logic_ID, Compile("LOGIC_ID 512", "LOAD_BIT 457 3").Errors[0].Description);
            Assert.Equal(LogicMessages.Reserved_Logic_ID, Compile("LOGIC_ID 255").Errors[0].Description);
            Assert.Equal(LogicMessages.Invalid_Logic_ID, Compile("LOGIC_ID 99999").Errors[0].Description);
            Assert.Equal(LogicMessages.Logic_ID_Missing, Compile("LOAD_BIT 457 3", "LOGIC_ID 300").Errors[0].Description);
        }
    }
}
