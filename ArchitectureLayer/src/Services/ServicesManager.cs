/*
 * Keeps the registries of synchronous, asynchronous and graphical services and routes calls to
 * them. Register methods give each service the kernel and store it by id, and by owner too for the
 * first two kinds. Internal execute, init and end calls must pass a state-manager check and the TK
 * exchange flag before they reach the Do helpers, while external calls and events go straight to
 * the techno layer. Synchronous and asynchronous launches both go through
 * CheckServiceIsAuthorized. Asynchronous services run in AsynchronousServiceThread containers that
 * Start reserves in the running table under its lock; entries leave it when a launch fails or is
 * refused, through NotifyAsynchronousServiceExecutionFinished, or in Release. Refusals come back
 * as small Error XML strings, caught exceptions become KI_ErrorOccured events, and Release nulls
 * the kernel, after which calls that need it fail.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.ElementsProvider;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture.States;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using Tools.Collection;

namespace ArchitectureLayer.Services
{
    /// <summary>
    /// Three locks are in use. `this` guards Release and the TK exchange flag.
    /// runningAsynchronousServices guards the running table in the start, stop, pause, continue,
    /// unregister and finish paths. runningActions guards the domain action list.
    /// </summary>
    internal class ServicesManager : IServicesManager, IThreadListener, IInternalServicesProvider, IAccessible
    {

        #region Constants

        /// <summary>
        /// Names for the two XML shapes built here: an Error element whose type attribute is
        /// notSupported or cancelled, returned to callers as a string, and an ErrorOccuredArgs
        /// element with level and message attributes, sent as the KI_ErrorOccured event.
        /// </summary>
        private const string _ERROR_ELEMENT_NAME = "Error";
        private const string _ERROR_ROOT_ELEMENT_LEVEL_ATTRIBUTE_NAME = "level";
        private const string _ERROR_ROOT_ELEMENT_MESSAGE_ATTRIBUTE_NAME = "message";
        private const string _ERROR_ROOT_ELEMENT_NAME = "ErrorOccuredArgs";
        private const string _ERROR_TYPE_ATTRIBUTE_NAME = "type";
        private const string _ERROR_TYPE_NOTSUPPORTED_ATTRIBUTE_VALUE = "notSupported";
        private const string _ERROR_TYPE_CANCELLED_ATTRIBUTE_VALUE = "cancelled";

        private const int CHECK_IS_SERVICE_AUTHORIZED_RESULT_REJECTED = 0;
        private const int CHECK_IS_SERVICE_AUTHORIZED_RESULT_CANCELLED = 1;
        private const int CHECK_IS_SERVICE_AUTHORIZED_RESULT_ACCECTPED = 2;

        /// <summary>
        /// Pieces of the debug assertion message built in UnregisterAsynchronousService(string)
        /// when an id is not registered under exactly one owner.
        /// </summary>
        private const string ERROR_SERVICE_REGISTERED_BEGIN = "The service '";
        private const string ERROR_SERVICE_REGISTERED = "' is allready registered with this id and owner.";
        private const string ERROR_MORE_THAN_ONE = "' is not registered only one time : ";

        #endregion //Constants

        #region Exceptions

        /// <summary>
        /// The %1 placeholder is filled with string.Replace, not string.Format. It receives either
        /// the text from GetExceptionMessage or the not-allowed text below.
        /// </summary>
        private const string _EXCEPTION_EXECUTEINTERNALSERVICE_FAILED = "ExecuteInternalService failed : %1";
        private const string _EXCEPTION_FUNCTIONCALLNOTALLOWED_FAILED = "not allowed";

        private const string _EXCEPTION_GETGRAPHICALSERVICE_FAILED = "GetGraphicalServiceScreen failed : %1";
        #endregion //Exceptions

        #region Attributes

        /// <summary>
        /// Asynchronous services keyed first by id, then by owner, so one id can be registered
        /// under several owners. Lookups by id alone go through GetAloneEntry, and Count(id) gives
        /// the number of owners.
        /// </summary>
        private readonly DoubleDictionnary<string, IServiceOwner, AsynchronousService> registeredAsynchronousServices;
        /// <summary>
        /// Graphical services are keyed by id only, so one id holds one service whatever its owner.
        /// The owner matters only in UnregisterServices.
        /// </summary>
        private readonly Dictionary<string, GraphicalService> registeredGraphicalServices;
        private readonly DoubleDictionnary<string, IServiceOwner, SynchronousService> registeredSynchronousServices;
        /// <summary>
        /// Containers of asynchronous services that have been reserved or started. Start adds the
        /// entry before launching, so a second Start for the same id, or the same id and owner,
        /// finds it and does nothing. The table object is also the lock for every access to it.
        /// </summary>
        private readonly DoubleDictionnary<string, IServiceOwner, AsynchronousServiceThread> runningAsynchronousServices;
        private IKernel kernel;
        private ITechnoLayer remoteServicesProvider;
        /// <summary>
        /// Action ids handed out by StartDomainAction. While the list is not empty, the
        /// DOMAIN_ACTIONS_STILL_RUNNING condition stays true.
        /// </summary>
        private readonly List<Guid> runningActions = new List<Guid>();
        /// <summary>
        /// False until AllowTKExchanges(true) is called. Every internal execute, init, end and
        /// graphical screen entry point needs it, together with the state manager's approval.
        /// </summary>
        private bool tkExchangesAllowed = false;
        /// <summary>
        /// Taken from the constructing thread. It is passed to each container when it starts and is
        /// replaced by ChangeUICulture.
        /// </summary>
        private CultureInfo currentUICulture;
        /// <summary>
        /// Filled lazily on the first authorization check with an id-only lookup of
        /// CheckIsServiceAuthorized. While no such service is found, each check repeats the lookup.
        /// Once found, it stays cached.
        /// </summary>
        private SynchronousService checkIsServiceAuthorized;

        #endregion //Attributes
        #region Constructor

        /// <summary>
        /// The kernel given here is what every registered service receives, and
        /// RegisterAsynchronousService also reads its MessageExecutor. A null techno layer makes
        /// external calls answer notSupported and drops events and error notifications.
        /// </summary>
        public ServicesManager(IKernel kernelInstance, ITechnoLayer externalServicesProvider)
        {
            registeredSynchronousServices = new DoubleDictionnary<string, IServiceOwner, SynchronousService>();
            registeredAsynchronousServices = new DoubleDictionnary<string, IServiceOwner, AsynchronousService>();
            registeredGraphicalServices = new Dictionary<string, GraphicalService>();
            runningAsynchronousServices = new DoubleDictionnary<string, IServiceOwner, AsynchronousServiceThread>();
            kernel = kernelInstance;
            remoteServicesProvider = externalServicesProvider;
            currentUICulture = Thread.CurrentThread.CurrentUICulture;
        }
        #endregion //Constructor

        #region IServicesManager Members

        /// <summary>
        /// Initializes the serviecs manager
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Release the services manager
        /// </summary>
        public void Release()
        {
            // Locks this instance. The running table is read and cleared under
            // runningAsynchronousServices, the lock the start, stop and pause paths take.
            lock (this)
            {
                // The container list is read under the lock, and Stop is then called on each
                // container with the lock released. A second locked step clears the table, so any
                // entry left after the stops is dropped as well.
                List<AsynchronousServiceThread> servicesToStop;
                lock (runningAsynchronousServices)
                {
                    servicesToStop = runningAsynchronousServices.Values;
                }
                foreach (AsynchronousServiceThread serv in servicesToStop)
                {
                    Debug.WriteLine("ServicesManager:Release AsyncServiceThread still running during release, stop forced :" + serv.ServiceId);
                    serv.Stop();
                }
                lock (runningAsynchronousServices)
                {
                    runningAsynchronousServices.Clear();
                }
                  
                // After this, Register methods and the gated execute paths hit a null kernel. The
                // gated paths catch the exception, and because the provider is also null,
                // NotifyError then only writes debug output.
                kernel = null;
                remoteServicesProvider = null;
            }
        }

        /// <summary>
        /// Allows/forbids interaction with a "higher level" on the behalf of a device of the current product (TK side). Defaults false.
        /// </summary>
        /// <param name="allow">Allows/forbids interaction</param>
        public void AllowTKExchanges(bool allow)
        {
            // Same lock as Release. The readers of the flag in the execute paths do not take it.
            lock (this)
            {
                tkExchangesAllowed = allow;
            }
        }

        /// <summary>
        /// Only checks when a service replaces one with the same key, and only through Debug.Assert
        /// and Debug.Fail. In release builds nothing is checked and the caller stores the new
        /// service anyway. The existing type is expected to carry a DefaultServiceAttribute that
        /// allows overriding, and the new type to carry one too. The lookup passes inherit true, so
        /// an attribute on a base class counts.
        /// </summary>
        private void CheckRegistration(Service allreadyPresent, Service newService)
        {
            Type typeAlreadyPresent = allreadyPresent.GetType();
            Type typeNewService = newService.GetType();

            object[] attrsAlreadyPresent = typeAlreadyPresent.GetCustomAttributes(typeof(DefaultServiceAttribute), true);
            object[] attrsNewService = typeNewService.GetCustomAttributes(typeof(DefaultServiceAttribute), true);

            Debug.Assert(attrsAlreadyPresent.Length <= 1, "More than one DefaultServiceAttribute were found in the type.");
            Debug.Assert(attrsNewService.Length <= 1, "More than one DefaultServiceAttribute were found in the type.");

            DefaultServiceAttribute attrAlreadyPresent = null;
            DefaultServiceAttribute attrNewService = null;

            if (attrsAlreadyPresent.Length == 1)
            {
                attrAlreadyPresent = (DefaultServiceAttribute)attrsAlreadyPresent[0];
            }

            if (attrsNewService.Length == 1)
            {
                attrNewService = (DefaultServiceAttribute)attrsNewService[0];
            }

            Debug.Assert(attrAlreadyPresent != null, "The service is not a default : '" + allreadyPresent.Id + "'.");

            // When the existing type has no attribute, attrAlreadyPresent is null here, and the
            // overridability check is skipped.
            if (attrAlreadyPresent != null && !attrAlreadyPresent.CanBeOverriden())
            {
                // Reached when the existing default service's attribute says CanBeOverriden is
                // false. The registration still goes ahead after the debug failure.
                Debug.Fail("A service is trying to override a not overridable service : '" + allreadyPresent.Id + "' - '" + newService.Id + "'");
            }

            // A replacement without its own DefaultServiceAttribute is flagged in debug builds but
            // still stored by the caller.
            if (attrNewService == null)
            {
                Debug.Fail("The new service override a non-default service : '" + allreadyPresent.Id + "' - '" + newService.Id + "'");
            }
        }

        #region Internal methods

        /// <summary>
        /// With a null owner the service is found by id alone through GetAloneEntry, the form
        /// ExecuteInternalService(string, ...) and the authorization lookup use. With an owner the
        /// id and owner pair is read. It returns null when the id is not registered at all.
        /// </summary>
        private SynchronousService GetInternalService(string serviceId, IServiceOwner owner)
        {
            SynchronousService returnedService = null;

            if (registeredSynchronousServices.ContainsFirstKey(serviceId))
            {
                if (owner == null)
                {
                    returnedService = registeredSynchronousServices.GetAloneEntry(serviceId);
                }
                else
                {
                    returnedService = registeredSynchronousServices[serviceId, owner];
                }
            }

            return returnedService;
        }

        /// <summary>
        /// Returns false when no service is found. Otherwise it returns what the service's
        /// BeforeExecute reports.
        /// </summary>
        private bool DoInitInternalService(string serviceId, IServiceOwner owner, object[] arguments)
        {
            bool returnedRessource = false;

            SynchronousService serviceToExecute = GetInternalService(serviceId, owner);
            if (serviceToExecute != null)
            {
                returnedRessource = serviceToExecute.BeforeExecute();
            }

            return returnedRessource;
        }

        /// <summary>
        /// Always returns a result array. It is the service's own result when authorization
        /// accepts, and otherwise a single element holding an XML string. For example a cancelled
        /// check gives { "&lt;Error type=\"cancelled\" /&gt;" }, while a rejection or an unknown id
        /// gives the notSupported form.
        /// </summary>
        private object[] DoExecuteInternalService(string serviceId, IServiceOwner owner, object[] arguments)
        {
            object[] returnedValue = null;

            SynchronousService serviceToExecute = GetInternalService(serviceId, owner);
            if (serviceToExecute != null)
            {
                ServiceResult checkingResult = CheckServiceIsAuthorized(serviceId, arguments, serviceToExecute);                
                if (checkingResult == ServiceResult.Accepted)
                {
                    returnedValue = serviceToExecute.Execute(arguments);
                }
                else if (checkingResult == ServiceResult.Cancelled)
                {
                    returnedValue = new object[] { BuildServiceCancelledResult().InnerXml };
                }
                else if (checkingResult == ServiceResult.Rejected)
                {
                    returnedValue = new object[] { BuildServiceNotSupportedResult().InnerXml };
                }
                else
                {
                    returnedValue = new object[] { BuildServiceNotSupportedResult().InnerXml };
                }
            }
            else
            {
                returnedValue = new object[] { BuildServiceNotSupportedResult().InnerXml };
            }

            return returnedValue;
        }

        /// <summary>
        /// Accepts by default, both when no CheckIsServiceAuthorized service is registered and when
        /// the service has CheckAuthorization false. The checker is run with a direct Execute
        /// rather than through DoExecuteInternalService, so it is never checked against itself.
        /// </summary>
        private ServiceResult CheckServiceIsAuthorized(string serviceId, object[] serviceArgs, Service serviceToLaunch)
        {
            ServiceResult result = ServiceResult.Accepted;
            if (checkIsServiceAuthorized == null)
            {
                checkIsServiceAuthorized = GetInternalService("CheckIsServiceAuthorized", null);
            }

            if ((checkIsServiceAuthorized != null) && serviceToLaunch.CheckAuthorization)
            {
                // The checker receives two elements: the id, and the caller's whole argument array
                // nested as the second element.
                object[] arguments = new object[] { serviceId, serviceArgs };
                object[] checkAuthorizationResults = checkIsServiceAuthorized.Execute(arguments);
                // The first element must be a bool, or the cast throws. {true} accepts, {true,
                // ServiceResult.Cancelled} yields Cancelled, and {false}, an empty array or null
                // reject. A second element is cast to ServiceResult as it stands.
                if ((checkAuthorizationResults != null) && (checkAuthorizationResults.Length > 0) && ((bool)checkAuthorizationResults[0]))
                {
                    if (checkAuthorizationResults.Length > 1)
                    {
                        result = (ServiceResult)checkAuthorizationResults[1];
                    }
                    else
                    {
                        result = ServiceResult.Accepted;
                    }
                }
                else
                {
                    result = ServiceResult.Rejected;
                }
            }
            return result;
        }

        /// <summary>
        /// An unknown id is ignored, and the service's EndExecute takes no arguments.
        /// </summary>
        private void DoEndInternalService(string serviceId, IServiceOwner owner, object[] arguments)
        {
            SynchronousService serviceToExecute = GetInternalService(serviceId, owner);
            if (serviceToExecute != null)
            {
                serviceToExecute.EndExecute();
            }
        }

        /// <summary>
        /// Returns false for an unregistered id. Otherwise it returns what the service's
        /// CreateScreen reports.
        /// </summary>
        private bool DoGetGraphicalServiceScreen(string serviceId)
        {
            bool resultValue = false;
            if (registeredGraphicalServices.ContainsKey(serviceId))
            {
                resultValue = registeredGraphicalServices[serviceId].CreateScreen();
            }

            return resultValue;
        }

        private bool DoGetGraphicalServiceScreen(string serviceId, out Size controlSize)
        {
            bool resultValue = false;
            // The default of 500 by 700 is what the caller sees when the id is not registered. A
            // registered service supplies its own size through CreateScreen.
            controlSize = new Size(500, 700);
            if (registeredGraphicalServices.ContainsKey(serviceId))
            {
                resultValue = registeredGraphicalServices[serviceId].CreateScreen(out controlSize);
            }

            return resultValue;
        }       

        /// <summary>
        /// Builds a new document on each call. Callers only use its InnerXml, which is &lt;Error
        /// type="notSupported" /&gt;.
        /// </summary>
        private XmlDocument BuildServiceNotSupportedResult()
        {
            XmlDocument returnedDocument = new XmlDocument();
            XmlElement rootElement = returnedDocument.CreateElement(_ERROR_ELEMENT_NAME);
            returnedDocument.AppendChild(rootElement);

            rootElement.SetAttribute(_ERROR_TYPE_ATTRIBUTE_NAME, _ERROR_TYPE_NOTSUPPORTED_ATTRIBUTE_VALUE);

            return returnedDocument;
        }

        private XmlDocument BuildServiceCancelledResult()
        {
            XmlDocument returnedDocument = new XmlDocument();
            XmlElement rootElement = returnedDocument.CreateElement(_ERROR_ELEMENT_NAME);
            returnedDocument.AppendChild(rootElement);

            rootElement.SetAttribute(_ERROR_TYPE_ATTRIBUTE_NAME, _ERROR_TYPE_CANCELLED_ATTRIBUTE_VALUE);

            return returnedDocument;
        }

        #endregion //Internal methods

        #region External methods

        /// <summary>
        /// Always writes the message to debug output. The event is sent only when a techno layer is
        /// present.
        /// </summary>
        public void NotifyError(ErrorLevel errorLevel, string errorMessage)
        {
            Debug.WriteLine("NotifyError : " + errorMessage);

            if (remoteServicesProvider != null)
            {
                XmlDocument errorDoc = new XmlDocument();
                XmlElement rootElement = errorDoc.CreateElement(_ERROR_ROOT_ELEMENT_NAME);
                errorDoc.AppendChild(rootElement);

                // The level is written as the enum's integer value, and the message as given. The
                // result has the form <ErrorOccuredArgs level="n" message="..." />.
                rootElement.SetAttribute(_ERROR_ROOT_ELEMENT_LEVEL_ATTRIBUTE_NAME, ((int)errorLevel).ToString());
                rootElement.SetAttribute(_ERROR_ROOT_ELEMENT_MESSAGE_ATTRIBUTE_NAME, errorMessage);

                remoteServicesProvider.OnEvent("KI_ErrorOccured", errorDoc.InnerXml);
            }
        }

        /// <summary>
        /// A service with the same id and owner as an existing one replaces it after
        /// CheckRegistration. The same id with a different owner is added alongside, which makes
        /// id-only lookups ambiguous.
        /// </summary>
        public void RegisterSynchronousService(SynchronousService synchronousService)
        {
            string serviceId = synchronousService.Id;
            Service allreadyExistingService = null;
            IServiceOwner serviceOwner = synchronousService.Owner;
            // The kernel is set before the duplicate check, so even a service that fails the debug
            // checks has it.
            synchronousService.Kernel = kernel;

            if (registeredSynchronousServices.ContainsKeys(serviceId, serviceOwner))
            {
                allreadyExistingService = registeredSynchronousServices[serviceId, serviceOwner];
                CheckRegistration(allreadyExistingService, synchronousService);
            }

            registeredSynchronousServices[serviceId, serviceOwner] = synchronousService;
        }

        /// <summary>
        /// Removes the id under every owner. Debug builds assert that exactly one owner was
        /// registered.
        /// </summary>
        public void UnregisterSynchronousService(string serviceId)
        {
            Debug.Assert(registeredSynchronousServices.Count(serviceId) == 1);
            registeredSynchronousServices.RemoveAllFromFirstKey(serviceId);
        }

        /// <summary>
        /// Removes only this owner's entry for the id. Debug builds assert that the pair exists.
        /// </summary>
        public void UnregisterSynchronousService(string serviceId, IServiceOwner owner)
        {
            Debug.Assert(registeredSynchronousServices.ContainsKeys(serviceId, owner));
            registeredSynchronousServices.Remove(serviceId, owner);
        }

        public bool SynchronousServiceRegistered(string serviceId, IServiceOwner owner)
        {
            return registeredSynchronousServices.ContainsKeys(serviceId, owner);
        }
        /// <summary>
        /// True only when exactly one owner holds the id. Zero owners or two owners both give
        /// false, even though the id is present in the second case.
        /// </summary>
        public bool SynchronousServiceRegistered(string serviceId)
        {
            int ownersCount = 0;
            bool result = false;
            if (registeredSynchronousServices.ContainsFirstKey(serviceId))
            {
                ownersCount = registeredSynchronousServices.Count(serviceId);
            }
            if (ownersCount == 1)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Also copies kernel.MessageExecutor into the service, so the kernel must be set, which it
        /// is not after Release.
        /// </summary>
        public void RegisterAsynchronousService(AsynchronousService asynchronousService)
        {
            string serviceId = asynchronousService.Id;
            AsynchronousService allreadyExistingService = null;
            IServiceOwner serviceOwner = asynchronousService.Owner;
            asynchronousService.Kernel = kernel;
            asynchronousService.MessageExecutor = kernel.MessageExecutor;

            if (registeredAsynchronousServices.ContainsKeys(serviceId, serviceOwner))
            {
                allreadyExistingService = registeredAsynchronousServices[serviceId, serviceOwner];
                CheckRegistration(allreadyExistingService, asynchronousService);
            }

            registeredAsynchronousServices[serviceId, serviceOwner] = asynchronousService;
        }

        /// <summary>
        /// The running container is looked up under the lock but stopped after the lock is
        /// released. Only then is the registration removed, so the service is asked to stop before
        /// it leaves the table.
        /// </summary>
        public void UnregisterAsynchronousService(string serviceId)
        {
            AsynchronousServiceThread runningService = null;

            Debug.Assert(registeredAsynchronousServices.Count(serviceId) == 1, ERROR_SERVICE_REGISTERED_BEGIN + serviceId + ERROR_MORE_THAN_ONE + registeredAsynchronousServices.Count(serviceId).ToString());
            // GetAloneEntry is used here on the running table, so an id running under several
            // owners is resolved by that method.
            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    runningService = runningAsynchronousServices.GetAloneEntry(serviceId);
                }
            }

            if (runningService != null)
            {
                // Running service is going to be unregister, so it must stop
                runningService.Stop();
            }

            // The running table entry is left here. It goes away only through the finish
            // notification or Release.
            registeredAsynchronousServices.RemoveAllFromFirstKey(serviceId);
        }

        /// <summary>
        /// Same order as the id-only version: stop the running container outside the lock, then
        /// remove the registration for this pair.
        /// </summary>
        public void UnregisterAsynchronousService(string serviceId, IServiceOwner owner)
        {
            AsynchronousServiceThread runningService = null;

            Debug.Assert(registeredAsynchronousServices.ContainsKeys(serviceId, owner));
            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    runningService = runningAsynchronousServices[serviceId, owner];
                }
            }
            if (runningService != null)
            {
                // Running service is going to be unregister, so it must stop
                runningService.Stop();
            }

            registeredAsynchronousServices.Remove(serviceId, owner);
        }

        public bool AsynchronousServiceRegistered(string serviceId, IServiceOwner owner)
        {
            return registeredAsynchronousServices.ContainsKeys(serviceId, owner);
        }
        /// <summary>
        /// True for any number of owners. SynchronousServiceRegistered(string) instead requires
        /// exactly one.
        /// </summary>
        public bool AsynchronousServiceRegistered(string serviceId)
        {
            return registeredAsynchronousServices.ContainsFirstKey(serviceId);
        }


        /// <summary>
        /// An existing service with this id is replaced even when its owner differs, because the
        /// table has no owner key.
        /// </summary>
        public void RegisterGraphicalService(GraphicalService graphicalService)
        {
            string serviceId = graphicalService.Id;

            if (registeredGraphicalServices.ContainsKey(serviceId))
            {
                GraphicalService allreadyExistingService = registeredGraphicalServices[serviceId];
                CheckRegistration(allreadyExistingService, graphicalService);
            }

            // The kernel is set after the debug check and before the service is stored.
            graphicalService.Kernel = kernel;

            registeredGraphicalServices[serviceId] = graphicalService;
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public GraphicalService GetRegisterGraphicalService(string serviceId)
        {
            GraphicalService returnedGraphicalService = null;

            if (registeredGraphicalServices.ContainsKey(serviceId))
            {
                returnedGraphicalService = registeredGraphicalServices[serviceId];
            }

            return returnedGraphicalService;
        }

        public void UnregisterGraphicalService(string serviceId)
        {
            if (registeredGraphicalServices.ContainsKey(serviceId))
            {
                // Screens are unloaded before the entry is removed. An unknown id is ignored.
                registeredGraphicalServices[serviceId].UnloadAllScreens();
                registeredGraphicalServices.Remove(serviceId);
            }
        }

        public bool GraphicalServiceRegistered(string serviceId)
        {
            return registeredGraphicalServices.ContainsKey(serviceId);
        }

        /// <summary>
        /// Removes this owner's entries from both keyed tables, then unregisters each graphical
        /// service whose Owner is this owner.
        /// </summary>
        public void UnregisterServices(IServiceOwner owner)
        {
            registeredSynchronousServices.RemoveAllFromSecundKey(owner);
            registeredAsynchronousServices.RemoveAllFromSecundKey(owner);

            // The keys are copied first because UnregisterGraphicalService removes entries from
            // the dictionary, which would break a live enumeration of its keys.
            List<string> serviceIdsToUnload = new List<string>(registeredGraphicalServices.Keys);
            foreach (string serviceId in serviceIdsToUnload)
            {
                // The comparison is between interface references, so it only matches the very same
                // owner object.
                if (registeredGraphicalServices[serviceId].Owner == owner)
                {
                    UnregisterGraphicalService(serviceId);
                }
            }
        }

        /// <summary>
        /// A null owner makes the lookup go by id alone.
        /// </summary>
        public object[] ExecuteInternalService(string serviceId, params object[] arguments)
        {
            return ExecuteInternalService(serviceId, (IServiceOwner)null, arguments);
        }

        /// <summary>
        /// Callers get one of three shapes: the service's own result, a single XML string for a
        /// refusal, or an empty array when an exception was caught and reported as a warning.
        /// </summary>
        public object[] ExecuteInternalService(string serviceId, IServiceOwner owner, params object[] arguments)
        {
            object[] returnedValue = null;

            try
            {
                // Both the state manager's approval for this function and the TK flag are needed.
                // Either one missing gives the notSupported reply, without any error notification.
                if (kernel.StatesManager.FunctionCanBeLaunched(Functions.IInternalServicesProvider_ExecuteInternalService) && tkExchangesAllowed)
                {
                    returnedValue = DoExecuteInternalService(serviceId, owner, arguments);
                }
                else
                {
                    string backValue = BuildServiceNotSupportedResult().InnerXml;
                    returnedValue = new object[] { backValue };
                }
            }
            catch (Exception e)
            {
                NotifyError(ErrorLevel.Warning, _EXCEPTION_EXECUTEINTERNALSERVICE_FAILED.Replace("%1", GetExceptionMessage(e)));
                // An empty array, not null, so callers can test Length without a null check.
                returnedValue = new object[0];
            }
            return returnedValue;
        }

        public void EndInternalService(string serviceId, params object[] arguments)
        {
            EndInternalService(serviceId, (IServiceOwner)null, arguments);
        }

        /// <summary>
        /// When the call is gated off nothing happens and no error is reported. Exceptions become
        /// warning notifications.
        /// </summary>
        public void EndInternalService(string serviceId, IServiceOwner owner, params object[] arguments)
        {
            try
            {
                if (kernel.StatesManager.FunctionCanBeLaunched(Functions.IInternalServicesProvider_ExecuteInternalService) && tkExchangesAllowed)
                {
                    DoEndInternalService(serviceId, owner, arguments);
                }
            }
            catch (Exception e)
            {
                NotifyError(ErrorLevel.Warning, _EXCEPTION_EXECUTEINTERNALSERVICE_FAILED.Replace("%1", GetExceptionMessage(e)));
            }
        }

        public bool InitInternalService(string serviceId, params object[] arguments)
        {
            return InitInternalService(serviceId, (IServiceOwner)null, arguments);
        }

        /// <summary>
        /// Returns false when the call is gated off, when the id is unknown, when BeforeExecute
        /// reports false, or when an exception was caught.
        /// </summary>
        public bool InitInternalService(string serviceId, IServiceOwner owner, params object[] arguments)
        {
            bool returnedValue = false;

            try
            {
                if (kernel.StatesManager.FunctionCanBeLaunched(Functions.IInternalServicesProvider_ExecuteInternalService) && tkExchangesAllowed)
                {
                    returnedValue = DoInitInternalService(serviceId, owner, arguments);
                }
            }
            catch (Exception e)
            {
                NotifyError(ErrorLevel.Warning, _EXCEPTION_EXECUTEINTERNALSERVICE_FAILED.Replace("%1", GetExceptionMessage(e)));
            }

            return returnedValue;
        }

        #endregion //External methods

        #region External methods (ITechnoLayer)

        /// <summary>
        /// This path has no state check and no TK flag check. Strings go to the techno layer as
        /// they are, and the notSupported XML is returned only when no provider is set.
        /// </summary>
        public string ExecuteExternalService(string serviceId, string serviceArguments)
        {
            string returnedValue;
            if (remoteServicesProvider != null)
            {
                returnedValue = remoteServicesProvider.ExecuteExternalService(serviceId, serviceArguments);
            }
            else
            {
                returnedValue = BuildServiceNotSupportedResult().InnerXml;
            }

            return returnedValue;
        }

        /// <summary>
        /// Events are silently dropped when no provider is set.
        /// </summary>
        public void NotifyEvent(string eventId, string eventArguments)
        {
            if (remoteServicesProvider != null)
            {
                remoteServicesProvider.OnEvent(eventId, eventArguments);
            }
        }

        #endregion //External methods (ITechnoLayer)

        #region Lanch, Stop, Pause, Continue Asynchronous services

        /// <summary>
        /// Launches only when the id is not running under any owner and is registered. Otherwise
        /// the container stays null and ExecuteAsynchronousService returns false.
        /// </summary>
        public bool Start(string serviceId, IAsynchronousServiceLauncher launcher, params object[] arguments)
        {
            bool returnedValue = false;
            AsynchronousServiceThread serviceContainer = null;
            AsynchronousService serviceToLaunch = null;

            #region Get Service

            // The reservation is made under the lock, while authorization and the actual start run
            // outside it, so a second concurrent Start sees the entry and is refused.
            lock (runningAsynchronousServices)
            {
                if (!runningAsynchronousServices.ContainsFirstKey(serviceId) && registeredAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    Debug.Assert(registeredAsynchronousServices.Count(serviceId) == 1);
                    //since only 1 service is matching the needed criteria we use it
                    serviceToLaunch = registeredAsynchronousServices.GetAloneEntry(serviceId);
                    serviceContainer = new AsynchronousServiceThread(launcher, serviceToLaunch, this, kernel);
                    //we register in an other list the running services
                    // thus preventing multiple launch and giving a copy for pause
                    runningAsynchronousServices.Add(serviceToLaunch.Id, serviceToLaunch.Owner, serviceContainer);
                }
            }
            

            #endregion

            #region Lauch the service

            // The authorization outcome is discarded. The overload below returns it to the caller.
            ServiceResult serviceResult;
            returnedValue = ExecuteAsynchronousService(serviceToLaunch, serviceContainer, serviceId, out serviceResult, arguments);
            #endregion

            return returnedValue;
        }

        /// <summary>
        /// When the id is already running or not registered, this returns false while serviceResult
        /// stays Accepted. A false return alone therefore does not mean the service was refused.
        /// </summary>
        public bool Start(string serviceId, IAsynchronousServiceLauncher launcher, out ServiceResult serviceResult, params object[] arguments)
        {
            bool returnedValue = false;
            AsynchronousServiceThread serviceContainer = null;
            AsynchronousService serviceToLaunch = null;

            #region Get Service

            lock (runningAsynchronousServices)
            {
                if (!runningAsynchronousServices.ContainsFirstKey(serviceId) && registeredAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    Debug.Assert(registeredAsynchronousServices.Count(serviceId) == 1);
                    //since only 1 service is matching the needed criteria we use it
                    serviceToLaunch = registeredAsynchronousServices.GetAloneEntry(serviceId);
                    serviceContainer = new AsynchronousServiceThread(launcher, serviceToLaunch, this, kernel);
                    //we register in an other list the running services
                    // thus preventing multiple launch and giving a copy for the pause .. for example ...
                    runningAsynchronousServices.Add(serviceToLaunch.Id, serviceToLaunch.Owner, serviceContainer);
                }
            }

            #endregion

            #region Lauch the service
            returnedValue = ExecuteAsynchronousService(serviceToLaunch, serviceContainer, serviceId, out serviceResult, arguments);
            #endregion

            return returnedValue;
        }

        /// <summary>
        /// Unlike the id-only overloads, the same id may be running under another owner at the same
        /// time. Only this exact pair is checked against the running table.
        /// </summary>
        public bool Start(string serviceId, IServiceOwner owner, IAsynchronousServiceLauncher launcher, params object[] arguments)
        {
            bool returnedValue = false;
            AsynchronousServiceThread serviceContainer = null;
            AsynchronousService serviceToLaunch = null;

            #region Get Service

            lock (runningAsynchronousServices)
            {
                if (!runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    // Debug builds only assert that some owner holds the id. The pair itself is
                    // read through the indexer without its own check.
                    Debug.Assert(registeredAsynchronousServices.Count(serviceId) > 0);
                    serviceToLaunch = registeredAsynchronousServices[serviceId, owner];
                    serviceContainer = new AsynchronousServiceThread(launcher, serviceToLaunch, this, kernel);
                    // we register in an other list the running services
                    // thus preventing multiple launch an d giving a copy for the pause .. for example ...
                    runningAsynchronousServices.Add(serviceId, owner, serviceContainer);
                }
            }

            #endregion

            #region Lauch the service

            ServiceResult serviceResult;
            returnedValue = ExecuteAsynchronousService(serviceToLaunch, serviceContainer, serviceId, out serviceResult, arguments);
            #endregion

            return returnedValue;
        }


        #endregion

        #region Services Management

        /// <summary>
        /// A null container means nothing was reserved, so it returns false with Accepted.
        /// Otherwise the reservation is removed unless the launch succeeds. Cancelled returns true
        /// with the entry removed, and Rejected returns false with the entry removed.
        /// </summary>
        private bool ExecuteAsynchronousService(Service serviceToLaunch, AsynchronousServiceThread serviceContainer, string serviceId, out ServiceResult serviceResult, object[] arguments)
        {
            bool launched = false;
            serviceResult = ServiceResult.Accepted;
            
            if (serviceContainer != null)
            {
                // The authorization check runs here, outside the running lock, after Start has
                // already reserved the entry.
                serviceResult = CheckServiceIsAuthorized(serviceId, arguments, serviceToLaunch);
                if (serviceResult == ServiceResult.Accepted)
                {
                    // The culture stored in this manager goes to the new thread, so a later
                    // ChangeUICulture only reaches containers that are still in the running table.
                    launched = serviceContainer.Start(currentUICulture, arguments);
                    if (!launched)
                    {
                        // remove the service from the list of running services.
                        lock (runningAsynchronousServices)
                        {
                            // Removal is by id and owner, so entries of other owners stay.
                            runningAsynchronousServices.Remove(serviceId, ((AsynchronousService)serviceToLaunch).Owner);
                        }
                    }
                }
                else if (serviceResult == ServiceResult.Cancelled)
                {
                    lock (runningAsynchronousServices)
                    {
                        runningAsynchronousServices.Remove(serviceId, ((AsynchronousService)serviceToLaunch).Owner);
                    }
                    //The cancellation of the service need to be transmitting
                    //to the services in charg
                    launched = true;
                }
                else if (serviceResult == ServiceResult.Rejected)
                {
                    // The entry is removed by id and owner. The cast is needed because the
                    // parameter is typed as Service, which does not expose Owner here.
                    lock (runningAsynchronousServices)
                    {
                        runningAsynchronousServices.Remove(serviceId, ((AsynchronousService)serviceToLaunch).Owner);
                    }
                }
            }

            return launched;
        }

        /// <summary>
        /// Returns whether a running entry existed, not whether stopping worked. The container is
        /// stopped outside the lock, and this method leaves the running table unchanged.
        /// </summary>
        public bool Stop(string serviceId)
        {
            bool serviceExist = false;
            AsynchronousServiceThread serviceContainer = null;

            #region Get Service

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    serviceExist = true;
                    serviceContainer = runningAsynchronousServices.GetAloneEntry(serviceId);
                }
            }

            #endregion

            #region Stop the service

            if (serviceContainer != null)
            {
                serviceContainer.Stop();
            }
            #endregion

            // Example: a service that already finished and was removed through
            // NotifyAsynchronousServiceExecutionFinished gives false here.
            return serviceExist;
        }

        public bool Stop(string serviceId, IServiceOwner owner)
        {
            bool serviceExist = false;
            AsynchronousServiceThread serviceContainer = null;

            #region Get Service

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    serviceExist = true;
                    serviceContainer = runningAsynchronousServices[serviceId, owner];
                }
            }

            #endregion

            #region Stop the service

            if (serviceContainer != null)
            {
                serviceContainer.Stop();
            }
            #endregion

            return serviceExist;
        }

        /// <summary>
        /// The caller's event is always resolved: it is set here when no container exists or when
        /// Stop throws. Otherwise setting it is left to the container's Stop(evtStopped).
        /// </summary>
        public bool Stop(string serviceId, IServiceOwner owner, ManualResetEvent evtStopped)
        {
            bool serviceExist = false;
            AsynchronousServiceThread serviceContainer = null;

            #region Get Service

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    serviceExist = true;
                    serviceContainer = runningAsynchronousServices[serviceId, owner];
                }
            }

            #endregion

            #region Stop the service

            try
            {
                if (serviceContainer != null)
                {
                    serviceContainer.Stop(evtStopped);
                }
                else
                {
                    // si pas de service à l'arrêt, s'il a déjà fini, alors le signaler
                    evtStopped.Set();
                }
            }
            catch (Exception exc)
            {
                // The exception is only written to debug output. No error event is sent on this
                // path.
                Debug.WriteLine("Stop Service failed " + serviceId + "  " + GetExceptionMessage(exc));
                evtStopped.Set();
            }

            #endregion

            return serviceExist;
        }

        /// <summary>
        /// Pauses every running container that is not already paused and whose id is not in the
        /// list. A null list pauses them all, and the method always returns true. Unlike
        /// Pause(string), the Pause calls happen while the running lock is held.
        /// </summary>
        public bool PauseAllServices(List<string> exceptions)
        {
            lock (runningAsynchronousServices)
            {
                foreach (AsynchronousServiceThread serviceContainer in runningAsynchronousServices.Values)
                {
                    bool exceptFound = false;
                    // Matching is by service id only, so an excepted id is spared under every
                    // owner. Example: with ["A"] and services A and B running, only B is paused.
                    if (exceptions != null && exceptions.Contains(serviceContainer.ServiceId))
                    {
                        exceptFound = true;
                    }

                    if (!serviceContainer.Paused && !exceptFound) // exception are not paused
                    {
                        serviceContainer.Pause();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Resumes only containers reporting Paused, under the running lock, and always returns
        /// true.
        /// </summary>
        public bool ContinueAllServices()
        {
            lock (runningAsynchronousServices)
            {
                foreach (AsynchronousServiceThread serviceContainer in runningAsynchronousServices.Values)
                {
                    if (serviceContainer.Paused)
                    {
                        serviceContainer.Continue();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns whether a running entry was found. The container is paused outside the lock.
        /// </summary>
        public bool Pause(string serviceId)
        {
            bool serviceExist = false;
            AsynchronousServiceThread serviceContainer = null;

            #region Get Service

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    serviceExist = true;
                    serviceContainer = runningAsynchronousServices.GetAloneEntry(serviceId);
                }
            }

            #endregion

            #region Pause the service

            if (serviceContainer != null)
            {
                serviceContainer.Pause();
            }

            #endregion

            return serviceExist;
        }

        public bool Pause(string serviceId, IServiceOwner owner)
        {
            bool serviceExist = false;
            AsynchronousServiceThread serviceContainer = null;

            #region Get Service

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    serviceExist = true;
                    serviceContainer = runningAsynchronousServices[serviceId, owner];
                }
            }

            #endregion

            #region Pause the service

            if (serviceContainer != null)
            {
                serviceContainer.Pause();
            }

            #endregion

            return serviceExist;
        }

        /// <summary>
        /// As with the Stop overload taking an event, evtPaused is set here when there is nothing
        /// to pause or when Pause throws, so a waiter is always released.
        /// </summary>
        public bool Pause(string serviceId, IServiceOwner owner, ManualResetEvent evtPaused)
        {
            bool serviceExist = false;
            AsynchronousServiceThread serviceContainer = null;

            #region Get Service

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    serviceExist = true;
                    serviceContainer = runningAsynchronousServices[serviceId, owner];
                }
            }

            #endregion

            #region Stop the service

            try
            {
                if (serviceContainer != null)
                {
                    serviceContainer.Pause(evtPaused);
                }
                else
                {
                    // si pas de service à l'arrêt, s'il a déjà fini, alors le signaler
                    evtPaused.Set();
                }
            }
            catch (Exception exc)
            {
                Debug.WriteLine("Stop Service failed " + serviceId + "  " + GetExceptionMessage(exc));
                evtPaused.Set();
            }

            #endregion

            return serviceExist;
        }

        /// <summary>
        /// Id-only form of the event-based pause. The container is found through GetAloneEntry.
        /// </summary>
        public bool Pause(string serviceId, ManualResetEvent evtPaused)
        {
            bool serviceExist = false;
            AsynchronousServiceThread serviceContainer = null;

            #region Get Service

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    serviceExist = true;
                    serviceContainer = runningAsynchronousServices.GetAloneEntry(serviceId);
                }
            }

            #endregion

            #region Stop the service

            try
            {
                if (serviceContainer != null)
                {
                    serviceContainer.Pause(evtPaused);
                }
                else
                {
                    // si pas de service à l'arrêt, s'il a déjà fini, alors le signaler
                    evtPaused.Set();
                }
            }
            catch (Exception exc)
            {
                Debug.WriteLine("Stop Service failed " + serviceId + "  " + GetExceptionMessage(exc));
                evtPaused.Set();
            }

            #endregion

            return serviceExist;
        }

        /// <summary>
        /// Returns whether a running entry was found. The container resumes outside the lock.
        /// </summary>
        public bool Continue(string serviceId)
        {
            bool serviceExist = false;
            AsynchronousServiceThread serviceContainer = null;

            #region Get Service

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    serviceExist = true;
                    serviceContainer = runningAsynchronousServices.GetAloneEntry(serviceId);
                }
            }

            #endregion

            #region Pause the service

            if (serviceContainer != null)
            {
                serviceContainer.Continue();
            }
            #endregion

            return serviceExist;
        }

        public bool Continue(string serviceId, IServiceOwner owner)
        {
            bool serviceExist = false;
            AsynchronousServiceThread serviceContainer = null;

            #region Get Service

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    serviceExist = true;
                    serviceContainer = runningAsynchronousServices[serviceId, owner];
                }
            }

            #endregion

            #region Pause the service

            if (serviceContainer != null)
            {
                serviceContainer.Continue();
            }
            #endregion

            return serviceExist;
        }

        /// <summary>
        /// evtContinue is set here when no container exists or when Continue throws. Otherwise
        /// setting it is left to the container.
        /// </summary>
        public bool Continue(string serviceId, IServiceOwner owner, ManualResetEvent evtContinue)
        {
            bool serviceExist = false;
            AsynchronousServiceThread serviceContainer = null;

            #region Get Service

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    serviceExist = true;
                    serviceContainer = runningAsynchronousServices[serviceId, owner];
                }
            }

            #endregion

            #region Continue the service

            try
            {
                if (serviceContainer != null)
                {
                    serviceContainer.Continue(evtContinue);
                }
                else
                {
                    // si pas de service à l'arrêt, s'il a déjà fini, alors le signaler
                    evtContinue.Set();
                }
            }
            catch (Exception exc)
            {
                Debug.WriteLine("Continue Service failed " + serviceId + "  " + GetExceptionMessage(exc));
                evtContinue.Set();
            }

            #endregion

            return serviceExist;
        }

        /// <summary>
        /// Id-only form of the event-based continue. The container is found through GetAloneEntry.
        /// </summary>
        public bool Continue(string serviceId, ManualResetEvent evtContinue)
        {
            bool serviceExist = false;
            AsynchronousServiceThread serviceContainer = null;

            #region Get Service

            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsFirstKey(serviceId))
                {
                    serviceExist = true;
                    serviceContainer = runningAsynchronousServices.GetAloneEntry(serviceId);
                }
            }

            #endregion

            #region Continue the service

            try
            {
                if (serviceContainer != null)
                {
                    serviceContainer.Continue(evtContinue);
                }
                else
                {
                    // si pas de service à l'arrêt, s'il a déjà fini, alors le signaler
                    evtContinue.Set();
                }
            }
            catch (Exception exc)
            {
                Debug.WriteLine("Continue Service failed " + serviceId + "  " + GetExceptionMessage(exc));
                evtContinue.Set();
            }

            #endregion

            return serviceExist;
        }

        /// <summary>
        /// Stores the culture for later starts and passes it to each container currently in the
        /// running table. This loop does not take the running lock.
        /// </summary>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            currentUICulture = newCulture;
            foreach (AsynchronousServiceThread serviceContainer in runningAsynchronousServices.Values)
            {
                serviceContainer.ChangeUICulture(newCulture);
            }
        }

        public CultureInfo GetUICulture()
        {
            return this.currentUICulture;
        }

        /// <summary>
        /// An id registered as asynchronous is answered from that side first. It counts as running
        /// only when the service reports IsRunning and the id is also in the running table. A
        /// synchronous id relies on the service's own flag.
        /// </summary>
        public bool IsRunning(string serviceId)
        {
            bool result = false;
            if (registeredAsynchronousServices.ContainsFirstKey(serviceId))
            {
                AsynchronousService asyncService = null;
                asyncService = registeredAsynchronousServices.GetAloneEntry(serviceId);
                result = (asyncService.IsRunning);
                // Both conditions must hold, so a container that finished and was removed from the
                // table reads as not running even if the service flag lags.
                result &= (runningAsynchronousServices.ContainsFirstKey(serviceId));

            }
            else if (registeredSynchronousServices.ContainsFirstKey(serviceId))
            {
                // Found by id alone, so the lookup relies on GetAloneEntry for an id registered
                // under several owners.
                SynchronousService syncService = null;
                syncService = registeredSynchronousServices.GetAloneEntry(serviceId);
                result = syncService.IsRunning;
            }
            return result;
        }

        #endregion //Lanch, Stop, Pause, Continue Asynchronous services

        #region Actions management

        private const string _EXCEPTION_STARTDOMAINACTION_FAILED = "StartDomainAction failed : %1";

        /// <summary>
        /// Returns Guid.Empty when the state manager forbids starting or an exception is caught.
        /// Otherwise it returns a new id that must later be passed to StopDomainAction.
        /// </summary>
        public Guid StartDomainAction()
        {
            Guid startedActionId = Guid.Empty;

            try
            {
                lock (runningActions)
                {
                    if (kernel.StatesManager.FunctionCanBeLaunched(Functions.IServicesManager_StartDomainAction))
                    {
                        startedActionId = Guid.NewGuid();
                        runningActions.Add(startedActionId);
                        // The condition is set to true on every start, not only the first, while
                        // the list lock is held.
                        kernel.StatesManager.ChangeCondition(Conditions.DOMAIN_ACTIONS_STILL_RUNNING, true);
                    }
                }
            }
            catch (Exception e)
            {
                NotifyError(ErrorLevel.Warning, _EXCEPTION_STARTDOMAINACTION_FAILED.Replace("%1", GetExceptionMessage(e)));
            }

            return startedActionId;
        }

        private const string _EXCEPTION_STOPDOMAINACTION_FAILED = "StopDomainAction failed : %1";

        /// <summary>
        /// Unknown or already stopped ids are ignored. The condition turns false only when the last
        /// action leaves. Example: after starting A and B, stopping A keeps it true, and stopping B
        /// clears it.
        /// </summary>
        public void StopDomainAction(Guid startedActionId)
        {
            try
            {
                lock (runningActions)
                {
                    if (runningActions.Contains(startedActionId))
                    {
                        runningActions.Remove(startedActionId);
                        if (runningActions.Count < 1)
                        {
                            kernel.StatesManager.ChangeCondition(Conditions.DOMAIN_ACTIONS_STILL_RUNNING, false);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                NotifyError(ErrorLevel.Warning, _EXCEPTION_STOPDOMAINACTION_FAILED.Replace("%1", GetExceptionMessage(e)));
            }
        }

        #endregion //Actions management

        #region AsynchronousServiceLoop related methods

        /// <summary>
        /// Only services of type AsynchronousServiceLoop are changed. Other types and unknown ids
        /// are ignored silently.
        /// </summary>
        public void ChangeWaitTimeFromAsynchronousServiceLoop(string serviceId, int timeBetweenSteps)
        {
            if (registeredAsynchronousServices.ContainsFirstKey(serviceId))
            {
                Debug.Assert(registeredAsynchronousServices.Count(serviceId) == 1);
                if (registeredAsynchronousServices.GetAloneEntry(serviceId) is AsynchronousServiceLoop)
                {
                    AsynchronousServiceLoop serviceToChangeTimeBetweenSteps = (AsynchronousServiceLoop)registeredAsynchronousServices.GetAloneEntry(serviceId);
                    serviceToChangeTimeBetweenSteps.ChangeWaitTime(timeBetweenSteps);
                }
            }
        }

        #endregion //AsynchronousServiceLoop related methods

        /// <summary>
        /// Frees the id, or id and owner, so a later Start can reserve it again. A missing entry is
        /// ignored, so repeated calls do no harm.
        /// </summary>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner)
        {
            lock (runningAsynchronousServices)
            {
                if (runningAsynchronousServices.ContainsKeys(serviceId, owner))
                {
                    runningAsynchronousServices.Remove(serviceId, owner);
                }
            }
        }
        #endregion

        #region IInternalServicesProvider Members

        /// <summary>
        /// Explicit interface version. When gated off it returns false and sends a warning event
        /// whose text ends with "not allowed".
        /// </summary>
        bool IInternalServicesProvider.GetGraphicalServiceScreen(string serviceId)
        {
            bool returnedValue = false;

            try
            {
                if (kernel.StatesManager.FunctionCanBeLaunched(Functions.IInternalServicesProvider_GetGraphicalServiceScreen) && tkExchangesAllowed)
                {
                    returnedValue = DoGetGraphicalServiceScreen(serviceId);
                }
                else
                {
                    NotifyError(ErrorLevel.Warning, _EXCEPTION_GETGRAPHICALSERVICE_FAILED.Replace("%1", _EXCEPTION_FUNCTIONCALLNOTALLOWED_FAILED));
                }
            }
            catch (Exception e)
            {
                NotifyError(ErrorLevel.Warning, _EXCEPTION_GETGRAPHICALSERVICE_FAILED.Replace("%1", GetExceptionMessage(e)));
                returnedValue = false;
            }

            return returnedValue;
        }

        bool IInternalServicesProvider.GetGraphicalServiceScreen(string serviceId, out Size controlSize)
        {
            bool retVal = false;
            // The size is set before the try block so the out value holds 500 by 700 even when the
            // call is gated off or throws before CreateScreen.
            controlSize = new Size(500, 700);
            try
            {
                if (kernel.StatesManager.FunctionCanBeLaunched(Functions.IInternalServicesProvider_GetGraphicalServiceScreen) && tkExchangesAllowed)
                {
                    retVal = DoGetGraphicalServiceScreen(serviceId, out controlSize);
                }
                else
                {
                    NotifyError(ErrorLevel.Warning, _EXCEPTION_GETGRAPHICALSERVICE_FAILED.Replace("%1", _EXCEPTION_FUNCTIONCALLNOTALLOWED_FAILED));
                }
            }
            catch (Exception e)
            {
                NotifyError(ErrorLevel.Warning, _EXCEPTION_GETGRAPHICALSERVICE_FAILED.Replace("%1", GetExceptionMessage(e)));
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Explicit interface version for string callers. The argument string is wrapped as the
        /// single element of the argument array, and the service's first result element is returned
        /// as a string.
        /// </summary>
        string IInternalServicesProvider.ExecuteInternalService(string serviceId, string arguments)
        {
            string returnedValue;

            try
            {
                if (kernel.StatesManager.FunctionCanBeLaunched(Functions.IInternalServicesProvider_ExecuteInternalService) && tkExchangesAllowed)
                {
                    object[] returnedValues = DoExecuteInternalService(serviceId, null, new object[] { arguments });
                    // The cast throws when element 0 is not a string. That exception, and an empty
                    // result array, end in the catch below.
                    returnedValue = (string)returnedValues[0];
                }
                else
                {
                    returnedValue = BuildServiceNotSupportedResult().InnerXml;
                }
            }
            catch (Exception e)
            {
                NotifyError(ErrorLevel.Warning, _EXCEPTION_EXECUTEINTERNALSERVICE_FAILED.Replace("%1", GetExceptionMessage(e)));
                // On any caught exception the caller receives an empty string after the warning
                // event.
                returnedValue = "";
            }

            return returnedValue;
        }

        #endregion

        #region utility method
        /// <summary>
        /// Builds the text innermost exception first through recursion. Each level adds a newline,
        /// its message, another newline and its stack trace. Example: an outer exception wrapping
        /// one inner exception gives the inner block followed by the outer block. A null exception
        /// gives an empty string.
        /// </summary>
        public static string GetExceptionMessage(Exception exception)
        {
            string messageException = string.Empty;
            if (exception != null)
            {
                if (exception.InnerException != null)
                {
                    messageException += GetExceptionMessage(exception.InnerException);
                }
                messageException += Environment.NewLine + exception.Message + Environment.NewLine + exception.StackTrace;
            }

            return messageException;
        }

        #endregion //utility method
    }
}
