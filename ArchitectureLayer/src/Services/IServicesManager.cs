using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ArchitectureLayer.Architecture.States;

namespace ArchitectureLayer.Services
{
    /// <summary>
    /// Registry and lifecycle of services. Overloads without an owner find a service by id alone;
    /// those with an owner narrow the match.
    /// </summary>
    public interface IServicesManager
    {
        /// <summary>
        /// ErrorLevel sets how serious the error is, from None to FatalError.
        /// </summary>
        void NotifyError(ErrorLevel errorLevel, string errorMessage);

        /// <summary>
        /// Services are keyed by id and, when given, owner.
        /// </summary>
        void RegisterSynchronousService(SynchronousService synchronousService);

        void UnregisterSynchronousService(string serviceId);

        /// <summary>
        /// Removes only the registration that belongs to this owner.
        /// </summary>
        void UnregisterSynchronousService(string serviceId, IServiceOwner owner);

        /// <summary>
        /// Initialize a synchronous service.
        /// The initialize of a synchronous services depend of the load of a library.
        /// If the load of the library successed the initialization return true else false.
        /// </summary>
        /// <param name="serviceId">Synchronous service Id.</param>
        /// <param name="arguments">Synchronous service arguments.</param>
        /// <returns>Call done or not.</returns>
        bool InitInternalService(string serviceId, params object[] arguments);

        /// <summary>
        /// Initialize a synchronous service.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="owner">Service owner.</param>
        /// <param name="arguments">Service args.</param>
        /// <returns>Call done or not.</returns>
        bool InitInternalService(string serviceId, IServiceOwner owner, params object[] arguments);

        /// <summary>
        /// Execute a synchronous service.
        /// </summary>
        /// <param name="serviceId">Synchronous service Id.</param>
        /// <param name="arguments">Synchronous service arguments.</param>
        /// <returns>Result of the synchronous service.</returns>
        object[] ExecuteInternalService(string serviceId, params object[] arguments);

        /// <summary>
        /// Execute a synchronous service.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="owner">Service owner.</param>
        /// <param name="arguments">Service args.</param>
        /// <returns>Returns the result of the synchronous service.</returns>
        object[] ExecuteInternalService(string serviceId, IServiceOwner owner, params object[] arguments);

        /// <summary>
        /// End the internal service.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="arguments">Service args.</param>
        void EndInternalService(string serviceId, params object[] arguments);

        /// <summary>
        /// End the internal service.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="owner">Service Owner.</param>
        /// <param name="arguments">Service Args.</param>
        void EndInternalService(string serviceId,  IServiceOwner owner, params object[] arguments);

        /// <summary>
        /// Methode call to check if a synchronous service is registered.
        /// </summary>
        /// <param name="serviceId">Service Id.</param>
        /// <param name="owner">Service owner.</param>
        /// <returns>True if the service is registered.</returns>
        bool SynchronousServiceRegistered(string serviceId, IServiceOwner owner);

        /// <summary>
        /// Methode call to check if a synchronous service is registered.
        /// </summary>
        /// <param name="serviceId">Service Id.</param>
        /// <returns>True if the service is registered.</returns>
        bool SynchronousServiceRegistered(string serviceId);

        /// <summary>
        /// An asynchronous service runs in a loop; use Start and Stop, Pause and Continue to
        /// control it.
        /// </summary>
        void RegisterAsynchronousService(AsynchronousService asynchronousService);

        void UnregisterAsynchronousService(string serviceId);

        void UnregisterAsynchronousService(string serviceId, IServiceOwner owner);


        /// <summary>
        /// The lookup is made by both id and owner.
        /// </summary>
        bool AsynchronousServiceRegistered(string serviceId, IServiceOwner owner);

        bool AsynchronousServiceRegistered(string serviceId);

        /// <summary>
        /// Value called to start an aynchronous method.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="launcher">Launcher for the notify finished event.</param>
        /// <param name="arguments">Service arguments.</param>
        /// <returns>If the service start.</returns>
        bool Start(string serviceId, IAsynchronousServiceLauncher launcher, params object[] arguments);

        /// <summary>
        /// Value called to start an aynchronous method.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="launcher">Launcher for the notify finished event.</param>
        /// <param name="ServiceResult">Info return from the method: Rejected(If the method was not correctly pause because of the quit of the service),
        /// Cancelled(The service was stopped by demand), Accepted.</param>
        /// <param name="arguments">Service arguments.</param>
        /// <returns>If the service start. </returns>
        bool Start(string serviceId, IAsynchronousServiceLauncher launcher, out ServiceResult ServiceResult, 
            params object[] arguments);

        /// <summary>
        /// Value called to start an aynchronous method.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="owner">Service owner.</param>
        /// <param name="launcher">Launcher for the notify finished event.</param>
        /// <param name="arguments">Service arguments.</param>
        /// <returns>If the service start.</returns>
        bool Start(string serviceId, IServiceOwner owner, IAsynchronousServiceLauncher launcher, 
            params object[] arguments);

        /// <summary>
        /// Value called to stop an aynchronous method.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <returns>If the service is stop.</returns>
        bool Stop(string serviceId);

