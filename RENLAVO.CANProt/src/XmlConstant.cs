/*
 * Holds the relative schema paths, root element names and attribute names that the CAN request
 * encoders and decoders read and write. Decoders turn a schema path into an absolute one with
 * kernel.GetFullAbsoluteDataPath before validating. Each schema folder name is the same GUID
 * string as CANOPEN_ID in CANopenProtocol. Attribute names are case-sensitive in XML, so every
 * constant must match its schema exactly.
 */
namespace RENLAVO.CANProt 
{
    internal class XmlConstant
    {
        #region Schema
        /// <summary>
        /// Paths use backslashes and are relative to the kernel data path; changing one requires
        /// the schema file to exist at the new location.
        /// </summary>
        public const string _SCHEMA_PATH_TK_CAN_ABORT_REQUEST = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\5acf9421-8950-4d76-845d-0dba019a4944\\CANAbort.xsd";
        public const string _SCHEMA_PATH_TK_CAN_CONNECT_REQUEST = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\5acf9421-8950-4d76-845d-0dba019a4944\\CANConnectRequest.xsd";
        public const string _SCHEMA_PATH_TK_CAN_CONNECT_RESPONSE = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\5acf9421-8950-4d76-845d-0dba019a4944\\CANConnectResponse.xsd";
        public const string _SCHEMA_PATH_TK_CAN_DISCONNECT_REQUEST = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\5acf9421-8950-4d76-845d-0dba019a4944\\CANDisconnectRequest.xsd";
        public const string _SCHEMA_PATH_TK_CAN_DISCONNECT_RESPONSE = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\5acf9421-8950-4d76-845d-0dba019a4944\\CANDisconnectResponse.xsd";
        public const string _SCHEMA_PATH_TK_CAN_SDO_DOWNLOAD_REQUEST = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\5acf9421-8950-4d76-845d-0dba019a4944\\CANSDODownloadRequest.xsd";
        public const string _SCHEMA_PATH_TK_CAN_SDO_DOWNLOAD_RESPONSE = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\5acf9421-8950-4d76-845d-0dba019a4944\\CANSDODownloadResponse.xsd";
        public const string _SCHEMA_PATH_TK_CAN_SDO_UPLOAD_REQUEST = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\5acf9421-8950-4d76-845d-0dba019a4944\\CANSDOUploadRequest.xsd";
        public const string _SCHEMA_PATH_TK_CAN_SDO_UPLOAD_RESPONSE = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\5acf9421-8950-4d76-845d-0dba019a4944\\CANSDOUploadResponse.xsd";
        #endregion

        #region Xml Element and Attribute
        /// <summary>
        /// Requests and responses come in pairs; decoders find the response root with
        /// ReadToFollowing, so a renamed root is silently skipped rather than matched.
        /// </summary>
        public const string _ROOT_XML_CAN_ABORT_REQUEST  = "CANAbortRequest";
        public const string _ROOT_XML_CAN_CONNECT_REQUEST = "CANConnectRequest";
        public const string _ROOT_XML_CAN_CONNECT_RESPONSE = "CANConnectResponse";
        public const string _ROOT_XML_CAN_DISCONNECT_REQUEST = "CANDisconnectRequest";
        public const string _ROOT_XML_CAN_DISCONNECT_RESPONSE = "CANDisconnectResponse";
        public const string _ROOT_XML_CAN_SDO_DOWNLOAD_REQUEST = "CANSDODownloadRequest";
        public const string _ROOT_XML_CAN_SDO_DOWNLOAD_RESPONSE = "CANSDODownloadResponse";
        public const string _ROOT_XML_CAN_SDO_UPLOAD_REQUEST  = "CANSDOUploadRequest";
        public const string _ROOT_XML_CAN_SDO_UPLOAD_RESPONSE  = "CANSDOUploadResponse";

        public const string _ATTRIBUTE_XML_COMMUNICATION_REFERENCE = "communicationReference";
        /// <summary>
        /// This nodeID, on the connect request root, differs in case from the nodeId of
        /// fdtCommunicationData and of the CANConnectionInfo file, so the constants are not
        /// interchangeable.
        /// </summary>
        public const string _ATTRIBUTE_XML_NODE_ID = "nodeID";
        public const string _ATTRIBUTE_XML_SDO_TRANSMIT_ID = "sdoTransmitId";
        public const string _ATTRIBUTE_XML_SDO_RECEIVED_ID = "sdoReceiveId";
        public const string _ATTRIBUTE_XML_EMCY_CAN_ID = "emcyCANId";
        /// <summary>
        /// Also read from the CANConnectionInfo element by CANopenProtocol for the default timeout.
        /// </summary>
        public const string _ATTRIBUTE_XML_TIMEOUT = "timeOut";
        public const string _ATTRIBUTE_XML_INDEX = "index";
        public const string _ATTRIBUTE_XML_SUBINDEX = "subIndex";
        public const string _ATTRIBUTE_XML_TRANSFER_TYPE = "transferType";
        /// <summary>
        /// Child element of the SDO download request that carries the node ID and the data string.
        /// </summary>
        public const string _NODE_XML_FDT_COMMUNICATION_DATA = "fdtCommunicationData";
        public const string _ATTRIBUTE_XML_FDT_NODE_ID = "nodeId";
        /// <summary>
        /// Holds the data as a hex string, two characters per byte.
        /// </summary>
        public const string _ATTRIBUTE_XML_FDT_BYTE_ARRAY = "byteArray"; 
        #endregion
    }
}
