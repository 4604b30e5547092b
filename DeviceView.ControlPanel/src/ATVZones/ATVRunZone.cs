/*
 * Shows Run and Stop buttons for a drive and keeps them in step with device states and commands
 * looked up by path through the base zone. StatesPathToRegister and CommandsPathToRegister find
 * the states and commands, subscribe handlers and return them, and DestroyLayout unsubscribes
 * them. Handlers compare each state's value with bool.TrueString or bool.FalseString and route all
 * visibility changes through AskToChangeRunVisibility and AskToChangeStopVisibility, which marshal
 * to the UI thread and remember the last request. A click hides its button and writes a command;
 * the write callback either marks the motor running or restores the buttons from the running
 * state. Initialize resets the device to stopped and is called again on a fault or a local stop.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DeviceView.ControlPanel.Common;
using DeviceView.ControlPanel.Controls;
using DeviceView.ControlPanel.BaseZone;
using Syncfusion.Windows.Forms;
using ParametersManager;


namespace DeviceView.ControlPanel.ATVZones
{
	public class ATVRunZone : ZoneBase
	{
		
		/// <summary>
		/// Device states filled by StatesPathToRegister; each stays null if its path is not found.
		/// </summary>
		private State isRuning;
		private State isConnected;
		private State runCommandEnabled;
		private State runAllowed;
		private State isInFault;
		private State localStopped;
		
		private Panel controlsPanel;
		private Label titleLabel;
		private TableLayoutPanel tableLayoutPanelTitleBar;
		private TableLayoutPanel tableLayoutPanel;
		private Panel runPanel;
		private Panel stopPanel;
		private RectangularShadedButton runButton;
		private RectangularShadedButton stopButton;
		private TableLayoutPanel statesTableLayoutPanel;
		/// <summary>
		/// Shows the local stop screen when State_LocalStopActive becomes true.
		/// </summary>
		private DisplaySafetyDialogBox displaySafetyDialogBox = new DisplaySafetyDialogBox();
		
		/// <summary>
		/// Last visibility requested for each button, stored even while the zone is disabled so
		/// NotifyEnabledChanged can apply it again later.
		/// </summary>
		private bool runIsVisible;
		private bool stopIsVisible;
		/// <summary>
		/// Delegates used with BeginInvoke to re-post a call onto the UI thread with the same
		/// arguments.
		/// </summary>
		private delegate void NotifyEnabledChangedDelegate(object sender, EventArgs e);
		private readonly NotifyEnabledChangedDelegate notifyEnabledChangedDelegate;
		private delegate void AskToChangedVisibilityDelegate(bool state);
		private readonly AskToChangedVisibilityDelegate askToChangedRunVisibilityDelegate;
		private readonly AskToChangedVisibilityDelegate askToChangedStopVisibilityDelegate;
		/// <summary>
		/// Commands filled by CommandsPathToRegister; writes go through WriteCommand_StateInExtraPM
		/// by path, and these objects only deliver write results.
		/// </summary>
		private Command Run;
		private Command Stop;

		public ATVRunZone() : base()
		{
			EnabledChanged += NotifyEnabledChanged;
			InitializeComponent();
			askToChangedRunVisibilityDelegate = AskToChangeRunVisibility;
			askToChangedStopVisibilityDelegate = AskToChangeStopVisibility;
			notifyEnabledChangedDelegate= NotifyEnabledChanged;
			// The zone starts disabled; NotifyConnectedStateChanged enables it once the connection
			// state reads true.
			EnabledZone(false);
		}
		
		// thead safe method
		private void AskToChangeRunVisibility(bool state)
		{
			// Off the UI thread the call is posted asynchronously, so the else branch always runs
			// on the UI thread.
			if (InvokeRequired) {
				
				this.BeginInvoke(askToChangedRunVisibilityDelegate, new object[] {state});
			}
			else {
				// if a fault is present we alway keep thz state invisible 
				if ( !state || (isInFault.value == bool.FalseString)) {
					// A request to show is dropped unless isInFault reads "False", and
					// runIsVisible then keeps its old value. A request to hide always passes.
					// While disabled only the stored flag changes.
					if( Enabled )
						runButton.Visible = state;
					runIsVisible = state;
				}
			}
		}
		// thead safe method
		private void AskToChangeStopVisibility(bool state)
		{
			if (InvokeRequired) {
				
				this.BeginInvoke(askToChangedStopVisibilityDelegate, new object[] {state});
			}
			else {
				// if a fault is present we alway keep thz state invisible 
				if ( !state || (isInFault.value == bool.FalseString)) {
					if( Enabled )
						stopButton.Visible = state;
					stopIsVisible = state;
				}
			}
		}
		
		// thead safe method
		void NotifyEnabledChanged(object sender, EventArgs e)
		{
			// Posted to the UI thread like the visibility methods.
			if (InvokeRequired) {
				this.BeginInvoke(notifyEnabledChangedDelegate, new object[] {sender,e});
			}
			else {
				// On re-enable the stored requests are replayed, so the fault check is applied
				// again. The calls take the UI-thread branch directly.
				if( Enabled) {
					// if a fault is present we alway keep thz state invisible 
					askToChangedRunVisibilityDelegate( runIsVisible );
					askToChangedStopVisibilityDelegate( stopIsVisible );
				}
				else
				{
					// Disabling hides both buttons but leaves runIsVisible and stopIsVisible
					// untouched for the next re-enable.
					runButton.Visible = false;
					stopButton.Visible = false;
				}
			}
		}


		#region Override Zone methods
		public override void DestroyLayout()
		{
			// A state or command that StatesPathToRegister or CommandsPathToRegister did not find
			// is left null and has nothing to unsubscribe.
			if(isRuning != null) isRuning.stateChanged -= NotifyRuningStateChanged;
			if(isConnected != null) isConnected.stateChanged -= NotifyConnectedStateChanged;
			if(Run != null) Run.commandChanged -= NotifyWriteRunCommandSuccess;
			if(Stop != null) Stop.commandChanged -= NotifyWriteStopCommandSuccess;
			if(runCommandEnabled != null) runCommandEnabled.stateChanged -= NotifyRunEnabledRuningStateChanged;
			if(runAllowed != null) runAllowed.stateChanged -= NotifyRunAllowedStateChanged;
			if(isInFault != null) isInFault.stateChanged -= NotifyIsInFaultStateChanged;
			if(localStopped != null) localStopped.stateChanged -= NotifyLocalStoppedChanged;
		}

		/// <summary>
		/// Writes Stop as true and State_Running as false to put the device in a stopped state. The
		/// fault and local stop handlers call this again.
		/// </summary>
		public override void Initialize()
		{
			WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Stop|ATB#command.state",true);
			WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state",false);
		}
		
		/// <summary>
		/// Each state that is found gets its handler before it is added to the returned list. A
		/// missing path leaves the field null and the state off the list.
		/// </summary>
		protected override System.Collections.Generic.List<State> StatesPathToRegister()
		{
			System.Collections.Generic.List<State> retValue = new System.Collections.Generic.List<State>();
			isRuning = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state");
			if(isRuning!=null)
			{
				isRuning.stateChanged += NotifyRuningStateChanged;
				retValue.Add(isRuning);
			}
			isConnected = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state");
			if(isConnected!=null) {
				isConnected.stateChanged += NotifyConnectedStateChanged;
				retValue.Add(isConnected);
			}
			runCommandEnabled = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_RunCommandEnabled|ATB#command.state");
			if(runCommandEnabled!=null) {
				runCommandEnabled.stateChanged += NotifyRunEnabledRuningStateChanged;
				retValue.Add(runCommandEnabled);
			}
			runAllowed = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_RunAllowed|ATB#command.state");
			if(runAllowed != null) {
				runAllowed.stateChanged += NotifyRunAllowedStateChanged;
				retValue.Add(runAllowed);
			}
			// Unlike the others, the fault state is read from the device states group through its
			// value attribute.
			isInFault = RetreiveStateFromPath("MDL#Environment|CFG#States|CFG#DeviceStates|PRM#InFault|ATB#value");
			if(isInFault != null) {
				isInFault.stateChanged += NotifyIsInFaultStateChanged;
				retValue.Add(isInFault);
			}
			localStopped = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_LocalStopActive|ATB#command.state");
			if(localStopped != null)
			{
				localStopped.stateChanged += NotifyLocalStoppedChanged;
				retValue.Add(localStopped);
			}
			return retValue;
		}

		/// <summary>
		/// Each command found gets its write-result handler and a ServiceId before it is returned.
		/// </summary>
		protected override System.Collections.Generic.List<Command> CommandsPathToRegister()
		{
			System.Collections.Generic.List<Command> retValue = new System.Collections.Generic.List<Command>();
			Run = RetreiveCommandFromPath("MDL#Environment|CFG#ATVCommandState|PRM#Command_Run|ATB#command.state");
			if(Run!=null) {
				Run.commandChanged += NotifyWriteRunCommandSuccess;
				Run.ServiceId = "RunCommandService";
				retValue.Add(Run);
			}
			Stop = RetreiveCommandFromPath("MDL#Environment|CFG#ATVCommandState|PRM#Command_Stop|ATB#command.state");
			if(Stop!=null) {
				Stop.commandChanged += NotifyWriteStopCommandSuccess;
				Stop.ServiceId = "StopCommandService";
				retValue.Add(Stop);
			}
			return retValue;
			}
		#endregion
		
		#region Notify value and attribute change management
		/// <summary>
		/// On a local stop the device is reset, Run is hidden and the safety screen is shown; Stop
		/// is not hidden here. When cleared, Run is shown if stopped and Stop if running.
		/// </summary>
		public void NotifyLocalStoppedChanged(object sender)
		{
			if(localStopped.value == bool.TrueString)
			{
				Debug.WriteLine("ControlPanel : local stop detected");
				Initialize();
				AskToChangeRunVisibility(false);
				displaySafetyDialogBox.DisplayLocalStopScreen(kernel);
			}
			else
			{
				Debug.WriteLine("askToChangeRunVisibility called from NotifyLocalStoppedChanged true");
				AskToChangeRunVisibility( isRuning.value == bool.FalseString );
				AskToChangeStopVisibility( isRuning.value == bool.TrueString);
			}
		}

		/// <summary>
		/// The run-allowed state only switches the base zone's allowed mode.
		/// </summary>
		public void NotifyRunAllowedStateChanged(object sender)
		{
			AllowedZone( runAllowed.value == bool.TrueString );
		}
		public void NotifyIsInFaultStateChanged(object sender)
		{
			// if a fault is present we alway keep thz state invisible 
			if(isInFault.value == bool.TrueString)
			{
				Initialize();
				AskToChangeRunVisibility(false);
				AskToChangeStopVisibility(false);
			}
			else
			{
				// Fault cleared: visibility is rebuilt from the running state. Example: isRuning
				// "False" gives Run shown and Stop hidden.
				Debug.WriteLine("askToChangeRunVisibility called from NotifyIsInFaultStateChanged true");
				AskToChangeRunVisibility( isRuning.value == bool.FalseString );
				AskToChangeStopVisibility( isRuning.value == bool.TrueString ) ;
			}
		}

		/// <summary>
		/// Despite the callee's name, the running state changes only how the buttons are drawn, not
		/// whether they are visible.
		/// </summary>
		public void NotifyRuningStateChanged(object sender)
		{
			UpdateZoneButtonsVisible(isRuning.value == bool.TrueString);
		}
		
		public void NotifyRunEnabledRuningStateChanged(object sender)
		{
			// Becoming enabled calls UpdateZoneButtonsEnable(true), which hides Run and shows
			// Stop.
			if(runCommandEnabled.value == bool.TrueString)
			{
				UpdateZoneButtonsEnable( true);
			}
			else
			{
				// With a fault present nothing happens here, since NotifyIsInFaultStateChanged has
				// already reset and hidden both buttons.
				if( isInFault.value == bool.FalseString )
				{
					// A visible Stop button means the motor was treated as running, so a Stop
					// command is written before the state is reset.
					if( stopButton.Visible )
					{
						Debug.WriteLine("ControlPanel : motor stopped with no reason");
						WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Stop|ATB#command.state",true);
					}
					UpdateZoneButtonsEnable( false );
					WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state",false);
				}
			}
		}

		
		public void NotifyConnectedStateChanged(object sender)
		{
			EnabledZone(isConnected.value == bool.TrueString);
		}
		
		public void NotifyWriteRunCommandSuccess(object sender,object [] result)
		{
			// A write counts as successful only when the first result element is a boolean true.
			// Example: a null result or {false} takes the restore branch.
			if (result != null && result[0] is bool && (bool)result[0])		// if write succed
			{
				WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state",true);
			}
			else
			{
				// Restores the look and visibility from isRuning. Example: isRuning "False" shows
				// Run again, undoing the hide done by RunButton_Click.
				UpdateZoneButtonsVisible( isRuning.value == bool.TrueString );
				UpdateZoneButtonsEnable( isRuning.value == bool.TrueString );
			}
		}
		
		public void NotifyWriteStopCommandSuccess(object sender,object [] result)
		{
			// A successful Stop write changes nothing; Stop stays hidden until a state handler
			// shows the buttons again.
			if (result != null && result[0] is bool && (bool)result[0])		// if write succed
			{
			}
			else
			{
				UpdateZoneButtonsVisible( isRuning.value == bool.TrueString );
				UpdateZoneButtonsEnable( isRuning.value == bool.TrueString );
			}
		}
	#endregion
		
		#region Manage Ui buttons visible/invisible
		
		/// <summary>
		/// Requests exactly one button visible: Stop when motorRun is true, Run otherwise. A fault
		/// can still block the show request.
		/// </summary>
		private void UpdateZoneButtonsEnable(bool motorRun)
		{
			AskToChangeRunVisibility( !motorRun );
			AskToChangeStopVisibility( motorRun );
		}
		
		
		private void UpdateZoneButtonsVisible( bool run )
		{
			// While running, the Run button is drawn sunken and Stop flat. When stopped it is the
			// reverse.
			if( run)
			{
				_SetButtonPressedState(runButton,false);
				_SetButtonPressedState(stopButton,true);
			}
			else
			{
				_SetButtonPressedState(runButton,true);
				_SetButtonPressedState(stopButton,false);
			}
		}

		/// <summary>
		/// Flags are changed bitwise so other ButtonAdvState bits survive. pressed true clears
		/// Sunken and sets Transparent with a Flat border; false does the opposite with FlatFrame.
		/// </summary>
		protected void _SetButtonPressedState(ButtonAdv button, bool pressed)
		{
			if( pressed )
			{
				button.State &= ~ ButtonAdvState.Sunken;
				button.State|=ButtonAdvState.Transparent;
				button.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Flat;
			}
			else
			{
				button.State |= ButtonAdvState.Sunken;
				button.State &= ~ButtonAdvState.Transparent;
				button.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.FlatFrame;	
			}
		}
		#endregion
		
		#region (Action => output) associated to ui buttons solicitation 
		private void RunButton_Click(object sender, EventArgs e)
		{
			// Run is hidden before the write; NotifyWriteRunCommandSuccess shows it again if the
			// write fails.
			AskToChangeRunVisibility(false);
			WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Run|ATB#command.state",true);
		}
		private void StopButton_Click(object sender, EventArgs e)
		{
			// Stop is hidden before the write and shown again only if the write fails.
			AskToChangeStopVisibility(false);
			WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Stop|ATB#command.state",true);
		}
		#endregion
		
		#region Construcot/Destructor
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer's component container is disposed here.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATVRunZone));
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.controlsPanel = new System.Windows.Forms.Panel();
			this.statesTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.runPanel = new System.Windows.Forms.Panel();
			this.runButton = new RectangularShadedButton();
			this.stopPanel = new System.Windows.Forms.Panel();
			this.stopButton = new RectangularShadedButton();
			this.tableLayoutPanelTitleBar = new System.Windows.Forms.TableLayoutPanel();
			this.titleLabel = new System.Windows.Forms.Label();
			this.tableLayoutPanel.SuspendLayout();
			this.controlsPanel.SuspendLayout();
			this.statesTableLayoutPanel.SuspendLayout();
			this.runPanel.SuspendLayout();
			this.stopPanel.SuspendLayout();
			this.tableLayoutPanelTitleBar.SuspendLayout();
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
			this.controlsPanel.Controls.Add(this.statesTableLayoutPanel);
			resources.ApplyResources(this.controlsPanel, "controlsPanel");
			this.controlsPanel.Name = "controlsPanel";
			// 
			// statesTableLayoutPanel
			// 
			resources.ApplyResources(this.statesTableLayoutPanel, "statesTableLayoutPanel");
			this.statesTableLayoutPanel.Controls.Add(this.runPanel, 0, 0);
			this.statesTableLayoutPanel.Controls.Add(this.stopPanel, 0, 1);
			this.statesTableLayoutPanel.Name = "statesTableLayoutPanel";
			// 
			// runPanel
			// 
			this.runPanel.Controls.Add(this.runButton);
			resources.ApplyResources(this.runPanel, "runPanel");
			this.runPanel.Name = "runPanel";
			// 
			// runButton
			// 
			this.runButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
			this.runButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Flat;
			resources.ApplyResources(this.runButton, "runButton");
			this.runButton.ForeColor = System.Drawing.Color.Green;
			this.runButton.Name = "runButton";
			this.runButton.PushButton = true;
			this.runButton.UseVisualStyle = true;
			this.runButton.Click += new System.EventHandler(this.RunButton_Click);
			// 
			// stopPanel
			// 
			this.stopPanel.Controls.Add(this.stopButton);
			resources.ApplyResources(this.stopPanel, "stopPanel");
			this.stopPanel.Name = "stopPanel";
			// 
			// stopButton
			// 
			this.stopButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
			this.stopButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Flat;
			resources.ApplyResources(this.stopButton, "stopButton");
			this.stopButton.ForeColor = System.Drawing.Color.Red;
			this.stopButton.Image = global::DeviceView.ControlPanel.Properties.Resources.Stop;
			this.stopButton.Name = "stopButton";
			this.stopButton.PushButton = true;
			this.stopButton.UseVisualStyle = true;
			this.stopButton.Click += new System.EventHandler(this.StopButton_Click);
			// 
			// tableLayoutPanelTitleBar
			// 
			resources.ApplyResources(this.tableLayoutPanelTitleBar, "tableLayoutPanelTitleBar");
			this.tableLayoutPanelTitleBar.Controls.Add(this.titleLabel, 1, 0);
			this.tableLayoutPanelTitleBar.Name = "tableLayoutPanelTitleBar";
			// 
			// titleLabel
			// 
			resources.ApplyResources(this.titleLabel, "titleLabel");
			this.titleLabel.Name = "titleLabel";
			// 
			// ATVRunZone
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "ATVRunZone";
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
			this.controlsPanel.PerformLayout();
			this.statesTableLayoutPanel.ResumeLayout(false);
			this.runPanel.ResumeLayout(false);
			this.stopPanel.ResumeLayout(false);
			this.tableLayoutPanelTitleBar.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
