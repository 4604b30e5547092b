using System;
using System.Diagnostics;
using Jigfdt.Fdt100;
using Jigfdt.COMInterop;
using System.Xml;
using Tools.Xml;
using ArchitectureLayer.Services;
using TechnologicalKernel.Shared;
using System.Runtime.InteropServices;
using TechnologicalKernel.Communication;
using System.IO;
using System.Collections;
using System.Xml.Schema;
using Microsoft.Win32;
using TechnologicalKernel.Functions;
using TechnologicalKernel.Information;
using Tools.Collection;
using KernelInterfaces.Architecture;
using ZallanexElectric.Cet.FrameDtm;
using ZallanexPrivateControlInterface.Interop;
using System.Collections.Generic;
using IDTMUIMessaging;
using KernelInterfaces.Techno;
using System.Text;
using System.Threading;
using System.Drawing;

namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    /// base DTM Class.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("29594E14-E4B7-4988-8FA3-11EB42C5101A")]
    abstract public partial class DtmWrapper:
                                    IDtm, IDtm2, IDtmActiveXInformation, IDtmInformation, IDtmInformation2, IHMIEntryPoint, ITechnoLayer, // DTM FDT interface
                                    UCOMIPersistPropertyBag, UCOMIPersist, // persistence interface
                                    ICetDtmCore, ICetPropertyServer, ICetEventable, // CET interface
                                    IDtmChannel, IFdtEvents, IDtmOnlineParameter, IDtmParameter, IDtmDiagnosis, IDtmOnlineDiagnosis, IDtmImportExport,
                                    IDtmDocumentation, IDtmApplication, IDtmSingleDeviceDataAccess, IDtmSingleInstanceDataAccess, IComparableDtm, IFdtCommunicationEvents, // DTM FDT interface
                                    IDtmUiMessaging, INoComUIMessaging, // UI messaging interface
                                    ICetControlDtmCore, ICetControlDtmCore2, ICetControlDtmInformation

    {
        /// <summary>
        /// True once Load has read a saved string from the property bag, false after COM InitNew;
        /// SetLanguage reloads dataToLoad only when it is true, and ImportStd imports only when it
        /// is false.
        /// </summary>
        private bool isLoaded;

        /// <summary>
        /// Relative to the binary folder: LoadConfigFile combines it with BinFolderAbsolutePath
        /// before checking that the file exists.
        /// </summary>
        private const string _CONFIG_FILE_PATH = "./TechnoLayer.config.xml";
        /// <summary>
        /// Format name that selects the standard import/export path (ImportStd/ExportStd); also
        /// used as the fallback when the domain lookup in GetImportExportFormat yields null or
        /// empty.
        /// </summary>
        private const string DEFAULT_IMPORT_EXPORT_FORMAT = "DefaultFormat";
        /// <summary>
        /// User level that, like a null level, makes SetParameters, ImportStd and ExportStd refuse
        /// to change or export data.
        /// </summary>
        private const string USER_LEVEL_OBSERVER = "observer";

        /// <summary>
        /// Transition table indexed [current state, function] by the enums' integer values; a cell
        /// holds the state reached, or DtmState.Null when the function is not allowed. Its size
        /// comes from each enum's value count, so the casts rely on both enums being numbered from
        /// zero without gaps.
        /// </summary>
        private DtmState[,] allowedDtmFunctions;
        /// <summary>
        /// Same layout as allowedDtmFunctions but for the data-set state; Null again marks a
        /// function that does not move the data set.
        /// </summary>
        private DataSetState[,] dataSetStateAutomaton;

        /// <summary>
        /// Text written into the dataSetState attribute by GetParameters; a current state missing
        /// from this map makes the lookup throw, and GetParameters then returns its cached buffer
        /// instead.
        /// </summary>
        private Dictionary<DataSetState, string> dataSetStateToString = new Dictionary<DataSetState, string>() 
        { { DataSetState.Default, "default" }, 
          { DataSetState.ValidModified, "validModified" }, 
          { DataSetState.InvalidModified, "invalidModified" }, 
          { DataSetState.AllDataLoaded, "allDataLoaded" } };
        /// <summary>
        /// Text written into the storageState attribute by GetParameters; SetParameters switches to
        /// Transient and Load/Save switch to Persistent.
        /// </summary>
        private Dictionary<StorageState, string> storageStateToString = new Dictionary<StorageState, string>() 
        { 
            { StorageState.Transient, "transient" }, 
            { StorageState.Persistent, "persistent" } 
        };

        /// <summary>
        /// COM UI callback subscribers keyed by their Id; registration and removal lock
        /// listLockObj, and every entry receives event and asynchronous-response messages.
        /// </summary>
        private readonly Dictionary<string, IDtmUICallbackMessaging> uiCallbackMessengerList = new Dictionary<string, IDtmUICallbackMessaging>();
        /// <summary>
        /// Non-COM subscribers, used by OnEventMessagesOccured only when delivering to the COM
        /// subscribers throws.
        /// </summary>
        private readonly Dictionary<string, INoComUICallBackMessaging> uiCallbackNoComMessengerList = new Dictionary<string, INoComUICallBackMessaging>();
        /// <summary>
        /// Set just before the communication manager is asked to release the protocol, and exposed
        /// through IsInPrepareToReleaseCommunication.
        /// </summary>
        private bool isInPrepareToReleaseCommunication = false;

        /// <summary>
        /// Events permitted per state, keyed by (state, event name); presence of the pair is the
        /// permission, and the value is the state reached, which in every entry built here equals
        /// the key state.
        /// </summary>
        private DoubleDictionnary<DtmState, string, DtmState> allowedEvents;
        /// <summary>
        /// External services permitted per state, keyed like allowedEvents; again each entry built
        /// here leaves the state unchanged.
        /// </summary>
        private DoubleDictionnary<DtmState, string, DtmState> allowedExtServices;

        /// <summary>
        /// Current life-cycle state; starts at Up and changes only through the Apply* methods
        /// below.
        /// </summary>
        private DtmState currentState;
        private DataSetState currentDataSetState;
        private StorageState currentStorageState;

        /// <summary>
        /// The four managers in creation order; PrepareToRelease walks it to detach their services
        /// provider and messenger.
        /// </summary>
        private IList<FdtDtmInterfaceManager> managers;
        private CoreManager coreManager;
        private FunctionsManager functionManager;
        private CommunicationManager communicationManager;
        private InformationManager informationManager;

        /// <summary>
        /// Kernel-side messenger through which all UI request messages are sent and whose responses
        /// are collected.
        /// </summary>
        private IAKUIMessaging uiMessenger;
        /// <summary>
        /// Saved configuration text read by Load; SetLanguage hands it back to the architecture
        /// layer so the data are rebuilt in the new language.
        /// </summary>
        private string dataToLoad;

        /// <summary>
        /// Property bag key used by both Load and Save, so data written by Save is what Load reads
        /// back.
        /// </summary>
        private const string _SAVED_DATA_NAME = "DtmConfiguration";

        private IArchiLayer archiLayer;
        private IInformationsProvider informationsProvider;
        private IInternalServicesProvider servicesProvider;

        /// <summary>
        /// Maps an external service name to the manager that runs it; filled by
        /// InitEventsServiceExecutor.
        /// </summary>
        private Dictionary<string, FdtDtmInterfaceManager> extServiceExecutors;
        /// <summary>
        /// Maps an event name to the manager that handles it; filled by InitEventsServiceExecutor.
        /// </summary>
        private Dictionary<string, FdtDtmInterfaceManager> eventExecutors;

        /// <summary>
        /// Absolute path of the architecture layer assembly, taken from the config file and used by
        /// LoadAKByReflection.
        /// </summary>
        private string archiLayerPath;
        private string supportedFdtDtmVersion;
        private string softwareVersion;
        private IMessageExecutor akMessager;

        protected CommonTools.IO.FilesManager filesManager;

        /// <summary>
        /// Volatile because GetParameters sets it on the caller's thread while OnParameterChanged
        /// reads it on its own thread; while true, pending notifications are dropped.
        /// </summary>
        private volatile bool freezeOnParameterChangedEvent = false;

        /// <summary>
        /// Serializes PrepareToRelease so two release calls cannot tear down the architecture layer
        /// and managers at the same time.
        /// </summary>
        private object releaseDTMInProgressLocker = new object();
        //string for GetParameters lastOnParameterChangedSent
        string lastGetParametersChangedSent = string.Empty;
        /// <summary>
        /// Not read or written anywhere in this file.
        /// </summary>
        bool activeProtocolIdSet = false;

        /// <summary>
        /// Key asked from the information manager to find the import/export format configured for
        /// the frame's domain.
        /// </summary>
        const string IMPORT_EXPORT_FORMAT = "ImportExportFormat";

        /// <summary>
        /// Frame event sink for OnOnlineStateChanged, OnParameterChanged and OnErrorMessage
        /// notifications.
        /// </summary>
        IDtmEvents dtmEvents;
        /// <summary>
        /// Frame container used for save requests, data-set unlocking and item list responses.
        /// </summary>
        IFdtContainer fdtContainer;

        // CET
        IDtmEvents2 dtmEvents2;
        /// <summary>
        /// Identifier of this instance in the frame, passed as the first argument of every frame
        /// callback.
        /// </summary>
        private string systemTag;

        /// <summary>
        /// Records which function asked for a save through FunctionAskToSave; Save unlocks the data
        /// set and resets it when it equals UploadRequest.
        /// </summary>
        private DtmFunctions currentDtmFunctionForSaving;
        //bool used to stop calling OnParameterChanged Event
        public bool uploading;

        /// <summary>
        /// Not read or written anywhere in this file.
        /// </summary>
        public bool saveRequestNeeded;

        /// <summary>
        /// Level read from the FDTUserInformation element passed to Config; null until Config finds
        /// that element.
        /// </summary>
        private string userLevel;

        //bool set to true when FDT locks the dataSet
        private bool dataSetLockedByFdt;

        /// <summary>
        /// Set when CallOnParameterChanged had to defer a notification; FlushOnParameterChanged
        /// sends and clears it.
        /// </summary>
        private bool pendingOnParameterChanged;

        /// <summary>
        /// Serializes the frame OnParameterChanged calls made from several notification threads.
        /// </summary>
        private Object paramChangedNotifySyncObject = new Object();

        /// <summary>
        /// Creation time of this instance, set once in the constructor.
        /// </summary>
        private DateTime startingDTMTime;

        public DateTime StartingDTMTime
        {
            // Read-only: set only by the constructor.
            get { return startingDTMTime; }
        }

        /// <summary>
        /// true while the FDT has locked the data set.
        /// </summary>
        public bool DataSetLockedByFdt
        {
            get
            {
                // Set by OnLockDataSet and cleared by OnUnlockDataSet, both called by the frame.
                return this.dataSetLockedByFdt;
            }
        }

        /// <summary>
        /// True only while coreManager.SetLanguage runs, so CallOnParameterChanged defers
        /// notifications caused by re-translation.
        /// </summary>
        public bool translating;

        /// <summary>
        /// True from Load until SetLanguage or PrepareToRelease clears it; while true,
        /// OnArchitectureUpdated sends no parameter-change notification.
        /// </summary>
        private bool load;

        /// <summary>
        /// Lock shared by the four register and unregister methods of the UI callback maps.
        /// </summary>
        private Object listLockObj = new Object();

        /// <summary>
        /// DtmWrapper Constructor.
        /// </summary>
        protected DtmWrapper()
        {

            // The state machines are set to their starting values before the tables are built;
            // managers and event routing are not created here, so OnEvent and
            // ExecuteExternalService need InstanciateManagers to have run.
            Debug.WriteLine("DtmWrapper()");
            pendingOnParameterChanged = false;
            startingDTMTime = DateTime.Now;
            currentState = DtmState.Up;
            currentDataSetState = DataSetState.Default;
            // Uses the property setter, so a new instance reports storage state transient until
            // Load or Save sets persistent.
            CurrentStorageState = StorageState.Transient;
            isLoaded = false;
            InitAllowedEvents();
            InitAllowedExtServices();
            InitAllowedFunctions();
            InitAllowedFunctionsToChangeDataSetState();
        }

        /// <summary>
        /// Method that returns the implementated DTM_Device Guid.
        /// </summary>
        abstract public string GetActiveXGuid();

        /// <summary>
        /// Method that returns the implementated DTM_Device progId.
        /// </summary>        
        abstract public string GetActiveXProgId();

        /// <summary>
        /// Application id passed to the files manager that COM InitNew and Load create.
        /// </summary>
        protected abstract string GetAppId();

        /// <summary>
        /// Archive list for the files manager; COM InitNew replaces a null list with a default,
        /// Load passes it on as returned.
        /// </summary>
        protected abstract object[] GetArchiveList();

        /// <summary>
        /// Builds the function transition table. Example of a fresh instance's path: Up +
        /// ComInitNew gives NewCreated, Environment gives NewEnabled, InitNew gives Running, Config
        /// gives Configured, SetCommunication gives CommunicationSet, GoOnline gives GoingOnline,
        /// and Verify gives Online.
        /// </summary>
        private void InitAllowedFunctions()
        {
            int dtmStateNumber = Enum.GetValues(typeof(DtmState)).Length;
            int dtmFunctionsNumber = Enum.GetValues(typeof(DtmFunctions)).Length;

            allowedDtmFunctions = new DtmState[dtmStateNumber, dtmFunctionsNumber];

            // Every cell starts as Null, meaning not allowed; only the pairs listed below are
            // allowed.
            for (int i = 0; i < allowedDtmFunctions.GetLength(0); i++)
            {
                for (int j = 0; j < allowedDtmFunctions.GetLength(1); j++)
                {
                    allowedDtmFunctions[i, j] = DtmState.Null;
                }
            }

            // Up
            allowedDtmFunctions[(int)DtmState.Up, (int)DtmFunctions.ComInitNew] = DtmState.NewCreated;
            // A persisted instance goes to ExistingCreated, where its Environment call leads
            // straight to Running, skipping NewEnabled and the InitNew(deviceType) step.
            allowedDtmFunctions[(int)DtmState.Up, (int)DtmFunctions.ComLoad] = DtmState.ExistingCreated;

            // NewCreated
            allowedDtmFunctions[(int)DtmState.NewCreated, (int)DtmFunctions.Environment] = DtmState.NewEnabled;
            // Both environment interface versions have the same effect.
            allowedDtmFunctions[(int)DtmState.NewCreated, (int)DtmFunctions.Environment2] = DtmState.NewEnabled;

            // NewEnabled
            allowedDtmFunctions[(int)DtmState.NewEnabled, (int)DtmFunctions.InitNew] = DtmState.Running;
            // A new instance may be released before InitNew, going straight to Zombie.
            allowedDtmFunctions[(int)DtmState.NewEnabled, (int)DtmFunctions.PrepareToRelease] = DtmState.Zombie;
            allowedDtmFunctions[(int)DtmState.NewEnabled, (int)DtmFunctions.SetLanguage] = DtmState.NewEnabled;
            allowedDtmFunctions[(int)DtmState.NewEnabled, (int)DtmFunctions.GetDocumentation] = DtmState.NewEnabled;
            allowedDtmFunctions[(int)DtmState.NewEnabled, (int)DtmFunctions.GetInformation] = DtmState.NewEnabled;
            allowedDtmFunctions[(int)DtmState.NewEnabled, (int)DtmFunctions.GetChannels] = DtmState.NewEnabled;
            allowedDtmFunctions[(int)DtmState.NewEnabled, (int)DtmFunctions.IsInLocalMode] = DtmState.NewEnabled;

            // ExistingCreated
            allowedDtmFunctions[(int)DtmState.ExistingCreated, (int)DtmFunctions.Environment] = DtmState.Running;
            allowedDtmFunctions[(int)DtmState.ExistingCreated, (int)DtmFunctions.Environment2] = DtmState.Running;

            // Running
            allowedDtmFunctions[(int)DtmState.Running, (int)DtmFunctions.Config] = DtmState.Configured;
            // In Running only Config moves the state; the other entries are self-loops, so the
            // call is allowed but the state stays Running.
            allowedDtmFunctions[(int)DtmState.Running, (int)DtmFunctions.SetSystemGuiLabel] = DtmState.Running;
            allowedDtmFunctions[(int)DtmState.Running, (int)DtmFunctions.SetLanguage] = DtmState.Running;
            allowedDtmFunctions[(int)DtmState.Running, (int)DtmFunctions.GetActiveXGuid] = DtmState.Running;
            allowedDtmFunctions[(int)DtmState.Running, (int)DtmFunctions.GetActiveXProgId] = DtmState.Running;
            allowedDtmFunctions[(int)DtmState.Running, (int)DtmFunctions.GetDocumentation] = DtmState.Running;
            allowedDtmFunctions[(int)DtmState.Running, (int)DtmFunctions.GetInformation] = DtmState.Running;
            allowedDtmFunctions[(int)DtmState.Running, (int)DtmFunctions.GetChannels] = DtmState.Running;
            allowedDtmFunctions[(int)DtmState.Running, (int)DtmFunctions.IsInLocalMode] = DtmState.Running;
            allowedDtmFunctions[(int)DtmState.Running, (int)DtmFunctions.InvokeFunctionRequest] = DtmState.Running;

            // Configured
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.Config] = DtmState.Configured;
            // From Configured on, ComSave is allowed, so Save works only after Config has run at
            // least once.
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.ComSave] = DtmState.Configured;
            // Deleting ends in Destroyed, from which the only allowed function is
            // PrepareToRelease.
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.PrepareToDelete] = DtmState.Destroyed;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.PrepareToRelease] = DtmState.Zombie;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.Export] = DtmState.Configured;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.Import] = DtmState.Configured;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.SetSystemGuiLabel] = DtmState.Configured;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.SetLanguage] = DtmState.Configured;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.GetActiveXGuid] = DtmState.Configured;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.GetActiveXProgId] = DtmState.Configured;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.GetDocumentation] = DtmState.Configured;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.GetInformation] = DtmState.Configured;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.PrivateDialogEnabled] = DtmState.Configured;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.GetFunctions] = DtmState.Configured;
            // SetCommunication is the only way from Configured into the communication states.
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.SetCommunication] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.GetChannels] = DtmState.Configured;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.GetParameters] = DtmState.Configured;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.IsInLocalMode] = DtmState.Configured;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.InvokeFunctionRequest] = DtmState.Configured;
            allowedDtmFunctions[(int)DtmState.Configured, (int)DtmFunctions.SetParameters] = DtmState.Configured;

            // GoingOffline
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.ComSave] = DtmState.GoingOffline;
            // GoingOffline keeps most read-only and data functions as self-loops while the
            // communication is being released.
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.Export] = DtmState.GoingOffline;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.Import] = DtmState.GoingOffline;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.SetSystemGuiLabel] = DtmState.GoingOffline;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.SetLanguage] = DtmState.GoingOffline;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.GetActiveXGuid] = DtmState.GoingOffline;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.GetActiveXProgId] = DtmState.GoingOffline;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.GetDocumentation] = DtmState.GoingOffline;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.GetInformation] = DtmState.GoingOffline;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.PrivateDialogEnabled] = DtmState.GoingOffline;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.GetFunctions] = DtmState.GoingOffline;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.GetDeviceStatus] = DtmState.GoingOffline;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.GetChannels] = DtmState.GoingOffline;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.GetParameters] = DtmState.GoingOffline;
            // GoingOffline leaves only through GoOffline, AbortCommunication or
            // CommunicationError, each returning to CommunicationSet.
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.GoOffline] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.AbortCommunication] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.CommunicationError] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.InvokeFunctionRequest] = DtmState.GoingOffline;
            allowedDtmFunctions[(int)DtmState.GoingOffline, (int)DtmFunctions.SetParameters] = DtmState.GoingOffline;

            // Online
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.ComSave] = DtmState.Online;
            // Online allows upload, download and cancel as self-loops; it leaves through
            // PrepareToReleaseCommunication to GoingOffline or through CommunicationError to
            // CommunicationSet.
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.Export] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.Import] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.SetSystemGuiLabel] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.SetLanguage] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.GetActiveXGuid] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.GetActiveXProgId] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.GetDocumentation] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.GetInformation] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.PrivateDialogEnabled] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.GetFunctions] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.GetDeviceStatus] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.GetChannels] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.GetParameters] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.UploadRequest] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.DownloadRequest] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.CancelAction] = DtmState.Online;
            // Online has no direct GoOffline entry; the way out passes through GoingOffline first.
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.PrepareToReleaseCommunication] = DtmState.GoingOffline;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.CommunicationError] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.InvokeFunctionRequest] = DtmState.Online;
            allowedDtmFunctions[(int)DtmState.Online, (int)DtmFunctions.SetParameters] = DtmState.Online;

            // GoingOnline
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.ComSave] = DtmState.GoingOnline;
            // GoingOnline keeps the same self-loops as Online, so requests may arrive while the
            // connection is being set up.
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.Export] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.Import] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.SetSystemGuiLabel] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.SetLanguage] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.GetActiveXGuid] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.GetActiveXProgId] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.GetDocumentation] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.GetInformation] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.PrivateDialogEnabled] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.GetFunctions] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.GetDeviceStatus] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.GetChannels] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.GetParameters] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.CancelAction] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.UploadRequest] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.DownloadRequest] = DtmState.GoingOnline;

            // Online transitions :  
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.Verify] = DtmState.Online;
            // The going-online check ends either in Online (Verify) or back in CommunicationSet
            // (Compare or CommunicationError).
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.Compare] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.CommunicationError] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.InvokeFunctionRequest] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.GoingOnline, (int)DtmFunctions.SetParameters] = DtmState.GoingOnline;

            // Destroyed
            allowedDtmFunctions[(int)DtmState.Destroyed, (int)DtmFunctions.PrepareToRelease] = DtmState.Zombie;

            // CommunicationSet
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.ComSave] = DtmState.CommunicationSet;
            // CommunicationSet is the hub of the online states: GoOnline leads to GoingOnline,
            // ReleaseCommunication back to Configured.
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.Export] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.Import] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.SetSystemGuiLabel] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.SetLanguage] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.GetActiveXGuid] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.GetActiveXProgId] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.GetDocumentation] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.GetInformation] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.PrivateDialogEnabled] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.GetFunctions] = DtmState.CommunicationSet;
            // Releasing the communication returns to Configured, where SetCommunication may be
            // called again.
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.ReleaseCommunication] = DtmState.Configured;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.GetDeviceStatus] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.GetChannels] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.GetParameters] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.CancelAction] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.UploadRequest] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.DownloadRequest] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.IsInLocalMode] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.GoOnline] = DtmState.GoingOnline;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.CommunicationError] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.InvokeFunctionRequest] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.SetParameters] = DtmState.CommunicationSet;
            allowedDtmFunctions[(int)DtmState.CommunicationSet, (int)DtmFunctions.SetCommunication] = DtmState.CommunicationSet;

            // Zombie
            allowedDtmFunctions[(int)DtmState.Zombie, (int)DtmFunctions.ComInitNew] = DtmState.NewCreated;
            // A released (Zombie) instance may be initialized or loaded again, exactly as from Up.
            allowedDtmFunctions[(int)DtmState.Zombie, (int)DtmFunctions.ComLoad] = DtmState.ExistingCreated;
        }

        /// <summary>
        /// Builds the event permission table. Each entry maps a state to itself, so events never
        /// move the state; the table only decides which events OnEvent accepts. Example:
        /// FunctionFinished is accepted in Running but rejected in NewEnabled.
        /// </summary>
        private void InitAllowedEvents()
        {
            allowedEvents = new DoubleDictionnary<DtmState, string, DtmState>();

            // Function events are accepted once the instance is Running or later.
            allowedEvents[DtmState.Running, DtmEvents.FunctionFinished.ToString()] = DtmState.Running;
            allowedEvents[DtmState.Configured, DtmEvents.FunctionFinished.ToString()] = DtmState.Configured;
            allowedEvents[DtmState.GoingOffline, DtmEvents.FunctionFinished.ToString()] = DtmState.GoingOffline;
            allowedEvents[DtmState.Online, DtmEvents.FunctionFinished.ToString()] = DtmState.Online;
            allowedEvents[DtmState.GoingOnline, DtmEvents.FunctionFinished.ToString()] = DtmState.GoingOnline;
            allowedEvents[DtmState.CommunicationSet, DtmEvents.FunctionFinished.ToString()] = DtmState.CommunicationSet;

            allowedEvents[DtmState.Running, DtmEvents.FunctionsListChanged.ToString()] = DtmState.Running;
            allowedEvents[DtmState.Configured, DtmEvents.FunctionsListChanged.ToString()] = DtmState.Configured;
            allowedEvents[DtmState.GoingOffline, DtmEvents.FunctionsListChanged.ToString()] = DtmState.GoingOffline;
            allowedEvents[DtmState.Online, DtmEvents.FunctionsListChanged.ToString()] = DtmState.Online;
            allowedEvents[DtmState.GoingOnline, DtmEvents.FunctionsListChanged.ToString()] = DtmState.GoingOnline;
            allowedEvents[DtmState.CommunicationSet, DtmEvents.FunctionsListChanged.ToString()] = DtmState.CommunicationSet;

            // Protocol release readiness is accepted only in states where a communication is set.
            allowedEvents[DtmState.GoingOffline, CommunicationEvents.OnReadyToReleaseProtocol.ToString()] = DtmState.GoingOffline;
            allowedEvents[DtmState.Online, CommunicationEvents.OnReadyToReleaseProtocol.ToString()] = DtmState.Online;
            allowedEvents[DtmState.GoingOnline, CommunicationEvents.OnReadyToReleaseProtocol.ToString()] = DtmState.GoingOnline;
            allowedEvents[DtmState.CommunicationSet, CommunicationEvents.OnReadyToReleaseProtocol.ToString()] = DtmState.CommunicationSet;

            // Error, upload-finished and download-finished events are accepted in every state,
            // Null included.
            allowedEvents[DtmState.CommunicationSet, CoreEvents.KI_ErrorOccured.ToString()] = DtmState.CommunicationSet;
            allowedEvents[DtmState.Configured, CoreEvents.KI_ErrorOccured.ToString()] = DtmState.Configured;
            allowedEvents[DtmState.Destroyed, CoreEvents.KI_ErrorOccured.ToString()] = DtmState.Destroyed;
            allowedEvents[DtmState.ExistingCreated, CoreEvents.KI_ErrorOccured.ToString()] = DtmState.ExistingCreated;
            allowedEvents[DtmState.GoingOffline, CoreEvents.KI_ErrorOccured.ToString()] = DtmState.GoingOffline;
            allowedEvents[DtmState.GoingOnline, CoreEvents.KI_ErrorOccured.ToString()] = DtmState.GoingOnline;
            allowedEvents[DtmState.NewCreated, CoreEvents.KI_ErrorOccured.ToString()] = DtmState.NewCreated;
            allowedEvents[DtmState.NewEnabled, CoreEvents.KI_ErrorOccured.ToString()] = DtmState.NewEnabled;
            allowedEvents[DtmState.Null, CoreEvents.KI_ErrorOccured.ToString()] = DtmState.Null;
            allowedEvents[DtmState.Online, CoreEvents.KI_ErrorOccured.ToString()] = DtmState.Online;
            allowedEvents[DtmState.Running, CoreEvents.KI_ErrorOccured.ToString()] = DtmState.Running;
            allowedEvents[DtmState.Up, CoreEvents.KI_ErrorOccured.ToString()] = DtmState.Up;
            allowedEvents[DtmState.Zombie, CoreEvents.KI_ErrorOccured.ToString()] = DtmState.Zombie;

            allowedEvents[DtmState.CommunicationSet, CommunicationEvents.OnUploadFinished.ToString()] = DtmState.CommunicationSet;
            allowedEvents[DtmState.Configured, CommunicationEvents.OnUploadFinished.ToString()] = DtmState.Configured;
            allowedEvents[DtmState.Destroyed, CommunicationEvents.OnUploadFinished.ToString()] = DtmState.Destroyed;
            allowedEvents[DtmState.ExistingCreated, CommunicationEvents.OnUploadFinished.ToString()] = DtmState.ExistingCreated;
            allowedEvents[DtmState.GoingOffline, CommunicationEvents.OnUploadFinished.ToString()] = DtmState.GoingOffline;
            allowedEvents[DtmState.GoingOnline, CommunicationEvents.OnUploadFinished.ToString()] = DtmState.GoingOnline;
            allowedEvents[DtmState.NewCreated, CommunicationEvents.OnUploadFinished.ToString()] = DtmState.NewCreated;
            allowedEvents[DtmState.NewEnabled, CommunicationEvents.OnUploadFinished.ToString()] = DtmState.NewEnabled;
            allowedEvents[DtmState.Null, CommunicationEvents.OnUploadFinished.ToString()] = DtmState.Null;
            allowedEvents[DtmState.Online, CommunicationEvents.OnUploadFinished.ToString()] = DtmState.Online;
            allowedEvents[DtmState.Running, CommunicationEvents.OnUploadFinished.ToString()] = DtmState.Running;
            allowedEvents[DtmState.Up, CommunicationEvents.OnUploadFinished.ToString()] = DtmState.Up;
            allowedEvents[DtmState.Zombie, CommunicationEvents.OnUploadFinished.ToString()] = DtmState.Zombie;

            allowedEvents[DtmState.CommunicationSet, CommunicationEvents.OnDownloadFinished.ToString()] = DtmState.CommunicationSet;
            allowedEvents[DtmState.Configured, CommunicationEvents.OnDownloadFinished.ToString()] = DtmState.Configured;
            allowedEvents[DtmState.Destroyed, CommunicationEvents.OnDownloadFinished.ToString()] = DtmState.Destroyed;
            allowedEvents[DtmState.ExistingCreated, CommunicationEvents.OnDownloadFinished.ToString()] = DtmState.ExistingCreated;
            allowedEvents[DtmState.GoingOffline, CommunicationEvents.OnDownloadFinished.ToString()] = DtmState.GoingOffline;
            allowedEvents[DtmState.GoingOnline, CommunicationEvents.OnDownloadFinished.ToString()] = DtmState.GoingOnline;
            allowedEvents[DtmState.NewCreated, CommunicationEvents.OnDownloadFinished.ToString()] = DtmState.NewCreated;
            allowedEvents[DtmState.NewEnabled, CommunicationEvents.OnDownloadFinished.ToString()] = DtmState.NewEnabled;
            allowedEvents[DtmState.Null, CommunicationEvents.OnDownloadFinished.ToString()] = DtmState.Null;
            allowedEvents[DtmState.Online, CommunicationEvents.OnDownloadFinished.ToString()] = DtmState.Online;
            allowedEvents[DtmState.Running, CommunicationEvents.OnDownloadFinished.ToString()] = DtmState.Running;
            allowedEvents[DtmState.Up, CommunicationEvents.OnDownloadFinished.ToString()] = DtmState.Up;
            allowedEvents[DtmState.Zombie, CommunicationEvents.OnDownloadFinished.ToString()] = DtmState.Zombie;

            // Progress events are accepted only from Configured on, not in Running.
            allowedEvents[DtmState.Configured, CoreEvents.OnProgress.ToString()] = DtmState.Configured;
            allowedEvents[DtmState.GoingOffline, CoreEvents.OnProgress.ToString()] = DtmState.GoingOffline;
            allowedEvents[DtmState.Online, CoreEvents.OnProgress.ToString()] = DtmState.Online;
            allowedEvents[DtmState.GoingOnline, CoreEvents.OnProgress.ToString()] = DtmState.GoingOnline;
            allowedEvents[DtmState.CommunicationSet, CoreEvents.OnProgress.ToString()] = DtmState.CommunicationSet;

            // SaveRequest
            allowedEvents[DtmState.Running, CoreEvents.SaveRequest.ToString()] = DtmState.Running;
            // Save requests are accepted from Running on.
            allowedEvents[DtmState.Configured, CoreEvents.SaveRequest.ToString()] = DtmState.Configured;
            allowedEvents[DtmState.GoingOffline, CoreEvents.SaveRequest.ToString()] = DtmState.GoingOffline;
            allowedEvents[DtmState.Online, CoreEvents.SaveRequest.ToString()] = DtmState.Online;
            allowedEvents[DtmState.GoingOnline, CoreEvents.SaveRequest.ToString()] = DtmState.GoingOnline;
            allowedEvents[DtmState.CommunicationSet, CoreEvents.SaveRequest.ToString()] = DtmState.CommunicationSet;

            // OnParameterChanged
            allowedEvents[DtmState.Running, CoreEvents.OnParameterChanged.ToString()] = DtmState.Running;
            // Parameter-change events are accepted from Running on; OnParameterChanged checks this
            // entry before notifying the frame.
            allowedEvents[DtmState.Configured, CoreEvents.OnParameterChanged.ToString()] = DtmState.Configured;
            allowedEvents[DtmState.GoingOffline, CoreEvents.OnParameterChanged.ToString()] = DtmState.GoingOffline;
            allowedEvents[DtmState.Online, CoreEvents.OnParameterChanged.ToString()] = DtmState.Online;
            allowedEvents[DtmState.GoingOnline, CoreEvents.OnParameterChanged.ToString()] = DtmState.GoingOnline;
            allowedEvents[DtmState.CommunicationSet, CoreEvents.OnParameterChanged.ToString()] = DtmState.CommunicationSet;
        }

        /// <summary>
        /// Builds the external-service permission table; like the event table, every entry leaves
        /// the state unchanged.
        /// </summary>
        private void InitAllowedExtServices()
        {
            allowedExtServices = new DoubleDictionnary<DtmState, string, DtmState>();
            // Screen services are allowed from Running on.
            allowedExtServices[DtmState.Running, ExternalServices.OpenScreenInModalWindow.ToString()] = DtmState.Running;
            allowedExtServices[DtmState.Configured, ExternalServices.OpenScreenInModalWindow.ToString()] = DtmState.Configured;
            allowedExtServices[DtmState.GoingOffline, ExternalServices.OpenScreenInModalWindow.ToString()] = DtmState.GoingOffline;
            allowedExtServices[DtmState.Online, ExternalServices.OpenScreenInModalWindow.ToString()] = DtmState.Online;
            allowedExtServices[DtmState.GoingOnline, ExternalServices.OpenScreenInModalWindow.ToString()] = DtmState.GoingOnline;
            allowedExtServices[DtmState.CommunicationSet, ExternalServices.OpenScreenInModalWindow.ToString()] = DtmState.CommunicationSet;

            allowedExtServices[DtmState.Running, ExternalServices.OpenScreenInEmbbeddedWindow.ToString()] = DtmState.Running;
            allowedExtServices[DtmState.Configured, ExternalServices.OpenScreenInEmbbeddedWindow.ToString()] = DtmState.Configured;
            allowedExtServices[DtmState.GoingOffline, ExternalServices.OpenScreenInEmbbeddedWindow.ToString()] = DtmState.GoingOffline;
            allowedExtServices[DtmState.Online, ExternalServices.OpenScreenInEmbbeddedWindow.ToString()] = DtmState.Online;
            allowedExtServices[DtmState.GoingOnline, ExternalServices.OpenScreenInEmbbeddedWindow.ToString()] = DtmState.GoingOnline;
            allowedExtServices[DtmState.CommunicationSet, ExternalServices.OpenScreenInEmbbeddedWindow.ToString()] = DtmState.CommunicationSet;

            allowedExtServices[DtmState.Running, ExternalServices.OpenScreenMessageInModalWindow.ToString()] = DtmState.Running;
            allowedExtServices[DtmState.Configured, ExternalServices.OpenScreenMessageInModalWindow.ToString()] = DtmState.Configured;
            allowedExtServices[DtmState.GoingOffline, ExternalServices.OpenScreenMessageInModalWindow.ToString()] = DtmState.GoingOffline;
            allowedExtServices[DtmState.Online, ExternalServices.OpenScreenMessageInModalWindow.ToString()] = DtmState.Online;
            allowedExtServices[DtmState.GoingOnline, ExternalServices.OpenScreenMessageInModalWindow.ToString()] = DtmState.GoingOnline;
            allowedExtServices[DtmState.CommunicationSet, ExternalServices.OpenScreenMessageInModalWindow.ToString()] = DtmState.CommunicationSet;

            // Communication requests are allowed only where a communication has been set.
            allowedExtServices[DtmState.GoingOffline, CommunicationExternalServices.ComRequest.ToString()] = DtmState.GoingOffline;
            allowedExtServices[DtmState.Online, CommunicationExternalServices.ComRequest.ToString()] = DtmState.Online;
            allowedExtServices[DtmState.GoingOnline, CommunicationExternalServices.ComRequest.ToString()] = DtmState.GoingOnline;
            allowedExtServices[DtmState.CommunicationSet, CommunicationExternalServices.ComRequest.ToString()] = DtmState.CommunicationSet;
        }

        /// <summary>
        /// Builds the name-to-manager routing; the stored references are the current manager
        /// fields, so this must run after the managers exist (InstanciateManagers calls it last).
        /// Dictionary.Add throws on a duplicate name.
        /// </summary>
        private void InitEventsServiceExecutor()
        {
            extServiceExecutors = new Dictionary<string, FdtDtmInterfaceManager>();
            eventExecutors = new Dictionary<string, FdtDtmInterfaceManager>();

            // All screen services go to the functions manager.
            extServiceExecutors.Add(ExternalServices.OpenScreenInEmbbeddedWindow.ToString(), functionManager);
            extServiceExecutors.Add(ExternalServices.OpenScreenInModalWindow.ToString(), functionManager);
            extServiceExecutors.Add(ExternalServices.OpenScreenMessageInModalWindow.ToString(), functionManager);
            // Communication requests go to the communication manager.
            extServiceExecutors.Add(CommunicationExternalServices.ComRequest.ToString(), communicationManager);

            // Errors, progress, save requests and parameter changes go to the core manager.
            eventExecutors.Add(CoreEvents.KI_ErrorOccured.ToString(), coreManager);

            eventExecutors.Add(DtmEvents.FunctionFinished.ToString(), functionManager);
            eventExecutors.Add(DtmEvents.FunctionsListChanged.ToString(), functionManager);
            eventExecutors.Add(CommunicationEvents.OnUploadFinished.ToString(), communicationManager);
            eventExecutors.Add(CommunicationEvents.OnDownloadFinished.ToString(), communicationManager);
            eventExecutors.Add(CommunicationEvents.OnReadyToReleaseProtocol.ToString(), communicationManager);
            // Topology changes have an executor, but the permission table has no entry for them,
            // so CanThrowEvent rejects them in every state.
            eventExecutors.Add(CommunicationEvents.OnTopologyChanged.ToString(), communicationManager);
            eventExecutors.Add(CoreEvents.OnProgress.ToString(), coreManager);
            eventExecutors.Add(CoreEvents.SaveRequest.ToString(), coreManager);
            eventExecutors.Add(CoreEvents.OnParameterChanged.ToString(), coreManager);

        }

        /// <summary>
        /// Builds the data-set transition table. Example: Default + SetParameters gives
        /// ValidModified, then UploadRequest gives AllDataLoaded, and PrepareToDelete gives Zombie
        /// from any listed state. In this file the data-set state is advanced only by
        /// PrepareToDelete, Load (ComLoad) and SetParameters.
        /// </summary>
        private void InitAllowedFunctionsToChangeDataSetState()
        {
            int dataSetState = Enum.GetValues(typeof(DataSetState)).Length;
            int dtmFunctionsNumber = Enum.GetValues(typeof(DtmFunctions)).Length;

            dataSetStateAutomaton = new DataSetState[dataSetState, dtmFunctionsNumber];

            // All cells start at Null, meaning the function leaves the data-set state as it is.
            for (int i = 0; i < dataSetStateAutomaton.GetLength(0); i++)
            {
                for (int j = 0; j < dataSetStateAutomaton.GetLength(1); j++)
                {
                    dataSetStateAutomaton[i, j] = DataSetState.Null;
                }
            }
            dataSetStateAutomaton[(int)DataSetState.Default, (int)DtmFunctions.PrepareToDelete] = DataSetState.Zombie;
            dataSetStateAutomaton[(int)DataSetState.Default, (int)DtmFunctions.UploadRequest] = DataSetState.AllDataLoaded;
            dataSetStateAutomaton[(int)DataSetState.Default, (int)DtmFunctions.SetParameters] = DataSetState.ValidModified;
            // Loading persisted data counts as a complete data set.
            dataSetStateAutomaton[(int)DataSetState.Default, (int)DtmFunctions.ComLoad] = DataSetState.AllDataLoaded;

            dataSetStateAutomaton[(int)DataSetState.ValidModified, (int)DtmFunctions.PrepareToDelete] = DataSetState.Zombie;
            dataSetStateAutomaton[(int)DataSetState.ValidModified, (int)DtmFunctions.DownloadRequest] = DataSetState.AllDataLoaded;
            dataSetStateAutomaton[(int)DataSetState.ValidModified, (int)DtmFunctions.UploadRequest] = DataSetState.AllDataLoaded;
            dataSetStateAutomaton[(int)DataSetState.ValidModified, (int)DtmFunctions.SetParameters] = DataSetState.ValidModified;

            dataSetStateAutomaton[(int)DataSetState.InvalidModified, (int)DtmFunctions.PrepareToDelete] = DataSetState.Zombie;
            dataSetStateAutomaton[(int)DataSetState.InvalidModified, (int)DtmFunctions.SetParameters] = DataSetState.ValidModified;

            dataSetStateAutomaton[(int)DataSetState.AllDataLoaded, (int)DtmFunctions.PrepareToDelete] = DataSetState.Zombie;
            dataSetStateAutomaton[(int)DataSetState.AllDataLoaded, (int)DtmFunctions.DownloadRequest] = DataSetState.AllDataLoaded;
            dataSetStateAutomaton[(int)DataSetState.AllDataLoaded, (int)DtmFunctions.SetParameters] = DataSetState.ValidModified;
        }

        #region DTM Enregistration process Functions

        /// <summary>
        /// Register Com Method.
        /// </summary>
        /// <param name="type">type to register.</param>
        [ComRegisterFunction]
        static public void _RegisterComObject(Type type)
        {
            // Category keys sit under the CLSID of the concrete type being registered, so each
            // derived DTM class registers its own entry.
            string categoryKey = @"\CLSID\{" + type.GUID.ToString() + @"}\Implemented Categories";

            try
            {
                RegistryKey categoriesKey =
                Registry.ClassesRoot.OpenSubKey(categoryKey, true);
                // When the CLSID key does not exist nothing is written and no error is raised.
                if (categoriesKey != null)
                {
                    categoriesKey.CreateSubKey("{036D1491-387B-11D4-86E1-00E0987270B9}");
                    categoriesKey.CreateSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}");
                    categoriesKey.Close();
                }


                // The same two category ids are also created under Component Categories.
                RegistryKey componentCategoryKey =
                Registry.ClassesRoot.OpenSubKey(@"\Component Categories", true);
                if (componentCategoryKey != null)
                {
                    componentCategoryKey.CreateSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}");
                    componentCategoryKey.CreateSubKey("{036D1491-387B-11D4-86E1-00E0987270B9}");
                    componentCategoryKey.Close();
                }
            }
            catch (Exception)
            {
                // Any registry failure, for example missing write access, is reported as a
                // critical error.
                CoreManager._ThrowError(TechnoErrorLevel._CRITICAL, "Cannot register the Dtm !");
            }
        }

        /// <summary>
        /// Unregister Com Method.
        /// </summary>
        /// <param name="type">type to unregister.</param>
        [ComUnregisterFunction]
        public static void _UnregisterComObject(Type type)
        {
            // Unregistration removes the two category subkeys from the CLSID only; the Component
            // Categories entries stay.
            string categoryKey = @"\CLSID\{" + type.GUID.ToString() + @"}\Implemented Categories";

            try
            {
                RegistryKey categoriesKey = Registry.ClassesRoot.OpenSubKey(categoryKey, true);
                if (categoriesKey != null)
                {
                    // DeleteSubKey throws when a subkey is absent, which lands in the catch and is
                    // reported as a critical error.
                    categoriesKey.DeleteSubKey("{036D1491-387B-11D4-86E1-00E0987270B9}");
                    categoriesKey.DeleteSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}");
                }
            }
            catch (Exception)
            {
                CoreManager._ThrowError(TechnoErrorLevel._CRITICAL, "Cannot unregister the Dtm !");
            }
        }

        #endregion

        #region Config.xml methods

        /// <summary>
        /// Reads the config file and fills archiLayerPath, supportedFdtDtmVersion and
        /// softwareVersion. Schema validation is turned on only when the data folder is not zipped,
        /// since the schema file lives in that folder.
        /// </summary>
        private void LoadConfigFile()
        {
            string schemaFilePath = Path.Combine(filesManager.DataFolderAbsolutePath, "./data/Schemas/DtmFmk/TechnoKernel/TechnoKernel/ConfigFile.xsd");
            string configFilePath = Path.Combine(filesManager.BinFolderAbsolutePath, _CONFIG_FILE_PATH);

            if(!File.Exists(configFilePath))
            {
                // A missing config file stops initialization with FileNotFoundException.
                throw new FileNotFoundException("Unable to get the config file from the following location: '" + configFilePath);
            }

            XmlReader reader;

            XmlReaderSettings config = new XmlReaderSettings();

            if(!filesManager.DataFolderZipped)
            {
                config.Schemas.Add(null, schemaFilePath);
                // ErrorInXsd throws on the first reported validation problem, ending the read.
                config.ValidationEventHandler += ErrorInXsd;
                config.ValidationType = ValidationType.Schema;
            }

            config.IgnoreComments = true;
            config.IgnoreWhitespace = true;

            reader = XmlReader.Create(configFilePath, config);

            while(reader.Read())
            {
                if(reader.NodeType == XmlNodeType.Element)
                {
                    switch(reader.Name)
                    {
                        case "AKLayerToLoad" :
                            archiLayerPath = reader.GetAttribute("path");
                            // The path attribute is relative to the binary folder.
                            archiLayerPath = Path.Combine(filesManager.BinFolderAbsolutePath, archiLayerPath).ToString();
                            break;

                        case "FdtDtmSupportedVersion" :
                            supportedFdtDtmVersion = reader.GetAttribute("version");
                            break;

                        case "VersionInformation" :
                            // ReadOuterXml keeps the whole element, markup included, and moves the
                            // reader past it, so the loop continues after that element.
                            softwareVersion = reader.ReadOuterXml();
                            break;

                        default :
                            break;
                    }
                }
            }

            reader.Close();
        }

        private string GetSupportedFdtDtmVersion()
        {
            return supportedFdtDtmVersion;
        }

        
        /// <summary>
        /// Depends on LoadConfigFile having set archiLayerPath; the loaded object must implement
        /// IArchiLayer.
        /// </summary>
        private IArchiLayer LoadAKByReflection()
        {
            return (IArchiLayer)Shared.CommonTools.InstanciateByReflection(archiLayerPath, typeof(IArchiLayer));
        }

        /// <summary>
        /// Turns any validation event into an XmlSchemaException, so invalid config data is never
        /// half-read.
        /// </summary>
        private void ErrorInXsd(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            throw new XmlSchemaException(e.Exception.ToString());
        }

        #endregion
        
        #region State automaton functions

        /// <summary>
        /// Looks up the target state for the function in the current state; any non-Null cell means
        /// allowed. Example: Configured + GetParameters gives Configured, so true; Running +
        /// GetParameters gives Null, so false.
        /// </summary>
        private bool CanLaunchFunction(Enum function)
        {
            return allowedDtmFunctions[(int)currentState, Convert.ToInt32(function)] != DtmState.Null;
        }

        /// <summary>
        /// Moves to the table's target state and returns true only when that state is non-Null and
        /// different. Example: Configured + SetCommunication gives CommunicationSet and returns
        /// true; Configured + ComSave is a self-loop and returns false. Several callers apply
        /// transitions without first checking CanLaunchFunction; a Null cell then leaves the state
        /// unchanged and only writes a trace line.
        /// </summary>
        public bool ApplyNewStateFromDtmFunction(Enum transitionFunction)
        {
            bool stateChanged = false;

            Debug.Assert(currentState != DtmState.Null);

            DtmState newState = allowedDtmFunctions[(int)currentState, Convert.ToInt32(transitionFunction)];
            
            Trace.Write(" SC  ** STATE : Transition : " + Enum.GetName(typeof(DtmFunctions),transitionFunction));

            Trace.Write(" SC from : " + Enum.GetName(typeof(DtmState), currentState));
            Trace.WriteLine("SC to : " + Enum.GetName(typeof(DtmState),newState));

            // A self-loop is not a change, so NotifyOnlineStateChanged sends nothing for it.
            if (newState != currentState)
            {
                if (newState != DtmState.Null)
                {
                    stateChanged = true;
                    currentState = newState;
                }
                else
                {
                    // should not happen due to CanLaunchFunction check first
                    Trace.WriteLine("SC Wrong Transition !");
                }
            }

            return stateChanged;
        }

        /// <summary>
        /// Same rules as ApplyNewStateFromDtmFunction, on the data-set table: a Null or identical
        /// target leaves currentDataSetState unchanged and returns false.
        /// </summary>
        public bool ApplyNewDataSetStateFromFunction(Enum transitionFunction)
        {
            bool stateChanged = false;
            DataSetState newState = dataSetStateAutomaton[(int)currentDataSetState, Convert.ToInt32(transitionFunction)];

            if (newState != currentDataSetState)
            {
                if (newState != DataSetState.Null)
                {
                    stateChanged = true;
                    currentDataSetState = newState;
                }
                else
                {
                    Debug.WriteLine("Wrong Transition !");
                }
            }
            return stateChanged;

        }

        /// <summary>
        /// Public entry for online transitions: keeps the previous state before applying the
        /// function, so the notification can carry both ends, and notifies the frame only when the
        /// state really changed. errorMessage may be null or empty.
        /// </summary>
        public void NotifyOnlineStateChanged(Enum transitionFunction, string errorMessage)
        {
            Debug.Assert(currentState != DtmState.Null);
            DtmState previousState = currentState;

            bool stateChanged = ApplyNewStateFromDtmFunction(transitionFunction);

            if (stateChanged)
            {
                Debug.Assert(currentState != DtmState.Null);
                Debug.Assert(stateChanged);
                DtmState newState = currentState;

                NotifyOnStateChanged(previousState, newState, errorMessage);
            }
        }

        /// <summary>
        /// Sends OnStateChanged through dtmEvents2 (when present) only for GoingOnline, Online,
        /// GoingOffline and CommunicationSet; Online and CommunicationSet also send
        /// OnOnlineStateChanged with true and false. Other states send nothing. Exceptions from the
        /// frame are caught and written to debug output, so the transition already made stands.
        /// </summary>
        private void NotifyOnStateChanged(DtmState previousState, DtmState newState, string errorMessage)
        {
            string buffer = null;

            try
            {
                switch (newState)
                {
                    case DtmState.GoingOnline:
                        if (dtmEvents2 != null)
                        {
                            buffer = CreateDtmStateBuffer(previousState, newState, errorMessage);
                            dtmEvents2.OnStateChanged(systemTag, buffer);
                        }
                        break;
                    case DtmState.Online:
                        if (dtmEvents2 != null)
                        {
                            buffer = CreateDtmStateBuffer(previousState, newState, errorMessage);
                            dtmEvents2.OnStateChanged(systemTag, buffer);
                        }
                        dtmEvents.OnOnlineStateChanged(systemTag, true);
                        break;
                    case DtmState.GoingOffline:
                        if (dtmEvents2 != null)
                        {
                            buffer = CreateDtmStateBuffer(previousState, newState, errorMessage);
                            dtmEvents2.OnStateChanged(systemTag, buffer);
                        }
                        break;
                    case DtmState.CommunicationSet:
                        if (dtmEvents2 != null)
                        {
                            buffer = CreateDtmStateBuffer(previousState, newState, errorMessage);
                            dtmEvents2.OnStateChanged(systemTag, buffer);
                        }
                        dtmEvents.OnOnlineStateChanged(systemTag, false);
                        break;

                    case DtmState.NewEnabled:
                        break;
                    default:
                        break;
                }
            }
            catch (ExecutionEngineException e)
            {
                Debug.WriteLine("TK:DtmWrapper:NotifyOnStateChanged "
                    + Shared.CommonTools.GetExceptionMessage(e));
            }
            catch (Exception e)
            {
                Debug.WriteLine("TK:DtmWrapper:NotifyOnStateChanged "
                    + Shared.CommonTools.GetExceptionMessage(e));
            }
        }

        #endregion

        #region Tk to FDT Functions 
        /// <summary>
        /// first SaveRequest asked to FDT
        /// second if document has changed : save then
        /// 
        /// </summary>
        public void FunctionAskToSave(DtmFunctions function)
        {
            // Remembers the requesting function before asking the frame to save, so that Save,
            // called back by the frame, can unlock the data set after an upload.
            currentDtmFunctionForSaving = function;
            fdtContainer.SaveRequest(systemTag);
        }

        /// <summary>
        /// Builds the FDT DtmStateTransition buffer with PreviousState and CurrentState holding
        /// lowercase enum names, for example CommunicationSet becomes "communicationset".
        /// </summary>
        private string CreateDtmStateBuffer(DtmState previousState, DtmState newState, string errorMessage)
        {
            StringBuilder stateBuf = new StringBuilder();
            XmlWriter writer = Writing.CreateXmlWriter(true, true, stateBuf);
            KeyValuePair<string, string> fdtXmlns = new KeyValuePair<string, string>("fdt", "x-schema:FDTDataTypesSchema.xml");

            Writing.StartBuffer(writer, "FDT", "x-schema:DTMStateSchema.xml", fdtXmlns);
            writer.WriteStartElement("DtmStateTransition");

            writer.WriteStartElement("PreviousState");
            writer.WriteAttributeString("dtmStateMachine", "x-schema:FDTDataTypesSchema.xml", Enum.GetName(typeof(DtmState), previousState).ToLower());
            writer.WriteEndElement();

            writer.WriteStartElement("CurrentState");
            writer.WriteAttributeString("dtmStateMachine", "x-schema:FDTDataTypesSchema.xml", Enum.GetName(typeof(DtmState), newState).ToLower());
            writer.WriteEndElement();

            // When an error text is given, it must be XML containing a CommunicationError element
            // in the FDT data types namespace; that element is copied into the transition.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                XmlReader innerReader = Reading.CreateXmlReader(errorMessage, true, true, true);
                innerReader.ReadToFollowing("CommunicationError", "x-schema:FDTDataTypesSchema.xml");
                writer.WriteNode(innerReader, false);
            }

            writer.WriteEndElement(); // close DtmStateTransition

            Writing.CloseBuffer(writer);

            return stateBuf.ToString();
        }

        #endregion Tk to FDT Functions

        #region IDtm2 methods

        /// <summary>
        /// True when the (current state, service) pair exists in allowedExtServices.
        /// </summary>
        private bool CanLaunchExternalService(string extService)
        {
            Debug.Assert(currentState != DtmState.Null);

            bool foundExtService = allowedExtServices.ContainsKeys(currentState, extService);

            return foundExtService;
        }

        /// <summary>
        /// True when the (current state, event) pair exists in allowedEvents.
        /// </summary>
        private bool CanThrowEvent(string technoEvent)
        {
            Debug.Assert(currentState != DtmState.Null);
            return allowedEvents.ContainsKeys(currentState, technoEvent);
        }

        /// <summary>
        /// Moves to the state the event table gives; with the table built in InitAllowedEvents
        /// every target equals the current state, so this returns false. An unlisted pair only
        /// writes debug output.
        /// </summary>
        private bool ApplyNewStateFromEvent(string technoEvent)
        {
            bool stateChanged = false;

            Debug.Assert(currentState != DtmState.Null);

            if (allowedEvents.ContainsKeys(currentState, technoEvent))
            {
                DtmState newState = allowedEvents[currentState, technoEvent];
                if (newState != currentState)
                {
                    stateChanged = true;
                    currentState = newState;
                    Debug.Assert(currentState != DtmState.Null);
                }
            }
            else
            {
                Debug.WriteLine(false, "DTMWrapper:ApplyNewStateFromEvent: allowedEvents currentState : %1 not managed".Replace("%1", currentState.ToString()) );
            }

            return stateChanged;
        }

        /// <summary>
        /// Same as ApplyNewStateFromEvent for services; an unlisted pair keeps newState equal to
        /// currentState, so nothing changes.
        /// </summary>
        private bool ApplyNewStateFromExtService(string extService)
        {
            bool stateChanged = false;

            Debug.Assert(currentState != DtmState.Null);

            DtmState newState = currentState;

            if (allowedExtServices.ContainsKeys(currentState, extService))
            {
                newState = allowedExtServices[currentState, extService];
            }

            if (newState != currentState)
            {
                stateChanged = true;
                currentState = newState;
                Debug.Assert(currentState != DtmState.Null);
            }


            return stateChanged;
        }

        /// <summary>
        /// Forwards to the core manager, which reports errors to the frame.
        /// </summary>
        public void NotifyError(ErrorLevel errorLevel, string errorMessage)
        {
            coreManager.NotifyError(errorLevel, errorMessage);
        }

        /// <summary>
        /// Returns the manager registered for the service name, or throws KeyNotFoundException,
        /// which ExecuteExternalService catches.
        /// </summary>
        private FdtDtmInterfaceManager GetExtServiceExecutor(string serviceId)
        {
            FdtDtmInterfaceManager manager = null;
            if (extServiceExecutors.ContainsKey(serviceId))
            {
                manager = extServiceExecutors[serviceId];
            }
            else
            {
                throw new KeyNotFoundException("Cannot find the serviceId '" + serviceId + "'.");
            }
            return manager;
        }

        /// <summary>
        /// Returns the manager registered for the event name; an unregistered name takes the
        /// throwing branch.
        /// </summary>
        private FdtDtmInterfaceManager GetEventExecutor(string eventId)
        {
            FdtDtmInterfaceManager manager;
            if (eventExecutors.ContainsKey(eventId))
            {
                manager = eventExecutors[eventId];
            }
            else
            {
                throw new KeyNotFoundException("Cannot find eventId '" + Enum.GetName(eventId.GetType(), eventId) + "'.");
            }
            return manager;
        }

        #endregion

        #region IDtmChannel implementation

        /// <summary>
        /// Reads userLevel from the FDTUserInformation element, then lets the core manager
        /// configure. When the call is allowed the transition is applied whatever the manager
        /// returns: Running goes to Configured, and a repeated Config in Configured is a self-loop.
        /// </summary>
        public bool Config(string userInfo)
        {
            bool configIsOk = CanLaunchFunction(DtmFunctions.Config);
                        
            if (configIsOk)
            {
                StringReader stringReader = new StringReader(userInfo);
                XmlReader reader = XmlReader.Create(stringReader);

                bool findUserLevel = reader.ReadToFollowing("FDTUserInformation");

                // Without that element userLevel keeps its previous value, which is null on first
                // use, so SetParameters and standard import/export stay refused.
                if(findUserLevel)
                {
                    userLevel = reader.GetAttribute("userLevel");
                }

                configIsOk = coreManager.Config(userInfo);
                ApplyNewStateFromDtmFunction(DtmFunctions.Config);
            }

            return configIsOk;
        }
              

        /// <summary>
        /// Creates the managers; the core manager gets the supported version and software version,
        /// so LoadConfigFile must have run first. The functions, communication and core managers
        /// receive this wrapper; the information manager does not. The routing tables are rebuilt
        /// last because they hold references to these new managers.
        /// </summary>
        private void InstanciateManagers(string systemTag, IFdtContainer container, FdtDtmVersion fdtVersion)
        {
            this.coreManager = new CoreManager(container, systemTag, fdtVersion, filesManager, this);
            coreManager.SetSupportedFdtDtmVersion(GetSupportedFdtDtmVersion());
            coreManager.SetSoftwareVersion(softwareVersion);
            this.functionManager = new FunctionsManager(container, systemTag, fdtVersion, filesManager, this);
            this.communicationManager = new CommunicationManager(container, systemTag, fdtVersion, filesManager, this);
            informationManager = new InformationManager(container, systemTag, fdtVersion, filesManager);

            managers = new List<FdtDtmInterfaceManager>();
            managers.Add(informationManager);
            managers.Add(coreManager);
            managers.Add(functionManager);
            managers.Add(communicationManager);

            InitEventsServiceExecutor();
        }

        /// <summary>
        /// Handler for the architecture layer's ArchitectureUpdated event (PrepareToRelease
        /// detaches it); changes during a load are not reported to the frame.
        /// </summary>
        public void OnArchitectureUpdated()
        {
            if (!this.load)
            {
                this.CallOnParameterChanged();
            }
        }

        /// <summary>
        /// Returns an empty "&lt;FDT/&gt;" document when the current state does not allow
        /// GetFunctions.
        /// </summary>
        public string GetFunctions(string operationState)
        {
            Debug.WriteLine("GetFunctions Thread id = " + Thread.CurrentThread.ManagedThreadId);
            bool getFonctionsIsOk = CanLaunchFunction(DtmFunctions.GetFunctions);
            string fdtFunctionList;
            if (getFonctionsIsOk)
            {
                fdtFunctionList = functionManager.GetFunctions(operationState);
            }
            else
            {
                fdtFunctionList = "<FDT/>";
            }

            return fdtFunctionList;
        }

        /// <summary>
        /// Allowed only in NewEnabled; moves to Running only when the core manager accepts the
        /// device type.
        /// </summary>
        public bool InitNew(string deviceType)
        {
            bool initNewIsOk = CanLaunchFunction(DtmFunctions.InitNew);

            if (initNewIsOk)
            {
                initNewIsOk = coreManager.InitNew(deviceType);

                if (initNewIsOk)
                {
                    // Moves to Running State
                    ApplyNewStateFromDtmFunction(DtmFunctions.InitNew);
                }
            }

            return initNewIsOk;
        }

        /// <summary>
        /// Allowed from Running on; the transitions are all self-loops, so no state change is
        /// applied.
        /// </summary>
        public bool InvokeFunctionRequest(string invokeId, string functionCall)
        {
            bool invokeFunctionRequestIsOk = CanLaunchFunction(DtmFunctions.InvokeFunctionRequest);

            if (invokeFunctionRequestIsOk)
            {
                invokeFunctionRequestIsOk = functionManager.InvokeFunctionRequest(invokeId, functionCall);
            }

            return invokeFunctionRequestIsOk;
        }

        /// <summary>
        /// The state and data-set transitions are applied even when the call was refused or the
        /// core manager failed: from Configured the instance goes to Destroyed and the data set to
        /// Zombie, while a refused state keeps its Null cell and stays unchanged.
        /// </summary>
        public bool PrepareToDelete()
        {
            bool prepareToDeleteIsOk = CanLaunchFunction(DtmFunctions.PrepareToDelete);

            if (prepareToDeleteIsOk)
            {
                prepareToDeleteIsOk = coreManager.PrepareToDelete();
            }

            ApplyNewStateFromDtmFunction(DtmFunctions.PrepareToDelete);
            ApplyNewDataSetStateFromFunction(DtmFunctions.PrepareToDelete);

            return prepareToDeleteIsOk;
        }

        /// <summary>
        /// Under the release lock: asks the frame to save if changes are unsaved, releases and
        /// drops the architecture layer, detaches services and messengers from every manager, then
        /// releases the core manager. The transition to Zombie is applied even when the call was
        /// refused.
        /// </summary>
        public bool PrepareToRelease()
        {
            lock (releaseDTMInProgressLocker)
            {
                bool prepareToReleaseIsOk = CanLaunchFunction(DtmFunctions.PrepareToRelease);

                if (prepareToReleaseIsOk)
                {
                    // Clears the loading flag so no later architecture update is treated as part
                    // of a load.
                    load = false;

                    // SaveBeforeRelease is set by SetParameters and by parameter-change notices in
                    // Transient storage, and cleared by Save.
                    if (coreManager.SaveBeforeRelease)
                    {
                        fdtContainer.SaveRequest(systemTag);
                        Debug.WriteLine("fdt.SaveRequest ...");
                        coreManager.SaveBeforeRelease = false;
                    }

                    archiLayer.PrepareToRelease();
                    // Detaching before dropping the reference stops later architecture updates
                    // from reaching this instance.
                    archiLayer.ArchitectureUpdated -= OnArchitectureUpdated;
                    archiLayer = null;

                    foreach (FdtDtmInterfaceManager manager in managers)
                    {
                        manager.SetIntServicesProvider(null);
                        manager.SetAKMessnger(null);
                    }

                    coreManager.PrepareToRelease();
                }
                ApplyNewStateFromDtmFunction(DtmFunctions.PrepareToRelease);
                return prepareToReleaseIsOk;
            }
        }

        /// <summary>
        /// Allowed only in Online; the state moves to GoingOffline only when the communication
        /// manager succeeds. Exceptions are written to debug output and the flag's value at that
        /// moment is returned.
        /// </summary>
        public bool PrepareToReleaseCommunication()
        {
            Debug.WriteLine("PrepareToReleaseCommunication begin execution.");
            bool prepareToReleaseCommunicationIsOk = CanLaunchFunction(DtmFunctions.PrepareToReleaseCommunication);
            try
            {
                if (prepareToReleaseCommunicationIsOk)
                {
                    isInPrepareToReleaseCommunication = true;
                    prepareToReleaseCommunicationIsOk = communicationManager.PrepareToReleaseCommunication();
                }
                if (prepareToReleaseCommunicationIsOk)
                {
                    ApplyNewStateFromDtmFunction(DtmFunctions.PrepareToReleaseCommunication);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine("DtmWrapper:: PrepareToReleaseCommunication FAILED : " + e.Message);
            }
            Debug.WriteLine("PrepareToReleaseCommunication end execution.");
            return prepareToReleaseCommunicationIsOk;
        }


        public bool IsInPrepareToReleaseCommunication { get { return this.isInPrepareToReleaseCommunication; } }

        public StorageState CurrentStorageState
        {
            get { return currentStorageState; }
            set { currentStorageState = value; }
        }

        public bool HelpFilterSet
        {
            get;
            set;
        }

        /// <summary>
        /// All allowed cells for this function are self-loops, so the state never changes here.
        /// </summary>
        public bool PrivateDialogEnabled(bool enabled)
        {
            bool privateDialogEnabledIsOk = CanLaunchFunction(DtmFunctions.PrivateDialogEnabled);

            if (privateDialogEnabledIsOk)
            {
                privateDialogEnabledIsOk = functionManager.PrivateDialogEnabled(enabled);
            }

            ApplyNewStateFromDtmFunction(DtmFunctions.PrivateDialogEnabled);
            return privateDialogEnabledIsOk;
        }

        /// <summary>
        /// Moves CommunicationSet back to Configured only when the communication manager succeeds.
        /// </summary>
        public bool ReleaseCommunication()
        {
            bool releaseCommunicationIsOk = CanLaunchFunction(DtmFunctions.ReleaseCommunication);

            if (releaseCommunicationIsOk)
            {
                releaseCommunicationIsOk = communicationManager.ReleaseCommunication();
            }

            if (releaseCommunicationIsOk)
            {
                ApplyNewStateFromDtmFunction(DtmFunctions.ReleaseCommunication);
            }

            return releaseCommunicationIsOk;
        }

        /// <summary>
        /// From Configured this leads to CommunicationSet; in CommunicationSet it is a self-loop,
        /// so a new communication object may replace the old one.
        /// </summary>
        public bool SetCommunication(Jigfdt.Fdt100.IFdtCommunication communication)
        {
            bool setCommunicationIsOk = CanLaunchFunction(DtmFunctions.SetCommunication);

            if (setCommunicationIsOk)
            {
                setCommunicationIsOk = communicationManager.SetCommunication(communication);

                Trace.WriteLine("SC SetCommunication called and its result is " + setCommunicationIsOk);

            }

            if (setCommunicationIsOk)
            {
                ApplyNewStateFromDtmFunction(DtmFunctions.SetCommunication);
            }

            return setCommunicationIsOk;
        }

        /// <summary>
        /// Sets translating around the core manager call so parameter-change notifications are
        /// deferred rather than sent during re-translation; afterwards, a persisted instance hands
        /// its saved data back to the architecture layer so it is rebuilt in the new language.
        /// </summary>
        public bool SetLanguage(int languageId)
        {
            bool setLanguageIsOk = CanLaunchFunction(DtmFunctions.SetLanguage);

            if (setLanguageIsOk)
            {
                translating = true;
                setLanguageIsOk = coreManager.SetLanguage(languageId);
                translating = false;

                // reload the data with the new language
                if (isLoaded)
                {
                    archiLayer.SetDataToLoad(dataToLoad);
                }
                // Cleared so later architecture updates are reported to the frame again.
                load = false;

            }
            else
            {
                Debug.WriteLine("DtmWrapper:SetLanguage refused in the current state : " + currentState);
            }

            return setLanguageIsOk;
        }

        #endregion

        #region IDtmActiveXInformation implementation

        private FdtDtmVersion GetFdtVersionFromDTMEnvironmentSchema(string frameInfo)
        {
            XmlReader reader = Shared.CommonTools.CreateXmlReader(true, frameInfo, true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath, "./Schemas/Interface_FDT_DTM/FdtDtmSpecification/DTMEnvironmentSchema.xsd"));

            int major = 0;
            int minor = 0;
            int release = 0;
            int build = 0;

            bool find = reader.ReadToFollowing("fdtvers:FDTVersion");

            if (find)
            {
                major = int.Parse(reader.GetAttribute("major"));
                minor = int.Parse(reader.GetAttribute("minor"));
                release = int.Parse(reader.GetAttribute("release"));
                build = int.Parse(reader.GetAttribute("build"));
            }

            return new FdtDtmVersion(major, minor, release, build);
        }

        /// <summary>
        /// Forwards the label to the functions manager; the transitions applied afterwards are
        /// self-loops or Null, so the state does not change.
        /// </summary>
        public bool SetSystemGuiLabel(string systemGuiLabel)
        {
            bool setSystemGuiLabelIsOk = CanLaunchFunction(DtmFunctions.SetSystemGuiLabel);

            if (setSystemGuiLabelIsOk)
            {
                setSystemGuiLabelIsOk = functionManager.SetSystemGuiLabel(systemGuiLabel);
            }

            ApplyNewStateFromDtmFunction(DtmFunctions.SetSystemGuiLabel);

            return setSystemGuiLabelIsOk;
        }

        /// <summary>
        /// Decodes the function call, asks the functions manager to load the screen for its
        /// functionId and returns the subclass's ActiveX GUID only when it loaded; otherwise an
        /// empty string.
        /// </summary>
        public string GetActiveXGuid(string functionCall)
        {
            string activeXGuid = string.Empty;

            bool getActiveXGuidIsOk = CanLaunchFunction(DtmFunctions.GetActiveXGuid);

            if (getActiveXGuidIsOk)
            {
                HMIFunctionCall hMIFunCall = DecodeFunctionCall(functionCall);
                bool loaded = functionManager.LoadUseOfScreen(hMIFunCall.functionId);

                if (loaded)
                {
                    activeXGuid = GetActiveXGuid();
                }
                else
                {
                    Debug.WriteLine(activeXGuid, "GetActiveXGuid  not found => SartApplication should be call for the functionId " + functionCall);
                }

            }

            return activeXGuid;
        }

        /// <summary>
        /// Like GetActiveXGuid, but also measures the load time and copies the screen size reported
        /// by the functions manager into HMIActiveX.height and width. Returns an empty string when
        /// refused or not loaded.
        /// </summary>
        public string GetActiveXProgId(string functionCall)
        {
            DateTime start = DateTime.Now;
            string activeXProgId = string.Empty;
            bool getActiveXProgIdIsOk = CanLaunchFunction(DtmFunctions.GetActiveXProgId);

            if (getActiveXProgIdIsOk)
            {
                HMIFunctionCall hMIFunCall = DecodeFunctionCall(functionCall);
                Size size;
                bool loaded = functionManager.LoadUseOfScreen(hMIFunCall.functionId, out size);

                if(loaded)
                {
                    activeXProgId = GetActiveXProgId();
                }

                DateTime end = DateTime.Now;
                TimeSpan duration = end - start;

                Debug.WriteLine("load panel ; Duration :;" + duration.TotalSeconds);
                HMIActiveX.height = size.Height;
                HMIActiveX.width = size.Width;
            }
            return activeXProgId;
        }

        /// <summary>
        /// Takes the functionId and operationPhase attributes, each in its own namespace, from the
        /// first FDTFunctionCall element after schema validation; either is null when absent, and
        /// both are null when the element is missing.
        /// </summary>
        public HMIFunctionCall DecodeFunctionCall(string fdtFunctionCall)
        {
            XmlReader reader = Shared.CommonTools.CreateXmlReader(true, fdtFunctionCall, true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath, "./Schemas/Interface_FDT_DTM/FdtDtmSpecification/DTMFunctionCallSchema.xsd"));

            string functionId = null;
            string operationPhase = null;

            while (reader.Read())
            {
                string name = reader.Name;

                if (name == "FDTFunctionCall")
                {
                    functionId = reader.GetAttribute("functionId", "x-schema:DTMFunctionsSchema.xml");
                    operationPhase = reader.GetAttribute("operationPhase", "x-schema:FDTOperationPhaseSchema.xml");
                    break;
                }
            }

            return new HMIFunctionCall(functionId, operationPhase);
        }

        #endregion

        #region IDtmDocumentation implementation

        /// <summary>
        /// Uses the information manager's DTM id as the documentation title, with a fixed title
        /// when that id is null; returns an empty string when the state refuses the call.
        /// </summary>
        public string GetDocumentation(string functionCall)
        {
            bool getDocumentationIsOk = CanLaunchFunction(DtmFunctions.GetDocumentation);

            string doc;

            if (getDocumentationIsOk)
            {
                string title = GetDtmID();

                if (title == null)
                {
                    title = "My title";
                }

                doc = coreManager.GetDocumentation(title);
            }
            else
            {
                doc = string.Empty;
            }

            Debug.WriteLine("GetDocumentation returned value = " + doc);

            return doc;
        }

        /// <summary>
        /// Returns the core manager's information document, or an empty string when the state
        /// refuses the call.
        /// </summary>
        public string GetInformation()
        {
            bool getInformationIsOk = CanLaunchFunction(DtmFunctions.GetInformation);

            string doc;

            if (getInformationIsOk)
            {
                doc = coreManager.GetInformation();
            }
            else
            {
                doc = string.Empty;
            }

            Debug.WriteLine("GetInformation : " + doc);

            return doc;
        }

        /// <summary>
        /// Asks the communication manager only when the state table allows this function; otherwise
        /// returns an empty string.
        /// </summary>
        public string GetDeviceIdentificationInformation(string request, string protocolId)
        {
            bool getDeviceIdentificationInfoIsOK = CanLaunchFunction(DtmFunctions.GetDeviceIdentificationInformation);

            string identification;
            if (getDeviceIdentificationInfoIsOK)
            {
                identification = communicationManager.GetDeviceIdentificationInformation(request, protocolId);

            }
            else
            {
                identification = string.Empty;
            }

            Debug.WriteLine("TK trace : GetDeviceIdentificationInformation = '" + identification + "'");

            return identification;
        }

        #endregion

        #region IPersistStreamInit implementation

        /// <summary>
        /// Reports a constant class id to the persistence caller.
        /// </summary>
        public void GetClassID(out Guid pClassID)
        {
            pClassID = new Guid("3f360919-92e6-4601-9223-d29c26683124");
        }

        /// <summary>
        /// COM-level initialization for a new instance: creates the files manager first, even when
        /// the transition is refused, defaulting the archive list to a false flag and "data.zip".
        /// From Up or Zombie the state moves to NewCreated.
        /// </summary>
        public void InitNew()
        {
            string appId = GetAppId();
            object[] archiveList = GetArchiveList();

            if (archiveList == null)
            {
                archiveList = new object[2];

                archiveList[0] = false;
                archiveList[1] = "data.zip";
            }

            filesManager = new CommonTools.IO.FilesManager(appId, archiveList);

            bool initNewIsOk = CanLaunchFunction(DtmFunctions.ComInitNew);

            if(initNewIsOk)
            {
                isLoaded = false;
                ApplyNewStateFromDtmFunction(DtmFunctions.ComInitNew);
            }
        }

        /// <summary>
        /// Creates the files manager, reads the saved configuration string and keeps it in
        /// dataToLoad for later use. The state goes to ExistingCreated and the data set to
        /// AllDataLoaded, storage becomes Persistent, and load stays true until SetLanguage or
        /// PrepareToRelease clears it.
        /// </summary>
        public void Load(UCOMIPropertyBag pPropBag, UCOMIErrorLog pErrorLog)
        {
            load = true;
            object val = null;
            string appId = GetAppId();
            object[] archiveList = GetArchiveList();

            filesManager = new CommonTools.IO.FilesManager(appId, archiveList);

            bool loadIsOk = CanLaunchFunction(DtmFunctions.ComLoad);
            if (loadIsOk)
            {
                pPropBag.Read(_SAVED_DATA_NAME, out val, pErrorLog);

                // A missing or non-string value is reported as a critical error, and isLoaded
                // stays false.
                if (val != null && val.GetType() == typeof(string))
                {
                    dataToLoad = (string)val;
                    isLoaded = true;
                }
                else
                {
                    CoreManager._ThrowError(TechnoErrorLevel._CRITICAL, "Unable to get saved data.");
                }

                ApplyNewStateFromDtmFunction(DtmFunctions.ComLoad);
                ApplyNewDataSetStateFromFunction(DtmFunctions.ComLoad);
                CurrentStorageState = StorageState.Persistent;
            }
        }
        /// <summary>
        /// Allowed from Configured on. Writes the architecture layer's serialized data under the
        /// same key Load reads, marks storage Persistent and clears SaveBeforeRelease so
        /// PrepareToRelease will not ask for another save.
        /// </summary>
        public void Save(UCOMIPropertyBag pPropBag, bool fClearDirty, bool fSaveAllProperties)
        {
            bool saveIsOk = CanLaunchFunction(DtmFunctions.ComSave);
            if (saveIsOk)
            {
                Debug.WriteLine("GetDataToSave ...");
                object serialisation = archiLayer.GetDataToSave();

                pPropBag.Write(_SAVED_DATA_NAME, ref serialisation);
                ApplyNewStateFromDtmFunction(DtmFunctions.ComSave);
                CurrentStorageState = StorageState.Persistent;
                coreManager.SaveBeforeRelease = false;

                // After a save requested by an upload, the frame's data-set lock is released and
                // the marker reset so later saves do not unlock again.
                if (currentDtmFunctionForSaving == DtmFunctions.UploadRequest)
                {
                    fdtContainer.UnlockDataSet(systemTag);
                    currentDtmFunctionForSaving = DtmFunctions.NoDtmFunction;
                }
            }
        }
        #endregion

        #region IDtmEvents interface

        /// <summary>
        /// Finds the executor first: an unknown service id is reported and returns an empty string
        /// before any state check. A known id runs only when the state table allows it, and the
        /// service-driven transition is applied after execution.
        /// </summary>
        public string ExecuteExternalService(string serviceId, string arguments)
        {
            FdtDtmInterfaceManager serviceExecutor = null;

            try
            {
                serviceExecutor = GetExtServiceExecutor(serviceId);
            }
            catch (KeyNotFoundException)
            {
                CoreManager._ThrowError(TechnoErrorLevel._ERROR, "Cannot get serviceExecutor for'" + serviceId + "' in the current state.");
                return "";
            }
            string res;
            try
            {
                bool launchIsOk = CanLaunchExternalService(serviceId);

                if (launchIsOk)
                {
                    res = serviceExecutor.ExecuteExternalService(serviceId, arguments);
                    ApplyNewStateFromExtService(serviceId);
                }
                else
                {
                    CoreManager._ThrowError(TechnoErrorLevel._ERROR, "Cannot launch service'" + serviceId + "' in the current state.");
                    res = "";
                }
            }
            catch (IndexOutOfRangeException)
            {
                res = "";
                CoreManager._ThrowError(TechnoErrorLevel._ERROR, "Cannot get the service or the service executor.");
            }
            return res;
        }

        /// <summary>
        /// Checks the state permission first, then routes the event to its manager and applies the
        /// event transition. Example: OnProgress in Running is not in the table, so it is reported
        /// as an error and not routed.
        /// </summary>
        public void OnEvent(string eventId, string eventsArgs)
        {
            try
            {
                FdtDtmInterfaceManager eventExecutor;
                bool launchIsOk = CanThrowEvent(eventId);
                if (launchIsOk)
                {
                    eventExecutor = GetEventExecutor(eventId);
                    eventExecutor.OnEvent(eventId, eventsArgs);
                    ApplyNewStateFromEvent(eventId);
                }
                else
                {
                    CoreManager._ThrowError(TechnoErrorLevel._ERROR, "Cannot throw event :'" + eventId + "'");
                }
            }
            catch (KeyNotFoundException)
            {
                CoreManager._ThrowError(TechnoErrorLevel._ERROR, "The event '" + Enum.GetName(eventId.GetType(), eventId) + "' is not supported.");
            }
        }

        #endregion

        #region ICetCore implementation

        /// <summary>
        /// Registers the frame callback with the information manager and returns its result code;
        /// the PropertyList read that follows does not affect the returned value.
        /// </summary>
        public int SetFrameCallback(string DtmID, ICetFrame frameCallback)
        {
            int frameCallbackReturn = informationManager.SetFrameCallback(DtmID, frameCallback);

            string propertyValue;
            informationManager.GetProperty("PropertyList", out propertyValue);

            return frameCallbackReturn;
        }

        /// <summary>
        /// Delegates to the information manager; GetDocumentation relies on this for its title.
        /// </summary>
        public string GetDtmID()
        {
            return informationManager.GetDtmID();
        }

        public ICetFrame GetCetFrame()
        {
            return informationManager.GetCetFrame();
        }

        #endregion

        #region ICetPropertyServer implementation

        /// <summary>
        /// CET property reads, subscriptions and events are all passed straight to the information
        /// manager.
        /// </summary>
        public int GetProperty(string propID, out string value)
        {
            return informationManager.GetProperty(propID, out value);
        }

        #endregion

        #region ICetEventalbe implementation

        public int Subscribe(string targetID, string propID, ICetEventable target)
        {
            return informationManager.Subscribe(targetID, propID, target);
        }

        public int Unsubscribe(string targetID, string propID)
        {
            return informationManager.Unsubscribe(targetID, propID);
        }

        public int Event(string sourceID, string eventID, string value)
        {
            return informationManager.Event(sourceID, eventID, value);
        }

        #endregion

        /// <summary>
        /// The functions manager also serves as the screen provider.
        /// </summary>
        public IScreenProvider GetScreenProvider()
        {
            return functionManager;
        }

        public CommonTools.IO.IFilesManager GetFilesManager()
        {
            return this.filesManager;
        }



        #region IDtmChannel members

        /// <summary>
        /// Returns null when the state does not allow GetChannels, for example before NewEnabled.
        /// </summary>
        public IFdtChannelCollection GetChannels()
        {
            Debug.WriteLine("----###### GetChannels called.");
            bool loadIsOk = CanLaunchFunction(DtmFunctions.GetChannels);
            IFdtChannelCollection channelList = null;
            if (loadIsOk)
            {
                channelList = communicationManager.GetChannels();
            }
            return channelList;
        }

        #endregion

        public void OnChildParameterChanged(string systemTag)
        {
        }

        public void OnParameterChanged(string systemTag, string parameter)
        {
        }

        /// <summary>
        /// The frame's lock and unlock only toggle the flag exposed by DataSetLockedByFdt.
        /// </summary>
        public void OnLockDataSet(string systemTag, string userName)
        {
            dataSetLockedByFdt = true;
        }

        /// <summary>
        /// Unlock is accepted unconditionally.
        /// </summary>
        public bool OnUnlockDataSet(string systemTag, string userName)
        {
            dataSetLockedByFdt = false;
            return true;
        }

        #region IDtmOnlineParameter

        /// <summary>
        /// A call refused by the state table is also reported to the frame as a fatal error.
        /// </summary>
        public bool CancelAction(string invokeId)
        {
            bool cancelActionIsOk = false;

            bool actionIsOk = CanLaunchFunction(DtmFunctions.CancelAction);

            if (actionIsOk)
            {
                cancelActionIsOk = false;
            }
            else
            {
                coreManager.NotifyError(ErrorLevel.FatalError, "CancelAction not allowed, CurrentState :" + currentState);
            }

            return cancelActionIsOk;
        }

        /// <summary>
        /// Allowed in Online, GoingOnline and CommunicationSet; a refused call is reported to the
        /// frame as a fatal error and returns false.
        /// </summary>
        public bool DownloadRequest(string invokeId, string parameterPath)
        {
            bool actionIsOk = false;
            bool downloadIsOk = CanLaunchFunction(DtmFunctions.DownloadRequest);

            if (downloadIsOk)
            {
                actionIsOk = communicationManager.DownloadRequest(invokeId, parameterPath);
            }
            else
            {
                coreManager.NotifyError(ErrorLevel.FatalError, "Download not allowed, CurrentState :" + currentState);
            }

            return actionIsOk;
        }

        /// <summary>
        /// Unlike DownloadRequest, a refused upload returns false without reporting an error.
        /// </summary>
        public bool UploadRequest(string invokeId, string parameterPath)
        {
            Debug.WriteLine("TK trace : Upload request called : invokeId = '" + invokeId + "', param = '" + parameterPath + "'");
            bool actionIsOk = false;
            bool uploadIsOk = CanLaunchFunction(DtmFunctions.UploadRequest);

            if (uploadIsOk)
            {
                actionIsOk = communicationManager.UploadRequest(invokeId, parameterPath);
            }

            return actionIsOk;
        }

        /// <summary>
        /// Builds the FDT parameter document: dataSetState and storageState attributes, then the
        /// core manager's parameters, then the connection information the communication manager
        /// adds for the path the core manager returns. Example: ValidModified data in Transient
        /// storage gives "validModified" and "transient". The result is cached; any exception
        /// returns the last cached buffer (empty before the first success), and the finally block
        /// always clears the freeze flag.
        /// </summary>
        public string GetParameters(string parameterPath)
        {
            try
            {
                bool getParamIsOk = CanLaunchFunction(DtmFunctions.GetParameters);

                if (getParamIsOk)
                {
                    // if getparam called while an OnParameterChanged Event is processed, the event is canceled
                    freezeOnParameterChangedEvent = true;
                    Debug.WriteLine("GetParameters called and launched");
                    KeyValuePair<string, string> fdtXmlns = new KeyValuePair<string, string>("fdt", "x-schema:FDTDataTypesSchema.xml");
                    string result = "";
                    StringBuilder buffer = new StringBuilder(result);
                    XmlWriter writer = Writing.CreateXmlWriter(true, buffer);

                    Writing.StartBuffer(writer, "FDT", "x-schema:DTMParameterSchema.xml", fdtXmlns);

                    //Add DataSetState and StorageState as attributes

                    writer.WriteAttributeString("dataSetState", "x-schema:FDTDataTypesSchema.xml", dataSetStateToString[currentDataSetState]);
                    writer.WriteAttributeString("storageState", "x-schema:FDTDataTypesSchema.xml", storageStateToString[CurrentStorageState]);


                    string parameterPath2;
                    // The core manager writes the parameter body and returns the parameter path
                    // that the communication manager needs.
                    parameterPath2 = coreManager.AppendParametersBuffer(writer);
                    communicationManager.AppendNeededConnectionInfo(writer, parameterPath2);

                    Writing.CloseBuffer(writer);
                    Debug.WriteLine("GetParameters finished");
                    freezeOnParameterChangedEvent = false;
                    lastGetParametersChangedSent = buffer.ToString();

                    return lastGetParametersChangedSent;
                }
                else
                {
                    Debug.WriteLine("GetParameters can NOT be launched: returns empty String");
                    return string.Empty;
                }
            }
            catch (Exception)
            {
                Debug.WriteLine("Error has occured on GetParameters : returns the last buffer");
                return lastGetParametersChangedSent;
            }
            finally
            {
                freezeOnParameterChangedEvent = false;
            }
        }

        /// <summary>
        /// Applies the document only when the state allows it and a non-observer user level is
        /// known; after a call to the communication manager the data-set state, Transient storage
        /// and SaveBeforeRelease are updated whatever the manager returned. Example: with userLevel
        /// "observer" nothing is applied, actionIsOk stays false and the frame gets an error
        /// message.
        /// </summary>
        public bool SetParameters(string parameterPath, string fdtXmlDocument)
        {
            bool actionIsOk = false;

            if (CanLaunchFunction(DtmFunctions.SetParameters))
            {
                if (userLevel != null
                    && userLevel != USER_LEVEL_OBSERVER)
                {
                    Debug.Assert(currentState != DtmState.Null);

                    Debug.WriteLine("Set Parameters called with paramPath = : '" + parameterPath + "',  doc = " + fdtXmlDocument);
                    actionIsOk = communicationManager.SetParameters(fdtXmlDocument);
                    ApplyNewDataSetStateFromFunction(DtmFunctions.SetParameters);
                    CurrentStorageState = StorageState.Transient;
                    coreManager.SaveBeforeRelease = true;
                }


                // Reached also when the user level refused the change, so the frame gets the same
                // message in that case; a refused state returns false without a message.
                if (!actionIsOk)
                {
                    try
                    {
                        dtmEvents.OnErrorMessage(systemTag, "SetParameters : argument buffer is not valid.");
                    }
                    catch (ExecutionEngineException e)
                    {
                        Debug.WriteLine("TK:DtmWrapper:SetParameters "
                        + Shared.CommonTools.GetExceptionMessage(e));
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine("TK:DtmWrapper:SetParameters "
                            + Shared.CommonTools.GetExceptionMessage(e));
                    }
                }
            }


            return actionIsOk;
        }

        public bool Verify()
        {
            return true;
        }

        #endregion

        #region IDtmDiagnosis members

        /// <summary>
        /// Offline comparison calls go straight to the core manager.
        /// </summary>
        public bool InitCompare(string toCompareSystemTag)
        {
            return coreManager.InitCompare(toCompareSystemTag);
        }

        public bool ReleaseCompare()
        {
            return coreManager.ReleaseCompare();
        }

        /// <summary>
        /// Implemented explicitly because IDtmOnlineDiagnosis also declares a parameterless
        /// Compare, returning string; the public Compare below serves that interface.
        /// </summary>
        bool IDtmDiagnosis.Compare()
        {
            return this.coreManager.Compare();
        }

        #endregion

        #region IDtmOnlineDiagnosis 

        /// <summary>
        /// Online comparison, returning the communication manager's result document.
        /// </summary>
        public string Compare()
        {
            return this.communicationManager.OnlineCompare();
        }

        public string GetDeviceStatus()
        {
            return "";
        }

        #endregion

        #region IDtmImportExport implementation

        /// <summary>
        /// Picks the format: the default, replaced by the value configured for the frame's domain
        /// when a domain id exists, and back to the default when that value is null or empty. Only
        /// for "Import" does the core manager read the stream, which may change format through the
        /// ref parameter; for export the returned string is empty.
        /// </summary>
        private string GetImportExportFormat(UCOMIStream stream, string operationType, ref string format)
        {
            string dataImported = string.Empty;
     
            format = DEFAULT_IMPORT_EXPORT_FORMAT;

            string domainId = informationManager.GetFdtDomainId();

            if(!string.IsNullOrEmpty(domainId))
            {
                format = informationManager.GetRemoteInformation(domainId, IMPORT_EXPORT_FORMAT);
            }

            if(string.IsNullOrEmpty(format))
            {
                format = DEFAULT_IMPORT_EXPORT_FORMAT;
            }

            if(operationType == "Import")
            {
                dataImported = coreManager.GetImportFormat(stream, ref format);
            }
            return dataImported;
        }

        /// <summary>
        /// A null stream returns false without touching anything; otherwise the default format goes
        /// to the standard import, any other to the core manager.
        /// </summary>
        public bool Import(UCOMIStream stream)
        {
            bool importIsOk = false;

            if(stream != null)
            {
                string format = null;
                string importedData = GetImportExportFormat(stream, "Import", ref format);

                if(format == DEFAULT_IMPORT_EXPORT_FORMAT)
                {
                    importIsOk = ImportStd(format, importedData);
                }
                else
                {
                    importIsOk = ImportCustom(format, importedData);
                }
            }

            return importIsOk;
        }

        /// <summary>
        /// Uses the ComSave permission as its state gate, needs a non-observer user, and imports
        /// only into an instance not loaded from persistence; the result is the architecture
        /// layer's answer.
        /// </summary>
        private bool ImportStd(string fileFormat, string importedData)
        {
            bool begin = false;
            bool actionIsOk = CanLaunchFunction(DtmFunctions.ComSave);

            if (userLevel != null
                && userLevel != USER_LEVEL_OBSERVER)
            {
                if (actionIsOk)
                {
                    if (!isLoaded)
                    {
                        begin = archiLayer.SetDataToLoad(importedData);
                    }
                }
            }
            return begin;
        }

        /// <summary>
        /// Non-default formats are handled entirely by the core manager.
        /// </summary>
        private bool ImportCustom(string fileFormat, string dataToImport)
        {
            return coreManager.Import(dataToImport, fileFormat);
        }

        /// <summary>
        /// A null stream returns false; the format decides between the standard export and the core
        /// manager's custom export.
        /// </summary>
        public bool Export(UCOMIStream stream)
        {
            bool exportIsOk = false;

            if(stream != null)
            {
                string format = null;
                GetImportExportFormat(stream, "Export", ref format);

                if(format == DEFAULT_IMPORT_EXPORT_FORMAT)
                {
                    exportIsOk = ExportStd(stream);
                }
                else
                {
                    exportIsOk = ExportCustom(format, stream);
                }
            }

            return exportIsOk;
        }
        /// <summary>
        /// Same state and user-level gates as ImportStd; writes the architecture layer's data as
        /// UTF-8 bytes.
        /// </summary>
        private bool ExportStd(UCOMIStream stream)
        {

            bool exportIsOk = false;
            bool actionIsOk = CanLaunchFunction(DtmFunctions.ComSave);


            if (userLevel != null
                && userLevel != USER_LEVEL_OBSERVER)
            {
                if (actionIsOk)
                {
                    string exportedString = archiLayer.GetDataToSave();
                    byte[] bArray = System.Text.Encoding.UTF8.GetBytes(exportedString);
                    // IntPtr.Zero means the number of bytes written is not returned.
                    stream.Write(bArray, bArray.Length, IntPtr.Zero);
                    exportIsOk = true;
                }
            }

            return exportIsOk;
        }

        private bool ExportCustom(string fileFormat, UCOMIStream stream)
        {
             return coreManager.Export(stream, fileFormat);

        }

        #endregion

        #region IDtmApplication implementation
        /// <summary>
        /// Succeeds whenever the text contains an FDTFunctionCall element, whatever the functions
        /// manager does with it; text that is not well-formed XML makes the reader throw.
        /// </summary>
        public bool StartApplication(string invokeId, string functionCall, string windowTitle)
        {
            bool startApplicationIsOk = false;

            StringReader stringReader = new StringReader(functionCall);
            XmlReader reader = XmlReader.Create(stringReader);

            if (reader.ReadToFollowing("FDTFunctionCall"))
            {
                startApplicationIsOk = true;
                functionManager.StartApplication(invokeId, functionCall, windowTitle);
            }


            return startApplicationIsOk;
        }

        public bool ExitApplication(string invokeId)
        {
            return functionManager.ExitApplication(invokeId);
        }

        /// <summary>
        /// Cancel is acknowledged without any action.
        /// </summary>
        public bool CancelRequest(string invokeId)
        {
            return true;
        }

        #endregion


        #region IDtmSingleDeviceDataAccess, IDtmSingleInstanceDataAccess 
        /// <summary>
        /// Answers on a new thread with an empty item list; the container must implement
        /// IDtmSingleDeviceDataAccessEvents for the response to be delivered.
        /// </summary>
        public void ItemListRequest(string invokeId)
        {
            Thread notification = new Thread(ItemListResponse);

            notification.Start(invokeId);

            Debug.WriteLine("IDtmSingleDeviceDataAccess.ItemListRequest called.");

        }

        private void ItemListResponse(object invokeId)
        {
            Debug.WriteLine("IDtmSingleInstanceDataAccess.ItemListResponse called.");
            ((IDtmSingleDeviceDataAccessEvents)this.fdtContainer).OnItemListResponse((string)invokeId, "<FDT xmlns=\"x-schema:DTMItemListSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><DtmItemInfoList/></FDT>");
        }

        /// <summary>
        /// Read and write requests only write debug output; no response is sent.
        /// </summary>
        public void ReadRequest(string invokeId, string itemSelectionList)
        {
            Debug.WriteLine("IDtmSingleDeviceDataAccess.ReadRequest should never been called.");
        }

        public void WriteRequest(string invokeId, string itemList)
        {
            Debug.WriteLine("IDtmSingleDeviceDataAccess.WriteRequest called.");
        }

        #endregion

        #region IDtmSingleDeviceDataAccess members

        /// <summary>
        /// Starts from an empty item list document and replaces it with the first element of the
        /// ManageItemListService "Get" result when there is one; a first element that is not a
        /// string gives null.
        /// </summary>
        public string GetItemList()
        {
            Trace.Write("IDtmSingleInstanceDataAccess:: GetItemList() called");
            string itemListString = "<FDT xmlns=\"x-schema:DTMItemListSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><DtmItemInfoList/></FDT>";
            Trace.WriteLine("IDtmSingleInstanceDataAccess.GetItemList called.");

            object[] resValue = servicesProvider.ExecuteInternalService("ManageItemListService", new object[] { "Get" });

            if(resValue != null && resValue.Length > 0)
            {
                itemListString = resValue[0] as string;
                Trace.Write("IDtmSingleInstanceDataAccess:: GetItemList() Return ItemList: " + itemListString);
            }

            return itemListString;
        }
        /// <summary>
        /// Forwards the selection to ManageItemListService with "Read"; an empty string is returned
        /// when the service gives no result.
        /// </summary>
        public string Read(string itemSelectionList)
        {
            Trace.WriteLine("IDtmSingleInstanceDataAccess::Read : itemSelectionList: " + itemSelectionList);
            string readString = string.Empty;

            object[] resValue = servicesProvider.ExecuteInternalService("ManageItemListService", "Read", itemSelectionList);

            if(resValue != null && resValue.Length > 0)
            {
                readString = resValue[0] as string;
                Trace.WriteLine("IDtmSingleInstanceDataAccess::Read :Return value: " + readString);
            }

            return readString;
        }
        
        /// <summary>
        /// Forwards the item list to ManageItemListService with "Write"; an empty string is
        /// returned when the service gives no result.
        /// </summary>
        public string Write(string itemList)
        {
            Trace.Write("IDtmSingleInstanceDataAccess:Write : ItemList:" + itemList);
            string value = string.Empty;

            object[] resValue = servicesProvider.ExecuteInternalService("ManageItemListService", "Write", itemList);

            if (resValue != null && resValue.Length > 0)
            {
                value = resValue[0] as string;
            }

            return value;
        }

        #endregion

        #region OnParameterChanged

        /// <summary>
        /// Sends a parameter-change notice when one was deferred or when the core manager still has
        /// unsaved changes, then clears the deferred flag.
        /// </summary>
        public void FlushOnParameterChanged()
        {
            if (pendingOnParameterChanged || coreManager.SaveBeforeRelease)
            {
                CallOnParameterChanged();
                pendingOnParameterChanged = false;
            }
            
        }

        /// <summary>
        /// Each call starts its own thread without a parameter, so the thread receives a null path;
        /// while uploading or translating, the notice is only marked pending for
        /// FlushOnParameterChanged.
        /// </summary>
        public void CallOnParameterChanged()
        {
            if (!uploading && !translating)
            {
                Thread t = new Thread(OnParameterChanged);

                t.Name = "OnParameterChanged";

                t.Start();
            }
            else
            {
                this.pendingOnParameterChanged = true;
            }
        }

        /// <summary>
        /// Thread body: drops the notice while GetParameters runs, checks that the current state
        /// accepts OnParameterChanged, then notifies the frame under the sync lock with an empty
        /// parameter string.
        /// </summary>
        private void OnParameterChanged(object parameterPath)
        {
            if (freezeOnParameterChangedEvent)
            {
                Debug.WriteLine("OnParameterChanged not called as there is a running GetParameters");
            }
            else
            {
                if (CanThrowEvent("OnParameterChanged"))
                {
                    try
                    {
                        lock (paramChangedNotifySyncObject)
                        {
                            Debug.WriteLine("TK:DtmWrapper:OnParameterChanged 1" + parameterPath);
                            dtmEvents.OnParameterChanged(systemTag, string.Empty);
                            // Changes to unsaved (transient) data mark the instance so
                            // PrepareToRelease asks the frame to save.
                            if (CurrentStorageState == StorageState.Transient)
                            {
                                coreManager.SaveBeforeRelease = true;
                            }
                        }
                    }
                    catch (ExecutionEngineException e)
                    {
                        Debug.WriteLine("TK:DtmWrapper:OnParameterChanged 2" +
                            Shared.CommonTools.GetExceptionMessage(e));
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine("TK:DtmWrapper:OnParameterChanged 3" +
                            Shared.CommonTools.GetExceptionMessage(e));
                    }
                }
                else
                {
                    Debug.WriteLine("OnParameterChanged ignored: Unauthorized according to DTMState :" + this.currentState.ToString());
                }
            }
        }
        #endregion


        #region ParameterVerification

        /// <summary>
        /// Returns the instance data provided by the GetInstanceData internal service.
        /// </summary>
        public string GetDataToCompare()
        {
            return servicesProvider.ExecuteInternalService("GetInstanceData", "");
        }

        /// <summary>
        /// Parses the CompareInstanceData service result as a boolean, ignoring case; a null or
        /// unparseable result gives false.
        /// </summary>
        public bool CompareData(string dataToCompare)
        {
            bool comparison = false;
            string result = servicesProvider.ExecuteInternalService("CompareInstanceData", "");
            if (result != null)
            {
                bool.TryParse(result, out comparison);
            }
            return comparison;
        }
        #endregion

        #region IFdtCommunicationEvents members
        //not used
        public void OnAbort(string communicationReference)
        {
        }

        public void OnConnectResponse(string invokeId, string response)
        {
        }

        public void OnDisconnectResponse(string invokeId, string response)
        {
        }

        public void OnTransactionResponse(string invokeId, string response)
        {
        }

        #endregion

        #region IDtmUiMessaging

        /// <summary>
        /// Converts each COM request into a kernel request message and sends them all in one batch;
        /// completion is reported to the UI subscribers only when callbackSendCompleteIsNeeded is
        /// true. asyncState is passed through and must be a string for that report.
        /// </summary>
        public IAsyncResult BeginSendMessages(UiComRequestMessage[] comRequests, ProgressCallback progress, bool callbackSendCompleteIsNeeded, object asyncState)
        {
            UiRequestMessage[] requests = new UiRequestMessage[comRequests.Length];
            AsyncCallback uiComMsgAsyncCallback = null;

            if (callbackSendCompleteIsNeeded)
            {
                uiComMsgAsyncCallback = new AsyncCallback(NotifyWhenAsyncMessageExecutionFinish);
            }

            for (ushort iRequest = 0; iRequest < requests.Length; iRequest++)
            {
                requests[iRequest] = (UiRequestMessage)comRequests[iRequest].Deserialize();
            }

            return uiMessenger.BeginSendMessages(requests, uiComMsgAsyncCallback, asyncState);
        }

        public void CancelSendMessages(IAsyncResult asyncResult)
        {
            uiMessenger.CancelSendMessages(asyncResult);
        }

        /// <summary>
        /// A null response array becomes an empty array, so callers never receive null; otherwise
        /// each kernel response is wrapped for COM.
        /// </summary>
        public void EndSendMessages(IAsyncResult asyncResult, out IUIComMessage[] pComResponses)
        {
            UiResponseMessage[] responses = uiMessenger.EndSendMessages(asyncResult);

            if (responses == null)
            {
                pComResponses = new UiComResponseMessage[0];
                return;
            }

            pComResponses = new UiComResponseMessage[responses.Length];

            for (ushort iRes = 0; iRes < responses.Length; iRes++)
            {
                pComResponses[iRes] = new UiComResponseMessage(responses[iRes]);
            }
        }

        /// <summary>
        /// A second registration with an Id already present is ignored, so the first callback
        /// object keeps that Id.
        /// </summary>
        public void RegisterUICallbackMessaging(IDtmUICallbackMessaging callbackMessaging)
        {
            lock (listLockObj)
            {
                if (!uiCallbackMessengerList.ContainsKey(callbackMessaging.Id))
                {
                    uiCallbackMessengerList.Add(callbackMessaging.Id, callbackMessaging);
                }
            }
        }
        /// <summary>
        /// Same rule as the COM list: a duplicate Id keeps the earlier registration.
        /// </summary>
        public void RegisterNoComUICallbackMessaging(INoComUICallBackMessaging noComUICallBackMessaging)
        {
            lock (listLockObj)
            {
                if (!uiCallbackNoComMessengerList.ContainsKey(noComUICallBackMessaging.Id))
                {
                    uiCallbackNoComMessengerList.Add(noComUICallBackMessaging.Id, noComUICallBackMessaging);
                }
            }
        }

        /// <summary>
        /// Removal is by Id, so whatever object is registered under that Id is removed.
        /// </summary>
        public void UnRegisterUICallbackMessaging(IDtmUICallbackMessaging callbackMessaging)
        {
            lock (listLockObj)
            {
                if (uiCallbackMessengerList.ContainsKey(callbackMessaging.Id))
                {
                    uiCallbackMessengerList.Remove(callbackMessaging.Id);
                }
            }
        }
        public void UnregisterNoComUICallbackMessaging(INoComUICallBackMessaging noComUICallBackMessaging)
        {
            lock (listLockObj)
            {
                if (uiCallbackNoComMessengerList.ContainsKey(noComUICallBackMessaging.Id))
                {
                    uiCallbackNoComMessengerList.Remove(noComUICallBackMessaging.Id);
                }
            }
        }

        // KernelInterface to UIMessage
        public void OnEventMessagesOccured(UiEventMessage[] eventMessages)
        {
            // Wraps each kernel event for COM and sends the whole array to every COM subscriber.
            // If wrapping or any delivery throws, the raw events go to the non-COM subscribers;
            // COM subscribers reached before the failure have already received them.
            UIComMessage[] comMessages = new UIComMessage[eventMessages.Length];
            try
            {
                //transform KI to UIMessage
                for (ushort iMessage = 0; iMessage < comMessages.Length; iMessage++)
                {
                    UIComMessage msg = new UIComMessage(eventMessages[iMessage]);
                    comMessages[iMessage] = msg;
                }
                //send progress to all subscribers
                foreach (KeyValuePair<string, IDtmUICallbackMessaging> pair in uiCallbackMessengerList)
                {
                    if ((object)pair.Value != null)
                    {
                        pair.Value.DtmEventOccured(comMessages);
                    }
                }
            }
            catch
            {
                // Fallback path: entries with a null callback are skipped with a debug message.
                foreach (KeyValuePair<string, INoComUICallBackMessaging> pair in uiCallbackNoComMessengerList)
                {
                    if ((object)pair.Value != null)
                    {
                        pair.Value.DtmNoComEventOccured(eventMessages);
                    }
                    else
                    {
                        Debug.WriteLine("Event messages in NoCom mode failed, no com mode is disable for this panel");
                    }
                }
            }
        }

        // KernelInterface to UIMessage
        private void NotifyWhenAsyncMessageExecutionFinish(IAsyncResult asyncResult)
        {
            // Completion callback for BeginSendMessages: takes the kernel responses from the
            // CustomAsyncResult, wraps them with the caller's string state in one UI response
            // event and sends it to every COM subscriber. Exceptions inside are written to debug
            // output only.
            if (asyncResult != null)
            {
                ArchitectureLayer.Messages.CustomAsyncResult castedAsync = (ArchitectureLayer.Messages.CustomAsyncResult)asyncResult;
                try
                {
                    UiResponseMessage[] response = (UiResponseMessage[])castedAsync.Result;
                    string asyncState = (string)asyncResult.AsyncState;

                    UIMessagesLibrary.UISpecificMessages.UIDtmAsyncResponseEvent uiResponse =
                        new UIMessagesLibrary.UISpecificMessages.UIDtmAsyncResponseEvent("NotUse", asyncState, response);
                    IUIComMessage msg = new UIComMessage(uiResponse);

                    foreach (KeyValuePair<string, IDtmUICallbackMessaging> pair in uiCallbackMessengerList)
                    {
                        if ((object)pair.Value != null)
                        {
                            pair.Value.DtmAsynchronousResponseOccured(msg);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.Write("TK:DtmWrapper:NotifyWhenAsyncMessageExecutionFinish "
                        + Shared.CommonTools.GetExceptionMessage(ex));
                }
            }
        }

        /// <summary>
        /// Non-COM callers send kernel messages directly, with no completion callback and no state.
        /// </summary>
        public IAsyncResult BeginSendNoComMessages(UiRequestMessage[] requests)
        {
            return uiMessenger.BeginSendMessages(requests, null, null);
        }

        /// <summary>
        /// Returns the kernel responses unchanged, possibly null.
        /// </summary>
        public UiResponseMessage[] EndSendNoComMessages(IAsyncResult asyncResult)
        {
            return uiMessenger.EndSendMessages(asyncResult);
        }

        #endregion

        #region IComparableDtm
        /// <summary>
        /// Returns the core manager's last modification text and reports success in every case.
        /// </summary>
        public void GetLastModification(out string pbstrXmlModification, out bool pbRet)
        {
            Debug.WriteLine("SHG::GetLastModification()");
            pbstrXmlModification = coreManager.GetLastModification();
            Debug.WriteLine("SHG::GetLastModification(). pbstrXmlModification=" + pbstrXmlModification);
            pbRet = true;
        }
        /// <summary>
        /// Child modifications are reported as not validated.
        /// </summary>
        public void OnChildValidateModification(string bstrSystemTag, string bstrXmlModification, out bool pbRet)
        {
            pbRet = false;
        }
        #endregion IComparableDtm

        #region ICetControlDtmCore
        /// <summary>
        /// Returns a fixed control interface description, version 2.0 with a single supported
        /// profile, and reports success.
        /// </summary>
        public void GetControlInterfaceDescription(out string pbstrXmlControlInterfaceDescription, out bool pbRet)
        {
            string ciDescription = @"<?xml version='1.0' encoding='UTF-8'?>
                <CetControlInterfaceDescription xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:noNamespaceSchemaLocation='CetControlInterfaceDescription.xsd' version='1.0'>
                <Version minor='0' major='2' release='0' build='0' humanReadable='V2.0'/>
                <ProfileSupported>
                <Profile id='1' name='DID profile'/>
                </ProfileSupported>
                </CetControlInterfaceDescription>";
            pbstrXmlControlInterfaceDescription = ciDescription;
            pbRet = true;
        }

        /// <summary>
        /// The parameter path is not passed on; the GetControlParameters internal service supplies
        /// the whole answer and success is reported in every case.
        /// </summary>
        public void GetControlParameters(string bstrParameterPath, out string pbstrXmlControlParameter, out bool pbRet)
        {
            Debug.WriteLine("TK::GetControlParameters() ...");

            pbstrXmlControlParameter = servicesProvider.ExecuteInternalService("GetControlParameters", "");

            Debug.WriteLine("TK::GetControlParameters() Response=" + pbstrXmlControlParameter);
            pbRet = true;
        }

        /// <summary>
        /// Passes the XML to the SetControlParameters internal service and reports success without
        /// checking its result.
        /// </summary>
        public void SetControlParameters(string bstrXmlControlParameter, out bool pbRet)
        {
            Debug.WriteLine("TK::SetControlParameters() ... Request=" + bstrXmlControlParameter);
            servicesProvider.ExecuteInternalService("SetControlParameters", bstrXmlControlParameter);
            Debug.WriteLine("TK::SetControlParameters() Done");
            pbRet = true;
        }

        #endregion ICetControlDtmCore
    }
}
