/*
 * Detects which import format an XML buffer uses and returns it through the input-service
 * pipeline. DecodeParameters parses the first parameter with GetImportFormat and passes on a pair
 * of success flag and format id. On a parse error it logs at info level and shows an import-error
 * message box. ExecuteService forwards that pair unchanged, and EncodeResult turns it into an
 * ImportFormat XML string. GetImportFormat chooses the Loader, Conversion, PS2Import or default
 * format from the root's formatId attribute and, for Loader, from the namespace of the inner
 * content; GetExportFormat returns the root's formatId as it stands.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ArchitectureLayer.Services;
using Tools.Xml;
using RENLAVO.SysDev.Properties;
using RENLAVO.FM;

namespace RENLAVO.SysDev.System
{
    [DefaultService(true)]
    class GetImportExportFormat : InputService
    {
        #region Constants

        private const string FORMAT_UNKNOWN = "FORMAT_UNKNWOWN";

        private const string DEFAULT_IMPORT_EXPORT_FORMAT = "DefaultFormat";

        private const string MULTILOADER_FORMAT = "Loader";

        private const string CONVERSION_FORMAT = "Conversion";
        private const string PS2_IMPORT_FORMAT = "PS2Import";

        private const string IMPORT_FORMATID_ARGS = "formatId";

        private const string EXPORT_FORMATID_ARGS = "formatId";
        #endregion Constants

        #region Members

        private readonly SystemDeviceBrick systemDevice;
        #endregion Members

        #region Constructor

        public GetImportExportFormat(SystemDeviceBrick serviceOwner)
            : base("GetImportExportFormat", serviceOwner)
        {
            systemDevice = serviceOwner;
        }
        #endregion Constructor

        #region Methods
        protected override object[] DecodeParameters(object[] parameters)
        {
            bool success = false;
            string formatId = string.Empty;

            // With no parameters or a non-string first parameter, nothing is parsed and no dialog
            // is shown, so the result is {false, empty string}.
            if (parameters.Length > 0 && parameters[0] is string)
            {
                string buffer = (string)parameters[0];
                try
                {
                    // Only XmlException is caught; it leaves success false and formatId empty.
                    formatId = GetImportFormat(buffer);
                    success = true;
                }
                catch (XmlException exc)
                {
                    kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.info,
                        exc.Message + "\tBUFFER IMPORT : " + buffer);
                }

                if (success == false)
                {
                    // Shown only for parse failures, after the error has been logged together with
                    // the buffer content.
                    systemDevice.functionManager.DisplayMessageDialogBox(new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, Resources.MESSAGE_IMPORT_ERROR_TITLE),
                        new List<string> { Resources.MESSAGE_IMPORT_ERROR });
                }
            }

            return new object[] { success, formatId };
        }
        /// <summary>
        /// Return import format Id from import buffer.
        /// </summary>
        /// <param name="buffer">Import buffer.</param>
        /// <returns>The import format Id.</returns>
        public static string GetImportFormat(string buffer)
        {
            // Kept as the result only when the parsed document has no root element.
            string formatId = FORMAT_UNKNOWN;
            XmlDocument doc = new XmlDocument();
            // With a null XmlResolver, external DTDs and entities referenced by the buffer are not
            // fetched.
            doc.XmlResolver = null;

            doc.LoadXml(buffer);
            if (doc.DocumentElement != null)
            {
                // read formatId attribute in buffer
                string refFormatId = string.Empty;
                // A missing formatId attribute leaves refFormatId empty, which leads to the
                // default format unless the inner content has a Loader namespace.
                XmlNode formatIdNode = doc.DocumentElement.Attributes.GetNamedItem("formatId");
                if (formatIdNode != null)
                {
                    refFormatId = formatIdNode.Value;
                }

                // detect the UI format
                XmlDocument docInnerXml = new XmlDocument();
                docInnerXml.XmlResolver = null;
                // Re-parses the root's children as a document of its own, which needs exactly one
                // child element or LoadXml throws; the Conversion and PS2 import formats skip it.
                if (refFormatId != CONVERSION_FORMAT && refFormatId != PS2_IMPORT_FORMAT)
                {
                    docInnerXml.InnerXml = doc.DocumentElement.InnerXml;
                }
                // Loader takes precedence. Either formatId says Loader, or the inner root's
                // namespace starts with the Loader configuration prefix. For example,
                // formatId="Custom" with a Loader-namespaced child gives Loader, and with any
                // other child it gives DefaultFormat.
                if (refFormatId == MULTILOADER_FORMAT || (docInnerXml.DocumentElement != null && docInnerXml.DocumentElement.NamespaceURI.StartsWith("http://schemas.vendor.example/ML/configuration/")))
                {
                    formatId = MULTILOADER_FORMAT;
                }
                else if (refFormatId == CONVERSION_FORMAT)
                {
                    formatId = CONVERSION_FORMAT;
                }
                else if (refFormatId == PS2_IMPORT_FORMAT)
                {
                    formatId = PS2_IMPORT_FORMAT;
                }
                else
                {
                    formatId = DEFAULT_IMPORT_EXPORT_FORMAT;
                }
            }

            return formatId;
        }
        /// <summary>
        /// Return export format Id from export buffer.
        /// </summary>
        /// <param name="buffer">Export buffer.</param>
        /// <returns>The export format Id.</returns>
        public static string GetExportFormat(string buffer)
        {
            string formatId;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            doc.LoadXml(buffer);

            XmlAttribute formatIdAttribute = doc.DocumentElement.Attributes["formatId"];
            string refFormatId = (formatIdAttribute != null) ? formatIdAttribute.Value : null;
            // Any non-empty formatId is returned verbatim: formatId="Loader" gives Loader, and an
            // absent or empty attribute gives DefaultFormat.
            if (!string.IsNullOrEmpty(refFormatId))
            {
                // object export format is detected
                formatId = refFormatId;
            }
            else
            {
                formatId = DEFAULT_IMPORT_EXPORT_FORMAT;
            }
            return formatId;
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            // Pass-through step: the decoded {success, formatId} pair goes straight to
            // EncodeResult.
            return parameters;
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            // The encoded result is a one-element array holding the ImportFormat element as a
            // string.
            object[] result = new object[1];
            string success = parameters[1].ToString();

            StringBuilder formatBuffer = new StringBuilder();
            XmlWriter writer = Writing.CreateXmlWriter(true, true, formatBuffer);
            Writing.StartBuffer(writer, "ImportFormat", null);
            writer.WriteAttributeString("success", success);
            Writing.CloseBuffer(writer);
            result[0] = formatBuffer.ToString();
            return result;
        }
        #endregion Methods
    }
}
