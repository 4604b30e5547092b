/*
 * Three masked fields, each capped at four characters, take the old password, the new one and its
 * confirmation. The constructor builds the controls, sets the title and fills the labels from
 * resources. BuildLayout clears every field before each showing. OK or Cancel stores a
 * four-element array, with the action word first, in Result's first slot, and no field is compared
 * here.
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
    public class ModifyPasswordDialogBox : PSDialogBoxStandard
    {
        public ModifyPasswordDialogBox()
        {
            InitializeComponent();
            // The title is set after InitializeComponent and uses a different resource from the
            // bold heading in lblTitle.
            Title = Resources.F2_PASSCHG;
            AssignTextforControls();
        }

        #region Windows Form Designer generated code

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblOldPassword;
        /// <summary>
        /// passwordTextBox holds the old password and supplies element 1 of the result,
        /// txtNewPassword supplies element 2 and txtConfirmPswd element 3.
        /// </summary>
        private System.Windows.Forms.TextBox passwordTextBox;
        private TextBox txtNewPassword;
        private TextBox txtConfirmPswd;
        private Label lblConfirmPassword;
        private Label lblNewPassword;

        /// <summary>
        /// Tab indexes 1, 10 and 11 on the old, new and confirm fields make the Tab key move down
        /// the form in that order.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblOldPassword = new System.Windows.Forms.Label();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.lblNewPassword = new System.Windows.Forms.Label();
            this.txtNewPassword = new System.Windows.Forms.TextBox();
            this.txtConfirmPswd = new System.Windows.Forms.TextBox();
            this.lblConfirmPassword = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(66, 72);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(0, 19);
            this.lblTitle.TabIndex = 1;
            // 
            // lblOldPassword
            // 
            this.lblOldPassword.AutoSize = true;
            this.lblOldPassword.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOldPassword.Location = new System.Drawing.Point(66, 164);
            this.lblOldPassword.Name = "lblOldPassword";
            this.lblOldPassword.Size = new System.Drawing.Size(0, 15);
            this.lblOldPassword.TabIndex = 2;
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Location = new System.Drawing.Point(324, 159);
            this.passwordTextBox.MaxLength = 4;
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.Size = new System.Drawing.Size(65, 20);
            this.passwordTextBox.TabIndex = 1;
            this.passwordTextBox.UseSystemPasswordChar = true;
            // 
            // lblNewPassword
            // 
            this.lblNewPassword.AutoSize = true;
            this.lblNewPassword.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNewPassword.Location = new System.Drawing.Point(66, 195);
            this.lblNewPassword.Name = "lblNewPassword";
            this.lblNewPassword.Size = new System.Drawing.Size(0, 15);
            this.lblNewPassword.TabIndex = 4;
            // 
            // txtNewPassword
            // 
            this.txtNewPassword.Location = new System.Drawing.Point(324, 193);
            this.txtNewPassword.MaxLength = 4;
            this.txtNewPassword.Name = "txtNewPassword";
            this.txtNewPassword.PasswordChar = '*';
            this.txtNewPassword.Size = new System.Drawing.Size(65, 20);
            this.txtNewPassword.TabIndex = 10;
            this.txtNewPassword.UseSystemPasswordChar = true;
            // 
            // txtConfirmPswd
            // 
            this.txtConfirmPswd.Location = new System.Drawing.Point(324, 221);
            this.txtConfirmPswd.MaxLength = 4;
            this.txtConfirmPswd.Name = "txtConfirmPswd";
            this.txtConfirmPswd.PasswordChar = '*';
            this.txtConfirmPswd.Size = new System.Drawing.Size(65, 20);
            this.txtConfirmPswd.TabIndex = 11;
            this.txtConfirmPswd.UseSystemPasswordChar = true;
            // 
            // lblConfirmPassword
            // 
            this.lblConfirmPassword.AutoSize = true;
            this.lblConfirmPassword.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblConfirmPassword.Location = new System.Drawing.Point(66, 223);
            this.lblConfirmPassword.Name = "lblConfirmPassword";
            this.lblConfirmPassword.Size = new System.Drawing.Size(0, 15);
            this.lblConfirmPassword.TabIndex = 12;
            // 
            // ModifyPasswordDialogBox
            // 
            this.Controls.Add(this.lblConfirmPassword);
            this.Controls.Add(this.txtConfirmPswd);
            this.Controls.Add(this.txtNewPassword);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblNewPassword);
            this.Controls.Add(this.passwordTextBox);
            this.Controls.Add(this.lblOldPassword);
            this.Name = "ModifyPasswordDialogBox";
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
            this.Controls.SetChildIndex(this.lblOldPassword, 0);
            this.Controls.SetChildIndex(this.passwordTextBox, 0);
            this.Controls.SetChildIndex(this.lblNewPassword, 0);
            this.Controls.SetChildIndex(this.lblTitle, 0);
            this.Controls.SetChildIndex(this.txtNewPassword, 0);
            this.Controls.SetChildIndex(this.txtConfirmPswd, 0);
            this.Controls.SetChildIndex(this.lblConfirmPassword, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region PSDialogBox members
        /// <summary>
        /// Result[0] becomes { "OK", old, new, confirm }, in that order. Callers index by position,
        /// so reordering breaks them.
        /// </summary>
        protected override bool ValidateDialog()
        {
            ((Object[])Result)[0] = new Object[4] { "OK", passwordTextBox.Text, txtNewPassword.Text, txtConfirmPswd.Text };
            // OK is always accepted, so even a mismatched confirmation closes the dialog with
            // "OK".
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
        /// Cancel returns all three fields in the same order as OK, so only element 0 tells the two
        /// apart.
        /// </summary>
        protected override void CancelOrCloseDialog()
        {
            ((Object[])Result)[0] = new Object[4] { "Cancel",  passwordTextBox.Text, txtNewPassword.Text, txtConfirmPswd.Text 
            };
        }

        /// <summary>
        /// All three fields are cleared, so a reused dialog never prefills old or new passwords.
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            passwordTextBox.Clear();
            txtConfirmPswd.Clear();
            txtNewPassword.Clear();
        }
        #endregion

        #region Internal
        /// <summary>
        /// The new and confirm labels reuse the same resources as the create dialog, and the old
        /// label reuses the delete dialog's prompt.
        /// </summary>
        private void AssignTextforControls()
        {
            lblTitle.Text = Resources.F2_PASSCHG_DESC;
            lblConfirmPassword.Text = Resources.ASK_PASSNEW2_EDS;
            lblNewPassword.Text = Resources.ASK_PASSNEW1_EDS;
            lblOldPassword.Text = Resources.ASK_PASSOLD_EDS;
        } 
        #endregion
    }
}
