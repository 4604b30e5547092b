using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "GetSupportedProtocols": the physical protocols that the protocols manager loaded.
    /// </summary>
    [DefaultService(true)]
    class GetSupportedProtocolsService : InputService
    {
        private readonly SystemDeviceBrick systemDevice;

        public GetSupportedProtocolsService(DeviceBrick serviceOwner) : base("GetSupportedProtocols", serviceOwner)
        {
            systemDevice = (SystemDeviceBrick)serviceOwner;
        }

        /// <summary>
        /// The one argument is the XML of the caller's arguments; its root element is handed on.
        /// </summary>
        protected override object[] DecodeParameters(object[] parameters)
        {
            XmlDocument arguments = new XmlDocument();
            if (parameters != null && parameters.Length > 0 && !string.IsNullOrEmpty(parameters[0] as string))
            {
                arguments.LoadXml((string)parameters[0]);
            }
            return new object[] { arguments.DocumentElement };
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            XmlElement arguments = (XmlElement)parameters[0];
            global::System.Text.StringBuilder result = new global::System.Text.StringBuilder("<GetSupportedProtocolsRet>");
            foreach (string protocolId in systemDevice.ProtocolsManager.GetPhysicalProtocolsList())
            {
                result.AppendFormat("<SupportedProtocol id=\"{0}\"/>", global::System.Security.SecurityElement.Escape(protocolId));
            }
            return new object[] { result.Append("</GetSupportedProtocolsRet>").ToString() };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
