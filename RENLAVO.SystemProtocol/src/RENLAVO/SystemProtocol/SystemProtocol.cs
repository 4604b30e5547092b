using System;
using System.Diagnostics;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using ArchitectureLayer.Services;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SystemProtocol.Requests;
using RENLAVO.SystemProtocol.Requests.Connection;
using RENLAVO.SystemProtocol.Requests.ReadWrite;
using RENLAVO.SystemProtocol.Requests.Messaging;
using RENLAVO.SystemProtocol.Requests.FileTransfert;
using RENLAVO.SystemProtocol.Requests.Messaging.Command;
using RENLAVO.SystemProtocol.Requests.Messaging.Identification;
using RENLAVO.SystemProtocol.Requests.Messaging.Monitoring;
using System.Threading;

namespace RENLAVO.SystemProtocol
{
    /// <summary>
    /// Protocol for the controller boards. It counts connections, runs the polling and heartbeat
    /// loops, serialises requests, and hands out transaction ids.
    /// </summary>
    public class SystemProtocol : Protocol, IServiceOwner, IAsynchronousServiceLauncher
    {
        #region fields
        private const string PROTOCOL_ID = "IOC";

        private readonly SendPolling pollingLoop;
        private readonly SendHeartbeat heartBeatLoop;
        private readonly IServicesManager servicesManager;

        private byte transactionId = 0;
        public volatile byte currentAddress;

        public readonly SocketIdsManagement socketIdManagement;

        /// <summary>
        /// Starts signalled so the first request can proceed. It auto-resets so only one request
        /// runs at a time.
        /// </summary>
        private AutoResetEvent canExecuteSystemRequest;

        /// <summary>
        /// The number of callers that claimed a connection. Nonzero means requests are accepted.
        /// </summary>
        private uint openedConnections;
        
        bool connected = false;

        bool connectionCancelled = false;
        #endregion fields

        #region constructor
        public SystemProtocol(IKernel kernel, ProtocolsManagerBrick protocolManager) 
            : base(PROTOCOL_ID, kernel, protocolManager)
        {
            servicesManager = kernel.ServicesManager;
            pollingLoop = new SendPolling(kernel, this);
            servicesManager.RegisterAsynchronousService(pollingLoop);
            // Polling runs every 10 ms and the heartbeat every 500 ms by default. The heartbeat
            // interval can be shortened on connect.
            pollingLoop.ChangeWaitTime(10);

            heartBeatLoop = new SendHeartbeat(kernel, this, pollingLoop);
            servicesManager.RegisterAsynchronousService(heartBeatLoop);
            heartBeatLoop.ChangeWaitTime(500);

            RegisterBaseRequests();

            canExecuteSystemRequest = new AutoResetEvent(true);

            socketIdManagement = new SocketIdsManagement();

            openedConnections = 0;

            Debug.WriteLine("Set current address to 0;");
            currentAddress = 0;

            connectionCancelled = false;

            connected = false;
        }
        #endregion constructor


