/*
 * Turns an "InvokeFunctionRequest" frame into a call on the functions manager, passing a numeric
 * function id and an operation phase and returning the manager's answer unchanged as the only
 * result.
 */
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
    class InvokeFunctionExecutionService : XmlArgumentsService
    {
        public InvokeFunctionExecutionService(DeviceBrick serviceOwner) : base("InvokeFunctionRequest", serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            XmlElement arguments = (XmlElement)parameters[0];
            // int.Parse throws FormatException when functionId is absent (an empty string) or is
            // not an integer; "12" gives 12.
            return new object[] { systemDevice.FunctionManager.RequestFunctionExecution(
                int.Parse(arguments.GetAttribute("functionId"), CultureInfo.InvariantCulture), arguments.GetAttribute("operationPhase")) };
        }
    }
}
