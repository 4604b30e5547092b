using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "SetCurrentLanguage": the language of the frame becomes the current one of the languages manager when it supports it.
    /// </summary>
    [DefaultService(true)]
    class SetCurrentLanguageService : InputService
    {
        private readonly SystemDeviceBrick systemDevice;

        public SetCurrentLanguageService(DeviceBrick serviceOwner) : base("SetCurrentLanguage", serviceOwner)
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
            int languageId = int.Parse(arguments.GetAttribute("languageId"), CultureInfo.InvariantCulture);
            bool accepted = global::System.Linq.Enumerable.Contains(systemDevice.languagesManager.GetSupportedLanguages(), languageId);
            if (accepted)
            {
                systemDevice.languagesManager.SetCurrentLanguage(languageId);
            }
            return new object[] { string.Format(CultureInfo.InvariantCulture, "<SetCurrentLanguageRet accepted=\"{0}\"/>", accepted.ToString().ToLowerInvariant()) };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
