/*
 * Encodes sub-code 0, the first step of DownloadFile's transfer, and decodes the session number
 * the device returns. FileRequest frames the request from GetEncodedData, and calls GetDecodedData
 * only after checking the sub-code, a success code and a reply of at least twelve bytes.
 */
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    class BeginDownload : FileRequest
    {
        public const byte FILETRANSFERT_SUBCODE = 0;
        private const int MINIMUM_RESPONSE_LENGTH = 12;// InitialLength + 8 + 1 +1 pour le code de réponse +2 pour le numéro de session
        private const int MINIMUM_ARGUMENTS_LENGTH = 7;
        public const string REQUEST_ID = "BeginDownload";

        public BeginDownload(IKernel kernel,
            SystemProtocol ownerProtocol)
            : base("BeginDownload", kernel, ownerProtocol, FILETRANSFERT_SUBCODE, MINIMUM_ARGUMENTS_LENGTH, MINIMUM_RESPONSE_LENGTH)
        {
        }

        protected override FileRequestData GetEncodedData(params object[] arguments)
        {
            byte destinationAddress = (byte)arguments[0];
            string actionId = (string)arguments[1];
            // DownloadPacket and EndDownload later call GetOpenedSocket and GetCloseSocket with
            // this same actionId.
            byte socketId = systemProtocol.socketIdManagement.OpenSocket( actionId, false);
            byte portId = (byte)arguments[2];
            byte dataFormat = (byte)arguments[3];
            byte referenceMode = (byte)arguments[4];
            byte directoryNumber = (byte)arguments[5];
            byte fileNumber = (byte)arguments[6];
            FileRequestData data = new FileRequestData(destinationAddress, systemProtocol.currentAddress, socketId, portId);
            data.SetData(dataFormat, referenceMode, directoryNumber, fileNumber);
            return data;
        }

        protected override FileResponseData GetDecodedData(byte[] response)
        {
            FileResponseData data = new FileResponseData(true);
            // Big-endian bytes 10 and 11: 0x01, 0x2C yield session 300, which DownloadFile then
            // passes to every packet and to the end step.
            ushort sessionNumber = FileRequest.FromByteTo16(response[10], response[11]);
            data.SetData(sessionNumber);
            return data;
        }
    }
}
