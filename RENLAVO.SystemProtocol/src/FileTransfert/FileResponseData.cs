/*
 * Holds one step's decoded reply: a success flag fixed at construction, an error object that
 * DecodeResponse reads on failure, and the values it appends after true on success.
 */
namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    class FileResponseData
    {
        private readonly bool success;

        public FileResponseData(bool success)
        {
            this.success = success;
        }

        public bool Success
        {
            get { return this.success; }
        }

        public object ErrorObject
        {
            get;
            set;
        }

        public object[] Data
        {
            get;
            private set;
        }

        public void SetData(params object[] data)
        {
            this.Data = data;
        }
    }
}
