/*
 * A plain holder for one language's help entry, read from a LocalizedInfo menu element.
 * GetHelpData returns its Path and MimeType in slots 0 and 3.
 */
namespace CommonDomain.HelpManager.Descriptors
{
    public class LocalizedInfo : ILocalizedInfo
    {

        private string languageCode;
        private string displayName;
        private string mimeType;
        private string path;

        #region ILocalizedInfo Members

        /// <summary>
        /// Kept in the case written in the XML; the dictionary key built from it is lowercased.
        /// </summary>
        public string LanguageCode
        {
            get { return this.languageCode; }
            set { this.languageCode = value; }
        }

        public string DisplayName
        {
            get { return this.displayName; }
            set { this.displayName = value; }
        }

        public string MimeType
        {
            get { return this.mimeType; }
            set { this.mimeType = value; }
        }

        public string Path
        {
            get { return this.path; }
            set { this.path = value; }
        }

        public LocalizedInfo()
        {
        }

 
        #endregion
    }
}
