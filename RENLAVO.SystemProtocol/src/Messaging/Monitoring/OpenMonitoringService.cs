/*
 * Implements device service 0x04, code 0x01. It opens a socket for the action id with false as the
 * second argument and sends an empty payload. Any reply counts as success, and the result is an
 * empty object array.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Monitoring
{
    internal class OpenMonitoringService : MessagingRequest
    {
        public const string REQUEST_ID = "OpenMonitoring";
        public const int DEVICE_SERVICE_ID = 0x04;
        public const int DEVICE_SERVICE_CODE = 0x01;

        public OpenMonitoringService(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper)
           : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            // Opens with false, unlike the service 172 requests in this namespace, which pass
            // true.
            return systemProtocol.socketIdManagement.OpenSocket(actionId, false);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            // The reply bytes are not read, so a reply of any length is accepted.
            ApplicationDatas returnValues = new ApplicationDatas();
            returnValues.Success = true;
            // Rien d'intéressant à renvoyer ?
            returnValues.Objects = new object[0];
            return returnValues;
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            // No caller-specific arguments are read; the payload is always empty and Success
            // always true.
            ApplicationDatas returnedDatas = new ApplicationDatas();
            returnedDatas.Datas = new byte[0];
            returnedDatas.Success = true;
            return returnedDatas;
        }
    }
}
