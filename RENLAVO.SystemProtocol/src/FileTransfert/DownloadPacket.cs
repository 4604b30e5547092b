/*
 * Encodes sub-code 1, one chunk of DownloadFile's transfer, and decodes the one-byte flag the
 * device replies with. The payload is the session number, the sequence number and the chunk
 * length, each two bytes high byte first, followed by the chunk bytes themselves.
 */
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    class DownloadPacket : FileRequest
    {
        public const byte FILETRANSFERT_SUBCODE = 1;
        private const int MINIMUM_RESPONSE_LENGTH = 11;// InitialLength + 8 + 1 +1 pour le code de réponse retour 
        private const int MINIMUM_ARGUMENTS_LENGTH = 5;
        public const string REQUEST_ID = "DownloadPacket";
        /// <summary>
        /// constructeur
        /// </summary>
        /// <param name="kernel"></param>
        /// <param name="ownerProtocol"></param>
        public DownloadPacket(IKernel kernel,
            SystemProtocol ownerProtocol)
            : base("DownloadPacket", kernel, ownerProtocol, FILETRANSFERT_SUBCODE,
                    MINIMUM_ARGUMENTS_LENGTH, MINIMUM_RESPONSE_LENGTH)
        {
        }
        /// <summary>
        /// retourne les informations nécessaires à l'entête de la requête
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected override FileRequestData GetEncodedData(params object[] arguments)
        {
            // Five arguments send an empty chunk, and a sixth carries the chunk bytes; FileRequest
            // asserts at least five.
            System.Diagnostics.Debug.Assert(arguments.Length <= 6);
            // retrieve Request parameters
            byte destinationAddress = (byte)arguments[0];
            string actionId = (string)arguments[1];
            // The socket is looked up by the actionId that BeginDownload passed to OpenSocket.
            byte socketId = systemProtocol.socketIdManagement.GetOpenedSocket(actionId);
            byte portId = (byte)arguments[2];
            ushort sessionNumber = (ushort)arguments[3];
            byte[] sessionNumberArray = FileRequest.From16ToBytes(sessionNumber);
            ushort sequenceNumber = (ushort)arguments[4];
            byte[] sequenceNumberArray = FileRequest.From16ToBytes(sequenceNumber);
            byte[] downloadData = new byte[0];
            ushort downloadDataLength = 0;
            if (arguments.Length == 6)
            {
                downloadData = (byte[])arguments[5];
                downloadDataLength = (ushort)downloadData.Length;
            }
            byte[] downloadDataLengthArray = FileRequest.From16ToBytes(downloadDataLength);
            //Construction of FileRequestData
            FileRequestData data = new FileRequestData(destinationAddress, systemProtocol.currentAddress, socketId, portId);
            // Example: session 300, sequence 2 and a 49-byte chunk give 0x01 0x2C 0x00 0x02 0x00
            // 0x31 followed by the 49 bytes, so the frame is 9 + 6 + 49 = 64 bytes long.
            data.SetData(sessionNumberArray[0], sessionNumberArray[1], 
                        sequenceNumberArray[0], sequenceNumberArray[1],
                        downloadDataLengthArray[0], downloadDataLengthArray[1]);
            // An empty chunk adds nothing, so a zero length field is the only sign of it.
            if (downloadDataLength > 0)
            {
                data.AddData(downloadData);
            }
            return data;
        }
        /// <summary>
        /// retourne le résultat de la requête
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        protected override FileResponseData GetDecodedData(byte[] response)
        {
            FileResponseData data = new FileResponseData(true);
            // True only when reply byte 10 is 0x00; any other value gives false, which makes
            // DownloadFile resend the same chunk. The eleven-byte minimum guarantees that byte 10
            // is present.
            bool lastPacket = response[10] == 0x00;
            data.SetData(lastPacket);
            return data;
        }
    }
}
