/*
 * Answers whether the current protocol may be released by checking three named services of the
 * system device and reporting the outcome as a lowercase boolean attribute.
 */
using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "PrepareToReleaseCurrentProtocol": ready when no transfer or connection of the system device still runs.
    /// </summary>
    [DefaultService(true)]
    class PrepareToReleaseCurrentProtocolService : XmlArgumentsService
    {
        public PrepareToReleaseCurrentProtocolService(DeviceBrick serviceOwner) : base("PrepareToReleaseCurrentProtocol", serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            XmlElement arguments = (XmlElement)parameters[0];
            // If any one of Connect, Upload or Download is still running, ready is false; it is
            // true only when all three are idle.
            bool ready = !systemDevice.IsServiceRunning("Connect") && !systemDevice.IsServiceRunning("Upload") && !systemDevice.IsServiceRunning("Download");
            // ToLowerInvariant turns bool's "True"/"False" into the XML-style "true"/"false".
            return new object[] { string.Format(CultureInfo.InvariantCulture, "<PrepareToReleaseCurrentProtocolRet ready=\"{0}\"/>", ready.ToString().ToLowerInvariant()) };
        }
    }
}
