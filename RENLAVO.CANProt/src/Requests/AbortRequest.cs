using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.ProtMgr.Communication;
using Tools.Xml;
using System.Xml;
using System.Text;

namespace RENLAVO.CANProt.Requests
{
    /// <summary>
    /// CAN context Abort request
    /// </summary>
    internal class AbortRequest : SimpleRequestForPhysical
    {
        /// <summary>
        /// Request ID.
        /// </summary>
        private const string REQUEST_ID = "CAN_ABORT";
        /// <summary>
        /// The owner must be a CANopenProtocol; the constructor cast throws otherwise.
        /// </summary>
        private readonly CANopenProtocol canOpenProtocol;

        public AbortRequest(IKernel kernel , Protocol protocolOwner)
            : base(REQUEST_ID, kernel , protocolOwner)
        {
            this.canOpenProtocol = (CANopenProtocol) protocolOwner; 
        }

        /// <summary>
        /// Encodes the in PS3 format.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <returns></returns>
        public override string EncodeInPS3Format(object[] arguments)
        {
             // Create xml context
            StringBuilder xmlBuffer = new StringBuilder();
            XmlWriter xmlWriter = Writing.CreateXmlWriter(true, true, xmlBuffer);

            // Add the root element
            Writing.StartBuffer(xmlWriter, XmlConstant._ROOT_XML_CAN_ABORT_REQUEST, null, new KeyValuePair<string, string>[0]);

            //Create child element
            var communicationReference = Utilities.ConvertIntoString(arguments[0]);
            xmlWriter.WriteAttributeString(XmlConstant._ATTRIBUTE_XML_COMMUNICATION_REFERENCE, communicationReference);

            // Close the previously opened element
            Writing.CloseBuffer(xmlWriter);

            // The reference is unregistered while encoding, before the abort is sent, so it
            // disappears even if the abort fails; an unknown reference trips the debug assert.
            this.canOpenProtocol.RemoveCommunicationReference(communicationReference);

            return xmlBuffer.ToString();
        }

        /// <summary>
        /// Decodes the PS3 format.
        /// </summary>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public override object[] DecodePS3Format(string response)
        {
            // Aborts carry no response data.
            return null;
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
