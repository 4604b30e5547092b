/*
 * A serializable set of file-dialog options, with slots for what the user picked. The fields start
 * with defaults: directory ".", filter "*.*", empty selections and FilterIndex -1. _SaveFileDialog
 * and _OpenFileDialog hold two dialog names as strings.
 */
using System;

namespace GUILibraryInterfaces.DialogBox
{
    [Serializable]
    public class FileDialogSettings
    {
        public const string _SaveFileDialog = "SaveFileDialog";
        public const string _OpenFileDialog = "OpenFileDialog";

        public string FileDialogId;
        public string InitialDirectory = @".";
        public string InitialFileName = "";
        public string Filter = "*.*";
        public bool MultiSelect;
        public string SelectedFile = string.Empty;
        public string[] SelectedFiles = new string[] { };
        public int FilterIndex = -1;
        public string SelectedFolder = string.Empty;


        public FileDialogSettings()
        {
        }

        /// <summary>
        /// Overwrites only the five given fields; the selection fields and FilterIndex keep their
        /// defaults. A null argument replaces a default with null.
        /// </summary>
        public FileDialogSettings(string fileDialogId, string initialDirectory,
            string initialFileName, string filter, bool multiSelect)
        {
            this.FileDialogId = fileDialogId;
            this.InitialDirectory = initialDirectory;
            this.InitialFileName = initialFileName;
            this.Filter = filter;
            this.MultiSelect = multiSelect;
        }
    }
}
