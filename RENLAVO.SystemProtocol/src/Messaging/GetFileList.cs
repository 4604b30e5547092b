/*
 * Implements device service 172, code 4, as a MessagingRequest. It sends a single zero byte on a
 * newly opened socket. The reply must be six bytes: the second is a return code, and the last four
 * are single-byte memory figures (module size, firmware size, firmware 1 start, firmware 2 start).
 * On a zero code these five values are returned in that order; otherwise the code becomes the
 * error result.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using System;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    internal class GetFileList : MessagingRequest
    {
        public const string REQUEST_ID = "GetFileList";
        public const int DEVICE_SERVICE_ID = 172;
        public const int DEVICE_SERVICE_CODE = 4;

        public GetFileList(IKernel kernel, Protocol owner, IOCTransactionWrapper messagingWrapper)
           : base(kernel, REQUEST_ID, owner, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        /// <summary>
        /// Opens a socket for the action id with true as the second argument, so a socket is opened
        /// on every execution.
        /// </summary>
        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas appDatas = new ApplicationDatas {Success = false, ErrorMessage = "Bad result size"};

            // Only an exact six-byte reply is parsed; byte 0 is skipped. A reply carrying just an
            // error code would be shorter, so it fails this check and surfaces as "Bad result
            // size" rather than as an error code.
            if (messagingBytes.Length == 6)
            {
                // Si 0 à 6 octets => Bad result size
                // Soit 1 octet contenant un code erreur.
                // Soit 4 octets contenant le détails de la mémoire utilisé. La taille du module, la taille du firmware, les début des firmware1 et firmware2.

                byte returnCode = messagingBytes[1];

                if (returnCode == 0)
                {
                    byte moduleSize = messagingBytes[2];
                    byte firmwareSize = messagingBytes[3];
                    byte firmware1Start = messagingBytes[4];
                    byte firmware2Start = messagingBytes[5];

                    // Callers read these by position: index 0 is the return code and indexes 1 to
                    // 4 are the boxed memory bytes.
                    object[] retValues = new object[] { returnCode, moduleSize, firmwareSize, firmware1Start, firmware2Start };
                    appDatas.Objects = retValues;
                    appDatas.Success = true;
                }
                else
                {
                    // ErrorMessage keeps its default text, but Execute returns this numeric code
                    // instead, because ErrorCode is now set.
                    appDatas.ErrorCode = returnCode;
                }
            }
            return appDatas;
        }

        /// <summary>
        /// Big-endian join of two bytes; for example, 0x12 and 0x34 give 0x1234.
        /// </summary>
        public static UInt16 _GetWord(byte firstByte, byte secondByte)
        {
            return (UInt16) ((firstByte << 8) | secondByte);
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            ApplicationDatas appDatas = new ApplicationDatas {Success = false, ErrorMessage = "Not enough arguments"};

            // Exactly three arguments are expected, which are the address, mode and action id that
            // Execute reads. The request carries no caller data, only one zero byte.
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
