/*
 * Messaging request with service 5 and code 3 that sends a status flag and a 16-bit timeout, and
 * decodes a 16-bit value from the reply. GetApplicationDatas reads arguments 3 and 4, and
 * GetApplicationObjects reads the reply's first two bytes.
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Command
{
    class LockUnlock : MessagingRequest
    {
        public const string REQUEST_ID="LockUnlock";
        public const int DEVICE_SERVICE_ID = 5;
        public const int DEVICE_SERVICE_CODE = 0x03;
        public LockUnlock(IKernel kernel, Protocol ownerProtocol,
                          IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper,
                   DEVICE_SERVICE_ID,
                   DEVICE_SERVICE_CODE) { }
        protected override byte GetSocketId(string actionId)
        {
            // Passes true to OpenSocket, as the command and identification requests do, whereas
            // the file transfer begin steps pass false.
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }
        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas appDatas = new ApplicationDatas();
            // Read high byte first, and bytes after the second are ignored: 0x01, 0xF4 give 500.
            appDatas.Objects = new object[1] { (ushort)((messagingBytes[0] << 8) | (messagingBytes[1])) };
            appDatas.Success = true;
            return appDatas;
        }
        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            System.Diagnostics.Debug.Assert(arguments.Length == 5);
            ApplicationDatas appDatas = new ApplicationDatas();
            bool status = (bool)arguments[3];
            Byte[] datas = new Byte[3];
            ushort newTimeOut = (ushort)arguments[4];
            // The flag is inverted on the wire: true with a timeout of 300 gives 0x00, 0x01, 0x2C.
            if (status)
            {
                datas[0] = 0x00;
            }
            else
            {
                datas[0] = 0x01;
            }
            datas[1] = (byte)((newTimeOut & 0xFF00) >> 8);
            datas[2] = (byte)(newTimeOut & 0xFF);
            appDatas.Datas = datas;
            appDatas.Success = true;
            return appDatas;
        }
    }
}
