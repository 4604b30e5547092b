/*
 * Implements device service 172, code 3, as a MessagingRequest. GetApplicationDatas turns the
 * fourth caller argument into a two-byte payload, and the base Execute sends it on a socket that
 * GetSocketId opens for the action id. GetApplicationObjects then reads the reply. A reply is
 * accepted only when it is exactly two bytes long. Its second byte is a return code: zero is
 * passed back as the result, and any other value becomes an error code with a message.
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    internal class CloseSystem : MessagingRequest
    {
        public const string REQUEST_ID = "CloseSystem";
        public const int DEVICE_SERVICE_ID = 172;
        public const int DEVICE_SERVICE_CODE = 3;

        public CloseSystem(IKernel kernel, Protocol owner, IOCTransactionWrapper messagingWrapper)
           : base(kernel, REQUEST_ID, owner, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        /// <summary>
        /// Asks the shared socketIdManagement to open a socket for actionId, with true as the
        /// second argument. Every execution of this request therefore opens a socket rather than
        /// reusing one.
        /// </summary>
        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas appDatas = new ApplicationDatas {Success = false, ErrorMessage = "Bad result size"};

            // Only a length of exactly 2 passes. A shorter or longer reply keeps Success false and
            // the "Bad result size" message. Byte 0 is never read; byte 1 is the module's return
            // code.
            if (messagingBytes.Length == 2)
            {
                // Si 0 --> 2 octets => Bad result size
                // 1 octet correspondant au code de retour du module : 0 => Success

                byte returnCode = messagingBytes[1];
                object[] retValues = new object[] { returnCode};

                // MessagingRequest.Execute returns the message only when ErrorCode is -1. Setting
                // ErrorCode here makes the caller receive the numeric code instead of the text
                // chosen below.
                if (returnCode != 0)
                {
                    appDatas.ErrorCode = returnCode;
                    string errorMessage = "";
                    // Code 1 and every value above 5 share the same generic text. For example,
                    // code 4 gives "The device is not compatible."
                    switch (returnCode)
                    {
                        case 1:
                            errorMessage = "An error as occurred.";
                            break;
                        case 2:
                            errorMessage = "The device is compatible but need a factory setting.";
                            break;
                        case 3:
                            errorMessage = "The size of the compatibility data is wrong.";
                            break;
                        case 4:
                            errorMessage = "The device is not compatible.";
                            break;
                        case 5:
                            errorMessage = "The configuration is aborted by the client.";
                            break;
                        default:
                            errorMessage = "An error as occurred.";
                            break;
                    }
                    appDatas.ErrorMessage = errorMessage;
                }
                else
                {
                    // On success Objects holds just the zero return code, boxed as a byte.
                    appDatas.Success = true;
                    appDatas.Objects = retValues;
                }
            }
            return appDatas;
        }

        /// <summary>
        /// Joins two bytes big-endian: the first byte is the high one, so 0x01 and 0x23 give
        /// 0x0123.
        /// </summary>
        public static UInt16 _GetWord(byte firstByte, byte secondByte)
        {
            return (UInt16) ((firstByte << 8) | secondByte);
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            ApplicationDatas appDatas = new ApplicationDatas {Success = false, ErrorMessage = "Not enough arguments"};

            // Requires exactly four arguments: the three that Execute reads, plus arguments[3],
            // which must be a boxed byte or the unboxing cast throws. The payload is a zero byte
            // followed by that value.
            if (arguments.Length == 4)
            {
                // On fabrique la trame complete
                byte successValue = (byte) arguments[3];
                appDatas.Success = true;
                appDatas.Datas = new byte[] { 0, successValue };
            }

            return appDatas;
        }
    }
}
