/*
 * Builds the CANSDODownloadRequest XML and reads the communication reference back from the
 * CANSDODownloadResponse. The communication reference, object index, optional sub-index, optional
 * transfer type and timeout become attributes of the root element. The optional node ID and the
 * data string go into a nested fdtCommunicationData element. The timeout is written before that
 * element because XmlWriter accepts attributes on an element only until a child is started.
 * Decoding validates the response against its schema and returns either null or a one-element
 * array; SendAndReceiveModBus treats a non-empty reference in that array as a successful download.
 * The native byte formats are not supported.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;

using Tools.Xml;

using RENLAVO.ProtMgr.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.CANProt.Requests
{
    internal class SDODownloadRequest : SimpleRequestForPhysical
    {
        /// <summary>
        /// Request ID.
        /// </summary>
        private const string REQUEST_ID = "CAN_SDO_DOWNLOAD";

        /// <summary>
        /// SDODownload constructor.
        /// </summary>
        /// <param name="kernel">Kernel.</param>
        /// <param name="owner">PMBrick.</param>
        public SDODownloadRequest(IKernel kernel, Protocol owner)
            : base(REQUEST_ID, kernel, owner)
        {
        }

        /// <summary>
        /// Arguments: 0 communication reference, 1 index as ushort, 2 sub-index as byte or null, 3
        /// transfer type or null, 4 node ID or null, 5 data string, 6 timeout. The write order
        /// differs from the array order because index 6 belongs on the root.
        /// </summary>
        public override string EncodeInPS3Format(object[] arguments)
        {
             // Create xml context
            StringBuilder xmlBuffer = new StringBuilder();
            XmlWriter xmlWriter = Writing.CreateXmlWriter(true, true, xmlBuffer);

            // Add the root element
            Writing.StartBuffer(xmlWriter, XmlConstant._ROOT_XML_CAN_SDO_DOWNLOAD_REQUEST, null, new KeyValuePair<string, string>[0]);

            //Add mandatory Communication Reference Attribute
            var communicationReference = Utilities.ConvertIntoString(arguments[0]);
            xmlWriter.WriteAttributeString(XmlConstant._ATTRIBUTE_XML_COMMUNICATION_REFERENCE, communicationReference);

            //Add mandatory Index Attribute
            var index = Utilities.ConvertIntoUShort(arguments[1]);
            xmlWriter.WriteStartAttribute(XmlConstant._ATTRIBUTE_XML_INDEX);
            // The index is written in decimal, for example 0x1000 becomes index="4096".
            xmlWriter.WriteValue(index);
            xmlWriter.WriteEndAttribute();

            //Add optional SubIndex Attribute
            if (arguments[2] != null)
            {
                var subIndex = Utilities.ConvertIntoByte(arguments[2]);
                xmlWriter.WriteStartAttribute(XmlConstant._ATTRIBUTE_XML_SUBINDEX);
                xmlWriter.WriteValue(subIndex);
                xmlWriter.WriteEndAttribute();
            }

            //Add optional Transfer Type Attribute
            if (arguments[3] != null)
            {
                var transferType = Utilities.ConvertIntoString(arguments[3]);
                xmlWriter.WriteAttributeString(XmlConstant._ATTRIBUTE_XML_TRANSFER_TYPE, transferType);
            }

            // Mandatory timeout
            var timeOut = Utilities.ConvertIntoInt(arguments[6]);
            xmlWriter.WriteStartAttribute(XmlConstant._ATTRIBUTE_XML_TIMEOUT);
            xmlWriter.WriteValue(timeOut);
            xmlWriter.WriteEndAttribute();

            // communicationData
            xmlWriter.WriteStartElement(XmlConstant._NODE_XML_FDT_COMMUNICATION_DATA);
            // nodeId
            if(arguments[4] != null)
            {
                // The node ID is written as the text it converts to, with no byte range check,
                // unlike the byte node ID of the connect request.
                var nodeId = Utilities.ConvertIntoString(arguments[4]);
                xmlWriter.WriteAttributeString(XmlConstant._ATTRIBUTE_XML_FDT_NODE_ID, nodeId);
            
            }
            // The data string is copied as given; SendAndReceiveModBus passes uppercase hex with
            // two characters per byte.
            var byteArray = Utilities.ConvertIntoString(arguments[5]);
            xmlWriter.WriteAttributeString(XmlConstant._ATTRIBUTE_XML_FDT_BYTE_ARRAY, byteArray);

            //End of communication data
            xmlWriter.WriteEndElement();

            // Close the previously opened element
            Writing.CloseBuffer(xmlWriter);

            return xmlBuffer.ToString();
        }

        public override object[] DecodePS3Format(string response)
        {
            object[] uploadResponse;

            if (response == null || response.Length == 0)
            {
                // A null or empty response yields null, which SendAndReceiveModBus treats as a
                // failed download.
                uploadResponse = null;
            }
            else
            {
                //Get schema file
                string schemaPath = kernel.GetFullAbsoluteDataPath(null, XmlConstant._SCHEMA_PATH_TK_CAN_SDO_DOWNLOAD_RESPONSE);
                // The response is validated against the SDO download response schema, and
                // validation problems are written to the trace.
                XmlReader rootResponseReader = Reading.CreateXmlReader(kernel.FilesManager,
                                                                       response,
                                                                       true, /// bValidation = true
                                                                       true, /// bWriteExceptionInTrace = true
                                                                       true, /// bIgnoreWhiteSpace = true
                                                                       schemaPath);

                //Read Data
                rootResponseReader.ReadToFollowing(XmlConstant._ROOT_XML_CAN_SDO_DOWNLOAD_RESPONSE);        // Reach the RootElement
                String communicationReference = rootResponseReader.GetAttribute(XmlConstant._ATTRIBUTE_XML_COMMUNICATION_REFERENCE);
               
                // The array holds only the communication reference, which may be null when the
                // attribute is missing.
                uploadResponse = new object[] { communicationReference}; 
                rootResponseReader.Close();
            }
            return uploadResponse;
        }

        /// <summary>
        /// CANopen is the bottom of its chain: its requests go out only in the host's XML format.
        /// </summary>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            throw new System.NotSupportedException();
        }

        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            throw new System.NotSupportedException();
        }
    }
}
