/*
 * Disconnect request for the asynchronous request machinery. It holds the FDT disconnect XML and
 * sends it with its invoke id through DisconnectRequest on the communication component, turning an
 * exception into a false result.
 */
using Jigfdt.Fdt100;
using TechnologicalKernel.Shared;

namespace TechnologicalKernel.Communication
{
    internal class DisconnectParameters
        : RequestParameters
    {
        private readonly string disconnectRequest;
        public DisconnectParameters(string disconnectRequest, IFdtCommunication comDtm,
            string invokeId, IFdtCommunicationEvents launcher, string systemTag)
            : base(comDtm, invokeId, launcher, systemTag)
        {
            this.disconnectRequest = disconnectRequest;
        }

        protected override bool SendRequest()
        {
            bool succeed = false;
            System.Diagnostics.Debug.WriteLine("Calling DisconnectRequest on IFdtCommunication, invokeId = " + invokeId);
            try
            {
                succeed = fdtCommunication.DisconnectRequest(invokeId, disconnectRequest);
            }
            catch(System.Exception e){
                System.Diagnostics.Debug.WriteLine("TK:DtmWrapper:SendRequest "+Shared.CommonTools.GetExceptionMessage(e)) ;    
            }
            // Both a false return and a caught exception end up here as a refusal, which the base
            // Request signals as finished.
            System.Diagnostics.Debug.WriteLineIf(!succeed, "Disconnection refused !");
            return succeed;
        }
    }
}
