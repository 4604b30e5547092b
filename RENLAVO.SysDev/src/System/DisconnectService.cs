/*
 * Takes the system out of synchronized mode. BeforeRun creates a fresh completion event and looks
 * up the Synchronized attribute. ExecuteFunction then listens for changes to that attribute; when
 * it reads "YES", it asks each running synchronization service to stop asynchronously, waits for
 * all of them, and then waits up to 30 seconds for the attribute to turn "NO". The change handler
 * signals the event shared with ExecuteFunction, and AfterRun hands servicesEnded back to the
 * caller. BeforeRun must run before ExecuteFunction, because ExecuteFunction uses both the event
 * and the attribute it sets.
 */
using System;
using System.Collections.Generic;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using System.Threading;
using System.Diagnostics;

namespace RENLAVO.SysDev.System
{
    [DefaultService(false)]
    class DisconnectService : FunctionService, IAsynchronousServiceLauncher
    {
        private delegate bool StopService(string serviceId);

        #region Private services id
        private readonly SystemDeviceBrick systemDevice;
        private const string STATES_SYNCHRO_SERVICE_ID = "StatesSynchro";
        private const string MONITORING_SYNCHRO_SERVICE_ID = "Monitoring";
        private const string COMMAND_SYNCHRO_SERVICE_ID = "CommandSynchroService";
        private const string SCOPE_SYNCHRO_SERVICE_ID = "ScopeSynchroService";
        private const string CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID = "CheckForDrivePresence";
        #endregion

        #region Update synchro flags
        /// <summary>
        /// Path in the extra-data parameters manager of the attribute whose "YES" or "NO" value
        /// tells whether the system is synchronized.
        /// </summary>
        private const string SYNCHRO_ATT_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private const string SYNCHRO_ON = "YES";
        private const string SYNCHRO_OFF = "NO";
        private ParametersManager.Valorizations.Attributes.IAttribute syncrhroAtt;
        #endregion
        /// <summary>
        /// Signaled by syncrhroAtt_ValueChanged when the attribute becomes "NO". Each BeforeRun
        /// recreates it unsignaled.
        /// </summary>
        private ManualResetEvent synchroFinished;
        /// <summary>
        /// Result returned by AfterRun. It is set to true only on the "YES" path of
        /// ExecuteFunction, and nothing here sets it back to false, so after one such run it stays
        /// true for later runs of the same instance.
        /// </summary>
        private bool servicesEnded;

        public DisconnectService(SystemDeviceBrick serviceOwner)
            : base("SystemFunctions", "Disconnect", serviceOwner)
        {
            systemDevice = serviceOwner;
            this.servicesEnded = false;
        }

        public override bool BeforeRun(params object[] arguments)
        {
            this.synchroFinished = new ManualResetEvent(false);
           
            this.syncrhroAtt = systemDevice.extraDataParametersManager.GetAttribute(SYNCHRO_ATT_PATH);
            Debug.Assert(this.syncrhroAtt != null);
            return true;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return new object[] { this.servicesEnded };
        }

        protected override bool ExecuteFunction()
        {
            // Thirty seconds in milliseconds: the longest wait for the flag to turn "NO".
            int timeOut = 30 * 1000;

            // Subscribed before the value is read, so a change to "NO" made while the services
            // stop still sets the manual-reset event, and WaitOne below then returns at once.
            this.syncrhroAtt.ValueChanged += new ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler(syncrhroAtt_ValueChanged);

            string val = syncrhroAtt.AsString();
            // Any value other than "YES" skips all stopping and waiting, and servicesEnded keeps
            // its previous value.
            if (val == SYNCHRO_ON)
            {
                ManualResetEvent resetEvtStateSych = new ManualResetEvent(false);
                ManualResetEvent resetEvtMonitoringSych = new ManualResetEvent(false);
                ManualResetEvent resetEvtCommandSych = new ManualResetEvent(false);
                ManualResetEvent resetEvtScopeSych = new ManualResetEvent(false);
                ManualResetEvent resetEvtCheckForDrive = new ManualResetEvent(false);
                // Only the events of services actually asked to stop are added here, so the wait
                // below never blocks on an event that no one will set.
                List<EventWaitHandle> resetEvts = new List<EventWaitHandle>();

                if (this.systemDevice.IsServiceRunning(STATES_SYNCHRO_SERVICE_ID))
                {
                    resetEvts.Add(resetEvtStateSych);
                    this.systemDevice.StopAsynchronousDeviceService(STATES_SYNCHRO_SERVICE_ID, resetEvtStateSych);
                }

                if (this.systemDevice.IsServiceRunning(MONITORING_SYNCHRO_SERVICE_ID))
                {
                    resetEvts.Add(resetEvtMonitoringSych);
                    this.systemDevice.StopAsynchronousDeviceService(MONITORING_SYNCHRO_SERVICE_ID, resetEvtMonitoringSych);
                }

                if (this.systemDevice.IsServiceRunning(COMMAND_SYNCHRO_SERVICE_ID))
                {
                    resetEvts.Add(resetEvtCommandSych);
                    systemDevice.StopAsynchronousDeviceService(COMMAND_SYNCHRO_SERVICE_ID, resetEvtCommandSych);
                }

                if (this.systemDevice.IsServiceRunning(CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID))
                {
                    resetEvts.Add(resetEvtCheckForDrive);
                    systemDevice.StopAsynchronousDeviceService(CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID, resetEvtCheckForDrive);
                }

                // The scope synchronization service is considered only when the device supports
                // scope.
                if (systemDevice.ScopeSupported)
                {
                    if (this.systemDevice.IsServiceRunning(SCOPE_SYNCHRO_SERVICE_ID))
                    {
                        resetEvts.Add(resetEvtScopeSych);
                        this.systemDevice.StopAsynchronousDeviceService(SCOPE_SYNCHRO_SERVICE_ID, resetEvtScopeSych);
                    }
                }

                // WaitHandle.WaitAll throws on an empty array, so the wait is skipped when no
                // service was running.
                if (resetEvts.Count > 0)
                {
                    WaitHandle.WaitAll(resetEvts.ToArray());
                }

                
                bool signaled;
                lock (synchroFinished)
                {
                    //wait for synchro flag update.
                    signaled = this.synchroFinished.WaitOne(timeOut, false);
                }

                // A timeout is only logged. The method still marks the services as ended and
                // returns true.
                if (signaled == false)
                {
                    Debug.WriteLine("Time out while going to unsynchronized.");
                }
                else
                {
                    Debug.WriteLine("Succefully disconnected !");
                }
                this.servicesEnded = true;
                
            }

            // A new delegate for the same target and method compares equal, so this removes the
            // handler added above.
            this.syncrhroAtt.ValueChanged -= new ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler(syncrhroAtt_ValueChanged);
            return true;
        }

        /// <summary>
        /// Runs on whatever thread raises ValueChanged. Only the "NO" value signals; changes to any
        /// other value are ignored.
        /// </summary>
        private void syncrhroAtt_ValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            string val = attribute.AsString();

            if (val == SYNCHRO_OFF)
            {
                Debug.WriteLine("Synchronization stopped detected.");
                synchroFinished.Set();
            }
        }

        #region IAsynchronousServiceLauncher Membres

        /// <summary>
        /// Empty: this service waits on the events it passed to StopAsynchronousDeviceService
        /// rather than on this notification.
        /// </summary>
        void IAsynchronousServiceLauncher.NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {

        }

        #endregion
    }
}
