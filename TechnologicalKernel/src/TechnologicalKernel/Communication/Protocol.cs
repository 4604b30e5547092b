/*
 * Carries connect, disconnect, transaction and abort requests to an FDT communication component
 * and blocks the caller until the matching response, an abort or a timeout. Each Do method
 * converts the request to FDT XML. Under communicationLock it then builds a request object with a
 * fresh lower-case invoke id, queues it on the thread pool and calls WaitForResponse. Responses
 * come back through StoreResponseAndWakeUp, which accepts only the current invoke id. A timeout
 * makes transactions return at once and disconnects try only once until a connect succeeds.
 */
using System;
using System.Collections.Generic;

using Jigfdt.Fdt100;
using System.Xml;
using KernelInterfaces.Architecture;
using System.Text;
using System.Threading;
using System.IO;

using Tools.Xml;
using TechnologicalKernel.Shared;
using TechnologicalKernel.Communication.Protocols;

namespace TechnologicalKernel.Communication
{
    internal abstract class Protocol
        : IFdtCommunicationEvents
        , IFdtCommunicationEvents2
    {
        /// <summary>
        /// Parameters set by PS3 for a transfer.
        /// </summary>
        protected struct TransferConfigParams
        {
            /// <summary>
            ///  Number of auto retries by default. It is only possible from an implementation of a Device Communication ActiveX Interface (Com.DTM)
            /// </summary>
            public byte defaultRetryNumber;

            /// <summary>
            ///  Number of auto retries for connection by default. It is only possible from an implementation of a Device Communication ActiveX Interface (Com.DTM)
            /// </summary>
            public int defaultConnectRetryNumber;
            /// <summary>
            ///  Number of auto retries for disconnection by default. It is only possible from an implementation of a Device Communication ActiveX Interface (Com.DTM)
            /// </summary>
            public int defaultDisconnectRetryNumber;
        }

        /// <summary>
        /// Outcome of one attempt. timeOutOrRefused drives the retry loops, and result is the
        /// converted answer or a ComError XML returned to the caller.
        /// </summary>
        internal struct RequestResult
        {
            public bool success;
            public bool timeOutOrRefused;
            public string errorDesc;
            public string result;
        }

        /// <summary>
        /// Index of the abort event in the handles waited for a response.
        /// </summary>
        private const int AbortedHandleIndex = 1;

        private readonly CommunicationDataConvertor convertor;
        /// <summary>
        /// Id of the request now awaited. Responses carrying any other id are ignored.
        /// </summary>
        private string currentInvokeId;

        /// <summary>
        /// Raw FDT response stored by the callback thread and read by the waiting thread. Both
        /// threads access it under currentRequestParamsLocker.
        /// </summary>
        private string currentResponse;

        private IFdtCommunication fdtCommunication;

        /// <summary>
        /// Request being awaited. It is set to null after each wait, so a late response finds no
        /// request and is dropped.
        /// </summary>
        private RequestParameters currentRequestParams;
        protected IMessageExecutor messagesExecutor;

        protected string systemTag;


        protected readonly CommunicationManager communicationManager;

        /// <summary>
        /// Used to be able to abord the call waiting.
        /// So when the invoke call give back the hand, either the respond redo a Set or the abort re-do a set
        /// to be able to give back the hand to the caller.
        /// </summary>
        private ManualResetEvent connectionAborted;
        /// <summary>
        /// Created on first use by GetConvertor. SetParameters and GetChannels read the field
        /// directly, so one of these must have set it before they are called.
        /// </summary>
        protected IProtocolConvertor protocolConvertor;

        /// <summary>
        /// When a timeout has occurred, THE connexion seem to be down.
        /// The next requests will have an immediate timeout until a new connection is established.
        /// This field is here to manage this accurency.
        /// </summary>
        private volatile bool timeOutOccured = false;
        #region delegates
        protected delegate string ExecuteInternalServiceDel(string serviceId, string arguments);
        #endregion delegates

        #region methods
        #region abstract virtual methods

        public abstract int GetConnectTimeOut(string connectArgs);
        public abstract int GetDisconnectTimeOut(string disconnectArgs);
        public abstract int GetTransactionTimeOut(string transactionRequest);

        /// <summary>
        /// </summary>
        /// <param name="transactionRequest"></param>
        /// <returns>Number of time we must retry in cas of timeout or other comm error.</returns>
        public abstract int GetRetryNumber(string transactionRequest);
        public abstract int GetConnectRetryNumber(string transactionRequest);
        public abstract int GetDisonnectRetryNumber(string transactionRequest);

        protected abstract string ProtocolId
        {
            get;
        }
        /// <summary>
        /// Called by the DTm to ask a direct Access request to PS.
        /// </summary>
        /// <param name="argument"></param>
        /// <returns>A string that contains the whole answer.</returns>
        public abstract string ExecuteComRequest(string argument);
        protected abstract IProtocolConvertor InstanciateConvertor();

        #endregion abstract virtual methods
        public Protocol(CommunicationDataConvertor convertor, IMessageExecutor akMessenger,
            string systemTag, CommunicationManager communicationManager)
        {
            this.communicationManager = communicationManager;
            this.convertor = convertor;
            this.systemTag = systemTag;
            this.messagesExecutor = akMessenger;
            currentResponse = null;
            currentRequestParams = null;
            connectionAborted = new ManualResetEvent(false);
            timeOutOccured = false;
           
        }

        /// <summary>
        /// Reads retry counts from the protocols folder under the data folder. If the file does not
        /// exist, all three counts are 3.
        /// </summary>
        protected TransferConfigParams ReadDefaultTransferConfig(string ConnectionInfoFile)
        {
            TransferConfigParams result = new TransferConfigParams();
           

            string uiPartsFolder = Path.Combine(communicationManager.FilesManager.DataFolderAbsolutePath, "./protocols/" +ConnectionInfoFile);
            if (File.Exists(uiPartsFolder))
            {
                XmlReader inputReader = Reading.CreateXmlReaderFromFile(uiPartsFolder, true, true);
                result = SetDefaultTransferInfo(inputReader);
                inputReader.Close();
            }
            else
            {
                result.defaultRetryNumber = 3;
                result.defaultConnectRetryNumber = result.defaultRetryNumber;
                result.defaultDisconnectRetryNumber = result.defaultRetryNumber;
            }
            return result;
        }

        private TransferConfigParams SetDefaultTransferInfo(XmlReader inputReader)
        {
            TransferConfigParams result = new TransferConfigParams();
            // When the reader is not yet on TransferConfig, it is advanced to that element, which
            // must exist.
            if (inputReader.Name != "TransferConfig")
            {
                Reading.ReadToMandatoryElement(inputReader, "TransferConfig");

                string defaultRetryNumberBuffer = inputReader.GetAttribute("DefaultRetryNumber");
                if (!string.IsNullOrEmpty(defaultRetryNumberBuffer))
                {
                    // byte.Parse throws on a non-number or on a value above 255. An absent
                    // attribute leaves 0.
                    result.defaultRetryNumber = byte.Parse(defaultRetryNumberBuffer);
                }
                string defaultConnectRetryNumberBuffer = inputReader.GetAttribute("DefaultConnectRetryNumber");
                // An absent connect or disconnect count falls back to the general one. For
                // example, DefaultRetryNumber="2" alone gives 2, 2 and 2.
                result.defaultConnectRetryNumber = !string.IsNullOrEmpty(defaultConnectRetryNumberBuffer) ?
                    Convert.ToInt32(defaultConnectRetryNumberBuffer, 10) : result.defaultRetryNumber;

                // The attribute name is matched exactly as written here.
                string defaultDisonnectRetryNumberBuffer = inputReader.GetAttribute("DefaultDisonnectRetryNumber");
                result.defaultDisconnectRetryNumber = !string.IsNullOrEmpty(defaultDisonnectRetryNumberBuffer) ?
                    Convert.ToInt32(defaultDisonnectRetryNumberBuffer, 10) : result.defaultRetryNumber;
            }
            return result;
        }


        public IProtocolConvertor GetConvertor()
        {
            if (protocolConvertor == null)
            {
                protocolConvertor = InstanciateConvertor();
            }
            return protocolConvertor;
        }


        /// <summary>
        /// Always lower case, matching the invoke ids and the case-insensitive channel comparison.
        /// </summary>
        public string GetProtocolId()
        {
            return ProtocolId.ToLower();
        }
        public void SetComDtm(IFdtCommunication comDtm)
        {
            fdtCommunication = comDtm;
        }

        #region common methods



        /// <summary>
        /// Releases the queued worker and waits up to timeout ms on two handles: index 0 is the
        /// request's finish event and index 1 is the abort event. The request state is cleared
        /// afterwards, whatever the outcome. Every failure path returns a ComError XML and leaves
        /// success false.
        /// </summary>
        private RequestResult WaitForResponse(int timeout, Enum formatId)
        {
            RequestResult result = new RequestResult();
            result.success = false;
            result.timeOutOrRefused = false;
            result.errorDesc = string.Empty;

            string res;
            EventWaitHandle[] waitHandle = new EventWaitHandle [2];
            waitHandle[0] = currentRequestParams.requestFinished;
            waitHandle[AbortedHandleIndex] = connectionAborted;
            // The worker blocks on startRequest, so the request is sent only once the wait is
            // about to begin.
            bool setSucceed = currentRequestParams.startRequest.Set();
            System.Diagnostics.Debug.Assert(setSucceed);
           
            int whatHappend = WaitHandle.WaitAny(waitHandle, timeout, true);

            if (whatHappend != WaitHandle.WaitTimeout && whatHappend != AbortedHandleIndex)
            {
                // RequestSent is true when a response was stored. If it is false, the worker set
                // the finish event itself because sending failed or threw.
                if (currentRequestParams.RequestSent)
                {
                    // A null result means the response is not a communication error, so it is
                    // converted to the kernel format for the caller.
                    res = BuildErrorMessage(currentResponse);
                    if (res == null)
                    {
                        res = convertor.FromFdtDtmToPS3(formatId, new string[] {currentResponse});
                        result.success = true;
                    }
                    else
                    {
                        result.errorDesc = "TK error : TimeOut or refused during last communication call.";
                        System.Diagnostics.Debug.WriteLine(result.errorDesc);
                        // Only a communication error of type timeout or noConnection triggers a
                        // retry. Other error types end the loop at once.
                        result.timeOutOrRefused = IsTimeout(currentResponse);
                    }
                }
                else
                {
                    result.errorDesc = "TK error : The request was refused by the Com Dtm.";
                    System.Diagnostics.Debug.WriteLine(result.errorDesc);
                    res = BuildErrorMessage(null);
                    result.timeOutOrRefused = true;
                }
            }
            else
            {
                if (whatHappend == AbortedHandleIndex)
                {
                    result.errorDesc = "Protocol : Connection aborted by com Dtm.";
                }
                else
                {
                    result.errorDesc = "Protocol : Timeout occured ...";
                    // Marks the link as down for later transactions and disconnects. An abort does
                    // not set this flag.
                    timeOutOccured = true;
                }
                System.Diagnostics.Debug.WriteLine(result.errorDesc);
                result.timeOutOrRefused = true;
                res = BuildErrorMessage(null);
            }
            // Clearing under the same lock as StoreResponseAndWakeUp ensures a response arriving
            // after this point is rejected by the null check.
            lock (currentRequestParamsLocker)
            {
                currentRequestParams = null;
                currentResponse = null;
            }
            if (whatHappend != WaitHandle.WaitTimeout || whatHappend == AbortedHandleIndex)
            {
                currentInvokeId = null;
            }
            result.result = res;

            return result;
        }

        /// <summary>
        /// Returns null when the FDT response is not a communication error, and a ComError XML
        /// otherwise. An empty or null response is treated as a refusal.
        /// </summary>
        private static string BuildErrorMessage(string fdtResponse)
        {
            // getting details of the error, and switching to PS error.
            string result = null;
            
            if (string.IsNullOrEmpty(fdtResponse))
            {
                result = "<ComError errorType=\"refused\"/>";
            }
            else
            {
                XmlReader inReader = Reading.CreateXmlReader(fdtResponse, true, true, true);
                // The element after FDT is examined. It is matched by qualified name, so the error
                // element must use the "fdt" prefix.
                inReader.ReadToFollowing("FDT");
                // moving to next element.
                do
                {
                    inReader.Read();
                } while (inReader.NodeType != XmlNodeType.Element);

                if (inReader.Name == "fdt:CommunicationError")
                {
                    StringBuilder buffer = new StringBuilder();
                    XmlWriter outWriter = Writing.CreateXmlWriter(true, true, buffer);
                    Writing.StartBuffer(outWriter, "ComError", null, new KeyValuePair<string,string>[0]);
                    // communicationError becomes errorType, and descriptor, if present, becomes
                    // description.
                    Writing.CopyAnAttribute(inReader, outWriter, "communicationError", "errorType");
                    Writing.CopyAnAttributeIfExists(inReader, outWriter, "descriptor", "description");
                    Writing.CloseBuffer(outWriter);

                    result = buffer.ToString();
                }
            }//end if-else
            return result;
        }

        /// <summary>
        /// Empty or null input counts as a timeout. Otherwise only the error types timeout and
        /// noConnection do.
        /// </summary>
        private bool IsTimeout(string fdtError)
        {
            bool result = false;
            if (string.IsNullOrEmpty(fdtError))
            {
                result = true;
            }
            else
            {
                XmlReader inReader = Reading.CreateXmlReader(fdtError, true, true, true);
                bool fdtErrorIsPresent = inReader.ReadToFollowing("fdt:CommunicationError");
                if (fdtErrorIsPresent)
                {
                    string errorType = inReader.GetAttribute("communicationError");
                    if (errorType == "timeout" || errorType == "noConnection")
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Tries the connect request up to its retry count. A do-while always makes at least one
        /// attempt, so a count of 0 or 1 gives one try and a count of 3 gives at most three. The
        /// loop stops early on success or on a non-timeout error.
        /// </summary>
        protected string DoConnect(string connectionArgs)
        {
            string request = convertor.FromPS3ToFdtDtm(CommunicationFormatId.ConnectRequest, connectionArgs);
            int retryNumber = GetConnectRetryNumber(connectionArgs);
            int timeOut = GetConnectTimeOut(connectionArgs);
            communicationManager.OnConnecting();
            string protocolId = GetProtocolId();

            RequestResult currentResult;
            do
            {
                // communicationLock serialises all requests on this protocol, so only one invoke
                // id and one request object are current at a time.
                lock (communicationLock)
                {
                    currentInvokeId = Guid.NewGuid().ToString().ToLower();
                    currentRequestParams = new ConnectParameters(fdtCommunication, 
                        request, currentInvokeId, this ,protocolId, systemTag);
                    ThreadPool.QueueUserWorkItem(new WaitCallback(currentRequestParams.Request));
                    // The reset comes after queueing but before WaitForResponse releases the
                    // worker, so an abort from an earlier connection cannot end this wait at once.
                    connectionAborted.Reset();
                    currentResult = WaitForResponse(timeOut, CommunicationFormatId.ConnectResponse);
                    retryNumber--;
                }
            }
            while (currentResult.timeOutOrRefused && retryNumber > 0);
            
            if (currentResult.success)
            {
                // A successful connect is the only place that clears the timeout flag, which lets
                // transactions run again.
                timeOutOccured = false;
                communicationManager.OnConnectSucceed();
            }
            else
            {
                communicationManager.OnConnectFailed(currentResponse);
                // Timeouts, refusals and aborts are reported to the internal health service. Plain
                // communication errors are not.
                if (currentResult.timeOutOrRefused)
                {
                    communicationManager.servicesProvider.ExecuteInternalService("NotifyCommunicationTimeout", currentResult.errorDesc);// We are informed of a communication timeout for devic ehealth supervision.
                
                }

            }
            
            return currentResult.result;
        }

        protected string DoDisconnect(string disconnectionArgs)
        {
            string request = convertor.FromPS3ToFdtDtm(CommunicationFormatId.DisconnectRequest, disconnectionArgs);
            RequestResult currentResult;
            int retryNumber = GetDisonnectRetryNumber(disconnectionArgs);
            int timeOut = GetDisconnectTimeOut(disconnectionArgs);
            communicationManager.OnDisconnecting();
            // After a timeout the link is assumed down, so only one attempt is made. The flag
            // itself stays set.
            if (timeOutOccured)
            {
                retryNumber = 1;
            }
            do
            {
                lock (communicationLock)
                {
                    currentInvokeId = Guid.NewGuid().ToString().ToLower();
                    currentRequestParams = new DisconnectParameters(request, fdtCommunication,
                        currentInvokeId, this, systemTag);
                    ThreadPool.QueueUserWorkItem(new WaitCallback(currentRequestParams.Request));
                    currentResult = WaitForResponse(timeOut, CommunicationFormatId.DisconnectResponse);
                    retryNumber--;
                }
            }
            while (currentResult.timeOutOrRefused && retryNumber > 0);
            
            if (currentResult.success)
            {
                communicationManager.OnDisconnectSucceed();
            }
            else
            {
                
                communicationManager.OnDisconnectFailed(currentResponse);
                if (currentResult.timeOutOrRefused)
                {
                    communicationManager.servicesProvider.ExecuteInternalService("NotifyCommunicationTimeout", currentResult.errorDesc);// We are informed of a communication timeout for device helath supervision.
                }
            }
            return currentResult.result;
        }

        /// <summary>
        /// While the timeout flag is set, the request is not sent and a default result with a null
        /// string is returned. If the last attempt times out or is refused, the protocol marks
        /// itself disconnected.
        /// </summary>
        protected string DoTransaction(string transactionArgs)
        {
            string request = convertor.FromPS3ToFdtDtm(CommunicationFormatId.TransactionRequest, transactionArgs);
            int timeOut = GetTransactionTimeOut(transactionArgs);
            int retryNumber = GetRetryNumber(transactionArgs);
            // If the last request has timed out.
            // We just leave the hand to be able to go into disconnection call.
            RequestResult currentResult;
            if (!timeOutOccured)
            {
                do {
                    lock (communicationLock)
                    {
                        
                        currentInvokeId = Guid.NewGuid().ToString().ToLower();

                        currentRequestParams = new TransactionParameters(
                          fdtCommunication, currentInvokeId, this, request, systemTag);
                         
                        ThreadPool.QueueUserWorkItem(new WaitCallback(currentRequestParams.Request));

                        currentResult = WaitForResponse(timeOut, CommunicationFormatId.TransactionResponse);
                        retryNumber--;

                    }
                } while (currentResult.timeOutOrRefused && retryNumber > 0);
                // If there is a connection error (timeout or transport layer error ) we go offline voluntary.
                if (currentResult.timeOutOrRefused)
                {
                    // The manager is told of a disconnect that completed, without any request to
                    // the device, and the health service is notified.
                    timeOutOccured = true;
                    communicationManager.OnDisconnecting();
                    communicationManager.OnDisconnectSucceed();
                    communicationManager.servicesProvider.ExecuteInternalService("NotifyCommunicationTimeout", currentResult.errorDesc);// We are informed of a communication timeout for device health supervision.
                }
            }
            else
            {
                currentResult = new RequestResult();
            }
            return currentResult.result;
        }

        

        /// <summary>
        /// Sends the abort synchronously without waiting for a response and always returns null.
        /// Exceptions are only logged.
        /// </summary>
        protected string DoAbort(string abortArgs)
        {
            string request = convertor.FromPS3ToFdtDtm(CommunicationFormatId.AbortRequest, abortArgs);
            try
            {
                fdtCommunication.Abort(request);
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("TK:Protocol:DoAbort Failed" + Shared.CommonTools.GetExceptionMessage(e));
            }                
            return null;
        }



        /// <summary>
        /// Converts the FDT parameters to the kernel connection info and passes it to the kernel as
        /// SetUserConnectionInfo.
        /// </summary>
        public virtual void SetParameters(System.Xml.XmlReader fdtDtmParameter)
        {
            communicationManager.SendInternalService("SetUserConnectionInfo", protocolConvertor.ToPs3ConnectionInfo(fdtDtmParameter));
        }

        /// <summary>
        /// Setting the abort event wakes a WaitForResponse in progress with the abort result. Until
        /// DoConnect resets the event, it stays set.
        /// </summary>
        public void OnAbort(string communicationReference)
        {
            System.Diagnostics.Debug.WriteLine("!!! TK : OnArbort called. !!!");
            connectionAborted.Set();

            communicationManager.servicesProvider.ExecuteInternalService("OnConnectionAborted", convertor.FromFdtDtmToPS3(CommunicationFormatId.OnAbortedConnection, communicationReference));
            communicationManager.OnAbortCalled();
        }

        /// <summary>
        /// Shared by every response callback. invokeId is lower-cased to match the generated ids. A
        /// null id or response, or an id other than the current one, is logged and otherwise
        /// ignored.
        /// </summary>
        private void StoreResponseAndWakeUp(string invokeId, string response)
        {
            lock (this)
            {
                if (invokeId != null && response != null)
                {
                    invokeId = invokeId.ToLower();
                    lock (currentRequestParamsLocker)
                    {
                        if (invokeId == currentInvokeId && currentRequestParams != null)
                        {
                            currentResponse = response;
                            // Flag that the request was not refused during request.
                            currentRequestParams.RequestSent = true;
                            // Setting RequestSent before the finish event makes the waiting thread
                            // treat this as a received response rather than a refusal.
                            currentRequestParams.requestFinished.Set();
                        }
                        else
                        {
                            System.Diagnostics.Debug.WriteLine("TK error : invoke id is not the one used at request !!, invokeId waiting = " + currentInvokeId + " receive = " + invokeId);
                        }
                    }
                }
                else
                {
                    System.Diagnostics.Debug.WriteLine("TK error : invokeId or response is null.");
                }
            }
        }
        #endregion common methods
        #region Connection
        public void OnConnectResponse(string invokeId, string response)
        {
            System.Diagnostics.Debug.WriteLine("TK : OnConnectResponse called.");
            StoreResponseAndWakeUp(invokeId, response);
        }
        #endregion


        #region Disconnection
        public void OnDisconnectResponse(string invokeId, string response)
        {
            System.Diagnostics.Debug.WriteLine("TK : OnDisconnectResponse called.");
            StoreResponseAndWakeUp(invokeId, response);
        }
        #endregion

        #region Transaction
        public void OnTransactionResponse(string invokeId, string response)
        {
            StoreResponseAndWakeUp(invokeId, response);
        }
        #endregion

        #region Locker
        /// <summary>
        /// Guards currentRequestParams and currentResponse between the callback thread and the
        /// waiting thread.
        /// </summary>
        private object currentRequestParamsLocker = new object();
        /// <summary>
        /// Held for the whole send-and-wait of each attempt.
        /// </summary>
        private object communicationLock = new object();
        #endregion 

        #region IFdtCommunicationEvents2 Membres

        public void OnConnectResponse2(string invokeId, string parentInformation, string response)
        {
            System.Diagnostics.Debug.WriteLine("TK : OnConnectResponse2 called.");
            StoreResponseAndWakeUp(invokeId, response);
        }

        #endregion

        /// <summary>
        /// Sends a kernel com request by its root element: a connect, a disconnect or an abort
        /// request of the protocol, any other request being a transaction.
        /// </summary>
        protected string DispatchComRequest(string argument, string connectRequest, string disconnectRequest, string abortRequest)
        {
            // Only the root element's local name is used, compared case-sensitively. Any name that
            // matches neither the connect, disconnect nor abort name is sent as a transaction.
            XmlReader reader = Reading.CreateXmlReader(argument, true, true, true);
            reader.MoveToContent();
            string requestName = reader.LocalName;
            reader.Close();
            if (requestName == connectRequest)
            {
                return DoConnect(argument);
            }
            if (requestName == disconnectRequest)
            {
                return DoDisconnect(argument);
            }
            return requestName == abortRequest ? DoAbort(argument) : DoTransaction(argument);
        }

        #region Topology
        public abstract void OnTopologyChanged(string eventsArgs, string absolutDataPath);
        #endregion
       
        #region channels
        /// <summary>
        /// Builds one channel per entry from the convertor, using the key as channel id and the
        /// value as its parameters. If the convertor returns null, the dictionary is empty.
        /// </summary>
        public IDictionary<string, IFdtChannel> GetChannels()
        {
            Dictionary<string, string> channels = protocolConvertor.GetChannels();
            IDictionary<string, IFdtChannel> result = new Dictionary<string, IFdtChannel>();
            if (channels != null)
            {
                foreach (KeyValuePair<string, string> kpVP in channels)
                {
                    string baseChannelParameter = protocolConvertor.GetBasicChannelParameter(kpVP.Key);
                    result.Add(kpVP.Key, new Channel(kpVP.Key, kpVP.Value, systemTag, ProtocolId, baseChannelParameter));
                }
            }
            return result;
        }
        #endregion channels
        #endregion methods

    }
}
