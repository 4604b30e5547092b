// The base of the command panel's warning dialogs: DeviceView.ControlPanel's WarningScreenBase (DeviceView.ControlPanel.Safety),
// copied into this library's namespace, where its three dialogs look for it.
namespace DeviceView.CommandPanel.Panels.Safety {
    using DeviceView.CommandPanel.Properties;

    /// <summary>
    /// Derived dialogs such as FirstActivationDangerScreen read and replace the warning text
    /// through WarningTextRichTextBox, while the picture box is set up here and not used again.
    /// </summary>
    public class WarningScreenBase : GUILibraryInterfaces.DialogBox.PSDialogBoxStandard {
        /// <summary>
        /// This is a Label, and its initial text comes from the resources under the key
        /// "warningTextRichTextBox".
        /// </summary>
        protected System.Windows.Forms.Label warningTextRichTextBox;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Constructor
        /// </summary>
        public WarningScreenBase() {
            this.InitializeComponent();
            // Ok is only the default, and a subclass constructor may replace it, as
            // FirstActivationDangerScreen does with OkCancel.
            this.DialogBoxStyle = GUILibraryInterfaces.DialogBox.DialogBoxStyle.Ok;
        }

        /// <summary>
        /// Getter for warningTextRichTextBox
        /// </summary>
        protected System.Windows.Forms.Label WarningTextRichTextBox {
            get { return this.warningTextRichTextBox; }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // The components field stays null unless something assigns it, so it is checked before
            // disposal, and base.Dispose still runs in either case.
            if (disposing && this.components != null) {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WarningScreenBase));
            this.warningTextRichTextBox = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // warningTextRichTextBox
            // 
            resources.ApplyResources(this.warningTextRichTextBox, "warningTextRichTextBox");
            this.warningTextRichTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.warningTextRichTextBox.Name = "warningTextRichTextBox";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = global::DeviceView.CommandPanel.Properties.Resources.Information;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // WarningScreenBase
            // 
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.warningTextRichTextBox);
            this.Name = "WarningScreenBase";
            //
            this.PSBackColor.AttributeName = Resources.String1;
            this.PSBackColor.AttributeType = Resources.String1;
            this.PSBackColor.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = Resources.String1;
            this.PSVisible.AttributeType = Resources.String1;
            this.PSVisible.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = Resources.String1;
            this.PSWidgetIdentifer.AttributeType = Resources.String1;
            this.PSWidgetIdentifer.Operation = global::GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            // 
            // $this            
            //
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.warningTextRichTextBox, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
