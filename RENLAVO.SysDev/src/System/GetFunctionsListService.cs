/*
 * Answers the "GetFunctions" request by reading operationPhase from the XML element in the first
 * argument and returning the functions manager's list for that phase as the only result.
 */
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
    class GetFunctionsListService : XmlArgumentsService
    {
        public GetFunctionsListService(DeviceBrick serviceOwner) : base("GetFunctions", serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            // A null argument throws at GetAttribute; a missing attribute gives an empty phase
            // string.
            XmlElement arguments = (XmlElement)parameters[0];
            return new object[] { systemDevice.FunctionManager.GetFunctionsList(arguments.GetAttribute("operationPhase")) };
        }
    }
}
