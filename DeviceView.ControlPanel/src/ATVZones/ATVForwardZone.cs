 /*
  * Provides the forward/reverse control for an ATV31 device: a lever and a pair of push buttons
  * that write forward or reverse commands and show the direction the device reports. Registration
  * resolves three states (forwarding, connected, forward allowed) and two commands by path, and
  * hooks a handler on each one that resolved; DestroyLayout unhooks them. A click disables the
  * zone and writes a command. The command's completion handler either records the new direction in
  * the forwarding state or, on failure, redraws the buttons from the old direction, then
  * re-enables the zone. Methods that touch controls re-post themselves to the UI thread with
  * BeginInvoke when called from another thread.
  */
 using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using DeviceView.ControlPanel.Common;
using DeviceView.ControlPanel.BaseZone;
using DeviceView.ControlPanel.Properties;
using Syncfusion.Windows.Forms;

namespace DeviceView.ControlPanel.ATVZones
{
    /// <summary>
    /// Implementation of a forwarding Zone for an ATV31
    /// </summary>
    /// <remarks>
    /// Implementation of a forwarding Zone for an ATV31
    /// </remarks>
    public class ATVForwardZone : ZoneBase
    {
        #region Private Data Members
        // delegate used outside from the UI Thread
        private delegate void UpdateZoneButtonsDelegate(bool state);
        /// <summary>
        /// Both delegates match the signatures of UpdateZoneButtons and UpdateZoneState, so those
        /// methods can pass themselves to BeginInvoke when called off the UI thread.
        /// </summary>
        private delegate void UpdateZoneStateDelegate(bool activate);
        #endregion
        #region Constructors

        public ATVForwardZone()
        {
            InitializeComponent();
            // The zone starts with the orange light and with EnabledZone(false); UpdateZoneState
            // changes both once the connected state reports True.
            this.titlePictureBox.Image = global::DeviceView.ControlPanel.Properties.Resources.OrangeLight;
            this.EnabledZone(false);
        }

        #endregion

        #region State And Command registration

        #region state variables
        /// <summary>
        /// Each state field stays null if its path does not resolve in StatesPathToRegister. The
        /// Notify handlers compare its value string with bool.TrueString.
        /// </summary>
        private DeviceView.ControlPanel.Common.State isForwarding ;
        private DeviceView.ControlPanel.Common.State isConnected;
        private DeviceView.ControlPanel.Common.State forwardAllowed;
        #endregion

        /// <summary>
        /// Destroys the zone's layout.
        /// </summary>
        public override void DestroyLayout()
        {
            // These handlers must match the ones added in StatesPathToRegister and
            // CommandsPathToRegister; a path that did not resolve leaves a null field and nothing
            // to remove. Unlike ATVResetZone, this override never calls base.DestroyLayout.
            if (this.isForwarding != null) this.isForwarding.stateChanged -= new ZoneStateValueChangedHandler(this.NotifyForwardingStateChanged);
            if (this.isConnected != null) this.isConnected.stateChanged -= new ZoneStateValueChangedHandler(this.NotifyConnectedStateChanged);
            if (this.forward != null) this.forward.commandChanged -= new ZoneCommandValueChangedHandler(this.NotifyWriteForwardCommandSuccess);
            if (this.reverse != null) this.reverse.commandChanged -= new ZoneCommandValueChangedHandler(this.NotifyWriteReverseCommandSuccess);
            if (this.forwardAllowed != null) this.forwardAllowed.stateChanged -= new ZoneStateValueChangedHandler(this.NotifyForwardAllowedStateChanged);
        }

