/*
 * Carries what one file transfer step needs in its frame: the destination, source, socket and port
 * bytes, fixed at construction, plus a payload that SetData replaces and AddData extends.
 */
namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    class FileRequestData
    {
        private readonly byte destinationAddress;
        private readonly byte sourceAddress;
        private readonly byte socketId;
        private readonly byte portId;

        public FileRequestData(byte destinationAddress, byte sourceAddress, byte socketId, byte portId)
        {
            this.destinationAddress = destinationAddress;
            this.sourceAddress = sourceAddress;
            this.socketId = socketId;
            this.portId = portId;
        }

        public byte DestinationAddress
        {
            get { return this.destinationAddress; }
        }

        public byte SourceAddress
        {
            get { return this.sourceAddress; }
        }

        public byte SocketId
        {
            get { return this.socketId; }
        }

        public byte PortId
        {
            get { return this.portId; }
        }

        public byte[] Data
        {
            get;
            private set;
        }

        /// <summary>
        /// With params, passing an array stores that array itself, while passing separate bytes
        /// stores a new array holding them.
        /// </summary>
        public void SetData(params byte[] data)
        {
            this.Data = data;
        }

        /// <summary>
        /// Appends after any existing payload: six bytes set by SetData plus a 49-byte chunk give a
        /// 55-byte payload, with the first six unchanged. With no payload yet, the result holds
        /// only the new bytes.
        /// </summary>
        public void AddData(params byte[] data)
        {
            int dataLength = 0;
            int initialDataLength = 0;
            if (Data != null)
            {
                initialDataLength = Data.Length;
                dataLength += initialDataLength;
            }
            dataLength += data.Length;
            byte[] tempArray = new byte[dataLength];
            if (Data != null)
            {
                Data.CopyTo(tempArray, 0);
            }
            data.CopyTo(tempArray, initialDataLength);
            this.Data = tempArray;
        }
    }
}
