// Stand-in for the Syncfusion Windows Forms tools library: the selection collection, modes, styles
// and event arguments of TreeViewAdv.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public enum TreeSelectionMode
    {
        Single,
        MultiSelectSameLevel,
        MultiSelectAll
    }

    public enum TreeViewAdvAction
    {
        Unknown,
        ByMouse,
        ByKeyboard
    }

    /// <summary>The selected nodes of a tree; adding or removing goes through the tree's selection events.</summary>
    public class SelectedNodesCollection : IEnumerable
    {
        private readonly TreeViewAdv tree;
        internal readonly List<TreeNodeAdv> Items = new List<TreeNodeAdv>();

        internal SelectedNodesCollection(TreeViewAdv tree)
        {
            this.tree = tree;
        }

        public int Count => Items.Count;

        public TreeNodeAdv this[int index] => Items[index];

        public void Add(TreeNodeAdv node)
        {
            if (Items.Contains(node))
                return;
            var wanted = new ArrayList(Items) { node };
            tree.SetSelectedNode(wanted, this, TreeViewAdvAction.Unknown, true, true);
        }

        public void Remove(TreeNodeAdv node)
        {
            if (!Items.Contains(node))
                return;
            var wanted = new ArrayList(Items);
            wanted.Remove(node);
            tree.SetSelectedNode(wanted, this, TreeViewAdvAction.Unknown, true, true);
        }

        public void Clear() => tree.SetSelectedNode(new ArrayList(), this, TreeViewAdvAction.Unknown, true, true);

        public bool Contains(TreeNodeAdv node) => Items.Contains(node);

        public IEnumerator GetEnumerator() => Items.ToArray().GetEnumerator();
    }

    /// <summary>
    /// This stub holds only EnsureDefaultOptionedChild, while the library's node style info also
    /// carries how the node looks, such as its font and colours.
    /// </summary>
    public class TreeNodeAdvStyleInfo
    {
        public bool EnsureDefaultOptionedChild { get; set; }
    }

    public class StyleNamePair
    {
        public StyleNamePair(string name, TreeNodeAdvStyleInfo style)
        {
            Name = name;
            Style = style;
        }

        public string Name { get; }

        public TreeNodeAdvStyleInfo Style { get; }
    }

    public class TreeViewAdvNodeEventArgs : EventArgs
    {
        public TreeViewAdvNodeEventArgs(TreeNodeAdv node)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; }
    }

    public class TreeViewAdvCancelableNodeEventArgs : CancelEventArgs
    {
        public TreeViewAdvCancelableNodeEventArgs(TreeNodeAdv node)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; }
    }

    public class TreeViewAdvCancelableSelectionEventArgs : CancelEventArgs
    {
        public TreeViewAdvCancelableSelectionEventArgs(IList<TreeNodeAdv> selectedNodes, TreeViewAdvAction action)
        {
            SelectedNodes = selectedNodes;
            Action = action;
        }

        /// <summary>The nodes that will be selected if the change is not cancelled.</summary>
        public IList<TreeNodeAdv> SelectedNodes { get; }

        public TreeViewAdvAction Action { get; }
    }

    public class TreeNodeAdvPaintEventArgs : EventArgs
    {
        public TreeNodeAdvPaintEventArgs(Graphics graphics, TreeNodeAdv node, Rectangle bounds, bool selected, Color foreColor)
        {
            Graphics = graphics;
            Node = node;
            Bounds = bounds;
            Selected = selected;
            ForeColor = foreColor;
        }

        public Graphics Graphics { get; }

        public TreeNodeAdv Node { get; }

        public Rectangle Bounds { get; }

        public bool Selected { get; }

        public Color ForeColor { get; set; }

        /// <summary>Set by a handler that has painted the node itself, or wants it not painted.</summary>
        public bool Handled { get; set; }
    }

    public delegate void TreeNodeAdvBeforeSelectEventHandler(object sender, TreeViewAdvCancelableSelectionEventArgs e);

    public delegate void TreeViewAdvCancelableNodeEventHandler(object sender, TreeViewAdvCancelableNodeEventArgs e);

    public delegate void TreeViewAdvNodeEventHandler(object sender, TreeViewAdvNodeEventArgs e);

    public delegate void TreeNodeAdvPaintEventHandler(object sender, TreeNodeAdvPaintEventArgs e);
}