        #region commands variables
        /// <summary>
        /// Commands resolved in CommandsPathToRegister; their commandChanged events report the
        /// outcome of writes made through WriteCommand_StateInExtraPM.
        /// </summary>
        private DeviceView.ControlPanel.Common.Command forward ;
        private DeviceView.ControlPanel.Common.Command reverse ;
        #endregion
        #region zone registration methods
        /// <summary>
        /// Provides the Path to States
        /// </summary>
        /// <remarks>
        /// Provides the Path to States
        /// </remarks>
        /// <returns></returns>
        protected override List<DeviceView.ControlPanel.Common.State> StatesPathToRegister()
        {

            // Only states whose path resolved are subscribed and returned, so the list holds zero
            // to three entries.
            List<DeviceView.ControlPanel.Common.State> res = new List<DeviceView.ControlPanel.Common.State>();

            // The command handlers also write State_ForwardState by this same literal path, so a
            // change to this path must be made there too.
            this.isForwarding = this.RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_ForwardState|ATB#command.state");
            if (this.isForwarding != null)
            {
                this.isForwarding.stateChanged += new ZoneStateValueChangedHandler(this.NotifyForwardingStateChanged);
                res.Add(this.isForwarding);
            }
            this.isConnected = this.RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state");
            if (this.isConnected != null)
            {
                this.isConnected.stateChanged += new ZoneStateValueChangedHandler(this.NotifyConnectedStateChanged);
                res.Add(this.isConnected);
            }
            this.forwardAllowed = this.RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_ForwardAllowed|ATB#command.state");
            if (this.forwardAllowed != null)
            {
                this.forwardAllowed.stateChanged += new ZoneStateValueChangedHandler(this.NotifyForwardAllowedStateChanged);
                res.Add(this.forwardAllowed);
            }

            return res;
        }
        /// <summary>
        /// Provides the Path to Commands
        /// </summary>
        /// <remarks>
        /// Provides the Path to Commands
        /// </remarks>
        /// <returns></returns>
        protected override List<DeviceView.ControlPanel.Common.Command> CommandsPathToRegister()
        {
            List<DeviceView.ControlPanel.Common.Command> res = new List<DeviceView.ControlPanel.Common.Command>();

            // The command paths differ only in their PRM part. Forward_Validation,
            // Reverse_Validation and UpdateZoneState write these paths as literals, so a renamed
            // path must change in all of those places.
            this.forward = this.RetreiveCommandFromPath("MDL#Environment|CFG#ATVCommandState|PRM#Command_Forward|ATB#command.state");
            if (this.forward != null)
            {
                this.forward.commandChanged += new DeviceView.ControlPanel.Common.ZoneCommandValueChangedHandler(this.NotifyWriteForwardCommandSuccess);
                this.forward.ServiceId = "ForwardCommandService";
                res.Add(this.forward);
            }

            this.reverse = this.RetreiveCommandFromPath("MDL#Environment|CFG#ATVCommandState|PRM#Command_Reverse|ATB#command.state");
            if (this.reverse != null)
            {
                this.reverse.commandChanged += new DeviceView.ControlPanel.Common.ZoneCommandValueChangedHandler(this.NotifyWriteReverseCommandSuccess);
                this.reverse.ServiceId = "ReverseCommandService";
                res.Add(this.reverse);
            }

            return res;
        }

        /// <summary>
        /// This method is an existing method of ZoneBase which will be overriden if needed.
        /// This method is called before all other methods and allows the zone to initialize itself.
        /// </summary>
        public override void Initialize()
        {
        }

        #endregion
        #endregion
        #region State Changed Event handlers

        /// <summary>
        /// Notification from the Kernel that the "ForwardAllowed" state changed
        /// </summary>
        /// <param name="sender"></param>
        public void NotifyForwardAllowedStateChanged(object sender)
        {
            // The comparison is ordinal against "True", so a value of "true" or null passes false
            // to AllowedZone.
            this.AllowedZone(this.forwardAllowed.value == bool.TrueString);
        }

        /// <summary>
        /// Notification from the Kernel that the "IsForwarding" state changed
        /// </summary>
        /// <param name="sender"></param>
        public void NotifyForwardingStateChanged(object sender)
        {
            // True shows Forward as the selected direction; anything else, including null, shows
            // Reverse. There is no neutral display.
            this.UpdateZoneButtons(this.isForwarding.value == bool.TrueString);
        }

        /// <summary>
        /// Notification from the Kernel that the "IsConnected" state changed
        /// </summary>
        /// <param name="sender"></param>
        public void NotifyConnectedStateChanged(object sender)
        {
            this.UpdateZoneState(this.isConnected.value == bool.TrueString);
        }

        /// <summary>
        /// Update the zone state
        /// </summary>
        /// <param name="activate">zone State</param>
        private void UpdateZoneState(bool activate)
        {
            // State notifications can arrive on a non-UI thread. BeginInvoke queues the same call
            // on the UI thread and returns at once, so the update happens later on that thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UpdateZoneStateDelegate(this.UpdateZoneState), activate);
                return;
            }

            this.EnabledZone(activate);
            if (activate)
            {
                this.titlePictureBox.Image = global::DeviceView.ControlPanel.Properties.Resources.GreenLight;
                // Every call with true writes a forward command through the same path
                // Forward_Validation uses, but without disabling the zone first. The command's
                // completion handler then writes the forwarding state and calls EnabledZone(true).
                this.WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Forward|ATB#command.state", true);
            }
            else
            {
                this.titlePictureBox.Image = global::DeviceView.ControlPanel.Properties.Resources.OrangeLight;
            }
        }
        #endregion
        #region Command Changed Event handlers

