using System;
using ArchitectureLayer.Architecture;

using System.Diagnostics;
namespace RENLAVO.SystemProtocol.Requests.Connection
{
    /// <summary>
    /// Class HeartBeat - keeps the connection alive
    /// </summary>
    internal class HeartBeat : IOCTransaction
    {
        #region FIELDS
        /// <summary>
        /// Identifiant du heartbeat
        /// </summary>
        private const String SERVICE_ID = "ioc_heartbeat";
		
		 /// <summary>
        /// System Service id is netagif for login and hearbet
        /// </summary>
        private const byte SYSTEM_SERVICE_ID = 0x3F;
		
		 /// <summary>
        /// Heart beat subcode
        /// </summary>
        private const byte HEART_BEAT_SUB_CODE = 0x03;
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Crée l'objet
        /// </summary>
        /// <param name="kernel">the kernel</param>
        /// <param name="ownerProtocol">the protocol class</param>
        public HeartBeat(IKernel kernel, SystemProtocol ownerProtocol)
            : base(SERVICE_ID, kernel, ownerProtocol)
        {

        }
        #endregion

        #region METHODS
        #endregion

        #region ENCODE METHODS

        /// <summary>
        /// Encodes response
        /// </summary>
        /// <returns>Response</returns>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
			// Nine bytes: header plus the heartbeat sub code.
			byte[] getAddress = new byte[9];

            //TransactionID and version
             
			var destinationAdd = (byte) arguments[0];
			// Source is current Address
			var sourceAdd = (byte) arguments[1];
			
			// Arguments: destination, source, transaction id and version, all as boxed bytes; a
			// missing or non-byte argument throws.
			byte transactionId = (byte) arguments[2];
            byte version = (byte) arguments[3];

            //The data field
            byte[] herabeatDataField = new byte[1]{HEART_BEAT_SUB_CODE}; 
			
			ConnectionRequest.FILL_CONNECTION_REQUEST(
                getAddress, destinationAdd, sourceAdd, transactionId, version, herabeatDataField);

            return getAddress;
			
        }

        /// <summary>
        /// Returns the minimal length of the response frame. This method has to be used only internaly, that is
        /// in IOC implementation !
        /// </summary>
        /// <returns>Frame minimal length</returns>
        protected override int GetMinimumLengthResponse()
        {
            return 9;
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
			// Checked only in debug builds; byte 2 is expected to be 191 (0xBF).
			Debug.Assert(response[2] == 191);
            // An empty result: the heartbeat only checks that a reply came back.
            return new Object[]{};
        }
        #endregion
    }
}
