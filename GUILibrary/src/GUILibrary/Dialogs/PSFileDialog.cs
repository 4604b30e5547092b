/*
 * Hosts a shell file browser with a file-name box and a filter box, and returns the user's choice
 * through the shared Result array. BuildLayout resets the guard flags and restores the saved
 * folder. It then reads the FileDialogSettings object from Result slot 1 and applies its
 * multi-select, file-name, folder and filter values, plus the Open, Save or other mode given by
 * FileDialogId. OK, Return, a double-click or a typed name all lead to OnFileSelected, or to
 * OnFilesSelected for several selected items. OnFileSelected checks the path, asks about
 * overwriting or missing files, and then writes the result and closes through CloseFileDialog. The
 * bool flags stop the same choice from being handled twice.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using GongSolutions.Shell;
using GUILibraryInterfaces;
using GUILibraryInterfaces.DialogBox;


namespace GUILibrary.Dialogs
{
	/// <summary>
    /// PSFileDialog class implementation
	/// </summary>
	public class PSFileDialog : PSDialogBoxGeneric
    {

        /// <summary>
        /// Slot 0 holds the outcome. Slot 1 holds the settings object that the caller places before
        /// BuildLayout and that CloseFileDialog stores back.
        /// </summary>
        public const int BUTTON_DIALOG_CLICKED_INDEX = 0;
        public const int FILE_DIALOG_SETTINGS_INDEX  = 1;
        protected FileDialogSettings fileDialogSettings = null;
        /// <summary>
        /// Set only for the Open and Save ids; for any other id it keeps whatever value it last
        /// had.
        /// </summary>
        protected FileDialogStyle fileDialogStyle;
        /// <summary>
        /// Set by Return and by the replace prompt, and cleared only in BuildLayout.
        /// </summary>
        private bool processingOkButton = false;
        /// <summary>
        /// Set by Escape and cleared only in BuildLayout, so Escape cancels at most once per
        /// layout.
        /// </summary>
        private bool processingCancelButton = false;
		/// <summary>
		/// Set by CloseFileDialog so that later OnFileSelected calls return at once, until
		/// BuildLayout clears it.
		/// </summary>
		private bool closingDialog = false;
		/// <summary>
		/// True after the user answered No to replacing a file. OK, a double-click and failed path
		/// checks clear it.
		/// </summary>
		private bool processingNoButton = false;
		private TableLayoutPanel mainLayout;
        private ShellView shellView;
        private Button cancelButton;
        private FileDialogToolbar toolbar;
        private FileFilterComboBox filterCombo;
        private FileNameComboBox fileNameCombo;
        private PlacesToolbar placesToolbar1;
        private Button OkButton;
        private Label filenameLabel;
        private Label filetypeLabel;
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public PSFileDialog()
		{
			InitializeComponent();
		}

        /// <summary>
        /// ProcessCmdKey
        /// Process the keyboard inputs
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            if (msg.Msg == NativeMethods.WM_KEYDOWN || msg.Msg == NativeMethods.WM_SYSKEYDOWN)
            {
                switch (keyData)
                {
                    case Keys.Return:
                        {
                            // Return runs OK only once per BuildLayout, because processingOkButton
                            // is cleared only there. The exception is after the user answered No
                            // to replacing a file, which reopens it. Clicking OK directly does not
                            // touch processingOkButton.
                            if ((!processingOkButton) || processingNoButton)
                            {
                                processingOkButton = true;
                                OkButton_Click(this, EventArgs.Empty);
                            }
                            break;
                        }
                    case Keys.Escape:
                        {
                            // The guard drops repeated Escape presses after the first one.
                            if (!processingCancelButton)
                            {
                                processingCancelButton = true;
                                CancelButton_Click(this, EventArgs.Empty);
                            }
                            break;
                        }
                }
            }
            // The key still reaches the base handling after the dialog acts on it.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Gets or sets the initial directory displayed by the file dialog box.
        /// </summary>
        public string InitialDirectory
        {
            // Returns the persisted setting, not the folder the view currently shows, so the two
            // can differ after the user navigates.
            get
            {
                return GUILibrary.Properties.Settings.Default.CurrentFolder;
            }
            set
            {
                // Null or empty values are ignored. An existing directory is saved and shown.
                // Anything else falls back to the Desktop, which also becomes the saved value; for
                // example, a folder that was deleted since the last run opens the Desktop.
                if (!String.IsNullOrEmpty(value))
                {
                    if (Directory.Exists(value))
                    {
                        GUILibrary.Properties.Settings.Default.CurrentFolder = value;
                        CurrentFolder = new ShellItem(value);
                    }
                    else
                    {
                        String globalApplicationFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                        GUILibrary.Properties.Settings.Default.CurrentFolder = globalApplicationFolder;
                        CurrentFolder = new ShellItem(globalApplicationFolder);
                    }
                }
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the user can select multiple files
        /// </summary>
        public bool MultiSelect
        {
            // Passed straight through to the shell view; OkButton_Click builds a file list only
            // while this is true.
            get { return this.shellView.MultiSelect; }
            set { this.shellView.MultiSelect = value; }
        }

        /// <summary>
        /// Gets or sets the current displayed folder.
        /// </summary>
        public ShellItem CurrentFolder
        {
            get { return shellView.CurrentFolder; }
            set { shellView.CurrentFolder = value;}
        }

        /// <summary>
        /// Gets or sets a value indicating the delimited list of filters selected in the file dialog box.
        /// </summary>
        public string Filter
        {
            get
            {
                // Pipe-delimited pairs of label and pattern, like the designer default "Text Files
                // (*.txt)|*.txt|...".
                return filterCombo.FilterItems;
            }
            set
            {
                filterCombo.FilterItems = value;
            }
        }

        public string InitialFileName
        {
            get
            {
                return fileNameCombo.Text;
            }
            set
            {
                fileNameCombo.Text = value;
            }
        }

        /// <summary>
        /// This method initializes the file dialog
        /// </summary>
        /// <param name="context"></param>
        public override void BuildLayout(String context)
        {
            //Initialize some variables
            processingOkButton = false;
            // All four flags are cleared here, because this is the only place processingOkButton
            // and processingCancelButton are reset.
            processingCancelButton = false;
            closingDialog = false;
            processingNoButton = false;
            shellView.Enabled = true;
            //Set the initial directory from options.
            InitialDirectory = GUILibrary.Properties.Settings.Default.CurrentFolder;
            //Delete history list items
            shellView.History.Clear();
            // The name box is emptied before the settings' InitialFileName is applied, so a name
            // from an earlier opening does not remain.
            fileNameCombo.Text = string.Empty;
            //Set default dialog result to BUTTON_DIALOG_CANCEL
            Result[BUTTON_DIALOG_CLICKED_INDEX] = DialogBoxResult.CancelOrNo;
            //Get the file dialog settings objet. 
            fileDialogSettings = (FileDialogSettings)Result[FILE_DIALOG_SETTINGS_INDEX];

            // These properties apply the settings to the controls, and they must run after the
            // settings object is read from Result slot 1.
            this.MultiSelect = fileDialogSettings.MultiSelect;
            this.InitialFileName = fileDialogSettings.InitialFileName;

            // A requested folder replaces the saved one, and the InitialDirectory setter persists
            // it.
            if (!String.IsNullOrEmpty(fileDialogSettings.InitialDirectory))
            {
                this.InitialDirectory = fileDialogSettings.InitialDirectory;
            }
            filterCombo.FilterItems = fileDialogSettings.Filter;
            // When the filter string parses to at least one item, the first one is selected; an
            // empty or unparsable filter leaves the combo's selection as it is.
            if (FilterItem.ParseFilterString(fileDialogSettings.Filter).Length != 0)
            {
                filterCombo.Filter = FilterItem.ParseFilterString(fileDialogSettings.Filter)[0].Filter;
            }

            // FileDialogId is compared as an exact string. "OpenFileDialog" and "SaveFileDialog"
            // set both the button text and the style; any other id gets OK text and leaves
            // fileDialogStyle unchanged.
            if (fileDialogSettings.FileDialogId == "OpenFileDialog")
            {
                OkButton.Text = GUILibrary.Properties.Resources.FILE_DIALOG_OPEN_BUTTON;
                fileDialogStyle = FileDialogStyle.Open;
            }
            else if (fileDialogSettings.FileDialogId == "SaveFileDialog")
            {
                OkButton.Text = GUILibrary.Properties.Resources.FILE_DIALOG_SAVE_BUTTON;
                fileDialogStyle = FileDialogStyle.Save;
            }
            else
            {
                OkButton.Text = GUILibrary.Properties.Resources.FILE_DIALOG_OK_BUTTON;
            }
        }

        public override void DestroyLayout()
        {
            base.DestroyLayout();
            // The view is disabled after the base teardown; BuildLayout enables it again.
            shellView.Enabled = false;
        }

        /// <summary>
        /// This method updates the dialog's texts for the new culture
        /// </summary>
        /// <param name="newCulture"></param>
        public override void ChangeUICulture(CultureInfo newCulture)
        {
            // Only the Cancel text is refreshed here; the OK text is chosen from resources on each
            // BuildLayout.
            cancelButton.Text = GUILibrary.Properties.Resources.FILE_DIALOG_CANCEL_BUTTON;
        }

        /// <summary>
        /// Called when a filename has been typed.
        /// </summary>
        /// <param name="filename"></param>
        protected virtual void OnFileSelected(string filename)
        {
            // Once closing has begun, further selections are ignored.
            if (closingDialog)
            {
                return;
            }

            //There's no filename to process.
            if (String.IsNullOrEmpty(filename))
            {
                return;
            }

            //Check if the path entered is valid
            bool pathCheck = true;
            // Both validity checks look at the text in fileNameCombo, while the existence checks
            // below use the filename argument.
            if (!CheckIfFilePathIsValid(fileNameCombo.Text))
            {
                pathCheck = false;
                processingNoButton = false;
            }

            //Check if the filaname part of the path entered has allowed characters
            if (!CheckIfFilenamePathIsValid(fileNameCombo.Text))
            {
                // The message shows the rejected name on its own line above the invalid-path text.
                MessageBox.Show(filename + "\n" + GUILibrary.Properties.Resources.FILE_DIALOG_INVALID_PATH, GUILibrary.Properties.Resources.FILE_DIALOG_INVALID_PATH_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                pathCheck = false;
                processingNoButton = false;
            }

            // In Save mode an existing file needs confirmation, and No is the default button. Once
            // No has been given, processingNoButton stays set so a repeated call from the same
            // key press returns without a prompt, until OK, a double-click or a failed path check clears it.
            if (pathCheck 
				&& fileDialogSettings.FileDialogId == "SaveFileDialog" 
				&& File.Exists(filename))
            {
				if (processingNoButton){
					return;
				}

                // The %1 placeholder becomes the full path. Button2 makes No the default, so a
                // stray Return does not overwrite.
                DialogResult result = MessageBox.Show(GUILibrary.Properties.Resources.FILE_DIALOG_FILE_EXIST_ASK_TO_REPLACE.Replace("%1", filename),
                                                                                 GUILibrary.Properties.Resources.FILE_DIALOG_SAVE_TITLE_DIALOG,
                                                                                 MessageBoxButtons.YesNo, 
                                                                                 MessageBoxIcon.Exclamation, 
                                                                                 MessageBoxDefaultButton.Button2);
                // Yes gives pathCheck true, processingNoButton false and processingOkButton true.
                // No gives pathCheck false and processingNoButton true, which suppresses the
                // prompt for repeated calls.
                pathCheck = (result == DialogResult.Yes);
                processingNoButton = (result == DialogResult.No);
                processingOkButton = !processingNoButton;
                
            }
            else if (pathCheck
				&& fileDialogSettings.FileDialogId == "OpenFileDialog" 
				&& !File.Exists(filename))
            {
				// Open mode with a missing file shows one message and stays open, with no
				// confirmation.
				if (processingNoButton){
					return;
				}
                // The message quotes the typed text rather than the joined path.
                MessageBox.Show(GUILibrary.Properties.Resources.FILE_DIALOG_FILE_DOESNOT_EXIST.Replace("%1", fileNameCombo.Text),
                                                                                 GUILibrary.Properties.Resources.FILE_DIALOG_OPEN_TITLE_DIALOG,
                                                                                 MessageBoxButtons.OK,
                                                                                 MessageBoxIcon.Exclamation);
                pathCheck = false;
                processingNoButton = false;
            }
            
            if (pathCheck)
            {
                // On success, the file, the filter index and the current folder all go into the
                // settings before closing.
                Result[BUTTON_DIALOG_CLICKED_INDEX] = DialogBoxResult.YesOrOK;
                fileDialogSettings.SelectedFile = filename;
                fileDialogSettings.FilterIndex = filterCombo.SelectedIndex;
                fileDialogSettings.SelectedFolder = CurrentFolder.FileSystemPath;
                CloseFileDialog();
            }
        }

        /// <summary>
        /// Takes the name part of the path, strips every invalid file-name character and compares
        /// the result with the name before stripping. For example, "C:\Docs\a?b.txt" becomes
        /// "ab.txt", which differs, so the check fails. "C:\Docs\" has an empty name and also
        /// fails. An ArgumentException from Path.GetFileName also gives false.
        /// </summary>
        protected virtual bool CheckIfFilenamePathIsValid(string filenamePath)
        {
            bool status;
            string filename;
            try
            {
                filename = Path.GetFileName(filenamePath);
            }
            catch (ArgumentException)
            {
                return false;
            }

            // iterate through all invalid characters and replace with nothing
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                filename = filename.Replace(invalidChar.ToString(), "");
            }

            if (!String.IsNullOrEmpty(filename) && filename == Path.GetFileName(filenamePath))
            {
                status = true;
            }
            else
            {
                status = false;
            }

            return status;
        }

        private bool CheckIfFilePathIsValid(string file)
        {
            bool fileExists = false;

            try
            {
                // A leading backslash covers both network paths like \\server\share and paths
                // relative to the drive root. Both are rejected with the network message; every
                // other text passes.
                if (file.StartsWith(@"\"))
                {
                    MessageBox.Show(GUILibrary.Properties.Resources.FILE_DIALOG_NETWORK_PATH_NOT_SUPPORTED, GUILibrary.Properties.Resources.FILE_DIALOG_INVALID_PATH_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    fileExists = false;
                }
                else
                {
                    string folderPath = CurrentFolder.FileSystemPath;
                    fileExists = true;
                }
            } // Watch out for "file.Trim() == XXX" type exceptions
            catch (ArgumentException)
            {
                fileExists = false;
            };
            return fileExists;
        }
        /// <summary>
        /// Called when some files have been selected.
        /// </summary>
        /// <param name="files"></param>
        protected virtual void OnFilesSelected(string[] files)
        {            
            // The multi-file path skips all validation and prompts, and stores the whole array at
            // once.
            Result[BUTTON_DIALOG_CLICKED_INDEX] = DialogBoxResult.YesOrOK;
            fileDialogSettings.SelectedFiles = files;
            fileDialogSettings.FilterIndex = filterCombo.SelectedIndex;
            fileDialogSettings.SelectedFolder = CurrentFolder.FileSystemPath;
            CloseFileDialog();
        }

        protected virtual void UpdateOkButtonState()
        {
            // OK follows only whether the name box has text, and selection changes also recompute
            // it.
            this.OkButton.Enabled = !String.IsNullOrEmpty(fileNameCombo.Text);
            
        }

        protected virtual void fileNameCombo_TextChanged(object sender, System.EventArgs e)
        {
            this.UpdateOkButtonState();
        }

        protected virtual void shellView_DoubleClick(object sender, System.EventArgs e)
        {
            // Clearing the flag lets the replace prompt appear again for a double-clicked file.
            processingNoButton = false;
            // The first selected item's full path is used, not the typed text.
            OnFileSelected(shellView.SelectedItems[0].FileSystemPath);
        }

        protected virtual void shellView_SelectionChanged(object sender, System.EventArgs e)
        {
            this.UpdateOkButtonState();    
        }

        /// <summary>
        /// Called when a filename is entered into a FileNameCombo.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void fileNameCombo_FilenameEntered(object sender, System.EventArgs e)
        {
            // Relative typed text is joined to the current folder with a backslash, for example C:\Docs
            // + a.txt gives C:\Docs\a.txt, and a rooted path is kept. Unlike FormatFilenamePath, no extension is added.
            string typedPath = CurrentFolder.FileSystemPath + @"\" + fileNameCombo.Text;
            // Path.IsPathRooted can throw ArgumentException on bad characters; if it does, the
            // folder-joined path is kept.
            try
            {
                if (Path.IsPathRooted(fileNameCombo.Text))
                {
                    typedPath = fileNameCombo.Text;
                }
            }
            catch (ArgumentException)
            {
            }
            OnFileSelected(typedPath);
        }

        protected virtual void OkButton_Click(object sender, System.EventArgs e)
        {
                processingNoButton = false;
                // A file choice is made only when NavigateSelectedFolder returns false.
                if (!this.shellView.NavigateSelectedFolder())
                {
                    ShellItem[] items = shellView.SelectedItems;

                    if (items.Length > 0)
                    {
                        if (items.Length == 1)
                        {
                            // With one item selected, the typed name is used rather than the
                            // item's path, passed through FormatFilenamePath.
                            OnFileSelected(FormatFilenamePath(fileNameCombo.Text));
                        }
                        else if (this.MultiSelect)
                        {
                            string[] files = new string[items.Length];

                            for (int i = 0; i < items.Length; i++)
                            {
                                files[i] = items[i].FileSystemPath;
                            }
                            OnFilesSelected(files);
                        }
                    }
                    else if (fileDialogStyle == FileDialogStyle.Open)
                    {
                        // With nothing selected, Open and Save both fall back to the typed name;
                        // any other style does nothing.
                        OnFileSelected(FormatFilenamePath(fileNameCombo.Text));
                    }
                    else if (fileDialogStyle == FileDialogStyle.Save)
                    {
                        OnFileSelected(FormatFilenamePath(fileNameCombo.Text));
                    }
                }
        }

        /// <summary>
        /// Joins a relative name to the current folder and keeps a rooted one. It then adds the
        /// extension of the selected filter if the result has none; for example, C:\Docs with
        /// "report" and a selected "*.txt" filter gives C:\Docs\report.txt.
        /// </summary>
        private string FormatFilenamePath(string filename)
        {
            string path = String.Empty;

            try
            {
                //This function will throw an exception if the argument is considered invalid
                if (String.IsNullOrEmpty(Path.GetPathRoot(filename)))
                {
                    try
                    {
                        path = CurrentFolder.FileSystemPath + @"\" + filename;
                    }
                    catch (ArgumentException)
                    {
                        // Returns the empty string when joining fails.
                        return path;
                    }
                }
                else
                {
                    path = filename;
                }
            }
            catch
            {
                // If GetPathRoot throws, the joined path is returned at once and no extension is
                // added.
                path = CurrentFolder.FileSystemPath + @"\" + filename;
                return path;
            }
            //Create new filename if it has not an extension.
            if (!Path.HasExtension(path)
                && filterCombo.SelectedIndex >= 0
                && FilterItem.ParseFilterString(fileDialogSettings.Filter).Length > filterCombo.SelectedIndex)
            {
                path += Path.GetExtension(FilterItem.ParseFilterString(fileDialogSettings.Filter)[filterCombo.SelectedIndex].Filter);
            }
            return path;
        }

        protected virtual void CancelButton_Click(object sender, System.EventArgs e)
        {
            // Cancel does not store the settings object back into Result.
            Result[BUTTON_DIALOG_CLICKED_INDEX] = DialogBoxResult.CancelOrNo;
            CloseDialogBox();            
        }

        /// <summary>
        /// Closes the FileDialog.
        /// </summary>
        protected virtual void CloseFileDialog()
        {
			// The flag is set first, so any selection event raised while closing is ignored by
			// OnFileSelected.
			closingDialog = true;
            Result[FILE_DIALOG_SETTINGS_INDEX] = fileDialogSettings;
            CloseDialogBox();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PSFileDialog));
			this.filenameLabel = new System.Windows.Forms.Label();
			this.filetypeLabel = new System.Windows.Forms.Label();
			this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
			this.shellView = new GongSolutions.Shell.ShellView();
			this.OkButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.toolbar = new GongSolutions.Shell.FileDialogToolbar();
			this.filterCombo = new GongSolutions.Shell.FileFilterComboBox();
			this.fileNameCombo = new GongSolutions.Shell.FileNameComboBox();
			this.placesToolbar1 = new GongSolutions.Shell.PlacesToolbar();
			this.mainLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// filenameLabel
			// 
			resources.ApplyResources(this.filenameLabel, "filenameLabel");
			this.filenameLabel.Name = "filenameLabel";
			// 
			// filetypeLabel
			// 
			resources.ApplyResources(this.filetypeLabel, "filetypeLabel");
			this.filetypeLabel.Name = "filetypeLabel";
			// 
			// mainLayout
			// 
			this.mainLayout.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.mainLayout, "mainLayout");
			this.mainLayout.Controls.Add(this.shellView, 1, 1);
			this.mainLayout.Controls.Add(this.filenameLabel, 1, 2);
			this.mainLayout.Controls.Add(this.filetypeLabel, 1, 3);
			this.mainLayout.Controls.Add(this.OkButton, 3, 2);
			this.mainLayout.Controls.Add(this.cancelButton, 3, 3);
			this.mainLayout.Controls.Add(this.toolbar, 0, 0);
			this.mainLayout.Controls.Add(this.filterCombo, 2, 3);
			this.mainLayout.Controls.Add(this.fileNameCombo, 2, 2);
			this.mainLayout.Controls.Add(this.placesToolbar1, 0, 1);
			this.mainLayout.Name = "mainLayout";
			// 
			// shellView
			// 
			this.mainLayout.SetColumnSpan(this.shellView, 3);
			resources.ApplyResources(this.shellView, "shellView");
			this.shellView.Name = "shellView";
			this.shellView.StatusBar = null;
			this.shellView.View = GongSolutions.Shell.ShellViewStyle.List;
			this.shellView.DoubleClick += new System.EventHandler(this.shellView_DoubleClick);
			this.shellView.SelectionChanged += new System.EventHandler(this.shellView_SelectionChanged);
			// 
			// OkButton
			// 
			resources.ApplyResources(this.OkButton, "OkButton");
			this.OkButton.Name = "OkButton";
			this.OkButton.UseVisualStyleBackColor = true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// toolbar
			// 
			resources.ApplyResources(this.toolbar, "toolbar");
			this.mainLayout.SetColumnSpan(this.toolbar, 4);
			this.toolbar.Name = "toolbar";
			this.toolbar.ShellView = this.shellView;
			// 
			// filterCombo
			// 
			resources.ApplyResources(this.filterCombo, "filterCombo");
			this.filterCombo.FilterItems = "Text Files (*.txt)|*.txt|Video Files|*.avi, *.wmv|All Files (*.*)|*.*";
			this.filterCombo.FormattingEnabled = true;
			this.filterCombo.Name = "filterCombo";
			this.filterCombo.ShellView = this.shellView;
			// 
			// fileNameCombo
			// 
			this.fileNameCombo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.fileNameCombo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
			resources.ApplyResources(this.fileNameCombo, "fileNameCombo");
			this.fileNameCombo.FilterControl = this.filterCombo;
			this.fileNameCombo.FormattingEnabled = true;
			this.fileNameCombo.Name = "fileNameCombo";
			this.fileNameCombo.ShellView = this.shellView;
			this.fileNameCombo.FileNameEntered += new System.EventHandler(this.fileNameCombo_FilenameEntered);
			this.fileNameCombo.TextChanged += new System.EventHandler(this.fileNameCombo_TextChanged);
			// 
			// placesToolbar1
			// 
			resources.ApplyResources(this.placesToolbar1, "placesToolbar1");
			this.placesToolbar1.Name = "placesToolbar1";
			this.mainLayout.SetRowSpan(this.placesToolbar1, 3);
			this.placesToolbar1.ShellView = this.shellView;
			// 
			// PSFileDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mainLayout);
			this.Name = "PSFileDialog";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.mainLayout.ResumeLayout(false);
			this.mainLayout.PerformLayout();
			this.ResumeLayout(false);
        }

        #endregion

    }
}