        /// <summary>
        /// Notification from the Kernel that the "Forward" write command succeeded
        /// </summary>
        /// <param name="sender">Id of the Command Related ZoneCommand</param>
        /// <param name="success">Boolean-based result of the Write Command</param>
        public void NotifyWriteForwardCommandSuccess(object sender, object[] success)
        {
            // Success needs a non-null array whose first element is the boolean true. A null
            // array, a non-bool first element or false all take the failure branch, which redraws
            // the buttons from the current forwarding state and so undoes what the user clicked.
            // On success the buttons are not redrawn here; they follow the forwarding state when
            // its change is notified.
            if (success != null && success[0] is bool && (bool)success[0] == true)
            {
                this.WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_ForwardState|ATB#command.state", true);
            }
            else
                this.UpdateZoneButtons(this.isForwarding.value == bool.TrueString);
            // Runs on both branches and undoes the EnabledZone(false) call from Forward_Validation
            // or Reverse_Validation.
            this.EnabledZone(true);
        }
        /// <summary>
        /// Notification from the Kernel that the "Reverse" write command succeeded
        /// </summary>
        /// <param name="sender">Id of the Command Related ZoneCommand</param>
        /// <param name="success">Boolean-based result of the Write Command</param>
        public void NotifyWriteReverseCommandSuccess(object sender, object[] success)
        {
            // Mirrors the forward handler, except that success writes the forwarding state as
            // false, which selects Reverse.
            if (success != null && success[0] is bool && (bool)success[0] == true)
            {
                this.WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_ForwardState|ATB#command.state", false);
            }
            else
                this.UpdateZoneButtons(this.isForwarding.value == bool.TrueString);
            this.EnabledZone(true);
        }

        /// <summary>
        /// Update the zone button state
        /// </summary>
        /// <param name="state">button State</param>
        private void UpdateZoneButtons(bool state)
        {
            // Same UI-thread marshalling as UpdateZoneState: the call returns at once, and the
            // buttons change later on the UI thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UpdateZoneButtonsDelegate(this.UpdateZoneButtons), state);
                return;
            }

