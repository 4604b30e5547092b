using System.Xml;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// A service of the system device that the host calls by id with the XML of its arguments ("XxxArgs") and that
    /// answers its result as it is ("XxxRet").
    /// </summary>
    abstract class XmlArgumentsService : InputService
    {
        protected readonly SystemDeviceBrick systemDevice;

        protected XmlArgumentsService(string serviceId, DeviceBrick serviceOwner) : base(serviceId, serviceOwner)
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

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
