/*
 * Base for one request/response exchange with the FDT communication component. A worker thread
 * runs Request, which waits on startRequest and then calls SendRequest from the subclass. If
 * sending fails or throws, the worker sets requestFinished itself, so a waiter wakes without a
 * timeout. When sending succeeds, the response handler must set requestFinished and RequestSent.
 * Each instance is used for a single request, and its events are never reset.
 */
using System;
using System.Threading;
using Jigfdt.Fdt100;

namespace TechnologicalKernel.Communication
{
    /// <summary>
    /// Generic class to handle the request and its response.
    /// </summary>
    internal abstract class RequestParameters
    {
        public readonly ManualResetEvent startRequest;
        public readonly ManualResetEvent requestFinished;
        private bool requestSent;
        protected readonly IFdtCommunication fdtCommunication;
        protected readonly string invokeId;
        protected readonly IFdtCommunicationEvents launcher;
        protected readonly string systemTag;

        protected abstract bool SendRequest();

        public bool RequestSent
        {
            get
            {
                return requestSent;
            }
            set
            {
                requestSent = value;
            }
        }
        public RequestParameters(IFdtCommunication comDtm, string invokeId, IFdtCommunicationEvents launcher, string systemTag)
        {
            fdtCommunication = comDtm;
            this.invokeId = invokeId;
            this.systemTag = systemTag;
            this.launcher = launcher;
            startRequest = new ManualResetEvent(false);
            requestFinished = new ManualResetEvent(false);
            requestSent = false;
        }
        /// <summary>
        /// The state argument is not used. The signature fits WaitCallback for
        /// ThreadPool.QueueUserWorkItem.
        /// </summary>
        public void Request(object state)
        {
            startRequest.WaitOne();
            try
            {
                requestSent = SendRequest();
            }
            catch(Exception e){
                requestSent = false;    
                System.Diagnostics.Debug.WriteLine("Request refused : Exception on DTMCom interface! + "+Shared.CommonTools.GetExceptionMessage(e));
            }
            // On success the finish event is left to the response handler.
            if (!requestSent)
            {
                requestFinished.Set();
            }
        }
    }
}
