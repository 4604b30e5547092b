using System;
using ArchitectureLayer.Architecture;
namespace RENLAVO.SystemProtocol.Requests.Connection
{
    /// <summary>
    /// Static class dedicated to Connection
    /// </summary>
    static class ConnectionRequest
    {
        /// <summary>
        /// Index of the sub code in a frame
        /// </summary>
        public const int SUB_CODE_INDEX = 8;

        /// <summary>
        /// Address of the server when Init is requested
        /// </summary>
        public const byte ADDRESS_SERVER_ADD = 0x00;
        /// <summary>
        /// System service ID
        /// </summary>
        public const byte SYSTEM_SERVICE_ID  = 0x3F;


        /// <summary>
        /// Formats a Connection Request Frame (Header+ data. CRC is missing)
        /// </summary>
        /// <param name="requestToFill">the request to fill</param>
        /// <param name="destinationAdd"> Destination Address </param>
        /// <param name="sourceAdd"> Source Address </param>
        /// <param name="transactionId">the transaction Id</param>
        /// <param name="headerVersion">the header Version</param>
        /// <param name="data"> Data</param>
        public static void FILL_CONNECTION_REQUEST(byte[] requestToFill,byte destinationAdd, byte sourceAdd, byte transactionId, byte headerVersion, params byte[] data)
        {
            // Every connection-family frame uses the system service id with the fixed values 0xC0
            // and 0x00; only addresses, transaction, version and data vary.
            IOCTransaction.FILL_REQUEST(requestToFill, destinationAdd, sourceAdd, SYSTEM_SERVICE_ID, 0xC0, transactionId, headerVersion, 0x00, data);
        }
    }
}
