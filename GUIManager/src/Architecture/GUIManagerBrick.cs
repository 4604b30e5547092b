using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using CommonDomain.HelpManager.Architecture;
using DependenciesEngine;
using GUIManager.Common;
using GUIManager.Informations;
using GUIManager.Interfaces.GUIProvider;
using GUIManager.Manager;
using GUIManager.Services;
using GUIManager.UIMessenger;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using System.Text;
using System.Diagnostics;
using UIMessagesLibrary.UISpecificMessages;
using System.Threading;
using System.IO;
using Tools;
using Tools.Xml;
using ArchitectureLayer.Architecture.Shared;

namespace GUIManager.Architecture
{
    /// <summary>
    /// It is the description of the IGUIManager Brick.
    /// </summary>
    public class GUIManagerBrick : Brick, IGUIProvider
    {
        /// <summary>
        /// Name of the DependenciesEngine Port Name.
        /// </summary>
        private const string _DependenciesEnginePortName = "DependenciesEngine";
        /// <summary>
        /// Name of the HelpManager Port Name.
        /// </summary>
        private const string _HelpManagerPortName = "HelpManagerPort";

        /// <summary>
        /// Name of the ParameterManager Port Name.
        /// </summary>
        private const string _ParametersManagerPortName = "ParametersManager";

        /// <summary>
        /// Name of the GUI culture port.
        /// </summary>
        private const string GUI_CULTURE_PORT = "GUICulturePort";

        /// <summary>
        /// Name of the GUI manager port.
        /// </summary>
        private const string GUI_MANAGER_PORT = "GUIManagerPort";

        /// <summary>
        /// Schema used to validate the views xml.
        /// </summary>
        private const string _VIEWS_XML_VALIDATION_SCHEMA_NAME = ".\\data\\Schemas\\CommonFmk\\CommonDomain\\GUIManager\\CD.GUI.ViewsSchema.xsd";

        /// <summary>
        /// Exception panel Loading failed.
        /// </summary>
        private const string _EXCEPTION_PANEL_LOADING_FAILED = "GUIManagerPort : Loading of the panel from the assembly (%1) is failed. %2";

        /// <summary>
        /// Exception Xml is invalid 
        /// </summary>
        private const string _EXCEPTION_XML_PANEL_INVALID = "GUIManagerPort : Loading of the panels : XML of panels (%1) is invalid. Message : %2";

        /// <summary>
        /// Exception referenced pane unknown
        /// </summary>
        private const string _EXCEPTION_REFERENCED_PANEL_UNKNOWN = "GUIManagerPort : Loading is failed (%1) the referenced Panel unknown : panel owner:%1 / identifier:%2";

        /// <summary>
        /// Name of the Load graphical views function.
        /// </summary>
        protected const string _FunctionNameLoadGraphicalViews = "LoadGraphicalViews";

        /// <summary>
        /// Message to show if the context of the brick is not valid.
        /// </summary>
        protected const string _ErrorMsgNotAValidBrickContext = "{0}-{1} : the context for this brick is not valid.";

        /// <summary>
        /// Constants of the xml tags that are used in the IHM xml file.
        /// </summary>
        #region Xml
        private const string _PANELS_XML_NODE_NAME = "Panels";

        private const string _PANEL_XML_NODE_NAME = "Panel";

        private const string _VIEWS_XML_NODE_NAME = "Views";

        private const string _VIEW_XML_NODE_NAME = "View";
        #endregion Xml

        /// <summary>
        /// Reference of the DependenciesEngine of the executable. 
        /// This attributes receives an instance of the DependenciesEngine brick.
        /// </summary>
        [ConsumedPort(_DependenciesEnginePortName, InitializationRequired.No)]
        public IDependenciesEngine dependenciesEngine;

        /// <summary>
        /// Allows to receive a reference of CulturePort port produced by this brick
        /// </summary>
        [ProvidedPort("GUICulturePort")]
        public GUICulturePort guiCulturePort;

        // for dtm 
        private TimeSpan totalDuration;

        /// <summary>
        /// The key fragment that marks a referenced copy of a panel. ApplyFunctionalProperty
        /// matches on it.
        /// </summary>
        public const string REFERENCED_PANEL_TAG = "#ReferencedPanel#";

        public const string GUIMANAGER_ROOT_NODE = "GUIMANAGER_ROOT_NODE";

        /// <summary>
        /// Null marks an owner with no user part. Releasing builds its owner keys with it.
        /// </summary>
        public const string NO_USER_OWNER = null;

        public const string _GUIManagerPanelContainerGuiPropertyId = "GUI_MANAGER";

        /// <summary>
        /// Reference to the HelpManager of the executable. 
        /// This attributes receives an instance of the HelpManagerPort.
        /// </summary>
        public IHelpManagerPort helpManagerPort;

        private GUIManager.Manager.GUIManager guiManager;

        /// <summary>
        /// Allows to receive a reference of GUIManager port produced by this brick
        /// </summary>
        [ProvidedPort("GUIManagerPort")]
        public GUIManagerPort guiManagerPort;

        /// <summary>
        /// Reference of the ParameterManager of the executable. 
        /// This attributes receives an instance of the ParameterManager brick.
        /// </summary>
        [ConsumedPort(_ParametersManagerPortName, InitializationRequired.No)]
        public IParametersManagerPort parametersManager;

        /// <summary>
        /// Published as a provided information from this brick, and created in Loading.
        /// </summary>
        [ProvidedInformation]
        private PrivateDialogBorderStyleInfo privateDialogBorderStyleInfo;

        /// <summary>
        /// Once set by DisablePanelsLoading, nothing shown here clears the flag. Every later load
        /// call is skipped.
        /// </summary>
        private bool isPanelsLoadingDisabled = false;

        // Collection de panels
        private DictionnaryPanels panelsCollection;

        // Collection de vues
        private Dictionary<string, Dictionary<string, ViewData>> viewsCollection;

        // Variable globale indiquant si l'application est activée ou pas.
        private bool panelsEnabled;

        /// <summary>
        /// parametresManager variable contains a ref to extra data PM when the app is launched with com com
        /// we need this ref because we have to show or hide everytimes
        /// the ref is passed to the brick using SetExtraDataParametersManager method
        /// </summary>
        private IParametersManagerPort extraDataParametersManager = null;

        /// <summary>
        /// The culture sent by com com. must be use to load the accurate resources
        /// </summary>
        private CultureInfo currentCulture = new CultureInfo("en-US");

        /// <summary>
        /// Used to create to do inter thread communication
        /// </summary>
        private Control creationThreadControl;

        /// <summary>
        /// Used to dispatch UI specific messages
        /// </summary>
        private BusinessUIMessaging businessUiMessaging;

        private IHelpInfo helpInfo;

