/*
 * Builds the IOC write-object request (service 0x07) and decodes the reply into {true, count}. The
 * payload carries a zero byte, the object count, a zero property byte, the big-endian object
 * reference, and two value bytes per object copied from propertyValue. The reply must hold at
 * least 10 bytes, and bytes 8 and 9 carry a big-endian 16-bit count.
 */
using System;
using System.Diagnostics;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.ReadWrite
{
    class WriteObject : IOCTransaction
    {
        #region fields
        private const string REQUEST_ID = "IocWriteObject";

        private const byte SERVICE_ID = 0x07;

        #endregion fields
        #region constructors
        public WriteObject(IKernel kernel, SystemProtocol ownerProtocol)
            : base(REQUEST_ID, kernel, ownerProtocol)
        {
        }
        #endregion constructors

        #region methods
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
            Debug.Assert(arguments.Length == 6);

            UInt32 objectRef = (UInt32)arguments[0];
            byte nbObject = (byte)arguments[1];
            byte[] propertyValue = (byte[])arguments[2];
            byte destinationAdd = (byte)arguments[3];
            byte portId = (byte)arguments[4];
            string requestId = (string)arguments[5];

            byte transactionId = systemProtocol.GetCurrentTransactionId();
            byte headerVersionSize = systemProtocol.GetHeaderVersionSize();

            int valueLength = 0;
            if (propertyValue != null)
            {
                valueLength = propertyValue.Length;
            }

            // The buffer is sized from the whole value array; FILL_REQUEST writes 8 +
            // rawValues.Length bytes into it.
            byte[] retPacket = new byte[15 + valueLength];

            byte[] objecRefArray = From32ToBytes(objectRef);

            // Seven fixed bytes plus two per object: nbObject 3 gives 13 bytes and a frame length
            // byte of 21.
            byte[] rawValues = new byte[7 + (nbObject * 2)];

            rawValues[0] = 0;
            rawValues[1] = nbObject;
            rawValues[2] = 0;
            rawValues[3] = objecRefArray[0];
            rawValues[4] = objecRefArray[1];
            rawValues[5] = objecRefArray[2];
            rawValues[6] = objecRefArray[3];
            // propertyValue must be non-null and hold at least nbObject * 2 bytes, or Array.Copy
            // throws.
            Array.Copy(propertyValue, 0, rawValues, 7, nbObject * 2);

            // Opened with closeImmediatly, so no slot is kept for this request.
            byte socketId = systemProtocol.socketIdManagement.OpenSocket(requestId, true);
            
            FILL_REQUEST(retPacket, destinationAdd, systemProtocol.currentAddress, SERVICE_ID,
                socketId, transactionId, headerVersionSize, portId, rawValues);

            return retPacket;
        }
        #endregion IRequest

        protected override int GetMinimumLengthResponse()
        {
            // Header plus the two count bytes that DecodeResponse reads.
            return COMMON_SIZE + 2;
        }

        protected override byte GetServiceId()
        {
            return SERVICE_ID;
        }

        protected override object[] DecodeResponse(byte[] response)
        {
            object[] toRet = null;

            // Big-endian: the bytes 0x00 0x03 give 3.
            ushort nbWrite = (ushort)((response[8] << 8) | response[9]);

            toRet = new object[] { true, nbWrite };

            return toRet;
        }
        #endregion methods
    }
}
