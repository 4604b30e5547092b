using System;
using System.Collections;
using System.Xml;

namespace LocalizationTools
{
    /// <summary>
    /// Contains usefull methods to manage xml documents
    /// </summary>
    internal class XmlUtils
    {
        public static XmlElement generateElement(XmlDocument generator, String name, string text, params string[] attrs)
        {
            if (generator == null)
                throw new ArgumentNullException("Generator can not be null");

            if (name == null || name.Trim().Length == 0)
                throw new ArgumentNullException("Element name can not be null or empty");

            // The pairs must come in even numbers, name then value; an odd count throws
            // ArgumentNullException even though the error is one of length.
            if (attrs != null && attrs.Length % 2 != 0)
                throw new ArgumentNullException("attrs param length must be odd");

            XmlElement result = generator.CreateElement(name);
            // A null attrs array passes the check above but fails here on GetEnumerator.
            IEnumerator enume = attrs.GetEnumerator();

            while (enume.MoveNext())
            {
                string key = (string)enume.Current;
                enume.MoveNext();
                string value = (string)enume.Current;
                result.SetAttribute(key, value);
            }

            // A null text leaves the element empty, which the definition items below rely on.
            if (text != null)
            {
                result.AppendChild(generator.CreateTextNode(text));
            }

            return result;
        }

        public static XmlAttribute generateAttribute(XmlDocument generator, string name, string value)
        {
            XmlAttribute result = generator.CreateAttribute(name);
            result.Value = value;
            return result;
        }

        /// <summary>
        /// Removes nodes from the Xmldocument based on a selection criteria
        /// </summary>
        /// <param name="doc">Documment where to select the nodes</param>
        /// <param name="criteria">Nodes selection criteria</param>
        public static int removeNodes(XmlDocument doc, string criteria)
        {
            // SelectNodes returns a snapshot list, so removing the nodes while iterating stays
            // valid. The root element has no parent to remove it from.
            XmlNodeList nds = doc.SelectNodes(criteria);

            // The count drives the fixed point in SlpCleaner.removeEmptyNodes; it must be the
            // number actually removed.
            int count = nds.Count;

            foreach (XmlNode nd in nds)
            {
                nd.ParentNode.RemoveChild(nd);
            }

            return count;
        }

        /// <summary>
        /// Sets the excluded = 1 for a given set of nodes
        /// </summary>
        /// <param name="doc">Doc where to to the process</param>
        /// <param name="criteria">Selection criteria</param>
        public static int excludeNodes(XmlDocument doc, string criteria)
        {
            XmlNodeList nds = doc.SelectNodes(criteria);
            int count = nds.Count;

            foreach (XmlNode nd in nds)
            {
                // Append replaces any existing attribute of the same name, so excluding a node
                // twice still leaves a single excluded="1".
                XmlAttribute att = doc.CreateAttribute ("excluded");
            att.Value = "1";
            // A selected node with no attribute collection, such as a text node, would fail here;
            // the queries used select elements.
            nd.Attributes.Append(att);
            }

            return count;
        }

        /// <summary>
        /// Sets the excluded = 0 for a given set of nodes that have the attribute
        /// </summary>
        /// <param name="doc">Doc where to to the process</param>
        /// <param name="criteria">Selection criteria</param>
        public static int includeExcludeNodes(XmlDocument doc, string criteria)
        {
            XmlNodeList nds = doc.SelectNodes(criteria);
            int count = nds.Count;

            foreach (XmlNode nd in nds)
            {
                // Nodes that were never excluded are counted but left untouched, so the returned
                // count can be higher than the number changed.
                if (nd.Attributes["excluded"] != null)
                    nd.Attributes["excluded"].Value = "0";
            }

            return count;
        }

        /// <summary>
        /// Generates the definition of a tab separated text source:
        /// context, text and comment items
        /// </summary>
        /// <param name="doc">The document that will contain the node</param>
        /// <returns>A definition node</returns>
        public static XmlNode textSourceDefinition(XmlDocument doc)
        {
            // The items describe the line layout written by StringExporter: context, a tab, the
            // text, a tab, then the comment up to a line end or the end of the input.
            XmlElement defitionNode = XmlUtils.generateElement(doc, "definition", null);
            XmlElement itemNode = XmlUtils.generateElement(doc, "item", null, "type", "ctContext");
            defitionNode.AppendChild(itemNode);
            itemNode = XmlUtils.generateElement(doc, "item", null, "type", "ctText", "before", @"\t");
            defitionNode.AppendChild(itemNode);
            // The before and after values are verbatim strings, so the backslashes reach the XML
            // literally for the consumer to read as patterns.
            itemNode = XmlUtils.generateElement(doc, "item", null, "type", "ctComment", "before", @"\t", "after", @"\n|\n\r|\z", "stringitem", "1");
            defitionNode.AppendChild(itemNode);

            return defitionNode;
        }
    }
}
