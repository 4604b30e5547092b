using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "EnablePrivateDialog": whether the system device may open its own dialog boxes; it answers whether the state was read.
    /// </summary>
    [DefaultService(true)]
    class EnablePrivateDialogService : XmlArgumentsService
    {
        public EnablePrivateDialogService(DeviceBrick serviceOwner) : base("EnablePrivateDialog", serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            XmlElement arguments = (XmlElement)parameters[0];
            // The system device opens its dialog boxes through the functions manager whatever the
            // frame says, so a readable state is all it takes.
            bool enabled;
            bool successed = bool.TryParse(arguments.GetAttribute("enabled"), out enabled);
            return new object[] { string.Format(CultureInfo.InvariantCulture, "<EnablePrivateDialogRet successed=\"{0}\"/>", successed.ToString().ToLowerInvariant()) };
        }
    }
}
