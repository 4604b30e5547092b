using System;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using DeviceView.CommandPanel.Panels.Generic;
using static Tools.Xml.CustomNodeReader;


namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    /// <summary>
    /// Class of the label data component that gather infos (data and tool) of a data.
    /// </summary>
    public class LabelDataComponentDefault : StringDataComponentDefault
    {
        #region Constructors-Destructor

        /// <summary>
        /// Constructor of LabelDataComponentDefault.
        /// </summary>
        public LabelDataComponentDefault(IKernel kernel)
            : base(kernel)
        {
            // A label is display text only. Writing to the attribute, the value-changed service
            // and command data updates are all left to the owning command component.
            this.RootXmlReaderProvider.NodeName = _RootXmlNodeName;

            // label's value can not be updated in attribtue value, 
            // but will have to call the value changed service.
            UpdateAttributeFromValueAllowed = false;

            // treatment of the value changed service don't managed by the value data component but by the command component.
            ValueChangedServiceAllowed = false;

            // treatment of the value changed service don't managed by the value data component but by the command component.
            UpdateValueCommandDataAllowed = false;
        }

        #endregion Constructors-Destructor

        #region Private constants

        /// <summary>
        /// Name of the root configuration XML node.
        /// </summary>
        private const String _RootXmlNodeName = "LabelDataComponentBaseConfiguration";

        #endregion Private constants
    }
}
