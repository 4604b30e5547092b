/*
 * Integer value command variant that only redirects its configuration to this variant's schema and
 * XML root name, resolving the schema path through the Tool.
 */
using ArchitectureLayer.Architecture;
using System;
using System.Diagnostics;
using System.Globalization;

namespace DeviceView.CommandPanel.Commands.Stie.Value
{
    public class ValueCommandIntegerStie : DeviceView.CommandPanel.Commands.Standard.Value.ValueCommandInteger
    {
        const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        /// <summary>
        /// Protected so subclasses can reuse it; ValueCommandUnsignedShortIntegerStie declares the
        /// same path and root name, so both value variants share one schema file and root element
        /// name.
        /// </summary>
        protected const string _ValueCommandStieConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\" +
                                                               @"CommandPanel\Commands\Stie\Value\" + 
                                                               @"ValueCommandStieConfigurationSchema.xsd";

        const string _RootXmlNodeName = "ValueCommandStieConfiguration";

        public ValueCommandIntegerStie(string commandId, IKernel kernel) : base(commandId, kernel)
        {
            ConfigurationRootNodeName = _RootXmlNodeName;
        }

        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string result = null;

                // Returns null, after Debug.Fail in debug builds, when no Tool has been set.
                if (Tool != null)
                {
                    result = Tool.GetFullAbsoluteDataPath(null, _ValueCommandStieConfigurationXsdPath);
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
