/*
 * Checks that a contextual node reader hands each direct child element to the reader registered
 * for its name and skips the rest. ListReader registers an ItemReader by name, collects each
 * child's end-read result into its context list and returns the count. The input puts a nested
 * Item, an Other element, text and a comment in the way; only the two top-level Items should reach
 * the list.
 */
using System.Collections.Generic;
using System.Xml;
using Tools.Xml;
using Xunit;

namespace ToolsXml.Tests
{
    public class CustomNodeReaderTests
    {
        /// <summary>
        /// Reads the v attribute of an Item root and returns it as its end-read data.
        /// </summary>
        private class ItemReader : CustomNodeReader
        {
            private string value;
            public ItemReader() : base("Item") { }
            protected override void ReadRoot() { value = GetAttributeValue("v"); }
            protected override object EndRead() { return value; }
        }

        private class ListReader : CustomNodeContextualReader<List<string>>
        {
            public ListReader(List<string> context) : base("List", context)
            {
                RegisterChildReader(new StaticReaderProviderFromName(new ItemReader(), "Item"));
                // A provider that asks for no check never matches.
                RegisterChildReader(new StaticReaderProvider(new ItemReader()));
            }
            protected override void ChildEndRead(IReaderProvider readerProvider, object childEndReadData)
            {
                // Each child's end-read data is the string ItemReader returned, so the cast holds
                // for every registered reader here.
                Context.Add((string)childEndReadData);
            }
            protected override object EndRead() { return Context.Count; }
        }

        [Fact]
        public void EachChildElementGoesToItsReaderAndOthersAreSkipped()
        {
            XmlReader xml = Reading.CreateXmlReader(
                "<?xml version=\"1.0\"?><!-- c --><List><Item v=\"1\"><Item v=\"nested\"/></Item><Other v=\"x\"/>text<Item v=\"2\"/></List>",
                true, true, true);
            List<string> read = new List<string>();

            object result = new ListReader(read).Read(xml);

            // The nested Item, Other and the text add nothing, so the list gets only 1 and 2, and
            // EndRead returns its count, 2.
            Assert.Equal(new[] { "1", "2" }, read);
            Assert.Equal(2, result);
        }
    }
}
