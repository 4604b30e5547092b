/*
 * Translates function-related messages between a PS3 XML shape and an FDT XML shape, both carried
 * as strings. The constructor registers one converter per FunctionsFormatId in two delegate tables
 * inherited from FdtDtmDataConvertor, one table per direction. Each converter takes an
 * IList<string> of inputs and returns a single XML string. Most converters check for exactly one
 * input, open a reader on it, jump to a known element with ReadToFollowing, and rebuild a
 * differently named element in a writer backed by a StringBuilder. The function-list conversion is
 * recursive: WriteFunctions and WriteStdFunctions walk nested groups through ReadSubtree and hand
 * each child to the writer method for its element kind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;
using CommonTools.IO;
using Tools.Xml;

using TechnologicalKernel.Shared;

namespace TechnologicalKernel.Functions
{
    using CommonTools = TechnologicalKernel.Shared.CommonTools;

    // This class purpose is to convert data from PS3 to FDT format and from FDT to PS3 format.
    internal class FunctionsDataConvertor : FdtDtmDataConvertor
    {
        // Constants for the XML output strings
        const string NS_FDT_PREFIX = "fdt";

        const string NS_FUNCTION_PREFIX = "func";
        const string NS_APPLICATION_ID_PREFIX = "appId";
        const string NS_OPERATION_PHASE_PREFIX = "ops";

        /// <summary>
        /// These namespace URIs pair with the prefixes above when headers are written. The "func"
        /// and "ops" prefixes are also used to build qualified attribute names when reading FDT
        /// input in FromFdtInvokeFunction, so changing a prefix changes which input attributes are
        /// found.
        /// </summary>
        const string NS_FUNCTION_NAMESPACE = "x-schema:DTMFunctionsSchema.xml";
        const string APP_ID_PREFIX = "appId";
        const string NS_APPLICATION_ID_NAMESPACE = "x-schema:FDTApplicationIdSchema.xml";
        const string NS_OPERATION_PHASE_NAMESPACE = "x-schema:FDTOperationPhaseSchema.xml";

        #region Ctor & dtor

        /// <summary>
        /// Each Add links a format id to the method that converts data of that format.
        /// ps3FormatsToDelegates holds the PS3-to-FDT direction and fdtFormatsToDelegates holds the
        /// FDT-to-PS3 direction. Both tables come from the base class.
        /// </summary>
        public FunctionsDataConvertor(FilesManager filesManager, string systemTag)
            : base(filesManager, systemTag)
        {
            // From PS3 to FDT DTM
            ps3FormatsToDelegates.Add(FunctionsFormatId.OpenScreenInModalWindowArgs, FromPS3ToFdtOpenModal);
            ps3FormatsToDelegates.Add(FunctionsFormatId.OpenScreenInEmbbeddedWindowArgs, FromPS3ToFdtOpenEmb);
            ps3FormatsToDelegates.Add(FunctionsFormatId.OpenScreenMessageInModalWindowArgs, FromPS3ToFdtOpenMessageBox);
            ps3FormatsToDelegates.Add(FunctionsFormatId.GetFunctionsRet, FromPS3ToFdtFunction);

            // From FDT DTM to PS3
            fdtFormatsToDelegates.Add(FunctionsFormatId.SetSystemGuiLabelArgs, FromFdtDtmSystemGUILabel);
            fdtFormatsToDelegates.Add(FunctionsFormatId.OpenScreenInEmbbeddedWindowRet, FromFdtOpenEmbRet);
            fdtFormatsToDelegates.Add(FunctionsFormatId.OpenScreenInModalWindowRet, FromFdtOpenWinRet);
            fdtFormatsToDelegates.Add(FunctionsFormatId.OpenScreenMessageInModalWindowRet, FromFdtToPS3OpenMessageBoxRet);
            fdtFormatsToDelegates.Add(FunctionsFormatId.InvokeFunctionRequestArgs, FromFdtInvokeFunction);
            fdtFormatsToDelegates.Add(FunctionsFormatId.GetFunctionsArgs, FromFdtGetFunctionsArg);
            fdtFormatsToDelegates.Add(FunctionsFormatId.EnablePrivateDialogArgs, FromFdtPrivateDialogEnabledArg);
        }
        #endregion

        #region Helper methods related to convertors

        /// <summary>
        /// Prefixes the raw id with the fdt prefix string, so an id of "X" becomes "fdtX". A null
        /// id gives just "fdt", because string concatenation treats null as empty.
        /// </summary>
        private String ConvertApplicationId(String appId)
        {
            return NS_FDT_PREFIX + appId;
        }
        /// <summary>
        /// Writes an empty ApplicationId element in the appId namespace that carries the value
        /// unchanged. WriteApplicationId, by contrast, first prefixes the value through
        /// ConvertApplicationId.
        /// </summary>
        private static void AddAppIdNode(XmlWriter writer, string appIdValue)
        {
            writer.WriteStartElement(NS_APPLICATION_ID_PREFIX, "ApplicationId", NS_APPLICATION_ID_NAMESPACE);
            writer.WriteAttributeString("applicationId", appIdValue);
            writer.WriteEndElement();
        }

        #endregion

        #region Convertors for providedinterface


        /// <summary>
        /// Converts the single PS3 modal open-screen request into an FDT function call. Any other
        /// input count goes to _ThrowError, and if that call returns, the method returns null.
        /// </summary>
        private string FromPS3ToFdtOpenModal(IList<string> inputData)
        {
            string result = null;

            if(inputData.Count != 1)
            {
                CoreManager._ThrowError((int) FunctionsExceptionId.BadArgument, "Wrong inputData for the conversion of OpenScreenInModalWindowArgs.");
            }
            else
            {
                result = GetFdtOpenScreenRequest(inputData[0], false);
            }

            return result;
        }

        /// <summary>
        /// Same as FromPS3ToFdtOpenModal, but passes true so the embedded-window schema and root
        /// element name are used.
        /// </summary>
        private string FromPS3ToFdtOpenEmb(IList<string> inputData)
        {
            string result = null;

            if(inputData.Count != 1)
            {
                CoreManager._ThrowError((int)FunctionsExceptionId.BadArgument, "Wrong inputData for the conversion of OpenScreenInModalWindowArgs.");
            }
            else
            {
                result = GetFdtOpenScreenRequest(inputData[0], true);
            }

            return result;
        }

        /// <summary>
        /// Expects exactly one PS3 message-box request and delegates to
        /// GetFdtOpenScreenMessageRequest. Otherwise it reports BadArgument and returns null if
        /// _ThrowError returns.
        /// </summary>
        private string FromPS3ToFdtOpenMessageBox(IList<string> inputData)
        {
            string result = null;

            if (inputData.Count != 1)
            {
                CoreManager._ThrowError((int)FunctionsExceptionId.BadArgument, "Wrong inputData for the conversion of OpenScreenMessageArgs.");
            }
            else
            {
                result = GetFdtOpenScreenMessageRequest(inputData[0]);
            }

            return result;
        }


        /// <summary>
        /// isEmbedded selects both the schema file given to the reader and the root element name
        /// searched for. Apart from that, the FDTFunctionCall output is built the same way for both
        /// window kinds.
        /// </summary>
        private string GetFdtOpenScreenRequest(string ps3OpenScreenrequest, bool isEmbedded)
        {
            string result = null;
            XmlReader openScreenReader;
            string rootNodeName;

            if (isEmbedded)
            {
                openScreenReader = CommonTools.CreateXmlReader(filesManager, ps3OpenScreenrequest, true, true, true,
                    Path.Combine(filesManager.DataFolderAbsolutePath, "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/HMI/OpenScreenInEmbbeddedWindowArgs.xsd"));
                rootNodeName = "OpenScreenInEmbbeddedWindowArgs";
            }
            else
            {
                openScreenReader = CommonTools.CreateXmlReader(filesManager, ps3OpenScreenrequest, true, true, true, 
                    Path.Combine(filesManager.DataFolderAbsolutePath, "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/HMI/OpenScreenInModalWindowArgs.xsd"));
                rootNodeName = "OpenScreenInModalWindowArgs";
            }

            // FDT Function call
            StringBuilder fdtOpenScreenBuffer = new StringBuilder();            
            XmlWriter FdtOpenScreenWr = Writing.CreateXmlWriter(true, fdtOpenScreenBuffer);

            // Prepare namespaces in the header
            Dictionary<string, string> namespaces = new Dictionary<string,string>();
            // Declaring the func, appId and ops prefixes in the header lets the
            // namespace-qualified attributes and the ApplicationId child below reuse those
            // prefixes instead of getting generated ones.
            namespaces.Add(NS_FUNCTION_PREFIX, NS_FUNCTION_NAMESPACE);
            namespaces.Add(NS_APPLICATION_ID_PREFIX, NS_APPLICATION_ID_NAMESPACE);
            namespaces.Add(NS_OPERATION_PHASE_PREFIX, NS_OPERATION_PHASE_NAMESPACE);
            
            
            Writing.StartBuffer(FdtOpenScreenWr, "FDT",
                "x-schema:DTMFunctionCallSchema.xml",
                namespaces);
            // < FDTFunctionCall >
            FdtOpenScreenWr.WriteStartElement("FDTFunctionCall");
            // sets the fdt functionId
            openScreenReader.ReadToFollowing(rootNodeName);
            // If ReadToFollowing finds no root element, the reader ends up past the content and
            // GetAttribute returns null. In that case a null functionId is handed to the writer.
            String funcId = openScreenReader.GetAttribute("functionId");
            FdtOpenScreenWr.WriteAttributeString("functionId", NS_FUNCTION_NAMESPACE, funcId);
            // sets the fdt operationphase for non standard functions
            String operationPhase = openScreenReader.GetAttribute("operationPhase");
            // operationPhase is optional in the input and is written only when present.
            if (operationPhase != null)
            {
                FdtOpenScreenWr.WriteAttributeString("operationPhase", NS_OPERATION_PHASE_NAMESPACE, operationPhase);
            }
            // sets the dtm applicationId for standard functions
            bool hasField= openScreenReader.MoveToAttribute("applicationId");
            if (hasField == true)
            {
                AddAppIdNode(FdtOpenScreenWr, openScreenReader.Value);
                openScreenReader.MoveToElement();
            }

            // </ FDTFunctionCall >
            FdtOpenScreenWr.WriteEndElement();

            openScreenReader.Close();

            // The writer is closed before the buffer is read so that all pending output has been
            // flushed into the StringBuilder.
            Writing.CloseBuffer(FdtOpenScreenWr);
            FdtOpenScreenWr.Close();

            result = fdtOpenScreenBuffer.ToString();
            return result;
        }

        /// <summary>
        /// Builds an FDTUserMessage from the PS3 message-box arguments. Header, button, icon and
        /// title attributes are copied with FDT value prefixes, and each text line is copied as a
        /// child element.
        /// </summary>
        private string GetFdtOpenScreenMessageRequest(string ps3OpenScreenMessage)
        {
            string result = null;
            XmlReader openScreenMessageReader;
            string rootNodeName;


            openScreenMessageReader = CommonTools.CreateXmlReader(filesManager, ps3OpenScreenMessage, true, true, true, 
                Path.Combine(filesManager.DataFolderAbsolutePath, "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/HMI/OpenScreenMessageInModalWindowArgs.xsd"));
            rootNodeName = "OpenScreenMessageInModalWindowArgs";

            // FDT Function call
            StringBuilder fdtOpenScreenMessageBuffer = new StringBuilder();            
            XmlWriter FdtOpenScreenMessageWr = Writing.CreateXmlWriter(true, fdtOpenScreenMessageBuffer);

            // Only the fdt data-types namespace is declared here. The fdt-prefixed TextLine
            // attributes rely on this declaration.
            KeyValuePair<string, string> namespaceFragment = new KeyValuePair<string, string>(NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);
            
            Writing.StartBuffer(FdtOpenScreenMessageWr, "FDT",
                "x-schema:FDTUserMessageSchema.xml",
                new KeyValuePair<string,string>[] { namespaceFragment});

            FdtOpenScreenMessageWr.WriteStartElement("FDTUserMessage");

            openScreenMessageReader.ReadToFollowing(rootNodeName);

            // FDT message values are the PS3 value with a prefix, so an iconType of "Error"
            // becomes "messageError". A missing attribute yields just "message", because a null
            // string concatenates as empty.
            String messageType = openScreenMessageReader.GetAttribute("iconType");
            // FDT ids begins did 'message'
            FdtOpenScreenMessageWr.WriteAttributeString("messageType", "message" + messageType);

            // Same prefixing scheme for buttons: a buttonsList of "OkCancel" becomes
            // "buttonsOkCancel".
            String buttonList = openScreenMessageReader.GetAttribute("buttonsList");
            FdtOpenScreenMessageWr.WriteAttributeString("messageButtons", "buttons" + buttonList);

            // The default button uses the singular prefix, so "Ok" becomes "buttonOk".
            String defaultButton = openScreenMessageReader.GetAttribute("defaultButton");
            FdtOpenScreenMessageWr.WriteAttributeString("messageDefault", "button" + defaultButton);

            String title = openScreenMessageReader.GetAttribute("title");
            FdtOpenScreenMessageWr.WriteAttributeString("title", title);

            // ReadToFollowing scans forward in document order, so every TextLine after the root,
            // at any depth, becomes one output TextLine in the same order. With no TextLine
            // elements, FDTUserMessage is written without children.
            while (openScreenMessageReader.ReadToFollowing("TextLine"))
            {
                FdtOpenScreenMessageWr.WriteStartElement("TextLine");
                    string text = openScreenMessageReader.GetAttribute("value");
                    {
                        // FDT TextLine are fdt:strings
                        FdtOpenScreenMessageWr.WriteAttributeString(NS_FDT_PREFIX, "string", null, text);
                    }
                FdtOpenScreenMessageWr.WriteEndElement();
            }
            FdtOpenScreenMessageWr.WriteEndElement();

            openScreenMessageReader.Close();

            Writing.CloseBuffer(FdtOpenScreenMessageWr);
            FdtOpenScreenMessageWr.Close();

            result = fdtOpenScreenMessageBuffer.ToString();
            return result;
        }
        #endregion


    #region Convertors for consumedinterface
        // SystemGUILabel to SetSystemGuiLabelArgs
        private static string FromFdtDtmSystemGUILabel(IList<string> inputData)
        {
            // Converts an FDT SystemGuiLabel document into SetSystemGuiLabelArgs with a single
            // label attribute. Any input count other than one goes to _ThrowError.
            string result = null;

            if (inputData.Count != 1)
            {
                CoreManager._ThrowError((int)FunctionsExceptionId.BadArgument, "The inputData must only contain the SystemGUILabel.");
            }
            else
            {
                StringBuilder setSystemGuiLabelArgsBuffer = new StringBuilder();
                // This direction writes a bare element without StartBuffer, so the PS3 output
                // carries no namespace header.
                XmlWriter inputwriter = Writing.CreateXmlWriter(true, setSystemGuiLabelArgsBuffer);
                inputwriter.WriteStartElement("SetSystemGuiLabelArgs");
                
                XmlReader rd = CommonTools.CreateXmlReader(inputData[0], true, true, true);
                rd.ReadToFollowing("SystemGuiLabel");

                // The attribute is looked up by local name and namespace URI, so it matches
                // whatever prefix the input binds to _NS_FDT_DATATYPES_SCHEMA.
                String guiLabel = rd.GetAttribute("systemGuiLabel", _NS_FDT_DATATYPES_SCHEMA);

                rd.Close();

                inputwriter.WriteAttributeString("label", guiLabel);

                inputwriter.WriteEndElement();

                inputwriter.Close();

                result = setSystemGuiLabelArgsBuffer.ToString();
            }


            return result;
        }
        /// <summary>
        /// Converts the PS3 GetFunctionsRet tree into an FDT functions document. The root carries
        /// defaultFunctionId, and each top-level Functions group is rewritten recursively by
        /// WriteFunctions.
        /// </summary>
        private string FromPS3ToFdtFunction(IList<string> inputData)
        {
            KeyValuePair<string, string> fdtNamespace = new KeyValuePair<string, string>(NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);
            KeyValuePair<string, string> namespaceFragment = new KeyValuePair<string, string>(NS_APPLICATION_ID_PREFIX, NS_APPLICATION_ID_NAMESPACE);
            string result = null;

            if (inputData.Count != 1)
            {
                CoreManager._ThrowError((int)FunctionsExceptionId.BadArgument, "The inputData must contain one argument : the functions in the ps3 format.");
            }
            else
            {
                XmlReader reader = CommonTools.CreateXmlReader(filesManager, inputData[0], true, true, true, 
                    Path.Combine(filesManager.DataFolderAbsolutePath, "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/GetFunctionsRet.xsd"));
                // The reader is positioned on ProvidedFunctions so that the following attribute
                // copy reads defaultFunctionId from that element.
                reader.ReadToFollowing("ProvidedFunctions");


                StringBuilder outputBuffer = new StringBuilder();
                XmlWriter outputwriter = Writing.CreateXmlWriter(true, outputBuffer);

                // Declares the fdt data-types and appId namespaces on the FDT root. The unprefixed
                // name and ApplicationId writes further down resolve against these declarations.
                Writing.StartBuffer(outputwriter, "FDT", NS_FUNCTION_NAMESPACE, fdtNamespace, namespaceFragment);
                Writing.CopyAnAttributeIfExists(reader, outputwriter, "defaultFunctionId", "defaultFunctionId");

                // Each Functions element the outer reader reaches is passed to WriteFunctions as a
                // subtree. The subtree reader advances the same underlying reader, so nested
                // groups are written once, through the recursion, and are not revisited by this
                // loop.
                while (reader.Read())
                {
                    if (reader.Name == "Functions")
                    {
                        WriteFunctions(reader.ReadSubtree(), outputwriter);
                    }
                    
                }

                // </FDT>
                outputwriter.WriteEndElement();

                // Closing the writer flushes it before the buffer is turned into the result
                // string.
                outputwriter.Close();

                result = outputBuffer.ToString();
            }


            return result;
        }

        /// <summary>
        /// Rewrites one Functions group and everything inside it. The first Read moves the subtree
        /// reader from its initial state onto the Functions element, so the attributes that follow
        /// are read from that element. Nested Functions and StandardFunctions recurse, so input
        /// nesting depth is preserved in the output.
        /// </summary>
        private void WriteFunctions(XmlReader inputReader, XmlWriter outputWriter)
        {
            // Each row pairs an input attribute name with the output name handed to
            // _CopyAttributes.
            string[,] attributesConverter = { { "label", "label" }, { "help", "help" } };

            inputReader.Read();
            //skip functionsnode
            outputWriter.WriteStartElement("Functions");
            _CopyAttributes(inputReader, outputWriter, attributesConverter);
            string name = inputReader.GetAttribute("name");
            // The name is written in the data-types namespace, and the writer picks the fdt prefix
            // declared on the root.
            outputWriter.WriteAttributeString("name", _NS_FDT_DATATYPES_SCHEMA, name);


            // Start elements whose names are not listed fall through the switch. The loop keeps
            // reading into their children, so a listed element nested inside an unlisted one is
            // still converted.
            while (inputReader.Read())
            {
                if (inputReader.IsStartElement())
                {
                    switch (inputReader.Name)
                    {
                        case "Status":
                            WriteStatus(inputReader.ReadSubtree(), outputWriter);
                            break;
                        case "Function":
                            WriteFunction(inputReader.ReadSubtree(), outputWriter);
                            break;
                        case "StandardFunction":
                            WriteStdFunction(inputReader.ReadSubtree(),  outputWriter);
                            break;
                        case "Functions":
                            WriteFunctions(inputReader.ReadSubtree(), outputWriter);
                            break;
                        case "StandardFunctions":
                            WriteStdFunctions(inputReader.ReadSubtree(), outputWriter);
                            break;

                    }
                }

            }
            outputWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes one Status element from the current element only, copying the four flags. It also
        /// passes the enabled value to Writing.WriteAsBooleanAttribute under the output name
        /// toggle. Children of Status are not read.
        /// </summary>
        private static void WriteStatus(XmlReader reader, XmlWriter writer)
        {
            string[,] attributesConverter = { { "checked", "checked" }, { "enabled", "enabled" }, { "hidden", "hidden" }, { "separator", "separator" } };
            reader.Read();

            writer.WriteStartElement("Status");
            _CopyAttributes(reader, writer, attributesConverter);
            String enabled = reader.GetAttribute("enabled");
            Writing.WriteAsBooleanAttribute(writer, enabled, "toggle");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one Function entry. The first table goes through _CopyAttributes and the second
        /// (hasGUI, printable, resizable) through _CopyAttributesIfExist. Only Icon and Status
        /// children are converted.
        /// </summary>
        private static void WriteFunction(XmlReader reader, XmlWriter writer)
        {
            string[,] attributesConverter = { { "label", "label" }, { "help", "help" }, { "functionId", "functionId" } };
            string[,] attributesConverter2 = { { "hasGUI", "hasGUI" }, { "printable", "printable" }, { "resizable", "resizable" } };

            reader.Read();

            writer.WriteStartElement("Function");
            _CopyAttributes(reader, writer, attributesConverter);
            String name = reader.GetAttribute("name");
            writer.WriteAttributeString("name", _NS_FDT_DATATYPES_SCHEMA, name);

            _CopyAttributesIfExist(reader, writer, attributesConverter2);



            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        // Icon needs only its path attribute, so it is read in place without
                        // opening a subtree.
                        case "Icon":
                            String path = reader.GetAttribute("path");
                            WriteFdtIconElt(writer, path);
                            break;
                        case "Status":
                            WriteStatus(reader.ReadSubtree(), writer);
                            break;

                    }
                }

            }
            writer.WriteEndElement();
        }


        /// <summary>
        /// Writes one StandardFunction entry. Unlike WriteFunction, it copies no label, and its
        /// second table renames attributes: printable becomes printableStandardFunction and
        /// resizable becomes resizableStandardFunction. It also accepts ApplicationId children.
        /// </summary>
        private void WriteStdFunction(XmlReader reader, XmlWriter writer)
        {
            string[,] attributesConverter = { { "help", "help" }, { "functionId", "functionId" } };
            string[,] attributesConverter2 = { { "hasGUI", "hasGUI" }, { "printable", "printableStandardFunction" }, { "resizable", "resizableStandardFunction" } };

            reader.Read();

            writer.WriteStartElement("StandardFunction");
            _CopyAttributes(reader, writer, attributesConverter);
            String name = reader.GetAttribute("name");
            // Here the fdt prefix is given explicitly together with the namespace, rather than
            // leaving the writer to look it up.
            writer.WriteAttributeString(NS_FDT_PREFIX, "name", _NS_FDT_DATATYPES_SCHEMA, name);

            _CopyAttributesIfExist(reader, writer, attributesConverter2);


            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "Icon":
                            String path = reader.GetAttribute("path");
                            WriteFdtIconElt(writer,path);
                            break;
                        case "Status":
                            WriteStatus(reader.ReadSubtree(), writer);
                            break;
                        case "ApplicationId":
                            WriteApplicationId(reader.ReadSubtree(), writer);
                            break;

                    }
                }

            }
            writer.WriteEndElement();
        }

        private static void WriteFdtIconElt(XmlWriter writer, string iconPath)
        {
            writer.WriteStartElement("Icon");
            writer.WriteAttributeString("path", iconPath);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads applicationId from the ApplicationId element and writes it prefixed: an input of
        /// "X" is written as "fdtX". The literal "appId" prefix equals NS_APPLICATION_ID_PREFIX,
        /// which the root header declares.
        /// </summary>
        private void WriteApplicationId(XmlReader reader, XmlWriter writer)
        {
            reader.Read();
            String appId = reader.GetAttribute("applicationId");

            // application id
            appId = ConvertApplicationId(appId);
            writer.WriteStartElement("appId", "ApplicationId", NS_APPLICATION_ID_NAMESPACE);
            writer.WriteAttributeString("applicationId", appId);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one StandardFunctions group, copying help and the namespace-qualified name. Its
        /// children are dispatched to the same writers used elsewhere, so nested Functions groups
        /// switch back to WriteFunctions.
        /// </summary>
        private void WriteStdFunctions(XmlReader inputReader, XmlWriter outputWriter)
        {
            string[,] attributesConverter = { { "help", "help" } };
            inputReader.Read();

            outputWriter.WriteStartElement("StandardFunctions");
            _CopyAttributes(inputReader, outputWriter, attributesConverter);
            String name = inputReader.GetAttribute("name");
            outputWriter.WriteAttributeString("name", _NS_FDT_DATATYPES_SCHEMA, name);


            while (inputReader.Read())
            {
                if (inputReader.IsStartElement())
                {
                    switch (inputReader.Name)
                    {
                        case "ApplicationId":
                            WriteApplicationId(inputReader.ReadSubtree(), outputWriter);
                            break;
                        case "Status":
                            WriteStatus(inputReader.ReadSubtree(), outputWriter);
                            break;
                        case "Function":
                            WriteFunction(inputReader.ReadSubtree(), outputWriter);
                            break;
                        case "Functions":
                            WriteFunctions(inputReader.ReadSubtree(), outputWriter);
                            break;

                    }
                }

            }
            outputWriter.WriteEndElement();
        }

        /// <summary>
        /// Turns a plain boolean string into OpenScreenInEmbbeddedWindowRet. bool.Parse accepts
        /// "true" or "false" in any case with surrounding whitespace and throws FormatException on
        /// anything else. bool.ToString writes "True" or "False", so an input of " true " is
        /// emitted as "True".
        /// </summary>
        private static string FromFdtOpenEmbRet(IList<string> inputData)
        {
            string result = null;

            if (inputData.Count != 1)
            {
                CoreManager._ThrowError((int)FunctionsExceptionId.BadArgument, "");
            }
            else
            {
                StringBuilder outputBuffer = new StringBuilder();

                bool success = bool.Parse(inputData[0]);

                XmlWriter inputwriter = Writing.CreateXmlWriter(true, outputBuffer);
                inputwriter.WriteStartElement("OpenScreenInEmbbeddedWindowRet");
                inputwriter.WriteAttributeString("success", success.ToString());
                inputwriter.WriteEndElement();

                inputwriter.Close();

                result = outputBuffer.ToString();

            }
            return result;
        }

        /// <summary>
        /// Same as FromFdtOpenEmbRet, but for the modal window return element.
        /// </summary>
        private static string FromFdtOpenWinRet(IList<string> inputData)
        {
            string result = null;

            if (inputData.Count != 1)
            {
                CoreManager._ThrowError((int)FunctionsExceptionId.BadArgument, "");
            }
            else
            {
                StringBuilder outputBuffer = new StringBuilder();
                bool success = bool.Parse(inputData[0]);

                XmlWriter inputwriter = Writing.CreateXmlWriter(true, outputBuffer);
                inputwriter.WriteStartElement("OpenScreenInModalWindowRet");
                inputwriter.WriteAttributeString("success", success.ToString());
                inputwriter.WriteEndElement();

                inputwriter.Close();

                result = outputBuffer.ToString();
            }
            return result;
        }


        /// <summary>
        /// Reads the first input as an FDT user-message result and renames two attributes:
        /// resultMessage becomes result and resultStatus becomes status. An absent attribute gives
        /// null from GetAttribute.
        /// </summary>
        private static string FromFdtToPS3OpenMessageBoxRet(IList<string> inputData)
        {
            string result = null;

            StringBuilder openScreenMessageRetBuffer = new StringBuilder();

            XmlWriter openScreenMessageRetWr = Writing.CreateXmlWriter(true, openScreenMessageRetBuffer);

            openScreenMessageRetWr.WriteStartElement("OpenScreenMessageInModalWindowRet");

            XmlReader messageReader = CommonTools.CreateXmlReader(inputData[0], true, true, true);

            messageReader.ReadToFollowing("FDTUserMessage");

            String resultMessage = messageReader.GetAttribute("resultMessage");
            openScreenMessageRetWr.WriteAttributeString("result", resultMessage);

            String resultStatus = messageReader.GetAttribute("resultStatus");
            openScreenMessageRetWr.WriteAttributeString("status", resultStatus);

            openScreenMessageRetWr.WriteEndElement();

            openScreenMessageRetWr.Close();

            result = openScreenMessageRetBuffer.ToString();
            return result;
        }
        #endregion

    #region Convertors for types

        /// <summary>
        /// Maps an FDT function call onto InvokeFunctionArgs, reading only the first input string.
        /// </summary>
        private static string FromFdtInvokeFunction(IList<string> inputData)
        {
            string result;
            StringBuilder inputBuffer = new StringBuilder();

            XmlWriter inputWriter = Writing.CreateXmlWriter(true, inputBuffer);

            inputWriter.WriteStartElement("InvokeFunctionArgs");

            XmlReader inputReader = CommonTools.CreateXmlReader(inputData[0], true, true, true);
            inputReader.ReadToFollowing("FDTFunctionCall");

            // GetAttribute with a qualified name matches the prefix exactly as written in the
            // input. The function id is therefore found only when the input uses the "func"
            // prefix; another prefix bound to the same namespace gives null.
            String functionId = inputReader.GetAttribute(NS_FUNCTION_PREFIX + ":functionId");
            inputWriter.WriteAttributeString("functionId", functionId);

            // operationPhase is optional. It is looked up by its "ops"-prefixed name and written
            // without a prefix.
            Writing.CopyAnAttributeIfExists(inputReader, inputWriter, NS_OPERATION_PHASE_PREFIX + ":operationPhase", "operationPhase");
            inputWriter.WriteEndElement();

            inputWriter.Close();

            result = inputBuffer.ToString();
            return result;
        }


        /// <summary>
        /// Expects one FDT document and copies the unprefixed operationPhase attribute of its FDT
        /// root into GetFunctionsArgs. Any other input count goes to _ThrowError.
        /// </summary>
        private static string FromFdtGetFunctionsArg(IList<string> inputData)
        {
            string result = null;

            if (inputData.Count != 1)
            {
                CoreManager._ThrowError((int)FunctionsExceptionId.BadArgument, "inputData is not in the correct format.");
            }
            else
            {
                StringBuilder outputBuffer = new StringBuilder();

                XmlWriter inputwriter = Writing.CreateXmlWriter(true, outputBuffer);
                inputwriter.WriteStartElement("GetFunctionsArgs");

                XmlReader rd = CommonTools.CreateXmlReader(inputData[0], true, true, true);
                rd.ReadToFollowing("FDT");

                String operationPhase = rd.GetAttribute("operationPhase");

                rd.Close();


                inputwriter.WriteAttributeString("operationPhase", operationPhase);

                inputwriter.WriteEndElement();

                inputwriter.Close();

                result = outputBuffer.ToString();
            }

            return result;
        }

        /// <summary>
        /// The single input string is written as the enabled attribute unchanged, with no parsing.
        /// Unlike the bool.Parse converters, "true" stays "true" and unrecognised text passes
        /// through as is.
        /// </summary>
        private static string FromFdtPrivateDialogEnabledArg(IList<string> inputData)
        {
            string result = null;

            if (inputData.Count != 1)
            {
                CoreManager._ThrowError((int)FunctionsExceptionId.BadArgument, "inputData is not in the correct format.");
            }
            else
            {
                StringBuilder outputBuffer = new StringBuilder();

                XmlWriter inputwriter = Writing.CreateXmlWriter(true, outputBuffer);
                inputwriter.WriteStartElement("EnablePrivateDialogArgs");
                inputwriter.WriteAttributeString("enabled", inputData[0]);

                inputwriter.WriteEndElement();

                inputwriter.Close();

                result = outputBuffer.ToString();

            }


            return result;
        }
        #endregion


    }
}
