// Stand-in for the GongSolutions.Shell library (no package serves it; the original shows the Windows shell's
// namespace): a tree of the file system's folders, from its roots, read with System.IO as nodes are expanded.
using System;
using System.IO;
using System.Windows.Forms;

namespace GongSolutions.Shell
{
    public class ShellTreeView : UserControl
    {
        private readonly TreeView treeView = new TreeView();

        public event EventHandler SelectionChanged;

        public ShellTreeView()
        {
            treeView.Dock = DockStyle.Fill;
            treeView.HideSelection = false;
            treeView.BeforeExpand += delegate (object sender, TreeViewCancelEventArgs e) { Fill(e.Node); };
            treeView.AfterSelect += delegate { if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty); };
            foreach (string root in Directory.GetLogicalDrives())
            {
                treeView.Nodes.Add(NodeOf(root, root));
            }
            Controls.Add(treeView);
        }

        public TreeView TreeView
        {
            get { return treeView; }
        }

        public ShellItem SelectedFolder
        {
            get { return treeView.SelectedNode == null ? null : new ShellItem((string)treeView.SelectedNode.Tag); }
            set
            {
                // Walks down from the root that holds the folder, opening each folder on the way.
                string[] parts = value.FileSystemPath.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                string root = Path.GetPathRoot(value.FileSystemPath);
                TreeNode node = Find(treeView.Nodes, root);
                for (int i = root.Trim(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length == 0 ? 0 : 1; node != null && i < parts.Length; i++)
                {
                    Fill(node);
                    node.Expand();
                    TreeNode child = Find(node.Nodes, parts[i]);
                    if (child == null)
                    {
                        break;
                    }
                    node = child;
                }
                treeView.SelectedNode = node;
            }
        }

        private static TreeNode Find(TreeNodeCollection nodes, string text)
        {
            foreach (TreeNode node in nodes)
            {
                if (string.Equals(node.Text, text, StringComparison.OrdinalIgnoreCase))
                {
                    return node;
                }
            }
            return null;
        }

        private static TreeNode NodeOf(string text, string path)
        {
            TreeNode node = new TreeNode(text) { Tag = path };
            // A placeholder child gives the node its expander until its folders are read.
            node.Nodes.Add(new TreeNode());
            return node;
        }

        private static void Fill(TreeNode node)
        {
            if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
            {
                return;
            }
            node.Nodes.Clear();
            try
            {
                string[] folders = Directory.GetDirectories((string)node.Tag);
                Array.Sort(folders, StringComparer.CurrentCultureIgnoreCase);
                foreach (string folder in folders)
                {
                    node.Nodes.Add(NodeOf(Path.GetFileName(folder), folder));
                }
            }
            catch (Exception ex)
            {
                // A folder that may not be read shows no subfolders.
                if (!(ex is IOException || ex is UnauthorizedAccessException))
                {
                    throw;
                }
            }
        }
    }
}
