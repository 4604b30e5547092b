/*
 * Gives each switch state its own boolean interface component, set up to read configuration from
 * the root XML node whose name is passed in.
 */
using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;

namespace DeviceView.CommandPanel.Commands.Generic.Switch
{
    public class SwitchCommandStateInterfaceComponentBase : CommandBooleanStateInterfaceComponentBase
    {
        public SwitchCommandStateInterfaceComponentBase(string rootXmlNodeName, IKernel kernel)
            : base(kernel)
        {
            ConfigurationRootNodeName = rootXmlNodeName;
        }
    }
}
