/*
 * Modal warning form built on WarningScreenBase. Its designer setup applies localized resources
 * both to the inherited warning text box and to the form itself, and it scales by font. The
 * constructor then gives it the shared command panel dialog title.
 */
using System.Windows.Forms;
using System.ComponentModel;
using DeviceView.CommandPanel.Panels.Safety;
using DeviceView.CommandPanel.Properties;
using KernelInterfaces;
namespace DeviceView.CommandPanel.Panels.Safety
{
    public class CommandAlreadyActiveWarningScreen : WarningScreenBase
    {
        private System.ComponentModel.IContainer components = null;

        #region Constructors

        public CommandAlreadyActiveWarningScreen()
        {
            InitializeComponent();
            // Title is assigned after InitializeComponent, so it replaces any title the resource
            // setup may have applied.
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
            // The designer container is disposed only when disposing is true. Whether or not it
            // is, the base is always asked to release its own resources.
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
           System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandAlreadyActiveWarningScreen));
           this.SuspendLayout();
           // 
           // warningTextRichTextBox
           // 
           resources.ApplyResources(this.warningTextRichTextBox, "warningTextRichTextBox");
           // 
           // CommandAlreadyActiveWarningScreen
           // 
           resources.ApplyResources(this, "$this");
           this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
           this.Name = "CommandAlreadyActiveWarningScreen";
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
