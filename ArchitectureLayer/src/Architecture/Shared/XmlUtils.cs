/*
 * Reads a required XML attribute and raises a schema validation error when the attribute is
 * missing or empty.
 */
using System;
using System.Xml;
using System.Xml.Schema;

namespace ArchitectureLayer.Architecture.Shared
{
    class XmlUtils
    {
        private const string _EXCEPTION_ELEMENT_ATTRIBUTE_NOT_SET = "%1 : attribute %2 not set";


        /// <summary>
        /// GetAttribute returns an empty string for an absent attribute, so both cases throw; the
        /// message puts the element's outer XML in place of %1 and the attribute name in place of
        /// %2.
        /// </summary>
        public static string GetSafeAttribute(XmlElement element, string attributeName) {
            string elementAttribute = element.GetAttribute(attributeName);
            if (elementAttribute.Equals(string.Empty)) {
                throw new XmlSchemaValidationException(_EXCEPTION_ELEMENT_ATTRIBUTE_NOT_SET.Replace("%1",element.OuterXml).Replace("%2", attributeName));
            }
            return elementAttribute;
        }
    }
}
