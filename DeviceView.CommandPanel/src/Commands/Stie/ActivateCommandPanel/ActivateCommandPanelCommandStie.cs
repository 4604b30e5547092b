/*
 * Adds safety-state tracking to the default activate-command-panel command and points its
 * configuration at its own XSD and XML root name. The local stop, forced local and force run flags
 * are set only through the Notify methods. Each Notify method raises IsUpdatingFromCommandPanel
 * while it runs, then re-evaluates the state. Forced local or force run switches the command to
 * its second state; a local stop is only recorded and exposed to subclasses.
 */
using ArchitectureLayer.Architecture;
using System;
using System.Diagnostics;
using System.Globalization;

namespace DeviceView.CommandPanel.Commands.Stie.ActivateCommandPanel
{
    public class ActivateCommandPanelCommandStie : DeviceView.CommandPanel.Commands.Standard.ActivateCommandPanel.ActivateCommandPanelCommandDefault, IStieCommand
    {
        const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        const string _CommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\" +
                                                    @"CommandPanel\Commands\Stie\ActivateCommandPanel\" +
                                                    @"ActivateCommandPanelCommandStieConfigurationSchema.xsd";

        const string _RootXmlNodeName = "ActivateCommandPanelCommandStieConfiguration";

        public ActivateCommandPanelCommandStie(string commandId, IKernel kernel) : base(commandId, kernel)
        {
            // Names the root element of this command's XML configuration, paired with the schema
            // returned by ConfigurationXsdFilePath.
            ConfigurationRootNodeName = _RootXmlNodeName;

        }

        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string result = null;

                // Without a Tool the path cannot be resolved: Debug.Fail reports it in debug
                // builds and the getter returns null.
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

        public void NotifyLocalStopState(bool activated)
        {
            // The flag is raised around the update so code reached from
            // UpdateInterfaceFromSafetyData can tell the change came from a notification; it is
            // lowered again once the update returns.
            IsUpdatingFromCommandPanel = true;
            localStopIsActivated = activated;
            UpdateInterfaceFromSafetyData();
            IsUpdatingFromCommandPanel = false;
        }
        public void NotifyForcedLocalState(bool activated)
        {
            IsUpdatingFromCommandPanel = true;
            forcedLocalIsActivated = activated;
            UpdateInterfaceFromSafetyData();
            IsUpdatingFromCommandPanel = false;
        }
        public void NotifyForceRunState(bool activated)
        {
            IsUpdatingFromCommandPanel = true;
            forceRunIsActivated = activated;
            UpdateInterfaceFromSafetyData();
            IsUpdatingFromCommandPanel = false;
        }

        protected virtual void UpdateInterfaceFromSafetyData()
        {
            // Only forced local or force run trigger a change, and either one forces the second
            // state. Clearing a flag does nothing here, so an earlier activation is not undone,
            // and a local stop alone leaves the state as it is.
            if (forcedLocalIsActivated || forceRunIsActivated)
            {
                ActivateSecondState(this, true);
            }
        }

        /// <summary>
        /// Safety flags, all false until a Notify call sets them; subclasses read them through the
        /// protected properties.
        /// </summary>
        private bool localStopIsActivated = false;
        private bool forceRunIsActivated = false;
        private bool forcedLocalIsActivated = false;
   }
}
