/*
 * Modal warning form on WarningScreenBase whose setup localizes only the inherited warning text
 * box and disables automatic scaling. After that setup, the constructor applies the common command
 * panel dialog title.
 */
using System.Windows.Forms;
using System.ComponentModel;
using DeviceView.CommandPanel.Panels.Safety;
using DeviceView.CommandPanel.Properties;
using KernelInterfaces;
namespace DeviceView.CommandPanel.Panels.Safety
{
    public class LocalRuningWarningScreen : WarningScreenBase
    {
        private System.ComponentModel.IContainer components = null;

        #region Constructors

        public LocalRuningWarningScreen()
        {
            InitializeComponent();
            // Setting Title after InitializeComponent makes the shared title win over any value
            // the designer code may set.
            Title = Resources.COMMAND_PANEL_TITLE_DIALOGBOX;

        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is released only when disposing is true. The base class
            // always gets its own Dispose call afterwards.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
           System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalRuningWarningScreen));
           this.SuspendLayout();
           // 
           // warningTextRichTextBox
           // 
           resources.ApplyResources(this.warningTextRichTextBox, "warningTextRichTextBox");
           // 
           // LocalRuningWarningScreen
           // 
           this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
           this.Name = "LocalRuningWarningScreen";
           this.PSBackColor.AttributeName = global::DeviceView.CommandPanel.Properties.Resources.String1;
           this.PSBackColor.AttributeType = global::DeviceView.CommandPanel.Properties.Resources.String1;
           this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
           this.PSVisible.AttributeName = global::DeviceView.CommandPanel.Properties.Resources.String1;
           this.PSVisible.AttributeType = global::DeviceView.CommandPanel.Properties.Resources.String1;
           this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
           this.PSWidgetIdentifer.AttributeName = global::DeviceView.CommandPanel.Properties.Resources.String1;
           this.PSWidgetIdentifer.AttributeType = global::DeviceView.CommandPanel.Properties.Resources.String1;
           this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
           this.ResumeLayout(false);
           this.PerformLayout();

        }
        #endregion Component Designer generated code
        #endregion Methods
    }
}
