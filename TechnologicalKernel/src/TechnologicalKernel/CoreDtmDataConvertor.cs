/*
 * Converts XML messages in both directions through converters that the constructor registers by
 * format id into the base class's two delegate tables. Each converter reads one or more XML
 * strings with forward-only XmlReader instances, built with schema file paths under
 * filesManager.DataFolderAbsolutePath. It writes a new document through an XmlWriter into a
 * StringBuilder and returns the text. The DTM information and documentation converters do the most
 * work. They gather the device, help, data version, language and protocol replies into a
 * DtmDeviceType before writing it, and they parse print data into a tree of FdtDocumentVariables.
 * Because every reader only moves forward, each method reads the elements it needs in document
 * order, and the output order is fixed by the order of the write calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using Tools.Xml;
using TechnologicalKernel.Shared;
using CommonTools.IO;

namespace TechnologicalKernel
{
    using CommonTools = TechnologicalKernel.Shared.CommonTools;

    internal partial class CoreDtmDataConvertor : FdtDtmDataConvertor
    {
        #region Fields

        /// <summary>
        /// Source of DataFolderAbsolutePath. Every reader below that is given a schema list builds
        /// its schema path from it, and so does the schema folder listing.
        /// </summary>
        private FilesManager filesManager;

        #endregion Fields

        #region Ctor

        /// <summary>
        /// The ToFdt converters go into ps3FormatsToDelegates and the ToPs3 converters into
        /// fdtFormatsToDelegates, each under its CoreFormatId. The base class receives the same
        /// FilesManager and system tag.
        /// </summary>
        public CoreDtmDataConvertor(FilesManager filesManager, string systemTag)
            : base(filesManager, systemTag)
        {
            ps3FormatsToDelegates.Add(CoreFormatId.StdError, ToFdtStdError);
            // StdError and ZallanexError share one converter, so both ids produce the same
            // FDTUserMessage output.
            ps3FormatsToDelegates.Add(CoreFormatId.ZallanexError, ToFdtStdError);
            ps3FormatsToDelegates.Add(CoreFormatId.DtmInfo, ToFdtDtmInfo);
            ps3FormatsToDelegates.Add(CoreFormatId.DtmDocumentation, ToFdtDtmDocumentation);

            fdtFormatsToDelegates.Add(CoreFormatId.DeviceInfo, ToPs3DeviceInfo);
            fdtFormatsToDelegates.Add(CoreFormatId.UserInfo, ToPs3UserInfo);

            // The conversion methods read DataFolderAbsolutePath through this reference when they
            // build their schema paths.
            this.filesManager = filesManager;
        }
        #endregion Ctor

        #region fdtToPs3
        /// <summary>
        /// Flushes and closes the writer before reading the builder, so text still held in the
        /// writer's buffer ends up in the returned string. The writer cannot be used after this
        /// call.
        /// </summary>
        private static string _GetClosedXmlBuffer(
            XmlWriter writer,
            StringBuilder outputData)
        {
            writer.Flush();
            writer.Close();
            return outputData.ToString();
        }
        #region PS3ToFDT : User informations
        /// <summary>
        /// Turns the first input string, a document holding an fdt:VersionInformation element, into
        /// a SetDeviceInfoArgs buffer carrying that element's attributes. Only inputData[0] is
        /// read. When the element is not found, this method writes a debug line and returns an
        /// empty string instead of throwing, unlike ToPs3UserInfo.
        /// </summary>
        private string ToPs3DeviceInfo(IList<string> inputData)
        {
            StringBuilder outputStringBuilder = new StringBuilder();

            XmlReader reader = CommonTools.CreateXmlReader(
                true,
                inputData[0],
                true,
                true,
                true,
                new string[] { 
                Path.Combine(filesManager.DataFolderAbsolutePath, 
                                                                       "./Schemas/Interface_FDT_DTM/FdtDtmSpecification/" +
                                                                       "DtmInitSchema.xsd") });
            // The writer fills outputStringBuilder, and _GetClosedXmlBuffer reads the builder once
            // the writer is closed.
            XmlWriter writer = Writing.CreateXmlWriter(true,
                                                           outputStringBuilder);
            // Each row pairs an attribute name on the reading side with one on the writing side.
            // Both sides match here, so attributes keep their names. name goes through the copy
            // for required attributes, while vendor, date, descriptor and version are copied only
            // when present.
            string[,] mandatoryAttribute = { { "name", "name" } };
            string[,] optionalAttribute = { { "vendor", "vendor" },
                                                               { "date", "date" },
                                                               { "descriptor", "descriptor" },
                                                               { "version", "version" } };
            // ReadToDescendant compares qualified names, so the input must use the fdt prefix
            // exactly; the same namespace under another prefix is not found.
            if (reader.ReadToDescendant("fdt:VersionInformation"))
            {

                Writing.StartBuffer(writer, "SetDeviceInfoArgs");

                // Attributes are read from the VersionInformation element the reader stands on, so
                // both copies must happen before any further read moves it.
                FdtDtmDataConvertor._CopyAttributes(reader, writer, mandatoryAttribute);
                FdtDtmDataConvertor._CopyAttributesIfExist(reader, writer, optionalAttribute);
                Writing.CloseBuffer(writer);

                return _GetClosedXmlBuffer(writer, outputStringBuilder);
            }
            // Debug.WriteLine is compiled only into debug builds, so in a release build this path
            // returns the empty string with no output at all.
            Debug.WriteLine("Buffer is not consistent with the schema " + @"'./Schemas/Interface_FDT_DTM/FdtDtmSpecification/DtmInitSchema.xsd'");
            return string.Empty;
        }


        /// <summary>
        /// Follows the same pattern as ToPs3DeviceInfo for an FDTUserInformation element and
        /// produces SetUserInfoArgs. projectName, userName and userLevel are required, and four
        /// further attributes are copied when present. When the element is missing, this method
        /// throws instead of returning an empty string.
        /// </summary>
        private string ToPs3UserInfo(IList<string> inputData)
        {
            StringBuilder outputStringBuilder = new StringBuilder();

            XmlReader reader = CommonTools.CreateXmlReader(
                true,
                inputData[0],
                true,
                true,
                true,
                new string[] { 
                Path.Combine(filesManager.DataFolderAbsolutePath, 
                    "./Schemas/Interface_FDT_DTM/FdtDtmSpecification/" +
                    "FDTUserInformationSchema.xsd") });
            XmlWriter writer = Writing.CreateXmlWriter(true,
                                                           outputStringBuilder);
            string[,] mandatoryAttribute = { { "projectName", "projectName" },
                                                               { "userName", "userName" },
                                                               { "userLevel", "userLevel" } };
            string[,] optionalAttribute = { { "oemService", "oemService" },
                                                               { "loginTime", "loginTime" },
                                                               { "administrator", "administrator" },
                                                               { "loginLocation", "loginLocation" } };
            // The name carries no prefix, so only an unprefixed FDTUserInformation element
            // matches.
            if (reader.ReadToDescendant("FDTUserInformation"))
            {
                Writing.StartBuffer(writer, "SetUserInfoArgs");
                FdtDtmDataConvertor._CopyAttributes(reader, writer, mandatoryAttribute);
                FdtDtmDataConvertor._CopyAttributesIfExist(reader, writer, optionalAttribute);
                Writing.CloseBuffer(writer);
                return _GetClosedXmlBuffer(writer, outputStringBuilder);
            }
            throw new Exception("Buffer is not consistent with the schema " + @"'./Schemas/Interface_FDT_DTM/FdtDtmSpecification/FDTUserInformationSchema.xsd'");
        }

        /// <summary>
        /// Builds an FDT user message from an ErrorOccuredArgs element: its level chooses the
        /// message type, and its message becomes the single text line. Bad input surfaces as
        /// exceptions. A missing element gives an XmlException, and a missing or non-numeric level
        /// makes Int32.Parse throw.
        /// </summary>
        private string ToFdtStdError(IList<string> inputData)
        {
            // The one level value that maps to an exclamation message; every other level becomes a
            // stop message.
            const int ERROR_LEVEL_INFORMATION = 1;
            StringBuilder outputData = new StringBuilder();

            XmlReader reader = CommonTools.CreateXmlReader(filesManager,
                                                           inputData[0],
                                                           true, true, true,
                                                           new string[]{
                                                                           Path.Combine(filesManager.DataFolderAbsolutePath,
                                                                           "./data/Schemas/CommonFmk/" +
                                                                           "Interface_CF_TL/ErrorOccuredArgs.xsd")
                                                                       });
            XmlWriter writer = Writing.CreateXmlWriter(true, outputData);

            if (reader.ReadToDescendant("ErrorOccuredArgs"))
            {
                string errorLevelString = reader.GetAttribute("level");
                string errorText = reader.GetAttribute("message");
                // Example: level="1" gives messageType messageExclamation, while level="2", "0" or
                // "-5" all fall to the default, messageStop.
                int errorLevel = Int32.Parse(errorLevelString);

                // The fdt prefix and datatypes namespace are handed to StartBuffer with the root
                // element. The TextLine attribute below is written with the same fdt prefix.
                KeyValuePair<string, string>[] didAPosteriori = { new KeyValuePair<string, string>(
                                                                                                      _NS_FDT_PREFIX,
                                                                                                      _NS_FDT_DATATYPES_SCHEMA)
                                                                  };
                // The root is FDT with the user message schema, and FDTUserMessage is the only
                // element written inside it.
                Writing.StartBuffer(writer, "FDT",
                                       "x-schema:" + "UserMessageSchema.xml",
                                       didAPosteriori);
                writer.WriteStartElement("FDTUserMessage");
                switch (errorLevel)
                {
                    case ERROR_LEVEL_INFORMATION:
                        writer.WriteAttributeString("messageType", "messageExclamation");
                        break;
                    default:
                        writer.WriteAttributeString("messageType", "messageStop");
                        break;
                }
                // The buttons, default button and title are fixed text; only messageType depends
                // on the input.
                writer.WriteAttributeString("messageButtons", "buttonsOk");
                writer.WriteAttributeString("messageDefault", "buttonsOk");
                writer.WriteAttributeString("title", "Error");
                writer.WriteStartElement("TextLine");
                // With a null namespace, the writer looks the fdt prefix up among the declarations
                // already in scope.
                writer.WriteAttributeString(_NS_FDT_PREFIX, "string", null, errorText);
                writer.WriteEndElement();
                Writing.CloseBuffer(writer);
                return outputData.ToString();
            }
            throw new XmlException("Buffer is not consistent with the " +
                                   "schema './data/Schemas/CommonFmk/Interface_CF_TL/ErrorOccuredArgs.xsd'");
        }

        /// <summary>
        /// Writes one DtmDeviceType for the given replies into a writer owned by the caller and
        /// returns the device name read from the device info. No data version reply is involved, so
        /// the written type has no DataSetFormats section.
        /// </summary>
        public string AppendFdtDtmParameters(XmlWriter outputWriter, string deviceInfo,
                                                      string supportedLanguages, string supportedProtocols,
                                                      string helpInfo, string systemTag, string edsFilePath)
        {
            return WriteDtmDeviceParameters(outputWriter, deviceInfo,
                                                   supportedLanguages, supportedProtocols,
                                                   helpInfo, edsFilePath);
        }
        private string ToFdtDtmInfo(IList<string> inputData)
        {
            // Exactly eight strings are required; seven or nine both throw. The order is fixed:
            // software info, device info, help info, data version, languages, protocols, FDT
            // version and EDS file path.
            if (inputData.Count != 8)
            {
                throw new ArgumentException("Not enougth parameter to convert to the"
                                            + " DtmInformation schema.");
            }

            KeyValuePair<string, string> didAPosteriori
                = new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);
            string ps3SoftwareInfo = inputData[0];
            string deviceInfo = inputData[1];
            string helpInfo = inputData[2];
            string supportedDataVersion = inputData[3];
            string supportedLanguages = inputData[4];
            string supportedProtocols = inputData[5];
            string fdtVersion = inputData[6];
            string edsFilePath = inputData[7];

            string outputData = "";
            StringBuilder outputStringBuilder = new StringBuilder(outputData);
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, outputStringBuilder);
            // The output is an FDT root for the DTM information schema. It holds DtmInfo with, in
            // this order, FDTVersion, VersionInformation, an optional DtmSchemaPaths and
            // DtmDeviceTypes.
            Writing.StartBuffer(outputWriter, "FDT",
                                   "x-schema:" + "DTMInformationSchema.xml", didAPosteriori);
            outputWriter.WriteStartElement("DtmInfo");
            // Throws an XmlException before anything else is added to DtmInfo when the version
            // string does not split into four dot-separated parts.
            _WriteFdtVersion(outputWriter, fdtVersion);

            // The name that _WriteVersionInformation returns is not needed here;
            // ToFdtDtmDocumentation is the caller that uses it.
            _WriteVersionInformation(outputWriter, ps3SoftwareInfo);
            _WriteSchemaPath(outputWriter);
            outputWriter.WriteStartElement("DtmDeviceTypes");
            // DtmDeviceTypes holds a single device type built from the device, help, data version,
            // language and protocol replies.
            WriteDtmDeviceType(outputWriter, deviceInfo, helpInfo, supportedDataVersion,
                               supportedLanguages, supportedProtocols, edsFilePath);
            outputWriter.WriteEndElement();
            Writing.CloseBuffer(outputWriter);
            outputWriter.Flush();
            // Flush pushes any text still buffered by the writer into the builder before the
            // builder is read.
            return outputStringBuilder.ToString();
        }

        /// <summary>
        /// Copies each ParameterTable and TopologyTable found directly under any DataToPrint
        /// element of the print data into the writer, unchanged and in document order. Every other
        /// child is skipped. A null or empty string writes nothing.
        /// </summary>
        private void _WriteDtmSpecificData(XmlWriter xmlWriter, string dtmDataToPrint)
        {
            if (!string.IsNullOrEmpty(dtmDataToPrint))
            {
                //Parsing document with Reader
                using (XmlReader xmlReader = Reading.CreateXmlReader(
                    filesManager,
                    dtmDataToPrint,
                    false,
                    false,
                    true,
                    new string[] { Path.Combine(filesManager.DataFolderAbsolutePath, ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\Internal\\App\\GetDataToPrintRet.xsd") }))                
                {
                    while (xmlReader.ReadToFollowing("DataToPrint"))
                    {
                        // The subtree reader limits the walk to this DataToPrint. Once it reaches
                        // EOF, the outer reader can go on with ReadToFollowing to the next one.
                        XmlReader dtmSpecificDataReader = xmlReader.ReadSubtree();
                        dtmSpecificDataReader.Read(); // DataToPrint
                        // The second Read moves from the DataToPrint element onto its first child,
                        // so the loop starts at the first candidate table.
                        dtmSpecificDataReader.Read();
                        while (!dtmSpecificDataReader.EOF)
                        {
                            if (dtmSpecificDataReader.Name == "ParameterTable")
                            {
                                // WriteNode copies the table and moves the reader past it, so the
                                // loop continues on the node that follows the copied element.
                                xmlWriter.WriteNode(dtmSpecificDataReader, false); 
                            }
                            else if (dtmSpecificDataReader.Name == "TopologyTable")
                            {
                                xmlWriter.WriteNode(dtmSpecificDataReader, false);
                            }
                            else
                            {
                                // Skip passes over a whole element with its content, so tables
                                // nested deeper inside other children are never copied.
                                dtmSpecificDataReader.Skip();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A tree of parameter rows. Each row maps a column id to its value, and each nested table
        /// becomes a child whose Name is its label. _ReadParameterTable fills this tree, and
        /// _WriteParameterTable turns it into DocumentVariable elements.
        /// </summary>
        internal class FdtDocumentVariables
        {
            public string Name { get; set; }
            /// <summary>
            /// The private setters keep the lists themselves fixed: callers add to them but cannot
            /// replace them.
            /// </summary>
            public List<Dictionary<string, string>> DocumentVariables { get; private set; }
            public List<FdtDocumentVariables> ChildDocumentVariablesTable { get; private set; }

            /// <summary>
            /// Both lists start empty, so the code that walks them needs no null checks. Name
            /// starts empty rather than null, and _WriteParameterTable treats an empty name as no
            /// name.
            /// </summary>
            public FdtDocumentVariables()
            {
                Name = string.Empty;
                DocumentVariables = new List<Dictionary<string, string>>();
                ChildDocumentVariablesTable = new List<FdtDocumentVariables>();
            }
            public FdtDocumentVariables(string name)
                : this()
            {
                Name = name;
            }
        }

        /// <summary>
        /// Reads from the node the reader is on. A run of adjacent Parameter elements becomes rows
        /// of column id to value, a NestedTable becomes a child table read recursively, and
        /// anything else is skipped.
        /// </summary>
        private static void _ReadParameterTable(XmlReader treeReader, FdtDocumentVariables documentVariables)
        {
            if (treeReader.Name == "Parameter")
            {
                // Consecutive Parameter siblings are read in one go. The loop ends on the first
                // node that is not a Parameter start tag, and the caller then handles that node.
                while (treeReader.IsStartElement() && treeReader.Name == "Parameter")
                {
                    Dictionary<string, string> document = new Dictionary<string, string>();
                    treeReader.Read();//next node = ParameterEntry
                    // Each Attribute is taken as an empty element, since Read from its attribute
                    // moves straight to the next node. Example: Attribute
                    // colId="Drive_Parameter(1)" value="Speed" followed by
                    // colId="Drive_Parameter(19)" value="rpm" gives a row mapping those two column
                    // ids to Speed and rpm.
                    while (treeReader.IsStartElement() && treeReader.Name == "Attribute")
                    {
                        string key = string.Empty;
                        string value = string.Empty;
                        if (treeReader.MoveToAttribute("colId"))
                            key = treeReader.Value;
                        if (treeReader.MoveToAttribute("value"))
                            value = treeReader.Value;
                        // A missing or empty colId drops the entry. When a colId repeats, the
                        // first value is kept and later ones are ignored.
                        if (!string.IsNullOrEmpty(key) && !document.ContainsKey(key))
                            document.Add(key, value);
                        treeReader.Read(); //next node = Attribute
                    }
                    // Rows that produced no entries are not stored, so every stored row has at
                    // least one column.
                    if (document.Count > 0)
                        documentVariables.DocumentVariables.Add(document);
                    // Moves on from the end of this Parameter so the outer loop can test the next
                    // node.
                    treeReader.Skip();
                }
            }
            else if (treeReader.Name == "NestedTable")
            {
                // The child is attached before it is filled, so it keeps its document order in the
                // parent's list even if it ends up with no rows.
                FdtDocumentVariables childDocumentVariables = new FdtDocumentVariables();
                documentVariables.ChildDocumentVariablesTable.Add(childDocumentVariables);
                // Only the label attribute is used, and it becomes the child's Name; other
                // attributes are passed over.
                bool hasAttributes = treeReader.MoveToFirstAttribute();
                while (hasAttributes)
                {
                    if (treeReader.Name == "label")
                        childDocumentVariables.Name = treeReader.Value;
                    hasAttributes = treeReader.MoveToNextAttribute();
                }
                // MoveToElement returns from the attribute list to the element, which ReadSubtree
                // needs as its starting point.
                treeReader.MoveToElement();
                XmlReader childTreeReader = treeReader.ReadSubtree();
                childTreeReader.Read();//attachedData
                // After these two reads, the child reader has passed the NestedTable start tag and
                // stands on its first child.
                childTreeReader.Read();//ParameterTable
                // Start tags recurse with the child table as the target. Any other node is
                // consumed with ReadEndElement, which expects an end tag there.
                while (!childTreeReader.EOF)
                {
                    if (childTreeReader.IsStartElement())
                        _ReadParameterTable(childTreeReader, childDocumentVariables);
                    else
                        childTreeReader.ReadEndElement();
                }
                // With the subtree read to its end, Skip moves the outer reader past the
                // NestedTable.
                treeReader.Skip();
            }
            else
                treeReader.Skip();
        }

        /// <summary>
        /// Writes one DocumentVariable per row that has a name column, then one nested
        /// DocumentVariables element per child table, recursing so that the output mirrors the
        /// table tree. documentVariablesMapping goes from an FDT field name to the column id
        /// holding that field's value in each row.
        /// </summary>
        private static void _WriteParameterTable(XmlWriter xmlWriter,
            Dictionary<string, string> documentVariablesMapping, FdtDocumentVariables documentVariables)
        {
            foreach (Dictionary<string, string> document in documentVariables.DocumentVariables)
            {
                //Exemple of expected documentVariablesMapping
                //name -> Drive_Parameter(1)
                //descriptor -> Drive_Parameter(4)
                //display -> Drive_Parameter(30)
                //statusFlag -> Drive_Parameter(6)
                //Unit -> Drive_Parameter(19)
                //LowerRange -> Drive_Parameter(26)
                //UpperRange -> Drive_Parameter(25)
                if (documentVariablesMapping.ContainsKey("name"))
                {
                    // A row is written only when the mapping has a name entry and the row holds
                    // that column; otherwise the row is left out entirely.
                    if (document.ContainsKey(documentVariablesMapping["name"]))
                    {
                        // Fields without a mapping, or without a value in the row, stay empty
                        // strings. As a result, every attribute below is always written, possibly
                        // empty.
                        string name = string.Empty;
                        string descriptor = string.Empty;
                        string display = string.Empty;
                        string statusFlag = string.Empty;
                        string unit = string.Empty;
                        string upperRange = string.Empty;
                        string lowerRange = string.Empty;

                        // Worked example: the mapping name to Drive_Parameter(1) and Unit to
                        // Drive_Parameter(19), with the Speed/rpm row, gives a DocumentVariable
                        // named Speed. It has an empty descriptor, display and statusFlag, one
                        // enumerator entry named rpm, and empty lower and upper ranges.
                        name = document[documentVariablesMapping["name"]];

                        if (documentVariablesMapping.ContainsKey("descriptor"))
                        {
                            if (document.ContainsKey(documentVariablesMapping["descriptor"]))
                                descriptor = document[documentVariablesMapping["descriptor"]];
                        }
                        if (documentVariablesMapping.ContainsKey("display"))
                        {
                            if (document.ContainsKey(documentVariablesMapping["display"]))
                                display = document[documentVariablesMapping["display"]];
                        }
                        // Mapping keys are case-sensitive: Unit, LowerRange and UpperRange are
                        // capitalised, while name, descriptor, display and statusFlag are not.
                        if (documentVariablesMapping.ContainsKey("Unit"))
                        {
                            if (document.ContainsKey(documentVariablesMapping["Unit"]))
                                unit = document[documentVariablesMapping["Unit"]];
                        }
                        if (documentVariablesMapping.ContainsKey("LowerRange"))
                        {
                            if (document.ContainsKey(documentVariablesMapping["LowerRange"]))
                                lowerRange = document[documentVariablesMapping["LowerRange"]];
                        }
                        if (documentVariablesMapping.ContainsKey("UpperRange"))
                        {
                            if (document.ContainsKey(documentVariablesMapping["UpperRange"]))
                                upperRange = document[documentVariablesMapping["UpperRange"]];
                        }
                        if (documentVariablesMapping.ContainsKey("statusFlag"))
                        {
                            if (document.ContainsKey(documentVariablesMapping["statusFlag"]))
                                statusFlag = document[documentVariablesMapping["statusFlag"]];
                        }
                        //------------------------ Begin DocumentVariable  ------------------------
                        xmlWriter.WriteStartElement("DocumentVariable");
                        // The four attributes use the fdt prefix with a null namespace, the same
                        // form as the TextLine attribute in ToFdtStdError.
                        xmlWriter.WriteAttributeString(_NS_FDT_PREFIX, "name", null, name);
                        xmlWriter.WriteAttributeString(_NS_FDT_PREFIX, "descriptor", null, descriptor);
                        xmlWriter.WriteAttributeString(_NS_FDT_PREFIX, "display", null, display);
                        xmlWriter.WriteAttributeString(_NS_FDT_PREFIX, "statusFlag", null, statusFlag);
                        //------------------------ Begin Unit ------------------------
                        xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "Unit", null);
                        // The unit is written as an enumerator with a single entry, fixed at index
                        // 1 and with an empty descriptor.
                        xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "EnumeratorVariable", null);
                        xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "Variable", null);
                        xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "EnumeratorEntry", null);
                        xmlWriter.WriteAttributeString("index", "1");
                        xmlWriter.WriteAttributeString("name", unit);
                        xmlWriter.WriteAttributeString("descriptor", string.Empty);
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndElement();

                        //------------------------ Begin Ranges ------------------------
                        xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "Ranges", null);

                        //------------------------ Begin Range ------------------------
                        xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "Range", null);

                        //------------------------ Begin LowerRange ------------------------
                        xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "LowerRange", null);
                        // Each range bound is wrapped in StringData, so the value is passed on as
                        // text with no numeric check.
                        xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "StringData", null);
                        xmlWriter.WriteAttributeString("string", lowerRange);
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndElement();
                        //------------------------ End LowerRange ------------------------

                        //------------------------ Begin UpperRange ------------------------
                        xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "UpperRange", null);
                        xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "StringData", null);
                        xmlWriter.WriteAttributeString("string", upperRange);
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndElement();
                        //------------------------ End UpperRange ------------------------

                        // End Range
                        xmlWriter.WriteEndElement();
                        //------------------------ End Range ------------------------

                        // End Ranges
                        xmlWriter.WriteEndElement();
                        //------------------------ End Ranges ------------------------

                        // End DocumentVariable
                        xmlWriter.WriteEndElement();
                        //------------------------ End DocumentVariable ------------------------
                    }
                }
            }
            // Child tables are written after all rows of this level, whether or not any row
            // qualified. A child with an empty Name gets a DocumentVariables element with no name
            // attribute.
            foreach (FdtDocumentVariables subDocumentVariables in documentVariables.ChildDocumentVariablesTable)
            {
                xmlWriter.WriteStartElement("DocumentVariables");
                if (!string.IsNullOrEmpty(subDocumentVariables.Name))
                    xmlWriter.WriteAttributeString(_NS_FDT_PREFIX, "name", null, subDocumentVariables.Name);
                // The same mapping is passed down, so one set of FdtMapping entries applies at
                // every nesting level.
                _WriteParameterTable(xmlWriter, documentVariablesMapping, subDocumentVariables);
                xmlWriter.WriteEndElement();
            }
        }


        /// <summary>
        /// Makes a single pass over the print data. FdtMapping entries build the field-to-column
        /// mapping, Parameter and NestedTable content under each ParameterTable fills one shared
        /// table tree, and a TopologyTable supplies an image path. The graphic reference is written
        /// first and the document variables after it, the latter only when at least one mapping was
        /// found.
        /// </summary>
        private void WriteDocumentVariables(XmlWriter xmlWriter, string dtmDataToPrint)
        {
            if (!string.IsNullOrEmpty(dtmDataToPrint))
            {
                FdtDocumentVariables mainDocumentVariables = new FdtDocumentVariables();
                Dictionary<string, string> documentVariablesMapping = new Dictionary<string, string>();
                // Stays null unless a TopologyTable carries driveImagePath; a null or empty value
                // means no GraphicReference is written.
                string strDriveBitmapPath = null;

                //Parsing document with Reader
                using (XmlReader xmlReader = Reading.CreateXmlReader(
                    filesManager,
                    dtmDataToPrint,
                    false,
                    false,
                    true,
                    new string[] { Path.Combine(filesManager.DataFolderAbsolutePath, ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\Internal\\App\\GetDataToPrintRet.xsd") }))
                {

                    while (xmlReader.ReadToFollowing("DataToPrint"))
                    {
                        // A separate subtree for each DataToPrint keeps each walk inside its own
                        // element.
                        XmlReader dtmSpecificDataReader = xmlReader.ReadSubtree();
                        dtmSpecificDataReader.Read(); // DataToPrint
                        // Every node reached here is examined. Elements other than the two tables
                        // are skipped whole by closing their subtree readers.
                        while (dtmSpecificDataReader.Read())
                        {
                            if (dtmSpecificDataReader.Name == "ParameterTable")
                            {
                                // Each ParameterTable label overwrites mainDocumentVariables.Name,
                                // so the last one seen is kept. _WriteParameterTable writes names
                                // only for child tables.
                                bool hasAttributes = dtmSpecificDataReader.MoveToFirstAttribute();
                                while (hasAttributes)
                                {
                                    if (dtmSpecificDataReader.Name == "label")
                                        mainDocumentVariables.Name = dtmSpecificDataReader.Value;
                                    hasAttributes = dtmSpecificDataReader.MoveToNextAttribute();
                                }
                                dtmSpecificDataReader.MoveToElement();
                                // The table subtree bounds the walk below, so rows and mappings
                                // are read only from this ParameterTable.
                                XmlReader parameterTableReader = dtmSpecificDataReader.ReadSubtree();
                                parameterTableReader.Read(); //<attachedData>
                                parameterTableReader.Read(); //<ParameterTable>
                                // Rows and mappings from every ParameterTable, in every
                                // DataToPrint, accumulate into the same tree and the same mapping.
                                while (!parameterTableReader.EOF)
                                {
                                    if (parameterTableReader.Name == "FdtDocumentVariables")
                                    {
                                        parameterTableReader.Read();// <FdtDocumentVariables>
                                        // FdtMapping elements are read while they follow one
                                        // another, each taken as an empty element. The first node
                                        // with another name ends the run.
                                        while (parameterTableReader.Name == "FdtMapping")
                                        {
                                            //Build Mapping table
                                            string id = null;
                                            string fdtId = null;
                                            hasAttributes = parameterTableReader.MoveToFirstAttribute();
                                            while (hasAttributes)
                                            {
                                                if (parameterTableReader.Name == "fdtId")
                                                    fdtId = parameterTableReader.Value;
                                                else if (parameterTableReader.Name == "id")
                                                    id = parameterTableReader.Value;
                                                hasAttributes = parameterTableReader.MoveToNextAttribute();
                                            }
                                            // Both id and fdtId must be present, and for a
                                            // repeated fdtId the first mapping wins. Example:
                                            // fdtId="name" id="Drive_Parameter(1)" makes each row
                                            // take its name from the Drive_Parameter(1) column.
                                            if (id != null && fdtId != null && !documentVariablesMapping.ContainsKey(fdtId))
                                            {
                                                documentVariablesMapping.Add(fdtId, id);
                                            }
                                            parameterTableReader.Read();//<FdtMapping>
                                        }
                                        // Steps over the node that ended the FdtMapping run, which
                                        // is expected to be the closing FdtDocumentVariables tag.
                                        parameterTableReader.Read(); //</FdtDocumentVariables>
                                    }
                                    else {
                                        // Every other node goes to _ReadParameterTable, which
                                        // reads Parameter runs and NestedTable elements and skips
                                        // the rest.
                                        _ReadParameterTable(parameterTableReader, mainDocumentVariables);
                                    }
                                }
                            }
                            else if (dtmSpecificDataReader.Name == "TopologyTable")
                            {
                                // Only driveImagePath is taken from a TopologyTable. With several
                                // TopologyTables, the last path read is the one used.
                                bool hasAttributes = dtmSpecificDataReader.MoveToFirstAttribute();
                                while (hasAttributes)
                                {
                                    if (dtmSpecificDataReader.Name == "driveImagePath")
                                        strDriveBitmapPath = dtmSpecificDataReader.Value;
                                    hasAttributes = dtmSpecificDataReader.MoveToNextAttribute();
                                }
                                dtmSpecificDataReader.MoveToElement();
                                // Only the attribute is needed here. The rest of the topology
                                // subtree is passed over unread.
                                dtmSpecificDataReader.ReadSubtree().Close();
                            }
                            else if (dtmSpecificDataReader.NodeType == XmlNodeType.Element)
                            {
                                // Any other element is skipped with its content in the same way,
                                // while non-element nodes are simply read past by the loop.
                                dtmSpecificDataReader.ReadSubtree().Close();
                            }
                        }
                    }
                    // GraphicReference comes before the DocumentVariable elements and is written
                    // even when no mapping was found.
                    _WriteGraphicReference(xmlWriter, strDriveBitmapPath);
                    //Write DocumentVariables in FDT

                    if (documentVariablesMapping.Count > 0)
                    {
                        // Without any FdtMapping no field could be named, so in that case neither
                        // rows nor child tables are written.
                        _WriteParameterTable(xmlWriter, documentVariablesMapping, mainDocumentVariables);
                    }
                }
            }
        }

        /// <summary>
        /// Writes a GraphicReference only for a non-empty path. The title and descriptor are fixed
        /// text, and only the path comes from the data.
        /// </summary>
        private void _WriteGraphicReference(XmlWriter xmlWriter, string strDriveBitmapPath)
        {
            if (!string.IsNullOrEmpty(strDriveBitmapPath))
            { 
                xmlWriter.WriteStartElement("GraphicReference");
                xmlWriter.WriteAttributeString("title", "DTM Picture");
                // The descriptor attribute is placed in the FDT datatypes namespace, unlike title
                // and path.
                xmlWriter.WriteAttributeString("descriptor", _NS_FDT_DATATYPES_SCHEMA, "DTM Picture Descriptor");
                xmlWriter.WriteAttributeString("path", strDriveBitmapPath);
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Copies the first xsl:stylesheet element found while reading through the DataToPrint
        /// elements, wrapped in DTMStyleForCompleteDocument, and stops there. Nothing is written
        /// when the data is empty or holds no stylesheet.
        /// </summary>
        private void _WriteDtmStyleForCompleteDocument(XmlWriter xmlWriter, string dtmDataToPrint)
        {
            if (!string.IsNullOrEmpty(dtmDataToPrint))
            {
                //Parsing document with Reader
                XmlReader xmlReader = Reading.CreateXmlReader(
                    filesManager,
                    dtmDataToPrint,
                    false,
                    false,
                    true,
                    new string[] { Path.Combine(filesManager.DataFolderAbsolutePath, ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\Internal\\App\\GetDataToPrintRet.xsd") });
                XmlReader dtmSpecificDataReader;
                bool eof = false;
                while (xmlReader.ReadToFollowing("DataToPrint"))
                {
                    dtmSpecificDataReader = xmlReader.ReadSubtree();
                    dtmSpecificDataReader.Read(); // DataToPrint
                    while (dtmSpecificDataReader.Read())
                    {
                        // The match is on the qualified name, so the stylesheet must use the xsl
                        // prefix; a stylesheet under another prefix is not found.
                        if (dtmSpecificDataReader.Name == "xsl:stylesheet")
                        {
                            xmlWriter.WriteStartElement("DTMStyleForCompleteDocument");
                            // WriteNode copies the whole stylesheet element with all its content
                            // into the wrapper.
                            xmlWriter.WriteNode(dtmSpecificDataReader, false);
                            xmlWriter.WriteEndElement();
                            // eof also stops the outer DataToPrint loop, so at most one stylesheet
                            // is copied even when several DataToPrint elements hold one.
                            eof = true;
                            break;
                        }
                    }
                    if (eof)
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the DTM documentation from three strings: the title text, the software info
        /// document and the print data. The output order is the title attribute,
        /// VersionInformation, DocumentVariables, an optional DTMStyleForCompleteDocument, then
        /// DTMSpecificXMLData. The print data is parsed three separate times, once for each of the
        /// last three sections.
        /// </summary>
        private string ToFdtDtmDocumentation(IList<string> inputData)
        {
            // Exactly three inputs are accepted; any other count throws before anything is
            // written.
            if (inputData.Count != 3)
            {
                throw new ArgumentException("Not enougth parameter to convert to the " +
                                            "DtmDocumentation schema.");
            }
            KeyValuePair<string, string> didAPosteriori
                = new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);
            // A second prefix, dtmInfo, pointing at the DTM information schema, is passed to
            // StartBuffer together with the fdt pair.
            KeyValuePair<string, string> dtmInformationAPosteriori
                = new KeyValuePair<string, string>("dtmInfo", "x-schema:DTMInformationSchema.xml");

            string ps3SoftwareVersionInformation = inputData[0];
            string ps3SoftwareInfo = inputData[1];
            string dtmDataToPrint = inputData[2];
            StringBuilder outputStringBuilder = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, outputStringBuilder);
            // The title attribute is written right after StartBuffer and before any child element,
            // because an XmlWriter refuses attributes once element content has begun.
            Writing.StartBuffer(outputWriter, "FDT",
                                    "x-schema:" + "DTMDocumentationSchema.xml", didAPosteriori, dtmInformationAPosteriori);

            // The displayName is copied in the created buffer.
            Writing.WriteMandatoryAttribute(ps3SoftwareVersionInformation, "title", outputWriter);
            // PS3SoftwareInfo is copied in the created buffer and the displayName is kept in memory.
            string ps3SoftwareVersionInformationName = _WriteVersionInformation(outputWriter, ps3SoftwareInfo);
            // The name returned from the software info labels this DocumentVariables element, in
            // the FDT datatypes namespace.
            outputWriter.WriteStartElement("DocumentVariables");
            outputWriter.WriteAttributeString("name", _NS_FDT_DATATYPES_SCHEMA,
                                             ps3SoftwareVersionInformationName);
            // DocumentVariables is ended here rather than inside WriteDocumentVariables, so it is
            // present even when the print data is empty.
            WriteDocumentVariables(outputWriter, dtmDataToPrint);
            outputWriter.WriteEndElement();
            _WriteDtmStyleForCompleteDocument(outputWriter, dtmDataToPrint);
            outputWriter.WriteStartElement("DTMSpecificXMLData");
            // DTMSpecificXMLData is always written. It stays empty when no ParameterTable or
            // TopologyTable sits directly under a DataToPrint.
            _WriteDtmSpecificData(outputWriter, dtmDataToPrint);
            outputWriter.WriteEndElement();
            Writing.CloseBuffer(outputWriter);
            return outputStringBuilder.ToString();
        }

        private static void _WriteFdtVersion(XmlWriter outputWriter, string fdtVersion)
        {
            const int FDT_VERSION_NUMBERS_NUMBER = 4;
            string[] fdtVersionTable = fdtVersion.Split('.');
            if (fdtVersionTable.Length != FDT_VERSION_NUMBERS_NUMBER)
            {
                throw new XmlException("The fdtVersion must be in the \"1.2.3.4\" format.");
            }
            outputWriter.WriteStartElement("FDTVersion");
            outputWriter.WriteAttributeString("major", fdtVersionTable[0]);
            outputWriter.WriteAttributeString("minor", fdtVersionTable[1]);
            outputWriter.WriteAttributeString("release", fdtVersionTable[2]);
            outputWriter.WriteAttributeString("build", fdtVersionTable[3]);
            outputWriter.WriteEndElement();
        }

        /// <summary>
        /// Lists each subfolder of the Comm schema folder as a DtmSchemaPath. The folder name
        /// becomes busCategory, and its full path ending in a backslash becomes path. Example: a
        /// subfolder named Serial gives busCategory Serial and path &lt;full path&gt;\Serial\. No
        /// element is written when the folder is missing or has no subfolders.
        /// </summary>
        private void _WriteSchemaPath(XmlWriter outputWriter)
        {
            string comSchemasFolder = Path.Combine(filesManager.DataFolderAbsolutePath, "./Schemas/Interface_FDT_DTM/FdtDtmSpecification_xdr/Comm/");
            if (Directory.Exists(comSchemasFolder))
            {
                // Subfolders are written in the order Directory.GetDirectories returns them, which
                // is not guaranteed to be sorted.
                string[] directoryList = Directory.GetDirectories(comSchemasFolder);
                if (directoryList != null && directoryList.Length > 0)
                {
                    outputWriter.WriteStartElement("DtmSchemaPaths");//START DTM_SCHEMAPATHS

                    foreach (string directoryName in directoryList)
                    {
                        outputWriter.WriteStartElement("DtmSchemaPath");//START DTM_SCHEMAPATH

                        DirectoryInfo directoryInfo = new DirectoryInfo(directoryName);
                        outputWriter.WriteAttributeString("busCategory", _NS_FDT_DATATYPES_SCHEMA, directoryInfo.Name);
                        outputWriter.WriteAttributeString("path", _NS_FDT_DATATYPES_SCHEMA, directoryInfo.FullName + "\\");

                        outputWriter.WriteEndElement(); //END DTMSCHEMAPATH
                    }
                    outputWriter.WriteEndElement(); //END DTM_SCHEMAPATHS
                }
            }
        }

        /// <summary>
        /// Copies the VersionInformation element of the software info as fdt:VersionInformation,
        /// with name required and vendor, version, date and descriptor only when present. Returns
        /// that element's name attribute. Throws an XmlException when the element is absent, so
        /// callers get either the copy or an exception.
        /// </summary>
        private static string _WriteVersionInformation(XmlWriter outputWriter,
                                                       string ps3SoftwareInfo)
        {
            string result = string.Empty; 
            using (XmlReader reader
                           = CommonTools.CreateXmlReader(ps3SoftwareInfo, true,
                                                         true, true))
            {
                // ReadToFollowing matches the unprefixed name, so a prefixed VersionInformation
                // element in the input is not found.
                if (reader.ReadToFollowing("VersionInformation"))
                {
                    // The output element is always created in the FDT datatypes namespace with the
                    // fdt prefix.
                    outputWriter.WriteStartElement(_NS_FDT_PREFIX, "VersionInformation",
                                                   _NS_FDT_DATATYPES_SCHEMA);
                    // GetAttribute returns null when name is missing, and that null is what the
                    // method then returns.
                    result = reader.GetAttribute("name");
                    Writing.CopyAnAttribute(reader, outputWriter, "name","name");
                    Writing.CopyAnAttributeIfExists(reader, outputWriter, "vendor","vendor");
                    Writing.CopyAnAttributeIfExists(reader, outputWriter, "version", "version");
                    Writing.CopyAnAttributeIfExists(reader, outputWriter, "date","date");
                    Writing.CopyAnAttributeIfExists(reader, outputWriter, "descriptor", "descriptor");
                    outputWriter.WriteEndElement();
                }
                else
                {
                    throw new XmlException("Cannot find the 'VersionInformation' element.");
                }
            }
            return result;
        }

        #region Necessary to detail.
        /// <summary>
        /// Collects what separate service replies say about one device type. Version, bitmaps,
        /// icons and classification come from the device info; the other fields hold help files,
        /// current and supported data sets, languages and protocols. Fields are set only by the
        /// Populate methods, so any the caller does not populate stay null.
        /// </summary>
        private class DtmDeviceType {
            public VersionInformation versionInformation;
            public List<string> supportedLanguages;
            public List<string> supportedProtocols;
            public List<AppIcon> icons;
            public List<HelpFile> helpFiles;
            public List<AppIcon> bitmaps;
            public string domainId;
            public List<string> classifications;
            public string EDSFilePath { get; set; }
            public SupportedDataSet currentDataSet;
            public List<SupportedDataSet> supportedDataset;

            /// <summary>
            /// The attributes of the Version element. dtmDevTypeID is written on DtmDeviceType
            /// itself, and the rest go into VersionInformation.
            /// </summary>
            public class VersionInformation {
                public string name;
                public string vendor;
                public string version;
                public string date;
                public string descriptor;
                public string dtmDevTypeID;
            }
            /// <summary>
            /// A Bitmap or Icon entry. state is optional when written as a device icon but goes
            /// through the mandatory writer for a device bitmap.
            /// </summary>
            public class AppIcon {
                public string path;
                public string state;
            }
            /// <summary>
            /// isUrl picks the output form: when true, a DocumentUrl with path as its url; when
            /// false, a DocumentFile with path as its file.
            /// </summary>
            public class HelpFile {
                public string label;
                public string path;
                public bool isUrl;
                public string languageId;
            }
            /// <summary>
            /// levelOfSupport is filled only for Supported entries; the Current entry leaves it
            /// null.
            /// </summary>
            public class SupportedDataSet {
                public string dataSetId;
                public string description;
                public string levelOfSupport;
            }
        }

        /// <summary>
        /// Fills a fresh DtmDeviceType from the five replies and writes it. Each Populate call
        /// reads its own string into its own fields, so the order of the calls does not change the
        /// result. The languages reply must name at least one language, or generation throws.
        /// </summary>
        private void WriteDtmDeviceType(XmlWriter outputWriter, string deviceInfo, string helpInfo,
                                        string supportedDataVersion, string supportedLanguages, 
                                        string supportedProtocols, string edsFilePath)
        {
            DtmDeviceType deviceType = new DtmDeviceType();
            PopulateDtmDeviceTypeWithDeviceInfo(deviceType, deviceInfo);
            PopulateDtmDeviceTypeWithHelpInfo(deviceType, helpInfo);
            PopulateDtmDeviceTypeWithDataVersion(deviceType, supportedDataVersion);
            PopulateDtmDeviceTypeWithLanguages(deviceType, supportedLanguages);
            PopulateDtmDeviceTypeWithProtocols(deviceType, supportedProtocols);
            _GenerateDtmDeviceType(deviceType, outputWriter);
        }

        /// <summary>
        /// Works like WriteDtmDeviceType but without the data version reply. currentDataSet
        /// therefore stays null, and _WriteDtmDeviceTypeDataSetFormat writes nothing. Returns the
        /// name from the device info's Version element.
        /// </summary>
        private string WriteDtmDeviceParameters(XmlWriter outputWriter,
                                                string deviceInfo,string supportedLanguages, string supportedProtocols,
                                                string helpInfo, string edsFilePath)
        {
            DtmDeviceType deviceType = new DtmDeviceType();
            PopulateDtmDeviceTypeWithDeviceInfo(deviceType, deviceInfo);
            PopulateDtmDeviceTypeWithHelpInfo(deviceType, helpInfo);
            PopulateDtmDeviceTypeWithLanguages(deviceType, supportedLanguages);
            PopulateDtmDeviceTypeWithProtocols(deviceType, supportedProtocols);
            _GenerateDtmDeviceType(deviceType, outputWriter);
            return deviceType.versionInformation.name;
        }

        /// <summary>
        /// Writes a DtmDevice tagged with the device name and with read and write access set to 1.
        /// For each supported protocol it adds a BusInformation holding a ModbusSerial address with
        /// slave address 0.
        /// </summary>
        private void WriteDtmDeviceNode(XmlWriter outputWriter, DtmDeviceType currentDeviceType)
        {
            outputWriter.WriteStartElement("DtmDevice");
            outputWriter.WriteAttributeString("tag", _NS_FDT_DATATYPES_SCHEMA,
                                              currentDeviceType.versionInformation.name);
            outputWriter.WriteAttributeString("readAccess", _NS_FDT_DATATYPES_SCHEMA, "1");
            outputWriter.WriteAttributeString("writeAccess", _NS_FDT_DATATYPES_SCHEMA, "1");
            foreach (string protocol in currentDeviceType.supportedProtocols)
            {
                outputWriter.WriteStartElement("BusInformation");
                outputWriter.WriteAttributeString("busCategory", _NS_FDT_DATATYPES_SCHEMA, protocol);
                outputWriter.WriteStartElement("UserDefinedBus");
                // The explicit xmlns:mb declaration binds the prefix on UserDefinedBus, so the
                // ModbusSerial element written next in that namespace can take it.
                outputWriter.WriteAttributeString("xmlns", "mb", null, "x-schema:FDTModbusAddressSchema.xml");
                outputWriter.WriteStartElement("ModbusSerial", "x-schema:FDTModbusAddressSchema.xml");
                outputWriter.WriteAttributeString("slaveAddress", "0");
                outputWriter.WriteEndElement();
                outputWriter.WriteEndElement();
                outputWriter.WriteEndElement();
            }
            outputWriter.WriteEndElement();
        }

        /// <summary>
        /// Reads the device info reply in a fixed order: Version, then Bitmaps, then Icons, then an
        /// optional Classification. Because the reader only moves forward, the reply must list
        /// these sections in that order. Each section is read through its own subtree reader.
        /// </summary>
        private void PopulateDtmDeviceTypeWithDeviceInfo(DtmDeviceType deviceType, string deviceInfo)
        {
            //Parsing the document with a XmlRader.
            XmlReader reader = CommonTools.CreateXmlReader(filesManager, deviceInfo, true, true, true,
                                                        new string[]{Path.Combine(filesManager.DataFolderAbsolutePath,
                                                            "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/" +
                                                                      "App/GetDeviceInfoRet.xsd")});
            CommonTools.ReadToMandatoryElement(reader, "GetDeviceInfoRet");
            CommonTools.ReadToMandatoryElement(reader, "Version");
            deviceType.versionInformation = new DtmDeviceType.VersionInformation();
            _ReadDtmInfoVersion(reader.ReadSubtree(), deviceType.versionInformation);
            CommonTools.ReadToMandatoryElement(reader, "Bitmaps");
            deviceType.bitmaps = new List<DtmDeviceType.AppIcon>();
            _ReadDtmInfoAppIcon(reader.ReadSubtree(), deviceType.bitmaps, "Bitmap");
            CommonTools.ReadToMandatoryElement(reader, "Icons");
            deviceType.icons = new List<DtmDeviceType.AppIcon>();
            _ReadDtmInfoAppIcon(reader.ReadSubtree(), deviceType.icons, "Icon");
            //Classification
            deviceType.domainId = string.Empty;
            deviceType.classifications = new List<string>();
            if (reader.ReadToFollowing("Classification"))
            {
                _ReadClassification(reader.ReadSubtree(), ref deviceType.domainId, deviceType.classifications);
            }
        }

        /// <summary>
        /// A fresh subtree reader starts before its root, so the loop reads until it reaches the
        /// Version element itself. Missing attributes come back as null, which later decides
        /// whether optional attributes are written.
        /// </summary>
        private static void _ReadDtmInfoVersion(XmlReader inputReader, DtmDeviceType.VersionInformation versionInfo)
        {
            while (inputReader.NodeType != XmlNodeType.Element)
            {
                inputReader.Read();
            }
            versionInfo.name = inputReader.GetAttribute("name");
            versionInfo.vendor = inputReader.GetAttribute("vendor");
            versionInfo.descriptor = inputReader.GetAttribute("descriptor");
            versionInfo.date = inputReader.GetAttribute("date");
            versionInfo.version = inputReader.GetAttribute("version");
            versionInfo.dtmDevTypeID = inputReader.GetAttribute("dtmDevTypeID");
        }

        /// <summary>
        /// Collects every element named iconEltName inside the subtree, in document order. Example:
        /// Icons holding Icon path="a.ico" state="online" and Icon path="b.ico" gives two entries,
        /// the second with a null state. The subtree keeps ReadToFollowing inside this section
        /// instead of running on through the rest of the reply.
        /// </summary>
        private static void _ReadDtmInfoAppIcon(XmlReader reader, List<DtmDeviceType.AppIcon> appIcons, string iconEltName)
        {
            // Moves onto the root first when the subtree reader has not been read yet.
            if (reader.NodeType == XmlNodeType.None)
                reader.Read();
            while (reader.ReadToFollowing(iconEltName))
            {
                DtmDeviceType.AppIcon appIcon = new DtmDeviceType.AppIcon();

                appIcon.path = reader.GetAttribute("path");
                appIcon.state = reader.GetAttribute("state");
                appIcons.Add(appIcon);
            }
        }

        /// <summary>
        /// Takes domainId from the Classification element and the text of each ClassificationId
        /// that follows it. Example: domainId="D" followed by the ClassificationIds drive and
        /// sensor gives domainId D and the list [drive, sensor].
        /// </summary>
        private static void _ReadClassification(XmlReader reader, ref string domainId, List<string> classificationIds)
        {
            while (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            domainId = reader.GetAttribute("domainId");
            reader.ReadToFollowing("ClassificationId");
            // ReadElementString returns the text and moves past the end tag, so the loop goes on
            // only while the next node is another ClassificationId. With no ClassificationId at
            // all, ReadToFollowing fails and the list stays empty.
            while (reader.Name == "ClassificationId")
            {
                classificationIds.Add(reader.ReadElementString());
            }
        }

        /// <summary>
        /// Adds one HelpFile per HelpDocument, taking label and languageId from the element and the
        /// target from a Link url or a File path inside it. When both are present, the last one in
        /// document order decides. With neither, path stays null and isUrl stays false.
        /// </summary>
        private void PopulateDtmDeviceTypeWithHelpInfo(DtmDeviceType deviceType, string helpInfo)
        {
            deviceType.helpFiles = new List<DtmDeviceType.HelpFile>();
            //Parsing the document with a XmlReader.
            XmlReader reader = CommonTools.CreateXmlReader(filesManager, helpInfo, true, true, true,
                                                           new string[]{Path.Combine(filesManager.DataFolderAbsolutePath,
                                                               "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/" +
                                                                         "App/GetHelpInfoRet.xsd")});
            CommonTools.ReadToMandatoryElement(reader, "GetHelpInfoRet");
            XmlReader subTreeReader;
            while (reader.ReadToFollowing("HelpDocument"))
            {
                DtmDeviceType.HelpFile helpFile = new DtmDeviceType.HelpFile();
                // The entry is added before it is filled; because the list holds a reference, the
                // fields set below still show in it.
                deviceType.helpFiles.Add(helpFile);
                helpFile.label = reader.GetAttribute("label");
                helpFile.languageId = reader.GetAttribute("languageId");

                subTreeReader = reader.ReadSubtree();
                while (subTreeReader.Read())
                {
                    if (subTreeReader.IsStartElement())
                    {
                        if (subTreeReader.Name == "Link")
                        {
                            helpFile.isUrl = true;
                            helpFile.path = subTreeReader.GetAttribute("url");
                        }
                        else if (subTreeReader.Name == "File")
                        {
                            helpFile.isUrl = false;
                            helpFile.path = subTreeReader.GetAttribute("path");
                        }
                    }
                }
                // Closing the subtree reader leaves the outer reader after this HelpDocument, so
                // the next ReadToFollowing finds the following one.
                subTreeReader.Close();
            }
            reader.Close();
        }

        /// <summary>
        /// Requires a Current element and takes its dataSetId and description, then collects every
        /// later Supported element together with its level of support.
        /// </summary>
        private void PopulateDtmDeviceTypeWithDataVersion(DtmDeviceType deviceType, string supportedDataVersion)
        {
            deviceType.supportedDataset = new List<DtmDeviceType.SupportedDataSet>();
            deviceType.currentDataSet = new DtmDeviceType.SupportedDataSet();
            //Parsing the document with a XmlRader.
            XmlReader reader = CommonTools.CreateXmlReader(filesManager, supportedDataVersion, true, true, true,
                                                           new string[]{Path.Combine(filesManager.DataFolderAbsolutePath,
                                                               "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/"
                                                                         + "App/GetSupportedDataVersionRet.xsd")});
            CommonTools.ReadToMandatoryElement(reader, "GetSupportedDataVersionRet");
            CommonTools.ReadToMandatoryElement(reader, "Current");
            deviceType.currentDataSet.dataSetId = reader.GetAttribute("dataSetId");
            deviceType.currentDataSet.description = reader.GetAttribute("description");
            // Supported elements are searched only after Current, so any placed before it are
            // never found.
            while (reader.ReadToFollowing("Supported"))
            {
                DtmDeviceType.SupportedDataSet dataSet = new DtmDeviceType.SupportedDataSet();
                dataSet.dataSetId = reader.GetAttribute("dataSetId");
                dataSet.description = reader.GetAttribute("description");
                dataSet.levelOfSupport = reader.GetAttribute("levelOfSupport");
                deviceType.supportedDataset.Add(dataSet);
            }
            // Reads the rest of the reply to its end without using it, so an XmlException for
            // malformed trailing content is raised here.
            while (reader.Read())
            {
            }
        }

        /// <summary>
        /// Collects the id of each LanguageId element in order. A reply with none leaves the list
        /// empty, which makes _WriteDtmDeviceTypeSupportedLanguages throw later.
        /// </summary>
        private void PopulateDtmDeviceTypeWithLanguages(DtmDeviceType deviceType, string supportedLanguages)
        {
            deviceType.supportedLanguages = new List<string>();
            //Parsing the document with a XmlRader.
            XmlReader reader = CommonTools.CreateXmlReader(filesManager, supportedLanguages, true, true, true,
                                                           new string[]{Path.Combine(filesManager.DataFolderAbsolutePath,
                                                               "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/" +
                                                                         "App/GetSupportedLanguagesRet.xsd")});
            CommonTools.ReadToMandatoryElement(reader, "GetSupportedLanguagesRet");
            while (reader.ReadToFollowing("LanguageId"))
            {
                string id = reader.GetAttribute("id");
                deviceType.supportedLanguages.Add(id);
            }
        }

        /// <summary>
        /// Collects the id of each SupportedProtocol element in order. An empty list is accepted
        /// and only leaves out the BusCategories section.
        /// </summary>
        private void PopulateDtmDeviceTypeWithProtocols(DtmDeviceType deviceType, string supportedProtocols)
        {
            deviceType.supportedProtocols = new List<string>();
            //Parsing the document with a XmlRader.
            XmlReader reader = CommonTools.CreateXmlReader(filesManager, supportedProtocols, true, true, true,
                                                           new string[]{Path.Combine(filesManager.DataFolderAbsolutePath,
                                                               "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/" +
                                                                         "App/GetSupportedProtocolsRet.xsd")});
            CommonTools.ReadToMandatoryElement(reader, "GetSupportedProtocolsRet");
            bool reading = reader.ReadToFollowing("SupportedProtocol");
            while (reading)
            {
                string id = reader.GetAttribute("id");
                deviceType.supportedProtocols.Add(id);
                reading = reader.ReadToFollowing("SupportedProtocol");
            }
        }

        /// <summary>
        /// Reads the EDSFilePath attribute of the first EDSProviderServiceConfig element. The
        /// property keeps its previous value when that element is absent.
        /// </summary>
        private void PopulateDtmDeviceTypeWithEDSPath(DtmDeviceType deviceType, string edsFile)
        {
            //Parsing the document with a XmlRader.
            XmlReader reader = CommonTools.CreateXmlReader(edsFile, true, true, true);
            bool reading = reader.ReadToFollowing("EDSProviderServiceConfig");
            if (reading)
            {
                deviceType.EDSFilePath = reader.GetAttribute("EDSFilePath");
            }
        }

        /// <summary>
        /// Writes fdt:DtmDeviceType with its attributes first, then the child sections in a fixed
        /// order. The attributes must come before any child, because an XmlWriter refuses them once
        /// content has begun.
        /// </summary>
        private static void _GenerateDtmDeviceType(DtmDeviceType deviceType, XmlWriter writer)
        {
            writer.WriteStartElement(_NS_FDT_PREFIX, "DtmDeviceType", _NS_FDT_DATATYPES_SCHEMA);
            // The device type information text is fixed and holds a newline and a tab between its
            // parts.
            writer.WriteAttributeString("deviceTypeInformation", "#STIE" + "\n"+
                                                                 " Topology_Support" + "\t" + "= " + "true");
            // Only the first classification becomes an attribute, and only when it is non-empty;
            // the full list is written later as DeviceClassification.
            if (deviceType.classifications.Count > 0 && !string.IsNullOrEmpty(deviceType.classifications[0]))
            {
                writer.WriteAttributeString("classificationId", deviceType.classifications[0]);
            }
            if (!string.IsNullOrEmpty(deviceType.versionInformation.dtmDevTypeID))
            {
                writer.WriteAttributeString("dtmDevTypeID", deviceType.versionInformation.dtmDevTypeID);
            }

            // Each helper writes its own section. Bus categories, icons, documents, bitmaps,
            // classification and data set formats are left out when there is no data for them.
            _WriteDtmDeviceTypeVersion(deviceType, writer);
            _WriteDtmDeviceTypeSupportedLanguages(deviceType, writer);
            _WriteDtmDeviceTypeBusCategories(deviceType, writer);
            _WriteDtmDeviceTypeIcon(deviceType, writer);
            _WriteDtmDeviceTypeDocuments(deviceType, writer);
            _WriteDtmDeviceTypeDeviceBitmap(deviceType, writer);
            _WriteDtmDeviceTypeDeviceClassificationId(deviceType, writer);
            _WriteDtmDeviceTypeDataSetFormat(deviceType, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// name goes through the mandatory-attribute writer, while vendor, version, date and
        /// descriptor are written only when not null.
        /// </summary>
        private static void _WriteDtmDeviceTypeVersion(DtmDeviceType deviceType, XmlWriter writer)
        {
            writer.WriteStartElement(_NS_FDT_PREFIX, "VersionInformation",_NS_FDT_DATATYPES_SCHEMA);
            Writing.WriteMandatoryAttribute(deviceType.versionInformation.name, "name", writer);
            Writing.WriteAttributeIfSourceNotNull(deviceType.versionInformation.vendor, "vendor", writer);
            Writing.WriteAttributeIfSourceNotNull(deviceType.versionInformation.version, "version", writer);
            Writing.WriteAttributeIfSourceNotNull(deviceType.versionInformation.date, "date", writer);
            Writing.WriteAttributeIfSourceNotNull(deviceType.versionInformation.descriptor, "descriptor", writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one LanguageId per supported language; the list must hold at least one entry.
        /// </summary>
        private static void _WriteDtmDeviceTypeSupportedLanguages(DtmDeviceType deviceType, XmlWriter writer)
        {
            if (deviceType.supportedLanguages == null || deviceType.supportedLanguages.Count == 0)
            {
                throw new ArgumentNullException("The device type must at least contain one supported language.");
            }
            if (writer == null)
            {
                throw new ArgumentNullException("The 'writer' attribute cannot be null.");
            }
            writer.WriteStartElement(_NS_FDT_PREFIX, "SupportedLanguages", _NS_FDT_DATATYPES_SCHEMA);
            foreach (string language in deviceType.supportedLanguages)
            {
                writer.WriteStartElement(_NS_FDT_PREFIX, "LanguageId", _NS_FDT_DATATYPES_SCHEMA);
                writer.WriteAttributeString("languageId", language);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one BusCategory per protocol, each with a single CommunicationTypeEntry whose
        /// type is always required. No section is written when there are no protocols.
        /// </summary>
        private static void _WriteDtmDeviceTypeBusCategories(DtmDeviceType deviceType, XmlWriter writer)
        {
            if (deviceType.supportedProtocols.Count == 0)
            {
                return;
            }
            writer.WriteStartElement(_NS_FDT_PREFIX, "BusCategories", _NS_FDT_DATATYPES_SCHEMA);

            foreach (string protocol in deviceType.supportedProtocols)
            {
                writer.WriteStartElement(_NS_FDT_PREFIX, "BusCategory", _NS_FDT_DATATYPES_SCHEMA);
                writer.WriteAttributeString("busCategory", protocol);
                writer.WriteStartElement(_NS_FDT_PREFIX, "CommunicationTypeEntry", _NS_FDT_DATATYPES_SCHEMA);
                string communicationType = "required" ;
                writer.WriteAttributeString("communicationType", communicationType);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one DeviceIcon per icon with no wrapping element. The state is optional here and
        /// the path mandatory.
        /// </summary>
        private static void _WriteDtmDeviceTypeIcon(DtmDeviceType deviceType, XmlWriter writer)
        {
            List<DtmDeviceType.AppIcon> icons = deviceType.icons;
            if (icons != null)
            {
                foreach (DtmDeviceType.AppIcon icon in icons)
                {
                    writer.WriteStartElement(_NS_FDT_PREFIX, "DeviceIcon", _NS_FDT_DATATYPES_SCHEMA);
                    Writing.WriteAttributeIfSourceNotNull(icon.state, "deviceGraphicState", writer);
                    Writing.WriteMandatoryAttribute(icon.path, "path", writer);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes one DtmDocument per help file, each classified as help; isUrl chooses DocumentUrl
        /// or DocumentFile for the path.
        /// </summary>
        private static void _WriteDtmDeviceTypeDocuments(DtmDeviceType deviceType, XmlWriter writer)
        {
            List<DtmDeviceType.HelpFile> helpFiles = deviceType.helpFiles;
            if (helpFiles == null || helpFiles.Count == 0)
                return;
            
            writer.WriteStartElement(_NS_FDT_PREFIX, "DtmDocuments",_NS_FDT_DATATYPES_SCHEMA);
            foreach (DtmDeviceType.HelpFile helpFile in helpFiles)
            {
                writer.WriteStartElement(_NS_FDT_PREFIX, "DtmDocument", _NS_FDT_DATATYPES_SCHEMA);
                
                writer.WriteAttributeString("documentClassification", "help");
                writer.WriteAttributeString("label", helpFile.label);
                writer.WriteAttributeString("documentLanguageId", helpFile.languageId);
                if (helpFile.isUrl)
                {
                    writer.WriteStartElement(_NS_FDT_PREFIX, "DocumentUrl", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteAttributeString("url", helpFile.path);
                    writer.WriteEndElement();
                }
                else
                {
                    writer.WriteStartElement(_NS_FDT_PREFIX, "DocumentFile", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteAttributeString("file", helpFile.path);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one DeviceBitmap per bitmap. Unlike icons, both state and path go through the
        /// mandatory-attribute writer.
        /// </summary>
        private static void _WriteDtmDeviceTypeDeviceBitmap(DtmDeviceType deviceType, XmlWriter writer)
        {
            List<DtmDeviceType.AppIcon> icons = deviceType.bitmaps;
            if (icons != null)
            {
                foreach (DtmDeviceType.AppIcon icon in icons)
                {
                    writer.WriteStartElement(_NS_FDT_PREFIX, "DeviceBitmap",_NS_FDT_DATATYPES_SCHEMA);
                    Writing.WriteMandatoryAttribute(icon.state, "deviceGraphicState", writer);
                    Writing.WriteMandatoryAttribute(icon.path, "path", writer);
                    writer.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// The device's classification: its domain and each of its classification ids; nothing
        /// when the device type names none.
        /// </summary>
        private static void _WriteDtmDeviceTypeDeviceClassificationId(DtmDeviceType deviceType, XmlWriter writer)
        {
            if (deviceType.classifications == null || deviceType.classifications.Count == 0)
            {
                return;
            }
            // The domain is written only when not null, followed by every classification id in
            // list order. This includes the first one, which was also written as an attribute on
            // DtmDeviceType.
            writer.WriteStartElement(_NS_FDT_PREFIX, "DeviceClassification", _NS_FDT_DATATYPES_SCHEMA);
            Writing.WriteAttributeIfSourceNotNull(deviceType.domainId, "classificationDomain", writer);
            foreach (string classificationId in deviceType.classifications)
            {
                writer.WriteStartElement(_NS_FDT_PREFIX, "ClassificationId", _NS_FDT_DATATYPES_SCHEMA);
                writer.WriteAttributeString("id", classificationId);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes DataSetFormats only when a current data set exists: a Current entry, then one
        /// Supported entry per supported data set. Descriptions are written only when non-empty.
        /// Example: Current dataSetId 3 plus one Supported with dataSetId 2 and levelOfSupport full
        /// gives Current dataSetID 3 and Supported dataSetID 2 with levelOfSupport full.
        /// </summary>
        private static void _WriteDtmDeviceTypeDataSetFormat(DtmDeviceType deviceType, XmlWriter writer)
        {
            DtmDeviceType.SupportedDataSet currentDataSet = deviceType.currentDataSet;
            List<DtmDeviceType.SupportedDataSet> supportedDataset = deviceType.supportedDataset;
            if (currentDataSet != null)
            {
                writer.WriteStartElement(_NS_FDT_PREFIX, "DataSetFormats", _NS_FDT_DATATYPES_SCHEMA);
                writer.WriteStartElement(_NS_FDT_PREFIX, "Current", _NS_FDT_DATATYPES_SCHEMA);
                // The output attribute is dataSetID with a capital ID, while the reply uses
                // dataSetId.
                writer.WriteAttributeString("dataSetID", currentDataSet.dataSetId);
                if (currentDataSet.description != null && currentDataSet.description.Length > 0)
                {
                    writer.WriteAttributeString("description", currentDataSet.description);
                }
                writer.WriteEndElement();
                if (supportedDataset != null)
                {
                    foreach (DtmDeviceType.SupportedDataSet dataSet in supportedDataset)
                    {
                        writer.WriteStartElement(_NS_FDT_PREFIX, "Supported", _NS_FDT_DATATYPES_SCHEMA);
                        writer.WriteAttributeString("dataSetID", dataSet.dataSetId);
                        if (dataSet.description != null && dataSet.description.Length > 0)
                        {
                            writer.WriteAttributeString("description", dataSet.description);
                        }
                        writer.WriteAttributeString("levelOfSupport", dataSet.levelOfSupport);
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
        }
        #endregion

        #endregion
        #endregion fdtToPs3
    }
}
