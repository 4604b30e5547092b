namespace RENLAVO.SysDev.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Threading;
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;

    /// <summary>
    /// <para>Category:		Service</para>
    /// <para>Description:	Pause the connection.</para> 
    /// </summary>
    [DefaultService(false)]
    public class PauseConnectService : SynchronousService
    {
        private const string STATES_SYNCHRO_SERVICE_ID = "StatesSynchro";

        private const string MONITORING_SYNCHRO_SERVICE_ID = "Monitoring";
        
        private const string COMMAND_SYNCHRO_SERVICE_ID = "CommandSynchroService";

        private const string SCOPE_SYNCHRO_SERVICE_ID = "ScopeSynchroService";

        private const string CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID = "CheckForDrivePresence";

        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Variable for service Paused State
        /// </summary>
        private bool servicesPaused = false;

        /// <summary>
        /// Initializes a new instance of the PauseConnectService class.
        /// </summary>
        /// <param name="serviceOwner">
        /// Owner of the service.
        /// </param>
        public PauseConnectService(SystemDeviceBrick serviceOwner)
            : base("PauseConnect", serviceOwner)
        {
            this.systemDevice = serviceOwner;
            //Initializing the flag to false
            this.servicesPaused = false;
        }

        /// <summary>
        /// Pauses the running synchronization services.
        /// </summary>
        /// <param name="arguments">
        /// Not used.
        /// </param>
        /// <returns>
        /// True once the running services are paused.
        /// </returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            //Initialising the variable to false.
            servicesPaused = false;

            // Create ManualResetEvent objects
            ManualResetEvent stateSynchroService   = new ManualResetEvent(false);
            ManualResetEvent monitoringService     = new ManualResetEvent(false);
            ManualResetEvent commandSynchroService = new ManualResetEvent(false);
            ManualResetEvent scopeSynchroService   = new ManualResetEvent(false);
            ManualResetEvent checkDrivePresenceService = new ManualResetEvent(false);

            // A list to hold our ManualResetEvent objects
            List<EventWaitHandle> mres = new List<EventWaitHandle>();

            // Check for a running server.
            if (this.systemDevice.IsServiceRunning(STATES_SYNCHRO_SERVICE_ID))
            {
                mres.Add(stateSynchroService);
                kernel.ServicesManager.Pause(STATES_SYNCHRO_SERVICE_ID, stateSynchroService);
            }

            // Check for a running server.
            if (this.systemDevice.IsServiceRunning(MONITORING_SYNCHRO_SERVICE_ID))
            {
                mres.Add(monitoringService);
                kernel.ServicesManager.Pause(MONITORING_SYNCHRO_SERVICE_ID, monitoringService);
            }

            // Check for a running server.
            if (this.systemDevice.IsServiceRunning(COMMAND_SYNCHRO_SERVICE_ID))
            {
                mres.Add(commandSynchroService);
                kernel.ServicesManager.Pause(COMMAND_SYNCHRO_SERVICE_ID, commandSynchroService);
            }

            // Check for a running server.
            if (this.systemDevice.IsServiceRunning(CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID))
            {
                mres.Add(checkDrivePresenceService);
                kernel.ServicesManager.Pause(CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID, checkDrivePresenceService);
            }

            // The scope synchronisation service is considered only when the device supports scope.
            if (this.systemDevice.ScopeSupported)
            {
                // Check for a running server.
                if (this.systemDevice.IsServiceRunning(SCOPE_SYNCHRO_SERVICE_ID))
                {
                    mres.Add(scopeSynchroService);
                    kernel.ServicesManager.Pause(SCOPE_SYNCHRO_SERVICE_ID, scopeSynchroService);
                }
            }

            // Wait until all objects are signaled (paused).
            if (mres.Count > 0)
            {
                // Blocks with no timeout until every paused service signals. WaitAll also accepts
                // at most 64 handles, and here there are never more than five.
                WaitHandle.WaitAll(mres.ToArray());
            }

            servicesPaused = true;
            return new object[] { servicesPaused };
        }
    }
}
