/*
 * Shared base for command writes. Each subclass encodes its own arguments, and all of them share
 * this reply decoding, which expects a 32-bit velocity followed by a 16-bit status.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Command
{
    /// <summary>
    /// classe dont doit dériver les écritures de commandes
    /// </summary>
    abstract class UpdateCommand : MessagingRequest
    {
        protected UpdateCommand(IKernel kernel, string requestId, Protocol ownerProtocol,
                                IOCTransactionWrapper messagingWrapper,
                                byte deviceServiceId,
                                byte deviceServiceCode)
            : base(kernel, requestId, ownerProtocol, messagingWrapper, deviceServiceId, deviceServiceCode) { }
        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }
        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas appDatas = new ApplicationDatas();
            // Any length other than six marks the reply failed and leaves Objects unset.
            if (messagingBytes.Length == 6)
            {
                // Both values are read high byte first: 0x00, 0x00, 0x01, 0x00, 0x00, 0x02 give
                // velocity 256 and status 2.
                uint inputVelocity = (uint)((messagingBytes[0] << 24) | (messagingBytes[1] << 16) | (messagingBytes[2] << 8) | (messagingBytes[3]));
                ushort status = (ushort)((messagingBytes[4] << 8) | (messagingBytes[5]));
                appDatas.Objects = new object[2] { inputVelocity, status };
                appDatas.Success = true;
            }
            else
            {
                appDatas.Success = false;
            }
            return appDatas;
        }
    }
}
