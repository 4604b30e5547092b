/*
 * Stores the name attribute of a "SetDeviceInfo" frame into a fixed attribute of the system
 * device's extra-data parameters manager, and reports whether it could.
 */
using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "SetDeviceInfo": the version information of the device type that the frame holds, kept in the environment model of the system device.
    /// </summary>
    [DefaultService(true)]
    class SetDeviceInfoService : XmlArgumentsService
    {
        /// <summary>
        /// Model path of the target attribute, resolved through
        /// ExtraDataParametersManager.GetAttribute.
        /// </summary>
        private const string DeviceNamePath = "MDL#Environment|CFG#ProjectInformation|ATB#DeviceTypeName";

        public SetDeviceInfoService(DeviceBrick serviceOwner) : base("SetDeviceInfo", serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            XmlElement arguments = (XmlElement)parameters[0];
            ParametersManager.Valorizations.Attributes.IAttribute name = systemDevice.ExtraDataParametersManager.GetAttribute(DeviceNamePath);
            // arguments is null only when the first parameter itself was null, since casting null
            // succeeds; either missing piece makes the reply accepted="false" and nothing is
            // written.
            bool accepted = name != null && arguments != null;
            if (accepted)
            {
                name.ChangeFromString(systemDevice, arguments.GetAttribute("name"));
            }
            return new object[] { string.Format(CultureInfo.InvariantCulture, "<SetDeviceInfoRet accepted=\"{0}\"/>", accepted.ToString().ToLowerInvariant()) };
        }
    }
}
