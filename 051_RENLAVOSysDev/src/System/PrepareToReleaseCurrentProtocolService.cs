using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "PrepareToReleaseCurrentProtocol": ready when no transfer or connection of the system device still runs.
    /// </summary>
    [DefaultService(true)]
    class PrepareToReleaseCurrentProtocolService : InputService
    {
        private readonly SystemDeviceBrick systemDevice;

        public PrepareToReleaseCurrentProtocolService(DeviceBrick serviceOwner) : base("PrepareToReleaseCurrentProtocol", serviceOwner)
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
            bool ready = !systemDevice.IsServiceRunning("Connect") && !systemDevice.IsServiceRunning("Upload") && !systemDevice.IsServiceRunning("Download");
            return new object[] { string.Format(CultureInfo.InvariantCulture, "<PrepareToReleaseCurrentProtocolRet ready=\"{0}\"/>", ready.ToString().ToLowerInvariant()) };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
