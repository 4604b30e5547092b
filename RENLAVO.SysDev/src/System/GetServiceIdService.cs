/*
 * Handles "GetServiceId": it reads the functionId attribute from the caller's XML as an
 * invariant-culture integer and returns the functions manager's service for that id as the single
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
    /// "GetServiceId": the service id that the functions manager holds for a function id.
    /// </summary>
    [DefaultService(true)]
    class GetServiceIdService : XmlArgumentsService
    {
        public GetServiceIdService(DeviceBrick serviceOwner) : base("GetServiceId", serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            // This is the root element built by XmlArgumentsService.DecodeParameters, and it is
            // null when the caller sent no XML.
            XmlElement arguments = (XmlElement)parameters[0];
            // A missing functionId attribute reads as an empty string, which int.Parse rejects
            // with a FormatException.
            return new object[] { systemDevice.FunctionManager.GetFunctionService(int.Parse(arguments.GetAttribute("functionId"), CultureInfo.InvariantCulture)) };
        }
    }
}
