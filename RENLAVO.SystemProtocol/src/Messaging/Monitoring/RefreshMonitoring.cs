/*
 * Implements device service 0x04, code 0x03, on the socket already opened for the action id. It
 * sends one periodicity byte taken from arguments[3]. It parses a reply made of a periodicity
 * byte, a count N and N big-endian 16-bit module ids, and returns {periodicity, ushort[]}.
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using System.Diagnostics;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Monitoring
{
    internal class RefreshMonitoring : MessagingRequest
    {
        public const string REQUEST_ID = "RefreshMonitoring";
        public const int DEVICE_SERVICE_ID = 0x04;
        public const int DEVICE_SERVICE_CODE = 0x03;

        public RefreshMonitoring(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper)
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
            returnValues.Success = false;
            
            // At least two bytes are needed to read the periodicity and the count. Anything
            // shorter leaves Success false.
            if (messagingBytes.Length > 1)
            {
                byte periodicity = messagingBytes[0];
                byte countOfObjects = messagingBytes[1];
                // The length must be exactly 2 + 2N. For example, {5, 2, 0x01, 0x23, 0x0A, 0x0B}
                // has length 6 and yields {5, [0x0123, 0x0A0B]}.
                if (messagingBytes.Length == 2 + (2 * countOfObjects))
                {
                    object[] returnedObjects = new object[2];
                    ushort[] modulesIds = new ushort[countOfObjects];
                    returnedObjects[0] = periodicity;
                    returnedObjects[1] = modulesIds;

                    returnValues.Success = true;


                    // j walks the id pairs from offset 2, two bytes per step. N = 0 gives an empty
                    // id array.
                    for (int i = 0, j = 2; i < countOfObjects; i++, j += 2)
                    {
                        byte firstByte = messagingBytes[j];
                        byte secondByte = messagingBytes[j + 1];
                        UInt16 modId = (UInt16)((firstByte << 8) | secondByte);
                        modulesIds[i] = modId;
                    }
                    returnValues.Objects = returnedObjects;
                }
            }
            return returnValues;
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            Debug.Assert(arguments != null);
            // Class, Class_Version, Class_Sequence_Number, Periodicity
            // 0x04, 0x01, 0x00, (0x01 -> 0x0A)
            Debug.Assert(arguments.Length == 4);

            ApplicationDatas returnedDatas = new ApplicationDatas();

            // Debug-only asserts guard this read. In release builds, a missing or non-byte
            // arguments[3] throws.
            byte periodicity = (byte) arguments[3];

            returnedDatas.Datas = new byte[] {periodicity};
            returnedDatas.Success = true;
            return returnedDatas;
        }
    }
}
