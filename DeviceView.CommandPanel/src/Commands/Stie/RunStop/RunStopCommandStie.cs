/*
 * Run/stop command that refuses first-state requests while a safety condition is reported and
 * keeps the visibility of its two state buttons in step with the state. The local stop, forced
 * local and force run flags arrive through the Notify methods. Every Notify call, state change,
 * Enabled change and panel activation ends in UpdateInterfaceFromStates. A first-state activation
 * requested while any flag is set is turned into a non-activation, after a modal warning when
 * local stop is set. UpdateInterfaceFromStates and ActivateSecondState call each other, so a guard
 * flag stops the recursion.
 */
using ArchitectureLayer.Architecture;
using System;
using System.Diagnostics;
using System.Globalization;

namespace DeviceView.CommandPanel.Commands.Stie.RunStop
{
    public class RunStopCommandStie : DeviceView.CommandPanel.Commands.Standard.RunStop.RunStopCommandBase, IStieCommand
    {
        const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";
        const string _FunctionNameDisplayLocalStopWarningScreen = "DisplayLocalStopWarningScreen";

        const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        const string _CommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\" +
                                                    @"CommandPanel\Commands\Stie\RunStop\" +
                                                    @"RunStopCommandStieConfigurationSchema.xsd";

        const string _RootXmlNodeName = "RunStopCommandStieConfiguration";

        protected const string _LocalStopWarningScreenPanelId = "DeviceView.CommandPanel.LocalStopWarningScreen";

        public const string _RunStateCommandDataId = "RunStopCommand.State";

        public RunStopCommandStie(string commandId, IKernel kernel) : base(commandId, kernel)
        {
            ConfigurationRootNodeName = _RootXmlNodeName;
        }

        /// <summary>
        /// Only the setter is overridden; reads go to the base getter. Disabling forces the second
        /// state before the refresh, so a disabled command ends in its second state with both
        /// buttons hidden.
        /// </summary>
        public override bool Enabled
        {
            set
            {
                base.Enabled = value;
                if (!Enabled)
                {
                    ActivateSecondState(this, true);
                }
                UpdateInterfaceFromStates();
            }
        }
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string result = null;

                if (Tool != null)
                {
                    result = Tool.GetFullAbsoluteDataPath(null, _CommandConfigurationXsdPath);
                }
                else
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture,
                        _ErrorMsgNoTool,
                        GetType().FullName, _FunctionNameConfigurationXsdFilePath));
                }

                return result;
            }
        }

        public override void CommandPanelIsGoingToBeActivated()
        {
            base.CommandPanelIsGoingToBeActivated();
            UpdateInterfaceFromStates();
        }

        public override void ActivateFirstState(object sender, bool activate)
        {
            if (activate)
            {
                // Any safety flag refuses the activation: base receives a non-activation with this
                // as sender instead of the user's request. Only a local stop also shows the
                // warning dialog, e.g. force run alone cancels silently.
                if ((LocalStopIsActivated || ForceRunIsActivated) || ForcedLocalIsActivated)
                {
                    if (LocalStopIsActivated)
                    {
                        DisplayLocalStopWarningScreen();
                    }
                    sender = this; //cancel onMouseDown event
                    activate = false;
                }
            }
            base.ActivateFirstState(sender, activate);
            UpdateInterfaceFromStates();
        }

        public override void ActivateSecondState(object sender, bool activate)
        {
            // Refreshes visibility after every second-state change, including the ones
            // UpdateInterfaceFromStates makes itself; the guard there makes that nested call
            // return at once.
            base.ActivateSecondState(sender, activate);
            UpdateInterfaceFromStates();
        }

        /// <summary>
        /// Setting a flag to false only re-runs the refresh; a second state forced earlier is not
        /// reverted here.
        /// </summary>
        public void NotifyLocalStopState(bool activated)
        {
            localStopIsActivated = activated;
            UpdateInterfaceFromStates();
        }
        public void NotifyForcedLocalState(bool activated)
        {
            forcedLocalIsActivated = activated;
            UpdateInterfaceFromStates();
        }
        public void NotifyForceRunState(bool activated)
        {
            forceRunIsActivated = activated;
            UpdateInterfaceFromStates();
        }

        protected bool LocalStopIsActivated
        {
            get
            {
                return localStopIsActivated;
            }
        }
        protected bool ForceRunIsActivated
        {
            get
            {
                return forceRunIsActivated;
            }
        }
        protected bool ForcedLocalIsActivated
        {
            get
            {
                return forcedLocalIsActivated;
            }
        }

        protected virtual void UpdateInterfaceFromStates()
        {
            // Guard against re-entry: ActivateSecondState below calls back into this method, which
            // would otherwise recurse without end while a flag is set.
            if (!isUpdatingInterfaceFromStates)
            {
                isUpdatingInterfaceFromStates = true;

                // Any safety flag forces the second state. Forced local or force run also hide the
                // first button, while a local stop alone leaves it shown.
                if ((LocalStopIsActivated || (ForcedLocalIsActivated)) || forceRunIsActivated)
                {
                    ActivateSecondState(this, true);
                    SecondStateVisible = false;

                    if (ForcedLocalIsActivated || ForceRunIsActivated)
                    {
                        FirstStateVisible = false;
                    }
                    else
                    {
                        FirstStateVisible = true;
                    }
                }

                // These assignments decide the final visibility and replace the ones above. When
                // enabled, each button shows only while its state is not active, e.g.
                // FirstStateIsActivated() true gives FirstStateVisible false; when disabled, both
                // are hidden.
                if (Enabled)
                {
                    FirstStateVisible = !FirstStateIsActivated();
                    SecondStateVisible = !SecondStateIsActivated();
                }
                else
                {
                    FirstStateVisible = false;
                    SecondStateVisible = false;
                }
                isUpdatingInterfaceFromStates = false;
            }
        }

        protected virtual void DisplayLocalStopWarningScreen()
        {
            // The dialog's return value is not used; with no Tool, Debug.Fail fires in debug
            // builds and no warning is shown.
            if (Tool != null)
            {
                Tool.DisplayModalDialogBox(_LocalStopWarningScreenPanelId, null);
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture,
                    _ErrorMsgNoTool,
                    GetType().FullName, _FunctionNameDisplayLocalStopWarningScreen));
            }
        }

        private bool localStopIsActivated = false;
        private bool forceRunIsActivated = false;
        private bool forcedLocalIsActivated = false;
        /// <summary>
        /// True only while UpdateInterfaceFromStates runs, so nested calls return at once.
        /// </summary>
        private bool isUpdatingInterfaceFromStates = false;
    }
}
