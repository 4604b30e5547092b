using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "GetServiceId": the service id that the functions manager holds for a function id.
    /// </summary>
    [DefaultService(true)]
    class GetServiceIdService : InputService
    {
        private readonly SystemDeviceBrick systemDevice;

        public GetServiceIdService(DeviceBrick serviceOwner) : base("GetServiceId", serviceOwner)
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
            return new object[] { systemDevice.FunctionManager.GetFunctionService(int.Parse(arguments.GetAttribute("functionId"), CultureInfo.InvariantCulture)) };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
