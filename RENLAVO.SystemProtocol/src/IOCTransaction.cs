/*
 * Base for request/response exchanges with the IOC device. Subclasses supply the expected service
 * id, the minimum response length, the encoding and the payload decoding, while this class builds
 * the shared 8-byte header and checks replies. FILL_REQUEST writes the header fields at fixed
 * offsets and appends the payload. DecodeFromNativeFormat runs CheckFrameConsistency first and
 * calls the subclass DecodeResponse only when that check returns null. Execute runs under the
 * request owner's lock.
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests
{
    abstract class IOCTransaction : SimpleRequestForLogical
    {
        #region fields
        /// <summary>
        /// Header length in bytes; payloads start at this offset and every frame length is counted
        /// from it.
        /// </summary>
        public const int COMMON_SIZE = 0x8;

        public const int SERVICE_ID_INDEX = 2;

        /// <summary>
        /// A valid reply carries the request's service id with this bit set, so a request sent as
        /// 0x06 is answered as 0x86.
        /// </summary>
        public const int RA_BITS_MASK = 0x80;

        /// <summary>
        /// Header byte holding the total frame length, header included.
        /// </summary>
        public const int FRAME_SIZE_INDEX = 6;

        public const string WRONG_SIZE_ERROR = "Error: connection response is not of the correct size.";

        public const string UNEXPECTED_SERVICE_RESPONSE = "Error: unexpected response.";

        protected SystemProtocol systemProtocol;
        

        #endregion fields

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="IOCTransaction"/> class.
        /// </summary>
        /// <param name="kernel">The kernel.</param>
        protected IOCTransaction(string id, IKernel kernel, SystemProtocol ownerProtocol)
            : base(id, kernel, ownerProtocol)
        {
            // Kept with its concrete type so subclasses can reach transaction ids, the current
            // address and socket ids.
            systemProtocol = ownerProtocol;
        }
        #endregion constructors

        #region methods
        #region abstract
        protected abstract int GetMinimumLengthResponse();

        protected abstract byte GetServiceId();

        protected abstract object[] DecodeResponse(byte[] response);

        #endregion abstract

        /// <summary>
        /// Checks the integrity of the connection response.
        /// </summary>
        /// <param name="response">The frame to check.</param>
        /// <returns>Weither or not the frame is valid.</returns>
        protected virtual object[] CheckFrameConsistency(byte[] response)
        {
            // Null means the frame passed; a failure is returned as {false, message}, and callers
            // receive that array as the decoded result.
            object[] retVal = null;

            //Checks if the response respect the minimum length
            int minimumLength = GetMinimumLengthResponse();

            byte serviceId = GetServiceId();

            if (response.Length < minimumLength)
            {
                retVal = new object[] { false, WRONG_SIZE_ERROR };
            }
            else
            {
                // Only reached after the length check, so index 2 exists whenever the subclass
                // minimum is at least 3.
                if (response[SERVICE_ID_INDEX] != (serviceId | RA_BITS_MASK))
                {
                    retVal = new object[] { false, UNEXPECTED_SERVICE_RESPONSE };
                }
            }
            return retVal;
        }

        /// <summary>
        /// Fills a request (connection / disconnection).
        /// </summary>
        /// <param name="requestToFill">The request to fill.</param>
        /// <param name="destinationAdd">The destination add.</param>
        /// <param name="sourceAdd">The source add.</param>
        public static void FILL_REQUEST(byte[] requestToFill, byte destinationAdd, byte sourceAdd, byte systemServiceId, byte socketId, byte transactionId, byte headerVersion, byte portId, params byte[] data)
        {
            // The length byte is 8 plus the payload length, so a 7-byte payload gives 15, the
            // buffer size ReadObject allocates; requestToFill must hold at least that many bytes.
            int length = COMMON_SIZE;
            if (data != null)
            {
                length += data.Length;
            }
            requestToFill[0] = destinationAdd;
            requestToFill[1] = sourceAdd;
            requestToFill[SERVICE_ID_INDEX] = systemServiceId;
            requestToFill[3] = socketId;
            requestToFill[4] = transactionId;
            requestToFill[5] = headerVersion;
            requestToFill[FRAME_SIZE_INDEX] = (byte)length;
            requestToFill[7] = portId;
            if (data != null)
            {
                data.CopyTo(requestToFill, COMMON_SIZE);
            }
        }
        #endregion methods

        #region IRequest
        /// <summary>
        /// A null or empty response yields an empty array rather than null.
        /// </summary>
        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            object[] toRet = new object[] {};
            if ((response != null) && (response.Length > 0))
            {
                toRet = CheckFrameConsistency(response);
                if (toRet == null)
                {
                    toRet = DecodeResponse(response);
                }
            }
            return toRet;
        }


        public sealed override object[] Execute(params object[] arguments)
        {
            object[] toRet = null;
            // Locks on the base class's request owner, so runs that share that owner do not
            // overlap.
            lock (this.requestOwner)
            {
                toRet = base.Execute(arguments);
            }
            return toRet;
        }

        #endregion IRequest
    }
}
