/*
 * Messaging request with service 5 and code 1 that sends three 16-bit values from arguments 3, 4
 * and 5 as a six-byte payload. It relies on UpdateCommand to decode the six-byte velocity and
 * status reply.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Command
{
    class WriteCommandAndTarget : UpdateCommand
    {
        private const string REQUEST_ID = "WriteCommandAndStatus";
        public const int DEVICE_SERVICE_ID = 5;
        public const int DEVICE_SERVICE_CODE = 1;
        /// <summary>
        /// constructeur
        /// </summary>
        /// <param name="kernel"></param>
        /// <param name="ownerProtocol"></param>
        /// <param name="messagingWrapper"></param>
        public WriteCommandAndTarget(IKernel kernel, Protocol ownerProtocol,
                                IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper,
                   DEVICE_SERVICE_ID,
                   DEVICE_SERVICE_CODE) { }
        /// <summary>
        /// id de l'action d'ouverture de la réponse
        /// </summary>
        /// <param name="actionId"></param>
        /// <returns></returns>
        protected override byte GetSocketId(string actionId)
        {
            // Same call as UpdateCommand.GetSocketId.
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }
        /// <summary>
        /// encode les données de l'application en séquence de bytes (datas)
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            System.Diagnostics.Debug.Assert(arguments != null);
            // Debug-only checks; release builds rely on the casts below.
            System.Diagnostics.Debug.Assert(arguments.Length == 6); 
            ushort newCommand = (ushort)arguments[3];
            ushort newStatus = (ushort)arguments[4];
            ushort newTarget = (ushort)arguments[5];
            ApplicationDatas appDatas = new ApplicationDatas();
            byte[] data = new byte[6];
            // Datas holds a reference to this array, so the bytes written after this assignment
            // are what Datas returns.
            appDatas.Datas = data;
            appDatas.Success = true;
            // Each value is written high byte first: command 1, status 2 and target 0x0300 give
            // 0x00, 0x01, 0x00, 0x02, 0x03, 0x00.
            data[0] = (byte)((newCommand & 0xFF00) >> 8);
            data[1] = (byte)(newCommand & 0xFF);
            data[2] = (byte)((newStatus & 0xFF00) >> 8);
            data[3] = (byte)(newStatus & 0xFF);
            data[4] = (byte)((newTarget & 0xFF00) >> 8);
            data[5] = (byte)(newTarget & 0xFF);
            return appDatas;
        }
    }
}
