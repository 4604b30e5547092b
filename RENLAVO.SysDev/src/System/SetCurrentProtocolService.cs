using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "SetCurrentProtocol": the frame hands the protocol of its channel; accepted when the system device works with it.
    /// </summary>
    [DefaultService(true)]
    class SetCurrentProtocolService : XmlArgumentsService
    {
        public SetCurrentProtocolService(DeviceBrick serviceOwner) : base("SetCurrentProtocol", serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            XmlElement arguments = (XmlElement)parameters[0];
            bool accepted = systemDevice.SetWorkingProtocol(arguments.GetAttribute("protocolId"));
            return new object[] { string.Format(CultureInfo.InvariantCulture, "<SetCurrentProtocolRet accepted=\"{0}\"/>", accepted.ToString().ToLowerInvariant()) };
        }
    }
}
