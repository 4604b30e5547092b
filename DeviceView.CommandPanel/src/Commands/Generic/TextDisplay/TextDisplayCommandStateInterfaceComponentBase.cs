/*
 * String state interface component for text display commands; it adds only a constructor that sets
 * the XML root node name its configuration is read under, which TextDisplayCommand sets to
 * TextStateData.
 */
using System;

#region C# syntax equivalences

using InterfaceComponent=DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;

#endregion

namespace DeviceView.CommandPanel.Commands.Generic.TextDisplay
{
    using ArchitectureLayer.Architecture;

    public class TextDisplayCommandStateInterfaceComponentBase
        :
        InterfaceComponent.CommandStringStateInterfaceComponentBase
    {
        public TextDisplayCommandStateInterfaceComponentBase(String rootXmlNodeName, IKernel kernel)
            :
            base(kernel)
        {
            ConfigurationRootNodeName = rootXmlNodeName;
        }
    }
}
