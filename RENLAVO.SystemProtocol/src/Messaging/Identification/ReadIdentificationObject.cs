/*
 * Messaging request that asks for one identification object and unpacks the answer. The request
 * payload is two bytes, the object id then the request type. The reply is the object id, a
 * one-byte length and exactly that many data bytes, returned as [object id, data].
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Identification
{
    class ReadIdentificationObject : MessagingRequest
    {
        private const string REQUEST_ID ="ReadIdentificationObject";
        private const byte DEVICE_SERVICE_ID = 0xBF;
        private const byte DEVICE_SUB_CODE = 0xAC;
        public ReadIdentificationObject(IKernel kernel, Protocol ownerProtocol,
                                 IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper,
                   DEVICE_SERVICE_ID,
                   DEVICE_SUB_CODE) { }
        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }
        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas appDatas = new ApplicationDatas();
            // Failure is the default. Only a reply whose length field matches its size turns it to
            // true, and a null reply or one under two bytes leaves Objects unset.
            appDatas.Success = false;
            // 1byte IdObject + 1 byte longueur + MessageLength data
            if ((messagingBytes != null) && (messagingBytes.Length > 1))
            {
                byte objectId = messagingBytes[0];
                byte messageLength = messagingBytes[1];
                // The length must fit exactly: 0x05, 0x03 and three data bytes make 5 = 3 + 2
                // bytes and pass, while a fourth data byte fails.
                if ((messageLength + 2) == messagingBytes.Length)
                {
                    appDatas.Success = true;
                    byte[] datas = new byte[messageLength];
                    Array.Copy(messagingBytes, 2, datas, 0, messageLength);
                    appDatas.Objects = new object[] { objectId, datas };
                }
            }
            return appDatas;
        }
        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            System.Diagnostics.Debug.Assert(arguments != null);
            System.Diagnostics.Debug.Assert(arguments.Length == 5);
            ApplicationDatas appDatas = new ApplicationDatas();
            appDatas.Success = true;
            byte objectId = (byte)arguments[3];
            byte requestType = (byte)arguments[4];
            // Only arguments 3 and 4 are read here; the first three are not.
            byte[] concatMessage = { objectId, requestType };
            appDatas.Datas = concatMessage;
            return appDatas;
        }
    }
}