            // Exactly one button is drawn pressed. The lever's Checked value follows the same
            // state, and Lever_Click reads it to choose which command to send.
            if (state)
            {
                _SetButtonPressedState(this.ForwardButton, true);
                _SetButtonPressedState(this.ReverseButton, false);
                this.leverCommutator.Checked = true;
            }
            else
            {
                _SetButtonPressedState(this.ForwardButton, false);
                _SetButtonPressedState(this.ReverseButton, true);
                this.leverCommutator.Checked = false;
            }
        }

        /// <summary>
        /// Set butons states
        /// </summary>
        /// <param name="button">button to change</param>
        /// <param name="pressed">true if it is pressed else false </param>
        protected void _SetButtonPressedState(Syncfusion.Windows.Forms.ButtonAdv button, bool pressed)
        {
            // A pressed button marks the current direction: it gets the Pressed flag without Hot
            // and a flat border, and it is disabled so it cannot be clicked again. The other
            // branch reverses each of these. Flags are changed bitwise, so other ButtonAdvState
            // bits are kept.
            if (pressed == true)
            {
                button.State |= Syncfusion.Windows.Forms.ButtonAdvState.Pressed;
                button.State &= ~Syncfusion.Windows.Forms.ButtonAdvState.Hot;
                button.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Flat;
                button.Enabled = false;
            }
            else
            {
                button.State &= ~Syncfusion.Windows.Forms.ButtonAdvState.Pressed;
                button.State |= Syncfusion.Windows.Forms.ButtonAdvState.Hot;
                button.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Raised;
                button.Enabled = true;
            }
        }

        #endregion

        #region Lever Controls Click event handlers

        /// <summary>
        /// Sends the forward or reverse command according to the lever position
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Lever_Click(object sender, EventArgs e)
        {
            // Checked is read as it stands when Click fires: true sends the forward command and
            // false sends the reverse command.
            if (this.leverCommutator.Checked == true)
            {
                Forward_Validation();
            }
            else
            {
                Reverse_Validation();
            }
        }
        #endregion

        #region Buttons Controls Click event handlers
        /// <summary>
        /// Sends the forward command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ForwardButton_Click(object sender, EventArgs e)
        {
            Forward_Validation();
        }

        /// <summary>
        /// The zone stays at EnabledZone(false) until NotifyWriteForwardCommandSuccess calls
        /// EnabledZone(true), whatever the write's outcome.
        /// </summary>
        private void Forward_Validation()
        {
                this.EnabledZone(false);
                this.WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Forward|ATB#command.state", true);
        }

        /// <summary>
        /// Sends the reverse command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReverseButton_Click(object sender, EventArgs e)
        {
            Reverse_Validation();
        }

        /// <summary>
        /// Writes true to the reverse command path rather than false to the forward path; the
        /// direction is chosen by which command is written.
        /// </summary>
        private void Reverse_Validation()
        {
                this.EnabledZone(false);
                this.WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Reverse|ATB#command.state", true);
        }

        #endregion

        #region Component Designer generated code

        private System.Windows.Forms.Panel controlsPanel;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTitleBar;
        private System.Windows.Forms.PictureBox titlePictureBox;
        private System.Windows.Forms.Panel titlePicturePanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel commutatorTableLayoutPanel;
        /// <summary>
        /// The lever and the two buttons show the same direction; UpdateZoneButtons keeps them in
        /// step.
        /// </summary>
        private DeviceView.ControlPanel.Controls.LeverSwitch leverCommutator;
        private System.Windows.Forms.TableLayoutPanel commutatorButtonsTableLayoutPanel;
        private DeviceView.ControlPanel.Controls.RectangularShadedButton ReverseButton;
        private DeviceView.ControlPanel.Controls.RectangularShadedButton ForwardButton;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the child controls are disposed by
            // base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATVForwardZone));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.controlsPanel = new System.Windows.Forms.Panel();
            this.commutatorTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.commutatorButtonsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ReverseButton = new DeviceView.ControlPanel.Controls.RectangularShadedButton();
            this.ForwardButton = new DeviceView.ControlPanel.Controls.RectangularShadedButton();
            this.leverCommutator = new DeviceView.ControlPanel.Controls.LeverSwitch();
            this.tableLayoutPanelTitleBar = new System.Windows.Forms.TableLayoutPanel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.titlePicturePanel = new System.Windows.Forms.Panel();
            this.titlePictureBox = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel.SuspendLayout();
            this.controlsPanel.SuspendLayout();
            this.commutatorTableLayoutPanel.SuspendLayout();
            this.commutatorButtonsTableLayoutPanel.SuspendLayout();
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
            this.controlsPanel.Controls.Add(this.commutatorTableLayoutPanel);
            resources.ApplyResources(this.controlsPanel, "controlsPanel");
            this.controlsPanel.Name = "controlsPanel";
            // 
            // commutatorTableLayoutPanel
            // 
            resources.ApplyResources(this.commutatorTableLayoutPanel, "commutatorTableLayoutPanel");
            this.commutatorTableLayoutPanel.Controls.Add(this.commutatorButtonsTableLayoutPanel, 0, 0);
            this.commutatorTableLayoutPanel.Controls.Add(this.leverCommutator, 0, 0);
            this.commutatorTableLayoutPanel.Name = "commutatorTableLayoutPanel";
            // 
            // commutatorButtonsTableLayoutPanel
            // 
            resources.ApplyResources(this.commutatorButtonsTableLayoutPanel, "commutatorButtonsTableLayoutPanel");
            this.commutatorButtonsTableLayoutPanel.Controls.Add(this.ReverseButton, 0, 1);
            this.commutatorButtonsTableLayoutPanel.Controls.Add(this.ForwardButton, 0, 0);
            this.commutatorButtonsTableLayoutPanel.Name = "commutatorButtonsTableLayoutPanel";
            // 
            // ReverseButton
            // 
            resources.ApplyResources(this.ReverseButton, "ReverseButton");
            this.ReverseButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.ReverseButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Raised;
            this.ReverseButton.Name = "ReverseButton";
            this.ReverseButton.PushButton = true;
            this.ReverseButton.UseVisualStyle = true;
            this.ReverseButton.Click += new System.EventHandler(this.ReverseButton_Click);
            // 
            // ForwardButton
            // 
            resources.ApplyResources(this.ForwardButton, "ForwardButton");
            this.ForwardButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.ForwardButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Raised;
            this.ForwardButton.Name = "ForwardButton";
            this.ForwardButton.PushButton = true;
            this.ForwardButton.UseVisualStyle = true;
            this.ForwardButton.Click += new System.EventHandler(this.ForwardButton_Click);
            // 
            // leverCommutator
            // 
            resources.ApplyResources(this.leverCommutator, "leverCommutator");
            this.leverCommutator.Name = "leverCommutator";
            this.leverCommutator.UseVisualStyleBackColor = true;
            this.leverCommutator.Click += new System.EventHandler(this.Lever_Click);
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
            // ATVForwardZone
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ATVForwardZone";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.tableLayoutPanel.ResumeLayout(false);
            this.controlsPanel.ResumeLayout(false);
            this.commutatorTableLayoutPanel.ResumeLayout(false);
            this.commutatorTableLayoutPanel.PerformLayout();
            this.commutatorButtonsTableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanelTitleBar.ResumeLayout(false);
            this.titlePicturePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
