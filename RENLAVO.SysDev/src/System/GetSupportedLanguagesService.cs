/*
 * Lists every language id the languages manager reports as a LanguageId child of
 * GetSupportedLanguagesRet; an empty list yields just the opening and closing tags.
 */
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
    class GetSupportedLanguagesService : XmlArgumentsService
    {
        public GetSupportedLanguagesService(DeviceBrick serviceOwner) : base("GetSupportedLanguages", serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            XmlElement arguments = (XmlElement)parameters[0];
            global::System.Text.StringBuilder result = new global::System.Text.StringBuilder("<GetSupportedLanguagesRet>");
            foreach (int languageId in systemDevice.languagesManager.GetSupportedLanguages())
            {
                // Invariant formatting keeps ids as plain digits whatever the user's culture, so
                // ids 7 and 12 give <LanguageId id="7"/><LanguageId id="12"/>.
                result.AppendFormat(CultureInfo.InvariantCulture, "<LanguageId id=\"{0}\"/>", languageId);
            }
            return new object[] { result.Append("</GetSupportedLanguagesRet>").ToString() };
        }
    }
}
