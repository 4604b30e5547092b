/*
 * Implements device service 0x04, code 0x04. It sends an empty payload on the socket that
 * socketIdManagement.GetCloseSocket returns for the action id. Any reply, including one with no
 * bytes, counts as success, and the result is an empty object array.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Monitoring
{
    internal class CloseMonitoringService : MessagingRequest
    {
        public const string REQUEST_ID = "CloseMonitoring";
        public const int DEVICE_SERVICE_ID = 0x04;
        public const int DEVICE_SERVICE_CODE = 0x04;

        public CloseMonitoringService(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper)
           : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            // Uses GetCloseSocket, the same lookup that Messaging performs when open is false and
            // continuous is true.
            return systemProtocol.socketIdManagement.GetCloseSocket(actionId);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            // The reply bytes are never read, so this parser never fails.
            ApplicationDatas returnValues = new ApplicationDatas();
            returnValues.Success = true;
            // Rien d'intéressant à renvoyer ?
            returnValues.Objects = new object[0];
            return returnValues;
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            // No arguments beyond the three that Execute reads are used; the payload is always
            // empty.
            ApplicationDatas returnedDatas = new ApplicationDatas();
            returnedDatas.Datas = new byte[0];
            returnedDatas.Success = true;
            return returnedDatas;
        }
    }
}
