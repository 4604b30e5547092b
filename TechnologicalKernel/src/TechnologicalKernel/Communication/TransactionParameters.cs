/*
 * Transaction request for the asynchronous request machinery. It sends the FDT transaction XML
 * with its invoke id through TransactionRequest, and a caught exception is logged and reported as
 * false, that is, refused.
 */
using System;
using Jigfdt.Fdt100;

namespace TechnologicalKernel.Communication
{
    internal class TransactionParameters
        : RequestParameters
    {
        private readonly string transactionRequest;

        public TransactionParameters(IFdtCommunication comDtm, string invokeId,
            IFdtCommunicationEvents launcher, string transactionRequest, string systemTag)
            : base(comDtm, invokeId, launcher, systemTag)
        {
            this.transactionRequest = transactionRequest;
        }

        protected override bool SendRequest()
        {
            bool result;
            try
            {
                result = fdtCommunication.TransactionRequest(this.invokeId, transactionRequest);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("TransactionRequest = " + transactionRequest + "is failed!" + e.Message);
                result = false;
            }
            return result;
        }
    }
}
