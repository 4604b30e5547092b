/*
 * Implements a push-button reset command on top of the trigger command. The constructor sets the
 * configuration root node, blocks the 'UpdateAttributeOnReset' attribute update and copies three
 * light images from resources. Initialize applies the base configuration first, then forces
 * AutoRelease mode and takes control of the title picture. Every change to the enabled or
 * trigger-enabled state ends in UpdateTitlePicture, which shows a disabled, orange or green light.
 * LaunchCommand takes a sender and a command string, and "Reset" in any letter case fires the
 * trigger.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Diagnostics;
using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Commands.Generic.Trigger;
using DeviceView.CommandPanel.Commands.Generic.Trigger.GraphicalInterface;

namespace DeviceView.CommandPanel.Commands.Standard.Reset {
    public class ResetCommandBase : TriggerCommand {
        // Function names
        private const string _FunctionNameGraphicalInterface = "GraphicalInterface";
        private const string _FunctionNameLaunchCommand = "LaunchCommand";
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        // Error messages
        private const string _ErrorMsgBadCommandGraphicalInterfaceType = "{0}-{1} : the graphical interface for this command has a bad type \"{2}\". Type \"{3}\" is expected.";
        private const string _ErrorMsgBadArgumentsCountForFunction = "{0}-{1} : Bad arguments count : found {2} and should be {3}.";
        private const string _ErrorMsgCanNotConvertArgumentToType = "{0}-{1} : can not convert argument \"{2}\" to type \"{3}\".";
        private const string _ErrorMsgUnknownLaunchCommand = "{0}-{1} : unknown command parameter \"{2}\" in call to \"LaunchCommand\".";
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        // Path constants
        private const string _CommandConfigurationXsdPath =
            @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Standard\Reset\ResetCommandBaseConfigurationSchema.xsd";

        // XML nodes names
        private const string _RootXmlNodeName = "ResetCommandBaseConfiguration";

        // Other constants
        private const string _LaunchCommandResetCommand = "Reset";

        /// <summary>
        /// The three images are built once per instance in the constructor and exposed read-only
        /// through DisabledLight, OrangeLight and GreenLight, so subclasses can show them but not
        /// replace them.
        /// </summary>
        private readonly Image disabledLight = null;
        private readonly Image orangeLight = null;
        private readonly Image greenLight = null;
        #region interface members
        protected ResetCommandBase(
            string commandId,
            ArchitectureLayer.Architecture.IKernel kernel)
            : base(commandId, kernel) {
            // Must be set in constructor to be taken into account
            this.ConfigurationRootNodeName = _RootXmlNodeName;

            // Disallow 'UpdateAttributeOnReset' attribute update
            this.TriggerCommandInterfaceComponent.UpdateAttributeOnResetAllowed = false;

            // new Bitmap(image) draws the resource into a fresh bitmap, so each command owns its
            // own three images.
            this.disabledLight = new Bitmap(DeviceView.CommandPanel.Properties.Resources.DisabledLight);
            this.orangeLight = new Bitmap(DeviceView.CommandPanel.Properties.Resources.OrangeLight);
            this.greenLight = new Bitmap(DeviceView.CommandPanel.Properties.Resources.GreenLight);
        }


        ///<summary>
        /// Gets the graphical inteface of the command.
        ///</summary>
        protected virtual ITriggerCommandGraphicalInterface GraphicalInterface {
            get {
                ITriggerCommandGraphicalInterface triggerCommandGraphicalInterface = null;

                DeviceView.CommandPanel.Commands.Generic.ICommandBaseGraphicalInterface commandGraphicalInterface = base.GraphicalInterface;

                if(null != commandGraphicalInterface) {
                    // 'as' yields null when the base interface is of another type. Debug.Assert
                    // only reports in debug builds, so release callers get null here and must test
                    // for it, as UpdateTitlePicture and Initialize do.
                    triggerCommandGraphicalInterface = commandGraphicalInterface as ITriggerCommandGraphicalInterface;

                    Debug.Assert(null != triggerCommandGraphicalInterface,

                        String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadCommandGraphicalInterfaceType, this.GetType().FullName,
                            _FunctionNameGraphicalInterface, commandGraphicalInterface.GetType().FullName, typeof(ITriggerCommandGraphicalInterface).FullName)
                    );
                }

                return triggerCommandGraphicalInterface;
            }
        }
        #endregion

        protected Image DisabledLight {
            get {
                return this.disabledLight;
            }
        }
        protected Image OrangeLight {
            get {
                return this.orangeLight;
            }
        }
        protected Image GreenLight {
            get {
                return this.greenLight;
            }
        }

        /// <summary>
        /// Mapping: a disabled command shows DisabledLight whatever the trigger state. An enabled
        /// command shows OrangeLight while TriggerEnabled is true and GreenLight otherwise. Nothing
        /// happens when there is no trigger graphical interface.
        /// </summary>
        protected virtual void UpdateTitlePicture() {
            if(null != this.GraphicalInterface) {
                if(!this.Enabled) {
                    this.GraphicalInterface.TitlePicture = this.DisabledLight;
                }
                else {
                    if(this.GraphicalInterface.TriggerEnabled) {
                        this.GraphicalInterface.TitlePicture = this.OrangeLight;
                    }
                    else {
                        this.GraphicalInterface.TitlePicture = this.GreenLight;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the relative schema path through Tool. When Tool is null it only raises a debug
        /// failure and returns null, so Tool must be assigned before configuration is loaded.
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
        /// arguments[0] is the sender and arguments[1] the command string, indexed through
        /// LaunchCommandArgumentIds. The count check is debug-only, so a call with fewer than two
        /// arguments fails with IndexOutOfRangeException when it is indexed.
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
                // A non-string argument throws InvalidCastException, which is reported and then
                // rethrown with 'throw;' so the caller still sees it. A null argument casts to
                // null and reaches the comparison below.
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
            if(String.Compare(_LaunchCommandResetCommand, command, true) == 0) {
                // Reached only when String.Compare with ignoreCase true returns 0. For example
                // "reset" and "RESET" both fire the trigger, while null or "Start" do not.
                this.ActivateTrigger(sender, true);
            }
            else {
                // An unrecognised command only reports in debug builds. In release builds the call
                // returns without effect.
                Debug.Fail(
                    String.Format(CultureInfo.InvariantCulture, _ErrorMsgUnknownLaunchCommand, this.GetType().FullName,
                        _FunctionNameLaunchCommand, command)
                );
            }
        }


        /// <summary>
        /// The GraphicalInterface getter narrows whatever is returned here to
        /// ITriggerCommandGraphicalInterface.
        /// </summary>
        protected override ICommandBaseGraphicalInterface CreateGraphicalInterface() {
            return new PushButtonTriggerCommandGraphicalInterface();
        }


        public override void Initialize() {
            // The 'Initialize' fonction must be called first because it updates the command interface with configuration options
            // and these options must override the default ones.
            base.Initialize();

            // Set after base.Initialize, so this mode wins over any mode the base configuration
            // step applied.
            this.CommandMode = CommandModes.AutoRelease;

            // Set default titlePicture
            if(null != this.GraphicalInterface) {
                // Automatic title-picture update is switched off and the picture made visible, so
                // the title picture is left to UpdateTitlePicture.
                this.GraphicalInterface.TitlePictureAutoUpdate = false;
                this.GraphicalInterface.TitlePictureVisible = true;
            }
        }

        /// <summary>
        /// The base handling runs first, and the light is recomputed only after the base has
        /// applied the change.
        /// </summary>
        protected override void UpdateEnabledInterface(object sender, bool enabled) {
            // Base method
            base.UpdateEnabledInterface(sender, enabled);
            // Update interface
            this.UpdateTitlePicture();
        }
        /// <summary>
        /// Same order as UpdateEnabledInterface: base handling first, then the light is picked
        /// again from the current trigger state.
        /// </summary>
        protected override void UpdateTriggerEnabledInterface(object sender, bool enabled) {
            // Base method
            base.UpdateTriggerEnabledInterface(sender, enabled);
            // Update interface
            this.UpdateTitlePicture();
        }

    #region private types
        /// <summary>
        /// Each value is an index into LaunchCommand's arguments array, and the number of values
        /// (two) is the argument count LaunchCommand expects.
        /// </summary>
        public enum LaunchCommandArgumentIds {
            Sender,
            Command
        }
    #endregion
    }
}
