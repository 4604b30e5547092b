/*
 * Implements device service 172, code 6, which lists the modules of a system. It sends one zero
 * byte on a newly opened socket. The reply holds a leading byte, a return code, a module count N,
 * and then N five-byte descriptors. Each descriptor becomes a three-element array: its first byte,
 * its second byte, and a three-byte array. The result is the return code followed by those arrays.
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    internal class GetSystemEnumeration : MessagingRequest
    {
        public const string REQUEST_ID = "GetSystemEnumeration";
        public const int DEVICE_SERVICE_ID = 172;
        public const int DEVICE_SERVICE_CODE = 6;

        public GetSystemEnumeration(IKernel kernel, Protocol owner, IOCTransactionWrapper messagingWrapper)
           : base(kernel, REQUEST_ID, owner, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas appDatas = new ApplicationDatas {Success = false, ErrorMessage = "Bad result size"};

            // At least three bytes are needed before the return code is read. A two-byte reply,
            // even one carrying an error code, keeps "Bad result size".
            if (messagingBytes.Length > 2)
            {
                byte returnCode = messagingBytes[1];

                if (returnCode == 0)
                {
                    byte numberOfModules = messagingBytes[2];
                    // The length must be exactly 3 + 5N. For N = 2 that is 13 bytes, with
                    // descriptors at offsets 3 and 8. A mismatch leaves Success false and sets no
                    // ErrorCode, so the caller gets "Bad result size".
                    if (messagingBytes.Length == (numberOfModules*5 + 3))
                    {
                        // Slot 0 holds the return code and slots 1 to N hold the descriptors. N =
                        // 0 with a three-byte reply yields just the return code.
                        object[] returnedValues = new object[numberOfModules + 1];
                        returnedValues[0] = returnCode;

                        byte curIndex = 3; // début du premier descriptif de module
                        for (int i = 0; i < numberOfModules; i++)
                        {
                            // The first descriptor starts at offset 3, after the leading byte, the
                            // return code and the count.
                            int curOffset = i*5 + curIndex;

                            // Retourne un tableau de 3 éléments
                            // 0 -> ObjectType (SocketMonitoring ou SocketMessaging)
                            // 1 -> Numéro du module
                            // 2 -> Tableau de 3 octets

                            object[] curElem = new object[3];
                            curElem[0] = messagingBytes[curOffset];
                            curElem[1] = messagingBytes[curOffset + 1];

                            // Parcours des 3 octets
                            byte[] moduleId = new byte[3];
                            // Copies bytes offset+2 to offset+4 into the descriptor's three-byte
                            // array.
                            for (int j = 0; j < 3; j++)
                            {
                                moduleId[j] = messagingBytes[curOffset + 2 + j];
                            }
                            curElem[2] = moduleId;

                            returnedValues[i + 1] = curElem;
                        }

                        appDatas.Objects = returnedValues;
                        appDatas.Success = true;
                    }
                }
                else
                {
                    // S'il existe un code d'erreur
                    appDatas.ErrorCode = returnCode;
                }
            }
            return appDatas;
        }

        public static UInt16 _GetWord(byte firstByte, byte secondByte)
        {
            return (UInt16) ((firstByte << 8) | secondByte);
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            ApplicationDatas appDatas = new ApplicationDatas {Success = false, ErrorMessage = "Not enough arguments"};

            // Exactly three arguments are expected, which are the ones Execute reads. The payload
            // is a single zero byte.
            if (arguments.Length == 3)
            {
                // On fabrique la trame complete
                appDatas.Success = true;
                appDatas.Datas = new byte[1]; // Le code 0                            
            }
            return appDatas;
        }
    }
}