        /// <summary>
        /// The resolve handler is attached here, before any port is wired, so assemblies requested
        /// during loading can already be found in the bin folder. Releasing detaches it.
        /// </summary>
        public GUIManagerBrick()
        {
            // on fait en sorte d'ajouter les assemblys d'une facon un peu plus dynamique que d'avoir a les ajouter un par un dans le app.config
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly dllAssembly = null;

            // Only the simple name before the first comma is used, so version, culture and key
            // token in the request are ignored. The DLL is looked up in the kernel bin folder.
            // Returning null (no kernel yet, or no such file) lets the runtime report its usual
            // load failure.
            if (kernel != null && !string.IsNullOrEmpty(args.Name) && args.Name.Split(',').Length > 0)
            {
                string filename = kernel.GetFullAbsoluteBinPath(args.Name.Split(',')[0]) + ".dll";
                bool fileexist = File.Exists(filename);

                if (fileexist == true)
                {
                    dllAssembly = Assembly.LoadFrom(filename);
                }
            }

            return dllAssembly;

        }


        protected override void Loading(XmlDocument doc)
        {
            // The manager is created first because the ports, the UI messaging and the
            // border-style info created next all depend on it or on this brick.
            guiManager = new GUIManager.Manager.GUIManager(this);
            guiManagerPort = new GUIManagerPort(this);
            guiCulturePort = new GUICulturePort(this);
            businessUiMessaging = new BusinessUIMessaging(guiManager);
            privateDialogBorderStyleInfo = new PrivateDialogBorderStyleInfo(this);
        }

        protected override void Initializing()
        {
            // my info providers
            dependenciesEngine.RegisterAttributeProvider(parametersManager);

            // panelsCollection is the manager's own collection, not a copy. Panels added here are
            // what the manager sees.
            panelsCollection = guiManager.GetPanelsCollection();
            viewsCollection = new Dictionary<string, Dictionary<string, ViewData>>();
        }

        protected override void LoadingData(XmlElement dataElement)
        {
        }

        protected override void Releasing()
        {
            if (extraDataParametersManager != null)
            {
                IAttribute attributeShowHelp = extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ShowDTMHelp");
                if (attributeShowHelp != null)
                {                
                    // This detaches the same handler that SetExtraDataParametersManager attached
                    // to the ShowDTMHelp attribute. Without it, value changes would keep reaching
                    // this brick after release.
                    attributeShowHelp.ValueChanged -= new IAttributeValueChangedHandler(attribute_ValueChanged);
                }
            }

            if (dependenciesEngine != null)
            {
                if (parametersManager != null)
                {
                    dependenciesEngine.UnregisterAttributeProvider(parametersManager);
                }
            }

            // Get all UIOWnerIds
            List<OwnerUI> UIOwnerList = new List<OwnerUI>();

            // The owner ids are copied into a list first because UnLoadGraphicalViews removes each
            // owner from panelsCollection. Removing entries while enumerating the collection
            // directly would break the loop.
            foreach (KeyValuePair<string, Dictionary<string, PanelData>> pair in panelsCollection.GetUIOwnersList())
            {
                UIOwnerList.Add(new OwnerUI(GUIManagerBrick.NO_USER_OWNER, pair.Key));
            }
            // unload the current context UIOwnerID (release all panels and views from the current context UIOwnerID)

            foreach (OwnerUI uiOwner in UIOwnerList)
            {
                this.UnLoadGraphicalViews(uiOwner);
            }

            // The collections and ports are dropped only after every owner has been unloaded,
            // since the unload loop still reads both collections.
            panelsCollection = null;
            viewsCollection = null;
            guiManager = null;
            guiManagerPort = null;
            guiCulturePort = null;
            // Messaging is stopped last because each UnLoadGraphicalViews call above still posts a
            // "RemoveScreenCollectionFromUIOwner" message through it.
            businessUiMessaging.Stop();        
            // A new delegate over the same target and method compares equal, so this removes the
            // handler added in the constructor.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        protected override void Saving(XmlElement savedDataElement)
        {
        }

        /// <summary>
        /// This unregisters the same provider that Initializing registered, so releasing either
        /// port leaves the dependencies engine without a stale provider.
        /// </summary>
        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
            if (dependenciesEngine != null)
            {
                if (parametersManager != null)
                {
                    dependenciesEngine.UnregisterAttributeProvider(parametersManager);
                }
            }
        }

        public override void BeforeRelease()
        {
        }

        public override void Start()
        {
            // Do nothing
        }

        public override void Stop()
        {
            // Do nothing
        }

        /// <summary>
        /// Brick context load.
        /// </summary>
        protected override void OnLoadContext(XmlElement elementContext)
        {
        }

        /// <summary>
        /// One of consumed port is initialized --> inform the Dependency Engine
        /// </summary>
        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }

