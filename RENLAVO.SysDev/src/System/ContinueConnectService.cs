/*
 * Resumes the connection's asynchronous synchronization services and blocks until each of them
 * signals its event. DoExecute creates one unsignalled event per service and passes each one, with
 * the service id, to the services manager's Continue call. It then waits on all the events
 * together. The scope service is included only when the owner is a SystemDeviceBrick that supports
 * scope. After the wait it returns true; there is no timeout, so an event that is never signalled
 * keeps the caller blocked.
 */
using System.Threading;
using ArchitectureLayer.Architecture;
using  ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using System.Collections.Generic;

namespace RENLAVO.SysDev.System
{
    [DefaultService(true)]
    public class ContinueConnectService : SynchronousService
    {
        #region Service IDS needed.

        const string STATES_SYNCHRO_SERVICE_ID = "StatesSynchro";
        const string MONITORING_SYNCHRO_SERVICE_ID = "Monitoring";
        const string COMMAND_SYNCHRO_SERVICE_ID = "CommandSynchroService";
        const string SCOPE_SYNCHRO_SERVICE_ID = "ScopeSynchroService";
        const string CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID = "CheckForDrivePresence";

        /// <summary>
        /// Set by a cast in the constructor, so an owner that is not an IDeviceBrick throws
        /// InvalidCastException there.
        /// </summary>
        private IDeviceBrick deviceBrick = null;

        #endregion

        #region Constructors

        public ContinueConnectService(IArchitectureElement serviceOwner)
            : base("ContinueConnect", serviceOwner)
        {
            this.deviceBrick = (IDeviceBrick)serviceOwner;
        }

        #endregion

        #region Overridden methods

        protected override object[] DoExecute(params object[] arguments)
        {
            ManualResetEvent statesSynchroFinished           = new ManualResetEvent(false);
            ManualResetEvent monitoringFinished              = new ManualResetEvent(false);
            ManualResetEvent commandFinished                 = new ManualResetEvent(false);
            // Created even when scope is unsupported, but in that case it is never added to the
            // wait list.
            ManualResetEvent scopeSynchroFinished            = new ManualResetEvent(false);
            ManualResetEvent checkForDrivePresenceFinished   = new ManualResetEvent(false);

            List<EventWaitHandle> synchroEvents = new List<EventWaitHandle>();

            synchroEvents.Add(statesSynchroFinished);
            kernel.ServicesManager.Continue(STATES_SYNCHRO_SERVICE_ID, statesSynchroFinished);

            synchroEvents.Add(monitoringFinished);
            kernel.ServicesManager.Continue(MONITORING_SYNCHRO_SERVICE_ID, monitoringFinished);

            synchroEvents.Add(commandFinished);
            kernel.ServicesManager.Continue(COMMAND_SYNCHRO_SERVICE_ID, commandFinished);

            synchroEvents.Add(checkForDrivePresenceFinished);
            kernel.ServicesManager.Continue(CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID, checkForDrivePresenceFinished);

            SystemDeviceBrick systemDevice = deviceBrick as SystemDeviceBrick;
            if ((systemDevice != null) && (systemDevice.ScopeSupported))
            {
                synchroEvents.Add(scopeSynchroFinished);
                kernel.ServicesManager.Continue(SCOPE_SYNCHRO_SERVICE_ID, scopeSynchroFinished);
            }

            if (synchroEvents.Count > 0)
            {
                // WaitAll blocks with no timeout until every listed event is set.
                WaitHandle.WaitAll(synchroEvents.ToArray());
            }


            // The result is true whenever the wait returns; the services' own outcomes are not
            // read here.
            return new object[] { true };
        }
        #endregion
    }
}
