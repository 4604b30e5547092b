/*
 * Builds the IOC read-object request (service 0x06) as a 15-byte frame and turns the reply into
 * {true, payload bytes}. After the header, the payload is a zero byte, the object count, the
 * property reference and the 32-bit object reference in big-endian order. Each encode takes a
 * fresh transaction id and a socket id opened with closeImmediatly, so no socket slot stays
 * reserved.
 */
using System;
using System.Diagnostics;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.ReadWrite
{
    class ReadObject : IOCTransaction
    {
        #region fields
        private const string REQUEST_ID = "IocReadObject";

        private const byte SERVICE_ID = 0x06;

        private const int MINIMUM_RESPONSE_LENGHT = COMMON_SIZE;
        #endregion fields
        #region constructors
        public ReadObject(IKernel kernel, SystemProtocol ownerProtocol)
            : base(REQUEST_ID, kernel, ownerProtocol)
        {
        }
        #endregion constructors

        #region methods
        /// <summary>
        /// Splits the value into big-endian bytes: 0x12345678 gives 12 34 56 78.
        /// </summary>
        private byte[] From32ToBytes(UInt32 input)
        {
            byte[] toRet = new byte[4];

            toRet[0] = (byte)((input & 0xFF000000) >> 24);
            toRet[1] = (byte)((input & 0x00FF0000) >> 16);
            toRet[2] = (byte)((input & 0x0000FF00) >> 8);
            toRet[3] = (byte)((input & 0x000000FF));

            return toRet;
        }

        #region IRequest
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            // Arguments must be boxed with exactly these types in this order; an int boxed in
            // place of the UInt32, for example, makes the unboxing cast throw.
            Debug.Assert(arguments.Length == 6);

            UInt32 objectRef = (UInt32)arguments[0];
            byte nbObject = (byte)arguments[1];
            byte propertyRef = (byte)arguments[2];
            byte destinationAdd = (byte)arguments[3];
            byte portId = (byte)arguments[4];
            string requestId = (string)arguments[5];

            byte transactionId = systemProtocol.GetCurrentTransactionId();
            byte headerVersionSize = systemProtocol.GetHeaderVersionSize();

            // 8 header bytes plus the 7 payload bytes below.
            byte[] retPacket = new byte[15];

            byte socketId = systemProtocol.socketIdManagement.OpenSocket(requestId, true);

            byte[] objecRefArray = From32ToBytes(objectRef);

            FILL_REQUEST(retPacket, destinationAdd, systemProtocol.currentAddress, SERVICE_ID,
                socketId, transactionId, headerVersionSize, portId, 
                new byte[] {
                    0,
                    nbObject,
                    propertyRef,
                    objecRefArray[0],
                    objecRefArray[1],
                    objecRefArray[2],
                    objecRefArray[3] 
                });

            return retPacket;
        }
        #endregion IRequest

        protected override int GetMinimumLengthResponse()
        {
            return MINIMUM_RESPONSE_LENGHT;
        }

        protected override byte GetServiceId()
        {
            return SERVICE_ID;
        }

        protected override object[] DecodeResponse(byte[] response)
        {
            object[] toRet = null;

            // 8 is the IOC header size
            byte messageSize = response[FRAME_SIZE_INDEX];
            // The value length is the declared frame length minus the header; a length byte of 12
            // gives 4 value bytes read from offset 8.
            int propertySize = messageSize - 8;
            byte[] propertyValue = null;
            // Rejects a frame whose declared length is larger than the bytes actually received.
            if (propertySize > response.Length - 8)
            {
                return new object[] { false, WRONG_SIZE_ERROR };
            }
            // A declared length of 8 or less leaves the value null but still reports success.
            if (propertySize > 0)
            {
                propertyValue = new byte[propertySize];
                Array.Copy(response, 8, propertyValue, 0, propertySize);
            }

            toRet = new object[] { true, propertyValue };

            return toRet;
        }
        #endregion methods
    }
}