        /// <summary>
        /// A local domain information has been added or removed.
        /// </summary>
        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
        }

        /// <summary>
        /// Occurs when a remote domain is added into the local domain.
        /// The added remote domain information is given in parameter.
        /// </summary>
        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
        }

        /// <summary>
        /// Occurs when a remote domain is removed from the local domain.
        /// </summary>
        protected override void RemoteDomainRemoved(string removedRemoteDomainId)
        {
        }


        /// <summary>
        /// Loads panels and then views from an XML string validated against the views schema. The
        /// method always returns true, and it does nothing but timing once DisablePanelsLoading has
        /// been called.
        /// </summary>
        public bool LoadGraphicalViews(OwnerUI uiOwner, string xmlViewsBuffer)
        {
            DateTime dtStart = System.DateTime.Now;

            if (!isPanelsLoadingDisabled)
            {
                Debug.WriteLine("GUIManagerBrick::LoadGraphicalViews Started: " + uiOwner.UIOwnerId);

                String[] schemaFiles = new String[] { kernel.GetFullAbsoluteDataPath((IArchitectureElement)null, _VIEWS_XML_VALIDATION_SCHEMA_NAME) };

                ValidationEventHandlerState validEventHandlerState = new ValidationEventHandlerState();

                // set the message of eventual validation error
                validEventHandlerState.UserMessage = String.Format(System.Globalization.CultureInfo.InvariantCulture,
                    GUIManagerBrick._ErrorMsgNotAValidBrickContext, this.GetType().FullName,
                    GUIManagerBrick._FunctionNameLoadGraphicalViews);

                // validate and create a xml reader on it
                XmlReader inputReader = Tools.Xml.Reading.CreateXmlReader(xmlViewsBuffer,
                    true, true, validEventHandlerState.ValidationEventHandler, schemaFiles);
                // Panels and views are parsed only when the buffer passed schema validation. An
                // invalid buffer is reported as a fatal error with the whole buffer text, and the
                // method still returns true.
                if (validEventHandlerState.IsValid == true)
                {
                    // initialize read
                    inputReader.Read();

                    // If the inputReader is already on the designed node, no need for "ReadToFollowing"
                    if (inputReader.Name != GUIManagerBrick._PANELS_XML_NODE_NAME)
                    {
                        // A reader may already sit on the root element after the first Read.
                        // Calling ReadToFollowing from there would skip past "Panels", so it is
                        // only called when the name differs.
                        inputReader.ReadToFollowing(GUIManagerBrick._PANELS_XML_NODE_NAME);
                    }
                    // make sure to read the _PANEL_XML_NODE_NAME tags, but nothing else
                    LoadAndParsePanels(uiOwner, inputReader.ReadSubtree());

                    // make sure to read the _VIEW_XML_NODE_NAME tags, but nothing else
                    inputReader.ReadToFollowing(GUIManagerBrick._VIEWS_XML_NODE_NAME);
                    // ReadSubtree confines each parser to its own element. Once the panels subtree
                    // is consumed, the outer reader continues from the end of "Panels" and can
                    // find "Views" next.
                    LoadViews(uiOwner, inputReader.ReadSubtree());

                }
                else
                {
                    // the xml viewer is not valid

                    // Notify error with the service
                    this.kernel.ServicesManager.NotifyError(ErrorLevel.Fatal, GUIManagerBrick._EXCEPTION_XML_PANEL_INVALID.Replace("%1", uiOwner.UIOwnerId).Replace("%2", xmlViewsBuffer) );
                }
                Debug.WriteLine("GUIManagerBrick::LoadGraphicalViews Ended: " + uiOwner.UIOwnerId);
            }

            // The elapsed time is added to totalDuration even when loading is disabled. Only this
            // overload accumulates it.
            DateTime dtEnd = DateTime.Now;
            TimeSpan tsElapsed = dtEnd - dtStart;
            totalDuration += tsElapsed;

            return true;
        }

        /// <summary>
        /// Load and parse panels & views from xml file 
        /// </summary>
        /// <param name="moduleId"> module Id</param>;
        /// <param name="uiOwner">owner of the UI</param>;
        /// <param name="xmlViewsBufferFilePath">xml views file path</param>
        /// <returns></returns>
        public bool LoadGraphicalViews(string moduleId, OwnerUI uiOwner, string xmlViewsBufferFilePath)
        {
            DateTime dtStart = System.DateTime.Now;

            if (!isPanelsLoadingDisabled)
            {

                Debug.WriteLine("GUIManagerBrick::LoadGraphicalViews Started: " + uiOwner.UIOwnerId);

                // retrieve the full path of the xml schemaFiles to be validated
                string schemaFile = kernel.GetFullAbsoluteDataPath((IArchitectureElement)null, _VIEWS_XML_VALIDATION_SCHEMA_NAME);

                string sMessage = string.Format("Model file {0} is not valid against the schema {1}", xmlViewsBufferFilePath, schemaFile);

                // load a reader on the xml views file restoring the bindings parameters (selection and default value)

                String fullFilepathOfModifiedXmlFile;
                // CheckAndUpdateModuleId may produce a modified copy of the file and report its
                // path. The finally block closes the reader and then deletes that copy, whether or
                // not parsing threw.
                XmlReader inputReader = base.CheckAndUpdateModuleId(moduleId, xmlViewsBufferFilePath, schemaFile, sMessage, out fullFilepathOfModifiedXmlFile);

                try
                {
                    // initialize read
                    inputReader.Read();

                    // If the inputReader is already on the designed node, no need for "ReadToFollowing"
                    if (inputReader.Name != GUIManagerBrick._PANELS_XML_NODE_NAME)
                    {
                        inputReader.ReadToFollowing(GUIManagerBrick._PANELS_XML_NODE_NAME);
                    }
                    // make sure to read the _PANEL_XML_NODE_NAME tags, but nothing else
                    LoadAndParsePanels(uiOwner, inputReader.ReadSubtree());

                    // make sure to read the _VIEW_XML_NODE_NAME tags, but nothing else
                    inputReader.ReadToFollowing(GUIManagerBrick._VIEWS_XML_NODE_NAME);
                    LoadViews(uiOwner, inputReader.ReadSubtree());
                }
                finally
                {
                    if (inputReader != null)
                    {
                        inputReader.Close();
                    }

                    if (fullFilepathOfModifiedXmlFile != null)
                    {
                        base.DeleteIsolatedStorageFile(fullFilepathOfModifiedXmlFile);
                    }
                }
            }

            // The result is always true. Parse failures surface as exceptions or as notified
            // errors, not through the return value.
            return true;
        }


        /// <summary>
        /// Unload graphics in GuiManager according to the context
        /// of UIOwnerId and {UserOwner} if not (null)
        /// Description : 
        /// - if there is a {user owner} we test if we have to unload all panels or specific panels 
        /// - if there is no {user owner} we test if we have to unload all panels referenced in the context owner or specific panels 
        /// </summary>
        /// <param name="uiOwner">the owner of the UI to unload</param>
        /// <returns></returns>
        public bool UnLoadGraphicalViews(OwnerUI uiOwner)
        {
            Debug.WriteLine("GUIManagerBrick::UnLoadGraphicalViews :" + uiOwner.UIOwnerId);

            bool result = false;

            // The result is true only when the owner had panels. Views are unregistered and the
            // removal message is posted even for an owner with no panels.
            if (panelsCollection.ContainsKey(uiOwner.UIOwnerId))
            {
                // there is a UIOwner we only unload the referenced panels in the panels collection (membership: UIOWner + views)
                result = true;

                Dictionary<string, PanelData> tmp = panelsCollection.GetPanelsByUIOwner(uiOwner.UIOwnerId);

                foreach (KeyValuePair<string, PanelData> pair in
                                    tmp)
                {
                    PanelData panelData = pair.Value;

                    // Each panel is released before the owner entry is removed, while the
                    // dictionary returned for that owner is still reachable.
                    panelData.Release();
                }

                panelsCollection.RemoveUIOwner(uiOwner.UIOwnerId);
            }
            // unregister views of the UIOWnerId
            if (viewsCollection.ContainsKey(uiOwner.UIOwnerId))
            {
                foreach (KeyValuePair<string, ViewData> pair in viewsCollection[uiOwner.UIOwnerId])
                {
                    // Every view registered for this owner by LoadViews is unregistered from the
                    // services manager. Otherwise a later load of the same ids would find them
                    // already registered.
                    kernel.ServicesManager.UnregisterGraphicalService(pair.Key);
                }

                // Remove reference to free the memory
                viewsCollection[uiOwner.UIOwnerId].Clear();
                viewsCollection.Remove(uiOwner.UIOwnerId);
            }

            // The removal message is sent for every call, including owners unknown to both
            // collections.
            RemoveScreenFromCollection(uiOwner.UIOwnerId);
            return result;
        }

        /// <summary>
        /// Get graphical screen from missing screen Event.
        /// </summary>
        /// <param name="id">graphical screen ID</param>
        /// <returns>the requested ID</returns>
        public bool LoadGraphicalScreen(string id)
        {
            bool isLoaded = false;

            Debug.WriteLine("GUIManagerBrick::GetGraphicalScreen: " + id);

            isLoaded = RetrieveThePanel(id);

            return isLoaded;
        }

        /// <summary>
        /// Load Graphical screen : this function is overloadeding to extend the function with the option to retreive the pannel size
        /// </summary>
        /// <param name="id">panel id</param>
        /// <param name="controlSize">a pointer that contains the return value (if the result of the function is SUCCESS)</param>
        /// <returns>status of the operation</returns>
        public bool LoadGraphicalScreen(string id, out Size controlSize)
        {
            bool isLoaded = false;

            Debug.WriteLine("GUIManagerBrick::GetGraphicalScreen: " + id);

            isLoaded = RetrieveThePanel(id, out controlSize);

            return isLoaded;
        }

        /// <summary>
        /// Indicate if caller has to do an invoke
        /// </summary>
        [Obsolete("No more valid to access the HMI in DTM business, This method will be removed in future release")]
        public bool InvokeRequired
        {
            get
            {
                this.EnsureCreationThreadControl();

                return this.creationThreadControl.InvokeRequired;
            }
        }

        /// <summary>
        /// Execute Invoke
        /// </summary>
        [Obsolete("No more valid to access the HMI in DTM business, This method will be removed in future release")]
        public object Invoke(Delegate method)
        {
            this.EnsureCreationThreadControl();

            return this.creationThreadControl.Invoke(method);
        }

        /// <summary>
        /// Execute Invoke with parameters
        /// </summary>
        [Obsolete("No more valid to access the HMI in DTM business, This method will be removed in future release")]
        public object Invoke(Delegate method, params object[] args)
        {
            this.EnsureCreationThreadControl();

            return this.creationThreadControl.Invoke(method, args);
        }

        /// <summary>
        /// Shortcut GUIManager.LoadGraphicalScreen
        /// </summary>
        public bool RegisterViewToDisplay(string panelId)
        {
            return this.LoadGraphicalScreen(panelId);
        }

        /// <summary>
        /// Shortcut GUIManager.LoadGraphicalScreen
        /// </summary>
        public bool RegisterViewToDisplay(string panelId, out Size controlSize)
        {
            return this.LoadGraphicalScreen(panelId, out controlSize);
        }

        [Obsolete("No more valid to access the HMI in DTM business, This method will be removed in future release")]
        private void EnsureCreationThreadControl()
        {
            // The control is created lazily, on the first caller's thread. That thread then
            // becomes the marshalling target for InvokeRequired and Invoke.
            if (this.creationThreadControl == null)
            {
                this.creationThreadControl = new Control();
                this.creationThreadControl.CreateControl();
            }
        }

        /// <summary>
        /// Always returns true, even when no panel has this id. Only a known panel gets its
        /// presenter loaded and its user data pushed.
        /// </summary>
        private bool RetrieveThePanel(string panelId)
        {
            PanelData panelData = LoadPanelData(panelId);

            if (panelData != null)
            {
                SetUserDataToDialogBox(panelId, panelData.UserData);
            }
            return true;
        }

        /// <summary>
        /// Retrieve the Panel with its Id, and load its content on control 
        /// </summary>
        /// <param name="panelId">Id of the panel name</param>
        /// <param name="controlSize">define the size of the control</param>
        /// <returns>(bool) return result of the operation</returns>
        private bool RetrieveThePanel(string panelId, out Size controlSize)
        {
            // 500 x 700 is the size reported when the panel id is unknown. A known panel replaces
            // it with its own ControlSize.
            controlSize = new Size(500, 700);

            PanelData panelData = LoadPanelData(panelId);

            if (panelData != null)
            {
                controlSize = panelData.ControlSize;
                SetUserDataToDialogBox(panelId, panelData.UserData);
            }

            return true;
        }

        /// <summary>
        /// disable Panels Loading
        /// </summary>
        public void DisablePanelsLoading()
        {
            this.isPanelsLoadingDisabled = true;
        }

        /// <summary>
        /// is Dialog box.
        /// </summary>
        public bool IsDialogBox(string panelId)
        {
            bool isDialogBox = false;

            // Lookup is by panel id across all owners. An unknown id counts as "not a dialog box",
            // so callers never index a missing key.
            if (panelsCollection.GetPanelIdsList().ContainsKey(panelId))
            {
                isDialogBox = panelsCollection.GetPanelIdsList()[panelId].IsDialogBox;
            }

            return isDialogBox;
        }

        public void SetUserDataToDialogBox(string dialogBoxId, object[] userData)
        {
            if (IsDialogBox(dialogBoxId))
            {
                // Stored user data is set only once, on the first call. Later calls still reach an
                // already-created generic presenter with the new data, but they do not replace
                // what is stored.
                if (panelsCollection.GetPanelIdsList()[dialogBoxId].UserData == null)
                {
                    panelsCollection.GetPanelIdsList()[dialogBoxId].UserData = userData;
                }
                // For old architecture, its presenter is called here
                if (panelsCollection.GetPanelIdsList()[dialogBoxId].Presenter != null)
                {
                    // override for old architecture
                    if (typeof(PSDialogBoxGenericPresenter).IsAssignableFrom(panelsCollection.GetPanelIdsList()[dialogBoxId].Presenter.GetType()))
                    {
                        PSDialogBoxGenericPresenter loPresenter = (PSDialogBoxGenericPresenter)panelsCollection.GetPanelIdsList()[dialogBoxId].Presenter;
                        loPresenter.SetUserData(userData);
                    }
                }
            }
        }

        /// <summary>
        /// get Dialog Box Result.
        /// </summary>
        public object[] GetDialogBoxResult(string panelId)
        {
            /// <summary>
            /// The result of the DialogBox.
            /// </summary>
            object[] result = null;

            if (this.IsDialogBox(panelId))
            {

                // A presenter of another type, or no presenter yet, yields a null result rather
                // than an exception.
                PSDialogBoxGenericPresenter loPresenter = panelsCollection.GetPanelIdsList()[panelId].Presenter as PSDialogBoxGenericPresenter;
                if (loPresenter != null)
                    result = loPresenter.Result;
            }

            return result;
        }

        [Obsolete]
        public string GetDialogBoxTitle(string panelId)
        {
            return string.Empty;
        }

        /// <summary>
        /// Get GetDialogBox List by uiowner
        /// </summary>
        public List<string> GetDialogBoxList(OwnerUI uiOwner)
        {
            List<string> dialogList = new List<string>();

            // Once the brick is released it has no panels: a device released after it (the system
            // device's functions) finds no dialog box.
            if (panelsCollection != null && panelsCollection.ContainsKey(uiOwner.UIOwnerId))
            {
                foreach (KeyValuePair<string, GUIManager.Common.PanelData> panelValue in panelsCollection.GetPanelsByUIOwner(uiOwner.UIOwnerId))
                {
                    {
                        if (panelValue.Value.IsDialogBox)
                        {
                            // The check keeps each dialog id at most once in the returned list.
                            if (!dialogList.Contains(panelValue.Key))
                            {
                                dialogList.Add(panelValue.Key);
                            }
                        }
                    }
                }
            }

            return dialogList;
        }

        /// <summary>
        /// set a Functional Property value by panelId
        /// </summary>
        /// <param name="panelId">Id of panel</param>
        /// <param name="propertyName">name of property to update</param>
        /// <param name="propertyValue">the propertyValue</param>
        public void SetFunctionalProperty(string panelId, string propertyName, object propertyValue)
        {
            PanelData panelData = panelsCollection.GetPanelData(panelId);
            if (panelData != null)
            {
                ApplyFunctionalProperty(false, panelData, propertyName, propertyValue);
            }
        }

        /// <summary>
        /// Set the functional property for all the panel of the comgui
        /// </summary>
        /// <param name="propertyName">the name</param>
        /// <param name="propertyValue">the value</param>
        public void SetFunctionalProperty(string propertyName, object propertyValue)
        {
            // - Set functional Property for all panels
            foreach (KeyValuePair<string, PanelData> panelValue in panelsCollection)
            {
                // The broadcast passes true so each panel can skip a property it does not support.
                // The single-panel overloads pass false.
                this.ApplyFunctionalProperty(true, panelValue.Value, propertyName, propertyValue);
            }
        }

        /// <summary>
        /// set a Functional Property value by panelId (old prototype kept for com_com)
        /// </summary>
        /// <param name="panelId">Id of panel</param>
        /// <param name="propertyName">name of property to update</param>
        /// <param name="propertyValue">the propertyValue</param>
        [Obsolete]
        public void SetFunctionalProperty(OwnerUI ownerUI, string panelId, string propertyName, object propertyValue)
        {
            PanelData panelData = panelsCollection.GetPanelData(ownerUI.UIOwnerId, panelId);
            if (panelData != null)
            {
                ApplyFunctionalProperty(false, panelData, propertyName, propertyValue);
            }

        }

        private void ApplyFunctionalProperty(bool checkIfPropertySupported, PanelData panelData, string propertyName, object propertyValue)
        {
            FunctionalProperty functionalProperty = new FunctionalProperty(propertyName, propertyValue, checkIfPropertySupported);

            // Without a presenter, the property is only stored. SetFunctionnalProperties replays
            // the stored ones when the presenter is linked.
            if (panelData.Presenter == null)
            {
                panelData.StoreFunctionnalProperty(functionalProperty);
            }
            else
            {
                IBusinessPresenter presenter = panelData.Presenter;
                Debug.Assert(presenter != null);
                // modify properties only in the needed panel
                panelData.SetFunctionnalProperty(functionalProperty);

                //browse all referenced panels of this panel and set the same property
                foreach (KeyValuePair<string, PanelData> panelValue in panelsCollection)
                {
                    // Referenced copies of a panel are found by a key containing the panel id
                    // followed by "#ReferencedPanel#". Each matching copy gets the same property.
                    if (panelValue.Key.Contains(panelData.Id + GUIManagerBrick.REFERENCED_PANEL_TAG))
                    {
                        panelValue.Value.SetFunctionnalProperty(functionalProperty);
                    }
                }
            }
        }

        /// <summary>
        /// Walks every "Panel" element of the subtree. Each element creates one PanelData for the
        /// owner, and dialog panels also get a graphical service under their panel id.
        /// </summary>
        private void LoadAndParsePanels(OwnerUI uiOwner, XmlReader xmlIhmReader)
        {
            string panelId = "";

            bool isBuiltAsMultiProcPanel = false;

            string panelAssembly = "";

            string panelObject = "";

            string presenterAssembly = string.Empty;

            string presenterObject = string.Empty;

            bool dialogBox = false;

            string configuration = "";

            Size controlSize = new Size(500, 700);

            string helpContext = "";

            // initialize the xml _IHM_XML_NODE_NAME tags reader
            xmlIhmReader.Read();

            while (xmlIhmReader.ReadToFollowing(GUIManagerBrick._PANEL_XML_NODE_NAME))
            {
                // The locals are passed by ref and overwritten for each "Panel" element. Size is
                // reset inside the parser on every call.
                ParseXMLDataOfPanel(xmlIhmReader, ref panelId, ref isBuiltAsMultiProcPanel, ref panelAssembly, ref panelObject, ref presenterAssembly, ref presenterObject, ref dialogBox, ref configuration, ref controlSize, ref helpContext);


                // Check that the panel id has not already been loaded
                if (panelsCollection.GetPanelData(panelId) == null)
                {
                    try
                    {
                        PanelData panelData = new PanelData(kernel,
                                                       uiOwner.UIOwnerId, panelId, isBuiltAsMultiProcPanel, 
                                                       panelAssembly, panelObject, 
                                                       presenterAssembly, presenterObject, 
                                                       dialogBox, 
                                                       configuration, 
                                                       null, guiManager, 
                                                       controlSize, 
                                                       helpContext);
                        // Link panelData with GUI manager

                        // Add the new Panel
                        panelsCollection.Add(panelData.OwnerUIModule, panelData);

                        // Create implicitly the associated view for this panel
                        if (dialogBox && !kernel.ServicesManager.GraphicalServiceRegistered(panelId))
                        {
                            kernel.ServicesManager.RegisterGraphicalService(new GUIGraphicalService(this, panelId, uiOwner.OwnerOfViews, null));
                        }
                    }
                    catch (Exception xcptn)
                    {
                        // The inner exception is appended in full, with its stack trace, because
                        // constructor failures from reflection usually carry the real cause there.
                        string exceptionInerExceptionMessage;
                        if (xcptn.InnerException != null)
                        {
                            exceptionInerExceptionMessage = xcptn.Message + xcptn.InnerException.ToString();
                        }
                        else
                        {
                            exceptionInerExceptionMessage = xcptn.Message;
                        }
                        // notify error with the service
                        this.kernel.ServicesManager.NotifyError(ErrorLevel.Fatal, GUIManagerBrick._EXCEPTION_PANEL_LOADING_FAILED.Replace("%1", panelAssembly + " " + panelObject).Replace("%2", exceptionInerExceptionMessage));
                    }
                }
                else
                {
                    // Notify error with the service
                    this.kernel.ServicesManager.NotifyError(ErrorLevel.Fatal, GUIManagerBrick._EXCEPTION_REFERENCED_PANEL_UNKNOWN.Replace("%1", panelId));
                }
            }

        }

        /// <summary>
        /// Creates the presenter once per panel. If no presenter can be created, the panel stays
        /// unlinked and no properties are pushed, so a later call tries again.
        /// </summary>
        public void LoadPresenter_Internal(PanelData panelData)
        {
            // Check that presenter is not already loaded
            if (panelData != null)
            {
                if (panelData.Presenter == null)
                {
                    // Load the presenter
                    // In this new version of DTM, there is no more some not loaded presenter. But because it is possible 
                    //  to load panels and not presenters, we keep the IF condition

                    IBusinessPresenter presenter = InitializeNewPresenter(panelData);

                    if (presenter != null)
                    {
                        // link presenter with panel data
                        panelData.Presenter = presenter;
                    }

                    Debug.WriteLine("GUIManagerBrick New Panel loaded " + panelData.Id);

                    if (panelData.Presenter == null)
                    {
                        return;
                    }

                    SetFunctionnalProperties(panelData);

                    // IsLinked is set only after all properties have been delivered to the new
                    // presenter.
                    panelData.IsLinked = true;
                }
            }
        }

        /// <summary> Instancier les presenters des ecrans de maniere generique
        /// 
        /// </summary>
        private IBusinessPresenter InitializeNewPresenter(PanelData panelData)
        { 
            IBusinessPresenter presenter = null;
            // Both the presenter assembly and the class name are required. If either is missing, a
            // default presenter is used: the dialog-box default for dialogs, the generic one
            // otherwise.
            if (!String.IsNullOrEmpty(panelData.PresenterAssembly) && !String.IsNullOrEmpty(panelData.PresenterFullTypeName))
            {
                // Load the presenter in a new domain
                presenter = (IBusinessPresenter)CsUtils.InstanciateByReflection(GetAssemblyPath(panelData.PresenterAssembly), panelData.PresenterFullTypeName);
                
                Debug.Assert(presenter != null, "GUIManagerBrick : not able to load presenter " + panelData.PresenterFullTypeName + " at path " + GetAssemblyPath(panelData.PresenterAssembly));               
            }
            else
            {
                Debug.WriteLine("GUIManagerBrick : " + panelData.Id + " have no business presenter, loading a default one");

                // Because it is not possible to manage old HMIs yet, we have this temporary code
                if (panelData.IsDialogBox)
                {
                    presenter = new PSDialogBoxGenericDefaultPresenter();
                }
                else
                {
                    presenter = new BusinessPresenterGeneric();
                }
            }
            
            return presenter;
        }

        /// <summary> get assembly fullname
        /// 
        /// </summary>
        private string GetAssemblyPath(string assembly)
        {
            // The assembly attribute is appended to the kernel bin folder as is, so it must carry
            // its file extension.
            StringBuilder sb = new StringBuilder(Kernel.GetFullAbsoluteBinPath(""));

            sb.Append(assembly);
            return sb.ToString();
        }

        /// <summary>
        /// Return the Graphical screen of the specified panelId
        /// </summary>
        /// <param name="panelId">id of the panel</param>
        /// <returns></returns>
        private PanelData LoadPanelData(string panelId)
        {
            PanelData panelData = panelsCollection.GetPanelData(panelId);

            LoadPresenter_Internal(panelData);

            return panelData;
        }

        private void RemoveScreenFromCollection(string uiOwner)
        {
            // Launch message
            this.businessUiMessaging.NotifyDtmEventOccured(new HMILocaleEventMessage(null, "RemoveScreenCollectionFromUIOwner", uiOwner));
        }

        public void SupendUI()
        {
            this.businessUiMessaging.NotifyDtmEventOccured(new HMILocaleEventMessage(null, "suspendUIEvent"));
        }

        public void ResumeUI()
        {
            this.businessUiMessaging.NotifyDtmEventOccured(new HMILocaleEventMessage(null, "resumeUIEvent"));
        }

        /// <summary>
        /// Function called by the ComCom Application in order to change the active culture 
        /// </summary>
        /// <param name="newCulture">the new max culture</param>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            // != on CultureInfo compares references. The field starts as its own "en-US" instance,
            // so the first call always applies the culture, even if it is also "en-US".
            if (this.currentCulture != newCulture)
            {
                Debug.WriteLine(String.Concat("GUIManagerBrick.ChangeUICulture CurrentUICulture  :", Thread.CurrentThread.CurrentUICulture.Name));
                Debug.WriteLine(String.Concat("GUIManagerBrick.ChangeUICulture newCulture :", newCulture.Name));

                // Only the calling thread's UI culture is changed. The message sends the LCID so
                // other listeners can switch their own resources.
                Thread.CurrentThread.CurrentUICulture = newCulture;
                Debug.WriteLine(String.Concat("GUIManagerBrick.ChangeUICulture CurrentUICulture  :", Thread.CurrentThread.CurrentUICulture.Name));

                // Launch message
                this.businessUiMessaging.NotifyDtmEventOccured(new HMILocaleEventMessage(null, "changeUICultureEvent", newCulture.LCID));
                // The stored culture is updated after the message, so listeners run while the
                // previous value is still recorded.
                this.currentCulture = newCulture;
            }
        }

        /// <summary>
        /// Properties are applied in three rounds: kernel, manager port and owner first, then the
        /// panel's own stored properties, then those of the original panel. When names repeat, a
        /// later round is applied after an earlier one.
        /// </summary>
        private void SetFunctionnalProperties(PanelData panelData)
        {
            // First common properties for all panel
            panelData.Presenter.SetKernel(kernel);
            panelData.SetFunctionnalProperty(new FunctionalProperty("KERNEL", kernel, false));
            panelData.SetFunctionnalProperty(new FunctionalProperty("GUI_MANAGER_PROPERTY", guiManagerPort, false));
            panelData.SetFunctionnalProperty(new FunctionalProperty("UI_OWNER_ID_NAME_PROPERTY", panelData.OwnerUIModule, false));

            // then specific ones : for dialogs
            foreach (KeyValuePair<string, List<FunctionalProperty>> pair in panelData.GetFunctionnalProperties())
            {
                panelData.SetFunctionnalProperty(pair.Value);
            }

            // last from the original panel (for instance a dialog or a component
            if (panelData.OriginalPanel != null)
            {
                foreach (KeyValuePair<string, List<FunctionalProperty>> pair in panelData.OriginalPanel.GetFunctionnalProperties())
                {
                    panelData.SetFunctionnalProperty(pair.Value);
                }
            }
        }

        /// <summary>
        /// Registers one graphical service per "View" element unless one already exists, and
        /// records the view under its owner so UnLoadGraphicalViews can unregister it.
        /// </summary>
        private void LoadViews(OwnerUI uiOwner, XmlReader xmlIhmReader)
        {
            string viewId = "";

            string panelId = "";

            while (xmlIhmReader.ReadToFollowing(GUIManagerBrick._VIEW_XML_NODE_NAME))
            {
                // read and parse the xml file content
                ParseXMLView(xmlIhmReader, ref viewId, ref panelId);

                // Create a graphical View
                // 	2 cases :  
                //		- the associated panel is mono proc  : no view associated --> the graphical view is created upon
                //			"LoadGraphicalScreen(id)" request
                //		- the associated panel is multi proc : a view association is loaded --> the graphical view is
                //			registered when the LoadGraphicalViews() called

                // Try to register the service in order to control its visibility
                if (!kernel.ServicesManager.GraphicalServiceRegistered(viewId))
                {
                    /// <summary>
                    /// It is a new mono proc view.
                    /// </summary>
                    kernel.ServicesManager.RegisterGraphicalService(new GUIGraphicalService(this, viewId, uiOwner.OwnerOfViews, null));
                }

                // Store the view in order to realease it when panels and views would be unloaded (UIOwnerId)
                if (!viewsCollection.ContainsKey(uiOwner.UIOwnerId))
                {
                    viewsCollection.Add(uiOwner.UIOwnerId, new Dictionary<string, ViewData>());
                }
                // The service under this id is either the one just registered or one registered
                // earlier, for example the implicit dialog service, and it must be a
                // GUIGraphicalService.
                ViewData view = new ViewData(viewId, (GUIGraphicalService)kernel.ServicesManager.GetRegisterGraphicalService(viewId));

                // Dictionary.Add throws on a repeated key, so a view id must appear only once per
                // owner.
                viewsCollection[uiOwner.UIOwnerId].Add(viewId, view);
            }

        }

        /// <summary>
        /// Parse an xml resource file and store its references in the designed memory
        /// </summary>
        /// <param name="inputReader">the xml flux reader</param>
        /// <param name="panelId">the ref to panelId read in the xml file</param>
        /// <param name="isDialogBox">the ref to a flag readed in the xml file that indicate if the panel build a dialog box or not</param>
        /// <param name="assemblyName">the ref to the name of the assembly readed in the xml file</param>
        /// <param name="fullNameType">the ref to fullName type readed in the xml file</param>
        /// 
        private void ParseXMLDataOfPanel(XmlReader inputReader, ref string panelId, ref bool multiProcIsSupored, ref string assemblyName, ref string fullNameType, ref string presenterAssemblyName, ref string presenterFullNameType, ref bool isDialogBox, ref string configuration, ref Size controlSize, ref string helpContext)
        {
            // The size and configuration are reset for every panel, so a panel without them never
            // inherits the previous one's.
            controlSize = new Size(500, 700);
            configuration = "";

            // quick read and fill the variables of the function
            panelId = inputReader.GetAttribute("id");

            string isMultiProcPanel = inputReader.GetAttribute("isMultiProcPanel");
            // TryParse leaves false when the attribute is missing or not "true"/"false".
            bool.TryParse(isMultiProcPanel, out multiProcIsSupored);

            assemblyName = inputReader.GetAttribute("assembly");
            fullNameType = inputReader.GetAttribute("className");
            presenterAssemblyName = inputReader.GetAttribute("presenterAssemblyName");
            presenterFullNameType = inputReader.GetAttribute("presenterClassName");

            // bool.Parse throws when isDialogBox is missing or malformed, so this attribute is
            // required on every panel.
            isDialogBox = bool.Parse(inputReader.GetAttribute("isDialogBox"));

            String sSize = inputReader.GetAttribute("size");
            if (String.IsNullOrEmpty(sSize) == false)
            {
                // The size format is "width:height". For example, "640 : 480" gives 640 x 480. Any
                // other shape or a non-integer part keeps 500 x 700.
                String[] split = sSize.Split(':');
                if (split.Length == 2)
                {
                    int width, height;
                    if (Int32.TryParse(split[0].Trim(), out width) == true && Int32.TryParse(split[1].Trim(), out height) == true)
                    {
                        controlSize = new Size(width, height);
                    }
                }
            }

            // help context
            helpContext = inputReader.GetAttribute("helpContext");

            // read the fisrt element in the childs of the element
            if (inputReader.ReadToDescendant("Configuration"))
            {
                // ReadOuterXml returns the whole "Configuration" element, tags included, and moves
                // the reader past it.
                configuration = inputReader.ReadOuterXml();
            }
        }

        /// <summary>
        /// Parse an xml resource file and store it in the designed memory
        /// </summary>
        /// <param name="inputReader">the xml flux reader</param>
        /// <param name="viewId">the ref to viewId read in the xml file</param>
        /// <param name="panelId">the ref to panelId read in the xml file</param>
        /// 
        private void ParseXMLView(XmlReader inputReader, ref string viewId, ref string panelId)
        {
            // quick read and fill the variables of the function
            viewId = inputReader.GetAttribute("id");
            panelId = inputReader.GetAttribute("panelId");
        }



        //
        // IGUIManager Interface functions implementation
        //
        #region IGUIManager Members

        /// <summary>
        /// Return the Graphical screen of the specified panelId
        /// </summary>
        /// <param name="panelId">id of the panel</param>
        /// <returns>e</returns>
        [Obsolete("No more valid in new architecture to get the panel from GuiManger", true)]
        public IPanelContainer GetGraphicalScreen(string panelId)
        {
            IPanelContainer panelContainer = null;

            Debug.WriteLine("GUIManagerBrick::GetGraphicalScreen: " + panelId);

            return panelContainer;
        }

        /// <summary>
        /// Get Panel Data.
        /// </summary>
        /// <param name="panelId">Panel Id</param>
        /// <returns></returns>
        public PanelData GetPanelData(string panelId)
        {
            PanelData PanelData = null;

            Debug.WriteLine("GUIManagerBrick::GetPanelData PanelId=" + panelId);

            // Check if the panel has been referenced as is ( regular panel )
            if (panelsCollection.GetPanelIdsList().ContainsKey(panelId))
            {
                PanelData = panelsCollection.GetPanelIdsList()[panelId];
            }

            return PanelData;
        }

        /// <summary>
        /// Gets a help device 
        /// </summary>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public object[] GetHelpData(string deviceID)
        {
            Debug.Assert(this.helpManagerPort != null, "helpManagerPort cannot be null");

            return helpManagerPort.GetHelpData(deviceID);
        }

        /// <summary>
        /// Gets a data from extra data parameters manager using attribute full path
        /// </summary>
        public object GetFromExtraDataPM(string attributeFullPath)
        {
            // This requires SetExtraDataParametersManager to have been called and the attribute
            // path to exist.
            return this.extraDataParametersManager.GetAttribute(attributeFullPath).AsObject();
        }


        public string GetHelpContextByPanelId(string panelId)
        {
            // The panel id must be known. A missing help context becomes an empty string.
            return panelsCollection.GetPanelData(panelId).HelpContext ?? "";
        }


        /// <summary>
        /// This function return the container of a given referenced panel
        /// </summary>
        /// <param name="uiOwner">the uiOwner id</param>
        /// <param name="referencedPanelContainer">the container to be filled by the referenced panel infos</param>
        [Obsolete("No more valid in new architecture to get the panel from GuiManger")]
        public void GetReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
        {

        }

        /// <summary>
        /// This function release the container of a given referenced panel
        /// </summary>
        /// <param name="uiOwner">the uiOwner id</param>
        /// <param name="referencedPanelContainer">the container to be relesed</param>
        [Obsolete("No more valid in new architecture to get the panel from GuiManger")]
        public void ReleaseReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
        {

        }

        /// <summary>
        /// This function change the visibility of a panel
        /// </summary>
        /// <param name="panelId">the panel id</param>
        /// <param name="visible">the visibility set</param>
        public void ChangePanelVisibility(string panelId, bool visible)
        {
            PanelData panelData = GetPanelData(panelId);
            if (panelData != null)
            {
                panelData.Visible = visible;
                if (panelData.Presenter != null)
                {
                    // The presenter is told only when it already exists. The stored Visible value
                    // covers a presenter created later.
                    panelData.Presenter.NotifyHMIEventOccured(new HMIEventMessage(panelId, "Visible", visible));
                }
            }
        }

        /// <summary>
        /// Apply immediatly and set a Panel Enabled state.
        /// </summary>
        /// <param name="panelData">The panel data</param>
        /// <param name="enable">enable/disable state</param>
        private void ApplyPanelEnabledState(PanelData panelData, bool enable)
        {
            // The state is stored on the panel first, so a presenter created later reads it. An
            // existing presenter is also notified at once.
            if (panelData != null)
            {
                /// Set the state.
                panelData.IsEnabled = enable;

                /// If the Panel has a reference to a presenter already intialized.
                if (panelData.Presenter != null)
                {
                    // Produce signal state changed.
                    panelData.Presenter.NotifyHMIEventOccured(new HMIEventMessage(panelData.Id, "Enabled", panelData.IsEnabled));
                }
            }
        }

        /// <summary>
        /// Shortcut to change panel enable state.
        /// </summary>
        /// <param name="panelId">Panel Id used to retrieve a reference over Panel data</param>
        /// <param name="enable">enable/disable state</param>
        public void ChangePanelEnableState(string panelId, bool enable)
        {
            if (panelsCollection.GetPanelIdsList().ContainsKey(panelId))
            {
                /// Get reference over Panel Data.
                PanelData panelData = panelsCollection.GetPanelIdsList()[panelId];

                /// Set the Panel enable/disable state.
                this.ApplyPanelEnabledState(panelData, enable);
            }
        }

        /// <summary>
        /// This function change the enable state of a panel
        /// controls that are retrieved in GUIManager (panelsCollection) 
        /// </summary>
        /// <param name="enable">enable/disable state</param>
        public void ChangeAllPanelsState(bool enable)
        {
            // The global flag is kept in addition to updating every panel currently known.
            this.panelsEnabled = enable;

            System.Collections.Generic.Dictionary<string, PanelData> panelsIdsList = this.panelsCollection.GetPanelIdsList();

            foreach (PanelData panelData in panelsIdsList.Values)
            {
                this.ApplyPanelEnabledState(panelData, enable);
            }
        }

        /// <summary>
        /// method is called by PSDialogBoxGenericPresenter wenn setcanbeclosed
        /// method notifies the presenters about the new CanBeClosedState
        /// </summary>
        public void ChangeCanBeClosedStatus(string panelId, bool canBeClosed)
        {
            PanelData panelData = GetPanelData(panelId);

            if (panelData != null)
            {
                panelData.CanBeClosed = canBeClosed;

                // The presenter is expected to exist here, because the caller is the dialog
                // presenter itself.
                panelData.Presenter.NotifyHMIEventOccured(new HMIEventMessage(panelId, "CanBeClosed", canBeClosed));
            }
        }

        /// <summary>
        /// Get can be closed status.
        /// </summary>
        /// <returns></returns>
        public bool GetCanBeClosedStatus(string panelId)
        {
            bool lbCanBeClosed = false;

            PanelData panelData = GetPanelData(panelId);

            if (panelData != null)
            {
                lbCanBeClosed = panelData.CanBeClosed;
            }
            return lbCanBeClosed;
        }

        /// <summary>
        /// method is called by PSDialogBoxGenericPresenter when PSDialogBoxGenericPresenter.SetDisplayWarningBeforeClosing() called
        /// method notifies the presenters about the new value of display warning before closing flag
        /// </summary>
        public void ChangeDisplayWarningBeforeClosingStatus(string panelId, bool displayWarningBeforeClosing)
        {
            PanelData panelData = GetPanelData(panelId);

            if (panelData != null)
            {
                panelData.DisplayWarningBeforeClosing = displayWarningBeforeClosing;

                // As with CanBeClosed, the caller is the panel's own presenter, so it is expected
                // to be non-null.
                panelData.Presenter.NotifyHMIEventOccured(new HMIEventMessage(panelId, "DisplayWarningBeforeClosing", displayWarningBeforeClosing));
            }
        }

        /// <summary>
        /// Get display warning before closing status
        /// </summary>
        /// <returns></returns>
        public bool GetDisplayWarningBeforeClosingStatus(string panelId)
        {
            bool lbPreventClosing = false;

            PanelData panelData = GetPanelData(panelId);

            if (panelData != null)
            {
                lbPreventClosing = panelData.DisplayWarningBeforeClosing;
            }
            return lbPreventClosing;
        }
        #endregion

        public void SetHelpManagerPort(IHelpManagerPort helpManagerPort)
        {
            this.helpManagerPort = helpManagerPort;
        }

        public void SetExtraDataParametersManager(IParametersManagerPort extraDataPM)
        {
            this.extraDataParametersManager = extraDataPM;

            if (this.extraDataParametersManager != null)
            {
                // set the showhelp boolean value to true or false accordingly with the value of the attribute comming from comcom
                IAttribute loShowHelpAttribute = this.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ShowDTMHelp");
                if (loShowHelpAttribute != null)
                {
                    // The handler keeps the help display in step with later changes. The current
                    // value is applied right away, so the state is correct before any change
                    // occurs.
                    loShowHelpAttribute.ValueChanged += new IAttributeValueChangedHandler(attribute_ValueChanged);
                    guiManager.SetShowHelp(loShowHelpAttribute.AsBoolean());
                }
            }
        }

        /// <summary>
        /// Handler for attribute value changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="attribute"></param>
        private void attribute_ValueChanged(object sender, IAttribute attribute)
        {
            // The attribute's new value drives the help display directly, without comparing it to
            // the previous state.
            guiManager.SetShowHelp(attribute.AsBoolean());
        }

        /// <summary>
        /// A thin adapter that forwards each call to the brick. Unload clears the link, so calls
        /// after Unload fail.
        /// </summary>
        [Obsolete("No more valid in new architecture to get the panel from GuiManager, use HMIManager")]
        private class FunctionalPanelGUITool : FunctionalPanel.IGUITool
        {
            private GUIManagerBrick guiManagerBrick = null;

            /// <summary>
            /// Initializes a new instance of the FunctionalPanelGUIServices class.
            /// </summary>
            public FunctionalPanelGUITool(GUIManagerBrick myGuiManagerBrick)
            {
                guiManagerBrick = myGuiManagerBrick;
            }

            public void Unload()
            {
                guiManagerBrick = null;
            }
            #region IGUI Members

            /// <summary>
            /// return the graphical instance of the panel
            /// </summary>
            /// <param name="thePanelId">the identifier of the panel</param>
            /// <returns>the container of the panel</returns>
            public GUILibraryInterfaces.BaseClassContainer.IPanelContainer GetPanel(string thePanelId)
            {
                return this.guiManagerBrick.GetGraphicalScreen(thePanelId);
            }

            /// <summary>
            /// This function return the container of a given referenced panel
            /// </summary>
            /// <param name="uiOwner">the uiOwner id</param>
            /// <param name="referencedPanelContainer">the container to be filled by the referenced panel infos</param>
            public void GetReferencedPanel(string uiOwner, GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer referencedPanelContainer)
            {
                this.guiManagerBrick.GetReferencedPanel(uiOwner, referencedPanelContainer);
            }

            /// <summary>
            /// This function release the container of a given referenced panel
            /// </summary>
            /// <param name="uiOwner">the uiOwner id</param>
            /// <param name="referencedPanelContainer">the container to be relesed</param>
            public void ReleaseReferencedPanel(string uiOwner, GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer referencedPanelContainer)
            {
                this.guiManagerBrick.ReleaseReferencedPanel(uiOwner, referencedPanelContainer);
            }

            /// <summary>
            /// This function change the visibility of a panel
            /// </summary>
            /// <param name="panelId">the panel id</param>
            /// <param name="visible">the visibility set</param>
            public void ChangePanelVisibility(string panelId, bool visible)
            {
                this.guiManagerBrick.ChangePanelVisibility(panelId, visible);
            }
            #endregion
        }

        /// <summary>
        /// Invoke Get Graphical Screen
        /// </summary>
        private delegate IPanelContainer InvokeGetGraphicalScreen(string id);

        /// <summary>
        /// Invoke Load Graphical Screen
        /// </summary>
        private delegate bool InvokeLoadGraphicalScreen(string id);

        public IAKUIMessaging GetBusinessUiMessaging()
        {
            return businessUiMessaging;
        }


    }
}
