/*
 * Static helpers that build XML text in a StringBuilder and copy attributes from an XmlReader's
 * current element to an XmlWriter. The copy helpers and WriteAsBoolean rewrite "true"/"false" (in
 * any case) as "1"/"0", so booleans always come out as digits. StartBuffer opens the document and
 * its root element, and CloseBuffer closes both and closes the writer, so the two bracket the body
 * that callers write in between. The attribute copy helpers move the reader onto an attribute and
 * then back to its element, so the caller's reader is left on the element it was on.
 */
namespace Tools.Xml
{
    using System;
    using System.Diagnostics;
    using System.Xml;
    using System.Text;
    using System.Collections.Generic;

    /// <summary>
    /// Static helpers that build XML buffers: a writer over a StringBuilder, the document root, and
    /// attributes copied from a reader.
    /// </summary>
    public static class Writing
    {
        /// <summary>
        /// Omits the XML declaration. CANopenProtocol.GetParametersValues uses this overload to
        /// build its Params fragment.
        /// </summary>
        public static XmlWriter CreateXmlWriter(bool indent, StringBuilder output)
        {
            return CreateXmlWriter(true, indent, output);
        }

        public static XmlWriter CreateXmlWriter(bool omitXmlDeclaration, bool indent, StringBuilder output)
        {
            Debug.Assert(output != null);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = indent;
            settings.OmitXmlDeclaration = omitXmlDeclaration;

            return XmlWriter.Create(output, settings);
        }

        public static void CopyAnAttributeIfExists(XmlReader inputReader, XmlWriter outputWriter, string inputAttName, string outputAttName)
        {
            Debug.Assert(inputReader != null);
            Debug.Assert(outputWriter != null);
            Debug.Assert(inputAttName != null);
            Debug.Assert(inputAttName != string.Empty);
            Debug.Assert(outputAttName != null);
            Debug.Assert(outputAttName != string.Empty);

            string attValue;
            // When the attribute is absent, MoveToAttribute returns false and the reader stays
            // where it was; in that case nothing is written.
            bool haveAttribute = inputReader.MoveToAttribute(inputAttName);

            if (haveAttribute)
            {
                attValue = inputReader.Value;

                //// REQ-INFO-ZIP-003 - frame 470
                //// The tool “ProjectGenerator” shall alter the value of the Boolean attributes equal to value “true” or “false”, into  the binary type meaning “0” or “1”.

                if (string.Equals(attValue, "true", StringComparison.InvariantCultureIgnoreCase) || string.Equals(attValue, "false", StringComparison.InvariantCultureIgnoreCase))
                {
                    // This only traces a debug line when the text looks boolean but the reader
                    // does not type it as bool; the value is still converted below.
                    if (inputReader.ValueType != typeof(bool))
                    {
                        Debug.WriteLine("ZIP=====Value Is boolean but type is not Boolean");
                    }
                }

                // The value is converted when the reader types it as bool or when its text is
                // true/false in any case. For example, "TRUE" becomes "1" and "False" becomes "0".
                // A bool-typed "0" or "1" passes through unchanged.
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
                // Moving back to the element lets the caller read further attributes or the
                // content of the same element.
                inputReader.MoveToElement();
            }
        }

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

            if (haveAttribute)
            {
                // This is the same conversion as in CopyAnAttributeIfExists, for example "true"
                // becomes "1". It runs only once the attribute is known to exist.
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
                // Unlike CopyAnAttributeIfExists, a missing attribute here is an error rather than
                // a skip.
                throw new XmlException("Cannot reach the attribute '" + inputAttName + "'.");
            }
        }

        public static void CopyAnHexBinAttribute(XmlReader inputReader, XmlWriter outputWriter, string inputAttName, string outputAttName)
        {
            Debug.Assert(inputReader != null);
            Debug.Assert(outputWriter != null);
            Debug.Assert(inputAttName != null);
            Debug.Assert(inputAttName != string.Empty);
            Debug.Assert(outputAttName != null);
            Debug.Assert(outputAttName != string.Empty);

            // GetAttribute reads the value without moving the reader, so no MoveToElement is
            // needed afterwards.
            string attValue = inputReader.GetAttribute(inputAttName);

            if (attValue != null)
            {////if the attribute has to be generated
                // Convert.ToByte parses decimal text from 0 to 255. For example, "26" gives 0x1A,
                // which WriteBinHex writes as "1A". Text outside that range throws
                // OverflowException, and non-numeric text throws FormatException.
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
        /// documentNameSpace becomes the root's namespace, and each pair adds an xmlns:prefix
        /// declaration on the root, with the key as prefix and the value as URI. When no pairs are
        /// passed, params gives an empty array; the null check covers an explicit null.
        /// </summary>
        public static void StartBuffer(XmlWriter writer, string rootName, string documentNameSpace = null, params KeyValuePair<string, string>[] namespaces)
        {
            Debug.Assert(writer != null);
            Debug.Assert(rootName != null);

            // WriteStartDocument emits a declaration unless the writer's settings omit it, as the
            // two-argument CreateXmlWriter does.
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
        /// This works the same as the params overload but takes a dictionary. The xmlns attributes
        /// follow the dictionary's enumeration order.
        /// </summary>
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
        /// This ends the root opened by StartBuffer; WriteEndDocument then closes anything still
        /// open. Once closed, the writer cannot be reused, and the StringBuilder holds the finished
        /// text.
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
        /// Only null is skipped; an empty string still produces an empty attribute.
        /// </summary>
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
            // The assertions act only in debug builds, so in a release build nothing here stops a
            // null source.
            Debug.Assert(source != null);
            Debug.Assert(writer != null);
            Debug.Assert(attName != null);

            writer.WriteAttributeString(attName, source);
        }

        /// <summary>
        /// This wraps WriteAsBoolean in a start and end attribute, so the attribute's value is "0"
        /// or "1".
        /// </summary>
        public static void WriteAsBooleanAttribute(XmlWriter outputWriter, string attributeValue, string attributeName)
        {
            outputWriter.WriteStartAttribute(attributeName);
            WriteAsBoolean(outputWriter, attributeValue);
            outputWriter.WriteEndAttribute();
        }

        public static void WriteAsBoolean(XmlWriter outputWriter, string attributeValue)
        {
            // "0" and "1" pass through as they are. Any other value must parse with bool.Parse,
            // for example "True" becomes "1". Otherwise bool.Parse throws: FormatException for
            // other text, ArgumentNullException for null.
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

            // WriteValue escapes and writes the text into whatever is open, either the current
            // attribute or the element content.
            outputWriter.WriteValue(attributeValue);
        }
    }
}
