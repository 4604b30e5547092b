using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    /// <summary>
    /// Classe de base pour tous les requetes de transfert de fichiers
    /// </summary>
    abstract class TransfertFile : Request
    {
        public const string UNKNOWN_ERROR="Unknwon error";
        #region Attributes
        protected readonly SendPolling pollingLoop;
        protected readonly SystemProtocol systemProtocol;
        IOCTransactionWrapper beginTranfertWrapper;
        IOCTransactionWrapper endTranfertWrapper;
        IOCTransactionWrapper transfertPacketWrapper;
        #endregion
        #region Methods
        /// <summary>
        /// constructeur
        /// </summary>
        /// <param name="requestId"></param>
        /// <param name="ownerProtocol"></param>
        /// <param name="kernel"></param>
        /// <param name="pollingLoop"></param>
        protected TransfertFile(string requestId, SystemProtocol ownerProtocol, IKernel kernel, SendPolling pollingLoop)
            : base(requestId, ownerProtocol, kernel)
        {
            this.systemProtocol = ownerProtocol;
            this.pollingLoop = pollingLoop;
        }
        /// <summary>
        /// Getter pour obtenir le wrapper de début de transfert
        /// </summary>
        /// <returns></returns>
        protected IOCTransactionWrapper GetBeginTransfertIOCWrapper()
        {
            // Each wrapper is created once per instance and reused for every later transfer made
            // with that instance.
            if (beginTranfertWrapper == null)
            {
                IOCTransaction tr = InstantiateBeginTranfertTransaction();
                beginTranfertWrapper = GetIOCWrapper(tr);
            }
            return beginTranfertWrapper;
        }
        /// <summary>
        /// Getter pour obtenir le wrapper des packets de transfert
        /// </summary>
        /// <returns></returns>
        protected IOCTransactionWrapper GetTransfertPacketIOCWrapper()
        {
            if (transfertPacketWrapper == null)
            {
                IOCTransaction tr = InstantiateTranfertPacketTransaction();
                transfertPacketWrapper = GetIOCWrapper(tr);
            }
            return transfertPacketWrapper;
        }
        /// <summary>
        /// Getter pour obtenir le wrapper de fin de transfert
        /// </summary>
        /// <returns></returns>
        protected IOCTransactionWrapper GetEndTransfertIOCWrapper()
        {
            if (endTranfertWrapper == null)
            {
                IOCTransaction tr = InstantiateEndTranfertTransaction();
                endTranfertWrapper = GetIOCWrapper(tr);
            }
            return endTranfertWrapper;
        }
        /// <summary>
        /// retourne le wrapper correspondant à la transaction
        /// </summary>
        /// <param name="transaction"></param>
        /// <returns></returns>
        protected IOCTransactionWrapper GetIOCWrapper(IOCTransaction transaction)
        {
            // The wrapper takes the transaction's own id, so each step is sent and polled under
            // its own request id.
            return new IOCTransactionWrapper(transaction, pollingLoop,
                 transaction.Id, systemProtocol, kernel);
        }
        #endregion
        #region Abstract Method
        /// <summary>
        /// classe fille devant retourner la requête de début de transfert
        /// </summary>
        /// <returns></returns>
        protected abstract IOCTransaction InstantiateBeginTranfertTransaction();
        /// <summary>
        /// classe fille devant retourner la requête de packet de transfert
        /// </summary>
        /// <returns></returns>
        protected abstract IOCTransaction InstantiateTranfertPacketTransaction();
        /// <summary>
        /// classe fille devant retourner la requête de fin de transfert
        /// </summary>
        /// <returns></returns>
        protected abstract IOCTransaction InstantiateEndTranfertTransaction();
        #endregion

        /// <summary>
        /// A file transfer only runs Execute, through its begin, packet and end transactions; it has
        /// no frame of its own.
        /// </summary>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            throw new System.NotSupportedException();
        }

        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            throw new System.NotSupportedException();
        }
    }
}
