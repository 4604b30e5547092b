/*
 * Implements device service 9, code 1, which reads a set of non-consecutive positions. The request
 * is a count byte followed by each 16-bit position high byte first. The reply holds a count N, a
 * 32-bit flag word and N 16-bit data words. Each returned element is {bool flag, UInt16 value}, in
 * reply order.
 */
using System;
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    internal class NonConsecutiveRead : MessagingRequest
    {
        public const string REQUEST_ID = "NonConsecutiveRead";
        public const int DEVICE_SERVICE_ID = 9;
        public const int DEVICE_SERVICE_CODE = 1;

        public NonConsecutiveRead(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper)
           : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas appDatas = new ApplicationDatas();
            // Par défaut ...
            appDatas.Success = false;
            // L'erreur devrait toujours être celle ci
            appDatas.ErrorMessage = "Bad result size";

            // Le premier octet contient le nombre d'io commençant au second octet contenu dans messagingBytes
            if (messagingBytes.Length != 0)
            {
                // Au moins 1 octet
                byte numberOfIos = messagingBytes[0];

                // The length must be exactly 5 + 2N: one count byte, four flag bytes and two bytes
                // per io. For N = 3 that is 11 bytes; any other length keeps "Bad result size".
                if (messagingBytes.Length == (numberOfIos*2 + 5))
                {
                    object[] retValues = new object[numberOfIos];

                    // The flag word is assembled big-endian from bytes 1 to 4.
                    uint flag = ((uint)messagingBytes[1] << 24) | ((uint)messagingBytes[2] << 16) | ((uint)messagingBytes[3] << 8) | messagingBytes[4];
                    // On fait un shift à gauche pour mettre les bits dans l'ordre
                    flag <<= (32 - numberOfIos);

                    // j indexes the result array while i walks the data pairs from offset 5.
                    int j = 0;
                    for (int i = 5; i < messagingBytes.Length; i += 2, j++)
                    {
                        object[] curElem = new object[2];
                        // Le flag
                        curElem[0] = ((flag & 0x80000000) != 0);
                        // After the shift, bit 31 holds the flag for the current io. For N = 3 the
                        // shift is 29, so original bit 2 goes to the first io, bit 1 to the second
                        // and bit 0 to the third.
                        flag <<= 1;

                        // Le data
                        curElem[1] = (UInt16)((messagingBytes[i] << 8) | messagingBytes[i + 1]);

                        retValues[j] = curElem;
                    }
                    appDatas.Success = true;
                    appDatas.Objects = retValues;
                }
            }

            return appDatas;
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            Debug.Assert(arguments.Length == 4);
            ApplicationDatas returnedDatas = new ApplicationDatas();

            UInt16[] positions = (UInt16[])arguments[3];

            // The payload is 1 + 2N bytes, with the count truncated to a byte. For example,
            // positions {0x0010, 0x0203} give {2, 0x00, 0x10, 0x02, 0x03}.
            byte[] messagingBytes = new byte[positions.Length * 2 + 1];
            messagingBytes[0] = (byte)positions.Length;

            uint index = 1;

            foreach (UInt16 position in positions)
            {
                messagingBytes[index] = (byte)(((UInt16)position & 0xFF00) >> 8);
                // The pre-increment writes the low byte right after the high byte, and the
                // following index++ moves past the pair to the next one.
                messagingBytes[++index] = (byte)((UInt16)position & 0x00FF);
                index++;
            }

            returnedDatas.Datas = messagingBytes;
            returnedDatas.Success = true;

            return returnedDatas;
        }
    }
}
