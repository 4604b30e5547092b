/*
 * Checks the XML writing helpers: attributes are copied from a reader positioned on an element
 * into a buffered writer, and the text is read back with the reading helpers. The reader must be
 * on the source element before any copy, and the buffer must be closed before its text is read.
 * The second test shows that missing mandatory attributes and elements throw XmlException.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Tools.Xml;
using Xunit;

namespace ToolsXml.Tests
{
    public class WritingReadingTests
    {
        [Fact]
        public void WrittenBufferIsReadBack()
        {
            XmlReader source = Reading.CreateXmlReader("<In on=\"True\" off=\"false\" n=\"7\"/>", true, true, true);
            Reading.ReadToMandatoryElement(source, "In");

            StringBuilder buffer = new StringBuilder();
            XmlWriter writer = Writing.CreateXmlWriter(true, true, buffer);
            // The extra pair declares a namespace prefix on the root, which reads back as the
            // xmlns:p attribute.
            Writing.StartBuffer(writer, "Out", "urn:out", new KeyValuePair<string, string>("p", "urn:p"));
            // Boolean values are normalised on copy: True becomes 1 and false becomes 0, as the
            // reads below show.
            Writing.CopyAnAttribute(source, writer, "on", "a");
            Writing.CopyAnAttribute(source, writer, "off", "b");
            Writing.CopyAnAttributeIfExists(source, writer, "n", "c");
            // CopyAnAttributeIfExists writes nothing for a missing source attribute, so d is
            // absent and reads back as null.
            Writing.CopyAnAttributeIfExists(source, writer, "missing", "d");
            Writing.CloseBuffer(writer);

            string xml = buffer.ToString();
            Assert.Equal("1", Reading.GetAttributeValueOfFollowing(xml, null, "Out", "a"));
            Assert.Equal("0", Reading.GetAttributeValueOfFollowing(xml, null, "Out", "b"));
            Assert.Equal("7", Reading.GetAttributeValueOfFollowing(xml, null, "Out", "c"));
            Assert.Null(Reading.GetAttributeValueOfFollowing(xml, null, "Out", "d"));
            Assert.Equal("urn:p", Reading.GetAttributeValueOfFollowing(xml, null, "Out", "xmlns:p"));
            // With these writer settings no XML declaration is written.
            Assert.DoesNotContain("<?xml", xml);
        }

        [Fact]
        public void MissingMandatoryPartsThrow()
        {
            XmlReader source = Reading.CreateXmlReader("<In a=\"1\"/>", true, true, true);
            Reading.ReadToMandatoryElement(source, "In");
            XmlWriter writer = Writing.CreateXmlWriter(false, false, new StringBuilder());
            Writing.StartBuffer(writer, "Out");

            // CopyAnAttribute throws when the source attribute is missing, unlike its IfExists
            // variant.
            Assert.Throws<XmlException>(() => Writing.CopyAnAttribute(source, writer, "b", "b"));
            Assert.Throws<XmlException>(() => Reading.ReadToMandatoryElement(source, "Nowhere"));
            // GetAttributeValueOfFollowing throws when the named element is absent, whereas it
            // returns null for a missing attribute.
            Assert.Throws<XmlException>(() => Reading.GetAttributeValueOfFollowing("<In/>", null, "Out", "a"));
        }
    }
}
