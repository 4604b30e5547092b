/*
 * A dialog with one masked field, capped at four characters, asks for the current password before
 * it is removed. The constructor builds the controls and fills their texts from resources.
 * BuildLayout clears the field before each showing. OK or Cancel writes a two-element array,
 * holding the action word and the typed text, into Result's first slot.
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
    public class DeletePasswordDialogBox : PSDialogBoxStandard
    {
        
        public DeletePasswordDialogBox()
        {
            InitializeComponent();
            // This must follow InitializeComponent, since the labels it fills are created there.
            AssignTextforControls();
        }

        #region Windows Form Designer generated code

        private System.Windows.Forms.Label lblDeletePassword;
        /// <summary>
        /// This is the only input, and its text becomes element 1 of both the OK and the Cancel
        /// results.
        /// </summary>
        private System.Windows.Forms.TextBox passwordTextBox;
        private System.Windows.Forms.Label lblAskDelete;

        private void InitializeComponent()
        {
            this.lblDeletePassword = new System.Windows.Forms.Label();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.lblAskDelete = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblDeletePassword
            // 
            this.lblDeletePassword.AutoSize = true;
            this.lblDeletePassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDeletePassword.Location = new System.Drawing.Point(150, 88);
            this.lblDeletePassword.Name = "lblDeletePassword";
            this.lblDeletePassword.Size = new System.Drawing.Size(0, 19);
            this.lblDeletePassword.TabIndex = 1;
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Location = new System.Drawing.Point(356, 161);
            this.passwordTextBox.MaxLength = 4;
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.Size = new System.Drawing.Size(65, 20);
            this.passwordTextBox.TabIndex = 1;
            this.passwordTextBox.UseSystemPasswordChar = true;
            // 
            // lblAskDelete
            // 
            this.lblAskDelete.AutoSize = true;
            this.lblAskDelete.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAskDelete.Location = new System.Drawing.Point(150, 161);
            this.lblAskDelete.Name = "lblAskDelete";
            this.lblAskDelete.Size = new System.Drawing.Size(0, 15);
            this.lblAskDelete.TabIndex = 4;
            // 
            // DeletePasswordDialogBox
            // 
            this.Controls.Add(this.lblDeletePassword);
            this.Controls.Add(this.lblAskDelete);
            this.Controls.Add(this.passwordTextBox);
            this.Name = "DeletePasswordDialogBox";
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
            this.Controls.SetChildIndex(this.passwordTextBox, 0);
            this.Controls.SetChildIndex(this.lblAskDelete, 0);
            this.Controls.SetChildIndex(this.lblDeletePassword, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region PSDialogBox members

        /// <summary>
        /// Result[0] becomes { "OK", typed password }. Nothing is checked here, so the caller
        /// compares the entry with the device password before removing it.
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
        /// This has the same shape as the OK result, so callers tell the two apart only by element
        /// 0.
        /// </summary>
        protected override void CancelOrCloseDialog()
        {
            ((Object[])Result)[0] = new Object[2] { "Cancel", passwordTextBox.Text };
        }

        /// <summary>
        /// This clears any earlier entry so a reused dialog never shows a stale password.
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            passwordTextBox.Clear();
        }
        #endregion

        /// <summary>
        /// The heading and the field prompt use separate resources.
        /// </summary>
        private void AssignTextforControls()
        {
            lblDeletePassword.Text = Resources.ASK_PASSOLD_DESC;
            // The window title comes from a third resource, separate from both the bold heading
            // and the field prompt.
            Title = Resources.F2_PASSDEL;
            lblAskDelete.Text = Resources.ASK_PASSOLD_EDS;
        }
    }
}
