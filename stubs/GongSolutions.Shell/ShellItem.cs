// Stand-in for the GongSolutions.Shell library (no package serves it; the original is built on the Windows shell):
// an item of the file system, a folder or a file, by its full path. An empty path stands for the user's folder.
using System;
using System.IO;

namespace GongSolutions.Shell
{
    public class ShellItem
    {
        public ShellItem(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            }
            string full = Path.GetFullPath(path);
            string root = Path.GetPathRoot(full);
            FileSystemPath = full.Length > root.Length ? full.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) : full;
        }

        public string FileSystemPath { get; private set; }

        /// <summary>True while the item stands on the file system.</summary>
        public bool IsFileSystem
        {
            get { return IsFolder || File.Exists(FileSystemPath); }
        }

        public bool IsFolder
        {
            get { return Directory.Exists(FileSystemPath); }
        }

        internal string DisplayName
        {
            get
            {
                string name = Path.GetFileName(FileSystemPath);
                return string.IsNullOrEmpty(name) ? FileSystemPath : name;
            }
        }

        internal ShellItem Parent
        {
            get
            {
                string parent = Path.GetDirectoryName(FileSystemPath);
                return parent == null ? null : new ShellItem(parent);
            }
        }
    }
}
