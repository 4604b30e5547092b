/*
 * Drives the connect/disconnect panel for the ATV command state. A lever and two push buttons
 * write Command_Connect or Command_Disconnect through WriteCommand_StateInExtraPM, and the
 * commandChanged callbacks of those commands decide the outcome. A successful connect writes
 * State_IsConnected true and launches the asynchronous CommandBackGroundManager device service. A
 * successful disconnect writes that state false and stops the service. The State_IsConnected,
 * State_Running and State_ActiveCommandAllowed states drive the button, lever and light appearance
 * and the zone's enabled and allowed flags. The fields are filled during registration, so
 * Initialize and the handlers expect StatesPathToRegister and CommandsPathToRegister to have run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Services;
using DeviceView.ControlPanel.BaseZone;
using DeviceView.ControlPanel.Common;
using DeviceView.ControlPanel.Controls;
using DeviceView.ControlPanel.Properties;
using RENLAVO.SysDev.Architecture;

namespace DeviceView.ControlPanel.ATVZones
{
    public class ATVActivateZone : ZoneBase, IAsynchronousServiceLauncher
    {
        #region Fields

        /// <summary>
        /// Resolved in StatesPathToRegister. Each value is compared with bool.TrueString ("True"),
        /// so any other string, including a lowercase "true" or null, reads as false.
        /// </summary>
        private State isConnected;
        private State isRunning;
        private State activateIsAllowed;
        /// <summary>
        /// Resolved in CommandsPathToRegister; their commandChanged callbacks report the outcome of
        /// each write.
        /// </summary>
        private Command connect;
        private Command disconnect;
        /// <summary>
        /// Holds the return value of ExecuteAsynchronousDeviceService and gates calls to
        /// StopBackgroundService. It is cleared only when the service reports that it has finished,
        /// not when it is stopped.
        /// </summary>
        private bool serviceBackgroundRun = false;
        private Label titleLabel;
        private TableLayoutPanel tableLayoutPanelTitleBar;
        private PictureBox titlePictureBox;
        private Panel titlePicturePanel;
        private TableLayoutPanel tableLayoutPanel;
        private TableLayoutPanel commutatorTableLayoutPanel;
        private LeverSwitch leverCommutator;
        private TableLayoutPanel commutatorButtonsTableLayoutPanel;
        private RectangularShadedButton disconnectButton;
        private RectangularShadedButton connectButton;
        /// <summary>
        /// Shows the confirmation screen that must be accepted before a connect command is written;
        /// disconnect needs no confirmation.
        /// </summary>
        private readonly DisplaySafetyDialogBox displaySafetyDialogBox = new DisplaySafetyDialogBox();

        #endregion

        #region Constructor

        public ATVActivateZone()
        {
            InitializeComponent();

            // The zone starts disabled. It is enabled by the running-state handler when
            // State_Running is not "True", or by either command callback.
            EnabledZone(false);
        }

        #endregion

        #region ZoneBase

        /// <summary>
        /// Detaches every handler added during registration before the base teardown, so state and
        /// command changes no longer reach a destroyed zone.
        /// </summary>
        public override void DestroyLayout()
        {
            // A path that did not resolve at registration leaves a null field and nothing to remove.
            if (isConnected != null) isConnected.stateChanged -= NotifyConnectedStateChanged;
            if (connect != null) connect.commandChanged -= NotifyWriteConnectCommandSuccess;
            if (disconnect != null) disconnect.commandChanged -= NotifyWriteDisonnectCommandSuccess;
            if (isRunning != null) isRunning.stateChanged -= NotifyMotorRunningStateChanged;
            if (activateIsAllowed != null) activateIsAllowed.stateChanged -= NotifyActivateAllowedStateChanged;

            base.DestroyLayout();
        }

        /// <summary>
        /// When State_IsConnected reads "True", forces the zone back to disconnected: it requests a
        /// disconnect, writes the connected state false and stops the background service if this
        /// zone started it. Nothing is written when the zone is not connected.
        /// </summary>
        public override void Initialize()
        {
            if (isConnected.value == bool.TrueString)
            {
                WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Disconnect|ATB#command.state", true);
                WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state", false);

                // Stop background service if it is running
                if (serviceBackgroundRun)
                {
                    StopBackgroundService();
                }
            }
        }

        /// <summary>
        /// Resolves the three state paths and stores each in its field even when null, but
        /// subscribes and returns only the ones that resolved. For example, if only State_Running
        /// resolves, the list has one entry and the other two fields stay null.
        /// </summary>
        protected override List<State> StatesPathToRegister()
        {
            var result = new List<State>();

            isConnected = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state");

            if (isConnected != null)
            {
                isConnected.stateChanged += NotifyConnectedStateChanged;
                result.Add(isConnected);
            }

            isRunning = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state");

            if (isRunning != null)
            {
                isRunning.stateChanged += NotifyMotorRunningStateChanged;
                result.Add(isRunning);
            }

            activateIsAllowed = this.RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_ActiveCommandAllowed|ATB#command.state");

            if(activateIsAllowed != null)
            {
                activateIsAllowed.stateChanged += NotifyActivateAllowedStateChanged;
                result.Add(activateIsAllowed);
            }

            return result;
        }

        /// <summary>
        /// ServiceId names the service that handles each command. As with the states, only commands
        /// that resolved are subscribed and returned.
        /// </summary>
        protected override List<Command> CommandsPathToRegister()
        {
            var result = new List<Command>();

            connect = RetreiveCommandFromPath("MDL#Environment|CFG#ATVCommandState|PRM#Command_Connect|ATB#command.state");

            if (connect != null)
            {
                connect.commandChanged += NotifyWriteConnectCommandSuccess;
                connect.ServiceId = "ConnectCommandService";
                result.Add(connect);
            }

            disconnect = RetreiveCommandFromPath("MDL#Environment|CFG#ATVCommandState|PRM#Command_Disconnect|ATB#command.state");

            if (disconnect != null)
            {
                disconnect.commandChanged += NotifyWriteDisonnectCommandSuccess;
                disconnect.ServiceId = "DisconnectCommandService";
                result.Add(disconnect);
            }

            return result;
        }

        #endregion

        #region IFormGraphicHook

        public void NotifyActivateAllowedStateChanged(object sender)
        {
            // State changes may arrive off the UI thread. The handler re-queues itself with
            // BeginInvoke and returns at once, so the update happens later on the UI thread.
            if(InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => this.NotifyActivateAllowedStateChanged(sender)));
                return;
            }

            // AllowedZone receives true only for the exact string "True".
            this.AllowedZone(this.activateIsAllowed.value == bool.TrueString);
        }

        public void NotifyConnectedStateChanged(object sender)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => NotifyConnectedStateChanged(sender)));
                return;
            }

            UpdateZoneButtons(isConnected.value == bool.TrueString);
        }

        public void NotifyMotorRunningStateChanged(object sender)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => NotifyMotorRunningStateChanged(sender)));
                return;
            }

            // A running motor locks the zone: "True" disables it, and any other value enables it.
            if (isRunning.value == bool.TrueString)
            {
                EnabledZone(false);
            }
            else
            {
                EnabledZone(true);
            }
        }

        /// <summary>
        /// result[0] carries the success flag, and an optional object array in result[1] is passed
        /// on to the background service. For example, {true, new object[]{x}} starts the service
        /// with {x}, while {true} starts it with null arguments.
        /// </summary>
        public void NotifyWriteConnectCommandSuccess(object sender, object[] result)
        {
            object[] arguments = null;

            // The zone was disabled when the command was written; it is re-enabled whatever the
            // outcome.
            EnabledZone(true);

            if (result != null && result[0] is bool && (bool)result[0])
            {
                if (result.Length > 1 && result[1] is object[])
                {
                    arguments = (object[])result[1];
                }

                WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state", true);

                // Start background service if connected state is true
                this.StartBackGroundService(arguments);
            }
            else
            {
                // On failure, the buttons and lever are restored to the current connected state,
                // which undoes the pressed look set before the write.
                UpdateZoneButtons(isConnected.value == bool.TrueString);
            }
        }

        public void NotifyWriteDisonnectCommandSuccess(object sender, object[] result)
        {
            EnabledZone(true);

            if (result != null && result[0] is bool && (bool)result[0])
            {
                // Success mirrors the connect path: the connected state is cleared and the service
                // is stopped. The flag itself is reset later by the finish notification.
                WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state", false);

                // Stop background service if it is running
                if (serviceBackgroundRun)
                {
                    StopBackgroundService();
                }
            }
            else
            {
                UpdateZoneButtons(isConnected.value == bool.TrueString);
            }
        }

        #endregion

        #region Events panel

        private void Lever_Click(object sender, EventArgs e)
        {
            // The lever's Checked value after the click picks the direction: checked asks to
            // connect, and unchecked asks to disconnect.
            if (leverCommutator.Checked)
            {
                Active_Validation();
            }
            else
            {
                Inactive_Validation();
            }
        }

        private void ActiveButton_Click(object sender, EventArgs e)
        {
            Active_Validation();
        }

        private void Active_Validation()
        {
            // The connect button is shown pressed and disabled while the safety screen is open.
            _SetButtonPressedState(connectButton, true);
            var isConfirmed = displaySafetyDialogBox.DisplayDangerScreen(kernel);

            // Only a confirmed dialog writes the command. The zone then stays disabled until the
            // connect callback re-enables it.
            if (isConfirmed)
            {
                // Write Command
                EnabledZone(false);
                WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Connect|ATB#command.state", true);
            }
            else
            {
                // A declined dialog releases the button and pushes the lever back to off.
                _SetButtonPressedState(connectButton, false);
                leverCommutator.Checked = false;
            }
        }

        private void InactiveButton_Click(object sender, EventArgs e)
        {
            Inactive_Validation();
        }

        private void Inactive_Validation()
        {
            // Disconnect skips the safety screen. The zone stays disabled until the disconnect
            // callback arrives.
            EnabledZone(false);
            // Write Command
            WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Disconnect|ATB#command.state", true);
        }

        private delegate void UpdateZoneButtonsDelegate(bool state);

        /// <summary>
        /// Sets both buttons, the lever and the title light from a connected flag. True shows
        /// connect pressed, disconnect released, the lever on and the green light; false shows the
        /// reverse with the orange light.
        /// </summary>
        private void UpdateZoneButtons(bool state)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateZoneButtonsDelegate(UpdateZoneButtons), state);
            }
            else
            {
                if (state)
                {
                    _SetButtonPressedState(connectButton, true);
                    _SetButtonPressedState(disconnectButton, false);
                    leverCommutator.Checked = true;
                    titlePictureBox.Image = Resources.GreenLight;
                }
                else
                {
                    _SetButtonPressedState(connectButton, false);
                    _SetButtonPressedState(disconnectButton, true);
                    leverCommutator.Checked = false;
                    titlePictureBox.Image = Resources.OrangeLight;
                }
            }
        }

        /// <summary>
        /// Pressed sets the Pressed flag, clears Checked, uses an inset border and disables the
        /// button, so a pressed button cannot be clicked again. Released does the opposite and
        /// re-enables the button.
        /// </summary>
        protected void _SetButtonPressedState(Syncfusion.Windows.Forms.ButtonAdv button, bool pressed)
        {
            if (pressed)
            {
                button.State = button.State | Syncfusion.Windows.Forms.ButtonAdvState.Pressed;
                button.State = button.State & ~Syncfusion.Windows.Forms.ButtonAdvState.Checked;

                button.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.InsetShallow;
                button.Enabled = false;
            }
            else
            {
                button.State = button.State & ~Syncfusion.Windows.Forms.ButtonAdvState.Pressed;
                button.State = button.State | Syncfusion.Windows.Forms.ButtonAdvState.Checked;

                button.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.RaisedShallow;
                button.Enabled = true;
            }
        }
        #endregion

        #region Service manager

        /// <summary>
        /// Looks up the system device brick by a path built from kernel.DomainId and runs
        /// CommandBackGroundManager. This zone is passed as the launcher, and its finish
        /// notification is handled below.
        /// </summary>
        private void StartBackGroundService(object[] arguments)
        {
            // Command service
            var systemDevice = (SystemDeviceBrick)kernel.ElementsProvider.GetElement<DeviceBrick>(kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice");
            // The existence check runs only in debug builds.
            Debug.Assert(systemDevice.AsynchronousServiceExists("CommandBackGroundManager"));
            serviceBackgroundRun = systemDevice.ExecuteAsynchronousDeviceService("CommandBackGroundManager", this, arguments);
        }

        private void StopBackgroundService()
        {
            // Command service
            var systemDevice = (SystemDeviceBrick)kernel.ElementsProvider.GetElement<DeviceBrick>(kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice");
            // serviceBackgroundRun is left set here; it is cleared when the finish notification
            // arrives.
            systemDevice.StopAsynchronousDeviceService("CommandBackGroundManager");
        }

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            // The flag is cleared before Initialize, so Initialize does not try to stop a service
            // that has already ended. If the connected state still reads "True", Initialize writes
            // the disconnect command and clears the state, so a service ending while connected
            // also ends the connection.
            serviceBackgroundRun = false;
            if (isConnected.value == bool.TrueString)
            {
                Initialize();
            }
            Debug.WriteLine("======> Background command service finish");
        }

        #endregion

        #region Windows Forms Designer generated code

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
            // InitializeComponent never assigns components, so it stays null and only the base
            // dispose runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATVActivateZone));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.commutatorTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.commutatorButtonsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.disconnectButton = new DeviceView.ControlPanel.Controls.RectangularShadedButton();
            this.connectButton = new DeviceView.ControlPanel.Controls.RectangularShadedButton();
            this.leverCommutator = new DeviceView.ControlPanel.Controls.LeverSwitch();
            this.tableLayoutPanelTitleBar = new System.Windows.Forms.TableLayoutPanel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.titlePicturePanel = new System.Windows.Forms.Panel();
            this.titlePictureBox = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel.SuspendLayout();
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
            this.tableLayoutPanel.Controls.Add(this.commutatorTableLayoutPanel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.tableLayoutPanelTitleBar, 0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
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
            this.commutatorButtonsTableLayoutPanel.Controls.Add(this.disconnectButton, 0, 1);
            this.commutatorButtonsTableLayoutPanel.Controls.Add(this.connectButton, 0, 0);
            this.commutatorButtonsTableLayoutPanel.Name = "commutatorButtonsTableLayoutPanel";
            // 
            // disconnectButton
            // 
            resources.ApplyResources(this.disconnectButton, "disconnectButton");
            this.disconnectButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2007;
            this.disconnectButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.RaisedShallow;
            this.disconnectButton.Name = "disconnectButton";
            this.disconnectButton.PushButton = true;
            this.disconnectButton.UseVisualStyle = true;
            this.disconnectButton.Click += new System.EventHandler(this.InactiveButton_Click);
            // 
            // connectButton
            // 
            resources.ApplyResources(this.connectButton, "connectButton");
            this.connectButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2007;
            this.connectButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.RaisedShallow;
            this.connectButton.Name = "connectButton";
            this.connectButton.PushButton = true;
            this.connectButton.UseVisualStyle = true;
            this.connectButton.Click += new System.EventHandler(this.ActiveButton_Click);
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
            // ATVActivateZone
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ATVActivateZone";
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
            this.commutatorTableLayoutPanel.ResumeLayout(false);
            this.commutatorTableLayoutPanel.PerformLayout();
            this.commutatorButtonsTableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanelTitleBar.ResumeLayout(false);
            this.titlePicturePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #endregion
    }
}
