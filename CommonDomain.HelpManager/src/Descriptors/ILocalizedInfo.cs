/*
 * The contract for one language's help entry: language code, display name, MIME type and path.
 */
using System;

namespace CommonDomain.HelpManager.Descriptors
{
    public interface ILocalizedInfo
    {
        String LanguageCode { get; set; }
        String DisplayName { get; set; }
        String MimeType { get; set; }
        String Path { get; set; }
 
    }
}
