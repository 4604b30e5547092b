using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "ReleaseCurrentProtocol": the frame takes its channel back: the system device works with no protocol, and its devices drop that protocol's services.
    /// </summary>
    [DefaultService(true)]
    class ReleaseCurrentProtocolService : InputService
    {
        private readonly SystemDeviceBrick systemDevice;

        public ReleaseCurrentProtocolService(DeviceBrick serviceOwner) : base("ReleaseCurrentProtocol", serviceOwner)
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
            bool released = systemDevice.SetWorkingProtocol(null);
            return new object[] { string.Format(CultureInfo.InvariantCulture, "<ReleaseCurrentProtocolRet released=\"{0}\"/>", released.ToString().ToLowerInvariant()) };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
