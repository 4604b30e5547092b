/*
 * Holds the names used in the XML messages of the Modbus protocol: schema file paths, root element
 * names and attribute names. The schema paths are relative and sit under a folder named by the
 * same identifier as MODBUS_SL_ID. They fit the schemaPaths parameter of
 * Utilities.GetRootNodeFromXmlBuffer, which validates only when the data folder is not zipped.
 * ModbusProtocol writes several of the same names as string literals, so changing a value here
 * does not change those uses.
 */
namespace RENLAVO.ModbusProtocol
{
    class XmlConstant
    {
        #region Constants

        /// <summary>
        /// Relative paths, resolved against the process working directory when a schema set loads
        /// them.
        /// </summary>
        public const string _SCHEMA_PATH_TK_ABORT_REQUEST = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBAbortRequest.xsd";
        public const string _SCHEMA_PATH_TK_ABORT_RESPONSE = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBAbortResponse.xsd";
        public const string _SCHEMA_PATH_TK_CONNECT_REQUEST = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBConnectRequest.xsd";
        public const string _SCHEMA_PATH_TK_CONNECT_RESPONSE = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBConnectResponse.xsd";
        public const string _SCHEMA_PATH_TK_DISCONNECT_REQUEST = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBDisconnectRequest.xsd";
        public const string _SCHEMA_PATH_TK_DISCONNECT_RESPONSE = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBDisconnectResponse.xsd";

        /// <summary>
        /// Schemas for the MBPrivateRequest and MBPrivateResponse messages that ModbusProtocol
        /// builds and reads using literal element names.
        /// </summary>
        public const string _SCHEMA_PATH_TK_PRIVATE_REQUEST = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBprivateRequest.xsd";
        public const string _SCHEMA_PATH_TK_PRIVATE_REQUEST_REPONSE = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBprivateResponse.xsd";

        /// <summary>
        /// Request and response schemas for device identification, paired by message as with the
        /// other entries.
        /// </summary>
        public const string _SCHEMA_PATH_TK_READ_DEVICE_IDENTIFICATION_REQUEST = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBReadDeviceIdentificationRequest.xsd";
        public const string _SCHEMA_PATH_TK_READ_DEVICE_IDENTIFICATION_RESPONSE = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBReadDeviceIdentificationResponse.xsd";

        /// <summary>
        /// Schemas for reading holding registers.
        /// </summary>
        public const string _SCHEMA_PATH_TK_READ_HOLDING_REQUEST = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBReadHoldingRegistersRequest.xsd";
        public const string _SCHEMA_PATH_TK_READ_HOLDING_RESPONSE = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBReadHoldingRegistersResponse.xsd";

        /// <summary>
        /// Schemas for writing a single register; the constant names keep their spelling as
        /// written.
        /// </summary>
        public const string _SCHEMA_PATH_TK_WRITE_SINGLE_REQUEST = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBWriteSingleRegisterRequest.xsd";
        public const string _SCHEMA_PATH_TK_WRITE_SINGLE_REPONSE = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBWriteSingleRegisterResponse.xsd";

        /// <summary>
        /// Only the response schema is listed for writing multiple registers.
        /// </summary>
        public const string _SCHEMA_PATH_TK_WRITE_MULTIPLE_REPONSE = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBWriteMultipleRegistersResponse.xsd";

