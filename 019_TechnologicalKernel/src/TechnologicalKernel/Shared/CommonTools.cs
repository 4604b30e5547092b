namespace TechnologicalKernel.Shared
{
    using System;
    using global::CommonTools.IO;
    using System.Diagnostics;
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;
    using System.Reflection;
    using System.Text;
    using System.Collections.Generic;

    /// <summary>
    /// Contains static methods used by the whole classes of the assembly.
    /// </summary>
    public static class CommonTools
    {
        /// <summary>
        /// Loads the assembly at assemblyPath, or reuses it if the current AppDomain already holds
        /// it, and returns a new instance of the first non-abstract type implementing the interface
        /// typeToLoad. The return is null when no type matches. typeToLoad must be an interface,
        /// because matching goes through GetInterface on its full name.
        /// </summary>
        public static object InstanciateByReflection(string assemblyPath, Type typeToLoad)
        {
            Debug.Assert(typeToLoad != null);
            Debug.Assert(assemblyPath != null);

            Assembly assembly = null;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            // A missing file fails here with FileNotFoundException, before any load is attempted.
            if (!File.Exists(assemblyPath))
            {
                throw new FileNotFoundException("Unable to find the assembly to load.");
            }
            else
            {
                // Reusing an already-loaded assembly keeps one copy of each plugin type in the
                // domain, so casts against types from that assembly still succeed. The path
                // comparison is exact and case-sensitive, so the same file given under another
                // spelling is loaded again through LoadFrom.
                foreach (Assembly ass in assemblies)
                {
                    // Location throws for dynamic assemblies; such entries are skipped so the
                    // search can go on.
                    try
                    {
                        if (ass.Location.Equals(assemblyPath))
                        {
                            assembly = ass;
                            break;
                        }
                    }
                    catch
                    {
                    }
                }

                if (assembly == null)
                {
                    assembly = Assembly.LoadFrom(assemblyPath);
                }
            }

            Type[] types = null;
            types = assembly.GetTypes();

            object objectToInstanciate = null;
            // Only the first match in GetTypes order is instantiated, so a plugin assembly should
            // hold a single implementation. CreateInstance uses the public parameterless
            // constructor.
            foreach (Type typeInAssembly in types)
            {
                if (typeInAssembly.GetInterface(typeToLoad.FullName) != null && !typeInAssembly.IsAbstract)
                {
                    objectToInstanciate = assembly.CreateInstance(typeInAssembly.FullName);
                    break;
                }
            }

            return objectToInstanciate;
        }

        /// <summary>
        /// Builds a reader over an in-memory XML string. This overload takes schema paths but never
        /// validates against them.
        /// </summary>
        public static XmlReader CreateXmlReader(string xmlBuffer, bool ignoreComments, bool ignoreWhiteSpace, bool ignoreProcessingInstruction, params string[] absolutSchemaPath)
        {
            Debug.Assert(xmlBuffer != null);
            Debug.Assert(xmlBuffer != string.Empty);

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = ignoreComments;
            settings.IgnoreWhitespace = ignoreWhiteSpace;
            settings.IgnoreProcessingInstructions = ignoreProcessingInstruction;

            StringReader sr = new StringReader(xmlBuffer);
            XmlReader reader = XmlReader.Create(sr, settings);

            return reader;
        }

        /// <summary>
        /// Schemas are applied only when filesManager is non-null and its data folder is not
        /// zipped. Otherwise the reader does not validate.
        /// </summary>
        public static XmlReader CreateXmlReader(FilesManager filesManager, string xmlBuffer, bool ignoreComments, bool ignoreWhiteSpace, bool ignoreProcessingInstruction, params string[] absolutSchemaPath)
        {
            Debug.Assert(xmlBuffer != null);
            Debug.Assert(xmlBuffer != string.Empty);

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = ignoreComments;
            settings.IgnoreWhitespace = ignoreWhiteSpace;
            settings.IgnoreProcessingInstructions = ignoreProcessingInstruction;

            if (absolutSchemaPath != null && filesManager != null && !filesManager.DataFolderZipped)
            {
                foreach (string schemaPath in absolutSchemaPath)
                {
                    // A null target namespace makes the schema set take the namespace declared
                    // inside each schema file.
                    settings.Schemas.Add(null, schemaPath);
                }

                // Because a handler is attached, validation errors go to the handler instead of
                // being thrown, and reading carries on.
                settings.ValidationEventHandler += new ValidationEventHandler(OnSchemaValidationFailled);
                settings.ValidationType = ValidationType.Schema;
            }

            StringReader sr = new StringReader(xmlBuffer);
            XmlReader reader = XmlReader.Create(sr, settings);

            return reader;
        }

        /// <summary>
        /// Validation here depends only on fdtSchema, not on whether the data folder is zipped.
        /// </summary>
        public static XmlReader CreateXmlReader(bool fdtSchema, string xmlBuffer, bool ignoreComments, bool ignoreWhiteSpace, bool ignoreProcessingInstruction, params string[] absolutSchemaPath)
        {
            Debug.Assert(xmlBuffer != null);
            Debug.Assert(xmlBuffer != string.Empty);

            XmlReaderSettings settings = new XmlReaderSettings()
                                                    {
                                                        IgnoreComments = ignoreComments,
                                                        IgnoreWhitespace = ignoreWhiteSpace,
                                                        IgnoreProcessingInstructions = ignoreProcessingInstruction
                                                    };

            if (absolutSchemaPath != null && fdtSchema)
            {
                foreach (string schemaPath in absolutSchemaPath)
                {
                    settings.Schemas.Add(null, schemaPath);
                }

                settings.ValidationEventHandler += new ValidationEventHandler(OnSchemaValidationFailled);
                settings.ValidationType = ValidationType.Schema;
            }

            StringReader sr = new StringReader(xmlBuffer);
            XmlReader reader = XmlReader.Create(sr, settings);

            return reader;
        }

        /// <summary>
        /// Receives every validation warning and error from the readers above and does nothing with
        /// them.
        /// </summary>
        private static void OnSchemaValidationFailled(object sender, ValidationEventArgs e)
        {
        }

        /// <summary>
        /// Same as the FilesManager overload, except that processing instructions are always
        /// ignored and validation events go to the caller's handler.
        /// </summary>
        public static XmlReader CreateXmlReader(FilesManager filesManager, string xmlBuffer, bool ignoreComments, bool ignoreWhiteSpace, ValidationEventHandler validationHandler, params string[] absolutSchemaPath)
        {
            Debug.Assert(xmlBuffer != null);
            Debug.Assert(xmlBuffer != string.Empty);

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = ignoreComments;
            settings.IgnoreWhitespace = ignoreWhiteSpace;
            settings.IgnoreProcessingInstructions = true;

            if (absolutSchemaPath != null && filesManager != null && !filesManager.DataFolderZipped)
            {
                foreach (string schemaPath in absolutSchemaPath)
                {
                    settings.Schemas.Add(null, schemaPath);
                }

                settings.ValidationEventHandler += validationHandler;
                settings.ValidationType = ValidationType.Schema;
            }

            StringReader sr = new StringReader(xmlBuffer);
            XmlReader reader = XmlReader.Create(sr, settings);

            return reader;
        }

        /// <summary>
        /// The declaration is omitted, so StartBuffer's WriteStartDocument adds no prolog to the
        /// output text.
        /// </summary>
        public static XmlWriter CreateXmlWriter(bool indent, StringBuilder output)
        {
            Debug.Assert(output != null);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = indent;
            settings.OmitXmlDeclaration = true;

            XmlWriter writer = XmlWriter.Create(output, settings);

            return writer;
        }

        /// <summary>
        /// Copies the attribute under its new name, normalising booleans to "0"/"1". Nothing is
        /// written when the attribute is absent. On return the reader is back on the owner element.
        /// </summary>
        public static void CopyAnAttributeIfExists(XmlReader inputReader, XmlWriter outputWriter, string inputAttName, string outputAttName)
        {
            Debug.Assert(inputReader != null);
            Debug.Assert(outputWriter != null);
            Debug.Assert(inputAttName != null);
            Debug.Assert(inputAttName != string.Empty);
            Debug.Assert(outputAttName != null);
            Debug.Assert(outputAttName != string.Empty);

            string attValue;
            bool haveAttribute = inputReader.MoveToAttribute(inputAttName);

            if (haveAttribute)
            {
                attValue = inputReader.Value;

                //// REQ-INFO-ZIP-003 - frame 470
                //// The tool “ProjectGenerator” shall alter the value of the Boolean attributes equal to value “true” or “false”, into  the binary type meaning “0” or “1”.

                if (string.Equals(attValue, "true", StringComparison.InvariantCultureIgnoreCase) || string.Equals(attValue, "false", StringComparison.InvariantCultureIgnoreCase))
                {
                    // ValueType is bool only when schema validation typed the attribute; this
                    // branch just logs an untyped boolean text.
                    if (inputReader.ValueType != typeof(bool))
                    {
                        Debug.WriteLine("ZIP=====Value Is boolean but type is not Boolean");
                    }
                }

                // Either a schema-typed bool or the literal text true/false (any case) is
                // converted, e.g. "True" becomes "1" and "FALSE" becomes "0".
                if (inputReader.ValueType == typeof(bool) || string.Equals(attValue, "true", StringComparison.InvariantCultureIgnoreCase) || string.Equals(attValue, "false", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Values already written as 0 or 1 pass through unchanged, since bool.Parse
                    // would reject them.
                    if (attValue != "0" && attValue != "1")
                    {////some are expressed with a 0 and 1

                        bool parsedBool = bool.Parse(attValue);

                        if (parsedBool)
                        {
                            attValue = "1";
                        }
                        else
                        {
                            attValue = "0";
                        }
                    }
                }

                outputWriter.WriteAttributeString(outputAttName, attValue);
                // Returns the reader from the attribute to its element so that later
                // ReadToFollowing calls and other attribute reads start from the element.
                inputReader.MoveToElement();
            }
        }

        /// <summary>
        /// Same conversion as CopyAnAttributeIfExists, but a missing attribute throws XmlException.
        /// </summary>
        public static void CopyAnAttribute(XmlReader inputReader, XmlWriter outputWriter, string inputAttName, string outputAttName)
        {
            Debug.Assert(inputReader != null);
            Debug.Assert(outputWriter != null);
            Debug.Assert(inputAttName != null);
            Debug.Assert(inputAttName != string.Empty);
            Debug.Assert(outputAttName != null);
            Debug.Assert(outputAttName != string.Empty);

            bool haveAttribute = inputReader.MoveToAttribute(inputAttName);

            //// REQ-INFO-ZIP-003 - frame 470
            //// The tool “ProjectGenerator” shall alter the value of the Boolean attributes equal to value “true” or “false”, into  the binary type meaning “0” or “1”.
            string attValue = inputReader.Value;

            if (string.Equals(attValue, "true", StringComparison.InvariantCultureIgnoreCase) || string.Equals(attValue, "false", StringComparison.InvariantCultureIgnoreCase))
            {
                if (inputReader.ValueType != typeof(bool))
                {
                    Debug.WriteLine("ZIP=====Value Is boolean but type is not Boolean");
                }
            }

            // The value above is read even when the move failed, but it is only used on this
            // branch.
            if (haveAttribute)
            {
                if (inputReader.ValueType == typeof(bool) || string.Equals(attValue, "true", StringComparison.InvariantCultureIgnoreCase) || string.Equals(attValue, "false", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (attValue != "0" && attValue != "1")
                    {////some are expressed with a 0 and 1

                        bool parsedBool = bool.Parse(attValue);

                        if (parsedBool)
                        {
                            attValue = "1";
                        }
                        else
                        {
                            attValue = "0";
                        }
                    }
                }

                outputWriter.WriteAttributeString(outputAttName, attValue);
                inputReader.MoveToElement();
            }
            else
            {
                throw new XmlException("Cannot reach the attribute '" + inputAttName + "'.");
            }
        }

        /// <summary>
        /// Reads the attribute as decimal text and writes it as one hex byte, e.g. "10" becomes
        /// "0A" and "255" becomes "FF". Values above 255 raise OverflowException, and non-numeric
        /// text raises FormatException.
        /// </summary>
        public static void CopyAnHexBinAttribute(XmlReader inputReader, XmlWriter outputWriter, string inputAttName, string outputAttName)
        {
            Debug.Assert(inputReader != null);
            Debug.Assert(outputWriter != null);
            Debug.Assert(inputAttName != null);
            Debug.Assert(inputAttName != string.Empty);
            Debug.Assert(outputAttName != null);
            Debug.Assert(outputAttName != string.Empty);

            string attValue = inputReader.GetAttribute(inputAttName);

            if (attValue != null)
            {////if the attribute has to be generated
                byte byteValue = Convert.ToByte(attValue);
                outputWriter.WriteStartAttribute(outputAttName);
                outputWriter.WriteBinHex(new byte[] { byteValue }, 0, 1);
                outputWriter.WriteEndAttribute();
            }
            else
            {
                throw new XmlException("Cannot reach the attribute '" + inputAttName + "'.");
            }
        }

        /// <summary>
        /// Opens the document and leaves the root element open for content. Each pair is written as
        /// xmlns:Key="Value". CloseBuffer must follow to close the root.
        /// </summary>
        public static void StartBuffer(XmlWriter writer, string rootName, string documentNameSpace, params KeyValuePair<string, string>[] namespaces)
        {
            Debug.Assert(writer != null);
            Debug.Assert(rootName != null);

            writer.WriteStartDocument();

            writer.WriteStartElement(rootName, documentNameSpace);
            if (namespaces != null)
            {
                foreach (KeyValuePair<string, string> ns in namespaces)
                {
                    Debug.Assert(ns.Key != null);

                    // A null key would fall through to a plain xmlns attribute, which is why the
                    // key is asserted.
                    writer.WriteAttributeString("xmlns", ns.Key, null, ns.Value);
                }
            }
        }

        public static void StartBuffer(XmlWriter writer, string rootName, string documentNameSpace, Dictionary<string, string> namespaces)
        {
            Debug.Assert(writer != null);
            Debug.Assert(rootName != null);

            writer.WriteStartDocument();

            writer.WriteStartElement(rootName, documentNameSpace);
            if (namespaces != null)
            {
                foreach (KeyValuePair<string, string> ns in namespaces)
                {
                    Debug.Assert(ns.Key != null);

                    writer.WriteAttributeString("xmlns", ns.Key, null, ns.Value);
                }
            }
        }

        /// <summary>
        /// Ends the root opened by StartBuffer, flushes and closes the writer. The writer cannot be
        /// written to afterwards.
        /// </summary>
        public static void CloseBuffer(XmlWriter writer)
        {
            Debug.Assert(writer != null);

            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Returns the attribute of the first element with that name, in document order. The return
        /// is null when the element exists but lacks the attribute, and XmlException is thrown when
        /// the element is absent.
        /// </summary>
        public static string GetAttributeValueOfFollowing(FilesManager filesManager, string xmlBuffer, string schemaPath, string elementName, string attributeName)
        {
            if (string.IsNullOrEmpty(xmlBuffer) || string.IsNullOrEmpty(elementName) || string.IsNullOrEmpty(attributeName))
            {
                throw new XmlException("TK.CommonTools.GetAttributeValueOfFollowing : string argument empty or null");
            }

            XmlReader reader = CreateXmlReader(filesManager, xmlBuffer, true, true, true, schemaPath);

            bool orderValid = false;
            orderValid = reader.ReadToFollowing(elementName);

            string value;
            if (orderValid)
            {
                value = reader.GetAttribute(attributeName);
            }
            else
            {
                throw new XmlException("Cannot get the '" + attributeName + "' attribute.");
            }

            return value;
        }

        /// <summary>
        /// Advances the reader to the next element with that name, anywhere below or after the
        /// current position. Throws when none remains.
        /// </summary>
        public static void ReadToMandatoryElement(XmlReader reader, string elementName)
        {
            Debug.Assert(reader != null);
            Debug.Assert(elementName != null);
            Debug.Assert(elementName != string.Empty);

            bool orderValid = reader.ReadToFollowing(elementName);
            if (!orderValid)
            {
                throw new XmlException("Cannot reach the element '" + elementName + "'.");
            }
        }

        public static void WriteAttributeIfSourceNotNull(string source, string attName, XmlWriter writer)
        {
            Debug.Assert(attName != null);
            Debug.Assert(attName != string.Empty);
            Debug.Assert(writer != null);

            ////value of the attribute can be null;
            if (source != null)
            {
                writer.WriteAttributeString(attName, source);
            }
        }

        public static void WriteMandatoryAttribute(string source, string attName, XmlWriter writer)
        {
            Debug.Assert(source != null);
            Debug.Assert(writer != null);
            Debug.Assert(attName != null);

            writer.WriteAttributeString(attName, source);
        }

        public static void WriteAsBooleanAttribute(XmlWriter outputWriter, string attributeValue, string attributeName)
        {
            outputWriter.WriteStartAttribute(attributeName);
            WriteAsBoolean(outputWriter, attributeValue);
            outputWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Writes "0" or "1" for a boolean given as 0/1 or true/false in any case. Any other text
        /// makes bool.Parse throw FormatException.
        /// </summary>
        public static void WriteAsBoolean(XmlWriter outputWriter, string attributeValue)
        {
            if (attributeValue != "0" && attributeValue != "1")
            {////some are true or false, others 0 and 1
                bool parsedBool = bool.Parse(attributeValue);

                if (parsedBool)
                {
                    attributeValue = "1";
                }
                else
                {
                    attributeValue = "0";
                }
            }

            outputWriter.WriteValue(attributeValue);
        }
        #region Error reporing

        /// <summary>
        /// Concatenates the messages and stack traces from the innermost exception outwards, so the
        /// root cause comes first. A null exception yields an empty string.
        /// </summary>
        public static string GetExceptionMessage(Exception exception)
        {
            string message = string.Empty;

            if (exception != null)
            {
                if (exception.InnerException != null)
                {
                    message += GetExceptionMessage(exception.InnerException);
                }

                message += Environment.NewLine + exception.Message + Environment.NewLine + exception.StackTrace;
            }

            return message;
        }
        #endregion
    }
}
