using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using GUILibraryInterfaces;
using GUILibraryInterfaces.DialogBox;
using ScopePanel.Properties;
using System.Globalization;
using GUILibraryInterfaces.Architecture;


namespace ScopePanel.CommonControls
{
    /// <summary>
    /// Dialog for editing a trace comment; it writes "OK" with the text, or "Cancel", into Result.
    /// </summary>
    [ToolboxItem(false)]
    public class PSTraceComments : PSDialogBoxGeneric
    {
        #region Variable Declaration
        RichTextBox txtComment;
        CommandBar commandBar;
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor, initialize stuff
        /// </summary>
        public PSTraceComments()
            : base()
        {
            InitializeComponent();
            SetLanguage();
            commandBar.ButtonClickedEvent += OnButtonClicked;
        }

        /// <summary>
        /// Set the language
        /// </summary>
        void SetLanguage()
        {
            Title = Resources.Title_Trace_Comment_Dialog;
        }

        /// <summary>
        /// override the dispose methods
        /// </summary>
        public override void Unload()
        {
            Debug.WriteLine("Dispose::PSTraceComment::UnLoad");
            commandBar.ButtonClickedEvent -= OnButtonClicked;
            base.Unload();
        }

        /// <summary>
        /// Renews the button handler that Unload removes, so a dialog shown again still closes.
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            commandBar.ButtonClickedEvent -= OnButtonClicked;
            commandBar.ButtonClickedEvent += OnButtonClicked;
        }
        #endregion

        #region Derived Public Methods
        /// <summary>
        /// This method will be called by other parts of the code to set any immediate data for the PSDialogBox
        /// </summary>
        /// <param name="userData"></param>
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);

            // if null do nothing
            if (userData == null)
            {
                return;
            }
            // A missing, non-string or empty first element clears the comment box.
            string text = userData.Length > 0 ? userData[0] as string : null;
            if(!string.IsNullOrEmpty(text))
                Comment = text;
            else
                Comment = string.Empty;


        }
        #endregion

        /// <summary>
        /// The style of the dialog box
        /// </summary>
        [System.ComponentModel.Description("Predefined DialogResult Box")]
        public DialogBoxStyle DialogBoxStyle
        {
            get { return commandBar.DialogBoxStyle; }
            set
            {
                commandBar.DialogBoxStyle = value;
            }
        }

        /// <summary>
        /// The raw button code is stored first, so a code other than OK or 0 closes the dialog with
        /// only that number in Result.
        /// </summary>
        private void OnButtonClicked(object sender, int result)
        {
            ((object[])Result)[0] = result;
            switch (result)
            {
                case (int)DialogResult.OK:
                    ValidateDialog();
                    break;
                // 0 is handled as cancel; the raw code is replaced by the "Cancel" array.
                case 0:
                    CancelDialog();
                    break;
            }
            CloseDialogBox();
        }

        /// <summary>
        /// This method validates all the fields on the dialog box.
        /// </summary>
        protected void ValidateDialog()
        {
            ((object[])Result)[0] = new object[] { "OK", Comment};
        }

        /// <summary>
        /// This method cancels the form
        /// Stores a "Cancel" value in the UserData property
        /// </summary>
        protected void CancelDialog()
        {
            ((object[])Result)[0] = new object[] { "Cancel" };
        }

        /// <summary>
        /// Setting the comment moves the caret to the end of the text so typing continues after the
        /// existing comment.
        /// </summary>
        private string Comment
        {
            get
            {
                return txtComment.Text;
            }
            set
            {
                txtComment.Text = value;
                txtComment.SelectionStart = txtComment.Text.Length;
            }
        }
        #region IUICulture members
        /// <summary>
        /// Changes the UI culture
        /// </summary>
        /// <param name="newCulture">The new culture</param>
        public override void ChangeUICulture(CultureInfo newCulture)
        {
            // Same culture refresh as the parameter dialog: every control at every depth is
            // re-localized, then the form itself.
            SetLanguage();
            ComponentResourceManager resources = new ComponentResourceManager(GetType());
            foreach (Control c in Controls)
            {
                resources.ApplyResources(c, c.Name, newCulture);
                {
                    var control = c as IUICulture;
                    if (control != null) control.ChangeUICulture(newCulture);
                }
                ChangeCulture(c, resources, newCulture);
            }
            resources.ApplyResources(this, "$this", newCulture);
        }
        /// <summary>
        /// Changes the UI culture
        /// </summary>
        /// <param name="control1">The control</param>
        /// <param name="resources">The resource</param>
        /// <param name="newCulture">The new culture object</param>
        private void ChangeCulture(Control control1, ComponentResourceManager resources, CultureInfo newCulture)
        {
            foreach (Control c in control1.Controls)
            {
                resources.ApplyResources(c, c.Name, newCulture);
                ChangeCulture(c, resources, newCulture);
            }
        }
        /// <summary>
        /// Used to suspend control layout logic whenever some operations are performed
        /// to the controls inside this control container.
        /// </summary>
        public override void SuspendUI()
        {
            this.SuspendLayout();
        }

        /// <summary>
        /// As per MSDN Documentation " Resumes usual layout logic, optionally applying 
        /// pending layout requests"
        /// </summary>
        public override void ResumeUI()
        {
            this.ResumeLayout();
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PSTraceComments));
            txtComment = new RichTextBox();
            commandBar = new CommandBar();
            this.SuspendLayout();
            // 
            // txtComment
            // 
            resources.ApplyResources(txtComment, "txtComment");
            txtComment.Name = "txtComment";
            // 
            // commandBar
            // 
            commandBar.DialogBoxStyle = DialogBoxStyle.OkCancel;
            resources.ApplyResources(commandBar, "commandBar");
            commandBar.Name = "commandBar";
            // 
            // PSTraceComments
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(txtComment);
            this.Controls.Add(commandBar);
            this.Name = "PSTraceComments";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