        public const string _SCHEMA_PATH_DIAGNOSTIC_RESPONSE = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBDiagnosticsResponse.xsd";
        /// <summary>
        /// Schema for MBErrorResponse, the element IsModbusException looks for first in a response.
        /// </summary>
        public const string _SCHEMA_PATH_MODBUS_EXCEPTION = ".\\data\\Schemas\\DtmFmk\\Interface_DD_TL\\DDTechnoInt\\Services\\External\\Comm\\59629a40-285f-11db-a98b-0800200c9a66\\MBErrorResponse.xsd";
        /// <summary>
        /// Root element names; AbortRequest uses _ROOT_XML_MB_ABORT_REQUEST for the abort message.
        /// </summary>
        public const string _ROOT_XML_MB_ABORT_REQUEST = "MBAbortRequest";
        public const string _ROOT_XML_MB_ABORT_RESPONSE = "MBAbortResponse";
        public const string _ROOT_XML_MB_CONNECT_REQUEST = "MBConnectRequest";
        public const string _ROOT_XML_MB_CONNECT_RESPONSE = "MBConnectResponse";
        public const string _ROOT_XML_MB_DISCONNECT_REQUEST = "MBDisconnectRequest";
        public const string _ROOT_XML_MB_DISCONNECT_RESPONSE = "MBDisconnectResponse";
        /// <summary>
        /// Same value as the literal root that EncodePrivateRequest writes; DecodePrivateRequest
        /// also looks for the response name through a literal.
        /// </summary>
        public const string _ROOT_XML_MB_PRIVATE_REQUEST = "MBPrivateRequest";
        public const string _ROOT_XML_MB_PRIVATE_RESPONSE = "MBPrivateResponse";
        public const string _ROOT_XML_MB_READ_DEVICE_IDENTIFICATION_RESPONSE = "MBReadDeviceIdentificationResponse";
        public const string _ROOT_XML_MB_READ_HOLDING_REGISTERS_RESPONSE = "MBReadHoldingRegistersResponse";
        public const string _ROOT_XML_MB_WRITE_SINGLE_REGISTER_REQUEST = "MBWriteSingleRegisterRequest";
        public const string _ROOT_XML_MB_WRITE_SINGLE_REGISTER_RESPONSE = "MBWriteSingleRegisterResponse";
        public const string _ROOT_XML_MB_WRITE_MULTIPLE_REGISTER_REQUEST = "MBWriteMultipleRegistersRequest";
        public const string _ROOT_XML_MB_WRITE_MULTIPLE_REGISTER_RESPONSE = "MBWriteMultipleRegistersResponse";

        /// <summary>
        /// Attribute names; _ATTRIBUTE_XML_CONNECTION_ID is set by AbortRequest and equals the
        /// connectionId literal used in private requests.
        /// </summary>
        public const string _ATTRIBUTE_XML_CONNECTION_ID = "connectionId";
        public const string _ATTRIBUTE_XML_COMMUNICATION_ID = "communicationId";
        public const string _ATTRIBUTE_XML_START_ADDRESS = "startAddress";
        /// <summary>
        /// Same name that SetUserConnectionInfo and GetUserConnectionInfoAsXml use as a literal for
        /// the slave address.
        /// </summary>
        public const string _ATTRIBUTE_XML_ADDRESS = "address";
        public const string _ATTRIBUTE_XML_OUTPUT_ADDRESS = "outputAddress";
        public const string _ATTRIBUTE_XML_REGISTER_VALUES = "registerValues";
        /// <summary>
        /// Same name that SetUserConnectionInfo reads and EncodePrivateRequest writes as a literal.
        /// </summary>
        public const string _ATTRIBUTE_XML_TIMEOUT = "timeOut";
        public const string _ATTRIBUTE_XML_RETRY_NUMBER = "retryNumber";
        /// <summary>
        /// The private request and response attributes carry frame bytes as uppercase hex, two
        /// digits per byte, as written by ConvertBytesTabToStringHex and read back by GetBytes.
        /// </summary>
        public const string _ATTRIBUTE_XML_PRIVATE_REQUEST = "privateRequest";
        public const string _ATTRIBUTE_XML_PRIVATE_RESPONSE = "privateResponse";
        public const string _ATTRIBUTE_XML_READ_DEVICE_CODE = "readDeviceCode";
        public const string _ATTRIBUTE_XML_OBJECT_ID = "objectId";
        public const string _ATTRIBUTE_XML_NEXT_OBJECT_ID = "nextObjectId";
        public const string _ATTRIBUTE_XML_NUMBER_OF_OBJECTS = "numberOfObjects";
        /// <summary>
        /// Names a child element rather than an attribute, unlike the surrounding entries.
        /// </summary>
        public const string _NODE_XML_IDENTIFICATION_OBJECT = "IdentificationObject";
        public const string _ATTRIBUTE_XML_OBJECT_VALUE = "objectValue";
        public const string _ATTRIBUTE_XML_QUANTITY = "quantity";
        public const string _ATTRIBUTE_XML_VALUE = "value";

        #endregion Constants
    }
}
