/*
 * The controls are built first, and then the title and label texts are set from resources.
 * BuildLayout clears the single masked entry, capped at four characters, before each showing. OK
 * or Cancel stores the action word and the typed text as a two-element array in Result's first
 * slot.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using TeSysTResources.Properties;
using TeSysTUtilities;

namespace TesysTPassword
{
    /// <summary>
    /// This dialog asks for the current password when the device is locked. A warning image and a
    /// status line sit above the single field.
    /// </summary>
    internal class EnterPasswordDialogBox : PSDialogBoxStandard
    {
        public EnterPasswordDialogBox()
        {
            InitializeComponent();
            // The title uses the same resource as label3, so the window title and the request line
            // show the same text.
            Title = Resources.ASK_PASS;
            AssignTextforControls();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// label2 holds the bold status text and label3 the request line, while label4 is the
        /// prompt level with the password field at height 161.
        /// </summary>
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox passwordTextBox;
        private System.Windows.Forms.PictureBox beCarrefulBox;
        private System.Windows.Forms.Label label4;

        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.beCarrefulBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.beCarrefulBox)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(99, 87);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 19);
            this.label2.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(99, 118);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0, 15);
            this.label3.TabIndex = 2;
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Location = new System.Drawing.Point(237, 159);
            this.passwordTextBox.MaxLength = 4;
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.Size = new System.Drawing.Size(65, 20);
            this.passwordTextBox.TabIndex = 1;
            this.passwordTextBox.UseSystemPasswordChar = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(99, 161);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0, 15);
            this.label4.TabIndex = 4;
            // 
            // beCarrefulBox
            // 
            this.beCarrefulBox.BackColor = System.Drawing.Color.Transparent;
            this.beCarrefulBox.ErrorImage = null;
            this.beCarrefulBox.Image = global::TesysTPassword.Properties.Resources.Warning;
            this.beCarrefulBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.beCarrefulBox.InitialImage = null;
            this.beCarrefulBox.Location = new System.Drawing.Point(193, 30);
            this.beCarrefulBox.Name = "beCarrefulBox";
            this.beCarrefulBox.Size = new System.Drawing.Size(125, 57);
            this.beCarrefulBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.beCarrefulBox.TabIndex = 9;
            this.beCarrefulBox.TabStop = false;
            // 
            // EnterPasswordDialogBox
            // 
            this.Controls.Add(this.beCarrefulBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.passwordTextBox);
            this.Controls.Add(this.label3);
            this.Name = "EnterPasswordDialogBox";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.Size = new System.Drawing.Size(505, 410);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.passwordTextBox, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.beCarrefulBox, 0);
            ((System.ComponentModel.ISupportInitialize)(this.beCarrefulBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Members

        /// <summary>
        /// Result[0] becomes { "OK", typed text }. Any check against the device password is left to
        /// the caller.
        /// </summary>
        protected override bool ValidateDialog()
        {
            ((Object[])Result)[0] = new Object[2] { "OK", passwordTextBox.Text };
            return (true);
        }

        /// <summary>
        /// Each request for help creates a new HelpUtilities and passes this dialog to it.
        /// </summary>
        protected override void HelpDialog()
        {
            HelpUtilities helpUtilities = new HelpUtilities();
            helpUtilities.DisplayHelp(this);
        }

        /// <summary>
        /// The typed text is returned even on cancel, so callers must test element 0 first.
        /// </summary>
        protected override void CancelOrCloseDialog()
        {
            ((Object[])Result)[0] = new Object[2] { "Cancel", passwordTextBox.Text };
        }

        /// <summary>
        /// Emptying the field on each layout stops a reused dialog from offering the last password
        /// entered.
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            passwordTextBox.Clear();
        }
        #endregion

        /// <summary>
        /// This runs after InitializeComponent, which creates the three labels it writes.
        /// </summary>
        private void AssignTextforControls()
        {
            label2.Text = Resources.STATUS_PASSLOC;
            label4.Text = Resources.F1_PASS;
            label3.Text = Resources.ASK_PASS;
        }
    }
}
