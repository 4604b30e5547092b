using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "GetFunctions": the functions list of the functions manager for an operation phase.
    /// </summary>
    [DefaultService(true)]
    class GetFunctionsListService : InputService
    {
        private readonly SystemDeviceBrick systemDevice;

        public GetFunctionsListService(DeviceBrick serviceOwner) : base("GetFunctions", serviceOwner)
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
            return new object[] { systemDevice.FunctionManager.GetFunctionsList(arguments.GetAttribute("operationPhase")) };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
