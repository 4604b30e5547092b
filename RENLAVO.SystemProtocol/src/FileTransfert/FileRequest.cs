/*
 * Shared framing for every file transfer step. A subclass supplies its sub-code, its argument and
 * reply minimums, a GetEncodedData that gathers header fields and payload, and a GetDecodedData
 * that reads its values from the reply. EncodeInNativeFormat builds the frame under service 0x04
 * with the sub-code and appends the payload at offset 9. DecodeResponse checks reply byte 8
 * against the sub-code and byte 9 against the success and fail codes before handing the reply to
 * the subclass. Results come back as [true, values...] or [false, error], which the TransfertFile
 * subclasses read stage by stage.
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    /// <summary>
    /// Classe de base pour toutes les requêtes de transfert de fichier ( encodage / décodage, vérifications des codes et longueur des réponses etc...)
    /// </summary>
    abstract class FileRequest : IOCTransaction
    {
        #region Attributes
        private readonly int minimumResponseLength;
        private readonly int minimumArgumentsLength;
        private readonly byte subCode;
        /// <summary>
        /// Service id written into every file transfer frame and returned by GetServiceId.
        /// </summary>
        private const byte SERVICE_ID = 0x04;
        // Codes des opérations de file transfer
        protected const byte MASK_CLOSESOCKET_NO = 0x40;
        protected const byte MASK_CLOSESOCKET_YES = 0xBF;
        protected const byte MASK_OPENSOCKET_NO = 0x80;
        protected const byte MASK_OPENSOCKET_YES = 0x7F;
        protected const byte RESPONSE_CODE_FAIL = 0xFD;
        protected const byte RESPONSE_CODE_SUCCESS = 0xFE;
        #endregion
        #region Methods
        /// <summary>
        /// constructeur
        /// </summary>
        /// <param name="id"></param>
        /// <param name="kernel"></param>
        /// <param name="ownerProtocol"></param>
        /// <param name="subCode"></param>
        /// <param name="minimumArgumentsLength"></param>
        /// <param name="minimumResponseLength"></param>
        protected FileRequest(string id, IKernel kernel,
            SystemProtocol ownerProtocol, byte subCode, int minimumArgumentsLength, int minimumResponseLength)
            : base(id, kernel, ownerProtocol)
        {
            this.minimumResponseLength = minimumResponseLength;
            this.minimumArgumentsLength = minimumArgumentsLength;
            this.subCode = subCode;
        }
        /// <summary>
        /// utility for debugging purposes
        /// </summary>
        /// <param name="arrayToPrint"></param>
        /// <returns></returns>
        public static String PrintArray(System.Collections.IEnumerable arrayToPrint)
        {
            // A null input gives an empty string rather than brackets.
            string stringArray = "";
            if (arrayToPrint != null)
            {
                stringArray += "[";
                foreach (object item in arrayToPrint)
                {
                    // The opening bracket alone has length 1, so a separator goes before every
                    // item except the first. If the first item is an empty string, the length
                    // stays at 1 and no separator follows it.
                    if (stringArray.Length > 1)
                    {
                        stringArray += ";";
                    }
                    // Strings are tested first because they are also IEnumerable and would
                    // otherwise print as bracketed characters.
                    if (item is string)
                    {
                        stringArray += (string)item;
                    }
                    else if (typeof(System.Collections.IEnumerable).IsInstanceOfType(item))
                    {
                        stringArray += PrintArray((System.Collections.IEnumerable)item);
                    }
                    else
                    {
                        stringArray += (item == null) ? "null" : item.ToString();
                    }
                }
                stringArray += "]";
            }
            return stringArray;
        }
        /// <summary>
        /// décode la réponse de la requête
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        protected sealed override object[] DecodeResponse(byte[] response)
        {
            object[] returnsArray;

            bool success = true;
            object errorObject = null;
            FileResponseData responseData = null;
            // A reply carrying another sub-code is rejected before its return code is read.
            byte commandCode = response[8];
            if (commandCode != subCode)
            {
                success = false;
                errorObject = UNEXPECTED_SERVICE_RESPONSE;
            }
            if (success)
            {
                // Reply byte 9 is 0xFE for success or 0xFD for failure; any other value is treated
                // as an unexpected response.
                byte returnCode = response[9];
                switch (returnCode)
                {
                    case RESPONSE_CODE_SUCCESS:
                        {
                            // The subclass minimum protects its fixed reads: BeginUpload reads
                            // bytes 10 to 13 and so needs 14 bytes.
                            if (response.Length < minimumResponseLength)
                            {
                                success = false;
                                errorObject = UNEXPECTED_SERVICE_RESPONSE;
                            }
                            else
                            {
                                responseData = GetDecodedData(response);
                                // The subclass can still turn success into failure, although every
                                // subclass shown constructs its data with true.
                                success = responseData.Success;
                                if (!success)
                                {
                                    errorObject = responseData.ErrorObject;
                                }
                            }
                            break;
                        }
                    case RESPONSE_CODE_FAIL:
                        {
                            success = false;
                            // On failure, the error object is the 16-bit code in bytes 10 and 11,
                            // boxed as a ushort: 0x00, 0x07 gives 7.
                            errorObject = FileRequest.FromByteTo16(response[10], response[11]);
                            break;
                        }
                    default:
                        {
                            success = false;
                            errorObject = UNEXPECTED_SERVICE_RESPONSE;
                            break;
                        }
                }
            }
            if (success)
            {
                // Example: BeginUpload data of session 5 and count 100 become [true, 5, 100]; null
                // data leaves just [true].
                int returnArrayLength = 1;//for item success
                // responseData is non-null here because success can only still be true after the
                // success branch, which sets it.
                object[] responseObjectToAdd = responseData.Data;
                if (responseObjectToAdd != null)
                {
                    returnArrayLength += responseObjectToAdd.Length;
                }
                returnsArray = new object[returnArrayLength];
                returnsArray[0] = true;
                if (responseObjectToAdd != null)
                {
                    responseObjectToAdd.CopyTo(returnsArray, 1);
                }
            }
            else
            {
                returnsArray = new object[2] { false, errorObject };
            }
            return returnsArray;
        }
        /// <summary>
        /// encode la requête ( encapsulation dans un message IOC )
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public sealed override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            // Only checked in debug builds.
            System.Diagnostics.Debug.Assert(arguments.Length >= minimumArgumentsLength, "File transfert request : not enough arguments");
            FileRequestData encodedData = GetEncodedData(arguments);
            byte transactionId = systemProtocol.GetCurrentTransactionId();
            byte headerVersionSize = systemProtocol.GetHeaderVersionSize();
            byte[] data = encodedData.Data;
            // Nine header bytes precede the payload, so 6 payload bytes give a 15-byte frame.
            int length = 9;
            if (data != null)
            {
                length += data.Length;
            }
            byte[] request = new byte[length];
            IOCTransaction.FILL_REQUEST(request, encodedData.DestinationAddress, encodedData.SourceAddress,
                FileRequest.SERVICE_ID, encodedData.SocketId, transactionId, headerVersionSize, encodedData.PortId,
                new byte[] { subCode });
            if (data != null)
            {
                data.CopyTo(request, 9);
            }
            // Byte 6 holds the total frame length and is written after FILL_REQUEST; the byte cast
            // keeps only the low eight bits.
            request[6] = (byte)(length);
            return request;
        }
        /// <summary>
        /// retourne la longueur minimale de réponse attendue
        /// </summary>
        /// <returns></returns>
        protected sealed override int GetMinimumLengthResponse()
        {
            // Ten bytes cover bytes 8 and 9, which DecodeResponse reads before any subclass
            // minimum is checked.
            return 10;
        }
        /// <summary>
        /// retourne l'id du service de la requête
        /// </summary>
        /// <returns></returns>
        protected sealed override byte GetServiceId()
        {
            return FileRequest.SERVICE_ID;
        }
        /// <summary>
        /// méthode devant retourner les informations nécessaire à faire une requête de transfert de fichier
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected abstract FileRequestData GetEncodedData(params object[] arguments);
        /// <summary>
        /// méthode devant retourner les données à envoyer à l'application ( à la fin ) pour une requête de transfert de fichier
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        protected abstract FileResponseData GetDecodedData(byte[] response);
        #region Utilties methods
        /// <summary>
        /// convert 2 bytes in integer 16
        /// </summary>
        /// <param name="byte0"></param>
        /// <param name="byte1"></param>
        /// <returns></returns>
        protected static ushort FromByteTo16(byte byte0, byte byte1)
        {
            // High byte first: 0x01, 0x2C gives 1*256 + 44 = 300. The largest input, 0xFF, 0xFF,
            // gives 65535, so there is no overflow.
            ushort returnValue = byte0;
            returnValue *= 256;
            returnValue += byte1;
            return returnValue;
        }
        /// <summary>
        /// convert a number in 2 bytes
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        protected static byte[] From16ToBytes(ushort input)
        {
            byte[] returnArray = new byte[2];
            // Inverse of FromByteTo16: 300 becomes [0x01, 0x2C].
            returnArray[0] = (byte)((input & 0xFF00) >> 8);
            returnArray[1] = (byte)(input & 0xFF);
            return returnArray;
        }
        #endregion
        #endregion
    }
}
