/*
 * Builds the XML text of a CAN disconnect request and parses the matching response for a CANopen
 * protocol owner. EncodeInPS3Format writes a CANDisconnectRequest element holding the
 * communication reference and timeout. DecodePS3Format reads the communication reference back from
 * a CANDisconnectResponse and then has the owning protocol drop that reference. The native-format
 * methods are not supported and throw.
 */
using RENLAVO.ProtMgr.Communication;
using System.Text;
using System.Xml;
using ArchitectureLayer.Architecture;
using Tools.Xml;

namespace RENLAVO.CANProt.Requests
{
    //=========================================================================//
    //                             Classes Internes                            //
    //=========================================================================//

    //-------------------------------------------------------------------------//
    internal class DisconnectRequest : SimpleRequestForPhysical
    {
        //=====================================================================//
        //                                 Constantes                          //
        //=====================================================================//
        private const string REQUEST_ID = "CAN_DISCONNECT";

        /// <summary>
        /// Holds the owner as its concrete CANopenProtocol type, so that decoding a response can
        /// release the reference on it.
        /// </summary>
        private readonly CANopenProtocol canOpenProtocol;

        //=====================================================================//
        //                                Constructeur                         //
        //=====================================================================//

        //---------------------------------------------------------------------//
        public DisconnectRequest(Protocol owner, IKernel kernel)
            : base(REQUEST_ID, kernel, owner)
        {
            // The cast throws InvalidCastException when the owner is not a CANopenProtocol, so
            // this request can only be built for that protocol.
            canOpenProtocol = (CANopenProtocol)owner;
        }

        //=====================================================================//
        //                               Méthodes publiques                    //
        //=====================================================================//

        //-----------------------------------------------------------------//
        public override string EncodeInPS3Format(object[] arguments)
        {
            StringBuilder buffer = new StringBuilder();
            XmlWriter writer = Writing.CreateXmlWriter(true, true, buffer);

            Writing.StartBuffer(writer, "CANDisconnectRequest");

            //Arguments
            string communicationReference = Utilities.ConvertIntoString(arguments[0]);
            // The reference is written as a string attribute, exactly as arguments[0] converts.
            writer.WriteAttributeString("communicationReference", communicationReference);

            // arguments[1] is the timeout; WriteValue emits it as a typed integer, so 5000 becomes
            // timeOut="5000".
            int timeout = Utilities.ConvertIntoInt(arguments[1]);
            writer.WriteStartAttribute("timeOut");
            writer.WriteValue(timeout);
            writer.WriteEndAttribute();

            // The string is read only after the writer is closed, because an XmlWriter can hold
            // back output until it is flushed or closed.
            Writing.CloseBuffer(writer);

            return buffer.ToString();
        }

        //-----------------------------------------------------------------//
        public override object[] DecodePS3Format(string response)
        {
            // A null or empty response yields null rather than an empty array, and in that case no
            // reference is removed from the protocol.
            if (response == null || response.Length == 0)
            {
                return null;
            }

            string additionalSchemaFilePath = kernel.GetFullAbsoluteDataPath(null, ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\5acf9421-8950-4d76-845d-0dba019a4944\\CANDisconnectResponse.xsd");
            // The reader is created with an extra schema file resolved through the kernel's data
            // path.
            XmlReader reader = Reading.CreateXmlReader(kernel.FilesManager, response, true, true, true, additionalSchemaFilePath);

            reader.ReadToFollowing("CANDisconnectResponse");
            string communicationReference = reader.GetAttribute("communicationReference");

            object[] decoded = new object[] { communicationReference };

            reader.Close();

            // Removal happens only after the response has been parsed, and it uses the reference
            // echoed by the response rather than the one that was sent.
            canOpenProtocol.RemoveCommunicationReference(communicationReference);

            return decoded;
        }

        /// <summary>
        /// CANopen is the bottom of its chain: its requests go out only in the host's XML format.
        /// </summary>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Not supported, for the same reason as native encoding.
        /// </summary>
        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            throw new System.NotSupportedException();
        }
    }
}
