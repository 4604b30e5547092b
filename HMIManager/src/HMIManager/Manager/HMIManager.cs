/*
 * Manages the panels shown for device functions. A function-call XML or a panel id is resolved to
 * a ScreenData by asking the business side through HMIUIMessaging and waiting for the reply. The
 * panel type is then built by reflection, its widgets are linked to model attributes and actions,
 * and a presenter is attached. Every ScreenData is kept in screensCollection, which culture,
 * enable-state, visibility and release calls walk. Events from the business side arrive in
 * OnSpecificEventOccuredFromDtm, which suspends or resumes the UI, changes culture, finishes async
 * actions or releases an owner's screens. Referenced panels are nested into
 * ReferencedPanelContainer controls, either shared or as per-user instances. Release must come
 * last; after it, lookups by panel id stay local.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Diagnostics;
using GUILibraryInterfaces.Common;
using UIMessagesLibrary.UISpecificMessages;
using KernelInterfaces.Techno;
using HMIManager.UIMessenger;
using ArchitectureLayer.HMI;
using GUILibraryInterfaces.UIPresenter;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.FunctionalPanel;
using GUILibraryInterfaces.DialogBox;
using KernelInterfaces.Architecture;
using Tools.Xml;
using HMIManager.HelpManager;

namespace HMIManager.Manager
{
    /// <summary>
    /// HMI Manager is the GUI managing class, which parses the XML files, executes the other GUI Management
    /// Functions.
    /// HMI manager also supplies the entry point to the GUI Manager Parsing.
    /// </summary>
    public class HMIManager : IHMIManager, IPanelLoader
    {
        /// <summary>
        /// Set to true by Release. From then on GetViewByPanelId only looks in the local collection
        /// and sends no registration request.
        /// </summary>
        private bool isReleaseMode;
        /// <summary>
        /// Read from the messaging object at construction. When it is true, RetreiveUseOfScreen
        /// returns null for any panel whose ScreenData is not flagged as multi-proc supported.
        /// </summary>
        private bool isMultiProcSupportedDtm;

        #region attributes

        /// <summary>
        /// ExtractFunctionId reads the functionId attribute in this namespace on the
        /// FDTFunctionCall element; an attribute in another namespace is not found.
        /// </summary>
        public const string NS_FUNCTION_NAMESPACE = "x-schema:DTMFunctionsSchema.xml";
        /// <summary>
        /// The only channel to the business side. Each lookup method sends a request on it and then
        /// blocks on the matching wait call. Its DtmEventOccured event is subscribed in the
        /// constructor and detached only by Release.
        /// </summary>
        readonly HMIUIMessaging hmiuiMessaging;
        /// <summary>
        /// Created on the constructing thread so that its InvokeRequired tells whether a later call
        /// comes from another thread. GetViewToDisplay replaces it when that happens.
        /// </summary>
        private Control creationThreadControl;
        /// <summary>
        /// The constructor overwrites this with the thread's UI culture. Newly built panels get it
        /// through ApplyCultureOnPanel, and ChangeUICulture compares against it.
        /// </summary>
        private CultureInfo currentCulture = new CultureInfo("en-US");
        /// <summary>
        /// Registry of ScreenData grouped by owner UI module and also reachable by panel id.
        /// Creation, lookup, events and release all go through it.
        /// </summary>
        private DictionnaryScreens screensCollection;
        /// <summary>
        /// Set only in SetViewByFunctionId, from a reply that registers a new panel.
        /// GetAssemblyPath joins relative assembly names to it.
        /// </summary>
        private string binDirectoryPath;
        /// <summary>
        /// Also set from that reply; SubscribePropertiesToAttributes puts it in place of {domainId}
        /// in widget attribute paths.
        /// </summary>
        private string dtmDomainId;
        /// <summary>
        /// Global enabled flag, false until ChangeAllPanelsState sets it. While it is false,
        /// ApplyPanelEnabledState keeps every panel disabled whatever state is asked for one panel.
        /// </summary>
        private bool panelsEnabled;
        /// <summary>
        /// Created and added to the application's message loop only when SetHelpFilter finds that
        /// help is to be shown.
        /// </summary>
        private HelpFilter helpFilter;
        private HMIHelpManager helpManager;
        /// <summary>
        /// One instance is handed to every FunctionalPanel, so panels can call back into GetPanel,
        /// referenced-panel loading and visibility changes without holding the manager.
        /// </summary>
        private HMIManager.FunctionalPanelGUITool functionalPanelGUITool;

        #endregion
        #region constructor

        /// <summary>
        /// The messaging wrapper has to exist before its event is subscribed. The help manager gets
        /// a back reference so it can reach this manager.
        /// </summary>
        public HMIManager(IAKUIMessaging akUiMessaging)
        {
            this.screensCollection = new DictionnaryScreens();
            // Constructed on the calling thread. GetViewToDisplay compares later threads against
            // this one.
            this.creationThreadControl = new Control();
            this.isMultiProcSupportedDtm = akUiMessaging.IsMultiProc;
            this.hmiuiMessaging = new HMIUIMessaging(akUiMessaging);
            // From here on, events from the business side run OnSpecificEventOccuredFromDtm until
            // Release detaches it.
            this.hmiuiMessaging.DtmEventOccured += OnSpecificEventOccuredFromDtm;
            this.actionLaunchers = new Dictionary<string, IActionsControl>();
            this.functionalPanelGUITool = new HMIManager.FunctionalPanelGUITool(this);
            // Replaces the en-US field initializer, so new panels start in the thread's current UI
            // culture.
            this.currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            this.helpManager = new HMIHelpManager();
            helpManager.SetHMIManager(this);

        }

        #endregion
        #region Help Management

        /// <summary>
        /// Asks the help manager whether context help is wanted and stores the answer in showHelp.
        /// Only when the answer is true is a message filter installed; it passes a topic id to
        /// helpFilter_DisplayHelpEvents.
        /// </summary>
        public void SetHelpFilter()
        {
            showHelp = helpManager.ShowContextHelp();
            if (showHelp)
            {
                helpFilter = new HelpFilter(new GUILibraryInterfaces.Architecture.ActionEventHandler(helpFilter_DisplayHelpEvents));
                Application.AddMessageFilter(helpFilter);
            }
        }

        /// <summary>
        /// Relies on the showHelp value from the last SetHelpFilter call. Without a prior call
        /// showHelp is false and nothing is removed.
        /// </summary>
        public void RemoveHelpFilter()
        {
            if (showHelp)
            {
                Application.RemoveMessageFilter(helpFilter);
            }
        }

        /// <summary>
        /// Called by the message filter with a topic id; it shows help only while showHelp is still
        /// true.
        /// </summary>
        private void helpFilter_DisplayHelpEvents(string topicid)
        {
            if (showHelp)
            {
                helpManager.ShowHelp(topicid);
            }
        }

        #endregion

        #region IGUIManager Members

        /// <summary>
        /// Retreive the Screen<IScreen> corresponding to a given function call.
        /// </summary>
        /// <param name="functionCallBufferXml"></param>
        /// <returns></returns>
        public IScreen RetreiveUseOfScreen(
            string functionCallBufferXml
            )
        {
            // Stays null unless a panel is found and allowed to run in the current process mode.
            IScreen screen = null;
            // Throws when the buffer has no FDTFunctionCall element carrying a functionId.
            string functionId = ExtractFunctionId(functionCallBufferXml);
            // Always sends a registration request, and registers the panel locally when it is new.
            // Null means the business side returned no registration.
            ScreenData screenData = SetViewByFunctionId(functionId);
            // An unknown function, and in a multi-process DTM a panel that does not support it,
            // get no screen: null is returned.
            if (screenData == null)
            {
                System.Diagnostics.Debug.WriteLine("No panel is registered for the function " + functionId);
            }
            else if (!screenData.MultiProcSupported && isMultiProcSupportedDtm)
            {
                System.Diagnostics.Debug.WriteLine("The panel " + screenData.Id + " cannot be launched in multi proc mode");
            }
            else
            {
                // For a ScreenData that already holds a panel, CreateScreen returns null, so a
                // panel is wrapped into a screen only once.
                screen = CreateScreen(screenData);
            }
            return screen;
        }
        /// <summary>
        /// Extracts functionId from the XML Extension buffer.
        /// </summary>
        /// <param name="functionCall">Function Call xml buffer.</param>
        /// <returns>Extracted Function Id.</returns>
        private string ExtractFunctionId(string functionCall)
        {
            // Reads forward until the first element whose qualified name is exactly
            // FDTFunctionCall. A prefixed name such as x:FDTFunctionCall does not match.
            XmlReader xmlReader = Reading.CreateXmlReader(functionCall, true, true, true);
            string functionId = null;
            while (xmlReader.Read())
            {
                if (xmlReader.Name == "FDTFunctionCall")
                {
                    // GetAttribute returns null when the attribute is absent. The loop still stops
                    // at the first matching element, and the check below then throws.
                    functionId = xmlReader.GetAttribute("functionId", NS_FUNCTION_NAMESPACE);
                    break;
                }
            }
            if (functionId == null)
            {
                // The caller gets an exception rather than a null id, so RetreiveUseOfScreen never
                // looks up a null function.
                throw new Exception("Unable to extract the functionId, from the functionCall buffer.");
            }
            return functionId;
        }

        /// <summary>
        /// Retreive the panel using its id.
        /// </summary>
        /// <param name="panelId"></param>
        /// <returns></returns>
        public IScreen RetreiveUseOfScreenByPanelId(string panelId)
        {
            // Unlike RetreiveUseOfScreen, this makes no multi-proc check. The panel is fetched or
            // registered by id and wrapped into a screen.
            ScreenData screenData = GetViewByPanelId(panelId);
            return CreateScreen(screenData);
        }

        /// <summary>
        /// Method that create a screen
        /// </summary>
        /// <param name="screenData"></param>
        /// <returns></returns>
        private IScreen CreateScreen(ScreenData screenData)
        {
            // Passes straight on to InstanciateNewScreen; the IDomainScreen result is returned as
            // an IScreen.
            return InstanciateNewScreen(screenData);
        }

        /// <summary>
        /// Method that create a new screen
        /// </summary>
        /// <param name="screenData">Screen data of the screen to create</param>
        /// <returns></returns>
        private IDomainScreen InstanciateNewScreen(ScreenData screenData)
        {
            // Returns null when screenData.Panel is already set. The panel is then built here only
            // for a ScreenData that has none.
            IDomainScreen createdScreen = null;
            if (screenData.Panel == null)
            {
                // GetViewToDisplay builds, links and localizes the panel; GUIUserScreen wraps the
                // resulting container.
                createdScreen = new GUIUserScreen(GetViewToDisplay(screenData));
            }

            return createdScreen;
        }

        /// <summary>
        /// Get the view to display, depend on gui multiprocess mode
        /// </summary>
        /// <param name="screenData">current screen Data associated to this view</param>
        /// <returns></returns>
        public IPanelContainer GetViewToDisplay(ScreenData screenData)
        {
            // The first call from a thread other than the one that made creationThreadControl
            // replaces it. The new control's handle is created on the current thread, so later
            // calls from that thread see InvokeRequired as false.
            if (creationThreadControl.InvokeRequired)
            {
                creationThreadControl = new Control();
                creationThreadControl.CreateControl();
            }
            // The panel is always built on the calling thread; the check above does not marshal
            // the call.
            return GetGraphicalScreen(screenData);
        }
        /// <summary>
        /// Get the graphical user screen depend on multiproc support
        /// </summary>
        /// <param name="screenData">current screen Data associated to this view</param>
        /// <returns></returns>
        public IPanelContainer GetGraphicalScreen(ScreenData screenData)
        {
            // Precondition: screenData.Panel is null, which InitializeNewMultiProcPanel asserts.
            // Whatever the debug text says, every panel takes the same build path. Then it is
            // localized, and a panel not flagged multi-proc also gets its functional properties
            // and dialog user data from the business side.
            IPanelContainer gui = null;

            System.Diagnostics.Debug.WriteLine("HMIManager::GetGraphicalScreen in multi proc mode: " + screenData.Id);
            gui = InitializeNewMultiProcPanel(screenData);

            ApplyCultureOnPanel(screenData);

            if (!screenData.MultiProcSupported)
            {
                System.Diagnostics.Debug.WriteLine("HMIManager::GetGraphicalScreen in mono proc mode: " + screenData.Id);
                MapFunctionalPropertiesToPanel(screenData);
                SetUserDataToDialogBox(screenData);
            }

            return gui;
        }

        /// <summary>
        /// Method to have the panel linked
        /// </summary>
        /// <param name="panelId"></param>
        /// <returns></returns>
        public IPanelContainer GetPanel(string panelId)
        {
            // Returns the panel already built for the id, or builds it now. Returns null only when
            // the id resolves to no ScreenData.
            System.Diagnostics.Debug.WriteLine("XYZ::GetPanel()::Panel Id=" + panelId);

            ScreenData screenData = GetViewByPanelId(panelId);
            IPanelContainer panelContainer = null;

            if (screenData != null)
            {
                IPanelContainer panel = screenData.Panel;
                // An existing panel is reused as is. Otherwise GetGraphicalScreen builds it, so
                // this getter can cost several request/response round trips.
                panelContainer = panel ?? GetGraphicalScreen(screenData);
            }

            return panelContainer;
        }

        /// <summary>
        /// Initializes panel when HMI is set to multi process mode
        /// Instanciate the screen and create the bindings between the panel properties and the screen
        /// </summary>
        /// <param name="screenData">data of the screen to create</param>
        /// <returns></returns>
        private PanelContainer InitializeNewMultiProcPanel(ScreenData screenData)
        {
            // Debug-only check; in a release build an existing panel would be replaced and its old
            // instance lost from the ScreenData.
            Debug.Assert(screenData.Panel == null, "InitializeNewMultiProcPanel");
            // Loads the type named in ScreenData from its assembly path. The cast throws
            // InvalidCastException if the type is not a PanelContainer.
            PanelContainer newPanel = (PanelContainer)ArchitectureLayer.Architecture.Shared.CsUtils.InstanciateByReflection(screenData.Assembly, screenData.FullTypeName);
            Debug.Assert(newPanel != null);

            screenData.Panel = newPanel;
            // Puts the help context fetched from the business side in front of whatever Tag the
            // panel's constructor set.
            screenData.Panel.Tag = GetHelpContextByPanelId(screenData.Id) + screenData.Panel.Tag;

            FunctionalPanel functionalPanel = screenData.Panel as FunctionalPanel;
            // Only FunctionalPanel subclasses get the callback tool. Other panels cannot request
            // referenced panels through it.
            if (functionalPanel != null)
                functionalPanel.SetGUITool(functionalPanelGUITool);

            // Walks the control tree to link widgets and actions. It must run before IsLinked is
            // set below, because it asserts and does nothing once the ScreenData is linked.
            this.MapPanelPropertiesToPanel(screenData, screenData.Panel);

            // A panel may return no presenter. It then gets no request handlers and no
            // initialization, but is still marked linked.
            screenData.Presenter = newPanel.CreateHMIPresenter(screenData.Id);
            if (screenData.Presenter != null)
            {
                // Both handlers are attached before Initialize is called, so they are in place
                // during initialization.
                screenData.Presenter.sendUIRequestHandler += hmiuiMessaging.SendUIRequestAsync;
                screenData.Presenter.waitUIResponseHandler += hmiuiMessaging.WaitUIResponseAsync;

                bool succeeded = screenData.Presenter.Initialize(screenData.GetPSProperties());
                // The help manager is assigned after Initialize, so it is not set while Initialize
                // runs.
                screenData.Presenter.HelpManager = helpManager;

                Debug.Assert(succeeded, "Not able to initialize presenters for panel :" + screenData.Id);
            }
            // Marks the tree as walked; any later MapPanelPropertiesToPanel on this ScreenData
            // only asserts.
            screenData.IsLinked = true;
            return newPanel;
        }

        /// <summary>
        /// Suspends the panel, applies currentCulture to it, then does the same for each nested
        /// referenced panel, depth first, before the outer panel resumes. A ScreenData without a
        /// panel is skipped together with its nested panels.
        /// </summary>
        private void ApplyCultureOnPanel(ScreenData ScreenData)
        {
            if (ScreenData.Panel != null)
            {
                ScreenData.Panel.SuspendUI();
                ScreenData.Panel.ChangeUICulture(currentCulture);

                foreach (KeyValuePair<ReferencedPanelContainer, ScreenData> item in ScreenData.ReferencedPanelsList)
                {
                    ApplyCultureOnPanel(item.Value);
                }
                ScreenData.Panel.ResumeUI();
            }
        }

        /// <summary>
        /// Joins binDirectoryPath with the assembly path from a registration reply; an absolute
        /// second path is returned unchanged by Path.Combine.
        /// </summary>
        private string GetAssemblyPath(string assembly)
        {
            return System.IO.Path.Combine(binDirectoryPath, assembly);
        }

        /// <summary>
        /// On a local miss, and unless Release has started, the business side is asked for the
        /// panel and a new ScreenData without a panel is registered. Otherwise only the local
        /// registry is searched, and null is returned for an unknown id.
        /// </summary>
        public ScreenData GetViewByPanelId(string panelId)
        {
            ScreenData screenData = null;

            if (screensCollection.GetScreenData(panelId) == null && !isReleaseMode)
            {
                // Sends -1 as function id together with the panel id and blocks until the reply.
                RegisterViewRsp result = GetRegisteredView(-1, panelId);
                PanelContainer panelContainer = null;
                // The request's wait dispatches the UI's messages (a click's release among them), which may ask for
                // this panel too: one registered meanwhile is the one returned.
                screenData = screensCollection.GetScreenData(panelId);

                if (result != null && screenData == null)
                {
                    // The ScreenData starts with no panel; it is built later by GetGraphicalScreen
                    // or LoadPanelData_Internal. Its assembly path is joined to the current
                    // binDirectoryPath.
                    ScreenData screenDataValue = new ScreenData(result.OwnerUIModule, result.PanelId, result.IsMultiProcPanel,
                        GetAssemblyPath(result.AssemblyPath), result.PanelFullNameType, result.IsDialogBox,
                        result.IsEnabled, result.Visible, result.Configuration, panelContainer, null, this);
                    // Stored under its owner module, which RemoveUIOwner and GetScreensByUIOwner
                    // use later.
                    screensCollection.Add(screenDataValue.OwnerUIModule, screenDataValue);
                    screenData = screenDataValue;
                }
            }
            else
            {
                // Also reached during release mode, where a miss returns null without any request.
                screenData = screensCollection.GetScreenData(panelId);
            }

            return screenData;
        }

        /// <summary>
        /// TryParse leaves functionId at 0 when the id is not numeric, for example "abc", and 0 is
        /// then sent as the function id.
        /// </summary>
        public ScreenData SetViewByFunctionId(string strFunctionId)
        {
            ScreenData screenData;
            int functionId;
            int.TryParse(strFunctionId, out functionId);

            // An empty panel id is sent, so the business side picks the panel from the function
            // id.
            RegisterViewRsp result = GetRegisteredView(functionId, string.Empty);

            // The first registration for a panel also sets the bin directory and domain id that
            // later assembly paths and attribute paths rely on. No reply means no panel.
            if (result == null)
            {
                screenData = null;
            }
            else if (screensCollection.GetScreenData(result.PanelId) == null)
            {
                // Each new registration overwrites the bin directory and domain id. Panels
                // registered earlier keep the assembly paths built from the older values.
                this.binDirectoryPath = result.BinaryPath;
                PanelContainer panelCtn = null;
                this.dtmDomainId = result.DomainId;
                ScreenData screenDataValue = new ScreenData(result.OwnerUIModule, result.PanelId, result.IsMultiProcPanel, 
                    GetAssemblyPath(result.AssemblyPath), result.PanelFullNameType, result.IsDialogBox, 
                    result.IsEnabled, result.Visible, result.Configuration, panelCtn, null, this);
                screensCollection.Add(screenDataValue.OwnerUIModule, screenDataValue);
                screenData = screenDataValue;
            }
            else
            {
                // Already registered: the existing ScreenData is returned, with its panel if one
                // was built.
                screenData = screensCollection.GetScreenData(result.PanelId);
            }


            return screenData;
        }

        /// <summary>
        /// Unregisters and disposes every screen in two passes. Presenters are released and every
        /// view is unregistered before anything is disposed. The messaging wrapper is released only
        /// if at least one screen existed.
        /// </summary>
        public void Release()
        {
            bool bReleasepm = false;
            // Set first, so any GetViewByPanelId reached while releasing does not register new
            // views.
            isReleaseMode = true;
            foreach (KeyValuePair<string, ScreenData> screenData in screensCollection)
            {
                // Stays false for an empty collection. In that case the collection is not cleared,
                // the event stays subscribed and the messaging object is not released.
                bReleasepm = true;
                if (screenData.Value.Presenter != null)
                {
                    // A multi-proc dialog hands its result to its presenter under the key
                    // DialogResult. A mono-proc dialog sends it to the business side instead.
                    if (screenData.Value.IsDialogBox && screenData.Value.MultiProcSupported)
                    {
                        try
                        {
                            // The cast throws if the panel is not a PSDialogBoxGeneric or is null.
                            // The catch turns that into a debug assertion, and release goes on.
                            screenData.Value.Presenter.SetInfo("DialogResult", ((PSDialogBoxGeneric) screenData.Value.Panel).Result);
                        }
                        catch (Exception e)
                        {
                            Debug.Assert(false, "Exception in setting the Dialog Result." + e.Message);
                        }
                    }
                    else if (screenData.Value.IsDialogBox)
                    { 
                        try
                        {
                            SetDialogResult(screenData.Value.Id, ((PSDialogBoxGeneric)screenData.Value.Panel).Result);
                        }
                        catch (Exception e)
                        {
                            Debug.Assert(false, "Exception in setting the Dialog Result." + e.Message);
                        }
                    }
                    // The presenter is released before its view is unregistered and before its
                    // handlers are detached below.
                    screenData.Value.Presenter.Release();
                }

                // Every entry is unregistered under its key, with -1 as function id, whether or
                // not it had a presenter.
                UnRegisterViewRsp result = ReleaseRegisteredView(-1, screenData.Key);
                // Checked only in debug builds. A failed unregistration does not stop the loop.
                System.Diagnostics.Debug.Assert(result.Sucess);

                if (screenData.Value.Presenter != null)
                {
                    screenData.Value.Presenter.sendUIRequestHandler -= hmiuiMessaging.SendUIRequestAsync;
                    screenData.Value.Presenter.waitUIResponseHandler -= hmiuiMessaging.WaitUIResponseAsync;
                }

                // Releases the ScreenData itself; its disposal waits for the second loop.
                screenData.Value.Release();
            }

            // Disposal runs only after every screen has been released and unregistered.
            foreach (KeyValuePair<string, ScreenData> screenData in screensCollection)
            {
                screenData.Value.Dispose();
            }
            if (bReleasepm)
            {
                // Clearing and detaching happen only after both loops, because the loops enumerate
                // this collection.
                screensCollection.Clear();

                hmiuiMessaging.DtmEventOccured -= OnSpecificEventOccuredFromDtm;
                hmiuiMessaging.Release();
            }
        }

        /// <summary>
        /// The owner's panels are gone on the business side (its module released, by a mode change for instance): a
        /// screen shown on one of them is let go as Release lets it go, its panel unloaded and disposed (on its own
        /// thread, so that its window holds it no more), and its container is asked to close it.
        /// </summary>
        private void ReleaseScreensOfUIOwner(string uiOwner)
        {
            // Nothing happens for an unknown owner. The lookup has to run before RemoveUIOwner,
            // which the event handler calls right after this method.
            Dictionary<string, ScreenData> screens = screensCollection.GetScreensByUIOwner(uiOwner);
            if (screens == null)
            {
                return;
            }
            foreach (ScreenData screenData in screens.Values)
            {
                PanelContainer panel = screenData.Panel;
                IPanelContainerOwner screen = panel != null ? panel.PanelContainerOwner : null;
                // Only panels with a created window handle and an owning container are handled.
                // Other entries are left as they are and then dropped from the registry by the
                // caller.
                if (screen != null && panel.IsHandleCreated)
                {
                    // BeginInvoke queues the work on the panel's own thread and returns at once.
                    // The delegate therefore runs after RemoveUIOwner has already dropped these
                    // entries.
                    panel.BeginInvoke(new MethodInvoker(delegate
                    {
                        // The presenter is kept in a local before screenData.Release runs, so the
                        // handlers are detached from the presenter the screen held.
                        HMIPresenter presenter = screenData.Presenter;
                        screenData.Release();
                        if (presenter != null)
                        {
                            presenter.sendUIRequestHandler -= hmiuiMessaging.SendUIRequestAsync;
                            presenter.waitUIResponseHandler -= hmiuiMessaging.WaitUIResponseAsync;
                        }
                        screenData.Dispose();
                        // Runs last, after the screen data has been released and disposed.
                        screen.RequestUnload();
                    }));
                }
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Uses WaitUINoComResponseAsync, unlike the help and registration lookups. Returns null
        /// when no reply array comes back, and reads only its first element.
        /// </summary>
        private Dictionary<string, object> RetreiveFunctionnalProperties(string panelId)
        {
            Dictionary<string, object> mapFunctionalProperties = null;

            IAsyncResult result =
                hmiuiMessaging.SendUIRetreiveFunctionnalProperties(panelId);
            UiResponseMessage[] query = hmiuiMessaging.WaitUINoComResponseAsync(this, result);

            if (query != null)
            {
                // The cast throws InvalidCastException if the first reply is of another response
                // type.
                GetListFunctionnalPropertiesRsp functionalProperties = (GetListFunctionnalPropertiesRsp)query[0];

                mapFunctionalProperties = functionalProperties.FunctionalPropertiesDico;
            }

            return mapFunctionalProperties;
        }

        /// <summary>
        /// Blocks until the business side answers; the reply is read into query but otherwise not
        /// used.
        /// </summary>
        private void SetDialogResult(string panelId, object[] dialogResult)
        {
            IAsyncResult result = hmiuiMessaging.SetDialogResult(panelId, dialogResult);
           
            UiResponseMessage[] query = hmiuiMessaging.WaitUINoComResponseAsync(this, result);
        }

        /// <summary>
        /// Returns null when no reply comes; otherwise the first reply's UserData, possibly null
        /// itself.
        /// </summary>
        private object[] RetreiveUserData(string panelId)
        {
            object[] userData = null;

            IAsyncResult result =
                hmiuiMessaging.SendRetreiveUserData(panelId);
            UiResponseMessage[] query = hmiuiMessaging.WaitUINoComResponseAsync(this, result);

            if (query != null)
            {
                GetUserDataRsp rsp = (GetUserDataRsp)query[0];

                userData = rsp.UserData;
            }

            return userData;
        }

        /// <summary>
        /// Returns four values in a fixed order: file path, help navigator, help context, MIME
        /// type. Returns null for no reply or a reply of another type.
        /// </summary>
        public object[] RetreiveHelpData(string deviceID)
        {
            object[] retValue = null;

            IAsyncResult result = hmiuiMessaging.SendRetreiveHelpData(deviceID);
            UiResponseMessage[] query = hmiuiMessaging.WaitUIResponseAsync(this, result);

            if (query != null && query.Length > 0)
            {
                if (query[0] is GetHelpDataRsp)
                {
                    GetHelpDataRsp rsp = (GetHelpDataRsp)query[0];
                    retValue = new object[] { rsp.FilePath, rsp.HelpNavigator, rsp.HelpContext, rsp.MimeType };
                }
            }

            return retValue;
        }

        /// <summary>
        /// Resolves one attribute path through the business side; null when no reply array comes
        /// back.
        /// </summary>
        public object GetFromExtraDataPM(string attributeFullPath)
        {
            object retValue = null;

            IAsyncResult result = hmiuiMessaging.SendGetFromExtraDataPM(attributeFullPath);
            UiResponseMessage[] query = hmiuiMessaging.WaitUIResponseAsync(this, result);

            if (query != null)
            {
                GetFromExtraDataPMRsp rsp = (GetFromExtraDataPMRsp)query[0];
                retValue = rsp.AttributeValue;
            }

            return retValue;
        }

        /// <summary>
        /// Defaults to false both when there is no reply and when the first reply is not a
        /// GetShowHelpRsp.
        /// </summary>
        public bool GetShowHelp()
        {
            bool retValue = false;

            IAsyncResult result = hmiuiMessaging.SendRetreiveShowHelpData();
            UiResponseMessage[] query = hmiuiMessaging.WaitUIResponseAsync(this, result);

            if (query != null && query.Length > 0)
            {
                if (query[0] is GetShowHelpRsp)
                {
                    GetShowHelpRsp rsp = (GetShowHelpRsp)query[0];
                    retValue = rsp.ShowHelp;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Starts from an empty string so that, when no reply comes, InitializeNewMultiProcPanel
        /// puts nothing in front of the panel Tag.
        /// </summary>
        public string GetHelpContextByPanelId(string panelId)
        {
            string retValue = "";

            IAsyncResult result = hmiuiMessaging.SendGetHelpContextByPanelId(panelId);
            UiResponseMessage[] query = hmiuiMessaging.WaitUIResponseAsync(this, result);

            if (query != null)
            {
                GetHelpContextByPanelIdRsp rsp = (GetHelpContextByPanelIdRsp)query[0];
                retValue = rsp.HelpContext;
            }

            return retValue;
        }
        #endregion

        #region GUI UIMessenger Interface

        /// <summary>
        /// Blocks until the reply arrives. Returns null when the first reply is not a
        /// RegisterViewRsp, which callers treat as no panel.
        /// </summary>
        private RegisterViewRsp GetRegisteredView(int uiFunctionId, string panelId)
        {
            IAsyncResult result = hmiuiMessaging.SendUIViewRequestAsync(panelId, uiFunctionId);
            UiResponseMessage[] query = hmiuiMessaging.WaitUIResponseAsync(this, result);
            if (query[0] is RegisterViewRsp)
                return (RegisterViewRsp)query[0];
            else
                return null;
        }

        /// <summary>
        /// The first reply is cast directly, so a reply of another type throws
        /// InvalidCastException.
        /// </summary>
        private UnRegisterViewRsp ReleaseRegisteredView(int uiFunctionId, string panelId)
        {
            IAsyncResult result = hmiuiMessaging.SendUIReleaseViewRequestAsync(panelId, uiFunctionId);
            UiResponseMessage[] query = hmiuiMessaging.WaitUIResponseAsync(this, result);
            
            return (UnRegisterViewRsp)query[0];
        }

        /// <summary>
        /// With no synchronous service id nothing is sent and null is returned, so ExecuteAction
        /// notifies no panel.
        /// </summary>
        private ExecuteSyncActionRsp ExecuteSyncAction(string eventName, ActionProperty action)
        {
            ExecuteSyncActionRsp result = null;

            if (!string.IsNullOrEmpty(action.SynchronousServiceId))
            {
                IAsyncResult asyncResult = hmiuiMessaging.SendUIExecuteSyncAction(eventName, action.SynchronousServiceId, null);
                UiResponseMessage[] query = hmiuiMessaging.WaitUIResponseAsync(this, asyncResult);
                result = (ExecuteSyncActionRsp)query[0];
            }

            return result;
        }

        /// <summary>
        /// Both service ids are sent. The reply returned here only acknowledges the request;
        /// completion arrives later as an OnAsyncActionEvent.
        /// </summary>
        private OnExecuteAsyncActionRsp ExecuteAsyncAction(string eventName, ActionProperty action, Delegate del)
        {
            OnExecuteAsyncActionRsp result = null;

            if (!string.IsNullOrEmpty(action.AsynchronousServiceId))
            {
                IAsyncResult asyncResult = hmiuiMessaging.SendUIExecuteAsyncAction(eventName, action.SynchronousServiceId, action.AsynchronousServiceId, null);
                UiResponseMessage[] query = hmiuiMessaging.WaitUIResponseAsync(this, asyncResult);
                result = (OnExecuteAsyncActionRsp)query[0];
            }

            return result;
        }

        /// <summary>
        /// Only for a ScreenData flagged as dialog box. The user data is fetched from the business
        /// side before the panel is checked, so the round trip happens even when the panel is not a
        /// PSDialogBoxGeneric.
        /// </summary>
        public void SetUserDataToDialogBox(ScreenData screenData)
        {
            string panelId = screenData.Id;
            if(IsDialogBox(panelId))
            {
                object[] userData = RetreiveUserData(panelId);

                // Looks the ScreenData up again by id in the registry rather than using the
                // argument. The two are the same object once the panel is registered.
                if (screensCollection.GetScreenIdsList()[panelId].Panel != null)
                {
                    if (typeof (PSDialogBoxGeneric).IsAssignableFrom(screensCollection.GetScreenIdsList()[panelId].Panel.GetType()))
                    {
                        PSDialogBoxGeneric psDialogBox = (PSDialogBoxGeneric)screensCollection.GetScreenIdsList()[panelId].Panel;
                        psDialogBox.SetUserData(userData);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for an id that is not in the registry.
        /// </summary>
        public bool IsDialogBox(string panelId)
        {
            bool isDialogBox = false;

            if (screensCollection.GetScreenIdsList().ContainsKey(panelId))
            {
                isDialogBox = screensCollection.GetScreenIdsList()[panelId].IsDialogBox;
            }
            return isDialogBox;
        }

        /// <summary>
        /// Method to connect the panel Functionnal properties with the screen associated
        /// </summary>
        /// <param name="rootPanel">screen data that contain screen association and presenter</param>
        private void MapFunctionalPropertiesToPanel(ScreenData rootPanel)
        {
            // The reply must contain a KERNEL entry. It is applied as the panel kernel before the
            // configuration and before the generic loop, which applies KERNEL again through
            // ApplyProperty.
            Dictionary<string, object> mapFunctionalProperties = RetreiveFunctionnalProperties(rootPanel.Id);

            // Debug-only check. In a release build a missing KERNEL, or a null dictionary when no
            // reply came, throws on the next line.
            Debug.Assert(mapFunctionalProperties.ContainsKey("KERNEL"));

            rootPanel.Panel.SetKernel((ArchitectureLayer.Architecture.IKernel)mapFunctionalProperties["KERNEL"]);

            if (!string.IsNullOrEmpty(rootPanel.Configuration))
            {
                rootPanel.Panel.SetConfiguration(rootPanel.Configuration);
            }

            foreach (KeyValuePair<string, object> item in mapFunctionalProperties)
            {
                string property = item.Key;
                // UNREGISTER_CLIENT# has to be tested first, because such a key also contains
                // REGISTER_CLIENT#. For example, "UNREGISTER_CLIENT#3" becomes
                // "UNREGISTER_CLIENT", while "REGISTER_CLIENT#3" becomes "REGISTER_CLIENT".
                if (property.Contains("UNREGISTER_CLIENT#"))
                {
                    property = "UNREGISTER_CLIENT";
                }
                else if (property.Contains("REGISTER_CLIENT#"))
                {
                    property = "REGISTER_CLIENT";
                }
                rootPanel.Panel.ApplyProperty(property, item.Value);
            }
        }


        /// <summary>
        /// Method to track and call the method that connect widget to the screen
        /// </summary>
        /// <param name="rootPanel">screen data that contain screen association and presenter</param>
        /// <param name="control">contain the each windows control</param>
        private void MapPanelPropertiesToPanel(ScreenData rootPanel, Control control)
        {
            // Recursive walk over the control tree. IsLinked is set only after the whole walk, so
            // the check passes at every level of one walk and only blocks a second walk.
            if (!rootPanel.IsLinked)
            {
                // One control can be widget, action source and referenced container at once. Each
                // matching case is handled in turn.
                if (control is IWidgetControl)
                {
                    SubscribePropertiesToAttributes(rootPanel, control as IWidgetControl);
                }

                if (control is IActionsControl)
                {
                    IActionsControl widget = (IActionsControl)control;
                    widget.SetActionSubscriber(rootPanel);
                }

                if (control is ReferencedPanelContainer)
                {
                    // The children of a referenced container are not walked here.
                    // ParseReferencedPanelContainer loads and links the nested panel instead.
                    ParseReferencedPanelContainer(rootPanel, control as ReferencedPanelContainer);
                }
                else
                {
                    foreach (Control widget in control.Controls)
                    {
                        MapPanelPropertiesToPanel(rootPanel, widget);
                    }
                }
            }
            else
                Debug.Assert(false, "GUIManager MapPanelPropertiesToAttributes : panel already parsed : %1", rootPanel.Id);
        }

        private void SubscribePropertiesToAttributes(ScreenData rootPanel, 
            IWidgetControl widget)
        {
            // The ScreenData becomes the widget's subscriber even when none of its properties has
            // an attribute path.
            widget.SetPropertiesSubscriber(rootPanel);
            foreach (KeyValuePair<string, PropertyModel> item in widget.GetAttributesPropertiesList())
            {
                string pmAttributePath = item.Value.AttributeName;
                if (!string.IsNullOrEmpty(pmAttributePath))
                {
                    // Placeholders are replaced before linking. For example, "{moduleId}.Speed"
                    // with owner "M1" becomes "M1.Speed". Properties with an empty attribute name
                    // get no link.
                    pmAttributePath = pmAttributePath.Replace("{moduleId}", rootPanel.OwnerUIModule);
                    pmAttributePath = pmAttributePath.Replace("{domainId}", dtmDomainId);
                    rootPanel.CreateWidgetPropertyLink(new WidgetProperty(widget, item.Key), pmAttributePath);
                }
            }
        }

        /// <summary>
        /// Synchronous actions block until the reply and then notify the nearest PanelContainer
        /// ancestor. Asynchronous actions are only started here and are finished by
        /// OnEventAsyncExecuteActionFinished.
        /// </summary>
        public void ExecuteAction(IActionsControl widgetActions, string eventName, ActionProperty action)
        {
            if (action.ActionType == ActionType.SyncProcessing)
            {
                ExecuteSyncActionRsp res = ExecuteSyncAction(eventName, action);
                if (res != null)
                {
                    // The widget must sit inside a PanelContainer; FindParentPanelContainer
                    // returns null otherwise, and the call below would then throw.
                    PanelContainer panel = FindParentPanelContainer((Control)widgetActions);
                    panel.NotifySynchronousActionFinished(widgetActions, eventName, res.SynchronousServiceId, res.SyncResult as object[]);
                }
            }
            else if (action.ActionType == ActionType.AsyncProcessing)
            {
                // Keyed by event name. Dictionary.Add throws ArgumentException when an action
                // under the same event name is still waiting.
                this.actionLaunchers.Add(eventName, widgetActions);
                this.ExecuteAsyncAction(eventName, action, null);
            }
        }

        public void OnEventAsyncExecuteActionFinished(OnAsyncActionEvent eventMessage)
        {
            // The indexer throws KeyNotFoundException for a trigger that ExecuteAction did not
            // record. The entry is removed before the panel is notified.
            IActionsControl widgetAction = this.actionLaunchers[eventMessage.EventTrigger];
            this.actionLaunchers.Remove(eventMessage.EventTrigger);

            PanelContainer panel = FindParentPanelContainer((Control)widgetAction);
            panel.NotifyAsynchronousActionFinished(widgetAction,
                                                    eventMessage.EventTrigger,
                                                    eventMessage.AsynchronousServiceId,
                                                    eventMessage.AsyncResult as object[],
                                                    eventMessage.SynchronousServiceId,
                                                    eventMessage.SyncResult as object[]);
        }

        /// <summary>
        /// Starts at the parent, so the control itself is never returned. Returns null when no
        /// ancestor is a PanelContainer.
        /// </summary>
        private static PanelContainer FindParentPanelContainer(Control control)
        {
            PanelContainer result = null;
            if (control.Parent != null)
            {
                if (control.Parent is PanelContainer)
                    result = (PanelContainer)control.Parent;
                else
                    result = FindParentPanelContainer(control.Parent);
            }
            return result;
        }

        public object GetFullAbsoluteBinPath()
        {
            return binDirectoryPath;
        }

        /// <summary>
        /// Each owner gets one virtual root ScreenData, with id
        /// owner|VIRTUAL_REFERENCED_ROOT_PANEL, created on first use. Every container passed in
        /// becomes a child of that root. A container already listed under the root is left as it
        /// is.
        /// </summary>
        public void GetReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
        {
            ScreenData referencedRootPanel = null;
            if (screensCollection.ContainsKey(uiOwner))
            {
                if (!screensCollection.GetScreensByUIOwner(uiOwner).ContainsKey(uiOwner + "|" + "VIRTUAL_REFERENCED_ROOT_PANEL"))
                {
                    referencedRootPanel = new ScreenData(uiOwner, uiOwner + "|" + "VIRTUAL_REFERENCED_ROOT_PANEL", false, "", "", false, false, false, "", null, null,this);
                    screensCollection.Add(uiOwner, referencedRootPanel);
                }
            }
            else
            {
                referencedRootPanel = new ScreenData(uiOwner, uiOwner + "|" + "VIRTUAL_REFERENCED_ROOT_PANEL", false, "", "", false, false, false, "", null, null, this);
                screensCollection.Add(uiOwner, referencedRootPanel);
            }
            referencedRootPanel = screensCollection.GetScreensByUIOwner(uiOwner)[uiOwner + "|" + "VIRTUAL_REFERENCED_ROOT_PANEL"];

            // The child id is numbered from the current count. For example, with two children
            // already listed the new one is VIRTUAL_CHILD_REFERENCED_PANEL#3.
            string pmName = "VIRTUAL_CHILD_REFERENCED_PANEL" + "#" + (referencedRootPanel.ReferencedPanelsList.Count+1);

            ScreenData panelData = new ScreenData(uiOwner, pmName, false, "", "", 
                false, false, false, "", referencedPanelContainer, referencedRootPanel,this);

            // The child ScreenData above is built in every case but stored only for a new
            // container.
            if (!referencedRootPanel.ReferencedPanelsList.ContainsKey(referencedPanelContainer))
            {
                referencedRootPanel.ReferencedPanelsList.Add(referencedPanelContainer, panelData);
                referencedRootPanel.AddUser(panelData.OwnerUIModule, panelData.Id);
                // Loads the panel the container names and places it inside the container.
                ParseReferencedPanelContainer(panelData, referencedPanelContainer);
            }
        }

        /// <summary>
        /// Acts only when the owner is registered, the container has a child, the owner's virtual
        /// root exists and the root lists this container. Otherwise the call does nothing.
        /// </summary>
        public void ReleaseReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
        {
            ScreenData rootPanelData = null;

            if (this.screensCollection.ContainsKey(uiOwner))
            {
                if (referencedPanelContainer.HasChild())
                {
                    if (screensCollection.GetScreensByUIOwner(uiOwner).ContainsKey(uiOwner + "|" + "VIRTUAL_REFERENCED_ROOT_PANEL"))
                    {
                        rootPanelData = screensCollection.GetScreensByUIOwner(uiOwner)[uiOwner + "|" + "VIRTUAL_REFERENCED_ROOT_PANEL"];
                        if (rootPanelData.ReferencedPanelsList.ContainsKey(referencedPanelContainer))
                        {
                            ScreenData panelData = rootPanelData.ReferencedPanelsList[referencedPanelContainer];
                            // The container's layout is torn down before its panels are detached
                            // and the entry is dropped.
                            referencedPanelContainer.DestroyLayout();

                            DetachThePreloadedPanels(panelData);

                            // Checked again after DetachThePreloadedPanels, before the entry and
                            // its user registration are removed.
                            if (rootPanelData.ReferencedPanelsList.ContainsKey(referencedPanelContainer))
                            {
                                rootPanelData.ReferencedPanelsList.Remove(referencedPanelContainer);
                                rootPanelData.RemoveUser(uiOwner, panelData.Id);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Frees a referenced panel and, before it, everything nested in it. Entries with no
        /// OriginalPanel give up their user and are removed from their parent control but kept for
        /// reuse. Entries with an OriginalPanel are walked recursively and emptied.
        /// </summary>
        private void DetachThePreloadedPanels(ScreenData panelData)
        {
            // First we detach the panels linked to this one
            foreach (KeyValuePair<ReferencedPanelContainer, ScreenData> panelDataFromDictionnary
                in panelData.ReferencedPanelsList)
            {
                ScreenData screenDataToRemove = panelDataFromDictionnary.Value;

                // Case where the panel we want to detach is a preloaded one, already referenced
                // into the database
                if (screenDataToRemove.OriginalPanel == null)
                {
                    // When RemoveUser returns false, the panel stays attached and marked as used.
                    bool result = screenDataToRemove.RemoveUser(panelData.OwnerUIModule, panelData.Id);

                    if (result == false)
                    {
                        continue;
                    }

                    // Save the visibility state
                    bool visibilityState = screenDataToRemove.Panel.Visible;
                    // We don't need to destroy the panel, just free it.
                    // The panel will be destroyed when the application will be destroyed.
                    screenDataToRemove.Panel.Parent = null;

                    // Restore the visibility state
                    screenDataToRemove.Panel.Visible = visibilityState;
                    // Marks the instance free, so the next ParseReferencedPanelContainer for this
                    // id reuses it instead of creating a new one.
                    screenDataToRemove.InstanceIsUsed = false;
                }
                else
                {
                    // Nested panels are freed first, then the child list is emptied.
                    this.DetachThePreloadedPanels(screenDataToRemove);
                    screenDataToRemove.ReferencedPanelsList.Clear();
                }
            }

            // Then we detach this one
            if (panelData.OriginalPanel != null)
            {
                // The user entry is removed from the ScreenData given as OriginalPanel, and the
                // panel itself is left untouched.
                panelData.OriginalPanel.RemoveUser(panelData.OwnerUIModule, panelData.Id);
            }
            else
            {
                // We don't need to destroy the panel, just free it.
                // The panel will be destroyed when the application will be destroyed.
                if (panelData.Panel != null)
                {
                    panelData.Panel.Parent = null;
                }
                // The panel, if any, is removed from its parent, and the ScreenData is marked free
                // for the next user.
                panelData.InstanceIsUsed = false;
            }

            // Empties the list even for entries that were skipped above.
            panelData.ReferencedPanelsList.Clear();
        }

        /// <summary>
        /// Loads the panel whose id the container names. The first user takes the shared instance;
        /// each later user gets a new instance of the same type. The panel is then docked into the
        /// container, which must still be empty.
        /// </summary>
        public void ParseReferencedPanelContainer(ScreenData rootPanel, ReferencedPanelContainer referencedPanelContainer)
        {
            ReferencedPanelContainer rootPanelContainer = referencedPanelContainer;
            string pmName = rootPanelContainer.PSReferencedPanelId.identifierPanel;

            // Builds and links the shared panel if it does not exist yet. When the id resolves to
            // nothing, nothing is placed in the container.
            ScreenData referencedPanelData = this.LoadPanelData(pmName);
            if (referencedPanelData != null)
            {
                ScreenData currentScreenData = null;

                // A free instance is taken as is and registered under the requesting root's owner
                // and id.
                if (referencedPanelData.InstanceIsUsed == false)
                {
                    currentScreenData = referencedPanelData;
                    referencedPanelData.InstanceIsUsed = true;
                    referencedPanelData.AddUser(rootPanel.OwnerUIModule, rootPanel.Id);
                }
                else
                {
                    // Create the user specific instance
                    // pmName must be changed to allow the management of multiple user per referenced panel
                    Type dataType = referencedPanelData.Panel.GetType();
                    // The per-user id adds the tag and the current user count. For example, "P1"
                    // with one user already becomes "P1#ReferencedPanel#1".
                    pmName = pmName + REFERENCED_PANEL_TAG + referencedPanelData.UsersListCount;
                    // Assembly.CreateInstance needs a public parameterless constructor. The new
                    // instance does not go through InitializeNewMultiProcPanel, so it gets no
                    // presenter or culture here, only the property mapping below.
                    PanelContainer dataPanel = dataType.Assembly.CreateInstance(dataType.FullName) as PanelContainer;

                    currentScreenData = new ScreenData(rootPanel.OwnerUIModule, pmName, false, dataType.Assembly.GetName().ToString(),
                        dataType.FullName, referencedPanelData.IsDialogBox, referencedPanelData.IsEnabled, referencedPanelData.Visible,
                        referencedPanelData.Configuration, dataPanel, referencedPanelData, this);
                    referencedPanelData.AddUser(rootPanel.OwnerUIModule, pmName);

                    this.MapPanelPropertiesToPanel(currentScreenData, currentScreenData.Panel);
                }

                // Dictionary.Add throws ArgumentException if this container is already listed
                // under the root.
                rootPanel.ReferencedPanelsList.Add(referencedPanelContainer, currentScreenData);
                // Filling the container with zero margin makes the nested panel follow the
                // container's size.
                currentScreenData.Panel.Dock = DockStyle.Fill;
                currentScreenData.Panel.Margin = Padding.Empty;
                if (rootPanelContainer.Controls.Count == 0)
                {
                    // The container takes the panel's size before the panel is added.
                    rootPanelContainer.Size = currentScreenData.Panel.Size;
                    rootPanelContainer.Controls.Add(currentScreenData.Panel);
                }
                else
                {
                    // A container that already holds a control is rejected.
                    throw new Exception("GUIManager: a referenced panel is already added - Call ReleaseReferencedPanel before the GetReferencedPanel");
                }
            }
        }

        /// <summary>
        /// Looks in the local registry first and asks the business side only on a miss, subject to
        /// release mode. Then it makes sure the panel is built.
        /// </summary>
        private ScreenData LoadPanelData(string panelId)
        {
            ScreenData screenData = screensCollection.GetScreenData(panelId);
            if (screenData == null)
            {
                screenData = this.GetViewByPanelId(panelId);
            }
            LoadPanelData_Internal(screenData);
            return (screenData);
        }

        /// <summary>
        /// Same build steps as GetGraphicalScreen, run only when no panel exists yet, so an already
        /// built shared panel is not rebuilt.
        /// </summary>
        private void LoadPanelData_Internal(ScreenData screenData)
        {
            if (screenData != null)
            {
                if (screenData.Panel == null)
                {
                    this.InitializeNewMultiProcPanel(screenData);

                    ApplyCultureOnPanel(screenData);

                    if (!screenData.MultiProcSupported)
                    {
                        System.Diagnostics.Debug.WriteLine("HMIManager::GetGraphicalScreen in mono proc mode: " + screenData.Id);
                        MapFunctionalPropertiesToPanel(screenData);
                        SetUserDataToDialogBox(screenData);
                    }
                }
            }
        }
        #endregion

        #region Local Message Collection

        /// <summary>
        /// Messages without a panel id are handled by the manager itself. Messages with a panel id
        /// go to that panel's ScreenData, and only when it has a presenter.
        /// </summary>
        public void OnSpecificEventOccuredFromDtm(UiEventMessage[] eventMessages)
        {
            for (ushort cpt = 0; cpt < eventMessages.Length; cpt++)
            {
                UiEventMessage eventTriggered = eventMessages[cpt];
                if (eventTriggered.PanelId == null)
                {
                    if (eventTriggered.GetType() == typeof(HMILocaleEventMessage))
                    {
                        switch (((HMILocaleEventMessage)eventTriggered).RequestType)
                        {
                            case "suspendUIEvent":
                                this.SupendUI();
                                break;
                            case "resumeUIEvent":
                                this.ResumeUI();
                                break;
                            // The screens are released before RemoveUIOwner, so
                            // GetScreensByUIOwner can still find them. Their queued unload runs
                            // later on each panel's thread.
                            case "RemoveScreenCollectionFromUIOwner":
                                string uiOwner = ((HMILocaleEventMessage)eventTriggered).Message;
                                this.ReleaseScreensOfUIOwner(uiOwner);
                                this.screensCollection.RemoveUIOwner(uiOwner);
                                break;
                            case "changeUICultureEvent":
                                // The culture arrives as a numeric culture identifier.
                                // GetCultureInfo throws for an identifier it does not know.
                                int cultureId = ((HMILocaleEventMessage)eventTriggered).Value;
                                CultureInfo culture = CultureInfo.GetCultureInfo(cultureId);
                                this.ChangeUICulture(culture);
                                break;
                            default:
                                break;
                        }
                    }
                    else if (eventTriggered is OnAsyncActionEvent)
                    {
                        // Event messages of other types without a panel id are ignored.
                        this.OnEventAsyncExecuteActionFinished((OnAsyncActionEvent)eventTriggered);
                    }
                }
                else
                {
                    ScreenData screendata = screensCollection.GetScreenData(eventTriggered.PanelId);

                    if (screendata != null)
                        if (screendata.Presenter != null)
                            if (eventTriggered.GetType() == typeof(NotificationLinkedPropertyChanged))
                            {
                                NotificationLinkedPropertyChanged eventMsg = (NotificationLinkedPropertyChanged)eventTriggered;
                                screendata.LinkedDataHasChanged(eventMsg.PropertyName, eventMsg.PropertyValue);
                            }
                            else
                            {
                                // Each message in this branch passes the whole batch to the
                                // presenter. For example, a batch of two such messages for one
                                // panel delivers the full array twice.
                                screendata.Presenter.SetMessagesFromExternal(eventMessages);
                            }
                }
            }
        }
        #endregion

        #region Culture

        /// <summary>
        /// CultureInfo defines no == operator, so this compares references. An equal culture held
        /// as another instance is still applied.
        /// </summary>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            if (currentCulture != newCulture)
            {

                System.Diagnostics.Debug.WriteLine("XYZ::HMIManager.ChangeUICulture CurrentUICulture  :" + Thread.CurrentThread.CurrentUICulture.Name);
                System.Diagnostics.Debug.WriteLine("XYZ::HMIManager.ChangeUICulture newCulture :" + newCulture.Name);

                // Only the calling thread's UI culture changes.
                Thread.CurrentThread.CurrentUICulture = newCulture;

                System.Diagnostics.Debug.WriteLine("XYZ::HMIManager.ChangeUICulture CurrentUICulture  :" + Thread.CurrentThread.CurrentUICulture.Name);

                // Only ScreenData held in the registry is reached here. Nested per-user panels are
                // updated only through their containing panel's own ChangeUICulture.
                foreach (KeyValuePair<string, ScreenData> ctnToScreenData in screensCollection)
                {
                    IUICulture panel = ctnToScreenData.Value.Panel;
                    if (panel != null)
                    {
                        panel.SuspendUI();
                        panel.ChangeUICulture(newCulture);
                        panel.ResumeUI();
                    }
                }
                currentCulture = newCulture;
            }
        }


        /// <summary>
        /// Calls SuspendUI on every built panel in the registry. Entries with no panel are skipped.
        /// </summary>
        public void SupendUI()
        {
            foreach (KeyValuePair<string, ScreenData> ctnToScreenData in screensCollection)
            {
                IUICulture panel = ctnToScreenData.Value.Panel;
                if (panel != null)
                {
                    panel.SuspendUI();
                }
            }
        }

        /// <summary>
        /// Counterpart of SupendUI over the same entries.
        /// </summary>
        public void ResumeUI()
        {
            foreach (KeyValuePair<string, ScreenData> ctnToScreenData in screensCollection)
            {
                IUICulture panel = ctnToScreenData.Value.Panel;
                if (panel != null)
                {
                    panel.ResumeUI();
                }
            }
        }

        #endregion

        #region GuiManager Functions

        /// <summary>
        /// Changes panel visibility state
        /// </summary>
        /// <param name="panelId">panel to change visibility</param>
        /// <param name="visible">new panel visibility</param>
        public void ChangePanelVisibility(string panelId, bool visible)
        {
            // GetPanel builds the panel if it does not exist yet, so changing visibility can
            // create and link it.
            IPanelContainer panel = this.GetPanel(panelId);
            if (panel != null)
            {
                panel.Visible = visible;
            }
        }

        /// <summary>
        /// The requested state is always stored in ScreenData. The panel itself gets it only while
        /// the global flag is true. For example, with panelsEnabled false and enable true,
        /// IsEnabled becomes true but Panel.Enabled stays false.
        /// </summary>
        private void ApplyPanelEnabledState(ScreenData screenData, bool enable)
        {
            screenData.IsEnabled = enable;
            if (screenData.Panel != null)
            {
                if (panelsEnabled)
                {
                    screenData.Panel.Enabled = enable;
                }
                else
                {
                    // re-disabling a Panel.Control resets the property "Enabled" of children controls
                    screenData.Panel.Enabled = panelsEnabled;
                }
            }
        }

        /// <summary>
        /// Changes the enabled state of the panel.
        /// </summary>
        /// <param name="panelId">panel to change</param>
        /// <param name="enable">new panel state</param>
        public void ChangePanelEnableState(string panelId, bool enable)
        {
            // An id not in the registry is ignored, and no panel is created.
            if (screensCollection.GetScreenIdsList().ContainsKey(panelId))
            {
                ScreenData screenData = screensCollection.GetScreenIdsList()[panelId];
                ApplyPanelEnabledState(screenData, enable);
            }
        }

        public void ChangeAllPanelsState(bool enable)
        {
            // Stored first, so ApplyPanelEnabledState below uses the new global value. Every
            // panel's own stored state is then overwritten with the same value.
            panelsEnabled = enable;
            Dictionary<String, ScreenData> st = screensCollection.GetScreenIdsList();
            foreach (ScreenData sd in st.Values)
            {
                ApplyPanelEnabledState(sd, enable);
            }
        }

        /// <summary>
        /// Changes the CanBeClosed flag on the specified panel
        /// </summary>
        /// <param name="panelId">panel to change</param>
        /// <param name="canBeClosed">new CanBeClosed flag value</param>
        public void ChangeCanBeClosedStatus(string panelId, bool canBeClosed)
        {
            // Like ChangePanelVisibility, this goes through GetPanel and may build the panel.
            IPanelContainer panel = this.GetPanel(panelId);
            if (panel != null)
            {
                panel.CanBeClosed = canBeClosed;
            }
        }

        /// <summary>
        /// Gets the CanBeClosed flag on the specified panel
        /// </summary>
        /// <param name="panelId">panel to change</param>
        /// <returns>CanBeClosed status on specified panel</returns>
        public bool GetCanBeClosedStatus(string panelId)
        {
            // False is returned when the id resolves to no panel. Reading the flag may still build
            // the panel.
            bool canBeClosed = false;
            IPanelContainer panel = this.GetPanel(panelId);
            if (panel != null)
            {
                canBeClosed = panel.CanBeClosed;
            }
            return canBeClosed;
        }

        /// <summary>
        /// Changes the DisplayWarningBeforeClosing flag on the specified panel
        /// </summary>
        /// <param name="panelId">panel to change</param>
        /// <param name="displayWarningBeforeClosing">new DisplayWarningBeforeClosing flag value</param>
        public void ChangeDisplayWarningBeforeClosingStatus(string panelId, bool displayWarningBeforeClosing)
        {
            IPanelContainer panel = this.GetPanel(panelId);
            if (panel != null)
            {
                panel.DisplayWarningBeforeClosing = displayWarningBeforeClosing;
            }
        }

        /// <summary>
        /// Gets the DisplayWarningBeforeClosing flag on the specified panel
        /// </summary>
        /// <param name="panelId">panel to change</param>
        /// <returns>DisplayWarningBeforeClosing status on specified panel</returns>
        public bool GetDisplayWarningBeforeClosingStatus(string panelId)
        {
            // Same pattern as GetCanBeClosedStatus: false for an unknown id, and the panel may be
            // built.
            bool displayWarningBeforeClosing = false;
            IPanelContainer panel = this.GetPanel(panelId);
            if (panel != null)
            {
                displayWarningBeforeClosing = panel.DisplayWarningBeforeClosing;
            }
            return displayWarningBeforeClosing;
        }

        #endregion

        /// <summary>
        /// The tag that ParseReferencedPanelContainer puts between a panel id and the user count
        /// for per-user instances. The two constants below spell the same ids that
        /// GetReferencedPanel writes as literals.
        /// </summary>
        public const string REFERENCED_PANEL_TAG = "#ReferencedPanel#";
        public const string VIRTUAL_REFERENCED_ROOT_PANEL = "VIRTUAL_REFERENCED_ROOT_PANEL";
        public const string VIRTUAL_CHILD_REFERENCED_PANEL = "VIRTUAL_CHILD_REFERENCED_PANEL";
        
        /// <summary>
        /// Implements functions using the GUIManager
        /// </summary>
        private class FunctionalPanelGUITool : FunctionalPanel.IGUITool
        {
            /// <summary>
            /// HMI Manager object
            /// </summary>
            private HMIManager hmiManager = null;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="hmiManager">reference of hmiManager</param>
            public FunctionalPanelGUITool(HMIManager hmiManager)
            {
                // Holds the manager until Unload clears it. Every forwarding method below
                // dereferences it, so calls after Unload throw NullReferenceException.
                this.hmiManager = hmiManager;
            }

            #region IGUITool Members

            /// <summary>
            /// Free resources
            /// </summary>
            public void Unload()
            {
                // Only drops the reference; panels or ScreenData held by the manager are not
                // touched.
                this.hmiManager = null;
            }


            /// <summary>
            /// Forwards to the manager's GetPanel, which may build the panel.
            /// </summary>
            public IPanelContainer GetPanel(string thePanelId)
            {
                return this.hmiManager.GetPanel(thePanelId);
            }

            public void GetReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
            {
                // Forwards to the manager's GetReferencedPanel, which may load and link a panel
                // into the container.
                this.hmiManager.GetReferencedPanel(uiOwner , referencedPanelContainer);
            }

            public void ReleaseReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
            {
                // Forwards the release to the manager, which may tear down the container's layout
                // and free its nested panels.
                this.hmiManager.ReleaseReferencedPanel(uiOwner, referencedPanelContainer);
            }

            #endregion


            /// <summary>
            /// Changes panel visibility state
            /// </summary>
            /// <param name="panelId">panel to change visibility</param>
            /// <param name="visible">new panel visibility</param>
            public void ChangePanelVisibility(string panelId, bool visible)
            {
                // Forwards to the manager's ChangePanelVisibility, which may build the panel.
                this.hmiManager.ChangePanelVisibility(panelId, visible);
            }

        }

        /// <summary>
        /// Asynchronous actions still waiting for completion, keyed by event name. ExecuteAction
        /// fills it, and OnEventAsyncExecuteActionFinished removes each entry when its completion
        /// event arrives.
        /// </summary>
        private Dictionary<string, IActionsControl> actionLaunchers;
        /// <summary>
        /// Stores the help manager's answer from SetHelpFilter. It is false until that call, which
        /// keeps RemoveHelpFilter and the help callback inactive.
        /// </summary>
        private bool showHelp;
    }
}
