/*
 * Builds the XML text of a CAN SDO upload request and parses its response into plain strings.
 * Encoding reads five positional arguments (reference, index, subIndex, transferType, timeout) and
 * writes them as attributes of a CANSDOUploadRequest element. subIndex and transferType are left
 * out when their argument is null. Decoding takes the reference from CANSDOUploadResponse, then
 * the node id and byte array from the fdtCommunicationData element after it. Unlike the disconnect
 * request, nothing here changes protocol state.
 */
using ArchitectureLayer.Architecture;
using System.Text;
using RENLAVO.ProtMgr.Communication;
using System.Xml;
using Tools.Xml;

namespace RENLAVO.CANProt.Requests
{
    //=========================================================================//
    //                             Classes Internes                            //
    //=========================================================================//

    //-------------------------------------------------------------------------//
    internal class SDOUploadRequest : SimpleRequestForPhysical
    {
        //=====================================================================//
        //                                 Constantes                          //
        //=====================================================================//
        private const string REQUEST_ID = "CAN_SDO_UPLOAD";

        //=====================================================================//
        //                                Constructeur                         //
        //=====================================================================//

        //---------------------------------------------------------------------//
        public SDOUploadRequest(IKernel kernel, Protocol owner)
            : base(REQUEST_ID, kernel, owner)
        {
        }


        //=====================================================================//
        //                               Méthodes publiques                    //
        //=====================================================================//

        //-----------------------------------------------------------------//
        public override string EncodeInPS3Format(object[] arguments)
        {
            StringBuilder buffer = new StringBuilder();
            XmlWriter writer = Writing.CreateXmlWriter(true, true, buffer);

            Writing.StartBuffer(writer, "CANSDOUploadRequest");

            //Arguments
            string communicationReference = Utilities.ConvertIntoString(arguments[0]);
            writer.WriteAttributeString("communicationReference", communicationReference);

            // The index is narrowed to ushort (0–65535) and written as a decimal number, so 0x1018
            // appears as index="4120".
            ushort index = Utilities.ConvertIntoUShort(arguments[1]);
            writer.WriteStartAttribute("index");
            writer.WriteValue(index);
            writer.WriteEndAttribute();

            // A null subIndex leaves the attribute out entirely. The array must still have five
            // entries, because arguments[4] is read unconditionally.
            if (arguments[2] != null)
            {
                // The subIndex is converted to a byte, so it must fit in 0–255.
                byte subIndex = Utilities.ConvertIntoByte(arguments[2]);
                writer.WriteStartAttribute("subIndex");
                writer.WriteValue(subIndex);
                writer.WriteEndAttribute();
            }

            // transferType is optional in the same way, and it is written as text without being
            // checked.
            if (arguments[3] != null)
            {
                string transferType = Utilities.ConvertIntoString(arguments[3]);
                writer.WriteAttributeString("transferType", transferType);
            }

            // The timeout is always the fifth argument, whether or not the optional ones are
            // present.
            int timeout = Utilities.ConvertIntoInt(arguments[4]);
            writer.WriteStartAttribute("timeOut");
            writer.WriteValue(timeout);
            writer.WriteEndAttribute();

            Writing.CloseBuffer(writer);

            return buffer.ToString();
        }

        //-----------------------------------------------------------------//
        public override object[] DecodePS3Format(string response)
        {
            if (response == null || response.Length == 0)
            {
                return null;
            }

            string additionalSchemaFilePath = kernel.GetFullAbsoluteDataPath(null, ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\5acf9421-8950-4d76-845d-0dba019a4944\\CANSDOUploadResponse.xsd");
            // The reader is created with an extra schema file specific to this response, resolved
            // through the kernel's data path.
            XmlReader reader = Reading.CreateXmlReader(kernel.FilesManager, response, true, true, true, additionalSchemaFilePath);

            reader.ReadToFollowing("CANSDOUploadResponse");
            string communicationReference = reader.GetAttribute("communicationReference");

            // The search moves forward from the response element, so fdtCommunicationData is only
            // found if it comes after it in the document.
            reader.ReadToFollowing("fdtCommunicationData");
            string nodeId = reader.GetAttribute("nodeId");
            // byteArray is returned as the raw attribute string, and it is not converted to bytes
            // here.
            string byteArray = reader.GetAttribute("byteArray");

            // The result order is reference, nodeId, byteArray. Callers index into it by position,
            // so this order must not change.
            object[] decoded = new object[]{communicationReference,
                                            nodeId,
                                            byteArray,
            };

            reader.Close();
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
