// Stand-in for the GongSolutions.Shell library (no package serves it): the toolbar above a file dialog's
// ShellView, showing the current folder, with Back, Up and New folder.
using System;
using System.IO;
using System.Windows.Forms;

namespace GongSolutions.Shell
{
    public class FileDialogToolbar : ToolStrip
    {
        private readonly ToolStripLabel folder = new ToolStripLabel();
        private ShellView shellView;

        public FileDialogToolbar()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            Items.Add(new ToolStripButton("Back", null, delegate { if (shellView != null) shellView.NavigateBack(); }));
            Items.Add(new ToolStripButton("Up", null, delegate { Up(); }));
            Items.Add(new ToolStripButton("New folder", null, delegate { NewFolder(); }));
            Items.Add(folder);
        }

        public ShellView ShellView
        {
            get { return shellView; }
            set
            {
                if (shellView != null)
                {
                    shellView.Navigated -= ShellView_Navigated;
                }
                shellView = value;
                if (shellView != null)
                {
                    shellView.Navigated += ShellView_Navigated;
                }
            }
        }

        private void ShellView_Navigated(object sender, EventArgs e)
        {
            folder.Text = shellView.CurrentFolder.FileSystemPath;
        }

        private void Up()
        {
            if (shellView != null && shellView.CurrentFolder.Parent != null)
            {
                shellView.CurrentFolder = shellView.CurrentFolder.Parent;
            }
        }

        /// <summary>Makes "New folder" in the current folder, numbered when that name is taken, and shows it.</summary>
        private void NewFolder()
        {
            if (shellView == null)
            {
                return;
            }
            string path = Path.Combine(shellView.CurrentFolder.FileSystemPath, "New folder");
            for (int i = 2; Directory.Exists(path) || File.Exists(path); i++)
            {
                path = Path.Combine(shellView.CurrentFolder.FileSystemPath, "New folder (" + i + ")");
            }
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception ex)
            {
                if (!(ex is IOException || ex is UnauthorizedAccessException))
                {
                    throw;
                }
                MessageBox.Show(ex.Message, "New folder", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            shellView.CurrentFolder = shellView.CurrentFolder;
        }
    }
}
