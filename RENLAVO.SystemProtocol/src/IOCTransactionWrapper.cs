/*
 * Runs an IOCTransaction as a blocking call over the polling loop. It takes the protocol's request
 * gate, registers itself as the polling loop's pending request and lets the embedded transaction
 * send. It then waits until the polling thread delivers a response or an error through
 * NotifyOnResponse or NotifyOnError. A response is decoded by the embedded transaction. When no
 * response arrives and the protocol is still connected, the protocol is switched into timeout, and
 * from then on wrappers return null without sending.
 */
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using RENLAVO.SystemProtocol.Requests.Connection;
using System.Threading;

namespace RENLAVO.SystemProtocol.Requests
{
    class IOCTransactionWrapper : Request
    {
        #region fields
        //Must be 30 secondes because the board reset the connection after 29-30 secondes.
        const int TIME_OUT = 30000;

        /// <summary>
        /// Written by the polling thread before the event is set; Execute reads it and clears it
        /// after the wait.
        /// </summary>
        byte[] currentResponse;
        int responseTimeout = TIME_OUT;

        /// <summary>
        /// Manual reset, so the event stays signalled until Execute resets it in its finally block.
        /// </summary>
        readonly ManualResetEvent responseReceived;

        readonly SendPolling pollingLoop;
        readonly IOCTransaction embeddedTransaction;
        readonly SystemProtocol systemProtocol;
        #endregion fields

        #region constructors
        public IOCTransactionWrapper(IOCTransaction embeddedTransaction, SendPolling pollingLoop, string requestId, SystemProtocol owner, IKernel kernel)
            : base(requestId, owner, kernel)
        {
            this.pollingLoop = pollingLoop;
            this.embeddedTransaction = embeddedTransaction;
            this.currentResponse = null;
            this.responseReceived = new ManualResetEvent(false);
            this.systemProtocol = owner;
        }

        public IOCTransactionWrapper(IOCTransaction embeddedTransaction, SendPolling pollingLoop, string requestId, SystemProtocol owner, IKernel kernel, int responseTimeout)
            : this(embeddedTransaction, pollingLoop, requestId, owner, kernel)
        {
            this.responseTimeout = responseTimeout;
        }
        #endregion constructors

        #region methods
        /// <summary>
        /// Called from the polling loop when a frame arrives for the pending request; it wakes the
        /// waiting Execute.
        /// </summary>
        public void NotifyOnResponse(byte[] response)
        {
            currentResponse = response;
            responseReceived.Set();
        }

        /// <summary>
        /// Leaves no response, so the waiting Execute treats the run as failed.
        /// </summary>
        public void NotifyOnError()
        {
            currentResponse = null;
            responseReceived.Set();
        }

        public override object[] Execute(params object[] arguments)
        {
            object[] toRet = null;

            // Once the protocol is flagged as timed out, no frame is sent and the result stays
            // null.
            if(!systemProtocol.IsOnTimeout())
            {
                bool responseOk = false;

                try
                {
                    // Blocks until the previous request releases the gate; the finally block
                    // always releases it.
                    systemProtocol.StartIOCRequest();

                    if (systemProtocol.IsConnected())
                    {
                        pollingLoop.SetCurrentRequest(this);

                        toRet = embeddedTransaction.Execute(arguments);

                        // Only a null or empty result means a reply is awaited. Any other result
                        // leaves responseOk false, so the run falls into the failure branch below.
                        if ((toRet == null) || (toRet.Length == 0))
                        {
                            responseOk = responseReceived.WaitOne(responseTimeout, false);
                        }

                        if ((responseOk) && (currentResponse != null))
                        {
                            toRet = embeddedTransaction.DecodeFromNativeFormat(currentResponse);
                            currentResponse = null;
                        }
                        else if (embeddedTransaction.Id != "disconnection")
                        {
                            // A disconnection that gets no reply keeps the embedded result instead
                            // of being forced to null.
                            toRet = null;
                            Debug.WriteLine(" *-*-*-*- Failed for request " + embeddedTransaction.Id);
                        }
                    }
                }
                finally
                {
                    // Clears the signal so the next run waits for its own notification.
                    responseReceived.Reset();

                    systemProtocol.FinishIOCRequest();
                }

                if (systemProtocol.IsConnected() && (toRet == null))
                {
                    System.Diagnostics.Debug.WriteLine("!!! Request: timeout !!!" + embeddedTransaction.Id);
                    System.Diagnostics.Debug.Flush();

                    // Enters timeout only once; OnConnected clears it again.
                    if (!systemProtocol.IsAlReadyInTimeOut())
                    {
                        systemProtocol.OnTimeoutChange(true);
                    }
                }
            }
            else if( systemProtocol.IsConnected() && embeddedTransaction.Id == "disconnection" )
            {
                // While the protocol is in timeout, a disconnection does not send a frame; it
                // tears down the local connection state directly.
                systemProtocol.OnDisconnected();
            }
            return toRet;
        }

        /// <summary>
        /// This wrapper only runs Execute; the embedded transaction encodes and decodes the frames.
        /// </summary>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            throw new System.NotSupportedException();
        }

        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            throw new System.NotSupportedException();
        }
        #endregion methods
    }
}
