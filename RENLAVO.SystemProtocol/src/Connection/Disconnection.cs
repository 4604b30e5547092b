using System;

using ArchitectureLayer.Architecture;


namespace RENLAVO.SystemProtocol.Requests.Connection
{
	/// <summary>
	/// Disconnection  class
	/// </summary>
	internal class Disconnection : IOCTransaction
    {
		#region ATTRIBUTS STATIQUES
		
		/// <summary>
		/// Disconnect
		/// </summary>
        private const string DISCONNECT_REQUEST_ID = "disconnection";

        /// <summary>
        /// Disconnection Request Sub Code
        /// </summary>
        private const byte DISCONNECTION_REQ_SUB_CODE = 0x05;

        /// <summary>
        /// Disconnection Response
        /// </summary>
        private const byte DISCONNECTION_RESP_SUB_CODE = 0x06;

        /// <summary>
        /// Close System frame request size
        /// </summary>
        private const int CLOSE_SYSTEM_REQ_FRAME_SIZE = 10;


        /// <summary>
        /// Close System frame response size
        /// </summary>
        private const int CLOSE_SYSTEM_RESP_FRAME_SIZE = 9;

		#endregion

		#region ATTRIBUTS
        /// <summary>
        /// true if the client can be disconnected
        /// </summary>
        private Boolean canDisconnect;
		#endregion

		#region CONSTRUCTEURS
		
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="kernel">the kernel</param>
        /// <param name="ownerProtocol">the protocol class</param>
        public Disconnection(IKernel kernel, SystemProtocol ownerProtocol)
            : base(DISCONNECT_REQUEST_ID, kernel, ownerProtocol)
        {

        }
		#endregion

		#region METHODES DE LA CLASSE DE BASE REDEFINIES
		
        /// <summary>
        /// Encode La requete de fermeture du système, en format natif
        /// </summary>
        /// <param name="arguments"> Addresse du destinataire </param>
        /// <returns></returns>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {

            // Stays null when the protocol refuses to disconnect, so nothing is sent.
            byte[] systemCloseRequestFrame = null;
            // Cached so DecodeFromNativeFormat can tell whether a request actually went out.
            canDisconnect = systemProtocol.CanDisconnect();
			if(canDisconnect)
			{
				byte destinataionAdd = 0;
				if(arguments.Length != 0)
				{
					//IF WE HAVE SOME ARGUMENTS THE FIRST ONE MUST BE THE DESTINATION ADDRESS
					Object disconnectionAddress = arguments[0];
					// Only a boxed byte is accepted; an int or other type leaves the address at 0.
					if(disconnectionAddress.GetType()  == typeof(Byte))
					{
						// This value is never used: the frame below is always addressed to the
						// server address.
						destinataionAdd = (byte) disconnectionAddress  ;
					}
				}
	            
	            // Nine bytes: header plus the single sub-code byte, with no room for a CRC.
	            systemCloseRequestFrame = new byte[9];
	
	            //Request is built
	            ConnectionRequest.FILL_CONNECTION_REQUEST(systemCloseRequestFrame,
	                                      ConnectionRequest.ADDRESS_SERVER_ADD,
	                                      systemProtocol.currentAddress,
	                                      systemProtocol.GetCurrentTransactionId(),
	                                      systemProtocol.GetHeaderVersionSize(),
	                                      DISCONNECTION_REQ_SUB_CODE
	                                      );
	           
			}
	
            return systemCloseRequestFrame;
        }

        /// <summary>
        /// Returns the minimal length of the response frame. This method has to be used only internaly, that is
        /// in IOC implementation !
        /// </summary>
        /// <returns>Frame minimal length</returns>
        protected override int GetMinimumLengthResponse()
        {       
            //adresse 0x00 --> le system
            //route (oxFE)--> on ne fais pas de routage
            //respons avec no sessio 0xBF
            return CLOSE_SYSTEM_RESP_FRAME_SIZE;
        }

        /// <summary>
        /// Returns the service ID that is used for the request.
        /// </summary>
        /// <returns>Service ID</returns>
        protected override byte GetServiceId()
        {
            // Disconnection shares the system service id with connection and heartbeat.
            return ConnectionRequest.SYSTEM_SERVICE_ID;
        }

        /// <summary>
        /// Decode the response
        /// </summary>
        /// <param name="response">Byte response to decode</param>
        protected override Object[] DecodeResponse(Byte[] response)
        {
            // Element 0 is success; element 1 is null or an error message.
            Object[] decodedResult = null;
            //La trame est nulle , on use de considérer que la déconnexion est réussite
            if (response == null)
            {
                // A missing reply counts as a successful disconnection.
                decodedResult = new Object[]
                {
                    true,
                    null
                };


            }
            else
            {

                // Assumes the frame reaches index 8; the base minimum length of 9 is expected to
                // guarantee this.
                Byte responseSubCode = response[ConnectionRequest.SUB_CODE_INDEX];



                //la sous code est fermeture 
                if (responseSubCode == DISCONNECTION_RESP_SUB_CODE)
                {
                    // On both outcomes the protocol is marked disconnected; only the reported
                    // result differs.
                    decodedResult = new Object[]
                        {
                            true,
                            null
                        };

                    //we disconnect the protocol
					systemProtocol.OnDisconnected();
                }
                else
                {
                    //we disconnect the protocol
					systemProtocol.OnDisconnected();
					// The link is already treated as closed even though the reply was wrong.
					decodedResult = new Object[]
                        {
                            false,
                            "Wrong sub code returned while disconnecting."
                        };	
                }
            }
            return decodedResult;
        }
        #endregion
        
		#region METHODES DE LA INTERFACE REDEFINIES
		/// <summary>
		/// Decodes the disconnection response received from the native format.
		/// When the client could not be disconnected, the disconnection is considered successful.
		/// </summary>
		/// <param name="response">The received frame</param>
		/// <returns>The decoded data</returns>
		public override Object[] DecodeFromNativeFormat(Byte[] response)
        {
			//Decoded data
			Object[] retVal;
			//Can disconnect
			if(canDisconnect)
			{
				// The base decode runs the consistency checks before DecodeResponse.
				retVal = base.DecodeFromNativeFormat(response);
			}
			else
			{
				// No request was sent, so no reply is awaited and success is reported.
				retVal = new Object[]{true,null};
			}
			return retVal;
        }
		#endregion
		
		#region METHODES STATIQUES
		#endregion
	}
}
