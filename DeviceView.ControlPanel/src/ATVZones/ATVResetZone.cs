/*
 * Shows a fault-reset button for an ATV31 device and sends a reset command when it is clicked.
 * Registration resolves three states (connected, in fault, reset allowed) and the reset command by
 * path, and hooks a handler on each one that resolved. DestroyLayout removes these handlers before
 * calling the base. The in-fault state decides whether the button is offered and which title light
 * shows. The connected state goes to EnabledZone and the reset-allowed state goes to AllowedZone.
 * A click disables the button until the command reports back.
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
    /// Implementation of a fault reset Zone for an ATV31
    /// </summary>
    /// <remarks>
    /// Implementation of a fault reset Zone for an ATV31
    /// </remarks>
    public class ATVResetZone : ZoneBase
    {
        #region Private Data Members
        // delegate used outside from the UI Thread
        private delegate void ChangeZoneStateDelegate(bool isInFault);
        #endregion
        #region Constructors

        public ATVResetZone()
        {
            InitializeComponent();
            // keep it disable until the first update of the state
            this.EnabledZone(false);
        }

        #endregion

        #region State And Command registration

        #region state variables
        private DeviceView.ControlPanel.Common.State isConnected;
        /// <summary>
        /// Unlike the other two states, this one is read from the device-states branch and its
        /// value attribute, not from the command-state parameters.
        /// </summary>
        private DeviceView.ControlPanel.Common.State isInFault;
        private DeviceView.ControlPanel.Common.State resetAllowed;
        
        #endregion

        /// <summary>
        /// Destroys the zone's layout.
        /// </summary>
        public override void DestroyLayout()
        {
            // A path that did not resolve leaves a null field and nothing to remove.
            if (this.isConnected != null) this.isConnected.stateChanged -= new ZoneStateValueChangedHandler(this.NotifyConnectedStateChanged);
            if (this.isInFault != null) this.isInFault.stateChanged -= new ZoneStateValueChangedHandler(this.NotifyIsInFaultStateChanged);
            if (this.reset != null) this.reset.commandChanged -= new ZoneCommandValueChangedHandler(this.NotifyWriteResetCommandSuccess);
            if (this.resetAllowed != null) this.resetAllowed.stateChanged -= new ZoneStateValueChangedHandler(this.NotifyAllowedStateChanged);
            // The base implementation runs only after this zone's own handlers are detached.
            base.DestroyLayout();
        }

        #region commands variables
        private DeviceView.ControlPanel.Common.Command reset ;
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

            // Holds only the states whose path resolved, so it has zero to three entries.
            List<DeviceView.ControlPanel.Common.State> res = new List<DeviceView.ControlPanel.Common.State>();

            this.isConnected = this.RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state");
            if (this.isConnected != null)
            {
                this.isConnected.stateChanged += new ZoneStateValueChangedHandler(this.NotifyConnectedStateChanged);
                res.Add(this.isConnected);
            }

            this.isInFault = this.RetreiveStateFromPath("MDL#Environment|CFG#States|CFG#DeviceStates|PRM#InFault|ATB#value");
            if (this.isInFault != null)
            {
                this.isInFault.stateChanged += new ZoneStateValueChangedHandler(this.NotifyIsInFaultStateChanged);
                res.Add(this.isInFault);
            }

            this.resetAllowed = this.RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_ResetAllowed|ATB#command.state");
            if (this.resetAllowed != null)
            {
                this.resetAllowed.stateChanged += new ZoneStateValueChangedHandler(this.NotifyAllowedStateChanged);
                res.Add(this.resetAllowed);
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

            // ResetButton_Click writes this same path as a literal, so a changed path must be
            // updated there too.
            this.reset = this.RetreiveCommandFromPath("MDL#Environment|CFG#ATVCommandState|PRM#Command_Reset|ATB#command.state");
            if (this.reset != null)
            {
                this.reset.commandChanged += new DeviceView.ControlPanel.Common.ZoneCommandValueChangedHandler(this.NotifyWriteResetCommandSuccess);
                this.reset.ServiceId = "ResetCommandService";
                res.Add(this.reset);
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
        /// Notification from the Kernel that the "ResetAllowed" state changed
        /// </summary>
        /// <param name="sender"></param>
        public void NotifyAllowedStateChanged(object sender)
        {
            // The value must equal "True" exactly; anything else, null included, passes false to
            // AllowedZone.
            this.AllowedZone(this.resetAllowed.value == bool.TrueString);
        }

        /// <summary>
        /// Notification from the Kernel that the "IsConnected" state changed
        /// </summary>
        /// <param name="sender"></param>
        public void NotifyConnectedStateChanged(object sender)
        {
            // Connection is handled separately from the fault state, so a connected device with no
            // fault has EnabledZone(true) while its reset button stays disabled.
            this.EnabledZone(this.isConnected.value == bool.TrueString);
        }
        /// <summary>
        /// Notification from the Kernel that the "IsInFault" state changed
        /// </summary>
        /// <param name="sender"></param>
        public void NotifyIsInFaultStateChanged(object sender)
        {
            this.ChangeZoneState(this.isInFault.value == bool.TrueString);
        }

        /// <summary>
        /// Changes The zone Layout if we are in the Fault state or not.
        /// </summary>
        /// <param name="isInFault"></param>
        private void ChangeZoneState(bool isInFault)
        {
            // Marshals to the UI thread with BeginInvoke and returns at once; the layout changes
            // later on that thread.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ChangeZoneStateDelegate(this.ChangeZoneState), isInFault);
                return;
            }
            
            // When in fault, the button is enabled and raised, and the orange light shows.
            // Otherwise the button is disabled and drawn pressed and flat, and the green light
            // shows. Flags are changed bitwise, so other ButtonAdvState bits stay as they were.
            if (isInFault)
            {
                this.resetButton.Enabled = true;
                this.resetButton.State &= ~Syncfusion.Windows.Forms.ButtonAdvState.Pressed;
                this.resetButton.State |= Syncfusion.Windows.Forms.ButtonAdvState.Hot;
                this.resetButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Raised;
                this.titlePictureBox.Image = global::DeviceView.ControlPanel.Properties.Resources.OrangeLight;
            }
            else
            {
                this.resetButton.Enabled = false;
                this.resetButton.State |= Syncfusion.Windows.Forms.ButtonAdvState.Pressed;
                this.resetButton.State &= ~Syncfusion.Windows.Forms.ButtonAdvState.Hot;
                this.resetButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Flat;
                this.titlePictureBox.Image = global::DeviceView.ControlPanel.Properties.Resources.GreenLight;
            }
        }
        #endregion
        #region Command Changed Event handlers

        /// <summary>
        /// Notification from the Kernel that the "Reset" write command succeeded
        /// </summary>
        /// <param name="sender">Is a Command related ZoneCommand</param>
        /// <param name="result">Boolean-based result of the Write Command</param>
        public void NotifyWriteResetCommandSuccess(object sender, object[] result)
        {
            // Completion may arrive on a non-UI thread. The anonymous delegate calls this method
            // again on the UI thread with the same sender and result.
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)delegate { this.NotifyWriteResetCommandSuccess(sender, result); });
                return;
            }
            
            // The result array is not read, so success and failure both re-enable the button.
            // State is assigned rather than combined, which clears Pressed and every other flag
            // and leaves only Hot.
            this.resetButton.Enabled = true;
            this.resetButton.State = Syncfusion.Windows.Forms.ButtonAdvState.Hot;
            this.resetButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Raised;
        }
        #endregion

        private void ResetButton_Click(object sender, EventArgs e)
        {
            // The button stays disabled until NotifyWriteResetCommandSuccess or a fault-state
            // change enables it again. Writing true to the reset command path is what requests the
            // reset.
            this.resetButton.Enabled = false;
            this.WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Reset|ATB#command.state", true);
        }

        #region Component Designer generated code

        private System.Windows.Forms.Panel controlsPanel;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTitleBar;
        private System.Windows.Forms.PictureBox titlePictureBox;
        private System.Windows.Forms.Panel titlePicturePanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        /// <summary>
        /// Its look is set in ChangeZoneState, NotifyWriteResetCommandSuccess and
        /// ResetButton_Click.
        /// </summary>
        private DeviceView.ControlPanel.Controls.RectangularShadedButton resetButton;
        private System.Windows.Forms.Panel triggerPanel;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATVResetZone));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.controlsPanel = new System.Windows.Forms.Panel();
            this.triggerPanel = new System.Windows.Forms.Panel();
            this.resetButton = new DeviceView.ControlPanel.Controls.RectangularShadedButton();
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
            this.triggerPanel.Controls.Add(this.resetButton);
            resources.ApplyResources(this.triggerPanel, "triggerPanel");
            this.triggerPanel.Name = "triggerPanel";
            // 
            // resetButton
            // 
            resources.ApplyResources(this.resetButton, "resetButton");
            this.resetButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.resetButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Raised;
            this.resetButton.Name = "resetButton";
            this.resetButton.PushButton = true;
            this.resetButton.UseVisualStyle = true;
            this.resetButton.UseVisualStyleBackColor = true;
            this.resetButton.Click += new System.EventHandler(this.ResetButton_Click);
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
            // ATVResetZone
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ATVResetZone";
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
            this.triggerPanel.ResumeLayout(false);
            this.tableLayoutPanelTitleBar.ResumeLayout(false);
            this.titlePicturePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
