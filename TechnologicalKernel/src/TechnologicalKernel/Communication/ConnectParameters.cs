/*
 * Connect request for the asynchronous request machinery. It holds the FDT connect XML and the
 * protocol id, and when the worker thread runs it, it calls ConnectRequest on the communication
 * component, passing the protocol as the event sink.
 */
using Jigfdt.Fdt100;
using TechnologicalKernel.Shared;

namespace TechnologicalKernel.Communication
{
    internal class ConnectParameters
        : RequestParameters
    {
        private readonly string connectRequest;
        private readonly string protocolId;

        public ConnectParameters(IFdtCommunication comDtm, string fdtConnectRequest,
            string invokeId, IFdtCommunicationEvents launcher, string protocolId, string systemTag)
            : base(comDtm, invokeId, launcher, systemTag)
        {
            connectRequest = fdtConnectRequest;
            this.protocolId = protocolId;
        }

        /// <summary>
        /// An exception is logged and reported as false, which the base Request handles as a
        /// refused request, so the waiting thread wakes at once.
        /// </summary>
        protected override bool SendRequest()
        {
            bool succeed = false;
            System.Diagnostics.Debug.WriteLine("Calling ConnectRequest on IFdtCommunication, invokeId = "
                + invokeId +"', in thread "+ System.Threading.Thread.CurrentThread.ManagedThreadId);
            try {
                succeed = fdtCommunication.ConnectRequest(launcher, invokeId, protocolId, connectRequest);
            }catch(System.Exception e){
                System.Diagnostics.Debug.WriteLine("TK:ConnectParameter:SendRequest " + Shared.CommonTools.GetExceptionMessage(e));
            }//end try
            return succeed;
        }
    }
}
