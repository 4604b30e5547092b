/*
 * Reports each physical protocol id of the protocols manager as a SupportedProtocol element inside
 * GetSupportedProtocolsRet, in the order the manager returns them.
 */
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
    class GetSupportedProtocolsService : XmlArgumentsService
    {
        public GetSupportedProtocolsService(DeviceBrick serviceOwner) : base("GetSupportedProtocols", serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            XmlElement arguments = (XmlElement)parameters[0];
            global::System.Text.StringBuilder result = new global::System.Text.StringBuilder("<GetSupportedProtocolsRet>");
            foreach (string protocolId in systemDevice.ProtocolsManager.GetPhysicalProtocolsList())
            {
                // SecurityElement.Escape replaces <, >, &, quote and apostrophe with XML entities
                // so an id cannot break the attribute; for example, "A&B" is written as "A&amp;B".
                result.AppendFormat("<SupportedProtocol id=\"{0}\"/>", global::System.Security.SecurityElement.Escape(protocolId));
            }
            return new object[] { result.Append("</GetSupportedProtocolsRet>").ToString() };
        }
    }
}
