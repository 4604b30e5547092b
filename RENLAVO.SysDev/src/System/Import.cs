/*
 * Input service that imports a buffer in one of three formats. DecodeParameters parses an
 * ImportArg element, taking its formatId attribute and its inner XML. ExecuteService forwards that
 * inner XML to the synchronous device service matching the format, and EncodeResult writes the
 * first result into the success attribute of an ImportRet element. Any decode failure shows an
 * error dialog and passes null on.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using Tools.Xml;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Class representing Import service.
    /// </summary>
    [DefaultService(true)]
    internal class Import : RENLAVO.SysDev.Device.InputService
    {
        /// <summary>
        /// formatId values accepted by ExecuteService, and the device service each one leads to:
        /// Loader goes to ImportLoaderData, PS2Import to ImportPS2Data, and Conversion to
        /// ImportConversionData.
        /// </summary>
        private const string MULTILOADER_FORMAT = "Loader";
        private const string PS2IMPORT_FORMAT = "PS2Import";
        private const string CONVERSION_FORMAT = "Conversion";

        /// <summary>
        /// Reference on the system device.
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Constructs a new service allowing import of a file.
        /// </summary>
        /// <param name="serviceOwner">Owner of the service.</param>
        public Import(SystemDeviceBrick serviceOwner)
            : base("Import", serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        /// <see cref=".DD.SysDev.Device.InputService.DecodeParameters"/>
        protected override object[] DecodeParameters(object[] parameters)
        {

            object[] result = null;

            // Only a non-empty array whose first element is a string is parsed. Anything else
            // falls through to the error dialog.
            if ((parameters.Length != 0) && (parameters[0] is string))
            {
                string content = (string)parameters[0];
                try
                {
                    XmlReader reader = Tools.Xml.Reading.CreateXmlReader(content, true,true, true);

                    // Only the first node is read, so ImportArg must be that node for the import
                    // to be accepted.
                    reader.Read();
                    if (reader.Name == "ImportArg")
                    {
                        string importType = string.Empty;
                        string format = reader.GetAttribute("formatId");

                        if (format != null)
                        {
                            importType = format;
                            // ReadInnerXml returns the element's content as markup, which becomes
                            // the stream handed to the import service.
                            result = new object[] { importType ,reader.ReadInnerXml()};
                        }
                    }

                    reader.Close();
                }
                catch (XmlException e)
                {
                    kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.Error, e.Message + "\t" +  "BUFFER TO IMPORT: " + content);
                }

            }

            // Reached for a missing or non-string argument, a first node that is not ImportArg, a
            // missing formatId, or a parse error.
            if (result == null)
            {
                systemDevice.functionManager.DisplayMessageDialogBox(
                     new RENLAVO.FM.MsgConf(RENLAVO.FM.MsgIco.Error, RENLAVO.FM.MsgStyle.Ok, RENLAVO.FM.MsgBt.Ok,
                     RENLAVO.SysDev.Properties.Resources.MESSAGE_IMPORT_ERROR_TITLE) ,
                     new List<string> { RENLAVO.SysDev.Properties.Resources.MESSAGE_IMPORT_ERROR }
                 );
            }

            return result;
        }

        /// <see cref=".DD.SysDev.Device.InputService.ExecuteService"/>
        protected override object[] ExecuteService(object[] parameters)
        {
            object[] result = null;

            String type = (String)parameters[0];
            String stream = (String)parameters[1];

            global::System.Diagnostics.Trace.WriteLine("Import Service: importType=" + type);


            // An unknown format leaves result null.
            switch (type)
            {
                case MULTILOADER_FORMAT:
                    result = systemDevice.ExecuteSynchronousDeviceService("ImportLoaderData", stream);                    
                    break;
                case PS2IMPORT_FORMAT:
                    result = systemDevice.ExecuteSynchronousDeviceService("ImportPS2Data", stream);                    
                    break;
                case CONVERSION_FORMAT:
                    result = systemDevice.ExecuteSynchronousDeviceService("ImportConversionData", stream);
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

            // For ImportLoaderData the first result is a bool, so the attribute reads "True" or
            // "False".
            string time = parameters[0].ToString();
            
            StringBuilder newBuffer = new StringBuilder();
            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, newBuffer);

            Tools.Xml.Writing.StartBuffer(writer, "ImportRet");
            writer.WriteAttributeString("success", time);
            Tools.Xml.Writing.CloseBuffer(writer);

            newResult[0] = (newBuffer.ToString());
            return newResult;
        }

    }
}
