/*
 * Messaging request with service 5 and code 2 that sends a single 16-bit status; UpdateCommand
 * decodes the reply into velocity and status.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Command
{
    class UpdateStatusAndVelocity : UpdateCommand
    {
        public const string REQUEST_ID = "UpdateStatusAndVelocity";
        public const int DEVICE_SERVICE_ID = 5;
        public const int DEVICE_SERVICE_CODE = 2;
        public UpdateStatusAndVelocity(IKernel kernel, Protocol ownerProtocol,
                                IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper,
                   DEVICE_SERVICE_ID,
                   DEVICE_SERVICE_CODE) { }
        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            System.Diagnostics.Debug.Assert(arguments != null);
            // Only argument 3 is read; the assert checks for four arguments in debug builds.
            System.Diagnostics.Debug.Assert(arguments.Length == 4);
            ushort newStatus = (ushort)arguments[3];
            ApplicationDatas appDatas = new ApplicationDatas();
            byte[] data = new byte[2];
            // Sent high byte first: 0x0102 goes out as 0x01, 0x02.
            data[0] = (byte)((newStatus & 0xFF00) >> 8);
            data[1] = (byte)(newStatus & 0xFF);
            appDatas.Datas = data;
            appDatas.Success = true;
            return appDatas;
        }
    }
}
