/*
 * A dialog with two masked fields, each capped at four characters by MaxLength, collects a new
 * password and its confirmation. The constructor builds the controls and then fills their texts
 * from resources. BuildLayout empties both fields before each showing. OK or Cancel writes an
 * object array into the first slot of Result for the caller to read.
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
    public class CreatePasswordDialogBox : PSDialogBoxStandard
    {
        public CreatePasswordDialogBox()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the labels it writes are created there
            // and would still be null before it runs.
            AssignTextforControls();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// passwordTextBox supplies element 1 of the OK result and txtConfirmPassword element 2, so
        /// swapping them changes what callers receive as new and confirm.
        /// </summary>
        private System.Windows.Forms.TextBox passwordTextBox;
        private System.Windows.Forms.Label lblCreatePassword;
        private System.Windows.Forms.Label lblConfirmPswd;
        private System.Windows.Forms.Label lblCreateNewPswd;
        private TextBox txtConfirmPassword;
        
        private void InitializeComponent()
        {
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.txtConfirmPassword = new System.Windows.Forms.TextBox();
            this.lblCreatePassword = new System.Windows.Forms.Label();
            this.lblConfirmPswd = new System.Windows.Forms.Label();
            this.lblCreateNewPswd = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.Location = new System.Drawing.Point(355, 134);
            this.passwordTextBox.MaxLength = 4;
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.PasswordChar = '*';
            this.passwordTextBox.Size = new System.Drawing.Size(65, 20);
            this.passwordTextBox.TabIndex = 1;
            this.passwordTextBox.UseSystemPasswordChar = true;
            // 
            // txtConfirmPassword
            // 
            this.txtConfirmPassword.Location = new System.Drawing.Point(355, 160);
            this.txtConfirmPassword.MaxLength = 4;
            this.txtConfirmPassword.Name = "txtConfirmPassword";
            this.txtConfirmPassword.PasswordChar = '*';
            this.txtConfirmPassword.Size = new System.Drawing.Size(65, 20);
            this.txtConfirmPassword.TabIndex = 9;
            this.txtConfirmPassword.UseSystemPasswordChar = true;
            // 
            // lblCreatePassword
            // 
            this.lblCreatePassword.AutoSize = true;
            this.lblCreatePassword.Location = new System.Drawing.Point(120, 137);
            this.lblCreatePassword.Name = "lblCreatePassword";
            this.lblCreatePassword.Size = new System.Drawing.Size(0, 13);
            this.lblCreatePassword.TabIndex = 10;
            // 
            // lblConfirmPswd
            // 
            this.lblConfirmPswd.AutoSize = true;
            this.lblConfirmPswd.Location = new System.Drawing.Point(120, 163);
            this.lblConfirmPswd.Name = "lblConfirmPswd";
            this.lblConfirmPswd.Size = new System.Drawing.Size(0, 13);
            this.lblConfirmPswd.TabIndex = 11;
            // 
            // lblCreateNewPswd
            // 
            this.lblCreateNewPswd.AutoSize = true;
            this.lblCreateNewPswd.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCreateNewPswd.Location = new System.Drawing.Point(120, 89);
            this.lblCreateNewPswd.Name = "lblCreateNewPswd";
            this.lblCreateNewPswd.Size = new System.Drawing.Size(0, 20);
            this.lblCreateNewPswd.TabIndex = 12;
            // 
            // CreatePasswordDialogBox
            // 
            this.Controls.Add(this.lblCreateNewPswd);
            this.Controls.Add(this.lblConfirmPswd);
            this.Controls.Add(this.lblCreatePassword);
            this.Controls.Add(this.txtConfirmPassword);
            this.Controls.Add(this.passwordTextBox);
            this.Name = "CreatePasswordDialogBox";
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
            this.Title = null;
            this.Load += new System.EventHandler(this.CreatePasswordDialogBox_Load);
            this.Controls.SetChildIndex(this.passwordTextBox, 0);
            this.Controls.SetChildIndex(this.txtConfirmPassword, 0);
            this.Controls.SetChildIndex(this.lblCreatePassword, 0);
            this.Controls.SetChildIndex(this.lblConfirmPswd, 0);
            this.Controls.SetChildIndex(this.lblCreateNewPswd, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region PSDialogBox members

        /// <summary>
        /// Every field is handed back as typed, with no checks here. Result[0] becomes { "OK", new,
        /// confirm }, so the caller must check the format and that both entries match.
        /// </summary>
        protected override bool ValidateDialog()
        {
            ((Object[])Result)[0] = new Object[3] { "OK", passwordTextBox.Text, txtConfirmPassword.Text };
            return (true);
        }

        /// <summary>
        /// Cancel returns only the first field, as { "Cancel", text }. Callers must test element 0
        /// before reading the rest.
        /// </summary>
        protected override void CancelOrCloseDialog()
        {
            ((Object[])Result)[0] = new Object[2] { "Cancel", passwordTextBox.Text };
        }

        /// <summary>
        /// The dialog instance can be shown more than once, so both fields are emptied on each
        /// layout to stop an earlier entry from reappearing.
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            passwordTextBox.Clear();
            txtConfirmPassword.Clear();
        }

        /// <summary>
        /// Each request for help creates a new HelpUtilities and passes this dialog to it.
        /// </summary>
        protected override void HelpDialog()
        {
            HelpUtilities helpUtilities = new HelpUtilities();
            helpUtilities.DisplayHelp(this);
        }
        #endregion

        private void CreatePasswordDialogBox_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The same resource serves as both the window title and the bold heading.
        /// </summary>
        private void AssignTextforControls()
        {
            lblCreatePassword.Text = Resources.ASK_PASSNEW1_EDS;
            Title = Resources.F2_PASSNEW;
            lblCreateNewPswd.Text = Resources.F2_PASSNEW;
            lblConfirmPswd.Text = Resources.ASK_PASSNEW2_EDS;
        }
    }
}
