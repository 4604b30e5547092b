/*
 * Builds the CANConnectRequest XML from a node ID, optional SDO transmit, SDO receive and EMCY CAN
 * IDs and a timeout, and turns the CANConnectResponse into a one-element array holding the
 * communication reference. Encoding records the node ID, and decoding registers the returned
 * reference with that node ID in the owning CANopenProtocol. Each decode must therefore follow the
 * encode of the same connect. The native byte formats are not supported.
 */
using System.Collections.Generic;
using System.Xml;

using ArchitectureLayer.Architecture;

using Tools.Xml;

using RENLAVO.ProtMgr.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.CANProt.Requests
{
    /// <summary>
    /// CAN context Connect request
    /// </summary>
    internal class ConnectRequest : SimpleRequestForPhysical
    {
        /// <summary>
        /// Request ID.
        /// </summary>
        private const string REQUEST_ID = "CAN_CONNECT";
        private readonly CANopenProtocol canOpenProtocol;
        /// <summary>
        /// Set by EncodeInPS3Format and read by DecodePS3Format; a second encode before the first
        /// decode overwrites it, so the reference would be paired with the later node ID.
        /// </summary>
        private byte currentNodeID;


        public ConnectRequest(IKernel kernel, Protocol owner)
            : base(REQUEST_ID, kernel, owner)
        {
            // The owner must be a CANopenProtocol; any other protocol makes this cast throw
            // InvalidCastException.
            this.canOpenProtocol = (CANopenProtocol)owner; ;
        }

        /// <summary>
        /// Arguments: 0 node ID and 4 timeout are mandatory, while 1 SDO transmit ID, 2 SDO receive
        /// ID and 3 EMCY CAN ID are written only when they are not null.
        /// </summary>
        public override string EncodeInPS3Format(object[] arguments)
        {

             // Create xml context
            System.Text.StringBuilder xmlBuffer = new System.Text.StringBuilder();
            XmlWriter xmlWriter = Writing.CreateXmlWriter(true, true, xmlBuffer);


            // Add the root element
            Writing.StartBuffer(xmlWriter, XmlConstant._ROOT_XML_CAN_CONNECT_REQUEST, null, new KeyValuePair<string, string>[0]);


            //Create child element
            var nodeId = Utilities.ConvertIntoByte(arguments[0]);
            currentNodeID = nodeId;
            xmlWriter.WriteStartAttribute(XmlConstant._ATTRIBUTE_XML_NODE_ID);
            // WriteValue writes the byte as a decimal number, for example node ID 5 becomes
            // nodeID="5".
            xmlWriter.WriteValue(nodeId);
            xmlWriter.WriteEndAttribute();

            if (arguments[1] != null)
            {
                var sdoTransmitId = Utilities.ConvertIntoUShort(arguments[1]);
                xmlWriter.WriteStartAttribute(XmlConstant._ATTRIBUTE_XML_SDO_TRANSMIT_ID);
                xmlWriter.WriteValue(sdoTransmitId);
                xmlWriter.WriteEndAttribute();
            }

            if (arguments[2] != null)
            {
                var sdoReceiveId = Utilities.ConvertIntoUShort(arguments[2]);
                xmlWriter.WriteStartAttribute(XmlConstant._ATTRIBUTE_XML_SDO_RECEIVED_ID);
                xmlWriter.WriteValue(sdoReceiveId);
                xmlWriter.WriteEndAttribute();
            }

            if (arguments[3] != null)
            {
                var emcyCANId = Utilities.ConvertIntoUShort(arguments[3]);
                xmlWriter.WriteStartAttribute(XmlConstant._ATTRIBUTE_XML_EMCY_CAN_ID);
                xmlWriter.WriteValue(emcyCANId);
                xmlWriter.WriteEndAttribute();
            }

            var timeOut = Utilities.ConvertIntoInt(arguments[4]);
            xmlWriter.WriteStartAttribute(XmlConstant._ATTRIBUTE_XML_TIMEOUT);
            xmlWriter.WriteValue(timeOut);
            xmlWriter.WriteEndAttribute();

            // Close the previously opened element
            Writing.CloseBuffer(xmlWriter);

            return xmlBuffer.ToString();
        }

        public override object[] DecodePS3Format(string response)
        {
            object[] methodeResult;

            // A null or empty response yields null and registers nothing.
            if (response == null || response.Length == 0)
            {
                methodeResult = null;
            }
            else
            {
                //Get schema file
                string schemaPath = kernel.GetFullAbsoluteDataPath(null, XmlConstant._SCHEMA_PATH_TK_CAN_CONNECT_RESPONSE);
                // The response is checked against the connect response schema from XmlConstant
                // before its attribute is read.
                XmlReader response_Reader = Reading.CreateXmlReader(kernel.FilesManager, response, true, true, true, schemaPath);
                response_Reader.ReadToFollowing(XmlConstant._ROOT_XML_CAN_CONNECT_RESPONSE);        // Reach the RootElement

                //Retreive the code
                var communicationRef = response_Reader.GetAttribute(XmlConstant._ATTRIBUTE_XML_COMMUNICATION_REFERENCE);
                methodeResult = new object[] { communicationRef };
                response_Reader.Close();
                // Dictionary.Add throws when the same reference is registered twice, and a missing
                // attribute gives a null key, which throws ArgumentNullException.
                this.canOpenProtocol.AddCommunicationReference(communicationRef, this.currentNodeID);
            }

            return methodeResult;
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
