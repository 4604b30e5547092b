using System;
using System.Xml;
using DeviceView.CommandPanel.Panels.Generic;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    public delegate void ComponentValueChangedDelegate(object sender, EventArgs eventArguments);

    /// <summary>
    /// A data component of a command, loaded from its XML description and bound to an attribute.
    /// </summary>
    public interface IComponent : ICommandToolCustomer
    {
        void Initialize();
        void Release();
        bool Initialized { get; }
        bool Enabled { get; set; }
        bool Activated { get; set; }
        void LoadConfiguration(XmlReader configurationReader);
        object GetValueAsObject();
        bool SetValueFromObject(object sender, object newValue);
        event ComponentValueChangedDelegate ValueChanged;
    }
}
