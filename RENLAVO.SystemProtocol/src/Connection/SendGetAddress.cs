using System;
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Connection
{
    /// <summary>
    /// Class SendGetAddress - sends the address request of the connection
    /// </summary>
    internal class SendGetAddress : IOCTransaction
    {
        #region FIELDS
        /// <summary>
        /// Demande de connexion
        /// </summary>
        public const String SERVICE_ID = "IocConnect";
		
		/// <summary>
		/// Resquest has been sent, cache this information
		/// </summary>
        private Boolean requestSent;

        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Crée l'objet
        /// </summary>
        /// <param name="kernel">the kernel</param>
        /// <param name="owner">the protocol class</param>
        public SendGetAddress(SystemProtocol owner, IKernel kernel)
            : base(SERVICE_ID, kernel, owner)
        {
			// Cleared until DecodeFromNativeFormat runs, which is taken to mean that Execute
			// reached the send.
			requestSent = false;
        }
        #endregion

        #region METHODS

		/// <summary>
		/// Read-and-clear: a second call without a new Execute returns false.
		/// </summary>
		public bool RequestSent()
		{
			bool toReturn = requestSent;
			requestSent = false;
			return toReturn;
		}
		#endregion

        #region ENCODE METHODS

        /// <summary>
        /// Encodes response
        /// </summary>
        /// <returns>Response</returns>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            // Connect takes no arguments; the data field below is fixed.
            Debug.Assert(arguments.Length == 0);
            // 20 bytes hold the 10-byte data field plus the header.
            const int SESSION_REQUEST_LENGTH = 20;
            //Connection frame size
            byte[] getAddress = new byte[SESSION_REQUEST_LENGTH];

            //TransactionID and version
            byte transactionId = systemProtocol.GetCurrentTransactionId();
            // Destination 0x00 is the server, and 0xFF is the source because no address has been
            // assigned yet.
            byte version = systemProtocol.GetHeaderVersionSize();

            //The data field
            byte[] sessionReqDataField = new byte[10]{0x01,0x43,0x21,0x00,0x04,0x01,0x4E,0x20,0x00,0x40}; 

            // Data field is passed as a whole array, so params forwards it unchanged.
            ConnectionRequest.FILL_CONNECTION_REQUEST(
                getAddress, 0x00,0xFF, transactionId, version, sessionReqDataField);

            return getAddress;

        }

        /// <summary>
        /// Returns the minimal length of the response frame. This method has to be used only internaly, that is
        /// in IOC implementation !
        /// </summary>
        /// <returns>Frame minimal length</returns>
        protected override int GetMinimumLengthResponse()
        {
            return 10;
        }

        /// <summary>
        /// Returns the service ID that is used for the request.
        /// </summary>
        /// <returns>Service ID</returns>
        protected override Byte GetServiceId()
        {
            return ConnectionRequest.SYSTEM_SERVICE_ID;
        }

        /// <summary>
        /// Decode the response
        /// </summary>
        /// <param name="response">Byte response to decode</param>
        protected override Object[] DecodeResponse(Byte[] response)
        {
            // The second element is the sub code at index 8, not the assigned address;
            // GetAddressResponse reads the address.
            return new Object[]{true,response[8] };
        }

		   /// <summary>
        /// Decodes the received frame and marks the request as sent.
        /// </summary>
        /// <param name="response"></param>
        /// <returns>The decoded data</returns>
        public override Object[] DecodeFromNativeFormat(Byte[] response)
        {
			//signal the reuqest as send as soon as the function is called
			requestSent = true;
			
			// Set before decoding so that even an empty reply counts as sent.
			Object[] decodedResult;
            //if response is not null
            if (response != null && response.Length!=0)
            {
                decodedResult = base.DecodeFromNativeFormat(response);				
            }
            else
            {
                // An empty result, not null, tells the connect loop to go on polling
                // GetAddressResponse.
                decodedResult = new Object[]{};
            }
            return decodedResult;
        }

        #endregion
    }
}
