/*
 * Encodes a device-level request into the native frame for system service 0x01.
 * EncodeInNativeFormat prefixes the payload with the device service id and code. It then picks a
 * socket id from the shared socketIdManagement according to the open and continuous flags. Finally
 * it asks FILL_REQUEST to write a 10 + n byte request, using the protocol's current transaction
 * id, header version size and own address. DecodeResponse strips the first 10 bytes of a reply and
 * returns {true, payload}, or {false} when the reply is too short.
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using System.Diagnostics;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    internal class Messaging : IOCTransaction
    {
        private const string REQUEST_ID = "IocMessaging";
        private const byte SYS_SERVICE_ID = 0x01;
        private const byte RES_MINIMUM_LENGTH = 10;

        public Messaging(IKernel kernel, SystemProtocol ownerProtocol)
           : base(REQUEST_ID, kernel, ownerProtocol)
        {
        }

        /// <summary>
        /// Encode la requete dans le format du protocole natif.
        /// </summary>
        /// <param name="arguments">Les arguments de la requete. Ils sont au nombre de 8 :
        /// byte 	        : deviceServiceId, 
        /// byte 	        : deviceServiceCode, 
        /// byte            : iocAddress,
        /// byte            : conversationMode,
        /// String          : actionId, 
        /// bool            : open, 
        /// bool            : continuous,
        /// ByteArray       : datas,
        /// </param>
        /// <returns>le tableau de byte correspondant à la requete</returns>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            // The assert runs only in debug builds. In release builds, a shorter array throws on
            // indexing, and wrongly typed entries throw on the casts below.
            Debug.Assert(arguments.Length == 8);

            byte deviceServiceId = (byte) arguments[0];
            byte deviceServiceCode = (byte) arguments[1];
            byte iocAddress = (byte) arguments[2];
            byte conversationMode = (byte) arguments[3];
            string actionId = (string) arguments[4];
            bool open = (bool) arguments[5];
            Boolean continuous = (bool) arguments[6];
            byte[] datas = (byte[]) arguments[7];

            int datasLen = 0;
            byte[] datasFrame;

            // The frame holds two leading bytes for the service id and code, then the payload. A
            // null payload gives a two-byte frame and counts as length 0.
            if (datas != null)
            {
                datasLen = datas.Length;

                // On fabrique la trame complete
                datasFrame = new byte[2 + datasLen];
                Array.Copy(datas, 0, datasFrame, 2, datasLen);
            }
            else
            {
                // Comportement non attendu
                datasFrame = new byte[2];
            }

            // Pour l'instant, c'est toujours des demandes + que client a server
            datasFrame[0] = deviceServiceId;
            datasFrame[1] = deviceServiceCode;

            // The buffer is sized from the payload length. For example, a 4-byte payload gives a
            // 6-byte frame and a 14-byte request.
            byte[] encodedRequest = new byte[10 + datasLen];

            // Both values are read from the owning SystemProtocol each time a request is encoded.
            byte transactionId = systemProtocol.GetCurrentTransactionId();
            byte versionSize = systemProtocol.GetHeaderVersionSize();

            SocketIdsManagement ssidManager = systemProtocol.socketIdManagement;
            byte socketId;
            // If open is true, a socket is opened with the continuous flag. If open is false,
            // continuous true selects GetCloseSocket and continuous false selects GetOpenedSocket.
            // The same flag therefore means different things in the two branches.
            if (open)
            {
                socketId = ssidManager.OpenSocket(actionId, continuous);
            }
            else
            {
                if (continuous)
                {
                    socketId = ssidManager.GetCloseSocket(actionId);
                }
                else
                {
                    socketId = ssidManager.GetOpenedSocket(actionId);
                }
            }

            IOCTransaction.FILL_REQUEST(encodedRequest, iocAddress, systemProtocol.currentAddress,
                                        SYS_SERVICE_ID, socketId, transactionId,
                                        versionSize, conversationMode, datasFrame);

            return encodedRequest;
        }

        protected override int GetMinimumLengthResponse()
        {
            return RES_MINIMUM_LENGTH;
        }

        protected override byte GetServiceId()
        {
            return SYS_SERVICE_ID;
        }

        protected override Object[] DecodeResponse(byte[] response)
        {
            Object[] returnedResult;

            // Replies shorter than 10 bytes give {false}. A reply of exactly 10 bytes gives true
            // with an empty payload.
            if (response.Length >= RES_MINIMUM_LENGTH)
            {
                // À ce stade, response contient l'intégralité de la trame
                int responseLength = response.Length - RES_MINIMUM_LENGTH;

                returnedResult = new Object[2];
                returnedResult[0] = true;
                byte[] applicationDatas = new byte[responseLength];

                // The payload starts at offset 10. For example, a 14-byte reply yields a 4-byte
                // payload.
                Array.Copy(response, 10, applicationDatas, 0, responseLength);

                returnedResult[1] = applicationDatas;
            }
            else
            {
                returnedResult = new Object[] { false };
            }
            return returnedResult;
        }
    }
}
