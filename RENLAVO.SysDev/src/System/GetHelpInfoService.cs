/*
 * Input service that lists help documents per language. EncodeResult enumerates the language keys
 * under "Languages" and reads each language's Help buffer. AppendHelpDocumentNode then turns every
 * FileItem in that buffer into a HelpDocument element inside a GetHelpInfoRet root. Languages
 * without a help buffer are only logged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using Tools.Xml;
using System.Xml;

namespace RENLAVO.SysDev.System
{
    [DefaultService(true)]
    class GetHelpInfoService  : Device.InputService
    {
        private const string _RootElementName = "GetHelpInfoRet";

        public GetHelpInfoService(DeviceBrick serviceOwner)
            : base("GetHelpInfo", serviceOwner)
        {
        }

        protected override object[] DecodeParameters(object[] parameters)
        {
            return new object[0];
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            return new object[0];
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, sb);
            Tools.Xml.Writing.StartBuffer(writer,  _RootElementName);

            List<string> languageKeys = kernel.GetPS3DBSubPropertiesKeys("Languages");
            foreach (string languageKey in languageKeys)
            {
                // Splitting on both slash kinds and keeping the last part takes the language id
                // from the key, so a key ending in "\fr" gives "fr".
                string[] keyParts = languageKey.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                string languageId = keyParts[keyParts.Length - 1];
                string helpKey = "Languages\\" + languageId + "\\Help";
                string helpBuffer = kernel.ReadPS3DBValue(helpKey);
                // Null and empty buffers are both skipped.
                if (!string.IsNullOrEmpty(helpBuffer))
                {
                    AppendHelpDocumentNode(writer, helpBuffer, languageId);
                }
                else
                {
                    Debug.WriteLine("GetHelpInfoService: No Help Buffer for Lang=" + languageId);
                }
            }

            Tools.Xml.Writing.CloseBuffer(writer);
            return new object[] { sb.ToString() };
        }

        /// <summary>
        /// ReadToFollowing visits every FileItem element in document order at any depth. Each one
        /// becomes a HelpDocument with a label copied from displayedName, the language id, and a
        /// File child whose path attribute is made absolute from fileName.
        /// </summary>
        private void AppendHelpDocumentNode(XmlWriter outputWriter, string helpBuffer, string languageId)
        {
            XmlReader reader = Tools.Xml.Reading.CreateXmlReader(helpBuffer, true, true, true);
            while (reader.ReadToFollowing("FileItem"))
            {
                outputWriter.WriteStartElement("HelpDocument");
                Tools.Xml.Writing.CopyAnAttribute(reader, outputWriter, "displayedName", "label");
                outputWriter.WriteAttributeString("languageId", languageId);

                outputWriter.WriteStartElement("File");
                string fileName = reader.GetAttribute("fileName");
                // The cast gives null a type so the call can be resolved.
                string path = kernel.GetFullAbsoluteDataPath((ArchitectureLayer.Architecture.IArchitectureElement)null, fileName);
                outputWriter.WriteAttributeString("path", path);
                outputWriter.WriteEndElement();

                outputWriter.WriteEndElement();
            }
            reader.Close();
        }
    }
}