        /// <summary>
        /// Value called to stop an aynchronous method.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="owner">Service owner.</param>
        /// <returns>If the service is stop.</returns>
        bool Stop(string serviceId, IServiceOwner owner);

        /// <summary>
        /// Value called to stop an aynchronous method.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="owner">Service owner.</param>
        /// <param name="evtStopped">ManualResetEvent for the stopped state.</param>
        /// <returns>If the service is stop.</returns>
        bool Stop(string serviceId, IServiceOwner owner, ManualResetEvent evtStopped);

        /// <summary>
        /// Value called to pause all running services.
        /// </summary>
        /// <param name="exceptions">List of services not to pause.</param>
        /// <returns>If service pause.</returns>
        bool PauseAllServices(List<string> exceptions);

        /// <summary>
        /// Value called to continue all running services.
        /// </summary>
        /// <returns>If services continued.</returns>
        bool ContinueAllServices();

        /// <summary>
        /// Value called to pause an aynchronous method.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <returns>If service pause.</returns>
        bool Pause(string serviceId);

        /// <summary>
        /// Value called to pause an aynchronous method.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="owner">Service owner.</param>
        /// <returns>If service pause.</returns>
        bool Pause(string serviceId, IServiceOwner owner);

        /// <summary>
        /// Value called to pause an aynchronous method.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="owner">Service owner.</param>
        /// <param name="evtPaused">ManualResetEvent for paused.</param>
        /// <returns>If service pause.</returns>
        bool Pause(string serviceId, IServiceOwner owner, ManualResetEvent evtPaused);

        /// <summary>
        /// Value called to pause an aynchronous method.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="evtPaused">ManualResetEvent for paused.</param>
        /// <returns>If service pause.</returns>
        bool Pause(string serviceId, ManualResetEvent evtPaused);

        /// <summary>
        /// Value called to continue an aynchronous method.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <returns>If service continued</returns>
        bool Continue(string serviceId);

        /// <summary>
        /// Value called to continue an aynchronous method.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="owner">Service owner.</param>
        /// <returns>If service continued</returns>
        bool Continue(string serviceId, IServiceOwner owner);

        /// <summary>
        /// Value called to continue an aynchronous method.
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="owner">Service owner.</param>
        /// <param name="evtContinued">ManualResetEvent for continued.</param>
        /// <returns>If service continued.</returns>
        bool Continue(string serviceId, IServiceOwner owner, ManualResetEvent evtContinued);

        /// <summary>
        /// Value called to continue an aynchronous method..
        /// </summary>
        /// <param name="serviceId">Service id.</param>
        /// <param name="evtContinued">ManualResetEvent for continued.</param>
        /// <returns>If service continued.</returns>
        bool Continue(string serviceId, ManualResetEvent evtContinued);

        /// <summary>
        /// Graphical services are keyed only by id; these overloads take no owner.
        /// </summary>
        void RegisterGraphicalService(GraphicalService graphicalService);

        void UnregisterGraphicalService(string serviceId);

        /// <summary>
        /// Returns the registered graphical service for this id.
        /// </summary>
        GraphicalService GetRegisterGraphicalService(string serviceId);

        bool GraphicalServiceRegistered(string serviceId);

        /// <summary>
        /// Drops every service of every kind registered by this owner.
        /// </summary>
        void UnregisterServices(IServiceOwner owner);

        /// <summary>
        /// Function who allow the user to execute an external service.
        /// </summary>
        /// <param name="serviceId">The service id.</param>
        /// <param name="serviceArguments">Service argument</param>
        /// <returns>Return the result of the service execution.</returns>
        string ExecuteExternalService(string serviceId, string serviceArguments);

        /// <summary>
        /// Event id and arguments are passed as strings.
        /// </summary>
        void NotifyEvent(string eventId, string eventArguments);

        /// <summary>
        /// Methode pour start un domain action.
        /// </summary>
        /// <returns>The id from the action started.</returns>
        System.Guid StartDomainAction();

        /// <summary>
        /// Methode pour stop un domain action.
        /// </summary>
        /// <param name="startedActionId">Id de retour de start action.</param>
        void StopDomainAction(System.Guid startedActionId);

        /// <summary>
        /// Set the new culture info
        /// </summary>
        /// <param name="newCulture">The new culture info.</param>
        void ChangeUICulture(CultureInfo newCulture);

        /// <summary>
        /// Get the culture info of the archi
        /// </summary>
        /// <returns>The culture info of the archi</returns>
        CultureInfo GetUICulture();

        /// <summary>
        /// Change the time to wait between the 2 step of a asynchronous service loop.
        /// </summary>
        /// <param name="serviceId">The service id.</param>
        void ChangeWaitTimeFromAsynchronousServiceLoop(string serviceId, int timeBetweenSteps);

        /// <summary>
        /// Indicates if the service with the service id is running.
        /// </summary>
        /// <param name="serviceId">The service id.</param>
        /// <returns>Running state of the service.</returns>
        bool IsRunning(string serviceId);
    }
}
