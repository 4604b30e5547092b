/*
 * Loads the instruction definitions from LogicPrimitives.xml in the application's bin folder once,
 * in the static constructor, into shared static tables: argument ranges, command schemas that can
 * be looked up by mnemonic or opcode, and register rules for IMPRReg conditions. The public
 * methods convert logic programs between forms. XML files (.lf/.glf) and RTF or text files become
 * LogicStatement lists, and so does a device word array, decoded through opcode lookups in those
 * tables. Statements are written back out as an XML file. Argument ranges are loaded before
 * commands because each command's argument list is drawn from them. Any failure while loading the
 * definitions aborts type initialization, so the class cannot be used afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using CommonTools.IO;

namespace TeSysTCustomLogic.LogicFunctions
{
    /// <summary>
    /// Helper class for providing functionalities related to Logic primitives
    /// </summary>
    public sealed class LogicHelper
    {
        #region Private Methods
        #region Helper functions
        /// <summary>
        /// Created in the static constructor and used there only to locate the bin folder that
        /// holds LogicPrimitives.xml.
        /// </summary>
        private static CommonTools.IO.IFilesManager filesManager;

        /// <summary>
        /// Shared tables filled once by the static constructor and read by every decoding call;
        /// LoadLogicFileFromDevice looks up opcodes here.
        /// </summary>
        public static LogicPrimitiveSchemaList LogicPrimitiveSchemas = new LogicPrimitiveSchemaList();
        public static ArgumentSchemaList ArgumentSchemas = new ArgumentSchemaList();

        //regular expression to clean the comments before saving.
        private const string spaceCleaner = "-+";

        //Special rules for IMPRReg command's condition validation
        public static string[] m_IMPRRegModifierMneumonics = null;
        /// <summary>
        /// These arrays stay null only if the static constructor did not run to completion;
        /// otherwise each is sized to the number of matching XML nodes, even when some entries fail
        /// to parse.
        /// </summary>
        public static ushort[] m_IMPRRegModifiableRegisters = null;
        public static ushort[] m_IMPRRegNonModifiableRegisters = null;
        public static RegisterAddressCondition[] m_IMPRRegNonModifiableRegAddressConditions = null;
        #endregion
        #endregion

        #region static constructor
        /// <summary>
        /// Static constructor
        /// Loads the logic definition from a LogicPrimitives.Xml
        /// </summary>
        static LogicHelper()
        {
            // Disabling the resolver keeps the loader from fetching external resources such as
            // DTDs or entities referenced by the file.
            XmlDocument xmlTemp = new XmlDocument();
            xmlTemp.XmlResolver = null;

            // The definitions file is found relative to the bin folder, not the working directory,
            // so it must ship beside the binaries.
            filesManager = new CommonTools.IO.FilesManager("TeSysT");
            string logicPrimitivesPath = Path.Combine(filesManager.BinFolderAbsolutePath.ToString(), "LogicPrimitives.xml");

            if (File.Exists(logicPrimitivesPath))
            {
                xmlTemp.Load(logicPrimitivesPath);
            }
            else
            {
                // An exception thrown from a static constructor reaches callers as a
                // TypeInitializationException on first use of LogicHelper, and every later use
                // fails the same way.
                throw new FileNotFoundException("LogicPrimitives.xml is Missing, Please Check !!");
            }

            //first load the argument schema
            XmlNodeList xml = xmlTemp.SelectNodes("/Logicprimitives/argRanges//argRange");
            if (xml != null)
            {
                ArgumentSchema arg;
                foreach (XmlNode argRange in xml)
                {
                    arg = new ArgumentSchema();
                    // The type name is read from the first attribute by position, not by name. A
                    // name that is not an exact ArgumentType member leaves the schema with the
                    // enum's default type.
                    if (Enum.IsDefined(typeof(ArgumentType), argRange.Attributes[0].Value))
                    {

                        arg.ArgumentType = (ArgumentType)Enum.Parse(typeof(ArgumentType), argRange.Attributes[0].Value, true);
                    }
                    // ushort.Parse throws on a missing, non-numeric or out-of-range value, which
                    // aborts the whole static constructor.
                    arg.Minimum = ushort.Parse(argRange.Attributes["minval"].Value);
                    arg.Maximum = ushort.Parse(argRange.Attributes["maxval"].Value);
                    ArgumentSchemas.Add(arg);
                }
            }
            #region Logic Primitive Schema Loading
              //load all the logic primitives.
            xml = xmlTemp.SelectNodes("/Logicprimitives/Commands//Command");
            if (xml != null)
            {
                foreach (XmlNode command in xml)
                {
                    LogicPrimitiveSchema instruction = new LogicPrimitiveSchema();
                    // Every Command node must carry command, requiredarguments and pcode
                    // attributes; a missing one throws a NullReferenceException during type
                    // initialization.
                    instruction.Mnemonic = command.Attributes["command"].Value;
                    instruction.NumberOfArguments = ushort.Parse(command.Attributes["requiredarguments"].Value);
                    instruction.OpCode = ushort.Parse(command.Attributes["pcode"].Value);
                    if (instruction.NumberOfArguments != 0)
                    {
                        instruction.Arguments = new ArgumentSchemaList();
                        for (int i = 0; i < instruction.NumberOfArguments; i++)
                        {
                            // Argument attributes are numbered from 1, so i = 0 reads "arg1type"
                            // and i = 1 reads "arg2type". An undefined type name is skipped,
                            // leaving Arguments shorter than NumberOfArguments.
                            if (Enum.IsDefined(typeof(ArgumentType), command.Attributes["arg" + (i + 1).ToString() + "type"].Value))
                            {
                                ArgumentSchema arg;
                                // The argument schema is taken from ArgumentSchemas by type, which
                                // is why the argRanges section is loaded first.
                                arg = ArgumentSchemas[(ArgumentType)Enum.Parse(typeof(ArgumentType), command.Attributes["arg" + (i + 1).ToString() + "type"].Value, true)];
                                instruction.Arguments.Add(arg);
                            }
                        }
                    }
                    LogicPrimitiveSchemas.Add(instruction);
                }
            }
            #endregion
            #region IMPRReg modifier commands schema loading

            xml = xmlTemp.SelectNodes("/Logicprimitives/IMPRRegModifierCommands//Command");
            if (xml != null)
            {
                // Holds the mnemonics of the commands listed under IMPRRegModifierCommands, in
                // document order.
                m_IMPRRegModifierMneumonics = new string[xml.Count];
                int idxMnemonics = 0;
                foreach (XmlNode command in xml)
                {
                    m_IMPRRegModifierMneumonics[idxMnemonics++] = command.Attributes["command"].Value;
                }
            }
            xml = xmlTemp.SelectNodes("/Logicprimitives/IMPRRegSpecialRules/Modifiable/Registers//Register");
            if (xml != null)
            {
                m_IMPRRegModifiableRegisters = new ushort[xml.Count];
                int idxMnemonics = 0;
                foreach (XmlNode register in xml)
                {
                    UInt16 address = 0;
                    // An address that fails to parse is skipped without advancing the index, so
                    // the unfilled tail of the array keeps the value 0.
                    if (UInt16.TryParse(register.Attributes["Address"].Value, out address))
                    {
                        m_IMPRRegModifiableRegisters[idxMnemonics++] = address;
                    }

                }
            }
            xml = xmlTemp.SelectNodes("/Logicprimitives/IMPRRegSpecialRules/NonModifiable/Registers//Register");
            if (xml != null)
            {
                m_IMPRRegNonModifiableRegisters = new ushort[xml.Count];
                int idxMnemonics = 0;
                foreach (XmlNode register in xml)
                {
                    UInt16 address = 0;
                    // Same rule as the modifiable list: unparsable addresses are skipped, so
                    // trailing slots stay 0.
                    if (UInt16.TryParse(register.Attributes["Address"].Value, out address))
                    {
                        m_IMPRRegNonModifiableRegisters[idxMnemonics++] = address;
                    }

                }
            }
            xml = xmlTemp.SelectNodes("/Logicprimitives/IMPRRegSpecialRules/NonModifiable/SimpleConditions//RegisterAddressCondition");
            if (xml != null)
            {
                m_IMPRRegNonModifiableRegAddressConditions = new RegisterAddressCondition[xml.Count];
                int idxMnemonics = 0;
                foreach (XmlNode condition in xml)
                {
                    UInt16 operand = 0;
                    // A condition whose Operand fails to parse is skipped. Its trailing slot then
                    // remains null, because only parsed entries are allocated.
                    if (UInt16.TryParse(condition.Attributes["Operand"].Value, out operand))
                    {
                        m_IMPRRegNonModifiableRegAddressConditions[idxMnemonics] = new RegisterAddressCondition();
                        m_IMPRRegNonModifiableRegAddressConditions[idxMnemonics].Operator = condition.Attributes["Operator"].Value;
                        m_IMPRRegNonModifiableRegAddressConditions[idxMnemonics++].Operand = operand;
                    }

                }
            }
            #endregion


        }

        #endregion
        #region public methods

        /// <summary>
        /// Writes the object statements to the file specified.
        /// </summary>
        /// <param name="sFileName">The output file.</param>
        /// <param name="statements">The Object of type LogicStatementList.</param>
        public static void SaveLogicPrimitives(string sFileName, LogicStatementList statements, bool ignoreErrors)
        {
            string pathName = string.Empty;
            pathName = Path.GetDirectoryName(sFileName);
            string friendlyName = string.Empty;
            friendlyName = Path.GetFileName(sFileName);
            // Name rules, checked against the full path: "a.glf" is kept as given, "C:\p\a.rtf"
            // becomes "C:\p\a.lf", "C:\p\a" becomes "C:\p\a.lf", and "C:\p\a.lf" is rebuilt
            // unchanged. The .rtf test needs the match past position 0.
            if (sFileName.IndexOf(".glf") == -1)
            {
                if (sFileName.IndexOf(".rtf") > 0)
                {
                    sFileName = pathName + "\\" + friendlyName.Replace(".rtf", ".lf");
                }
                else
                {
                    if (sFileName.IndexOf(".lf") == -1)
                        sFileName = pathName + "\\" + friendlyName + ".lf";
                    else
                        sFileName = pathName + "\\" + friendlyName;
                }
            }

            //write the xml file
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            // Only the root element carries the Instructions namespace; the elements created below
            // are given no namespace.
            XmlElement rootNode = doc.CreateElement("Instructions", "http://tempuri.org/Instructions.xsd");
            // DocumentElement is still null here, and InsertBefore with a null reference node
            // appends, so the declaration becomes the first node. It must run before the root is
            // appended.
            doc.InsertBefore(xmldecl, doc.DocumentElement);
            LogicFileHeader logicHeader = new LogicFileHeader(sFileName);
            doc.AppendChild(rootNode);
            int instructionIndex = 0;
            foreach (LogicStatement stmt in statements)
            {
                //remove any empty tokens.
                instructionIndex++;
                // Statements with code become Instruction elements, comment-only statements become
                // top-level comments, and statements with neither are dropped.
                if (stmt.CodeSection.Length > 0)
                {
                    // Dots, commas and whitespace runs all become single spaces. For example, "AND
                    // 10,20" becomes "AND 10 20" and "ADD 1.2" becomes "ADD 1 2". The cleaned text
                    // is also stored back into the statement.
                    stmt.CodeSection = System.Text.RegularExpressions.Regex.Replace(stmt.CodeSection, tokenCleaner, " ");
                    XmlElement instruction = doc.CreateElement("Instruction", null);
                    doc.DocumentElement.AppendChild(instruction);

                    // The first token is written as the Command element and the rest as ARG1, ARG2
                    // and so on, in order. For example, "AND 10 20" gives Command=AND, ARG1=10 and
                    // ARG2=20.
                    string[] tokens = stmt.CodeSection.Split(' ');
                    XmlElement command = doc.CreateElement("Command");
                    command.InnerText = tokens[0];
                    instruction.AppendChild(command);
                    for (int tokenIndex = 1; tokenIndex < tokens.Length; tokenIndex++)
                    {
                        XmlElement arg = doc.CreateElement("ARG" + tokenIndex.ToString());
                        arg.InnerText = tokens[tokenIndex];
                        instruction.AppendChild(arg);
                    }
                    try
                    {
                        // A null CommentSection makes Trim throw, and the empty catch absorbs it,
                        // so the instruction is saved without a comment.
                        if (stmt.CommentSection.Trim().Length != 0)
                        {
                            // XML comments cannot contain two hyphens in a row, so each run of
                            // hyphens is replaced by one space; "a -- b" is written as "a   b".
                            XmlComment comment = doc.CreateComment(System.Text.RegularExpressions.Regex.Replace(stmt.CommentSection, spaceCleaner, " "));
                            instruction.AppendChild(comment);
                        }
                    }
                    catch (Exception) { }
                }
                else
                {
                    if (stmt.CommentSection.Trim().Length != 0)
                    {
                        try
                        {
                            XmlComment comment = doc.CreateComment(System.Text.RegularExpressions.Regex.Replace(stmt.CommentSection, spaceCleaner, " "));
                            doc.DocumentElement.AppendChild((comment));
                        }
                        catch (Exception) { }
                    }
                }
            }
            try
            {
                // A failed save shows a message box, then throws on to the caller, which keeps the
                // page unsaved.
                doc.Save(sFileName);
            }
            catch
            {
                MessageBox.Show("File write denied. Please use \"Save As\" option to save the file.");
                // A bare throw rethrows the original exception with its stack trace intact after
                // the message box is closed.
                throw;
            }
        }

        /// <summary>
        /// Attempts to create a collection of LogicStatements from the given file.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns>LogicStatementList created from supplied file.</returns>
        public static LogicStatementList LoadLogicFileFromFile(string fileName)
        {
            LogicStatementList statementList = null;
            fileName = fileName.Trim();
            string fileExtension = string.Empty;

            if (File.Exists(fileName))
            {
                fileExtension = System.IO.Path.GetExtension(fileName).Trim();
                // The extension comparison is exact, so ".LF" or ".TXT" falls through to the
                // invalid-extension branch.
                if (fileExtension == ".lf" || fileExtension == ".glf")
                {
                    statementList = LoadLogicFileFromXml(fileName);
                }
                else if (fileExtension == ".rtf" || fileExtension == ".txt")
                {
                    statementList = LoadLogicFileFromTextFile(fileName);
                }
                else
                {
                    throw new InvalidLogicFileException("The file does not have valid extension");
                }
            }
            else
            {
                throw new FileNotFoundException("Specified Logic file was not found");
            }
            return statementList;
        }


        /// <summary>
        /// Loads the Logic file from Text File
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static LogicStatementList LoadLogicFileFromTextFile(string fileName)
        {
            LogicStatement statement;
            LogicStatementList statementList = new LogicStatementList();
            // RichTextBox.LoadFile with only a path expects RTF content, so a .txt file is loaded
            // as plain text instead. Each line of the box becomes one statement, blank
            // lines included.
            System.Windows.Forms.RichTextBox richTextBoxRtf = new System.Windows.Forms.RichTextBox();
            if (string.Equals(Path.GetExtension(fileName).Trim(), ".txt", StringComparison.OrdinalIgnoreCase))
                richTextBoxRtf.LoadFile(fileName, RichTextBoxStreamType.PlainText);
            else
                richTextBoxRtf.LoadFile(fileName);
            // Lines splits the box text into lines without their line terminators; each one
            // becomes a statement in file order.
            string[] statements = richTextBoxRtf.Lines;

            foreach (string str in statements)
            {
                statement = new LogicStatement(str);
                statementList.Add(statement);
            }
            return statementList;
        }

        /// <summary>
        /// Each primitive is rendered with LogicPrimitive.ToString as the mnemonic, two spaces,
        /// then each argument followed by a space. For example, AND with arguments {5, 7} gives
        /// "AND  5 7 ". Any exception is shown in a message box, and the statements built so far
        /// are returned.
        /// </summary>
        public static LogicStatementList GetlogicStatementfromprimitives(LogicPrimitiveList primitives)
        {
            LogicStatementList statementList = new LogicStatementList();
            try
            {
                LogicStatement statement;
                foreach (LogicPrimitive logicprimitive in primitives)
                {
                    statement = new LogicStatement(logicprimitive.ToString());
                    statementList.Add(statement);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message + e.StackTrace);
            }
            return statementList;
        }
        
        /// <summary>
        /// Creates a LogicStatementList from ushort[] Pcodes
        /// </summary>
        /// <param name="Pcodes">ushort[] representing a valid PcodeData</param>
        /// <returns>LogicStatementList created from the Pcode array.</returns>
        public static LogicStatementList LoadLogicFileFromDevice(ushort[] Pcodes)
        {
            string arguments;
            int numberOfArgs;
            LogicStatementList statementList = new LogicStatementList();
            // Returns null rather than an empty list when there are too few words for the size,
            // the word at index 1 and the ID word.
            if (Pcodes.Length < 3) return null;// Check for valid memory blocke

            LogicStatement argumentStatement;
            // Word 0 is the decoding limit: no opcode or argument at an index at or past this
            // value is decoded, even if the array is longer.
            ushort sizeofInst = Pcodes[0];
            ushort customerID = Pcodes[2];
            try
            {
                // The integer literal selects the indexer by position, so this is the second
                // Command in LogicPrimitives.xml, not an opcode lookup.
                argumentStatement = new LogicStatement(LogicPrimitiveSchemas[1].Mnemonic + "  " + customerID.ToString());
                statementList.Add(argumentStatement); //adding Customer ID, SetLGCID

                for (int index = 3; index < Pcodes.Length; index++)
                {
                    if (index >= sizeofInst)
                        break;

                    // The ushort index selects the opcode-search indexer, which returns null for
                    // an unknown word. That word is then skipped one at a time.
                    LogicPrimitiveSchema statementSchema = LogicPrimitiveSchemas[Pcodes[index]];
                    if (statementSchema != null)
                    {
                        numberOfArgs = statementSchema.NumberOfArguments;
                        arguments = string.Empty;
                        // Arguments are joined with dots, for example "10.20". When saved,
                        // tokenCleaner turns the dots into separate ARG elements. Arguments past
                        // the array end are silently omitted.
                        for (int innerIndex = index + 1; innerIndex <= index + numberOfArgs; innerIndex++)
                        {
                            if (innerIndex < Pcodes.Length)
                                arguments = arguments + Pcodes[innerIndex] + ".";
                        }
                        argumentStatement = new LogicStatement(statementSchema.Mnemonic + "  " + arguments.TrimEnd('.'));
                        statementList.Add(argumentStatement); //adding statements except special command, setLGCID
                        // increment by number of arguments
                        index += numberOfArgs;
                    }
                    if (index >= sizeofInst)
                        break;


                }// for loop block
            }
            catch (Exception e)
            {
                // A failure is only reported in a message box; the statements decoded before it
                // are still returned.
                MessageBox.Show(e.Message + e.StackTrace);
            }
            return statementList;
        }

        /// <summary>
        /// Creates a LogicStatementList based on a valid Xml Logic file.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns>LogicStatementList created from the supplied Xml file.</returns>
        /// <exception cref="InvalidLogicFileException">Thrown the supplied file is not valid Logic file or contains no instruction.</exception>
        public static LogicStatementList LoadLogicFileFromXml(string fileName)
        {
            string instruction = string.Empty;
            LogicStatement statement = null;
            LogicStatementList statementList = new LogicStatementList();

            System.Xml.XmlDocument _xmldoc = new System.Xml.XmlDocument();
            _xmldoc.XmlResolver = null;
            try
            {
                _xmldoc.Load(fileName);
                System.Xml.XmlElement root = _xmldoc.DocumentElement;

                if (root != null)
                {
                    if (root.ChildNodes.Count == 0)
                    {
                        // This exception is caught by the catch below and replaced, so callers
                        // receive InvalidLogicFileException for an empty file as well.
                        throw (new EmptyLogicFileException("The file doesnot contain any valid instructions"));
                    }
                    foreach (XmlNode childNode in root.ChildNodes)
                    {
                        statement = new LogicStatement();
                        // Top-level comments become comment-only statements, which mirrors how
                        // SaveLogicPrimitives writes them.
                        if (childNode.NodeType == XmlNodeType.Comment)
                        {
                            statement.CommentSection = childNode.InnerText;
                            statementList.Add(statement);
                        }
                        else
                        {
                            foreach (XmlNode childInstructionNode in childNode.ChildNodes)
                            {
                                // An instruction's comment child sets CommentSection; if several
                                // exist, the last one wins.
                                if (childInstructionNode.NodeType == XmlNodeType.Comment)
                                {
                                    statement.CommentSection = childInstructionNode.InnerText;
                                    continue;
                                }
                                // Child texts are joined with a leading space, which TrimStart
                                // removes afterwards. For example, Command AND and ARG1 10 give
                                // "AND 10".
                                instruction = instruction + " " + childInstructionNode.InnerText;
                            }
                            statement.CodeSection = instruction.TrimStart();
                            statementList.Add(statement);
                            // The accumulator must be cleared here, or the next instruction's code
                            // would start with this one's tokens.
                            instruction = string.Empty;
                        }
                    }
                }
            }
            catch
            {
                // Every load or parse error, including a malformed document, is reported as the
                // same InvalidLogicFileException, and the original error is dropped.
                throw (new InvalidLogicFileException("There was an error loading the specified Logic File"));
            }
            return statementList;
        }


        #region Private members Used by other methods

        //regular expression to clean the tokens before saving.
        //Dots, commas and any whitespace sequence are replaced by a single space.
        private const string tokenCleaner = @"[.,]|\s+";

        #endregion

        #endregion
    }
}