        #region methods
        /// <summary>
        /// Registers the requests.
        /// </summary>
        private void RegisterBaseRequests()
        {
            // Registers connection request.
            IOCConnectionWrapper requestConnection = new IOCConnectionWrapper(this, kernel);
            this.RegisterConnectRequest(requestConnection);

            // Registers disconnection request.
            Disconnection requestDisconnection = new Disconnection(kernel, this);
            IOCTransactionWrapper transactionDisconnection = new IOCTransactionWrapper(requestDisconnection, pollingLoop, requestDisconnection.Id, this, kernel);
            this.RegisterDisconnectRequest(transactionDisconnection);

            // Register Read Object.
            ReadObject requestReadObject = new ReadObject(kernel, this);
            IOCTransactionWrapper transactionReadObject = new IOCTransactionWrapper(requestReadObject, pollingLoop, requestReadObject.Id, this, kernel);
            this.RegisterRequest(transactionReadObject);

            // Register Write Object.
            WriteObject requestWriteObject = new WriteObject(kernel, this);
            IOCTransactionWrapper transactionWriteObject = new IOCTransactionWrapper(requestWriteObject, pollingLoop, requestWriteObject.Id, this, kernel);
            this.RegisterRequest(transactionWriteObject);

            // Registers Messaging.
            Messaging requestMessaging = new Messaging(kernel, this);
            IOCTransactionWrapper transactionMessaging = new IOCTransactionWrapper(requestMessaging, pollingLoop, requestMessaging.Id, this, kernel);
            this.RegisterRequest(transactionMessaging);

            // Register Internal messaging
            InternalMessaging requestInternalMessaging = new InternalMessaging(kernel, this);
            // This wrapper is not registered itself. It is shared by the application messaging
            // requests below.
            IOCTransactionWrapper transactionInternalMessaging = new IOCTransactionWrapper(requestInternalMessaging, pollingLoop, requestInternalMessaging.Id, this, kernel);

            //Register All transaction.
            this.RegisterTransaction(new BeginDownload(kernel, this));
            this.RegisterTransaction(new BeginUpload(kernel, this));
            this.RegisterTransaction(new EndDownload(kernel, this));
            this.RegisterTransaction(new EndUpload(kernel, this));
            this.RegisterTransaction(new DownloadPacket(kernel, this));
            this.RegisterTransaction(new UploadPacket(kernel, this));

            // Register Download/Upload file
            this.RegisterRequest(new DownloadFile(kernel, this, pollingLoop));
            this.RegisterRequest(new UploadFile(kernel, this, pollingLoop));

            // Register Application messaging
            this.RegisterRequest(new CheckDeviceCompatibility(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new CloseSystem(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new GetDeviceCompatibility(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new RENLAVO.SystemProtocol.Requests.Messaging.GetFileList(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new GetSystemEnumeration(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new OpenSystemDownload(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new OpenSystemUpload(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new RENLAVO.SystemProtocol.Requests.Messaging.Monitoring.OpenMonitoringService(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new RENLAVO.SystemProtocol.Requests.Messaging.Monitoring.CloseMonitoringService(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new ConfigureMonitoring(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new RefreshMonitoring(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new NonConsecutiveRead(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new LockUnlock(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new UpdateStatusAndVelocity(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new WriteCommandAndTarget(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new GetIdenticationObjectIds(kernel, this, transactionInternalMessaging));
            this.RegisterRequest(new ReadIdentificationObject(kernel, this, transactionInternalMessaging));
        }

        /// <summary>
        /// Registers a transaction.
        /// </summary>
        /// <param name="transaction">The transaction to register.</param>
        private void RegisterTransaction(IOCTransaction transaction)
        {
            IOCTransactionWrapper transactionWrapper = new IOCTransactionWrapper(transaction, pollingLoop, transaction.Id, this, kernel);
            this.RegisterRequest(transactionWrapper);
        }

        /// <summary>
        /// Ask to do an IOC request. This will only send request in the next polling frame.
        /// </summary>
        public void StartIOCRequest()
        {
            // Blocks until the previous request calls FinishIOCRequest. Every call must be paired
            // with one, which the wrapper does in a finally block.
            canExecuteSystemRequest.WaitOne();
        }

        /// <summary>
        /// Release so other request can proceed.
        /// </summary>
        public void FinishIOCRequest()
        {
            canExecuteSystemRequest.Set();
        }

        /// <summary>
        /// Determines whether this instance can connect. 
        /// Implements the protocol's connection logic.
        /// <br></br> <b>Important Note:</b>
        /// <br> It is this method's responsability to ensure that only one 
        /// thread will initiate the connection </br>
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can connect; otherwise, <c>false</c>.
        /// </returns>
        public bool CanConnect()
        {
            bool retVal = true;
            // The counter is incremented even when false is returned, so every caller must later
            // go through CanDisconnect or OnConnectionFailed.
            lock (this)
            {
                if (openedConnections != 0)
                {
                    retVal = false;
                }
                openedConnections++;
            }
            return retVal;
        }

        /// <summary>
        /// In case the communication drivers claim for a conenction but failed
        /// to connect it is important to revert the connection count so that a new
        /// connection attempt can be done.
        /// </summary>
        public void OnConnectionFailed()
        {
            // This decrement is not under the lock that CanConnect and CanDisconnect use.
            if (openedConnections != 0)
                openedConnections--;
        }

        /// <summary>
        /// Determines whether this instance can disconnect. 
        /// Implements the protocol's disconnection logic.
        /// <br></br> <b>Important Note:</b>
        /// <br> It is this method's responsability to ensure that only one 
        /// thread will initiate the disconnection </br>
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can disconnect; otherwise, <c>false</c>.
        /// </returns>
        public bool CanDisconnect()
        {
            bool retVal = true;
            lock (this)
            {
                // Only the last holder is allowed to disconnect. The count is decremented in
                // either case, unless it is already zero.
                if (openedConnections > 1)
                {
                    retVal = false;
                }
                if (openedConnections != 0)
                    openedConnections--;
            }
            return retVal;
        }

        public byte GetCurrentSystemAddress()
        {
            return currentAddress;
        }

        /// <summary>
        /// Called when the connection succeed, indicates that the protocol should launch the polling.
        /// </summary>
        /// <param name="destinationAdd">The destination add.</param>
        /// <param name="sourceAddress">The source address.</param>
        /// <param name="timeOut">The time out.</param>
        public void OnConnected(byte destinationAdd, byte sourceAddress, ushort timeOut)
        {
            connected = true;
            OnTimeoutChange(false);
            Debug.WriteLine("Set current address to " + sourceAddress);
            currentAddress = sourceAddress;
            bool success = servicesManager.Start(SendPolling.SERVICE_ID, this, new object[]{destinationAdd, sourceAddress});
            Debug.Assert(success);
            // The heartbeat interval is capped at a fifth of the board timeout. For example, a
            // timeout of 2000 gives at most 400 ms between heartbeats.
            if (heartBeatLoop.WaitTime > (timeOut / 5))
            {
                heartBeatLoop.ChangeWaitTime(timeOut / 5);
            }
            success = servicesManager.Start(SendHeartbeat.SERVICE_ID, this, new object[]{destinationAdd, sourceAddress});
            Debug.Assert(success);
        }

        public void OnTimeoutChange(bool isTimeOut)
        {
            // Sets both the local flag and the shared ProtocolsManager flag. While the local flag
            // is set, wrappers skip sending.
            connectionCancelled = isTimeOut;
            ProtocolsManager.IsInTimeout = isTimeOut;
        }

        public bool IsAlReadyInTimeOut()
        {
            return ProtocolsManager.IsInTimeout;
        }

        public bool IsOnTimeout()
        {
            return connectionCancelled;
        }

        public void OnDisconnected()
        {
            Debug.WriteLine("On disconnected called.");
            // Only acts while connected, so repeated calls are ignored. The event is set so that a
            // request blocked in StartIOCRequest is released.
            if (connected)
            {
                canExecuteSystemRequest.Set();
                openedConnections = 0;
                connected = false;
                servicesManager.Stop(SendHeartbeat.SERVICE_ID);
                servicesManager.Stop(SendPolling.SERVICE_ID);
                socketIdManagement.ClearAll();
                Debug.WriteLine("Set current address to 0;");
                currentAddress = 0;
                subProtocol.NotifyParentConnectionClosed();
            }
        }

        public byte GetCurrentTransactionId()
        {
            // Wraps from 255 back to 0. This is not thread-safe, so concurrent callers may get the
            // same id.
            unchecked
            {
                byte toRet = transactionId;
                transactionId++;

                return toRet;
            }
        }

        public byte GetHeaderVersionSize()
        {
            return 0x0;
        }

        #region IServiceOwner
        #region IAsynchronousServiceLauncher Membres
        /// <summary>
        /// This method is called back by the polling service loop 
        /// when notifying it has completed its run cycle.
        /// </summary>
        /// <param name="serviceId">The service id.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="result">The result.</param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
        }
        #endregion
        #endregion IServiceOwner

        public bool IsConnected()
        {
            return CanAcceptRequest();
        }

        /// <summary>
        /// Determines whether this protocol as well as all is parents
        /// are in the light of accepting new requests.
        /// </summary>
        protected override bool CanAcceptRequest()
        {
            // Any claimed connection counts, even one whose connect has not yet completed.
            return openedConnections != 0;
        }

        public override string GetDataToSave()
        {
            return "";
        }

        public override void LoadSavedData(string dataToLoad)
        {
            // does nothing
        }

        /// <summary>
        /// The system protocol is the top of its chain: no protocol above it wraps its frames.
        /// </summary>
        protected override byte[] DecapsulateFrame(byte[] frameToDecapsulate)
        {
            return frameToDecapsulate;
        }

        protected override byte[] EncapsulateFrame(object[] connectionInfo, byte[] frameToEncapsulate)
        {
            return frameToEncapsulate;
        }

        #endregion methods
    }
}
