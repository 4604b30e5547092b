namespace DeviceView.ControlPanel.Safety {
    using DeviceView.ControlPanel.Properties;

    public class LocalForcingWarningScreen : WarningScreenBase {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public LocalForcingWarningScreen() {
            this.InitializeComponent();
            this.Title = Resources.COMMAND_PANEL_TITLE_DIALOGBOX;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalForcingWarningScreen));
            this.SuspendLayout();
            // 
            // warningTextRichTextBox
            // 
            resources.ApplyResources(this.warningTextRichTextBox, "warningTextRichTextBox");

            // 
            // LocalForcingWarningScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "LocalForcingWarningScreen";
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
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
