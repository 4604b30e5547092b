// Stand-in for the GongSolutions.Shell library (no package serves it): the column of usual places beside a
// file dialog's ShellView; a click shows that place in it.
using System;
using System.IO;
using System.Windows.Forms;

namespace GongSolutions.Shell
{
    public class PlacesToolbar : ToolStrip
    {
        public PlacesToolbar()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            Add("Desktop", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            Add("Documents", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            Add("Home", Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            foreach (string root in Directory.GetLogicalDrives())
            {
                Add(root, root);
            }
        }

        public ShellView ShellView { get; set; }

        private void Add(string caption, string path)
        {
            if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
            {
                Items.Add(new ToolStripButton(caption, null, delegate { if (ShellView != null) ShellView.CurrentFolder = new ShellItem(path); }));
            }
        }
    }
}
