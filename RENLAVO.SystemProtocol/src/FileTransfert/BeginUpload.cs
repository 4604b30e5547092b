/*
 * Encodes sub-code 3, the first step of UploadFile's transfer, and decodes two 16-bit values from
 * the reply: the session number, and a count that UploadFile uses as the byte size of the file it
 * receives. FileRequest calls GetDecodedData only once the reply carries a success code and at
 * least fourteen bytes, so bytes 10 to 13 always exist here.
 */
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    class BeginUpload : FileRequest
    {
        public const byte FILETRANSFERT_SUBCODE = 3;
        private const int MINIMUM_RESPONSE_LENGTH = 14;// InitialLength + 8 + 1 +3 pour les codes de réponse retour +2 pour le numéro de session
        private const int MINIMUM_ARGUMENTS_LENGTH = 8;
        public const string REQUEST_ID = "BeginUpload";
        public BeginUpload(IKernel kernel,
            SystemProtocol ownerProtocol)
            : base("BeginUpload", kernel, ownerProtocol, FILETRANSFERT_SUBCODE,
                    MINIMUM_ARGUMENTS_LENGTH, MINIMUM_RESPONSE_LENGTH)
        {
        }

        protected override FileRequestData GetEncodedData(params object[] arguments)
        {
            byte destinationAddress = (byte)arguments[0];
            string actionId = (string)arguments[1];
            byte socketId = systemProtocol.socketIdManagement.OpenSocket( actionId, false);
            byte portId = (byte)arguments[2];
            byte dataFormat = (byte)arguments[3];
            byte referenceMode = (byte)arguments[4];
            byte directoryNumber = (byte)arguments[5];
            byte fileNumber = (byte)arguments[6];
            // UploadFile fills this slot with its capped maxBufferSize, which is sent high byte
            // first after the four one-byte fields.
            byte[] filterModeInBytes = FileRequest.From16ToBytes((ushort)arguments[7]);
            FileRequestData data = new FileRequestData(destinationAddress, systemProtocol.currentAddress, socketId, portId);
            data.SetData(dataFormat, referenceMode, directoryNumber, fileNumber, filterModeInBytes[0], filterModeInBytes[1]);
            return data;
        }

        protected override FileResponseData GetDecodedData(byte[] response)
        {
            FileResponseData data = new FileResponseData(true);
            ushort sessionNumber = FileRequest.FromByteTo16(response[10], response[11]);
            // Bytes 12 and 13 are read high byte first: 0x00, 0x64 give 100.
            ushort PacketNumber = FileRequest.FromByteTo16(response[12], response[13]);
            data.SetData(sessionNumber, PacketNumber);
            return data;
        }
    }
}
