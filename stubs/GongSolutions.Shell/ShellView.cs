// Stand-in for the GongSolutions.Shell library (no package serves it; the original hosts the Windows shell's
// folder view): a list of the folders and files of the current folder, read with System.IO. Files are shown
// when they match the filter; a double click on a folder opens it, one on a file raises DoubleClick.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GongSolutions.Shell
{
    public class ShellView : UserControl
    {
        private readonly ListView list = new ListView();
        private ShellItem currentFolder;
        private string filter = "*.*";

        public event EventHandler SelectionChanged;

        /// <summary>Raised when another folder is shown.</summary>
        internal event EventHandler Navigated;

        public ShellView()
        {
            History = new List<ShellItem>();
            list.Dock = DockStyle.Fill;
            list.View = System.Windows.Forms.View.List;
            list.HideSelection = false;
            list.SelectedIndexChanged += delegate { if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty); };
            list.DoubleClick += List_DoubleClick;
            list.KeyDown += delegate (object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Back) NavigateBack(); };
            Controls.Add(list);
        }

        /// <summary>The folders shown before the current one, the last shown last.</summary>
        public List<ShellItem> History { get; private set; }

        public StatusBar StatusBar { get; set; }

        public ShellViewStyle View { get; set; }

        public bool MultiSelect
        {
            get { return list.MultiSelect; }
            set { list.MultiSelect = value; }
        }

        public ShellItem CurrentFolder
        {
            get
            {
                if (currentFolder == null)
                {
                    currentFolder = new ShellItem(string.Empty);
                }
                return currentFolder;
            }
            set
            {
                if (currentFolder != null && currentFolder.FileSystemPath != value.FileSystemPath)
                {
                    History.Add(currentFolder);
                }
                Show(value);
            }
        }

        public ShellItem[] SelectedItems
        {
            get
            {
                List<ShellItem> items = new List<ShellItem>();
                foreach (ListViewItem item in list.SelectedItems)
                {
                    items.Add((ShellItem)item.Tag);
                }
                return items.ToArray();
            }
        }

        /// <summary>Patterns such as "*.txt" or "*.avi, *.wmv" that the files shown must match.</summary>
        internal string Filter
        {
            get { return filter; }
            set
            {
                filter = value;
                Show(CurrentFolder);
            }
        }

        /// <summary>Opens the one selected item when it is a folder, and tells whether it did.</summary>
        public bool NavigateSelectedFolder()
        {
            ShellItem[] items = SelectedItems;
            if (items.Length == 1 && items[0].IsFolder)
            {
                CurrentFolder = items[0];
                return true;
            }
            return false;
        }

        internal void NavigateBack()
        {
            if (History.Count > 0)
            {
                ShellItem previous = History[History.Count - 1];
                History.RemoveAt(History.Count - 1);
                Show(previous);
            }
        }

        private void Show(ShellItem folder)
        {
            currentFolder = folder;
            list.BeginUpdate();
            list.Items.Clear();
            try
            {
                DirectoryInfo directory = new DirectoryInfo(folder.FileSystemPath);
                List<DirectoryInfo> folders = new List<DirectoryInfo>(directory.GetDirectories());
                folders.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
                foreach (DirectoryInfo sub in folders)
                {
                    list.Items.Add(new ListViewItem(sub.Name + Path.DirectorySeparatorChar) { Tag = new ShellItem(sub.FullName) });
                }
                Regex match = FilterPattern();
                List<FileInfo> files = new List<FileInfo>(directory.GetFiles());
                files.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
                foreach (FileInfo file in files)
                {
                    if (match.IsMatch(file.Name))
                    {
                        list.Items.Add(new ListViewItem(file.Name) { Tag = new ShellItem(file.FullName) });
                    }
                }
            }
            catch (Exception ex)
            {
                // A folder that is gone or may not be read is shown empty.
                if (!(ex is IOException || ex is UnauthorizedAccessException || ex is System.Security.SecurityException))
                {
                    throw;
                }
            }
            list.EndUpdate();
            if (StatusBar != null)
            {
                StatusBar.Text = list.Items.Count + " " + folder.FileSystemPath;
            }
            if (Navigated != null)
            {
                Navigated(this, EventArgs.Empty);
            }
        }

        private Regex FilterPattern()
        {
            List<string> patterns = new List<string>();
            foreach (string pattern in filter.Split(';', ','))
            {
                if (pattern.Trim().Length > 0)
                {
                    string glob = Regex.Escape(pattern.Trim()).Replace(@"\*", ".*").Replace(@"\?", ".");
                    // "*.*" takes names with no extension too.
                    patterns.Add(pattern.Trim() == "*.*" ? ".*" : glob);
                }
            }
            return new Regex("^(" + (patterns.Count == 0 ? ".*" : string.Join("|", patterns.ToArray())) + ")$", RegexOptions.IgnoreCase);
        }

        private void List_DoubleClick(object sender, EventArgs e)
        {
            if (!NavigateSelectedFolder() && SelectedItems.Length > 0)
            {
                OnDoubleClick(e);
            }
        }
    }
}
