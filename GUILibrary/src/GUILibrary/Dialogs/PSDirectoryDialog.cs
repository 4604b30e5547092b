/*
 * Lets the user pick a file-system folder in a shell tree and returns the choice through the
 * shared Result array. The caller puts a FileDialogSettings object in Result slot 1. BuildLayout
 * reads that object, saves any requested start folder to the persisted CurrentFolder setting, and
 * selects that folder in the tree. Tree selection changes decide whether OK is enabled. OK or
 * Cancel, whether clicked or pressed as Return or Escape, writes the outcome to Result slot 0 and
 * closes the dialog box. DestroyLayout disables the tree until the next BuildLayout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibrary.Dialogs;
using GongSolutions.Shell;
using GUILibraryInterfaces;
using GUILibraryInterfaces.DialogBox;


namespace GUILibrary.Dialogs
{
    /// <summary>
    /// PSDirectoryDialog class implementation
    /// </summary>
    public class PSDirectoryDialog : PSDialogBoxGeneric
    {

        /// <summary>
        /// Result slot for the outcome button; slot 1 holds the settings object that BuildLayout
        /// reads and that OK writes the chosen folder into.
        /// </summary>
        public const int BUTTON_DIALOG_CLICKED_INDEX = 0;
        public const int FILE_DIALOG_SETTINGS_INDEX = 1;
        protected FileDialogSettings fileDialogSettings = null;
        protected FileDialogStyle fileDialogStyle;
        private ShellTreeView shellTreeView1;
        private Button okButton;
        private Button cancelButton;
        private Label label;
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public PSDirectoryDialog()
        {
            InitializeComponent();
            // OK starts disabled, and only a tree selection that passes the folder test in
            // shellTreeView1_SelectionChanged turns it on.
            okButton.Enabled = false;
            okButton.Click += new System.EventHandler(okButton_Click);
            cancelButton.Click += new System.EventHandler(cancelButton_Click);
            this.shellTreeView1.SelectionChanged += new System.EventHandler(this.shellTreeView1_SelectionChanged);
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
                            // Return acts only while OK is enabled, so the keyboard cannot accept
                            // a selection that the click path would also refuse. Escape always
                            // cancels.
                            if (okButton.Enabled)
                            {
                                okButton_Click(this, EventArgs.Empty);
                            }
                            break;
                        }
                    case Keys.Escape:
                        {
                            cancelButton_Click(this, EventArgs.Empty);
                            break;
                        }
                }
            }
            // The key is still passed to the base handling after the dialog has acted on it.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected virtual void okButton_Click(object sender, System.EventArgs e)
        {
            Result[BUTTON_DIALOG_CLICKED_INDEX] = DialogBoxResult.YesOrOK;
            // The chosen path goes into the settings object before closing, so the caller finds it
            // after reading the YesOrOK outcome.
            fileDialogSettings.SelectedFolder = CurrentFolder.FileSystemPath;
            CloseDialogBox();
        }

        protected virtual void cancelButton_Click(object sender, System.EventArgs e)
        {
            Result[BUTTON_DIALOG_CLICKED_INDEX] = DialogBoxResult.CancelOrNo;
            CloseDialogBox();
        }

        /// <summary>
        /// Backed by the persisted application setting, so the value survives between dialog
        /// openings and is the folder BuildLayout selects.
        /// </summary>
        public string InitialDirectory
        {
            get
            {
                // Read what the last saved value was.   
                return Properties.Settings.Default.CurrentFolder;
            }
            set
            {
                // Save the value being passed in as the property name, CurrentFolder   
                GUILibrary.Properties.Settings.Default.CurrentFolder = value;
            }
        }

        public ShellItem CurrentFolder
        {
            get
            {
                return shellTreeView1.SelectedFolder;
            }
            set
            {
                shellTreeView1.SelectedFolder = value;
            }
        }

        /// <summary>
        /// This method initializes the directory dialog
        /// </summary>
        /// <param name="context"></param>
        public override void BuildLayout(String context)
        {
            // The outcome defaults to Cancel, so a dialog closed any other way reports CancelOrNo.
            shellTreeView1.Enabled = true;
            //Set default dialog result to BUTTON_DIALOG_CANCEL
            Result[BUTTON_DIALOG_CLICKED_INDEX] = DialogBoxResult.CancelOrNo;
            //Get the file dialog settings objet. 
            fileDialogSettings = (FileDialogSettings)Result[FILE_DIALOG_SETTINGS_INDEX];

            // A null or empty InitialDirectory in the settings leaves the last saved folder in
            // place.
            if (!string.IsNullOrEmpty(fileDialogSettings.InitialDirectory))
            {
                this.InitialDirectory = fileDialogSettings.InitialDirectory;
            }

            //Collapse all nodes of the tree.
            shellTreeView1.TreeView.CollapseAll();
            //Select default folder (initial directory).
            shellTreeView1.SelectedFolder = new ShellItem(this.InitialDirectory);
            //Expand it
            if (shellTreeView1.TreeView.SelectedNode != null)
            {
                // Expanding runs only when selecting the folder produced a tree node.
                shellTreeView1.TreeView.SelectedNode.Expand();
            }

        }

        public override void DestroyLayout()
        {
            base.DestroyLayout();
            // The tree is disabled after the base teardown; BuildLayout turns it back on.
            shellTreeView1.Enabled = false;
        }

        protected virtual void shellTreeView1_SelectionChanged(object sender, EventArgs e)
        {
            // Both tests must pass. A file, or an item that is not on the file system, disables
            // OK.
            okButton.Enabled = CurrentFolder.IsFileSystem && CurrentFolder.IsFolder;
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
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.label = new System.Windows.Forms.Label();
            this.shellTreeView1 = new GongSolutions.Shell.ShellTreeView();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(206, 355);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(85, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(297, 355);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(85, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // label
            // 
            this.label.AutoSize = true;
            this.label.Location = new System.Drawing.Point(12, 15);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(125, 13);
            this.label.TabIndex = 3;
            this.label.Text = "Please select a directory.";
            // 
            // shellTreeView1
            // 
            this.shellTreeView1.Location = new System.Drawing.Point(15, 44);
            this.shellTreeView1.Name = "shellTreeView1";
            this.shellTreeView1.Size = new System.Drawing.Size(367, 302);
            this.shellTreeView1.TabIndex = 0;
            this.shellTreeView1.SelectionChanged += new System.EventHandler(this.shellTreeView1_SelectionChanged);
            // 
            // PSDirectoryDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.shellTreeView1);
            this.Name = "PSDirectoryDialog";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.Size = new System.Drawing.Size(398, 388);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
