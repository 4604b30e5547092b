/*
 * Implements IServicesManager so that only two members return a value instead of throwing. The
 * two-argument ExecuteInternalService returns a one-element array holding an empty string, and
 * GetUICulture returns null. Every other member throws NotSupportedException, whether it
 * registers, starts, stops, pauses or continues services, handles domain actions or changes
 * culture. Most members are explicit interface implementations, so they can only be reached
 * through an IServicesManager reference.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ArchitectureLayer.Services;

namespace LocalizationTools.PM.Architecture
{
    class MyServicesManager : IServicesManager
    {
        /// <summary>
        /// Set once in the constructor; readonly keeps it from being replaced afterwards.
        /// </summary>
        private readonly ILog log;

        public MyServicesManager(ILog log)
        {
            // There is no null check, so a null logger is stored as given.
            this.log = log;
        }
        #region IServicesManager Members

        /// <summary>
        /// Error reports are refused with NotSupportedException, so nothing is recorded for the
        /// given level and message.
        /// </summary>
        void IServicesManager.NotifyError(ErrorLevel errorLevel, string errorMessage)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Synchronous registration, its two unregister overloads and both registered-queries
        /// throw, so no synchronous service can be set up here.
        /// </summary>
        void IServicesManager.RegisterSynchronousService(SynchronousService synchronousService)
        {
            throw new NotSupportedException();
        }

        void IServicesManager.UnregisterSynchronousService(string serviceId)
        {
            throw new NotSupportedException();
        }

        void IServicesManager.UnregisterSynchronousService(string serviceId, IServiceOwner owner)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws instead of returning false, so probing for a service needs a try/catch.
        /// </summary>
        bool IServicesManager.SynchronousServiceRegistered(string serviceId, IServiceOwner owner)
        {
            throw new NotSupportedException();
        }

        bool IServicesManager.SynchronousServiceRegistered(string serviceId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The asynchronous register, unregister and registered-query members mirror the
        /// synchronous ones and throw.
        /// </summary>
        void IServicesManager.RegisterAsynchronousService(AsynchronousService asynchronousService)
        {
            throw new NotSupportedException();
        }

        void IServicesManager.UnregisterAsynchronousService(string serviceId)
        {
            throw new NotSupportedException();
        }

        void IServicesManager.UnregisterAsynchronousService(string serviceId, IServiceOwner owner)
        {
            throw new NotSupportedException();
        }

        bool IServicesManager.AsynchronousServiceRegistered(string serviceId, IServiceOwner owner)
        {
            throw new NotSupportedException();
        }

        bool IServicesManager.AsynchronousServiceRegistered(string serviceId)
        {
            throw new NotSupportedException();
        }

        bool IServicesManager.Start(string serviceId, IAsynchronousServiceLauncher launcher, params object[] arguments)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The exception leaves the method before the out ServiceResult is assigned, so the
        /// caller's variable is not updated.
        /// </summary>
        bool IServicesManager.Start(string serviceId, IAsynchronousServiceLauncher launcher, out ServiceResult ServiceResult, params object[] arguments)
        {
            throw new NotSupportedException();
        }

        bool IServicesManager.Start(string serviceId, IServiceOwner owner, IAsynchronousServiceLauncher launcher, params object[] arguments)
        {
            throw new NotSupportedException();
        }

        bool IServicesManager.Stop(string serviceId)
        {
            throw new NotSupportedException();
        }

        bool IServicesManager.Stop(string serviceId, IServiceOwner owner)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// evtStopped is never set because the method throws first; a caller that catches the
        /// exception and then waits on the event without a timeout blocks.
        /// </summary>
        bool IServicesManager.Stop(string serviceId, IServiceOwner owner, ManualResetEvent evtStopped)
        {
            throw new NotSupportedException();
        }

        #region IServicesManager Members


        /// <summary>
        /// The pause and continue members are public rather than explicit, so they can also be
        /// called on the class itself; each still throws.
        /// </summary>
        public bool PauseAllServices(List<string> exceptions)
        {
            throw new NotSupportedException();
        }

        public bool ContinueAllServices()
        {
            throw new NotSupportedException();
        }

        public bool Pause(string serviceId)
        {
            throw new NotSupportedException();
        }

        public bool Pause(string serviceId, IServiceOwner owner)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// As with Stop, the supplied event is never signalled.
        /// </summary>
        public bool Pause(string serviceId, IServiceOwner owner, ManualResetEvent evtPaused)
        {
            throw new NotSupportedException();
        }

        public bool Pause(string serviceId, ManualResetEvent evtPaused)
        {
            throw new NotSupportedException();
        }

        public bool Continue(string serviceId)
        {
            throw new NotSupportedException();
        }

        public bool Continue(string serviceId, IServiceOwner owner)
        {
            throw new NotSupportedException();
        }

        public bool Continue(string serviceId, IServiceOwner owner, ManualResetEvent evtContinued)
        {
            throw new NotSupportedException();
        }

        public bool Continue(string serviceId, ManualResetEvent evtContinued)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Graphical services cannot be registered, so GetRegisterGraphicalService never returns an
        /// instance.
        /// </summary>
        void IServicesManager.RegisterGraphicalService(GraphicalService graphicalService)
        {
            throw new NotSupportedException();
        }

        void IServicesManager.UnregisterGraphicalService(string serviceId)
        {
            throw new NotSupportedException();
        }

        GraphicalService IServicesManager.GetRegisterGraphicalService(string serviceId)
        {
            throw new NotSupportedException();
        }

        bool IServicesManager.GraphicalServiceRegistered(string serviceId)
        {
            throw new NotSupportedException();
        }

        void IServicesManager.UnregisterServices(IServiceOwner owner)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Initialising and ending internal services both throw, while the two-argument
        /// ExecuteInternalService below returns a value without any prior init.
        /// </summary>
        bool IServicesManager.InitInternalService(string serviceId, params object[] arguments)
        {
            throw new NotSupportedException();
        }

        bool IServicesManager.InitInternalService(string serviceId, IServiceOwner owner, params object[] arguments)
        {
            throw new NotSupportedException();
        }

        object[] IServicesManager.ExecuteInternalService(string serviceId, params object[] arguments)
        {            
            // Ignores serviceId and arguments and builds a new array on every call with one
            // element, string.Empty, so a caller reading result[0] gets an empty string, not null.
            return new object[]{string.Empty};
        }

        /// <summary>
        /// Adding an IServiceOwner changes the outcome: this overload throws.
        /// </summary>
        object[] IServicesManager.ExecuteInternalService(string serviceId, IServiceOwner owner, params object[] arguments)
        {
            throw new NotSupportedException();
        }

        void IServicesManager.EndInternalService(string serviceId, params object[] arguments)
        {
            throw new NotSupportedException();
        }

        void IServicesManager.EndInternalService(string serviceId, IServiceOwner owner, params object[] arguments)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The argument string is not parsed; the call throws at once.
        /// </summary>
        string IServicesManager.ExecuteExternalService(string serviceId, string serviceArguments)
        {
            throw new NotSupportedException();
        }

        void IServicesManager.NotifyEvent(string eventId, string eventArguments)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// No action id is ever produced, and StopDomainAction throws as well.
        /// </summary>
        Guid IServicesManager.StartDomainAction()
        {
            throw new NotSupportedException();
        }

        void IServicesManager.StopDomainAction(Guid startedActionId)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Setting the culture throws and GetUICulture returns null, so neither direction yields a
        /// usable CultureInfo.
        /// </summary>
        void IServicesManager.ChangeUICulture(CultureInfo newCulture)
        {
            throw new NotSupportedException();
        }

        public CultureInfo GetUICulture()
        {
            // Returns null rather than throwing, so callers that format or compare with the result
            // must check for null first.
            return null;
        }

        void IServicesManager.ChangeWaitTimeFromAsynchronousServiceLoop(string serviceId, int timeBetweenSteps)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws rather than answering false for an unknown service id.
        /// </summary>
        bool IServicesManager.IsRunning(string serviceId)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
