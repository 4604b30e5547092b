// Stand-in for the GongSolutions.Shell library (no package serves it): the file name box of a file dialog. It
// takes the name of the file selected in its ShellView; Enter on a folder opens it, on patterns such as "*.txt"
// sets the filter, and on anything else raises FileNameEntered.
using System;
using System.IO;
using System.Windows.Forms;

namespace GongSolutions.Shell
{
    public class FileNameComboBox : ComboBox
    {
        private ShellView shellView;

        public event EventHandler FileNameEntered;

        public FileFilterComboBox FilterControl { get; set; }

        public ShellView ShellView
        {
            get { return shellView; }
            set
            {
                if (shellView != null)
                {
                    shellView.SelectionChanged -= ShellView_SelectionChanged;
                }
                shellView = value;
                if (shellView != null)
                {
                    shellView.SelectionChanged += ShellView_SelectionChanged;
                }
            }
        }

        private void ShellView_SelectionChanged(object sender, EventArgs e)
        {
            ShellItem[] items = shellView.SelectedItems;
            if (items.Length == 1 && !items[0].IsFolder)
            {
                Text = Path.GetFileName(items[0].FileSystemPath);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode != Keys.Enter || Text.Length == 0)
            {
                return;
            }
            e.Handled = true;
            if (Text.IndexOfAny(new char[] { '*', '?' }) >= 0 && FilterControl != null)
            {
                FilterControl.Filter = Text;
                Text = string.Empty;
                return;
            }
            string path = shellView == null ? Text : Path.Combine(shellView.CurrentFolder.FileSystemPath, Text);
            if (shellView != null && Directory.Exists(path))
            {
                shellView.CurrentFolder = new ShellItem(path);
                Text = string.Empty;
                return;
            }
            if (FileNameEntered != null)
            {
                FileNameEntered(this, EventArgs.Empty);
            }
        }
    }
}
