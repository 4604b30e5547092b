/*
 * Input service that exports the configuration in a requested format. DecodeParameters takes the
 * formatId attribute from the root of a single XML argument, and ExecuteService dispatches on that
 * id to a synchronous device service. EncodeResult wraps the service's success flag and XML in an
 * ExportRet element. Only the "Loader" format is handled, through ExportLoaderData.
 */
using System;
using System.Xml;
using System.Text;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using Tools.Xml;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Export service: start the build of the loader configuration file.
    /// </summary>
    [DefaultService(true)]
    internal class Export : RENLAVO.SysDev.Device.InputService
    {
        /// <summary>
        /// Reference on the system device.
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Constructs a new service allowing export of a file.
        /// </summary>
        /// <param name="serviceOwner">Owner of the service.</param>
        public Export(SystemDeviceBrick serviceOwner)
            : base("Export", serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        /// <see cref=".DD.SysDev.Device.InputService.DecodeParameters"/>
        protected override object[] DecodeParameters(object[] parameters)
        {
            object[] result;
            
            // Any argument count other than one yields null. A missing formatId attribute makes
            // the Attributes lookup return null, and the .Value access then throws.
            if (parameters.Length == 1)
            {
                result = new object[1];

                XmlDocument doc = new XmlDocument();
                // With no resolver, external references in the document, such as DTDs, are not
                // fetched while loading.
                doc.XmlResolver = null;
                doc.LoadXml((String)parameters[0]);

                result[0] = doc.DocumentElement.Attributes["formatId"].Value;
            }
            else
                result = null;

            return result;
        }

        /// <see cref=".DD.SysDev.Device.InputService.ExecuteService"/>
        protected override object[] ExecuteService(object[] parameters)
        {
            object[] result = null;

            // Any id other than "Loader" leaves result null.
            switch (parameters[0].ToString())
            {
                case "Loader":
                    result = systemDevice.ExecuteSynchronousDeviceService("ExportLoaderData");
                    break;

                default:
                    break;
            }

            return result;
        }
        
        /// <see cref=".DD.SysDev.Device.InputService.EncodeResult"/>
        protected override object[] EncodeResult(object[] parameters)
        {
            object[] newResult = new object[1];
           
            // Expects the pair returned by ExportLoaderData: index 0 holds the success flag and
            // index 1 the configuration XML.
            string time = parameters[0].ToString();
            string buffer = parameters[1].ToString();
            StringBuilder newBuffer = new StringBuilder();
            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, newBuffer);

            Tools.Xml.Writing.StartBuffer(writer, "ExportRet");
            writer.WriteAttributeString("success", time.ToString());
            // WriteRaw inserts the buffer unescaped, so the exported document becomes child markup
            // of ExportRet.
            writer.WriteRaw(buffer);
            Tools.Xml.Writing.CloseBuffer(writer);

            newResult[0] = (newBuffer.ToString());
            return newResult;
        }
    }
}
