/*
 * Presents a dialog for editing FFT settings: a starting point, a number of points chosen from
 * four sizes, and a display mode. The caller passes an FftSettings through SetUserData, and
 * BuildLayout copies it into the controls. On OK the controls are copied back into that same
 * object, which is then written into the dialog result. Cancel writes only a cancel marker, and
 * either button closes the dialog. Key handlers on the starting-point box drop keystrokes that are
 * not digits or backspace, and Unload detaches the button handler and drops the settings
 * reference.
 */
namespace ScopePanel.CommonControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Text;
    using System.Windows.Forms;
    using GUILibraryInterfaces.Architecture;
    using GUILibraryInterfaces.DialogBox;
    using ScopeGUI;

    [ToolboxItem(false)]
    public sealed class PSFftConfiguration : PSDialogBoxGeneric
    {
        /// <summary>
        /// Reference to the caller's settings object, set by SetUserData and cleared by Unload.
        /// ValidateDialog writes the edited values into it in place.
        /// </summary>
        private FftSettings fftSettings;
        private System.Windows.Forms.ComboBox cmbNberOfPoints;
        private System.Windows.Forms.ComboBox cmbDisplayMode;
        private System.Windows.Forms.TextBox txtStartingPoint;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblStartingpoint;
        private GUILibraryInterfaces.DialogBox.CommandBar commandBar;
        /// <summary>
        /// Set by the KeyDown handler for each key and read by the KeyPress handler that follows,
        /// which uses it to discard the character.
        /// </summary>
        private bool nonNumberEntered = false;
        private System.ComponentModel.IContainer components = null;

        public PSFftConfiguration()
        {
            this.InitializeComponent();
            this.SetLanguage();
            // Subscribed here, renewed in BuildLayout and removed in Unload, so a dialog that is
            // unloaded and shown again still handles button clicks, and only once.
            this.commandBar.ButtonClickedEvent += new GUILibraryInterfaces.DialogBox.CommandBar.CommandBarActionHandler(this.OnButtonClicked);
        }

        private void SetLanguage()
        {
            this.Title = ScopePanel.Properties.Resources.Title_Fft_Configuration_Dialog;
        }

        /// <summary>
        /// Detaches the button handler and releases the settings before the base cleanup runs. The
        /// -= works with a new delegate because delegates over the same method and target compare
        /// equal.
        /// </summary>
        public override void Unload()
        {
            Debug.WriteLine("Dispose::PSFftConfiguration::UnLoad");
            this.commandBar.ButtonClickedEvent -= new GUILibraryInterfaces.DialogBox.CommandBar.CommandBarActionHandler(this.OnButtonClicked);

            this.fftSettings = null;
            base.Unload();
        }
        #region GUILibraryInterfaces.Architecture.IBuildLayout Members


        /// <summary>
        /// SetUserData has to run first for the controls to be filled. When no settings are held,
        /// the controls keep whatever they showed before.
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            this.commandBar.ButtonClickedEvent -= new GUILibraryInterfaces.DialogBox.CommandBar.CommandBarActionHandler(this.OnButtonClicked);
            this.commandBar.ButtonClickedEvent += new GUILibraryInterfaces.DialogBox.CommandBar.CommandBarActionHandler(this.OnButtonClicked);

            if (this.FftSettings == null)
            {
                return;
            }
            // The NumberOfPoints setter maps any value other than 128, 256, 512 or 1024 to the
            // first entry.
            this.StartingPoint = this.FftSettings.StartingPoint;
            this.NumberOfPoints = this.FftSettings.NumberOfPoints;
            this.FftDisplayMode = this.FftSettings.FftDisplayMode;
        }

        #endregion

        #region GUILibraryInterfaces.Architecture.IUISetUserData Members

        /// <summary>
        /// A null userData array leaves any earlier settings untouched. Otherwise the first element
        /// is used as is, so the dialog edits the caller's own instance.
        /// </summary>
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            if (userData == null)
            {
                return;
            }
            // A missing first argument or one that is not an FftSettings falls back to starting
            // point 0, 128 points and linear mode.
            this.fftSettings = (userData.Length > 0 ? userData[0] as FftSettings : null) ?? new FftSettings (0, 128, FftDisplayMode.Linear);
        }

        #endregion

        [Description("Predefined DialogResult Box")]
        public DialogBoxStyle DialogBoxStyle
        {
            get { return this.commandBar.DialogBoxStyle; }
            set { this.commandBar.DialogBoxStyle = value; }
        }

        /// <summary>
        /// The command bar reports 1 for OK and 0 for Cancel. Any other value fills no result, but
        /// CloseDialogBox still runs for every click.
        /// </summary>
        private void OnButtonClicked(object sender, int result)
        {
            switch (result)
            {
                case 1:
                    this.ValidateDialog();
                    break;
                case 0:
                    this.CancelDialog();
                    break;
            }

            this.CloseDialogBox();
        }

        /// <summary>
        /// Expects Result to be an object array with at least one slot. Slot 0 gets "OK" plus the
        /// settings, which are null when SetUserData never supplied any.
        /// </summary>
        private void ValidateDialog()
        {
            if (this.fftSettings != null)
            {
                this.fftSettings.StartingPoint = this.StartingPoint;
                this.fftSettings.NumberOfPoints = this.NumberOfPoints;
                this.fftSettings.FftDisplayMode = this.FftDisplayMode;
            }
            ((object[])this.Result)[0] = new object[] { "OK", this.fftSettings };
        }

        /// <summary>
        /// Uses the same slot as ValidateDialog, but the array holds only the "Cancel" marker and
        /// no settings, so the caller's FftSettings keeps its earlier values.
        /// </summary>
        private void CancelDialog()
        {
            ((object[])this.Result)[0] = new object[] { "Cancel" };
        }

        public FftSettings FftSettings
        {
            get { return this.fftSettings; }
        }

        /// <summary>
        /// Treats the combo index as the enum value, so index 0 maps to the member whose value is
        /// 0. The item order in the resources must follow the enum.
        /// </summary>
        private FftDisplayMode FftDisplayMode
        {
            get
            {
                return (FftDisplayMode)this.cmbDisplayMode.SelectedIndex;
            }

            set
            {
                this.cmbDisplayMode.SelectedIndex = (int)value;
            }
        }

        private int NumberOfPoints
        {
            // Parses the text of the selected item, falling back to 128 when it is not an integer.
            get
            {
                int nbOfPoints;
                if (!int.TryParse(this.cmbNberOfPoints.SelectedItem.ToString(), out nbOfPoints))
                {
                    nbOfPoints = 128;
                }
                return nbOfPoints;
            }
            // Maps the four sizes to indexes 0 to 3 in ascending order. Any other value, for
            // example 300, selects index 0, the same entry as 128.
            set
            {
                switch (value)
                {
                    case 128:
                        this.cmbNberOfPoints.SelectedIndex = 0;
                        break;
                    case 256:
                        this.cmbNberOfPoints.SelectedIndex = 1;
                        break;
                    case 512:
                        this.cmbNberOfPoints.SelectedIndex = 2;
                        break;
                    case 1024:
                        this.cmbNberOfPoints.SelectedIndex = 3;
                        break;
                    default:
                        this.cmbNberOfPoints.SelectedIndex = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Empty or non-numeric text yields 0, because TryParse sets its output to 0 when it fails.
        /// A number beyond the int range also yields 0.
        /// </summary>
        private int StartingPoint
        {
            get
            {
                int startingPoint;
                Int32.TryParse(this.txtStartingPoint.Text, out startingPoint);
                return startingPoint;
            }
            set { this.txtStartingPoint.Text = value.ToString(); }
        }

        /// <summary>
        /// Runs after KeyDown for the same keystroke. Marking the event handled stops the character
        /// from reaching the text box.
        /// </summary>
        private void txtStartingPoint_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (this.nonNumberEntered == true)
                e.Handled = true;
        }

        /// <summary>
        /// Clears the flag first so each keystroke is judged on its own. Only top-row digits,
        /// keypad digits and backspace leave it clear.
        /// </summary>
        private void txtStartingPoint_KeyDown(object sender, KeyEventArgs e)
        {
            this.nonNumberEntered = false;
            // Determine whether the keystroke is a number from the top of the keyboard.
            if (e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9)
            {
                // Determine whether the keystroke is a number from the keypad.
                if (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9)
                {
                    // Determine whether the keystroke is a backspace.
                    if (e.KeyCode != Keys.Back)
                    {
                        this.nonNumberEntered = true;
                    }
                }
            }
        }

        #region IPSUICulture Members

        /// <summary>
        /// Each top-level control gets its resources applied, then its own ChangeUICulture if it
        /// implements IUICulture, then its nested children through ChangeCulture. The dialog's own
        /// "$this" entries are applied last.
        /// </summary>
        public override void ChangeUICulture(System.Globalization.CultureInfo newCulture)
        {
            this.SetLanguage();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(this.GetType());
            foreach (Control control in this.Controls)
            {
                resources.ApplyResources(control, control.Name, newCulture);
                if (control is IUICulture)
                    (control as GUILibraryInterfaces.Architecture.IUICulture).ChangeUICulture(newCulture);
                ChangeCulture(control, resources, newCulture);
            }
            resources.ApplyResources(this, "$this", newCulture);
        }
        /// <summary>
        /// Recurses depth-first through every nested control, applying resources by each control's
        /// Name. Unlike the top level, nested controls are not asked to change culture themselves.
        /// </summary>
        private void ChangeCulture(Control control1, System.ComponentModel.ComponentResourceManager resources, System.Globalization.CultureInfo newCulture)
        {
            foreach (Control control in control1.Controls)
            {
                resources.ApplyResources(control, control.Name, newCulture);
                ChangeCulture(control, resources, newCulture);
            }
        }

        #endregion IPSUICulture Members

        #region IPSUIStatus Members

        /// <summary>
        /// Pairs with ResumeUI. Layout is deferred until the matching ResumeLayout call.
        /// </summary>
        public override void SuspendUI()
        {
            this.SuspendLayout();
        }

        public override void ResumeUI()
        {
            this.ResumeLayout();
        }
        #endregion IPSUIStatus Members

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, not from a finalizer, then
        /// lets the base class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls from the class's resource file, which supplies the combo item texts,
        /// positions and labels. Both combos are drop-down lists, so only listed entries can be
        /// picked, and the two key handlers are attached to the starting-point box.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PSFftConfiguration));
            this.cmbNberOfPoints = new System.Windows.Forms.ComboBox();
            this.cmbDisplayMode = new System.Windows.Forms.ComboBox();
            this.txtStartingPoint = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblStartingpoint = new System.Windows.Forms.Label();
            this.commandBar = new GUILibraryInterfaces.DialogBox.CommandBar();
            this.SuspendLayout();
            // 
            // cmbNberOfPoints
            // 
            this.cmbNberOfPoints.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNberOfPoints.FormattingEnabled = true;
            this.cmbNberOfPoints.Items.AddRange(new object[] {
            resources.GetString("cmbNberOfPoints.Items"),
            resources.GetString("cmbNberOfPoints.Items1"),
            resources.GetString("cmbNberOfPoints.Items2"),
            resources.GetString("cmbNberOfPoints.Items3")});
            resources.ApplyResources(this.cmbNberOfPoints, "cmbNberOfPoints");
            this.cmbNberOfPoints.Name = "cmbNberOfPoints";
            // 
            // cmbDisplayMode
            // 
            this.cmbDisplayMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDisplayMode.FormattingEnabled = true;
            this.cmbDisplayMode.Items.AddRange(new object[] {
            resources.GetString("cmbDisplayMode.Items"),
            resources.GetString("cmbDisplayMode.Items1")});
            resources.ApplyResources(this.cmbDisplayMode, "cmbDisplayMode");
            this.cmbDisplayMode.Name = "cmbDisplayMode";
            // 
            // txtStartingPoint
            // 
            resources.ApplyResources(this.txtStartingPoint, "txtStartingPoint");
            this.txtStartingPoint.Name = "txtStartingPoint";
            this.txtStartingPoint.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtStartingPoint_KeyDown);
            this.txtStartingPoint.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtStartingPoint_KeyPress);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lblStartingpoint
            // 
            resources.ApplyResources(this.lblStartingpoint, "lblStartingpoint");
            this.lblStartingpoint.Name = "lblStartingpoint";
            // 
            // commandBar
            // 
            this.commandBar.DialogBoxStyle = GUILibraryInterfaces.DialogBox.DialogBoxStyle.OkCancel;
            resources.ApplyResources(this.commandBar, "commandBar");
            this.commandBar.Name = "commandBar";
            // 
            // PSFftConfiguration
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.commandBar);
            this.Controls.Add(this.cmbNberOfPoints);
            this.Controls.Add(this.cmbDisplayMode);
            this.Controls.Add(this.txtStartingPoint);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblStartingpoint);
            this.Name = "PSFftConfiguration";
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
            this.PerformLayout();
        }
    }
}
