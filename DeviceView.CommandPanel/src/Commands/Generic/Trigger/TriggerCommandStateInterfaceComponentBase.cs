/*
 * A boolean state interface component for the trigger, whose configuration root node name is
 * supplied by its owner.
 */
using ArchitectureLayer.Architecture;


namespace DeviceView.CommandPanel.Commands.Generic.Trigger
{
	public class TriggerCommandStateInterfaceComponentBase : DeviceView.CommandPanel.Commands.Generic.InterfaceComponent.CommandBooleanStateInterfaceComponentBase
	{
		public TriggerCommandStateInterfaceComponentBase(string rootXmlNodeName, IKernel kernel) : base(kernel) { ConfigurationRootNodeName= rootXmlNodeName; }
	}
}
