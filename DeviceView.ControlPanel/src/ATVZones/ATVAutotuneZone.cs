/*
 * A WinForms zone that lets the user start an autotune on a device through one push button. The
 * registration overrides resolve three states (connected, in fault, autotune allowed) and one
 * command from configuration paths, hooking a handler to each one that resolves. Those handlers
 * and the click handler then decide whether the button is enabled and how it is drawn. A click
 * disables the button and writes true to the command. The command's change callback enables the
 * button again if the fault value reads "False", and DestroyLayout removes the same handlers
 * before the base teardown.
 */
using DeviceView.ControlPanel.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace DeviceView.ControlPanel.ATVZones
{
    /// <summary>
    /// Zone that can start a device Autotuning
    /// </summary>
    public class ATVAutotuneZone : BaseZone.ZoneBase
    {
        #region Registers

        /// <summary>
        /// Command states configuration
        /// </summary>
        public const string ATV_COMMAND_STATES_CONF = "MDL#Environment|CFG#ATVCommandState";

        /// <summary>
        /// Read is connected state
        /// </summary>
        public const string STATE_IS_CONNECTED = "MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state";

        /// <summary>
        /// Read is in alarm state
        /// </summary>
        public const string STATE_IN_FAULT = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#InFault|ATB#value";

        /// <summary>
        /// Read autotune allowed state
        /// </summary>
        public const string STATE_AUTOTUNE_ALLOWED = "MDL#Environment|CFG#ATVCommandState|PRM#State_AutotuneAllowed|ATB#command.state";

        /// <summary>
        /// Write Autotune command
        /// </summary>
        public const string COMMAND_AUTOTUNE = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Autotune|ATB#command.state";

        #endregion

        #region Fields

        /// <summary>
        /// Represents the is connected state.
        /// </summary>
        private State isConnected;

        /// <summary>
        /// Represents the is in alarm state
        /// </summary>
        private State isInFault;

        /// <summary>
        /// Represents the autotune allowed state.
        /// </summary>
        private State autotuneAllowed;

        /// <summary>
        /// Represents the auto tune command
        /// </summary>
        private Command autotune;

        /// <summary>
        /// A delegate method that asks to change the state of the autotune Button.
        /// </summary>
        private readonly AskToChangeAutotuneButtonEnableSateDelegate askToChangeAutotuneButtonEnableSateDelegate;

        #endregion


        #region Constructor / Destructor

        /// <summary>
        /// The zone starts disabled and stays that way until the connected state reports "True".
        /// </summary>
        public ATVAutotuneZone()
        {
            InitializeComponent();
            EnabledZone(false);
            // The delegate is built once here, and askToChangeAutotuneButtonState reuses it each
            // time it has to marshal itself onto the UI thread.
            askToChangeAutotuneButtonEnableSateDelegate = new AskToChangeAutotuneButtonEnableSateDelegate(askToChangeAutotuneButtonState);
        }

        /// <summary>
        /// This detaches exactly the handlers that StatesPathToRegister and CommandsPathToRegister
        /// attached, so no callback reaches this control after teardown.
        /// </summary>
        public override void DestroyLayout()
        {
            if (isConnected != null)
                isConnected.stateChanged -= NotifyConnectedStateChanged;
            // The states and the command are only subscribed when their path resolves; a path
            // that returned null at registration leaves nothing to unsubscribe.
            if (isInFault != null)
                isInFault.stateChanged -= NotifyIsInFaultStateChanged;
            if (autotune != null)
                autotune.commandChanged -= NotifyWriteAutotuneCommandSuccess;
            if (autotuneAllowed != null)
                autotuneAllowed.stateChanged -= NotifyAllowedStateChanged;
            base.DestroyLayout();
        }

        #endregion


        /// <summary>
        /// Each path is resolved, subscribed and added only when it resolves, so the list holds
        /// zero to three states. For example, if the fault path does not resolve, the list holds
        /// two entries and isInFault is left null.
        /// </summary>
        protected override List<State> StatesPathToRegister()
        {

            List<State> result = new List<State>();

            //connected
            this.isConnected = this.RetreiveStateFromPath(STATE_IS_CONNECTED);

            if (this.isConnected != null)
            {
                this.isConnected.stateChanged += NotifyConnectedStateChanged;
                result.Add(this.isConnected);
            }

            //is In alarm
            this.isInFault = this.RetreiveStateFromPath(STATE_IN_FAULT);

            if (this.isInFault != null)
            {
                this.isInFault.stateChanged += NotifyIsInFaultStateChanged;
                result.Add(this.isInFault);
            }

            //autotune enabled state
            this.autotuneAllowed = this.RetreiveStateFromPath(STATE_AUTOTUNE_ALLOWED);

            if (this.autotuneAllowed != null)
            {
                this.autotuneAllowed.stateChanged += NotifyAllowedStateChanged;
                result.Add(this.autotuneAllowed);
            }


            return result;
        }

        /// <summary>
        /// The service identifier is set on the command before it is returned, so it is in place
        /// when the base class registers the command.
        /// </summary>
        protected override List<Command> CommandsPathToRegister()
        {

            List<Command> result = new List<Command>();
            this.autotune = this.RetreiveCommandFromPath(COMMAND_AUTOTUNE);

            if (this.autotune != null)
            {
                this.autotune.commandChanged += NotifyWriteAutotuneCommandSuccess;
                this.autotune.ServiceId = "AutotuneCommandService";
                result.Add(this.autotune);
            }

            return result;
        }

        public override void Initialize()
        {
        }

        /// <summary>
        /// Method invoked each time the autotune allowed state is changed.
        /// </summary>
        /// <param name="sender"></param>
        public void NotifyAllowedStateChanged(object sender)
        {
            // bool.TrueString is "True" and == on strings is an ordinal, case-sensitive
            // comparison. Any other value, including "true" or null, counts as not allowed.
            if (InvokeRequired)
                BeginInvoke((MethodInvoker)(() => this.AllowedZone(this.autotuneAllowed.value == bool.TrueString)));
            else
                this.AllowedZone(this.autotuneAllowed.value == bool.TrueString);
        }

        public void NotifyConnectedStateChanged(object sender)
        {
            // This method posts itself to the UI thread with BeginInvoke, so the connected value
            // is read when the posted call runs, not when the event fired.
            if (InvokeRequired)
                BeginInvoke((MethodInvoker)(() => this.NotifyConnectedStateChanged(sender)));
            else
            {
                // The button request goes through askToChangeAutotuneButtonState, which applies it
                // only when this control is Enabled and the fault value is "False".
                this.EnabledZone(this.isConnected.value == bool.TrueString);
                bool isEnable = this.isConnected.value == bool.TrueString;
                this.askToChangeAutotuneButtonState(isEnable);
            }
        }

        public void NotifyIsInFaultStateChanged(object sender)
        {
            // No thread check is needed here because ChangeZoneState does its own marshalling.
            ChangeZoneState(this.isInFault.value == bool.TrueString);
        }

        private delegate void ChangeZoneStateDelegate(bool isInFault);

        /// <summary>
        /// The two branches mirror each other: out of fault, bit 4 of State is cleared, bit 1 is
        /// set and border style 5 is used; in fault, bit 4 is set, bit 1 is cleared and border
        /// style 4 is used. Because |= and &amp;= are used, any other State bits stay as they were.
        /// </summary>
        private void ChangeZoneState(bool isInFault)
        {
            if (InvokeRequired)
                BeginInvoke(new ChangeZoneStateDelegate(ChangeZoneState), isInFault);
            else
            {
                if (!isInFault)
                {
                    // reinit state button
                    this.autotuneButton.Enabled = true;
                    this.autotuneButton.State &= ~(Syncfusion.Windows.Forms.ButtonAdvState)4;
                    this.autotuneButton.State |= (Syncfusion.Windows.Forms.ButtonAdvState)1;
                    this.autotuneButton.BorderStyleAdv = (Syncfusion.Windows.Forms.ButtonAdvBorderStyle)5;
                }
                else
                {
                    this.autotuneButton.Enabled = false;
                    // set disable state
                    this.autotuneButton.State |= (Syncfusion.Windows.Forms.ButtonAdvState)4;
                    this.autotuneButton.State &= ~(Syncfusion.Windows.Forms.ButtonAdvState)1;
                    this.autotuneButton.BorderStyleAdv = (Syncfusion.Windows.Forms.ButtonAdvBorderStyle)4;
                }
            }

        }

        /// <summary>
        /// Only the exact string "False" (false.ToString()) enables the button again, so any other
        /// fault value keeps it disabled after a click. Unlike ChangeZoneState, this assigns State
        /// outright and replaces every flag with 1.
        /// </summary>
        public void NotifyWriteAutotuneCommandSuccess(object sender, object[] result)
        {
            if (this.isInFault.value == false.ToString())
            {
                this.autotuneButton.Enabled = true;
                this.autotuneButton.State = (Syncfusion.Windows.Forms.ButtonAdvState)1;
                this.autotuneButton.BorderStyleAdv = (Syncfusion.Windows.Forms.ButtonAdvBorderStyle)5;
            }
        }

        /// <summary>
        /// Event fired each time the Autotune Button is pressed.
        /// </summary>
        private void AutotuneButton_Click(object sender, EventArgs e)
        {

            // Disable the autotune button
            this.autotuneButton.Enabled = false;
            // The button is disabled before the write, so a further click is not taken until
            // NotifyWriteAutotuneCommandSuccess or another handler enables it again.
            this.WriteCommand_StateInExtraPM(COMMAND_AUTOTUNE, true);
        }

        /// <summary>
        /// A delegate function to change the enabled state of the autotune button, thread safe.
        /// </summary>
        /// <param name="state">True to enable the autotune button, false to disable it.</param>
        private delegate void AskToChangeAutotuneButtonEnableSateDelegate(bool state);
        /// <summary>
        /// Invoke is synchronous, so the caller waits until the UI thread has applied the change.
        /// The cached delegate points back to this method, which runs again on the UI thread and
        /// takes the else branch.
        /// </summary>
        private void askToChangeAutotuneButtonState(bool state)
        {
            if (InvokeRequired)
                Invoke(askToChangeAutotuneButtonEnableSateDelegate, state);
            else
            {
                if (this.Enabled)
                {
                    // While in fault the request is dropped, whatever state is passed, so only
                    // ChangeZoneState can change the button at that time.
                    if (this.isInFault.value == false.ToString())
                    {
                        this.autotuneButton.Enabled = state;
                    }
                }
            }
        }

        #region Ressources

        /// <summary>
        /// The components container is disposed only on an explicit dispose and only when it
        /// exists; the base class then releases the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATVAutotuneZone));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.controlsPanel = new System.Windows.Forms.Panel();
            this.triggerPanel = new System.Windows.Forms.Panel();
            this.autotuneButton = new DeviceView.ControlPanel.Controls.RectangularShadedButton();
            this.tableLayoutPanelTitleBar = new System.Windows.Forms.TableLayoutPanel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.titlePicturePanel = new System.Windows.Forms.Panel();
            this.titlePictureBox = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel.SuspendLayout();
            this.controlsPanel.SuspendLayout();
            this.triggerPanel.SuspendLayout();
            this.tableLayoutPanelTitleBar.SuspendLayout();
            this.titlePicturePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.controlsPanel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.tableLayoutPanelTitleBar, 0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // controlsPanel
            // 
            this.controlsPanel.Controls.Add(this.triggerPanel);
            resources.ApplyResources(this.controlsPanel, "controlsPanel");
            this.controlsPanel.Name = "controlsPanel";
            // 
            // triggerPanel
            // 
            this.triggerPanel.Controls.Add(this.autotuneButton);
            resources.ApplyResources(this.triggerPanel, "triggerPanel");
            this.triggerPanel.Name = "triggerPanel";
            // 
            // autotuneButton
            // 
            resources.ApplyResources(this.autotuneButton, "autotuneButton");
            this.autotuneButton.Appearance = (Syncfusion.Windows.Forms.ButtonAppearance)3;
            this.autotuneButton.BorderStyleAdv = (Syncfusion.Windows.Forms.ButtonAdvBorderStyle)5;
            this.autotuneButton.Name = "autotuneButton";
            this.autotuneButton.PushButton = true;
            this.autotuneButton.UseVisualStyle = true;
            this.autotuneButton.UseVisualStyleBackColor = true;
            this.autotuneButton.Click += new System.EventHandler(this.AutotuneButton_Click);
            // 
            // tableLayoutPanelTitleBar
            // 
            resources.ApplyResources(this.tableLayoutPanelTitleBar, "tableLayoutPanelTitleBar");
            this.tableLayoutPanelTitleBar.Controls.Add(this.titleLabel, 1, 0);
            this.tableLayoutPanelTitleBar.Controls.Add(this.titlePicturePanel, 0, 0);
            this.tableLayoutPanelTitleBar.Name = "tableLayoutPanelTitleBar";
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, "titleLabel");
            this.titleLabel.Name = "titleLabel";
            // 
            // titlePicturePanel
            // 
            this.titlePicturePanel.Controls.Add(this.titlePictureBox);
            resources.ApplyResources(this.titlePicturePanel, "titlePicturePanel");
            this.titlePicturePanel.Name = "titlePicturePanel";
            // 
            // titlePictureBox
            // 
            resources.ApplyResources(this.titlePictureBox, "titlePictureBox");
            this.titlePictureBox.Name = "titlePictureBox";
            this.titlePictureBox.TabStop = false;
            // 
            // ATVAutotuneZone
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ATVAutotuneZone";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.tableLayoutPanel.ResumeLayout(false);
            this.controlsPanel.ResumeLayout(false);
            this.triggerPanel.ResumeLayout(false);
            this.tableLayoutPanelTitleBar.ResumeLayout(false);
            this.titlePicturePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// This stays null unless the designer adds components that need the container, which is
        /// why Dispose checks it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Panel controlsPanel;
        private Label titleLabel;
        private TableLayoutPanel tableLayoutPanelTitleBar;
        private PictureBox titlePictureBox;
        private Panel titlePicturePanel;
        private TableLayoutPanel tableLayoutPanel;
        private ControlPanel.Controls.RectangularShadedButton autotuneButton;
        private Panel triggerPanel;

        #endregion



    }

}
