using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "ReleaseCurrentProtocol": the frame takes its channel back: a connection still running is ended first (as an
    /// aborted one: its disconnect, waited for), then, unless its synchronization still holds the protocol (its
    /// disconnect refused, during a scope capture), the system device works with no protocol, and its devices drop
    /// that protocol's services.
    /// </summary>
    [DefaultService(true)]
    class ReleaseCurrentProtocolService : XmlArgumentsService
    {
        public ReleaseCurrentProtocolService(DeviceBrick serviceOwner) : base("ReleaseCurrentProtocol", serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            XmlElement arguments = (XmlElement)parameters[0];
            kernel.ServicesManager.ExecuteInternalService("OnConnectionAborted", new object[] { string.Empty });
            bool released = systemDevice.protocolsManager.RequestToReleaseProtocol() && systemDevice.SetWorkingProtocol(null);
            return new object[] { string.Format(CultureInfo.InvariantCulture, "<ReleaseCurrentProtocolRet released=\"{0}\"/>", released.ToString().ToLowerInvariant()) };
        }
    }
}
