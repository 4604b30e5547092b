using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    /// <summary>
    /// Asks a module whether it is compatible, sending caller bytes and returning the reply code
    /// plus any trailing data.
    /// </summary>
    internal class CheckDeviceCompatibility : MessagingRequest
    {
        public const string REQUEST_ID = "CheckDeviceCompatibility";
        public const int DEVICE_SERVICE_ID = 172;
        public const int DEVICE_SERVICE_CODE = 5;

        public CheckDeviceCompatibility(IKernel kernel, Protocol owner, IOCTransactionWrapper messagingWrapper)
           : base(kernel, REQUEST_ID, owner, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        /// <summary>
        /// Always socket 0; unlike the other system requests, no socket is opened for the action.
        /// </summary>
        protected override byte GetSocketId(string actionId)
        {
            return 0;
        }

        /// <summary>
        /// Replies of two bytes or fewer fail with "Bad result size". The code is read from index 1
        /// and the data length from index 2.
        /// </summary>
        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas appDatas = new ApplicationDatas {Success = false, ErrorMessage = "Bad result size"};

            if (messagingBytes.Length > 2)
            {
                // Si 0 à 2 octets => Bad result size
                // Le premier octet correspond au CompatibleDeviceCode.
                //      Il peut être égal à 0 (COMPATIBLE) ou 1 (FACTORY_SETTING_REQUIRED).
                // Le second octet correspond à la taille des autres données.
                //      Il peut être égal à 0, ce qui signifie qu'il n'y a pas d'autres données.
                //      S'il est différent de 0, il définit le nombre d'octets des données qui suivent.

                byte compatibilityCode = messagingBytes[1];

                // With four or more bytes, the count at index 2 sets how many bytes are copied
                // from index 3. For example, [x, 0, 2, A, B] gives the code 0 and the data {A, B}.
                if (messagingBytes.Length > 3)
                {
                    // Les datas II
                    byte[] datas = new byte[messagingBytes[2]];
                    Array.Copy(messagingBytes, 3, datas, 0, datas.Length);

                    appDatas.Success = true;
                    appDatas.Objects = new object[] {compatibilityCode, datas};
                }
                else
                {
                    // Pas de datas II
                    appDatas.Success = true;
                    // With exactly three bytes there is no trailing data, so the second result
                    // object is null.
                    appDatas.Objects = new object[] {compatibilityCode, null};
                }
            }
            return appDatas;
        }

        /// <summary>
        /// Joins two bytes big-endian, so 0x01 and 0x23 give 0x0123.
        /// </summary>
        public static UInt16 _GetWord(byte firstByte, byte secondByte)
        {
            return (UInt16) ((firstByte << 8) | secondByte);
        }

        /// <summary>
        /// Needs exactly four arguments; the fourth is the byte array to send. Any other count
        /// fails with "Not enough arguments".
        /// </summary>
        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            ApplicationDatas appDatas = new ApplicationDatas {Success = false, ErrorMessage = "Not enough arguments"};

            if (arguments.Length == 4)
            {
                // Les datas II
                byte[] datas = (byte[]) arguments[3];
                // The length must fit in one byte. Above 255, the cast wraps and the frame is
                // sized too small for the copy.
                byte lenData = (byte) datas.Length;

                // On fabrique la trame complete
                byte[] frameToSend = new byte[2 + lenData];
                frameToSend[0] = 0; // Le code destiné à la lecture N+2
                frameToSend[1] = lenData; // La taille des datas
                Array.Copy(datas, 0, frameToSend, 2, datas.Length);

                appDatas.Success = true;
                appDatas.Datas = frameToSend;
            }
            return appDatas;
        }

        /// <summary>
        /// Extraie les octets de poids faible d'un code.
        /// Exemple 0x0123 => 0x23
        /// </summary>
        /// <param name="code">Le code.</param>
        /// <returns></returns>
        public static byte GetLeastSignificantByte(ushort code)
        {
            return (byte) (code & 0xFF);
        }

        /// <summary>
        /// Extraie les octets de poids fort d'un code.
        /// Exemple 0x0123 => 0x01
        /// </summary>
        /// <param name="code">Le code.</param>
        /// <returns></returns>
        public static byte GetMostSignificantByte(ushort code)
        {
            // The shift already leaves only the high byte, so the mask changes nothing.
            byte highByte = (byte) (code >> 8);
            return (byte) (highByte & 0xFF);
        }

    }
}
