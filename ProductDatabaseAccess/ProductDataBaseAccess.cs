/*
 * Reads and writes a product database as flat XML, turning the Property elements into a dictionary
 * from key to value and back. Reading moves the reader forward from wherever it currently stands.
 * Writing builds an indented fragment with no XML declaration, under one root element.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace ProductDatabaseAccess
{
    /// <summary>
    /// A product database file (*.ps3db) holds properties, each a key path such as
    /// "Demo\Languages\1033" and a text value:
    /// &lt;ProductDataBase&gt;&lt;Property key="..."&gt;value&lt;/Property&gt;...&lt;/ProductDataBase&gt;.
    /// </summary>
    public static class ProductDataBaseAccess
    {
        private const string _ROOT_ELEMENT_NAME = "ProductDataBase";
        private const string _PROPERTY_ELEMENT_NAME = "Property";
        private const string _KEY_ATTRIBUTE_NAME = "key";

        /// <summary>
        /// Reads every property of the file into key/value pairs; a key read twice keeps its last
        /// value.
        /// </summary>
        public static Dictionary<string, string> RetrievePropertiesAndValuesFromXmlReader(XmlReader reader)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            // Skips everything before the first Property element; if there is none, the reader
            // ends at end of file, the loop never runs and the dictionary comes back empty.
            reader.ReadToFollowing(_PROPERTY_ELEMENT_NAME);
            while (reader.NodeType == XmlNodeType.Element && reader.Name == _PROPERTY_ELEMENT_NAME)
            {
                string key = reader.GetAttribute(_KEY_ATTRIBUTE_NAME);
                // ReadElementContentAsString moves past the end tag, and it throws if the Property
                // holds child elements.
                properties[key] = reader.ReadElementContentAsString();
                // Skips whitespace between elements so that the loop condition sees the next
                // Property element; the closing root tag ends the loop.
                reader.MoveToContent();
            }
            return properties;
        }

        public static string WritePropertiesToXML(Dictionary<string, string> properties)
        {
            StringBuilder output = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(output, settings))
            {
                writer.WriteStartElement(_ROOT_ELEMENT_NAME);
                // Properties are written in the dictionary's enumeration order, which need not
                // match the order they were inserted in.
                foreach (KeyValuePair<string, string> property in properties)
                {
                    writer.WriteStartElement(_PROPERTY_ELEMENT_NAME);
                    writer.WriteAttributeString(_KEY_ATTRIBUTE_NAME, property.Key);
                    writer.WriteString(property.Value);
                    writer.WriteEndElement();
                }
                // Disposing the writer at the end of the using block flushes it into output, so
                // output is read only after the block.
                writer.WriteEndElement();
            }
            return output.ToString();
        }
    }
}
