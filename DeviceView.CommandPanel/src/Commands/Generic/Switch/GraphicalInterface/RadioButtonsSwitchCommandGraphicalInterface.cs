/*
 * Shows a two-state switch as two radio buttons, each in its own panel inside a two-row table that
 * is added to the base control's ControlsPanel. The buttons do not share a container, so Windows
 * Forms does not uncheck one when the other is checked. The CheckedChanged handlers therefore do
 * this themselves and turn each check change into that state's Entered or Left event. Programmatic
 * changes go through ActivateFirstState and ActivateSecondState, which marshal to the UI thread
 * and set OriginalSender so the events carry the caller's sender. Title pictures and the graphical
 * state are delegated to a manager created in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;

namespace DeviceView.CommandPanel.Commands.Generic.Switch.GraphicalInterface
{
    #region  Class RadioButtonsSwitchCommandGraphicalInterface

    /// <summary>
    /// Graphical interface control for radio buttons command.
    /// </summary>
    public class RadioButtonsSwitchCommandGraphicalInterface : CommandBaseGraphicalInterface, ISwitchCommandGraphicalInterface, ICommandBaseGraphicalInterface
    {
        #region Private variables.
        /// <summary>
        /// Stored mode value, set to Switch by the constructor; this class only reads and writes it
        /// through CommandMode.
        /// </summary>
        private SwitchCommand.CommandModes commandMode;

        private TableLayoutPanel statesTableLayoutPanel;
        private RadioButton firstStateRadioButton;
        private RadioButton secondStateRadioButton;
        private Panel firstStatePanel;
        private Panel secondStatePanel;

        /// <summary>
        /// Save the source of the last modification about the state.
        /// If null, the state is modified directly by this class.
        /// </summary>
        private object originalSender = null;

        /// <summary>
        /// Created once in the constructor with this control and AutoUpdateTitlePicture; State,
        /// StateTitlePictures and the title picture handler all forward to it.
        /// </summary>
        private readonly GraphicalInterfaceTitlePictureManagerDefault titlePictureManager = null;

        /// <summary>
        /// Indicate if the first state picture is visible or not.
        /// </summary>
        private bool firstStatePictureVisible = false;
        /// <summary>
        /// Picture for the first state.
        /// </summary>
        private Image firstStatePicture = null;
        /// <summary>
        /// Indicate if the second state picture is visible or not.
        /// </summary>
        private bool secondStatePictureVisible = false;
        /// <summary>
        /// Picture for the second state.
        /// </summary>
        private Image secondStatePicture = null;
        #endregion

        #region Constructors.

        /// <summary>
        /// Constructor.
        /// </summary>
        public RadioButtonsSwitchCommandGraphicalInterface()
        {
            // InitializeComponent must run first: it creates the buttons and panels that every
            // later member touches and adds the table to ControlsPanel.
            InitializeComponent();
            OriginalSender = this;
            CommandMode = SwitchCommand.CommandModes.Switch;

            // The manager must exist before the next line, whose property setter forwards straight
            // to TitlePictureManager.
            titlePictureManager = new GraphicalInterfaceTitlePictureManagerDefault(this, AutoUpdateTitlePicture);

            TitlePictureGraphicalStateUpdateHandler = titlePictureManager.TitlePictureGraphicalStateUpdateHandlerDefault;
        }
        #endregion

        /// <summary>
        /// Protected access for derived classes; InitializeComponent creates both buttons, so these
        /// are non-null after construction.
        /// </summary>
        protected RadioButton FirstStateRadioButton
        {
            get { return firstStateRadioButton; }
        }

        protected RadioButton SecondStateRadioButton
        {
            get { return secondStateRadioButton; }
        }

        protected GraphicalInterfaceTitlePictureManagerDefault TitlePictureManager
        {
            get { return titlePictureManager; }
        }

        /// <summary>
        /// Overrides the base entry point so the manager performs the title refresh.
        /// </summary>
        public override void UpdateTitlePicture()
        {
            TitlePictureManager.UpdateTitlePicture();
        }

        #region Private methods.
        /// <summary>
        /// Set to this by the constructor and restored to this at the end of each Activate call.
        /// </summary>
        protected object OriginalSender
        {
            get { return originalSender; }
            set { originalSender = value; }
        }

        /// <summary>
        /// Subscribed in Initialize. Setting the other button's Checked from here raises that
        /// button's CheckedChanged synchronously, so its handler runs nested inside this one.
        /// </summary>
        private void FirstStateChangedHandler(object sender, EventArgs eventArguments)
        {
            // The radio button passes itself as sender, so this test only filters a direct call
            // made with this control as sender.
            if (sender != this)
            {
                // Trace: with the second state checked, a click on the first button lands here and
                // unchecks the second button. That button's handler raises SecondStateLeft and
                // updates the title picture, and only then is FirstStateEntered raised; both
                // events carry OriginalSender.
                if (FirstStateRadioButton.Checked)
                {
                    // User activated the first state.
                    // The buttons sit in separate panels, so the other one is unchecked here.
                    SecondStateRadioButton.Checked = false;
                    if (FirstStateEntered != null)
                    {
                        FirstStateEntered(OriginalSender, true);
                    }
                }
                else
                {
                    // User deactivated the first state.
                    if (FirstStateLeft != null)
                    {
                        // Reached when the first button is unchecked, either by the second
                        // button's handler or by ActivateFirstState(sender, false); the latter
                        // does not check the second button, so both can end unchecked.
                        FirstStateLeft(OriginalSender, false);
                    }
                }
                // Update title picture because of state change.
                AutoUpdateTitlePicture();
            }
        }

        /// <summary>
        /// Mirror of FirstStateChangedHandler with the two buttons and their events swapped.
        /// </summary>
        private void SecondStateChangedHandler(object sender, EventArgs eventArguments)
        {
            if (sender != this)
            {
                if (SecondStateRadioButton.Checked)
                {
                    // User activated the second state.
                    // The buttons sit in separate panels, so the other one is unchecked here.
                    FirstStateRadioButton.Checked = false;
                    if (SecondStateEntered != null)
                    {
                        SecondStateEntered(OriginalSender, true);
                    }
                }
                else
                {
                    // User deactivated the second state.
                    if (SecondStateLeft != null)
                    {
                        SecondStateLeft(OriginalSender, false);
                    }
                }
                // Update title picture because of state change.
                AutoUpdateTitlePicture();
            }
        }
        #endregion

        #region Implementation of ISwitchCommandGraphicalInterface
        public SwitchCommand.CommandModes CommandMode
        {
            get { return commandMode; }
            set { commandMode = value; }
        }

        /// <summary>
        /// The color, label, Enabled and Visible setters go through Set helpers that marshal to the
        /// UI thread.
        /// </summary>
        public Color FirstStateBackColor
        {
            get { return FirstStateRadioButton.BackColor; }
            set { SetFirstStateBackColor(value); }
        }

        public Color FirstStateForeColor
        {
            get { return FirstStateRadioButton.ForeColor; }
            set { SetFirstStateForeColor(value); }
        }

        public virtual String FirstStateLabel
        {
            get { return FirstStateRadioButton.Text; }
            set { SetFirstStateLabel(value); }
        }

        /// <summary>
        /// The picture is kept in a field and shown on the button only while
        /// FirstStatePictureVisible is true, so it can be set while hidden and appear later.
        /// </summary>
        public Image FirstStatePicture
        {
            get { return firstStatePicture; }
            set
            {
                firstStatePicture = value;
                if (FirstStatePictureVisible)
                {
                    FirstStateRadioButton.Image = firstStatePicture;
                }
                else
                {
                    FirstStateRadioButton.Image = null;
                }
            }
        }

        /// <summary>
        /// Example: set FirstStatePicture while this is false and the button shows no image;
        /// setting this to true then copies the stored picture onto it, and false clears it again.
        /// </summary>
        public bool FirstStatePictureVisible
        {
            get { return firstStatePictureVisible; }
            set
            {
                firstStatePictureVisible = value;
                if (firstStatePictureVisible)
                {
                    FirstStateRadioButton.Image = FirstStatePicture;
                }
                else
                {
                    FirstStateRadioButton.Image = null;
                }
            }
        }

        /// <summary>
        /// As with check changes, the title picture is refreshed through AutoUpdateTitlePicture
        /// after each change.
        /// </summary>
        public virtual Boolean FirstStateEnabled
        {
            get { return FirstStateRadioButton.Enabled; }
            set 
            { 
                SetFirstStateEnabled(value);
                AutoUpdateTitlePicture();
            }
        }

        public virtual Boolean FirstStateVisible
        {
            get { return FirstStateRadioButton.Visible; }
            set
            {
                SetFirstStateVisible(value);
                AutoUpdateTitlePicture();
            }
        }

        /// <summary>
        /// Can be called from any thread; Invoke runs this same method on the UI thread and blocks
        /// until it returns.
        /// </summary>
        public virtual void ActivateFirstState(object sender, bool activate)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetBoolSenderDelegate(ActivateFirstState), new object[] { sender, activate });
            }
            else
            {
                // The Checked assignment raises CheckedChanged synchronously, so the handler reads
                // this sender and passes it to the events. Resetting to this afterwards makes
                // later user clicks report this control. If activate already equals the button
                // state, no CheckedChanged is raised and no event fires.
                OriginalSender = sender;
                FirstStateRadioButton.Checked = activate;
                AutoUpdateTitlePicture();
                OriginalSender = this;
            }
        }

        /// <summary>
        /// Reads the button directly; both states can report false after a deactivation.
        /// </summary>
        public virtual bool FirstStateIsActivated()
        {
            return FirstStateRadioButton.Checked;
        }

        /// <summary>
        /// Raised with true when the first button becomes checked and with false when it is
        /// unchecked, and only after Initialize has attached the handlers.
        /// </summary>
        public event SwitchCommandStateEventHandler FirstStateEntered;
        public event SwitchCommandStateEventHandler FirstStateLeft;

        public Color SecondStateBackColor
        {
            get { return SecondStateRadioButton.BackColor; }
            set { SetSecondStateBackColor(value); }
        }

        public Color SecondStateForeColor
        {
            get { return SecondStateRadioButton.ForeColor; }
            set { SetSecondStateForeColor(value); }
        }

        public virtual String SecondStateLabel
        {
            get { return SecondStateRadioButton.Text; }
            set { SetSecondStateLabel(value); }
        }

        /// <summary>
        /// Same stored-picture rule as the first state: the button shows the picture only while
        /// SecondStatePictureVisible is true.
        /// </summary>
        public Image SecondStatePicture
        {
            get { return secondStatePicture; }
            set
            {
                secondStatePicture = value;
                if (SecondStatePictureVisible)
                {
                    SecondStateRadioButton.Image = secondStatePicture;
                }
                else
                {
                    SecondStateRadioButton.Image = null;
                }
            }
        }

        public bool SecondStatePictureVisible
        {
            get { return secondStatePictureVisible; }
            set
            {
                secondStatePictureVisible = value;
                if (SecondStatePictureVisible)
                {
                    SecondStateRadioButton.Image = SecondStatePicture;
                }
                else
                {
                    SecondStateRadioButton.Image = null;
                }
            }
        }

        public virtual Boolean SecondStateEnabled
        {
            get { return SecondStateRadioButton.Enabled; }
            set
            {
                SetSecondStateEnabled(value);
                AutoUpdateTitlePicture();
            }
        }

        public virtual Boolean SecondStateVisible
        {
            get { return SecondStateRadioButton.Visible; }
            set
            {
                SetSecondStateVisible(value);
                AutoUpdateTitlePicture();
            }
        }

        /// <summary>
        /// Same thread marshalling and OriginalSender swap as ActivateFirstState, applied to the
        /// second button.
        /// </summary>
        public virtual void ActivateSecondState(object sender, bool activate)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetBoolSenderDelegate(ActivateSecondState), new object[] { sender, activate });
            }
            else
            {
                OriginalSender = sender;
                SecondStateRadioButton.Checked = activate;
                AutoUpdateTitlePicture();
                OriginalSender = this;
            }
        }

        public virtual bool SecondStateIsActivated()
        {
            return SecondStateRadioButton.Checked;
        }

        public event SwitchCommandStateEventHandler SecondStateEntered;
        public event SwitchCommandStateEventHandler SecondStateLeft;

        /// <summary>
        /// Computed by the title picture manager, not read from the buttons.
        /// </summary>
        public SwitchCommandGraphicalState State
        {
            get { return TitlePictureManager.GetState(); }
        }

        /// <summary>
        /// Reads and writes forward to the manager's per-state picture table.
        /// </summary>
        public IDictionary<SwitchCommandGraphicalState, System.Drawing.Image> StateTitlePictures
        {
            get { return TitlePictureManager.StateTitlePictures; }
            set { TitlePictureManager.StateTitlePictures = value; }
        }

        public SwitchCommandGraphicalStateUpdateHandler TitlePictureGraphicalStateUpdateHandler
        {
            get { return TitlePictureManager.TitlePictureGraphicalStateUpdateHandler; }
            set { TitlePictureManager.TitlePictureGraphicalStateUpdateHandler = value; }
        }

        /// <summary>
        /// Handlers are attached here, not in the constructor, so check changes before Initialize
        /// raise no state events. Calling Initialize twice without Release would attach them twice
        /// and raise each event twice.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            FirstStateRadioButton.CheckedChanged += FirstStateChangedHandler;
            SecondStateRadioButton.CheckedChanged += SecondStateChangedHandler;
        }

        /// <summary>
        /// Detaches before base.Release, the reverse order of Initialize.
        /// </summary>
        public override void Release()
        {
            FirstStateRadioButton.CheckedChanged -= FirstStateChangedHandler;
            SecondStateRadioButton.CheckedChanged -= SecondStateChangedHandler;
            base.Release();
        }

        /// <summary>
        /// Each Set helper follows the same pattern: off the UI thread it re-enters itself through
        /// Invoke with the same argument, and on the UI thread it sets the button property.
        /// </summary>
        protected void SetFirstStateBackColor(Color color)
        {
            if (InvokeRequired)
            {
                Invoke(new SetColorDelegate(SetFirstStateBackColor), new object[] { color });
            }
            else
            {
                FirstStateRadioButton.BackColor = color;
            }
        }

        protected void SetFirstStateForeColor(Color color)
        {
            if (InvokeRequired)
            {
                Invoke(new SetColorDelegate(SetFirstStateForeColor), new object[] { color });
            }
            else
            {
                FirstStateRadioButton.ForeColor = color;
            }
        }

        protected void SetFirstStateLabel(String label)
        {
            if (InvokeRequired)
            {
                Invoke(new SetTextDelegate(SetFirstStateLabel), new object[] { label });
            }
            else
            {
                FirstStateRadioButton.Text = label;
            }
        }

        protected void SetFirstStateEnabled(Boolean enabled)
        {
            if (InvokeRequired)
            {
                Invoke(new SetBoolDelegate(SetFirstStateEnabled), new object[] { enabled });
            }
            else
            {
                FirstStateRadioButton.Enabled = enabled;
            }
        }

        protected void SetFirstStateVisible(Boolean visible)
        {
            if (InvokeRequired)
            {
                Invoke(new SetBoolDelegate(SetFirstStateVisible), new object[] { visible });
            }
            else
            {
                FirstStateRadioButton.Visible = visible;
            }
        }

        protected void SetSecondStateBackColor(Color color)
        {
            if (InvokeRequired)
            {
                Invoke(new SetColorDelegate(SetSecondStateBackColor), new object[] { color });
            }
            else
            {
                SecondStateRadioButton.BackColor = color;
            }
        }

        protected void SetSecondStateForeColor(Color color)
        {
            if (InvokeRequired)
            {
                Invoke(new SetColorDelegate(SetSecondStateForeColor), new object[] { color });
            }
            else
            {
                SecondStateRadioButton.ForeColor = color;
            }
        }

        protected void SetSecondStateLabel(String label)
        {
            if (InvokeRequired)
            {
                Invoke(new SetTextDelegate(SetSecondStateLabel), new object[] { label });
            }
            else
            {
                SecondStateRadioButton.Text = label;
            }
        }

        protected void SetSecondStateEnabled(Boolean enabled)
        {
            if (InvokeRequired)
            {
                Invoke(new SetBoolDelegate(SetSecondStateEnabled), new object[] { enabled });
            }
            else
            {
                SecondStateRadioButton.Enabled = enabled;
            }
        }

        protected void SetSecondStateVisible(Boolean visible)
        {
            if (InvokeRequired)
            {
                Invoke(new SetBoolDelegate(SetSecondStateVisible), new object[] { visible });
            }
            else
            {
                SecondStateRadioButton.Visible = visible;
            }
        }
        #endregion

        #region Code généré par le Concepteur de composants
        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Nothing in this class assigns components, so normally only base.Dispose does work.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Composant Designer generated code
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.statesTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.firstStatePanel = new System.Windows.Forms.Panel();
            this.firstStateRadioButton = new System.Windows.Forms.RadioButton();
            this.secondStatePanel = new System.Windows.Forms.Panel();
            this.secondStateRadioButton = new System.Windows.Forms.RadioButton();
            this.statesTableLayoutPanel.SuspendLayout();
            this.firstStatePanel.SuspendLayout();
            this.secondStatePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // statesTableLayoutPanel
            // 
            this.statesTableLayoutPanel.AutoSize = true;
            this.statesTableLayoutPanel.ColumnCount = 1;
            this.statesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.statesTableLayoutPanel.Controls.Add(this.firstStatePanel, 0, 0);
            this.statesTableLayoutPanel.Controls.Add(this.secondStatePanel, 0, 1);
            this.statesTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statesTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.statesTableLayoutPanel.Name = "statesTableLayoutPanel";
            this.statesTableLayoutPanel.RowCount = 2;
            this.statesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.statesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.statesTableLayoutPanel.Size = new System.Drawing.Size(104, 81);
            this.statesTableLayoutPanel.TabIndex = 0;
            // 
            // firstStatePanel
            // 
            this.firstStatePanel.Controls.Add(this.firstStateRadioButton);
            this.firstStatePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.firstStatePanel.Location = new System.Drawing.Point(0, 0);
            this.firstStatePanel.Margin = new System.Windows.Forms.Padding(0);
            this.firstStatePanel.Name = "firstStatePanel";
            this.firstStatePanel.Size = new System.Drawing.Size(104, 40);
            this.firstStatePanel.TabIndex = 2;
            // 
            // firstStateRadioButton
            // 
            this.firstStateRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.firstStateRadioButton.Location = new System.Drawing.Point(3, 3);
            this.firstStateRadioButton.Name = "firstStateRadioButton";
            this.firstStateRadioButton.Size = new System.Drawing.Size(98, 35);
            this.firstStateRadioButton.TabIndex = 0;
            this.firstStateRadioButton.Text = "firstStateRadioButton";
            this.firstStateRadioButton.UseVisualStyleBackColor = true;
            // 
            // secondStatePanel
            // 
            this.secondStatePanel.Controls.Add(this.secondStateRadioButton);
            this.secondStatePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.secondStatePanel.Location = new System.Drawing.Point(0, 40);
            this.secondStatePanel.Margin = new System.Windows.Forms.Padding(0);
            this.secondStatePanel.Name = "secondStatePanel";
            this.secondStatePanel.Size = new System.Drawing.Size(104, 41);
            this.secondStatePanel.TabIndex = 3;
            // 
            // secondStateRadioButton
            // 
            this.secondStateRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.secondStateRadioButton.Location = new System.Drawing.Point(3, 3);
            this.secondStateRadioButton.Name = "secondStateRadioButton";
            this.secondStateRadioButton.Size = new System.Drawing.Size(98, 35);
            this.secondStateRadioButton.TabIndex = 1;
            this.secondStateRadioButton.Text = "secondStateRadioButton";
            this.secondStateRadioButton.UseVisualStyleBackColor = true;
            // 
            // CheckBoxesGenericSwitchCommandGraphicalInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "CheckBoxesGenericSwitchCommandGraphicalInterface";
            this.statesTableLayoutPanel.ResumeLayout(false);
            this.firstStatePanel.ResumeLayout(false);
            this.secondStatePanel.ResumeLayout(false);
            this.ResumeLayout(false);

            ControlsPanel.Controls.Add(statesTableLayoutPanel);
        }
        #endregion
        #endregion

        #region ICommandBaseGraphicalInterface Members

        /// <summary>
        /// Explicit implementation: through the interface, Enabled and Visible act on the whole
        /// control via Control.Enabled and Control.Visible, while FirstStateEnabled and its kin act
        /// on a single button.
        /// </summary>
        bool ICommandBaseGraphicalInterface.Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        bool ICommandBaseGraphicalInterface.Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        #endregion
    }
    #endregion
}
