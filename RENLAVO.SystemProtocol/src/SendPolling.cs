/*
 * Background loop that keeps running the Polling request and routes what it returns to the one
 * IOCTransactionWrapper registered through SetCurrentRequest. A result whose first element is 0
 * carries a response frame for that wrapper. A null result means polling failed, so the pending
 * wrapper is told of the error, the protocol enters timeout and the loop stops. The pending
 * request is not cleared after delivery; the next SetCurrentRequest replaces it.
 */
using System;
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using RENLAVO.SystemProtocol.Requests.Connection;
using ArchitectureLayer.Services;

namespace RENLAVO.SystemProtocol.Requests
{
    class SendPolling : AsynchronousServiceLoop
    {
        #region fields
        public const String SERVICE_ID = "IocPolling";

        /// <summary>
        /// Each wrapper sets this before it sends, so only the most recent request receives polling
        /// results.
        /// </summary>
        IOCTransactionWrapper pendingTransaction;
        Polling polling;
        SystemProtocol systemProtocol;

        byte destinationAdd;
        byte sourceAdd;

        #endregion fields

        #region constructors
        public SendPolling(IKernel kernel, SystemProtocol serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            polling = new Polling(kernel, serviceOwner);
            systemProtocol = serviceOwner;
        }
        #endregion constructors

        #region methods
        public override bool BeforeRun(params object[] arguments)
        {
            Debug.Assert(polling != null);
            destinationAdd = (byte)arguments[0];
            sourceAdd = (byte)arguments[1];
            return true;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return new object[] { };
        }

        protected override void DoOneStep()
        {
            // Each poll uses a new transaction id and the addresses given to BeforeRun.
            object[] toRet = polling.Execute(new object[] { destinationAdd, sourceAdd, systemProtocol.GetCurrentTransactionId(), systemProtocol.GetHeaderVersionSize() });

            if (toRet != null)
            {
                if (toRet.Length != 0)
                {
                    // The first element must be a boxed int for this cast to succeed.
                    switch ((int)toRet[0])
                    {
                        // Code 0: the second element is the response frame, which wakes the
                        // waiting wrapper.
                        case 0:
                            byte[] response = (byte[])toRet[1];
                            if( pendingTransaction != null )
                                pendingTransaction.NotifyOnResponse(response);
                            else
                                Debug.WriteLine("SendPolling : No pending transaction.");
                            break;

                        // Codes other than 0 are only logged and no wrapper is notified, so the
                        // pending wrapper waits until its timeout.
                        case 1:
                            Debug.WriteLine("Communication : case 1.");
                            break;

                        default:
                            Debug.WriteLine("Communication : default case.");
                            break;
                    }
                }
            }
            else
            {
                if( pendingTransaction != null )
                    pendingTransaction.NotifyOnError();
                // Entering timeout makes later wrappers return null without sending until
                // OnConnected clears it.
                systemProtocol.OnTimeoutChange(true);
                Stop();
            }
        }

        public void SetCurrentRequest(IOCTransactionWrapper currentTransaction)
        {
            // Wrappers call this only after passing the protocol's request gate and while
            // connected.
            lock (this)
            {
                pendingTransaction = currentTransaction;
            }
        }
        #endregion methods

        #region delegates
        private delegate object[] ExecuteRequest();
        #endregion delegates
    }
}
