/*
 * Base of the tree shown by the viewer. Each node has a display name, a path, child nodes and a
 * table of attribute rows keyed by element id, which is the shape FillAttributesGrid takes.
 * Subclasses fill the table and the children in BuildChildNodes, and Clear empties the whole
 * subtree, children first.
 */
using ParametersManager.Valorizations.Attributes;
using System.Collections.Generic;

namespace ModelViewerControl.Dialog
{
    internal abstract class DataNode
    {
        /// <summary>
        /// Row key to (attribute id to attribute), one inner dictionary per grid row.
        /// </summary>
        protected readonly Dictionary<string, Dictionary<string, IAttribute>> attributes =
            new Dictionary<string, Dictionary<string, IAttribute>>();

        private readonly List<DataNode> childNodes = new List<DataNode>();

        private readonly string name;

        private readonly string path;

        protected DataNode(string myName, string elementPath)
        {
            name = myName;
            path = elementPath;
        }

        public string Path => path;

        public IList<DataNode> ChildNodes => childNodes;

        public Dictionary<string, Dictionary<string, IAttribute>> AttributesList => attributes;

        public abstract void BuildChildNodes();

        public string Name => name;

        public void AddChild(DataNode childNode)
        {
            ChildNodes.Add(childNode);
        }

        public void Clear()
        {
            foreach (var childNode in childNodes)
                childNode.Clear();
            childNodes.Clear();
            attributes.Clear();
        }
    }
}
