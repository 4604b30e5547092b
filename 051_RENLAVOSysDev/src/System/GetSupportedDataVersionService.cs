using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "GetSupportedDataVersion": the data version of the system device, the one it saves and reads.
    /// </summary>
    [DefaultService(true)]
    class GetSupportedDataVersionService : InputService
    {
        private readonly SystemDeviceBrick systemDevice;

        public GetSupportedDataVersionService(DeviceBrick serviceOwner) : base("GetSupportedDataVersion", serviceOwner)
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
            string version = systemDevice.DataCompatibilityVersion.ToString();
            return new object[] { string.Format(CultureInfo.InvariantCulture,
                "<GetSupportedDataVersionRet><Current dataSetId=\"{0}\" description=\"{0}\"/><Supported dataSetId=\"{0}\" description=\"{0}\" levelOfSupport=\"supported\"/></GetSupportedDataVersionRet>", version) };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
