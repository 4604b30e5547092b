/*
 * Implements the Connect system function. It checks that a connection may start, marks the DTM as
 * synchronizing, then launches the asynchronous synchronization services and tracks when each one
 * ends. BeforeRun refreshes the command-panel choice and caches the connection status attribute.
 * ExecuteFunction calls CanLaunchUpload, which checks for another synchronized DTM, the active
 * protocol, the operation permission and the physical reference and topology, then runs
 * BeforeConnectedMode. Each service that ends calls NotifyAsynchronousServiceExecutionFinished,
 * which sets its flag under a lock and watches for a protocol timeout. When all flags are set, it
 * releases the protocol lock, runs AfterConnectedMode and clears the synchronized attributes.
 */
using System;

using RENLAVO.SysDev.Device;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.SysDev.System
{
    [DefaultService(false)]
    class ConnectService : FunctionService, IAsynchronousServiceLauncher
    {
        #region Service IDS needed.

        const string BEFORE_SYNCHRO_SERVICE_ID = "BeforeConnectedMode";
        const string AFTER_SYNCHRO_SERVICE_ID  = "AfterConnectedMode";
        const string CHK_REF_SERVICE_ID	= "CheckPhysicalReference";
        const string CHK_TOPO_SERVICE_ID		= "CheckPhysicalTopology";
        const string STATES_SYNCHRO_SERVICE_ID = "StatesSynchro";
        const string MONITORING_SYNCHRO_SERVICE_ID = "Monitoring";
        const string COMMAND_SYNCHRO_SERVICE_ID = "CommandSynchroService";
        const string SCOPE_SYNCHRO_SERVICE_ID = "ScopeSynchroService";
        const string CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID = "CheckForDrivePresence";

        #endregion

        #region Properties

        /// <summary>
        /// Passed as the only argument to the states, monitoring and scope services.
        /// CanLaunchUpload sets it to 2 before each connection.
        /// </summary>
        private int synchroFrequency;
        private readonly SystemDeviceBrick systemDevice;
        private const string FREQ_ATT_PATH = "FIXME";
        /// <summary>
        /// The value AfterRun reports. It becomes true only after ExecuteFunction has started the
        /// states service and tried to start the others.
        /// </summary>
        private bool servicesStarted;
        /// <summary>
        /// One flag per asynchronous service. ExecuteFunction clears them all, then sets the flags
        /// of services that failed to start or are not needed. The callback sets the rest, and the
        /// completion step runs once all five are true.
        /// </summary>
        private bool statesSynchroFinished;
        private bool monitoringFinished;
        private bool commandFinished;
        private bool scopeSynchroFinished;
        private bool checkForDrivePresenceFinished;
        /// <summary>
        /// Cached on first use in CanLaunchUpload. It holds SynchronizedState values.
        /// </summary>
        private IAttribute synchronizedAtt;
        /// <summary>
        /// Holds NotSynchronized, Synchronizing or Synchronized. It is cached on first use and may
        /// stay null, in which case every update that depends on it is skipped.
        /// </summary>
        private IAttribute dtmSynchronizedModeAtt;
        /// <summary>
        /// Latched true once a protocol timeout is seen in a callback, after which the timeout is
        /// no longer polled. It is cleared only after BeforeConnectedMode has been executed.
        /// </summary>
        private bool connectionLost;
        /// <summary>
        /// The connection status attribute, cached by BeforeRun. It is written with
        /// feedbackSWDynamicBrick values.
        /// </summary>
        private IAttribute connectedAtt;
        /// <summary>
        /// Set in BeforeRun on each run and cleared there when the command panel in use is not the
        /// normal one.
        /// </summary>
        private bool launchCommand = true;
        /// <summary>
        /// A current user choice ending in CONNECT_ACTION or CREATE_ONLINE_ACTION skips the
        /// permission and physical checks in CanLaunchUpload.
        /// </summary>
        private const string CONNECT_ACTION = "ConnectToDevice";
        private const int commandSynchroFrequencyMultiplicator = 2;

        private const string CREATE_ONLINE_ACTION = "CreateProjectOnlineAction";
        private const string NOTSYNCHRONIZED = "NotSynchronized";
        private const string SYNCHRONIZED = "Synchronized";
        private const string SYNCHRONIZING = "Synchronizing";
        #endregion

        #region Constructors

        public ConnectService(SystemDeviceBrick serviceOwner)
            : base("SystemFunctions", "Connect", serviceOwner)
        {
            this.systemDevice = serviceOwner;
            this.servicesStarted = false;
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// The numeric values written to synchronizedAtt: No is 0, Yes is 1 and Synchronizing is 2.
        /// </summary>
        enum SynchronizedState
        {
            No,
            Yes,
            Synchronizing
        }

        /// <summary>
        /// Values of the connection status attribute (ConnexionStatus of the environment model, whose
        /// ids OFFLINE and ONLINE the device services read; 2 and 3 are their connecting and disconnecting).
        /// </summary>
        enum feedbackSWDynamicBrick
        {
            Deconnected,
            Connected,
            /// <summary>
            /// Written on a protocol timeout, both on detection and again when Disconnect ends.
            /// </summary>
            ConnectionLost = 4
        }

        /// <summary>
        /// The function (and service) id of the disconnection.
        /// </summary>
        static class DisconnectAction
        {
            public const string DISCONNECT_FCT_ID = "Disconnect";
        }

        /// <summary>
        /// Always returns true. It only refreshes launchCommand and caches the connection status
        /// attribute. The command-panel attribute is read without a null check, so it must exist.
        /// </summary>
        public override bool BeforeRun(params object[] arguments)
        {
            IAttribute selectedCP = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#CommandPanelUses|ATB#Name");

            launchCommand = true;
            // we don't want the Command Service in bootloader mode
            if (selectedCP.AsString() != "CommandPanel")
                launchCommand = false;


            if (connectedAtt == null)
            {

                // Looked up once, then reused on later runs.
                connectedAtt = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");

            }


            return true;
        }

        /// <summary>
        /// Returns the BeforeConnectedMode result, so it is true only when every check passed and
        /// that service answered with a single true. On failure, and only when the DTM mode
        /// attribute exists, both synchronized attributes are set back to not synchronized. Callers
        /// pass no arguments, as the assertion expects.
        /// </summary>
        public bool CanLaunchUpload(params object[] arguments)
        {
            bool res = true;

            bool allowed = false;
            // The parameter model brick's id: the domain id followed by a fixed suffix.
            string actionAttrValue = kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";


            ParametersManager.Architecture.ParametersManagerBrick brick = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(actionAttrValue);
            global::System.Diagnostics.Debug.Assert(brick != null);

            // The current user choice. It is read without a null check, so the attribute must
            // exist.
            IAttribute attr = (IAttribute)brick.GetElement("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC");
            string userchoicestring = attr.AsString();

            global::System.Diagnostics.Debug.Assert(arguments == null || arguments.Length == 0);

            //check if another dtm is in sync mode

            IAttribute fdtsyncAttr = (IAttribute)brick.GetElement("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#FDTSynchronizedDTM");
            if (dtmSynchronizedModeAtt == null)
                dtmSynchronizedModeAtt = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#DTMSynchronizedMode");

            if (fdtsyncAttr != null && dtmSynchronizedModeAtt != null)
            {
                // An empty GUID means no DTM holds the synchronized mode, so this check passes.
                string dtmguid = fdtsyncAttr.AsString();

                if (!global::System.String.IsNullOrEmpty(dtmguid))
                {

                    global::System.Diagnostics.Debug.WriteLine("Alex::FDTSynchronizedDTM=" + dtmguid);
                    string currentdtmguid = kernel.InformationsManager.GetDtmId();
                    global::System.Diagnostics.Debug.WriteLine("Alex::CurrentDTM=" + currentdtmguid);

                    // The comparison ignores case, so GUIDs that differ only in letter case count
                    // as the same DTM.
                    if (!dtmguid.Equals(currentdtmguid, StringComparison.InvariantCultureIgnoreCase))
                    {
                        global::System.Diagnostics.Debug.WriteLine("Alex::Another DTM is Synchronized");

                        // Another DTM is synchronized, so this one is marked not synchronized and
                        // disconnected. An error is logged, and the connection is refused before
                        // any service runs.
                        bool retVal = dtmSynchronizedModeAtt.ChangeFrom(this, NOTSYNCHRONIZED);
                        retVal &= connectedAtt.ChangeFrom(this, (uint)feedbackSWDynamicBrick.Deconnected);
                        global::System.Diagnostics.Debug.Assert(retVal);

                        kernel.ServicesManager.NotifyError(ErrorLevel.logged, Properties.Resources.MESSAGE_ANOTHER_DTM_IN_SYNC_MODE);
                        servicesStarted = false;
                        return false;
                    }
                }
            }

            if (synchronizedAtt == null)
                synchronizedAtt = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
            global::System.Diagnostics.Debug.Assert(synchronizedAtt != null);

            // Marked Synchronizing before the checks run. The block at the end resets this, when
            // dtmSynchronizedModeAtt exists, if the checks or BeforeConnectedMode fail.
            synchronizedAtt.ChangeFrom(this, (uint)SynchronizedState.Synchronizing);
            global::System.Diagnostics.Trace.WriteLine("Alex::Before Setting DTMSynchronizedMode to Synchronizing");
            if (dtmSynchronizedModeAtt != null)
            {
                dtmSynchronizedModeAtt.ChangeFrom(this, SYNCHRONIZING);
            }
            global::System.Diagnostics.Trace.WriteLine("Alex::After Setting DTMSynchronizedMode to Synchronizing");

            synchroFrequency = 2;

            // Clears any timeout left from an earlier connection, because the callback polls the
            // timeout state.
            systemDevice.ProtocolManager.SetTimeoutFlag(false);
            bool beforeResult = false;
            string activeProtocol = systemDevice.ProtocolManager.GetActiveProtocol();
            // A null active protocol means the DTM is offline: res becomes false, an error is
            // logged and beforeResult stays false.
            if (activeProtocol != null)
            {
                global::System.Diagnostics.Debug.Assert(kernel.ServicesManager.SynchronousServiceRegistered(BEFORE_SYNCHRO_SERVICE_ID, systemDevice));
                global::System.Diagnostics.Debug.Assert(kernel.ServicesManager.SynchronousServiceRegistered(AFTER_SYNCHRO_SERVICE_ID, systemDevice));
                global::System.Diagnostics.Debug.Assert(systemDevice.SynchronousServiceExists(CHK_REF_SERVICE_ID));
                global::System.Diagnostics.Debug.Assert(systemDevice.SynchronousServiceExists(CHK_TOPO_SERVICE_ID));

                // Explicit connect and create-online choices skip the permission and physical
                // checks, which leaves res true.
                if (!userchoicestring.EndsWith(CONNECT_ACTION) && !userchoicestring.EndsWith(CREATE_ONLINE_ACTION))
                {
                    object[] serviceExResult = kernel.ServicesManager.ExecuteInternalService("CheckOperationAllowed", new object[] { "Connect" });
                    // If CheckOperationAllowed returns no result, allowed stays false and the
                    // connection is refused.
                    if (serviceExResult != null && serviceExResult.Length != 0) allowed = (bool)serviceExResult[0];

                    if (allowed)
                    {
                        object[] pms = { systemDevice };
                        object[] serviceResult = systemDevice.ExecuteSynchronousDeviceService(CHK_REF_SERVICE_ID, pms);
                        bool checkRefResult = (bool)serviceResult[0];
                        if (checkRefResult)
                        {
                            object[] topoCheckResults = systemDevice.ExecuteSynchronousDeviceService(CHK_TOPO_SERVICE_ID, pms);

                            // The reference and topology checks must both pass, and fewer than two
                            // results counts as a failure. For example, results {true, false} give
                            // res false.
                            if (topoCheckResults != null && topoCheckResults.Length > 1)
                            {
                                bool refCK = (bool)topoCheckResults[0];
                                bool topoCK = (bool)topoCheckResults[1];

                                res = refCK & topoCK;
                            }
                            else
                            {
                                res = false;
                            }
                        }
                        else
                        {
                            res = false;
                        }
                    }
                    else
                    {
                        res = false;
                    }
                }
                if (res)
                {

                    // Runs only when res is true. beforeResult becomes true only for a
                    // single-element true answer.
                    object[] serviceResult = kernel.ServicesManager.ExecuteInternalService(BEFORE_SYNCHRO_SERVICE_ID, systemDevice);
                    if (serviceResult != null && serviceResult.Length == 1)
                    {
                        beforeResult = (bool)serviceResult[0];
                    }

                    connectionLost = false;
                }
            }
            else
            {
                res = false;
                kernel.ServicesManager.NotifyError(ErrorLevel.logged, Properties.Resources.DTM_IS_OFFLINE);
            }

            if (!beforeResult && dtmSynchronizedModeAtt != null)
            {
                synchronizedAtt.ChangeFrom(this, (uint)SynchronizedState.No);
                global::System.Diagnostics.Debug.WriteLine("Alex::Before setting NOTSYNCHRONIZED for DTMSynchronizedMode");
                bool changeResult = dtmSynchronizedModeAtt.ChangeFrom(this, NOTSYNCHRONIZED);
                global::System.Diagnostics.Debug.WriteLine("Alex::After setting NOTSYNCHRONIZED for DTMSynchronizedMode");
                global::System.Diagnostics.Debug.Assert(changeResult);
            }

            return beforeResult;
        }


        /// <summary>
        /// Reports servicesStarted whether or not the run was interrupted.
        /// </summary>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return new object[] { this.servicesStarted };
        }

        /// <summary>
        /// Starts the asynchronous services only when CanLaunchUpload succeeds. Otherwise it
        /// returns false with nothing launched.
        /// </summary>
        protected override bool ExecuteFunction()
        {

            this.servicesStarted = false;
            if (CanLaunchUpload())
            {

                global::System.Diagnostics.Debug.Assert(systemDevice.AsynchronousServiceExists(STATES_SYNCHRO_SERVICE_ID));
                global::System.Diagnostics.Debug.Assert(systemDevice.AsynchronousServiceExists(MONITORING_SYNCHRO_SERVICE_ID));
                global::System.Diagnostics.Debug.Assert(systemDevice.AsynchronousServiceExists(CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID));



                // Disable HMI labels and buttons refreshing during the communication synchronization.  
                systemDevice.FunctionManager.EnableNotifications(false);

                // We must set the "synchronized" attribute of the dtm before executing the asynchronous service, because
                // if the synchro frequency is so initially high that all the service ends before we reach the "synchronized"
                // set part we are blocked waiting for it.
                bool attResult = synchronizedAtt.ChangeFrom(this, (uint)SynchronizedState.Yes);
                global::System.Diagnostics.Debug.Assert(attResult);

                //set the DTMSynchronizedMode to Sync(2)
                if (dtmSynchronizedModeAtt != null)
                {
                    global::System.Diagnostics.Debug.WriteLine("Alex::Before Setting DTMSynchronizedMode to Synchronized");
                    attResult = dtmSynchronizedModeAtt.ChangeFrom(this, SYNCHRONIZED);
                    global::System.Diagnostics.Debug.WriteLine("Alex::After Setting DTMSynchronizedMode to Synchronized");
                    global::System.Diagnostics.Debug.Assert(attResult);
                }

                // Cleared before any launch, because a started service may end and set its flag
                // before the next one is launched.
                statesSynchroFinished = false;
                monitoringFinished = false;
                commandFinished = false;
                checkForDrivePresenceFinished = false;
                scopeSynchroFinished = false;

                // This instance is passed as the launcher, so the end of each service reaches
                // NotifyAsynchronousServiceExecutionFinished.
                bool statesSynchroStarted = systemDevice.ExecuteAsynchronousDeviceService(STATES_SYNCHRO_SERVICE_ID, this, new object[] { synchroFrequency });

                // If the states service cannot start nothing else is launched and servicesStarted
                // stays false.
                if (!statesSynchroStarted)
                {
                    synchronizedAtt.ChangeFrom(this, (uint)SynchronizedState.No);

                    // Re-enable navigator labels and buttons refreshing after the asynchronous service is over.
                    systemDevice.FunctionManager.EnableNotifications(true);
                    statesSynchroFinished = true;

                    // servicesStarted is still false here, so AfterRun reports that nothing was
                    // started.
                    return servicesStarted;
                }

                global::System.Diagnostics.Debug.Assert(statesSynchroStarted);



                bool monitoringStarted = systemDevice.ExecuteAsynchronousDeviceService(MONITORING_SYNCHRO_SERVICE_ID, this, new object[] { synchroFrequency });
                // A service that fails to start is marked finished at once, so the completion
                // check does not wait for it.
                if (!monitoringStarted)
                {
                    monitoringFinished = true; ;
                }

                global::System.Diagnostics.Debug.Assert(monitoringStarted);
                if (launchCommand)
                {
                    global::System.Diagnostics.Debug.Assert(systemDevice.AsynchronousServiceExists(COMMAND_SYNCHRO_SERVICE_ID));

                    // The command service gets a fixed 1000 as its argument, not synchroFrequency.
                    bool commandSynchroStarted = systemDevice.ExecuteAsynchronousDeviceService(COMMAND_SYNCHRO_SERVICE_ID, this, new object[] { 1000 });

                    if (!commandSynchroStarted)
                    {
                        commandFinished = true;
                    }

                    global::System.Diagnostics.Debug.Assert(commandSynchroStarted);
                }
                else
                {
                    // debug mode: don't start the command service
                    commandFinished = true;
                }

                bool checkForDrivePresenceStarted = systemDevice.ExecuteAsynchronousDeviceService(CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID, this);
                if (!checkForDrivePresenceStarted)
                {
                    checkForDrivePresenceFinished = true; ;
                }

                global::System.Diagnostics.Debug.Assert(checkForDrivePresenceStarted);
                bool scopeSupported = systemDevice.ScopeSupported;
                // Without scope support the scope flag is set in advance, so only four callbacks
                // are needed to complete the run.
                if (scopeSupported)
                {
                    global::System.Diagnostics.Debug.Assert(systemDevice.AsynchronousServiceExists(SCOPE_SYNCHRO_SERVICE_ID));

                    bool scopeSynchroStarted = systemDevice.ExecuteAsynchronousDeviceService(SCOPE_SYNCHRO_SERVICE_ID, this, new object[] { synchroFrequency });
                    if (!scopeSynchroStarted)
                    {
                        scopeSynchroFinished = true;
                    }

                    global::System.Diagnostics.Debug.Assert(scopeSynchroStarted);

                }
                else
                {
                    scopeSynchroFinished = true;
                }

                // The protocol lock taken next is released in the callback once every flag is set.
                this.servicesStarted = true;
                systemDevice.protocolsManager.LockProtocol();

                // NEVER LET THIS BLOC WITHOUT RE-ENABLING LABELS AND BUTTONS REFRESHING !!!!!!!!!!!!
                systemDevice.FunctionManager.EnableNotifications(true);
            }
            return servicesStarted;
        }


        /// <summary>
        /// Runs once for each ending service. The lock serializes concurrent ends, so the five
        /// flags are set and tested together. Notifications stay disabled for the whole callback
        /// and are re-enabled at its end through the manager captured on entry.
        /// </summary>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            // Kept for the end: the system device may be released (its functions manager let go) once the
            // synchronized flag below has ended the disconnect's wait.
            RENLAVO.FM.Architecture.IFunctionsProvider functionManager = systemDevice.FunctionManager;
            functionManager.EnableNotifications(false);

            // When Disconnect ends, the flag bookkeeping and the completion step are skipped; only
            // the else branch runs.
            if (serviceId != "Disconnect") //to avoid sync problem with disconnect for eDD comm change 419989
            {

                lock (this)
                {
                    switch (serviceId)
                    {
                        case STATES_SYNCHRO_SERVICE_ID:
                            this.statesSynchroFinished = true; ;
                            global::System.Diagnostics.Debug.WriteLine("ConnectService: STATES_SYNCHRO finished");
                            break;
                        case MONITORING_SYNCHRO_SERVICE_ID:
                            this.monitoringFinished = true; ;
                            global::System.Diagnostics.Debug.WriteLine("ConnectService: MONITORING_SYNCHRO_SERVICE_ID finished");
                            break;
                        case COMMAND_SYNCHRO_SERVICE_ID:
                            this.commandFinished = true; ;
                            global::System.Diagnostics.Debug.WriteLine("ConnectService: COMMAND_SYNCHRO_SERVICE_ID finished");
                            break;
                        case SCOPE_SYNCHRO_SERVICE_ID:
                            this.scopeSynchroFinished = true; ;
                            global::System.Diagnostics.Debug.WriteLine("ConnectService: SCOPE_SYNCHRO_SERVICE_ID finished");
                            break;
                        case CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID:
                            this.checkForDrivePresenceFinished = true;
                            global::System.Diagnostics.Debug.WriteLine("ConnectService: CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID finished");
                            break;
                        default:
                            global::System.Diagnostics.Debug.Fail("Unexpected service end.");
                            break;
                    }

                    if (!connectionLost)
                    {
                        // Polled on each callback until a timeout is seen. After that it stays
                        // true for the rest of the run.
                        connectionLost = systemDevice.protocolsManager.IsInTimeout();

                        if (connectionLost)
                        {
                            //set connected  param to 4
                            if (connectedAtt != null)
                            {
                                connectedAtt.ChangeFrom(this, (uint)feedbackSWDynamicBrick.ConnectionLost);
                            }

                            // Disconnect is started only if it is not already running. The loss is
                            // logged in either case.
                            if (!kernel.ServicesManager.IsRunning(DisconnectAction.DISCONNECT_FCT_ID))
                            {
                                systemDevice.functionManager.ExecuteFunctionId(DisconnectAction.DISCONNECT_FCT_ID, this);
                            }
                            kernel.ServicesManager.NotifyError(ErrorLevel.logged,Properties.Resources.CONNECTION_LOST);
                        }

                    }

                    // All five services are done: release the protocol lock taken in
                    // ExecuteFunction, run AfterConnectedMode, mark the DTM not synchronized and
                    // clear the timeout flag so the next connection starts clean.
                    if (statesSynchroFinished && monitoringFinished && commandFinished && scopeSynchroFinished && checkForDrivePresenceFinished)
                    {
                        systemDevice.ProtocolManager.ReleaseProtocolLock();
                        kernel.ServicesManager.ExecuteInternalService(AFTER_SYNCHRO_SERVICE_ID, systemDevice);

                        //set synchronized flag to false
                        global::System.Diagnostics.Debug.WriteLine("Before setting non-synchronized");
                        bool attResult = this.synchronizedAtt.ChangeFrom(this, (uint)SynchronizedState.No);
                        global::System.Diagnostics.Debug.WriteLine("After setting non-synchronized");

						global::System.Diagnostics.Debug.Assert(attResult);
						//set the DTMSynchronizedMode to Non-Sync(0)
						if(dtmSynchronizedModeAtt!=null)
						{
                            global::System.Diagnostics.Debug.WriteLine("Alex::Before setting non-synchronized for DTMSynchronizedMode");
                            attResult = dtmSynchronizedModeAtt.ChangeFrom(this, NOTSYNCHRONIZED);
                            global::System.Diagnostics.Debug.WriteLine("Alex::After setting non-synchronized for DTMSynchronizedMode");
							global::System.Diagnostics.Debug.Assert(attResult);
						}

                        //clear the time out flag in the ComFG. To clean, the timeout flag should be cleared from here.
						systemDevice.protocolsManager.SetTimeoutFlag(false);
                    }
                }
            }
            else
            {
                // When Disconnect ends after a timeout, the status is written as connection lost
                // again.
                if ((connectedAtt != null) && (connectionLost))
                {
                    connectedAtt.ChangeFrom(this, (uint)feedbackSWDynamicBrick.ConnectionLost);
                }
            }


            // Reenable now navigator refreshing.
            functionManager.EnableNotifications(true);
        }

        #endregion
    }
}
