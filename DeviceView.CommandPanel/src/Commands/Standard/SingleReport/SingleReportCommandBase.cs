using System;
using System.Globalization;
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Commands.Generic.TextDisplay;
using DeviceView.CommandPanel.Commands.Generic.TextDisplay.GraphicalInterface;
using DeviceView.CommandPanel.Commands.Standard.ActivateCommandPanel;

namespace DeviceView.CommandPanel.Commands.Standard.SingleReport {
    /// <summary>
    /// Read-only text display: it ignores launches and request state changes and only shows what it
    /// is given.
    /// </summary>
    public class SingleReportCommandBase : TextDisplayCommand {
        // Function names
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        // Error messages
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        // Path constants
        private const string _CommandConfigurationXsdPath =
            @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Standard\SingleReport\SingleReportCommandBaseConfigurationSchema.xsd";

        // XML nodes names
        private const string _RootXmlNodeName = "SingleReportCommandBaseConfiguration";


    #region interface members
        /// <summary>
        /// The value attribute of device responses must not overwrite the displayed text.
        /// </summary>
        protected SingleReportCommandBase(
            string commandId,
            ArchitectureLayer.Architecture.IKernel kernel)
            : base(commandId, kernel) {
            // Must be set in constructor to be taken into account
            this.ConfigurationRootNodeName = _RootXmlNodeName;

            // No value attribute update allowed on device response
            this.TextCommandInterfaceComponent.ValueAttributeUpdateAllowed = false;
        }

        /// <summary>
        /// Left empty so request acknowledgements never change the display.
        /// </summary>
        protected override void OnCommandRequestStateChanged(object sender, int requestState) {
            // Do not do anything when request state has changed.
        }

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
        /// Left empty on purpose; a report has nothing to launch.
        /// </summary>
        public override void LaunchCommand(params object[] arguments) {
        }


        protected override ICommandBaseGraphicalInterface CreateGraphicalInterface() {
            return new LabelTextDisplayCommandGraphicalInterface();
        }

        public override void Initialize() {
            // The 'Initialize' fonction must be called first because it updates the command interface with configuration options
            // and these options must override the default ones.
            base.Initialize();

            // Set default titlePicture
            if(null != GraphicalInterface) {
                GraphicalInterface.TitlePictureAutoUpdate = false;
                GraphicalInterface.TitlePictureVisible = true;
            }
        }
    #endregion
    }
}
