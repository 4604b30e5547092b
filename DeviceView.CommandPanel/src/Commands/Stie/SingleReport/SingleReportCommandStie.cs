/*
 * Single-report command variant with its own configuration schema and XML root name. Launching it
 * does nothing, and its display is a label-based text display.
 */
using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Commands.Generic.TextDisplay.GraphicalInterface;
using System;
using System.Diagnostics;
using System.Globalization;

namespace DeviceView.CommandPanel.Commands.Stie.SingleReport
{
   public class SingleReportCommandStie : DeviceView.CommandPanel.Commands.Standard.SingleReport.SingleReportCommandBase
   {
        const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        /// <summary>
        /// Resolved by ConfigurationXsdFilePath through Tool.GetFullAbsoluteDataPath with a null
        /// architecture element.
        /// </summary>
        const string _CommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\" +
                                                    @"CommandPanel\Commands\Stie\SingleReport\" +
                                                    @"SingleReportCommandStieConfigurationSchema.xsd";

        const string _RootXmlNodeName = "SingleReportCommandStieConfiguration";

        public SingleReportCommandStie(string commandId, IKernel kernel) : base(commandId, kernel)
       {
            ConfigurationRootNodeName = _RootXmlNodeName;
        }

        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string result = null;

                // A missing Tool yields a null schema path, after Debug.Fail in debug builds.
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

      /// <summary>
      /// Empty override with no base call: launching this command runs no action, whatever
      /// arguments are passed.
      /// </summary>
      public override void LaunchCommand(params object[] arguments)
      {
      }

        /// <summary>
        /// Supplies the command's graphical interface; a new label text display object is created
        /// on each call.
        /// </summary>
        override protected ICommandBaseGraphicalInterface CreateGraphicalInterface()
        {
            return new LabelTextDisplayCommandGraphicalInterface();
        }
    }
}
