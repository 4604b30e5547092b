/*
 * Encodes sub-code 5, the closing step of UploadFile's transfer. Its four-byte payload holds the
 * session number and the last requested sequence number, each high byte first, so the frame is 9 +
 * 4 = 13 bytes. Reply bytes 10 and 11 are decoded high byte first as the sequence number the
 * device echoes, which UploadFile must find equal to its own count.
 */
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    class EndUpload : FileRequest
    {
        public const byte FILETRANSFERT_SUBCODE = 5;
        private const int MINIMUM_RESPONSE_LENGTH = 12;// InitialLength + 8 + 1 +1 pour le code de réponse +2 pour le numéro de session
        private const int MINIMUM_ARGUMENTS_LENGTH = 5;
        public const string REQUEST_ID = "EndUpload";

        public EndUpload(IKernel kernel,
            SystemProtocol ownerProtocol)
            : base("EndUpload", kernel, ownerProtocol, FILETRANSFERT_SUBCODE,
                    MINIMUM_ARGUMENTS_LENGTH, MINIMUM_RESPONSE_LENGTH)
        {
        }

        protected override FileRequestData GetEncodedData(params object[] arguments)
        {
            byte destinationAddress = (byte)arguments[0];
            string actionId = (string)arguments[1];
            // Takes the same actionId that BeginUpload passed to OpenSocket.
            byte socketId = systemProtocol.socketIdManagement.GetCloseSocket(actionId);
            byte portId = (byte)arguments[2];
            ushort sessionNumber = (ushort)arguments[3];
            byte[] sessionNumberArray = FileRequest.From16ToBytes(sessionNumber);
            ushort lastSequenceNumber = (ushort)arguments[4];
            byte[] lastSequenceNumberArray = FileRequest.From16ToBytes(lastSequenceNumber);
            FileRequestData data = new FileRequestData(destinationAddress, systemProtocol.currentAddress, socketId, portId);
            data.SetData(sessionNumberArray[0], sessionNumberArray[1], lastSequenceNumberArray[0], lastSequenceNumberArray[1]);
            return data;
        }

        protected override FileResponseData GetDecodedData(byte[] response)
        {
            FileResponseData data = new FileResponseData(true);
            // Example: reply bytes 0x00, 0x03 decode to 3, matching an upload whose last request
            // used sequence 3.
            ushort lastSequenceNumber = FileRequest.FromByteTo16(response[10], response[11]);
            data.SetData(lastSequenceNumber);
            return data;
        }
    }
}
