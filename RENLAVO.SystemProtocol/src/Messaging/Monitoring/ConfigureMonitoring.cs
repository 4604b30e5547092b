/*
 * Implements device service 0x04, code 0x02, on the socket already opened for the action id. It
 * sends a periodicity byte, a count byte and each 16-bit module id big-endian. The reply must be a
 * single byte, which is returned as the periodicity.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using System.Diagnostics;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Monitoring
{
    internal class ConfigureMonitoring : MessagingRequest
    {
        public const string REQUEST_ID = "ConfigureMonitoring";
        public const int DEVICE_SERVICE_ID = 0x04;
        public const int DEVICE_SERVICE_CODE = 0x02;

        public ConfigureMonitoring(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper)
           : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.GetOpenedSocket(actionId);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas returnValues = new ApplicationDatas();
            // Only a one-byte reply succeeds. A null, empty or longer reply gives Success false
            // and an empty object array.
            if (messagingBytes != null && messagingBytes.Length == 1)
            {
                returnValues.Success = true;
                byte periodicity = messagingBytes[0];
                returnValues.Objects = new object[] {periodicity};
            }
            else
            {
                returnValues.Success = false;
                returnValues.Objects = new object[0];
            }

            return returnValues;
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            // The assert is debug-only. arguments[3] must be a boxed byte and arguments[4] a
            // ushort array, or the casts throw.
            Debug.Assert(arguments.Length == 5);
            // 3 -> le périodicity
            // 4 -> La liste des modules à configurer
            byte periodicity = (byte) arguments[3];
            ApplicationDatas returnedDatas = new ApplicationDatas();

            ushort[] modulesIds = (ushort[]) arguments[4];

            // The count is truncated to a byte, so 256 ids would write a count of 0, and the loop,
            // which is bounded by that count, would encode none of them.
            byte messagingLen = (byte) modulesIds.Length;
            byte[] messagingBytes = new byte[2 + (messagingLen*2)];

            messagingBytes[0] = periodicity;
            messagingBytes[1] = messagingLen;

            // Each id is written high byte first. For example, periodicity 5 with ids {0x0123,
            // 0x0A0B} gives {5, 2, 0x01, 0x23, 0x0A, 0x0B}.
            for (int i = 0, j = 2; i < messagingLen; i++, j += 2)
            {
                ushort modId = modulesIds[i];
                messagingBytes[j] = (byte) ((modId & 0xff00) >> 8);
                messagingBytes[j + 1] = (byte) (modId & 0x00ff);
            }

            returnedDatas.Datas = messagingBytes;
            returnedDatas.Success = true;
            return returnedDatas;
        }
    }
}
