/*
 * Routes UI requests about panels and widget actions to business presenters and to services run by
 * the kernel's services manager. Panels are kept in a DictionnaryPanels and looked up by panel id
 * for each request: RegisterView loads a panel's presenter and describes the panel,
 * InitilaizeBusinessPresenter subscribes and starts the presenter, and later requests go to that
 * presenter. An asynchronous widget action starts its service with an AsynchronousActionOwner as
 * the launcher; when that service finishes, the owner calls back into the manager, which runs the
 * paired synchronous service and raises DtmEventOccured with both results.
 */
using System;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using System.Xml;
using System.Collections.Generic;
using GUIManager.Architecture;
using GUIManager.Common;
using GUIManager.Helper;
using GUIManager.Interfaces;

using GUILibraryInterfaces.UIPresenter;
using GUILibraryInterfaces.Common;

using KernelInterfaces.Techno;

using UIMessagesLibrary.UISpecificMessages;

using Tools.Extensions;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using DependenciesEngine;
using ParametersManager;


namespace GUIManager.Manager
{
    /// <summary>
    /// Holds one asynchronous widget action: the asynchronous and synchronous service strings, each
    /// already split into id and arguments, plus the name of the triggering event. The services
    /// manager calls it back when the asynchronous service ends, and it hands the result on to the
    /// delegate given at construction.
    /// </summary>
    public class AsynchronousActionOwner : IAsynchronousServiceLauncher
    {
        private readonly ActionProperty action;
        private readonly NotifyAsynchronousIsFinished notifyAsynchronousEnd;
        private readonly ServiceInfo aSynchronous;
        private readonly ServiceInfo synchronous;

        private string eventTrigger;



        public AsynchronousActionOwner(ActionProperty actionProperty, string eventName, NotifyAsynchronousIsFinished notifyAsynchronousIsFinished)
        {
            this.notifyAsynchronousEnd = notifyAsynchronousIsFinished;
            this.action = actionProperty;
            this.eventTrigger = eventName;

            // Parsed once here, so the start and the completion callback use the same id and
            // arguments; a null service string yields a ServiceInfo with null id and arguments.
            this.aSynchronous = GUIManager.ParseActionProperty(action.AsynchronousServiceId);
            this.synchronous = GUIManager.ParseActionProperty(action.SynchronousServiceId);
        }

        /// <summary>
        /// serviceId and owner are not used; only the result reaches the delegate, together with
        /// this instance so the receiver can find the paired synchronous service.
        /// </summary>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            notifyAsynchronousEnd(this, result);
        }

        public string EventTrigger
        {
            get { return eventTrigger; }
        }

        public ServiceInfo Asynchronous
        {
            get { return aSynchronous; }
        }

        public ServiceInfo Synchronous
        {
            get { return synchronous; }
        }

