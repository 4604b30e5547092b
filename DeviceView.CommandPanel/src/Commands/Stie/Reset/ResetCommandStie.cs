/*
 * Reset command variant that changes only where its configuration comes from: the constructor
 * names the XML root element, and ConfigurationXsdFilePath turns the fixed relative schema path
 * into an absolute one through the Tool.
 */
using ArchitectureLayer.Architecture;
using System;
using System.Diagnostics;
using System.Globalization;

namespace DeviceView.CommandPanel.Commands.Stie.Reset
{
    public class ResetCommandStie : DeviceView.CommandPanel.Commands.Standard.Reset.ResetCommandBase
    {
        const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        /// <summary>
        /// Relative path handed to Tool.GetFullAbsoluteDataPath; the verbatim strings keep the
        /// backslashes literal.
        /// </summary>
        const string _CommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\" +
                                                     @"CommandPanel\Commands\Stie\Reset\" +
                                                     @"ResetCommandStieConfigurationSchema.xsd";

        const string _RootXmlNodeName = "ResetCommandStieConfiguration";

        public ResetCommandStie(string commandId, IKernel kernel) : base(commandId, kernel)
        {
            ConfigurationRootNodeName = _RootXmlNodeName;
        }

        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string result = null;

                // Tool must be set before this getter is read; otherwise Debug.Fail fires in debug
                // builds and null is returned.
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
    }
}
