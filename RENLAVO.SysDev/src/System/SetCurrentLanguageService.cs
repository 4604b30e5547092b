/*
 * Switches the languages manager to the requested language id, but only after confirming that the
 * id is among the supported ones, and answers with an accepted flag.
 */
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
    class SetCurrentLanguageService : XmlArgumentsService
    {
        public SetCurrentLanguageService(DeviceBrick serviceOwner) : base("SetCurrentLanguage", serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            XmlElement arguments = (XmlElement)parameters[0];
            // A missing or non-numeric languageId throws FormatException before anything changes.
            int languageId = int.Parse(arguments.GetAttribute("languageId"), CultureInfo.InvariantCulture);
            // With supported ids {7, 12}, a request for 12 switches the language and answers
            // accepted="true"; a request for 9 leaves the current language as it was and answers
            // "false".
            bool accepted = global::System.Linq.Enumerable.Contains(systemDevice.languagesManager.GetSupportedLanguages(), languageId);
            if (accepted)
            {
                systemDevice.languagesManager.SetCurrentLanguage(languageId);
            }
            return new object[] { string.Format(CultureInfo.InvariantCulture, "<SetCurrentLanguageRet accepted=\"{0}\"/>", accepted.ToString().ToLowerInvariant()) };
        }
    }
}
