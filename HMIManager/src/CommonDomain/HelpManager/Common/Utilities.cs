using System;
using System.IO;
using System.Globalization;
using System.Xml.Schema;
using Microsoft.Win32;

namespace CommonDomain.HelpManager.Common
{
	/// <summary>
	/// Common utilities
	/// </summary>
	public static class Utilities
	{
        #region Public methods
        /// <summary>
        /// Returns the mime type from the filename
        /// </summary>
        /// <param name="Filename"></param>
        /// <returns></returns>
        public static string GetMimeTypes(string Filename)
        {
            // Fallback when the extension has no registered content type.
            string mimeType = "application/octetstream";

            // A file name without an extension gives an empty string and opens the classes root
            // itself, which has no content type value.
            string ext = Path.GetExtension(Filename).ToLower(CultureInfo.CurrentCulture);
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(ext); ;

            // The registry key is never closed.
            if (regKey != null && regKey.GetValue(Constants._MIME_TYPE_REGISTRYKEY) != null)
                mimeType = regKey.GetValue(Constants._MIME_TYPE_REGISTRYKEY).ToString();

            return mimeType;
        }
        /// <summary>
        /// Fetch extension of the file
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public static string GetFileExtension(string FileName)
        {
            // Example: "Guide.PDF" gives "pdf".
            return Path.GetExtension(FileName).ToLower(CultureInfo.CurrentCulture).Trim(new Char[] { '.' });
        }

        /// <summary>
        /// Fires an exception when validation fails during the xml scema validation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="vargs"></param>
        public static void ValidationHandler(object sender, ValidationEventArgs vargs)
        {
            // Throwing from the handler makes the first validation error abort the whole
            // validation.
            throw new XmlSchemaException(vargs.Message);
        }

        #endregion
    }
}
