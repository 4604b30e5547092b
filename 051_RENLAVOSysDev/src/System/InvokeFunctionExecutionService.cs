using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "InvokeFunctionRequest": starts the function of a function id through the functions manager.
    /// </summary>
    [DefaultService(true)]
    class InvokeFunctionExecutionService : InputService
    {
        private readonly SystemDeviceBrick systemDevice;

        public InvokeFunctionExecutionService(DeviceBrick serviceOwner) : base("InvokeFunctionRequest", serviceOwner)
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
            return new object[] { systemDevice.FunctionManager.RequestFunctionExecution(
                int.Parse(arguments.GetAttribute("functionId"), CultureInfo.InvariantCulture), arguments.GetAttribute("operationPhase")) };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
