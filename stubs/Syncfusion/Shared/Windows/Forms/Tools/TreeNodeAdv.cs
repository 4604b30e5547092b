// Stand-in for the Syncfusion Windows Forms tools library: TreeNodeAdv and its collection, the
// nodes that TreeViewAdv shows, each with its own text, colours, images and row height.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdv
    {
        private string text = string.Empty;
        private bool expanded;
        private int? height;
        private Font font;
        private Color textColor = Color.Empty;
        private BrushInfo background;
        private int[] leftImageIndices = new int[0];
        private int[] rightImageIndices = new int[0];
        internal TreeViewAdv Owner;

        public TreeNodeAdv()
        {
            Nodes = new TreeNodeAdvCollection(this);
        }

        public TreeNodeAdv(string text) : this()
        {
            this.text = text ?? string.Empty;
        }

        public TreeNodeAdvCollection Nodes { get; }

        public TreeNodeAdv Parent { get; internal set; }

        public object Tag { get; set; }

        public string Text
        {
            get => text;
            set { text = value ?? string.Empty; Changed(); }
        }

        public bool Expanded
        {
            get => expanded;
            set
            {
                if (expanded == value)
                    return;
                TreeViewAdv tree = TreeView;
                if (tree != null)
                    tree.SetExpanded(this, value);
                else
                    expanded = value;
            }
        }

        internal void SetExpandedState(bool value) => expanded = value;

        /// <summary>The row height; 0 hides the node.</summary>
        public int Height
        {
            get => height ?? System.Math.Max(18, (Font ?? TreeView?.Font ?? System.Windows.Forms.Control.DefaultFont).Height + 4);
            set { height = value; Changed(); }
        }

        public Font Font
        {
            get => font;
            set { font = value; Changed(); }
        }

        public Color TextColor
        {
            get => textColor;
            set { textColor = value; Changed(); }
        }

        public BrushInfo Background
        {
            get => background;
            set { background = value; Changed(); }
        }

        public int[] LeftImageIndices
        {
            get => leftImageIndices;
            set { leftImageIndices = value ?? new int[0]; Changed(); }
        }

        public int[] RightImageIndices
        {
            get => rightImageIndices;
            set { rightImageIndices = value ?? new int[0]; Changed(); }
        }

        public void ResetLeftImageIndices() => LeftImageIndices = new int[0];

        public void ResetRightImageIndices() => RightImageIndices = new int[0];

        public bool HasChildren => Nodes.Count > 0;

        public TreeViewAdv TreeView
        {
            get
            {
                TreeNodeAdv node = this;
                while (node.Parent != null)
                    node = node.Parent;
                return node.Owner;
            }
        }

        public int Level
        {
            get
            {
                int level = -1;
                for (TreeNodeAdv node = Parent; node != null; node = node.Parent)
                    level++;
                return level;
            }
        }

        public bool IsSelected => TreeView != null && TreeView.SelectedNodes.Contains(this);

        /// <summary>True when every parent is expanded, so that the node has a row in the tree.</summary>
        public bool IsVisible
        {
            get
            {
                if (TreeView == null || Height == 0)
                    return false;
                for (TreeNodeAdv node = Parent; node != null && node.Parent != null; node = node.Parent)
                {
                    if (!node.Expanded)
                        return false;
                }
                return true;
            }
        }

        public void ExpandAll()
        {
            Expanded = true;
            foreach (TreeNodeAdv child in Nodes)
                child.ExpandAll();
        }

        public override string ToString() => text;

        internal void Changed() => TreeView?.NodesChanged();
    }

    public class TreeNodeAdvCollection : IEnumerable
    {
        private readonly List<TreeNodeAdv> nodes = new List<TreeNodeAdv>();
        private readonly TreeNodeAdv owner;

        internal TreeNodeAdvCollection(TreeNodeAdv owner)
        {
            this.owner = owner;
        }

        public int Count => nodes.Count;

        public TreeNodeAdv this[int index] => nodes[index];

        public int Add(TreeNodeAdv node)
        {
            node.Parent?.Nodes.Remove(node);
            node.Parent = owner;
            nodes.Add(node);
            owner.Changed();
            return nodes.Count - 1;
        }

        public void AddRange(TreeNodeAdv[] range)
        {
            foreach (TreeNodeAdv node in range)
                Add(node);
        }

        public void Remove(TreeNodeAdv node)
        {
            TreeViewAdv tree = owner.TreeView;
            if (!nodes.Remove(node))
                return;
            tree?.NodeRemoved(node);
            node.Parent = null;
            owner.Changed();
        }

        public void Clear()
        {
            foreach (TreeNodeAdv node in nodes.ToArray())
                Remove(node);
        }

        public bool Contains(TreeNodeAdv node) => nodes.Contains(node);

        public int IndexOf(TreeNodeAdv node) => nodes.IndexOf(node);

        public IEnumerator GetEnumerator() => nodes.GetEnumerator();
    }
}