        public ActionProperty Action
        {
            get { return action; }
        }
    }


    public class GUIManager : IGUIManager, IServiceOwner, IGUIEventManager
    {
        #region Private Fields

        private readonly GUIManagerBrick guiManagerBrick;
        private readonly IServicesManager serviceManager;

        // all the panels and their ids
        private readonly DictionnaryPanels panelsCollection = new DictionnaryPanels();

        #endregion Private Fields
        
        #region Constructors
        
        public GUIManager(GUIManagerBrick guiManagerBrick)
        {
            this.guiManagerBrick = guiManagerBrick;
            this.serviceManager = guiManagerBrick.Kernel.ServicesManager;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Permet d'accéder à la liste des panels gérés par le gestionnaire générique (veille & cache)
        /// </summary>
        /// <returns></returns>
        public DictionnaryPanels GetPanelsCollection()
        {
            return this.panelsCollection;
        }
        #endregion Public Methods

        #region IGUIManager Members

        #region Widget action
        /// <summary>
        /// Runs the service only when the parsed id is non-empty and registered as synchronous;
        /// otherwise the response is still sent, with SyncResult null. The id sent back is the
        /// parsed one, without its arguments.
        /// </summary>
        public KernelInterfaces.Techno.UiResponseMessage ExecuteSyncWidgetAction(ExecuteSyncActionRqst request)
        {
            object[] results = null;
            ServiceInfo servInfo = ParseActionProperty(request.ServiceId);
            if (!String.IsNullOrEmpty(servInfo.serviceId))
                if (this.serviceManager.SynchronousServiceRegistered(servInfo.serviceId))
                    results = this.serviceManager.ExecuteInternalService(servInfo.serviceId, servInfo.arguments);
            ExecuteSyncActionRsp rsp = new ExecuteSyncActionRsp("NotUse"); // DomainId will be set by UIM
            rsp.SynchronousServiceId = servInfo.serviceId;
            rsp.SyncResult = results;

            return rsp;
        }

        public KernelInterfaces.Techno.UiResponseMessage ExecuteAsyncWidgetAction(OnExecuteAsyncActionRqst request)
        {
            ActionProperty actionProp = new ActionProperty();
            actionProp.ActionType = ActionType.async_with_async_callback;
            actionProp.AsynchronousServiceId = request.AsynchronousServiceId;
            actionProp.SynchronousServiceId = request.SynchronousServiceId;
            OnExecuteAsyncActionRsp rsp = new OnExecuteAsyncActionRsp("NotUse"); // DomainId will be set by UIM
            rsp.ActionId = actionProp.ToString();
            // Success stays false unless the asynchronous service id is non-empty and registered
            // either as an asynchronous or as a graphical service.
            rsp.Success = false;

            AsynchronousActionOwner aSyncOwner = new AsynchronousActionOwner(actionProp, request.EventName, new NotifyAsynchronousIsFinished(NotifyActionAsyncLauncheEnd));
            if (!String.IsNullOrEmpty(aSyncOwner.Asynchronous.serviceId))
            {
                if (this.serviceManager.AsynchronousServiceRegistered(aSyncOwner.Asynchronous.serviceId))
                {
                    // The owner is passed as the launcher, so the services manager reports
                    // completion through its NotifyAsynchronousServiceExecutionFinished.
                    serviceManager.Start(aSyncOwner.Asynchronous.serviceId, aSyncOwner, aSyncOwner.Asynchronous.arguments);
                    rsp.Success = true;
                }
                else if (this.serviceManager.GraphicalServiceRegistered(aSyncOwner.Asynchronous.serviceId))
                {
                    // A graphical service runs at once with a single argument array that holds the
                    // owner first and the whole parsed argument array as its second item.
                    this.serviceManager.ExecuteInternalService(aSyncOwner.Asynchronous.serviceId, new object[] { aSyncOwner, aSyncOwner.Asynchronous.arguments });
                    rsp.Success = true;
                }
            }
            return rsp;
        }

        /// <summary>
        /// Runs when the asynchronous service completes: the synchronous service runs only when its
        /// id is non-empty and registered, and its result is sent together with the asynchronous
        /// result in one OnAsyncActionEvent.
        /// </summary>
        public void NotifyActionAsyncLauncheEnd(AsynchronousActionOwner aSyncOwner, object[] asyncResult)
        {
            object[] syncResult = new object[0]; // ne fera pas apparaire d'objet null
            if (!String.IsNullOrEmpty(aSyncOwner.Synchronous.serviceId))
            {
                if (this.serviceManager.SynchronousServiceRegistered(aSyncOwner.Synchronous.serviceId))
                {
                    syncResult = this.serviceManager.ExecuteInternalService(aSyncOwner.Synchronous.serviceId, aSyncOwner.Synchronous.arguments);
                }
            }

            OnAsyncActionEvent evt = new OnAsyncActionEvent("NotUse"); // DomainId will be set by UIM
            evt.EventTrigger = aSyncOwner.EventTrigger;
            // The event carries the raw service strings with their arguments, not the parsed ids.
            evt.AsynchronousServiceId = aSyncOwner.Action.AsynchronousServiceId;
            evt.SynchronousServiceId = aSyncOwner.Action.SynchronousServiceId;
            evt.AsyncResult = asyncResult;
            evt.SyncResult = syncResult;

            // Invoked synchronously inside the completion callback, not through
            // OnBusinessEventOccured.
            this.DtmEventOccured(new UiEventMessage[] { evt });
        }

        /// <summary>
        /// Splits "id#arg1#arg2" into the id and its arguments. For "Svc#a#b", the id is "Svc", the
        /// text "Svc#" is removed to leave "a#b", and the arguments are ["a","b"]. For "Svc" alone
        /// the remainder is "", so the arguments are [""]. A null input leaves id and arguments
        /// null; an input starting with '#' gives the id "" and null arguments.
        /// </summary>
        public static ServiceInfo ParseActionProperty(string serviceAndArgs)
        {
            ServiceInfo si = new ServiceInfo();
            si.serviceId = null;
            si.arguments = null;
            if (serviceAndArgs != null)
            {
                string[] args = serviceAndArgs.Split(new char[] { '#' });
                if (args.Length >= 1)
                {
                    si.serviceId = args[0];
                    if (!String.IsNullOrEmpty(si.serviceId))
                    {
                        string replaceServiceName;
                        if (args.Length == 1) // to manage the case the param is #
                            replaceServiceName = args[0];
                        else
                            replaceServiceName = args[0] + "#";

                        string argsWithoutServiceName = serviceAndArgs.Replace(replaceServiceName, "");
                        si.arguments = argsWithoutServiceName.Split(new char[] { '#' });
                    }
                }
            }

            return si;
        }


        #endregion



        #region PS-BP
        /// <summary>
        /// Starts a Screen Presenter
        /// </summary>        
        public KernelInterfaces.Techno.UiResponseMessage InitilaizeBusinessPresenter(InitializePresenterRqst request)
        {
            // on récupère la presenter associe au panel
            PanelData panelData = this.panelsCollection.GetPanelData(request.PanelId);

            Debug.Assert(panelData != null);

            IBusinessPresenter bsPresenter = panelData.Presenter;

            Debug.Assert(bsPresenter != null);

            // The panel subscribes its presenter before InitializePresenter is called with the
            // panel id.
            panelData.SubscribePresenter();

            bool isStarted = bsPresenter.InitializePresenter(panelData.Id);

            foreach (string functionProperty in request.listPSPropertiesAttribute) 
            {
                // Each listed property is linked to itself by name, with the same string passed as
                // both arguments.
                panelData.CreateWidgetPropertyLink(functionProperty, functionProperty);
            }

            InitializePresenterRsp rsp = new InitializePresenterRsp(request.PanelId);
            // Success reports only InitializePresenter's result; the property links are created
            // even when it returns false.
            rsp.Success = isStarted;

            return rsp;
        }

        public KernelInterfaces.Techno.UiResponseMessage ReleaseBusinessPresenter(ReleasePresenterRqst request)
        {
            // Starts true, so an unknown panel, or one without a presenter, is reported as
            // released.
            bool success = true;

            IBusinessPresenter presenter = this.RetreivePresenter(request.PanelId);
            if (presenter != null)
                success = presenter.ReleasePresenter();

            ReleasePresenterRsp rsp = new ReleasePresenterRsp(request.PanelId);
            rsp.success = success;

            return rsp;
        }


        /// <summary>
        /// Sends a var number of requests, each one with its relative response
        /// </summary>
        /// <param name="requests">request</param>
        /// <returns>array of responses</returns>
        public KernelInterfaces.Techno.UiResponseMessage SendRequestsToBusinessPresenter(UiRequestMessage request)
        {
            // The single request is handed to the panel's presenter, and the presenter's response
            // is returned unchanged.
            IBusinessPresenter presenter = this.RetreivePresenter(request.PanelId);

            return presenter.TreatCurrentRequest(request);
        }

      

        /// <summary>
        /// Retrieves a presenter from the caller
        /// </summary>
        /// <param name="uiMessage"></param>
        /// <returns></returns>
        private IBusinessPresenter RetreivePresenter(string panelId)
        {
            // Null when the panel id is unknown or when the panel has no presenter.
            IBusinessPresenter presenter = null;

            PanelData panelData = this.panelsCollection.GetPanelData(panelId);

            if (panelData != null)
                presenter = panelData.Presenter;

            return presenter;
        }



        #endregion


        #endregion


        #region IGUIEvent Members

        public event DtmEventOccuredEventHandler DtmEventOccured;



        /// <summary>
        /// Notify GUI event to DTM
        /// </summary>
        /// <param name="eventMessages">event</param>
        public void OnBusinessEventOccured(UiEventMessage[] eventMessages)
        {
            // A null array raises nothing.
            if (eventMessages != null)
            {
                // Each attached handler is started by its own asynchronous call; throws if none
                // is attached.
                foreach (DtmEventOccuredEventHandler handler in DtmEventOccured.GetInvocationList())
                    handler.BeginInvoke(eventMessages, null, null);
            }
        }

        public void OnBusinessEventOccured(UiEventMessage[] eventMessages, bool asynchronousCall)
        {
            if (eventMessages != null)
            {
                // True starts each handler with its own BeginInvoke and returns at once; false
                // runs all handlers in order on the calling thread.
                if (asynchronousCall)
                {
                    foreach (DtmEventOccuredEventHandler handler in DtmEventOccured.GetInvocationList())
                        handler.BeginInvoke(eventMessages, null, null);
                }
                else
                    DtmEventOccured.Invoke(eventMessages);
            }
        }


        #endregion




        #region Service List

        public UiResponseMessage RegisterView(RegisterViewRqst registerViewRqst)
        {
            String panelId = null;

            // A function id other than -1 takes precedence over PanelId and is turned into a panel
            // id by RetrieveViewId.
            if (registerViewRqst.FunctionId != -1)
            {
                panelId = RetrieveViewId(registerViewRqst.FunctionId);
            }
            else if (!String.IsNullOrEmpty(registerViewRqst.PanelId))
            {
                panelId = registerViewRqst.PanelId;
            }

            RegisterViewRsp registerViewRsp = null;
            PanelData panelData = panelsCollection.GetPanelData(panelId);
            Debug.Assert(panelData != null, "Panel doesnot exists for this viewid : " + panelId);

            // An unknown panel yields a null response; otherwise the presenter is loaded before
            // the response is filled from the panel's data.
            if (panelData != null)
            {
                registerViewRsp = new RegisterViewRsp(panelId);

                guiManagerBrick.LoadPresenter_Internal(panelData);

                registerViewRsp.BinaryPath = this.guiManagerBrick.Kernel.GetFullAbsoluteBinPath("");
                registerViewRsp.AssemblyPath = panelData.Assembly;
                registerViewRsp.PanelFullNameType = panelData.FullTypeName;
                registerViewRsp.OwnerUIModule = panelData.OwnerUIModule;
                registerViewRsp.ViewId = panelId;
                registerViewRsp.IsMultiProcPanel = panelData.MultiProcSupported;
                registerViewRsp.IsDialogBox = panelData.IsDialogBox;
                registerViewRsp.DomainId = this.guiManagerBrick.Kernel.DomainId;
                registerViewRsp.Configuration = panelData.Configuration;
                registerViewRsp.IsEnabled = panelData.IsEnabled;
                registerViewRsp.Visible = panelData.Visible;
            }
            

            return registerViewRsp;
        }

        public UiResponseMessage UnRegisterView(UnRegisterViewRqst unRegisterViewRqst)
        {
            UnRegisterViewRsp unRegisterViewRsp = null;

            // The response reports success even when no panel has this id; any failure while
            // releasing is rethrown, wrapped with the original as the inner exception.
            try
            {
                PanelData panelData = panelsCollection.GetPanelData(unRegisterViewRqst.PanelId);

                if (panelData != null)
                    panelData.Release();

                unRegisterViewRsp = new UnRegisterViewRsp(unRegisterViewRqst.PanelId, true);
            }
            catch (Exception e)
            {
                throw new Exception("Release Screen failed", e);
            }

            return unRegisterViewRsp;
        }


        /// <summary>
        /// Asks the "GetServiceId" internal service for the panel id that belongs to a function id.
        /// The request is XML with a GetServiceIdArgs element, e.g. functionId="12" for 12, and the
        /// answer is read from the serviceId attribute of the first GetServiceIdRet element in the
        /// first result string. Returns an empty string when the service returns no result or a
        /// null first item.
        /// </summary>
        private string RetrieveViewId(int functionId)
        {  
            string result = string.Empty;

            object[] results;

            StringBuilder writer = new StringBuilder();

            System.Xml.XmlWriter xmlTextWriter = Tools.Xml.Writing.CreateXmlWriter(true, true, writer);

            xmlTextWriter.WriteStartDocument();
            xmlTextWriter.WriteStartElement("GetServiceIdArgs");
            xmlTextWriter.WriteAttributeString("functionId", functionId.ToString());
            xmlTextWriter.WriteEndElement();


            xmlTextWriter.WriteEndDocument();
            // The writer must be flushed and closed before writer.ToString() holds the full
            // document.
            xmlTextWriter.Flush();
            xmlTextWriter.Close();

            results = this.serviceManager.ExecuteInternalService("GetServiceId", writer.ToString());

            if ((results != null) && (results.Length > 0))
            {
                String data = (String)results[0];

                if (data != null)
                {
                    System.Xml.XmlReader xmlTextReader = Tools.Xml.Reading.CreateXmlReader(data, true, true, true, new string[0]);
                    xmlTextReader.ReadToFollowing("GetServiceIdRet");
                    result = xmlTextReader.GetAttribute("serviceId");

                }
            }

            return result;

        }

        /// <summary>
        /// Pushes the new value into the panel's widget-property handling and always reports
        /// Success as true.
        /// </summary>
        public UiResponseMessage SetPSPropertyValue(SetPSPropertyRqst request)
        {
            PanelData panelData = panelsCollection.GetPanelData(request.PanelId);

            panelData.WidgetPropertyChanged(request.PropertyName, request.PropertyValue);

            UiResponseMessage response = new SetPSPropertyRsp(request.PanelId);
            ((SetPSPropertyRsp)response).Success = true;

            return response;
        }

        public UiResponseMessage GetFunctionnalProperties(GetListFunctionnalPropertiesRqst request)
        {
            PanelData panelData = panelsCollection.GetPanelData(request.PanelId);

            Debug.Assert(panelData != null);

            //recupere les propriétés fonctionnelles du manager
            Dictionary<string,object> managerProperties = panelData.Presenter.GetFunctionnalProperties();

            GetListFunctionnalPropertiesRsp response = new GetListFunctionnalPropertiesRsp(request.PanelId);

            // The presenter's properties are copied into a new map, so adding KERNEL never changes
            // the presenter's own dictionary. E.g. {"A":1} becomes {"A":1,"KERNEL":kernel}; a
            // presenter that already sets KERNEL keeps its own value.
            Dictionary<string, object> allProperties = new Dictionary<string, object>();
            if (managerProperties != null)
            {
                foreach (KeyValuePair<string, object> valuePair in managerProperties)
                    if (!allProperties.ContainsKey(valuePair.Key))
                    {
                        allProperties.Add(valuePair.Key, valuePair.Value);
                    }
            }

            if (!allProperties.ContainsKey("KERNEL"))
            {
                allProperties.Add("KERNEL", guiManagerBrick.Kernel);
            }
            response.FunctionalPropertiesDico = allProperties;

            return response;
        }

        public UiResponseMessage GetUserData(GetUserDataRqst request)
        {
            PanelData panelData = panelsCollection.GetPanelData(request.PanelId);

            Debug.Assert(panelData != null);

            // The panel's own UserData array is returned, not a copy.
            object[] response = panelData.UserData;

            GetUserDataRsp responseMessage = new GetUserDataRsp(request.PanelId);
            responseMessage.UserData = response;

            return responseMessage;
        }

        public UiResponseMessage GetHelpData(UiRequestMessage request)
        {
            GetHelpDataRsp rsp = null;
            // requete adressee a l'onglet
            GetHelpDataRqst rqst = (GetHelpDataRqst)request;
            String deviceId = rqst.DeviceID;
            // recuperation des informations dans le DM
            object[] results = this.guiManagerBrick.GetHelpData(deviceId);
            // The first result is the help file, and positions 1 to 3 hold the help navigator,
            // context and MIME type; with no result or a null first item, the response is null.
            if (results != null && results.Length > 0 && results[0] != null)
            {
                int HelpNavigator = Tools.Extensions.ObjectX.ParseNaZ(results[1]);
                rsp = new GetHelpDataRsp("")
                {
                    FilePath = Tools.Extensions.ObjectX.ParseNaE(results[0]),
                    HelpNavigator = HelpNavigator,
                    HelpContext = Tools.Extensions.ObjectX.ParseNaE(results[2]),
                    MimeType = Tools.Extensions.ObjectX.ParseNaE(results[3])
                };
            }
            return rsp;
        }

        /// <summary>
        /// à appeler à l'ouverture d'un dialog pour savoir si le context help doit être affiché ou non
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public UiResponseMessage GetShowHelpData(UiRequestMessage request)
        {
            //On crée la réponse avec l'état actuel
            GetShowHelpRsp rsp = new GetShowHelpRsp("")
            {
                ShowHelp = this._ShowDtmContextHelp
            };
            return rsp;
        }


        public UiResponseMessage GetFromExtraDataPM(UiRequestMessage request)
        {
            GetFromExtraDataPMRsp rsp = null;
            // requete adressee a l'onglet
            GetFromExtraDataPMRqst rqst = (GetFromExtraDataPMRqst)request;
            string attributeFullPath = rqst.AttributeFullPath;
            // recuperation de la donnee
            object result = this.guiManagerBrick.GetFromExtraDataPM(attributeFullPath);
            // A null value is sent back as an empty string, so AttributeValue never carries null.
            rsp = new GetFromExtraDataPMRsp("")
            {
                AttributeValue = result??""
            };
            return rsp;

        }

        public UiResponseMessage GetHelpContextByPanelId(GetHelpContextByPanelIdRqst request)
        {
            // Passes the panel id straight to the brick; the panel collection is not consulted.
            return new GetHelpContextByPanelIdRsp(request.PanelId)
            {
                HelpContext = this.guiManagerBrick.GetHelpContextByPanelId(request.PanelId)
            };
        }

        public UiResponseMessage SetDialogResult(SetDialogResultRqst request)
        {
            PanelData panelData = panelsCollection.GetPanelData(request.PanelId);
            Debug.Assert(panelData != null);
            Debug.Assert(panelData.Presenter != null);

            // Only a panel whose presenter is a PSDialogBoxGenericPresenter can take a dialog
            // result; the as-cast gives null for any other presenter.
            PSDialogBoxGenericPresenter dialogPresenter = panelData.Presenter as PSDialogBoxGenericPresenter;

            Debug.Assert(dialogPresenter != null);
            dialogPresenter.SetDialogResult(request.DialogResult);


            return new SetDialogResultRsp(request.PanelId);
        }

        #endregion


        #region DTM context Help

        /// <summary>
        /// Read by GetShowHelpData each time a dialog opens; false until SetShowHelp is called.
        /// </summary>
        private bool _ShowDtmContextHelp = false;
        public void SetShowHelp(bool showDtmContextHelp)
        {
            this._ShowDtmContextHelp = showDtmContextHelp;
        }

        #endregion

        public struct InitializationDatas
        {
            public DependenciesEngine.IDependenciesEngine dependenciesEngine;
            public ParametersManager.Architecture.IParametersManagerPort parametersManager;
        }


    }
}
