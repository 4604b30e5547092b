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
    class SetCurrentProtocolService : InputService
    {
        private readonly SystemDeviceBrick systemDevice;

        public SetCurrentProtocolService(DeviceBrick serviceOwner) : base("SetCurrentProtocol", serviceOwner)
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
            bool accepted = systemDevice.SetWorkingProtocol(arguments.GetAttribute("protocolId"));
            return new object[] { string.Format(CultureInfo.InvariantCulture, "<SetCurrentProtocolRet accepted=\"{0}\"/>", accepted.ToString().ToLowerInvariant()) };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
