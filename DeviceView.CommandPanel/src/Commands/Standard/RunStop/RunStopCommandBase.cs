/*
 * Implements a two-state run/stop switch command on top of SwitchCommand. The first state is run
 * (Start picture, "Run" command) and the second is stop (Stop picture, "Stop" command). Initialize
 * forces the stop state, and stop is forced again whenever the command is disabled or its panel is
 * deactivated. Each move from stop to run calls DisableInactiveFunction on the
 * activate-command-panel interface stored in Tool.CommandData. Returning to stop calls
 * EnableInactiveFunction, either directly or, when command requests are used, once the device
 * acknowledges. Tool must be set before any state change, because those lookups dereference it
 * without a check.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Diagnostics;
using DeviceView.CommandPanel.Commands.Generic.Switch;
using DeviceView.CommandPanel.Commands.Generic.Switch.GraphicalInterface;
using DeviceView.CommandPanel.Commands.Standard.ActivateCommandPanel;

namespace DeviceView.CommandPanel.Commands.Standard.RunStop {
    public class RunStopCommandBase : SwitchCommand {
        // Function names
        private const string _FunctionNameGraphicalInterface = "GraphicalInterface";
        private const string _FunctionNameLaunchCommand = "LaunchCommand";
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        // Error messages
        private const string _ErrorMsgBadCommandGraphicalInterfaceType = "{0}-{1} : the graphical interface for this command has a bad type \"{2}\". Type \"{3}\" is expected.";
        private const string _ErrorMsgBadArgumentsCountForFunction = "{0}-{1} : Bad arguments count : found {2} and should be {3}.";
        private const string _ErrorMsgCanNotConvertArgumentToType = "{0}-{1} : can not convert argument \"{2}\" to type \"{3}\".";
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";
        private const string _ErrorMsgUnknownLaunchCommand = "{0}-{1} : unknown command parameter \"{2}\" in call to \"LaunchCommand\".";

        // Path constants
        private const string _CommandConfigurationXsdPath =
            @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Standard\RunStop\RunStopCommandBaseConfigurationSchema.xsd";

        // XML nodes names
        private const string _RootXmlNodeName = "RunStopCommandBaseConfiguration";

        // Other constants
        private const string _LaunchCommandRunCommand = "Run";
        private const string _LaunchCommandStopCommand = "Stop";

        /// <summary>
        /// Starts empty for every instance. StateTitlePictures returns this same dictionary, so
        /// entries added through it last as long as the command.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<SwitchCommandGraphicalState, Image> stateTitlePictures = new Dictionary<DeviceView.CommandPanel.Commands.Generic.Switch.SwitchCommandGraphicalState, System.Drawing.Image>();

    #region interface members
        protected RunStopCommandBase(
            string commandId,
            ArchitectureLayer.Architecture.IKernel kernel)
            : base(commandId, kernel) {
            // Must be set in constructor to be taken into account
            this.ConfigurationRootNodeName = _RootXmlNodeName;
        }


        ///<summary>
        /// Gets the graphical inteface of the command.
        ///</summary>
        protected virtual ISwitchCommandGraphicalInterface GraphicalInterface {
            get {
                ISwitchCommandGraphicalInterface switchCommandGraphicalInterface = null;

                DeviceView.CommandPanel.Commands.Generic.ICommandBaseGraphicalInterface commandGraphicalInterface = base.GraphicalInterface;

                if(null != commandGraphicalInterface) {
                    // 'as' yields null for a graphical interface of another type. The assert
                    // reports only in debug builds, so callers must handle a null result.
                    switchCommandGraphicalInterface = commandGraphicalInterface as ISwitchCommandGraphicalInterface;

                    Debug.Assert(null != switchCommandGraphicalInterface,

                        String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadCommandGraphicalInterfaceType, this.GetType().FullName,
                            _FunctionNameGraphicalInterface, commandGraphicalInterface.GetType().FullName, typeof(ISwitchCommandGraphicalInterface).FullName)
                    );
                }

                return switchCommandGraphicalInterface;
            }
        }

        /// <summary>
        /// Resolves the schema path through Tool. Without Tool it raises a debug failure and
        /// returns null.
        /// </summary>
        protected override string ConfigurationXsdFilePath {
            get {
                string configurationXsdFilePath = null;

                if(null != this.Tool) {
                    configurationXsdFilePath = this.Tool.GetFullAbsoluteDataPath(null, _CommandConfigurationXsdPath);
                }
                else {
                    Debug.Fail(
                        String.Format(CultureInfo.InvariantCulture, _ErrorMsgNoTool, this.GetType().FullName, _FunctionNameConfigurationXsdFilePath)
                    );
                }

                return configurationXsdFilePath;
            }
        }

        /// <summary>
        /// Expects exactly two arguments: sender at index 0 and command string at index 1. The
        /// count is checked only by a debug assert, so fewer arguments throw
        /// IndexOutOfRangeException.
        /// </summary>
        public override void LaunchCommand(params object[] arguments) {
            // Check call validity
            Debug.Assert(arguments.Length == Enum.GetValues(typeof(LaunchCommandArgumentIds)).Length,
                String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadArgumentsCountForFunction, this.GetType().FullName,
                    _FunctionNameLaunchCommand, arguments.Length, Enum.GetValues(typeof(LaunchCommandArgumentIds)).Length)
            );

            // Retrieve call parameters
            object sender = null;
            try {
                sender = arguments[(int)LaunchCommandArgumentIds.Sender];
            }
            catch(InvalidCastException) {
                Debug.Fail(
                    String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertArgumentToType, this.GetType().FullName,
                        _FunctionNameLaunchCommand, LaunchCommandArgumentIds.Sender, typeof(object).FullName)
                );
                throw;
            }

            string command = null;
            try {
                // A non-string command throws InvalidCastException, which is reported and
                // rethrown. A null command passes and matches neither branch below.
                command = (string)arguments[(int)LaunchCommandArgumentIds.Command];
            }
            catch(InvalidCastException) {
                Debug.Fail(
                    String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertArgumentToType, this.GetType().FullName,
                        _FunctionNameLaunchCommand, LaunchCommandArgumentIds.Command, typeof(string).FullName)
                );
                throw;
            }

            // Launch wanted command
            if(String.Compare(_LaunchCommandRunCommand, command, true) == 0) {
                // Comparison ignores case, so "run" or "RUN" both activate the first (run) state.
                this.ActivateFirstState(sender, true);
            }
            else if(String.Compare(_LaunchCommandStopCommand, command, true) == 0) {
                // "Stop" in any case activates the second state. For example, "stop" fails the
                // "Run" test above and matches here.
                this.ActivateSecondState(sender, true);
            }
            else {
                // Any other command, including null, only reports in debug builds and otherwise
                // does nothing.
                Debug.Fail(
                    String.Format(CultureInfo.InvariantCulture, _ErrorMsgUnknownLaunchCommand, this.GetType().FullName,
                        _FunctionNameLaunchCommand, command)
                );
            }
        }


        /// <summary>
        /// The GraphicalInterface getter narrows this object to ISwitchCommandGraphicalInterface.
        /// </summary>
        protected override DeviceView.CommandPanel.Commands.Generic.ICommandBaseGraphicalInterface CreateGraphicalInterface() {
            return new PushButtonsGenericSwitchCommandGraphicalInterface();
        }


        public override void Initialize() {
            // The 'Initialize' fonction must be called first because it updates the command interface with configuration options
            // and these options must override the default ones.
            base.Initialize();

            // Set after base.Initialize, so Switch mode replaces any mode applied by the
            // configuration step.
            this.CommandMode = CommandModes.Switch;

            // Initialize to second state.
            this.ActivateSecondState(this.InternalSenderTool, true);

            // Called only after the forced stop above has been requested.
            this.SetPreviousStates();

            // Set default titlePicture
            if(null != GraphicalInterface) {
                GraphicalInterface.TitlePictureAutoUpdate = false;
                GraphicalInterface.TitlePictureVisible = true;

                // Fresh bitmaps copied from resources: Start on the first-state button and Stop on
                // the second, matching the Run and Stop mapping in LaunchCommand.
                GraphicalInterface.FirstStatePicture = new Bitmap(DeviceView.CommandPanel.Properties.Resources.Start);
                GraphicalInterface.FirstStatePictureVisible = true;

                GraphicalInterface.SecondStatePicture = new Bitmap(DeviceView.CommandPanel.Properties.Resources.Stop);
                GraphicalInterface.SecondStatePictureVisible = true;
            }
        }


        /// <summary>
        /// Forces a stop whenever the command is being disabled, before the new value is
        /// applied; this checks the new value, so enabling a disabled switch does not stop it.
        /// </summary>
        public override bool Enabled {
            set {
                if(!value) {
                    // Setting true skips this step. Setting false always requests the stop, even
                    // when the command is already disabled.
                    this.ActivateSecondState(this.InternalSenderTool, true);
                }

                base.Enabled = value;
            }
        }

        /// <summary>
        /// Stop is requested first, then the inactive function is re-enabled. The lookup reads
        /// Tool.CommandData under the key "ActivateCommandPanelToolInterface", and 'as' gives null,
        /// skipping the call, when that entry is missing or of another type.
        /// </summary>
        public override void CommandPanelIsGoingToBeDeactivated() {
            // Stop device when quitting application
            this.ActivateSecondState(this.InternalSenderTool, true);

            // Allow FunctionTest panel change
            ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface activateCommandPanelToolInterface =
                this.Tool.CommandData["ActivateCommandPanelToolInterface"]
                as ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface;

            if(null != activateCommandPanelToolInterface) {
                // Called whatever the outcome of the stop request above, so it runs even if
                // ActivateSecondState has already made the same call.
                activateCommandPanelToolInterface.EnableInactiveFunction(this.Id);
            }
        }
    #endregion
    #region protected API
        /// <summary>
        /// Covers the case that ActivateSecondState skips. When command requests are in use and the
        /// stop did not come from this command, EnableInactiveFunction is called here once the
        /// request is Acknowledged and the second state is active. Other request states and a
        /// still-active first state do nothing beyond the base call.
        /// </summary>
        protected override void OnCommandRequestStateChanged(object sender, int requestState) {
            // Always forward GUI request to device first
            // Base control is done when device has acknowledged request
            base.OnCommandRequestStateChanged(sender, requestState);

            // Active state management depending on request state
            if(((int)RequestStates.Acknowledged == requestState) && this.UseCommandRequest) {
                if(this.SecondStateIsActivated()) {
                    ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface activateCommandPanelToolInterface =
                        this.Tool.CommandData["ActivateCommandPanelToolInterface"] as ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface;

                    // Allow FunctionTest panel change
                    if(null != activateCommandPanelToolInterface) {
                        activateCommandPanelToolInterface.EnableInactiveFunction(this.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the same instance every time, not a copy.
        /// </summary>
        protected Dictionary<SwitchCommandGraphicalState, Image> StateTitlePictures {
            get {
                return this.stateTitlePictures;
            }
        }


        public override void ActivateFirstState(object sender, bool activate) {
            // The state is captured before the base call, so DisableInactiveFunction runs only on
            // a transition from not-running to running. A repeated "Run" while already running
            // does not call it again.
            bool switchTostateOne = this.FirstStateIsActivated();

            // Activation of first state is managed by base class
            base.ActivateFirstState(sender, activate);

            //When activation is set to 1, disable the FunctionTest panel change
            if(this.FirstStateIsActivated() && !switchTostateOne) {
                ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface activateCommandPanelToolInterface =
                    this.Tool.CommandData["ActivateCommandPanelToolInterface"] as ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface;

                if(null != activateCommandPanelToolInterface) {
                    activateCommandPanelToolInterface.DisableInactiveFunction(this.Id);
                }
            }
        }

        public override void ActivateSecondState(object sender, bool activate) {
            // The state is captured before the base call, so only a fresh transition into stop can
            // trigger EnableInactiveFunction below.
            bool switchTostateTwo = this.SecondStateIsActivated();

            // Activation of second state is managed by base class
            base.ActivateSecondState(sender, activate);

            //When activation is set to 2 and request is acknowledged, enable the FunctionTest panel change
            bool acknowledged = this.SecondStateIsActivated();
            // All three must hold: stop has just become active, it was not active before, and
            // either command requests are off or the sender is this command. For example, with
            // UseCommandRequest true and another sender, nothing is called here and
            // OnCommandRequestStateChanged does it on acknowledgement.
            if(acknowledged && !switchTostateTwo && (!this.UseCommandRequest || sender == this)) {
                ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface activateCommandPanelToolInterface =
                    this.Tool.CommandData["ActivateCommandPanelToolInterface"] as ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface;

                if(null != activateCommandPanelToolInterface) {
                    activateCommandPanelToolInterface.EnableInactiveFunction(this.Id);
                }
            }
        }
    #endregion

    #region private types
        /// <summary>
        /// Indexes into LaunchCommand's arguments array. Its two values also set the argument count
        /// LaunchCommand asserts.
        /// </summary>
        public enum LaunchCommandArgumentIds {
            Sender,
            Command
        }
    #endregion
    }
}
