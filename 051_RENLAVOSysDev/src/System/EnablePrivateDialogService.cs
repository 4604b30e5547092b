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
    class EnablePrivateDialogService : InputService
    {
        private readonly SystemDeviceBrick systemDevice;

        public EnablePrivateDialogService(DeviceBrick serviceOwner) : base("EnablePrivateDialog", serviceOwner)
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
            // The system device opens its dialog boxes through the functions manager whatever the
            // frame says, so a readable state is all it takes.
            bool enabled;
            bool successed = bool.TryParse(arguments.GetAttribute("enabled"), out enabled);
            return new object[] { string.Format(CultureInfo.InvariantCulture, "<EnablePrivateDialogRet successed=\"{0}\"/>", successed.ToString().ToLowerInvariant()) };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
