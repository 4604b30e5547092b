/*
 * Unsigned-short value command variant that, like the integer one, uses the shared value schema
 * and XML root name and resolves the schema path through the Tool.
 */
using ArchitectureLayer.Architecture;
using System;
using System.Diagnostics;
using System.Globalization;

namespace DeviceView.CommandPanel.Commands.Stie.Value
{
    public class ValueCommandUnsignedShortIntegerStie : DeviceView.CommandPanel.Commands.Standard.Value.ValueCommandUnsignedShortInteger
    {
        const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        /// <summary>
        /// Same text as in ValueCommandIntegerStie; changing one without the other makes the two
        /// variants point at different schemas.
        /// </summary>
        protected const string _ValueCommandStieConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\" +
                                                                       @"CommandPanel\Commands\Stie\Value\" +
                                                                       @"ValueCommandStieConfigurationSchema.xsd";

        const string _RootXmlNodeName = "ValueCommandStieConfiguration";

        public ValueCommandUnsignedShortIntegerStie(string commandId, IKernel kernel) : base(commandId, kernel)
        {
            // Same root element name as the integer variant.
            ConfigurationRootNodeName = _RootXmlNodeName;
        }

        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string result = null;

                // No Tool means no path: Debug.Fail fires in debug builds and null is returned.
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
