namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    /// <summary>
    /// Holds one outgoing slice together with the flag saying it is the final one.
    /// </summary>
    class DownloadPacketData
    {
        private readonly bool lastPacketReached;
        private readonly byte[] buffer;

        /// <summary>
        /// constructeur
        /// </summary>
        /// <param name="lastPacketReached"></param>
        /// <param name="buffer"></param>
        public DownloadPacketData(bool lastPacketReached, byte[] buffer)
        {
            this.lastPacketReached = lastPacketReached;
            this.buffer = buffer;
        }
        /// <summary>
        /// propriété retournant si le dernier packet à été atteint
        /// </summary>
        public bool LastPacketReached
        {
            get { return this.lastPacketReached; }
        }
        /// <summary>
        /// buffer de donnée encodé pret à l'envoi
        /// </summary>
        public byte[] Buffer
        {
            get { return this.buffer; }
        }
    }
}
