/*
 * Collects the supported-devices answers of the system device's direct sub-devices into one
 * GetSupportedDevicesRet element, forwarding the requested protocol id to each of them.
 */
using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "GetSupporteddevices": the devices of the topology that the protocol reaches: each device answers its own "GetSupportedDevices" service when it has one.
    /// </summary>
    [DefaultService(true)]
    class GetSupportedDevicesService : XmlArgumentsService
    {
        public GetSupportedDevicesService(DeviceBrick serviceOwner) : base("GetSupporteddevices", serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            XmlElement arguments = (XmlElement)parameters[0];
            global::System.Text.StringBuilder result = new global::System.Text.StringBuilder("<GetSupportedDevicesRet>");
            // A null argument element is tolerated here and forwards a null protocol id; a missing
            // attribute forwards an empty string.
            string protocolId = arguments == null ? null : arguments.GetAttribute("protocolId");
            foreach (IDeviceBrick device in systemDevice.SubDevices.Values)
            {
                // Sub-devices without the service are skipped, and the answers are concatenated in
                // the dictionary's enumeration order.
                if (device.SynchronousServiceExists("GetSupportedDevices"))
                {
                    object[] answer = device.ExecuteSynchronousDeviceService("GetSupportedDevices", new object[] { protocolId });
                    // Only element 0 is appended, unescaped, so each answer must already be a
                    // well-formed XML fragment; null or empty arrays add nothing.
                    if (answer != null && answer.Length > 0) result.Append(answer[0]);
                }
            }
            return new object[] { result.Append("</GetSupportedDevicesRet>").ToString() };
        }
    }
}
