using System;
using ArchitectureLayer.Architecture;
namespace RENLAVO.SystemProtocol.Requests.Connection
{
    /// <summary>
    /// Class Polling - reads pending frames without sending anything
    /// </summary>
    internal class Polling : IOCTransaction
    {
        #region FIELDS
        /// <summary>
        /// Identifiant du polling
        /// </summary>
        private const String SERVICE_ID = "ioc_polling";
        #endregion

        #region CONSTRUCTORS
        /// <summary>
        /// Crée l'objet
        /// </summary>
        /// <param name="kernel">the kernel</param>
        /// <param name="ownerProtocol">the protocol class</param>
        public Polling(IKernel kernel, SystemProtocol ownerProtocol)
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
            // An empty frame sends nothing, so Execute only reads whatever is pending.
            return new byte[] {};

        }

        /// <summary>
        /// Returns the minimal length of the response frame. This method has to be used only internaly, that is
        /// in IOC implementation !
        /// </summary>
        /// <returns>Frame minimal length</returns>
        protected override int GetMinimumLengthResponse()
        {
            // Zero minimum length and the null consistency check below let any frame through,
            // whatever its service.
            return 0;
        }

        /// <summary>
        /// Returns the service ID that is used for the request.
        /// </summary>
        /// <returns>Service ID</returns>
        protected override Byte GetServiceId()
        {
            // Service id 0 is never compared because consistency checking is turned off.
            return 0;
        }

        /// <summary>
        /// Decode the response
        /// </summary>
        /// <param name="response">Byte response to decode</param>
        protected override Object[] DecodeResponse(Byte[] response)
        {
            // The raw frame is returned whole so the caller can tell whether anything was still
            // pending.
            return new Object[]{0,response};
        }

        /// <summary>
        /// Checks frame concistency
        /// </summary>
        /// <param name="response">Response to be checked</param>
        /// <returns>Decdeing result</returns>
        protected override Object[] CheckFrameConsistency(Byte[] response)
        {
            // Returning null means no consistency error, so no frame is discarded as invalid.
            return null;
        }

        #endregion

       
	}
}
