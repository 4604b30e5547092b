/*
 * Builds the reply to "GetSupportedDataVersion" from the system device's data compatibility
 * version alone, whatever the request holds.
 */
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
    class GetSupportedDataVersionService : XmlArgumentsService
    {
        public GetSupportedDataVersionService(DeviceBrick serviceOwner) : base("GetSupportedDataVersion", serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            XmlElement arguments = (XmlElement)parameters[0];
            string version = systemDevice.DataCompatibilityVersion.ToString();
            // One formatted value fills all four attributes, so Current and Supported always
            // agree; a version that prints as 2 yields dataSetId="2" and description="2" in both
            // elements.
            return new object[] { string.Format(CultureInfo.InvariantCulture,
                "<GetSupportedDataVersionRet><Current dataSetId=\"{0}\" description=\"{0}\"/><Supported dataSetId=\"{0}\" description=\"{0}\" levelOfSupport=\"supported\"/></GetSupportedDataVersionRet>", version) };
        }
    }
}
