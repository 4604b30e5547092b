using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// "GetSupportedLanguages": the languages of the languages manager.
    /// </summary>
    [DefaultService(true)]
    class GetSupportedLanguagesService : InputService
    {
        private readonly SystemDeviceBrick systemDevice;

        public GetSupportedLanguagesService(DeviceBrick serviceOwner) : base("GetSupportedLanguages", serviceOwner)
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
            global::System.Text.StringBuilder result = new global::System.Text.StringBuilder("<GetSupportedLanguagesRet>");
            foreach (int languageId in systemDevice.languagesManager.GetSupportedLanguages())
            {
                result.AppendFormat(CultureInfo.InvariantCulture, "<LanguageId id=\"{0}\"/>", languageId);
            }
            return new object[] { result.Append("</GetSupportedLanguagesRet>").ToString() };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }
    }
}
