/*
 * Forward/reverse command variant whose additions concern only its own configuration. The
 * constructor sets the XML root node name, and ConfigurationXsdFilePath resolves this variant's
 * schema through the Tool. It also publishes a fixed key for the forward state as a public
 * constant.
 */
using ArchitectureLayer.Architecture;
using System;
using System.Diagnostics;
using System.Globalization;

namespace DeviceView.CommandPanel.Commands.Stie.ForwardReverse
{
    public class ForwardReverseCommandStie : DeviceView.CommandPanel.Commands.Standard.ForwardReverse.ForwardReverseCommandBase
    {
        const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        /// <summary>
        /// Public key string for this command's state; any code that uses it must use exactly the
        /// same text.
        /// </summary>
        public const string _ForwardStateCommandDataId = "ForwardReverseCommand.State";

        const string _CommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\" +
                                                    @"CommandPanel\Commands\Stie\ForwardReverse\" +
                                                    @"ForwardReverseCommandStieConfigurationSchema.xsd";

        const string _RootXmlNodeName = "ForwardReverseCommandStieConfiguration";

        public ForwardReverseCommandStie(string commandId, IKernel kernel) : base(commandId, kernel)
        {
            ConfigurationRootNodeName = _RootXmlNodeName;
        }

        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string result = null;

                // With no Tool, Debug.Fail flags the misuse in debug builds and the getter returns
                // null instead of a path.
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
