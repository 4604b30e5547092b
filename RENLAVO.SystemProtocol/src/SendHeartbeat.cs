/*
 * Background loop that sends a heartbeat frame on each step through an IOCTransactionWrapper, so
 * it takes the same request gate and polling slot as any other request. BeforeRun stores the
 * destination and source addresses passed when the service is started. A step whose wrapper
 * returns null stops the loop.
 */
using System;
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using RENLAVO.SystemProtocol.Requests.Connection;
using ArchitectureLayer.Services;

namespace RENLAVO.SystemProtocol.Requests
{
    class SendHeartbeat : AsynchronousServiceLoop
    {
        #region fields
        public const String SERVICE_ID = "IocHeartBeat";

        /// <summary>
        /// Wait for a heartbeat reply, in milliseconds; shorter than the wrapper's default of 30
        /// seconds.
        /// </summary>
        const int TIME_OUT = 10000;

        readonly HeartBeat heartBeat;
        readonly SystemProtocol systemProtocol;

        byte destinationAdd;
        byte sourceAdd;

        bool firstTime = true;

        IOCTransactionWrapper heartBeatTransaction;
        #endregion fields

        #region constructors
        public SendHeartbeat(IKernel kernel, SystemProtocol serviceOwner, SendPolling pollingLoop)
            : base(SERVICE_ID, serviceOwner)
        {
            systemProtocol = serviceOwner;
            heartBeat = new HeartBeat(kernel, serviceOwner);
            // Shares the polling loop used by the other wrappers, which delivers the reply.
            heartBeatTransaction = new IOCTransactionWrapper(heartBeat, pollingLoop, heartBeat.Id, systemProtocol, kernel, TIME_OUT);
        }
        #endregion constructors

        #region methods
        public override bool BeforeRun(params object[] arguments)
        {
            Debug.Assert(heartBeat != null);
            // Arguments arrive as {destination, source} in that order and must be boxed bytes.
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
            Debug.WriteLine("-*-*-*-*-*- Sending heart beat.");
            if (firstTime)
            {
                firstTime = false;
            }
            // Each step consumes a new transaction id; the header version comes from the protocol.
            object[] toRet = heartBeatTransaction.Execute(new object[] { destinationAdd, sourceAdd, systemProtocol.GetCurrentTransactionId(), systemProtocol.GetHeaderVersionSize() });

            if (toRet == null)
            {
                // A null result means no reply came in time or the protocol was already in
                // timeout, so the heartbeat stops.
                Stop();
            }
            Debug.WriteLine("-*-*-*-*-*- Heart beat sent.");
        }
        #endregion methods

        #region delegates
        private delegate void HeartBeatDel();
        #endregion delegates
    }
}
