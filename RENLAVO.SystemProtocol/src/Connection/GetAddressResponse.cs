using System;
using System.Diagnostics;

using ArchitectureLayer.Architecture;
namespace RENLAVO.SystemProtocol.Requests.Connection
{
	/// <summary>
	/// Classe de connection
	/// </summary>
	internal class GetAddressResponse : IOCTransaction
    {
		#region ATTRIBUTS STATIQUES
		//la requete
		private const string GET_RESPONSE = "GET_ADDRESS_RESPONSE";
		/// <summary>
		/// Returned with false when the reply is not a connection response.
		/// </summary>
		private const string UNEXPECTED_SUB_CODE = "Error: connection response does not have the expected sub code.";
		//sous code de la reponse de connexion
		private const byte CONNECTION_RESP_SUB_CODE = 0x02;
		//index de l'adresse attribuee
		private const int ADDRESS_INDEX = 9;
		#endregion

		#region CONSTRUCTEURS
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="kernel">the kernel</param>
        /// <param name="ownerProtocol">the protocol class</param>
        public GetAddressResponse(IKernel kernel, SystemProtocol ownerProtocol)
            : base(GET_RESPONSE, kernel, ownerProtocol)
        {

        }
		#endregion
		#region METHODES DE LA CLASSE DE BASE REDEFINIES
		/// <summary>
		/// Returns the minimal length of the response frame. This method has to be used only internaly, that is
		/// in IOC implementation !
		/// </summary>
		/// <returns>Frame minimal length</returns>
		protected override int GetMinimumLengthResponse()
		{
			//USING CONNECTION PROTOCOL
			return 13;
		}

		/// <summary>
		/// Returns the service ID that is used for the request.
		/// </summary>
		/// <returns>Service ID</returns>
		protected override byte GetServiceId()
		{
			// Same system service id as the connect request it answers.
			return ConnectionRequest.SYSTEM_SERVICE_ID;
		}
		 /// <summary>
        /// Decode the response
        /// </summary>
        /// <param name="response">Byte response to decode</param>
        protected override Object[] DecodeResponse(Byte[] response)
        {
			//USING CONNECTION PROTOCOL
			return new Object[]
                {
                    
                };
			
        }
		/// <summary>
		/// Nothing is sent: this transaction only reads the connection response.
		/// </summary>
		/// <param name="arguments">Not considered</param>
		/// <returns>An empty frame</returns>
		public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
			//USING CONNECTION PROTOCOL
			return new byte[]{};
        }
		 /// <summary>
        /// Décode les données reçues
        /// </summary>
        /// <param name="response"> La Trame à vérifier </param>
        /// <returns> Un tableau contenant :
        ///             1 - état de l'opération (bool)
        ///             2 - Adresse systeme (byte)</returns>
        public override Object[] DecodeFromNativeFormat(Byte[] response)
        {
            
			// Null means no response yet; the connect loop keeps polling while it gets null.
			Object[] decodedResult = null;
			
			//response is empty
            if ( response == null) return decodedResult;
            
			//response is too small
			if(response.Length <= ConnectionRequest.SUB_CODE_INDEX) return decodedResult;
			
			//sub code not expected
			Byte responseSubCode = response[ConnectionRequest.SUB_CODE_INDEX];
			// Any reply with a different sub code, such as a leftover frame, is rejected without
			// changing the address.
			if(responseSubCode != CONNECTION_RESP_SUB_CODE)
			{
				decodedResult = new Object[]{false,UNEXPECTED_SUB_CODE};
				Debug.WriteLine("IOC : connection response, wrong expected sub code.");
			}
            else
            {
				//sending positive response
				systemProtocol.currentAddress = response[ADDRESS_INDEX];
				// The assigned address is stored on the protocol before it is returned, so later
				// frames use it as source.
				decodedResult = new Object[]
                {
                    true,
                    response[ADDRESS_INDEX],
                };
            }
            return decodedResult;
        }
		#endregion
	}
}
