/*
 * Builds and maintains the device topology of a whole system, with this brick at the root of the
 * device tree. Context files are read into buffers and loaded into the parameters manager and
 * dependencies engine, and the brick's functions and panels are registered with the function and
 * GUI managers. A topology change moves from the Temp configuration to New. UpdateTopology then
 * compares New with Current to build remove and add lists keyed by device path, loads or unloads
 * the matching dynamic modules, links the new bricks and additional modules into the tree and
 * restores their saved data; New is then copied to Current. Shared state includes the compressed
 * SavedData, the registries of loaded bricks and modules, the cached topology configurations and
 * several environment attributes whose change events drive function visibility, synchronisation
 * and the user level. Loading must run before Initializing, and Start or OnPostLoadData triggers
 * the first topology build.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;
using System.Threading;

using CommonTools;
using CommonTools.IO;


using KernelInterfaces.Architecture;


using CommonDomain.HelpManager.Architecture;

using CommonDomain.WizardManager.Architecture;
using CommonDomain.WizardManager.Services;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using ArchitectureLayer.Informations;


using ArchitectureLayer.Languages;

using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

using GUIManager.Services;
using GUIManager.Architecture;




using Consistency;

using RENLAVO.SysDev;
using RENLAVO.SysDev.System;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.SystemTools;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Informations;
using RENLAVO.SysDev.Scope;
using RENLAVO.SysDev.Scope.System;


using System.Windows.Forms;




using System.Drawing;

using System.IO;
using System.Diagnostics;
using Tools.Xml;

#endregion

namespace RENLAVO.SysDev.Architecture
{
    #region SSDEG

    /// <summary>
    /// SystemDevice architecture element : 
    ///  - manages the informations for the whole system
    ///  - manages the plateform resources
    /// </summary>
    public class SystemDeviceBrick : DeviceBrick, ISystemDevice, IInformationSubscriber, IAsynchronousServiceLauncher
    {
        #region struct TopologyFiles

        /// <summary>
        /// SystemDevice topology files.
        /// Will be destroyed just after topology creation.
        /// </summary>
        protected struct TopologyFiles
        {

            /// <summary>
            /// Absolute paths of the files found in the context's DEFolder. LoadPMAndDE passes each
            /// one to LoadDependenciesFile, then clears the list and sets it to null, so it is only
            /// usable until that load has run.
            /// </summary>
            public IList<String> dependenciesFiles;
            /// <summary>
            /// File contents, not paths: OnLoadContext stores the text of every file in the
            /// context's PMFolder, and LoadPMAndDE hands the whole list to LoadModelsFromFiles,
            /// then empties it and sets it to null.
            /// </summary>
            public IList<String> pmDataBuffers;

            /// <summary>
            /// Creates both lists anew, so anything already gathered in them is discarded.
            /// </summary>
            public void Init()
            {
                pmDataBuffers = new List<String>();
                dependenciesFiles = new List<String>();
            }           
        }

        #endregion

        /// <summary>
        /// Kept as a field and not copied into a local, so the in-place Init call and the later
        /// Clear and null assignments act on the stored struct value.
        /// </summary>
        private SystemDeviceBrick.TopologyFiles topologyFiles;

        #region services

        /// <summary>
        /// service to enable the private dialog tab.
        /// </summary>
        [ProvidedService]
        private EnablePrivateDialogService enablePrivateDialogService = null;

        /// <summary>
        /// service to get info of device.
        /// </summary>
        [ProvidedService]
        private GetDeviceInfoService getDeviceInfoServiceService = null;

        /// <summary>
        /// service to get info of device.
        /// </summary>
        [ProvidedService]
        private GetFunctionsListService getFunctionsListService = null;

        /// <summary>
        /// service to get help info.
        /// </summary>
        [ProvidedService]
        private GetHelpInfoService getHelpInfoService = null;

        /// <summary>
        /// service to get the service item id.
        /// </summary>
        [ProvidedService]
        private GetServiceIdService getServiceIdService = null;

        /// <summary>
        /// service to get the supported data version.
        /// </summary>
        [ProvidedService]
        private GetSupportedDataVersionService getSupportedDataVersionService = null;

        /// <summary>
        /// service to get the supported devices.
        /// </summary>
        [ProvidedService]
        private GetSupportedDevicesService getSupportedDevicesService = null;

        /// <summary>
        /// service to get the supported languages.
        /// </summary>
        [ProvidedService]
        private GetSupportedLanguagesService getSupportedLanguagesService = null;

        /// <summary>
        /// service to get the supported protocols.
        /// </summary>
        [ProvidedService]
        private GetSupportedProtocolsService getSupportedProtocolsService = null;

        /// <summary>
        /// service to invoke a function execution.
        /// </summary>
        [ProvidedService]
        private InvokeFunctionExecutionService invokeFunctionExecutionService = null;

        /// <summary>
        /// The languages manager.
        /// </summary>
        [ConsumedPort("LanguagesManager", InitializationRequired.True)]
        public ILanguagesManager languagesManager;

        /// <summary>
        /// The additional modules loaded by device level elements.
        /// </summary>
        protected Dictionary<string, IAdditionalModule> loadedAdditionalModules;
        /// <summary>
        /// The device bricks loaded.
        /// </summary>
        protected Dictionary<string, IDeviceBrick> loadedDeviceBricks;

        /// <summary>
        /// service to prepare the current protocol release.
        /// </summary>
        [ProvidedService]
        private PrepareToReleaseCurrentProtocolService prepareToReleaseCurrentProtocolService = null;

        /// <summary>
        /// service to release the current protocol.
        /// </summary>
        [ProvidedService]
        private ReleaseCurrentProtocolService releaseCurrentProtocolService = null;

        /// <summary>
        /// service to set the current language.
        /// </summary>
        [ProvidedService]
        private SetCurrentLanguageService setCurrentLanguageService = null;

        /// <summary>
        /// service to set the current protocol.
        /// </summary>
        [ProvidedService]
        private SetCurrentProtocolService setCurrentProtocolService = null;

        /// <summary>
        /// There's currently no connection.
        /// </summary>
        [ProvidedService]
        private OnConnectionAbortedService onConnectionAbortedService = null;

        /// <summary>
        /// Set the information in the device.
        /// </summary>
        [ProvidedService]
        private SetDeviceInfoService setDeviceInfoService = null;

        /// <summary>
        /// Set the label of a GUI part of the SystemDevice.
        /// </summary>
        [ProvidedService]
        private SetSystemGuiLabelService setSystemGuiLabelService = null;

        /// <summary>
        /// service to set user information.
        /// </summary>
        [ProvidedService]
        private SetUserInfoService setUserInfoService = null;

        /// <summary>
        /// service to upload.
        /// </summary>
        [ProvidedService]
        private UploadService uploadService = null;
        /// <summary>
        /// service to upload.
        /// </summary>
        [ProvidedService]
        private UploadServiceAsync uploadServiceAsync = null;
        /// <summary>
        /// service to Prepare protocol release.
        /// </summary>
        [ProvidedService]
        private PrepareToReleaseCurrentProtocolAsync prepareToReleaseCurrentProtocolAsync = null;
        /// <summary>
        /// service to download.
        /// </summary>
        [ProvidedService]
        private DownloadService downloadService = null;
        /// <summary>
        /// service to download.
        /// </summary>
        [ProvidedService]
        private DownloadServiceAsync downloadServiceAsync = null;

        /// <summary>
        /// service to start the connect procedure.
        /// </summary>
        [ProvidedService]
        private ConnectService connectService = null;

        /// <summary>
        /// service to pause the connect procedure.
        /// Use with long time network where value can no be read anymore.
        /// </summary>
        [ProvidedService]
        private PauseConnectService pauseConnect = null;

        /// <summary>
        /// service to continue the connect procedure.
        /// </summary>
        [ProvidedService]
        private ContinueConnectService continueConnect = null;

        /// <summary>
        /// service to refresh a configuration .
        /// </summary>
        [ProvidedService]
        private RefreshConfiguration refreshConfiguration = null;        
        
        /// <summary>
        /// service to remove the project compare.
        /// </summary>
        [ProvidedService]
        private RemoveProjectCompare _removeProjectCompare = null;

        /// <summary>
        /// service to close the connection.
        /// </summary>
        [ProvidedService]
        private DisconnectService disconnectService = null;
        /// <summary>
        /// service to Getconnect service.
        /// </summary>
        [ProvidedService]
        private GetUserConnectionInfoService getUserConnectionInfo = null;
        /// <summary>
        /// service to Setconnect service.
        /// </summary>
        [ProvidedService]
        private SetUserConnectionInfoService setUserConnectionInfo = null;

        /// <summary>
        /// service to identify the informations inside the device.
        /// </summary>
        [ProvidedService]
        private IdentifyService identifyService = null;


        /// <summary>
        /// Compare downloaded instance data with the internal current data instance.
        /// </summary>
        [ProvidedService]
        private CompareInstanceData compareInstanceDataService = null;

        /// <summary>
        /// Get the instance data from the device.
        /// </summary>
        [ProvidedService]
        private GetInstanceData getInstanceDataService = null;

        /// <summary>
        /// service to check is a service is authorized.
        /// </summary>
        [ProvidedService]
        private CheckIsServiceAuthorized checkIsServiceAuthorizedService = null;

        /// <summary>
        /// service for the topology creation
        /// </summary>
        [ProvidedService]
        private EditTopologyService editTopologyService = null;

        /// <summary>
        /// Service to get the UIMessenger
        /// </summary>
        [ProvidedService]
        private GetUIMessengerService getUIMessengerService = null;

        /// <summary>
        /// service to Check if there are actions expected by the UI.
        /// </summary>
        [ProvidedService]
        private IsProcessDataModified isProcessDataModified = null;
        
        /// <summary>
        /// service to inform the UI Communication time out if appliable.
        /// </summary>
        [ProvidedService]
        private NotifyCommunicationTimeoutService notifyComTimeoutService = null;

        /// <summary>
        /// The SystemDevicePort port.
        /// </summary>
        [ProvidedPort("SystemDevicePort")]
        public SystemDevicePort systemDevicePort;      

        [ProvidedService]
        private GetDtmTag getDtmTag = null;

        [ProvidedService]
        private SetDtmTag setDtmTag = null;

        #endregion
        #region informations

        /// <summary>
        /// Has the topology already been initialized
        /// </summary>
        private bool isTopologyInitialized = false;

        /// <summary>
        /// partial transfer allowed
        /// </summary>
        [ProvidedInformation]
        private PartialTransferInfo partialTransferAllowed = null;

        #endregion

        /// <summary>
        /// Is a topology update in progress
        /// </summary>
        private bool updateTopologyInProgress;

        //If the name of the FunctionService is changed then the same should be changed in the Module.config file also as the FunctionsManager reads
        //the function name for the partial range transfer URL from the config file.
        /// <summary>
        /// The name of the FunctionService which gets FactorySettings
        /// </summary>
        private const string _FunctionNameGetFactorySettings = "GetFactorySettings";

        /// <summary>
        /// The name of the FunctionService which gets MacroConfigurations
        /// </summary>
        private const string _FunctionNameGetMacroConfigurations = "GetMacroConfigurations";

        /// <summary>
        /// The message which is displayed to the user when a not valid xml document is returned by a plug-in
        /// "{0}-{1} : the returned xml document xml is not valid according to the "{2}" schema."
        /// {0} - type name of the FactoryToolsImpl "FactoryProgram.FactoryToolsImpl"
        /// {1} - The name of the function : for this case "GetFactorySettings"
        /// {2} - The path name of the schema.
        /// </summary>
        private const string _ErrorMsgInvalidReturnedFactorySettingsXmlDocument =
             "{0}-{1} : the returned xml document xml is not valid according to the \"{2}\" schema.";

        /// <summary>
        /// The message which is displayed to the user when a not valid xml document is returned by a plug-in
        /// "{0}-{1} : the returned xml document xml is not valid according to the "{2}" schema."
        /// {0} - type name of the FactoryToolsImpl "FactoryProgram.FactoryToolsImpl"
        /// {1} - The name of the function : for this case "GetMacroConfigurations"
        /// {2} - The path name of the schema.
        /// </summary>
        private const string _ErrorMsgInvalidReturnedMacroConfigurationsXmlDocument =
             "{0}-{1} : the returned xml document xml is not valid according to the \"{2}\" schema.";

        /// <summary>
        /// Edition mode state name.
        /// </summary>
        private const string _EDITING_MODE = "EDITING_MODE";

        /// <summary>
        /// Current configuration
        /// </summary>
        private IConfiguration topologyCurrentConfiguration;
        /// <summary>
        /// Temporary configuration
        /// </summary>
        private IConfiguration topologyTemporaryConfiguration;
        /// <summary>
        /// New configuration
        /// </summary>
        private IConfiguration topologyNewConfiguration;
        #region Factory Settings

        /// <summary>
        /// The default size of a StringBuilder 
        /// which will contain a ProductLineGroupHierarchy xml.
        /// The value is : 8192.
        /// </summary>
        private const int _FactorySettingsHierarchyStringDefaultLength = 8192;

        /// <summary>
        /// The xsds path name. The Factory Settings xsd
        /// file path name is ${kernel.GetFullAbsoluteDataPath(".\\data\\Schemas\\DtmFmk\\DeviceDomain\\SystemDevice\\DD.SysDev.SGH.xsd")}
        /// </summary>
        private const string _FactorySettingsXsdPath =
            ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\SystemDevice\\DD.SysDev.SGH.xsd";

        /// <summary>
        /// The FactorySettings SystemDeviceInformations parameter manager model.
        /// The value is "Topology"
        /// </summary>
        private const string _FactorySettingsSystemDeviceInformationsParametersManagerModel =
            "Topology";

        #endregion

        #region Macro Configurations

        /// <summary>
        /// The default size of a StringBuilder 
        /// which will contain a ProductLineGroupHierarchy xml.
        /// The value is : 8192.
        /// </summary>
        private const int _MacroConfigurationsHierarchyStringDefaultLength = 8192;

        /// <summary>
        /// The xsds path name. The Macro Configurations xsd
        /// file path name is ${kernel.GetFullAbsoluteDataPath(".\\data\\Schemas\\DtmFmk\\DeviceDomain\\SystemDevice\\DD.SysDev.SGH.xsd")}
        /// </summary>
        private const string _MacroConfigurationsXsdPath =
            ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\SystemDevice\\DD.SysDev.SGH.xsd";

        /// <summary>
        /// The MacroConfigurations SystemDeviceInformations parameter manager model.
        /// The value is "Topology"
        /// </summary>
        private const string _MacroConfigurationsSystemDeviceInformationsParametersManagerModel =
            "Topology";

        #endregion

        #region Identification Panel

        /// <summary>
        /// Panel id and property keys for guiManager.SetFunctionalProperty. Only the
        /// functions-manager key is sent to the identification panel, in
        /// InitializeIdentificationPanel.
        /// </summary>
        private const String _IdentificationPanelGuiId = "DeviceView.TabsPanel.TopologyPanel";

        private const String _IdentificationPanelServicesManagerGuiPropertyId = "SERVICES_MANAGER";

        private const String _IdentificationPanelFunctionsManagerGuiPropertyId = "FUNCTIONS_MANAGER";

        private const String _IdentificationPanelConnectionStateAttributeGuiPropertyId = "CONNECTION_STATE_ATTRIBUTE";

        #endregion

        #region Command Panels

        /// <summary>
        /// The main command panel gets its owner and INITIALIZE properties directly, so
        /// InitializeCommandPanels and ReleaseCommandPanels handle it apart from the panels listed
        /// in the context.
        /// </summary>
        private const String _MainCommandPanelGuiId = "DeviceView.CommandPanel";

        #region GUI

        /// <summary>
        /// XPath and attribute names that OnLoadContext reads: each CommandPanelFile child gives a
        /// guiId and a configurationFilePath, which end up as one entry of commandPanelFilePaths.
        /// </summary>
        private const String _CommandPanelFilesXmlNodePath = "UserInterfacesFiles/DeviceViewFiles/CommandPanelFiles";
        private const String _CommandPanelFileXmlNodeName = "CommandPanelFile";
        private const String _CommandPanelGuiIdXmlAttributeName = "guiId";
        private const String _CommandPanelFilePathXmlAttributeName = "configurationFilePath";

        /// <summary>
        /// Property keys sent to the command panels: the owner and INITIALIZE at start, CONFIGURE
        /// with the configuration file path, and RELEASE when the brick is released.
        /// </summary>
        private const String _CommandPanelArchitectureElementOwnerFunctionalPropertyId = "ARCHITECTURE_ELEMENT_OWNER";
        private const String _CommandPanelFunctionsManagerFunctionalPropertyId = "FUNCTIONS_MANAGER";
        private const String _CommandPanelInitializeCommandFunctionalPropertyId = "INITIALIZE";
        private const String _CommandPanelConfigureCommandFunctionalPropertyId = "CONFIGURE";
        private const String _CommandPanelReleaseCommandFunctionalPropertyId = "RELEASE";

        #endregion

        #endregion

        #region ToolIdentificationInformation
        /// <summary>
        /// Information domains and ids queried in NotifyDomainAdded. The FDT domain supplies the
        /// PS3 flag and the identification-area switch; the frame domain supplies the tool
        /// identification XML.
        /// </summary>
        private const string FDT_INFORMATION_DOMAIN_NAME = "FDT";
        private const string CET_FRAME_INFORMATION_DOMAIN_NAME = "Cet.FrameDtm";

        private const string IS_PS3_FDT_INFORMATION_ID_NAME = "IsPS3Fdt";
        private const string IS_SHOW_HIDE_IDENTIFICATION_INFORMATION_ID_NAME = "Show/Hide identification area";

        private const string TOOL_IDENTIFICATION_NAME_ID_NAME = "ToolIdentification";

        /// <summary>
        /// Attribute -> Is the PS3 Fdt
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IAttribute isPS3Fdt;

        /// <summary>
        /// Attribute -> Show Hide the identifiaction aera on the FDT
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IAttribute showHideIdentificationArea;

        /// <summary>
        /// Editing-mode flag from the environment model. LoadEnvironmentPM subscribes
        /// OnEditingModeChanged to it, which suspends or restores all functions on each change.
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IAttribute editingMode;

        /// <summary>
        /// Direct-mode flag, set to true near the end of every UpdateTopology when the environment
        /// model defines it.
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IAttribute isDirectMode;

        #endregion

        #region Parameter Manager to managed device conversion

        /// <summary>
        /// The conversion module id serves both as the module id in the document that loads the
        /// module and as the removal key in UnloadConversionModule, so one constant keeps the two
        /// in step.
        /// </summary>
        private const string _DEVICE_CONVERSION_PM_PORT_NAME = "DeviceConversionPMPort";
        private const string _DEVICE_CONVERSION_MODULE_ID = "DeviceConversionModule";

        /// <summary>
        /// Port to communicate with device conversion Parameter Manager.
        /// </summary>
        [ConsumedPort(_DEVICE_CONVERSION_PM_PORT_NAME, InitializationRequired.True)]
        public ParametersManager.Architecture.IParametersManagerPort deviceConversionPMPort;

        /// <summary>
        /// Delegate to load/unload dynamically device conversion module.
        /// </summary>
        private delegate void LoadConversionModuleDelegate();
        private delegate void UnloadConversionModuleDelegate();
        private delegate void UpdateTopologyDelegate();

        #endregion

        #region Wizard Manager to Run a wizard

        /// <summary>
        /// Name of the consumed wizard manager port; InitializeWizards hands this port to the
        /// wizard registration service.
        /// </summary>
        private const string _WIZARDMANAGER_PORT_NAME = "WizardManagerPort";

        /// <summary>
        /// Port to communicate with Wizard Manager.
        /// </summary>
        [ConsumedPort(_WIZARDMANAGER_PORT_NAME, InitializationRequired.True)]
        public CommonDomain.WizardManager.Architecture.IWizardManager wizardManagerPort;

        #endregion

        #region Devices PM

        /// <summary>
        /// Name of the consumed port through which InitializeDevicePMTree sends the device PM tree,
        /// when the port is connected.
        /// </summary>
        private const string _DEVICES_PM_PORT_NAME = "DevicesPMPort";

        /// <summary>
        /// Port to communicate with Deviices Parameter Manager.
        /// </summary>
        [ConsumedPort(_DEVICES_PM_PORT_NAME, InitializationRequired.True)]
        public ScopeGUI.IDevicesPMPort devicesPMPort;

        #endregion

        #region Scope

        /// <summary>
        /// Scope acquisition, trigger and synchronisation services, all built in Loading with this
        /// brick as owner. Whether scope is offered at all is decided separately, in
        /// InitializeScope.
        /// </summary>
        [ProvidedService()]
        SystemStartAcquisition systemStartAcquisition;

        [ProvidedService()]
        SystemStopAcquisition systemStopAcquisition;

        [ProvidedService()]
        SystemConfigureScope systemConfigureScope;

        [ProvidedService()]
        SystemGetScopeData systemGetScopeData;

        [ProvidedService()]
        SystemForceTriggerStart systemForceTriggerStart;

        [ProvidedService()]
        SystemForceTriggerStop systemForceTriggerStop;

        [ProvidedService()]
        ScopeSynchroService scopeSynchroService;

        // The connect's command loop and drive presence check (ConnectService starts both).
        [ProvidedService()]
        private CommandService commandService;

        [ProvidedService()]
        private SystemCheckForDrivePresenceService checkForDrivePresenceService;

        #endregion Scope

        /// <summary>
        /// Import and export services, built in Loading. InitializeImportExportServices registers
        /// them under their Ids in the SystemFunctions group.
        /// </summary>
        [ProvidedService()]
        GetImportExportFormat getImportExportFormat;

        [ProvidedService()]
        Import import;

        [ProvidedService()]
        Export export;

        [ProvidedService()]
        CommandPanelDisplayService commandPanelDisplayService;

        #region Printing Management Frm

        /// <summary>
        /// The name of the DataToPrint provider function (get the topology printable datablocs).
        /// </summary>
        private const string _GetTopologyTableToPrintServiceId = "SystemGetTopologyTableToPrint";
        /// <summary>
        /// Buffer shared by both GetTopologyDataToPrint overloads. The string-returning overload
        /// empties it first, so its content lasts for a single print request.
        /// </summary>
        private readonly StringBuilder datasToPrintBuffer = new StringBuilder(256);
        /// <summary>
        /// Filled from the PrintableHierarchyFile node of the context and given to the print
        /// manager in LoadDataInLinkedBricks; it stays empty when that node is absent.
        /// </summary>
        private String printableHierarchyFilePath = String.Empty;

        #endregion Printing Management Frm

        [ProvidedService()]
        SystemGetTopologyTableToPrint systemGetTopologyTableToPrint;

        [ProvidedService()]
        ExportLoaderData exportLoaderData;
        [ProvidedService()]
        ImportLoaderData importLoaderData;

        [ProvidedService()]
        ImportPS2Data importPS2Data;

        [ProvidedService()]
        ImportConversionData importConversionData;

        #region Consistency Management

        /// <summary>
        /// Environment attributes bound in LoadEnvironmentPM from the three paths below.
        /// dataSourceDevice follows synchronisation (DEVICE or NO_DEVICE in SwitchSynchronization),
        /// and dataSetState returns to NO_DATASET_MODIFIED at the end of every DoSave.
        /// </summary>
        private IAttribute deviceStatus;
        private IAttribute dataSourceDevice;
        private IAttribute dataSetState;

        /// <summary>
        /// Values written to those attributes: 0 means no device status, no device or an unmodified
        /// data set; 1 means a device is present or the data set is valid-modified.
        /// </summary>
        private const ushort NO_DEVICE_STATUS = 0;
        private const ushort NO_DEVICE = 0;
        private const ushort DEVICE = 1;
        private const ushort NO_DATASET_MODIFIED = 0;
        private const ushort VALID_MODIFIED = 1;
        private const string DATA_SOURCE_DEVICE_PATH =
            "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDevice.Value";
        private const string DATASET_STATE_PATH =
            "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSetState.Value";
        private const string DEVICE_STATUS_PATH =
            "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DeviceStatus.Value";

        #endregion

        [ProvidedService()]
        SystemParametersManagerServices parametersManagerServices = null;

        [ProvidedService()]
        SystemTopologyService topologyService = null;

        [ProvidedService()]
        ManageItemListService manageItemListService;

        [ProvidedService()]
        GoOnlineService GoOnlineService = null;

        [ProvidedService()]
        WizardRegistrationService wizardService = null;

        [ProvidedService()]
        OnlineCompare onlineCompareService = null;

        /// <summary>
        /// Has the predefined topology already been loaded
        /// </summary>
        private bool predefinedTopoLoaded;

        /// <summary>
        /// Compressed saved data
        /// </summary>
        private string zipppedSavedData;

        /// <summary>
        /// Raised when the topology has been applied.
        /// </summary>
        public event TopologyApplied TopologyApplied;

        /// <summary>
        /// SystemDeviceBrick's constructor.
        /// </summary>
        public SystemDeviceBrick()
        {

            isSystemDevice = true;

            isTopologyInitialized = false;
            // Both registries start empty. RegisterDevice and RegisterAdditionalModule fill them
            // as dynamic modules load, and DoSave, LinkDevices and UpdateModulesFromSavedData look
            // bricks and modules up in them by id.
            loadedDeviceBricks = new Dictionary<string, IDeviceBrick>();
            loadedAdditionalModules = new Dictionary<string, IAdditionalModule>();

            // Init is needed because a new struct has null list fields, and OnLoadContext appends
            // to both lists before anything else touches them.
            topologyFiles = new TopologyFiles();
            topologyFiles.Init();
            
            // Registers the topology print callback under the "Topology" key at construction, so
            // it is in place before any print request. The callback reads the Topology model,
            // which only exists after LoadPMAndDE has run.
            MyDatasToPrintProvider.RegisterProvider("Topology", GetTopologyDataToPrint);

            this.predefinedTopoLoaded = false;
        }

        #region DeviceElement Technical Methods

        /// <summary>
        /// Runs before Initializing. It fixes deviceId to "System", which makes every deviceId +
        /// "Functions" group in this class "SystemFunctions". It also builds every provided service
        /// with this brick as owner, so the registration methods called later can read their Id
        /// values.
        /// </summary>
        protected override void Loading(XmlDocument architectureElementConfiguration)
        {
            base.Loading(architectureElementConfiguration);

            this.deviceId = "System";
            // The owner UI is keyed by deviceId, so deviceId has to be assigned first.
            this.ownerUI = new OwnerUI(this, deviceId);

            // provided services and ports
            this.systemDevicePort = new SystemDevicePort(this);

            this.getDeviceInfoServiceService = new GetDeviceInfoService(this);
            this.getFunctionsListService = new GetFunctionsListService(this);
            this.getHelpInfoService = new GetHelpInfoService(this);
            this.getServiceIdService = new GetServiceIdService(this);
            this.getSupportedDataVersionService = new GetSupportedDataVersionService(this);
            this.getSupportedDevicesService = new GetSupportedDevicesService(this);
            this.getSupportedLanguagesService = new GetSupportedLanguagesService(this);
            this.setCurrentLanguageService = new SetCurrentLanguageService(this);
            this.getSupportedProtocolsService = new GetSupportedProtocolsService(this);
            this.invokeFunctionExecutionService = new InvokeFunctionExecutionService(this);
            this.prepareToReleaseCurrentProtocolService = new PrepareToReleaseCurrentProtocolService(this);
            this.enablePrivateDialogService = new EnablePrivateDialogService(this);
            this.releaseCurrentProtocolService = new ReleaseCurrentProtocolService(this);
            this.setCurrentProtocolService = new SetCurrentProtocolService(this);
            this.onConnectionAbortedService = new OnConnectionAbortedService(this);
            this.setDeviceInfoService = new SetDeviceInfoService(this);
            this.setSystemGuiLabelService = new SetSystemGuiLabelService(this);
            this.identifyService = new IdentifyService(this);
            this.setUserInfoService = new SetUserInfoService(this);
            this.uploadService = new UploadService(this);
            this.uploadServiceAsync = new UploadServiceAsync(this);
            this.prepareToReleaseCurrentProtocolAsync = new PrepareToReleaseCurrentProtocolAsync(this);
            this.refreshConfiguration = new RefreshConfiguration(this);
            this._removeProjectCompare = new RemoveProjectCompare(this);

            this.pauseConnect = new PauseConnectService(this);
            this.continueConnect = new ContinueConnectService(this);

            this.downloadService = new DownloadService(this);
            this.downloadServiceAsync = new DownloadServiceAsync(this);

            this.systemGetTopologyTableToPrint = new SystemGetTopologyTableToPrint(this);

            this.partialTransferAllowed = new PartialTransferInfo(this);
            this.connectService = new ConnectService(this);
            this.disconnectService = new DisconnectService(this);
            // The drive presence check that the connect starts beside the synchronisations.
            this.checkForDrivePresenceService = new SystemCheckForDrivePresenceService(this);
            this.getUserConnectionInfo = new GetUserConnectionInfoService(this);
            this.setUserConnectionInfo = new SetUserConnectionInfoService(this);

            #region Scope
            this.getImportExportFormat = new GetImportExportFormat(this);
            this.import = new Import(this);
            this.export = new Export(this);
            this.exportLoaderData = new ExportLoaderData(this);
            this.importLoaderData = new ImportLoaderData(this);
            this.importPS2Data = new ImportPS2Data(this);
            this.importConversionData = new ImportConversionData(this);
            this.commandPanelDisplayService = new CommandPanelDisplayService(this);
            this.systemStartAcquisition = new SystemStartAcquisition(this);
            this.systemStopAcquisition = new SystemStopAcquisition(this);
            this.systemConfigureScope = new SystemConfigureScope(this);
            this.systemGetScopeData = new SystemGetScopeData(this);
            this.systemForceTriggerStart = new SystemForceTriggerStart(this);
            this.systemForceTriggerStop = new SystemForceTriggerStop(this);
            this.scopeSynchroService = new ScopeSynchroService(this);
            this.commandService = new CommandService(this);
            #endregion Scope

            this.parametersManagerServices = new SystemParametersManagerServices(this);
            this.topologyService = new SystemTopologyService(this);

            this.wizardService = new WizardRegistrationService(this);

            this.compareInstanceDataService = new CompareInstanceData(this);
            this.getInstanceDataService = new GetInstanceData(this);
            this.getUIMessengerService = new GetUIMessengerService(this);
            this.isProcessDataModified = new IsProcessDataModified(this);
            this.onlineCompareService = new OnlineCompare(this);
            this.notifyComTimeoutService = new NotifyCommunicationTimeoutService(this);

            // consumed services
            checkIsServiceAuthorizedService = new CheckIsServiceAuthorized(this);
            this.editTopologyService = new EditTopologyService(this);

            this.getDtmTag = new GetDtmTag(this);
            this.setDtmTag = new SetDtmTag(this);

            this.manageItemListService = new ManageItemListService(this);
            this.GoOnlineService = new GoOnlineService(this);
        }

        /// <summary>
        /// Get the brick context informations.
        /// </summary>
        protected override void OnLoadContext(XmlElement elementContext)
        {
            // Reads the TopologyFiles, PrintableHierarchyFile and command panel nodes of the
            // context. A null context leaves both topology lists and the command panel map empty
            // and the printable path empty.
            base.OnLoadContext(elementContext);

            if (elementContext != null)
            {
                #region Array elementsContext topologyFiles

                IDictionary<string, IList<String>> dictNodes;

                //Get the topologyFiles nodes
                XmlNode topologyFilesNode = elementContext.SelectSingleNode("TopologyFiles");
                // _GetXmlNodeAttributesValues returns one list per requested attribute. Only the
                // first PMFolder's folder value is used, and an empty list skips the whole block.
                dictNodes = Utilities._GetXmlNodeAttributesValues(topologyFilesNode, "PMFolder", new String[] { "folder" });

                if (dictNodes["folder"].Count > 0)
                {
                    string pmFolder = dictNodes["folder"][0];

                    string dataPath = null;
                    bool folderExists = false;
                    // When the data folder is zipped the folder itself cannot be probed. The path
                    // is cut just after the first "data" and a "data.zip" archive is looked for
                    // instead. Example: "C:\App\data\Topology\PM" is cut to "C:\App\data" and
                    // checked as "C:\App\data.zip".
                    if (kernel != null && kernel.FilesManager.DataFolderZipped)
                    {
                        string folderZip = kernel.GetFullAbsoluteDataPath(null, pmFolder);
                        string folder = folderZip.Remove(folderZip.IndexOf("data") + 4);
                        folderExists = File.Exists(folder.Replace("data", "data.zip"));
                    }
                    else
                    {
                        dataPath = kernel.GetFullAbsoluteDataPath(null, pmFolder);
                        folderExists = Directory.Exists(dataPath);
                    }
                   
                    // When the folder or archive is missing, no topology model buffers are added
                    // and LoadPMAndDE loads no topology model files.
                    if (folderExists)
                    {
                        string[] folderFilesPath = null;
                        // Zipped data is listed through the files manager; otherwise the folder is
                        // read with Directory.GetFiles, in the order the file system returns.
                        if (kernel != null && kernel.FilesManager.DataFolderZipped)
                        {
                            dataPath = kernel.GetFullAbsoluteDataPath(null, pmFolder);
                            folderFilesPath = kernel.FilesManager.GetAbsoulteDataPathFromZip(dataPath);
                        }
                        else
                            folderFilesPath = Directory.GetFiles(dataPath);
                        foreach (String filePath in folderFilesPath)
                        {
                            // Directory.GetFiles already yields rooted paths, which Path.Combine
                            // returns unchanged; only a relative name from the zip listing is
                            // joined to dataPath.
                            string absoluteDataFilePath = Path.Combine(dataPath, filePath);
                            string fileData = string.Empty;
                            if (kernel != null)
                            {
                                // The file text is queued, not its path. Without a kernel an empty
                                // string is queued for that file.
                                fileData = kernel.FilesManager.BuildStringReader(absoluteDataFilePath);
                            }
                            
                            this.topologyFiles.pmDataBuffers.Add(fileData);
                        }
                    }
                }

                // Same lookup for the dependencies folder, except that absolute paths are kept
                // here, because LoadPMAndDE passes paths to LoadDependenciesFile.
                dictNodes = Utilities._GetXmlNodeAttributesValues(topologyFilesNode, "DEFolder", new String[] { "folder" });
                if (dictNodes["folder"].Count > 0)
                {
                    string deFolder = dictNodes["folder"][0];

                    string dataPath = null;
                    bool folderExists = false;
                    if (kernel != null && kernel.FilesManager.DataFolderZipped)
                    {
                        string folderZip = kernel.GetFullAbsoluteDataPath(null, deFolder);
                        string folder = folderZip.Remove(folderZip.IndexOf("data") + 4);
                        folderExists = File.Exists(folder.Replace("data", "data.zip"));
                    }
                    else
                    {
                        dataPath = kernel.GetFullAbsoluteDataPath(null, deFolder);
                        folderExists = Directory.Exists(dataPath);
                    }

                    if (folderExists)
                    {
                        string[] folderFilesPath = null;
                        if (kernel != null && kernel.FilesManager.DataFolderZipped)
                        {
                            dataPath = kernel.GetFullAbsoluteDataPath(null, deFolder);
                            folderFilesPath = kernel.FilesManager.GetAbsoulteDataPathFromZip(dataPath);
                        }
                        else
                            folderFilesPath = Directory.GetFiles(dataPath);
                        foreach (String filePath in folderFilesPath)
                        {
                            string absoluteDataFilePath = Path.Combine(dataPath, filePath);
                            this.topologyFiles.dependenciesFiles.Add(absoluteDataFilePath);
                        }
                    }
                }

                //Get the printable hierarchy file if it exists.
                XmlElement printableHierarchyFileNode = elementContext.SelectSingleNode("PrintableHierarchyFile") as XmlElement;

                if (printableHierarchyFileNode != null)
                {
                    // The file attribute is resolved against this brick's data location; a node
                    // without the attribute passes an empty name.
                    printableHierarchyFilePath = kernel.GetFullAbsoluteDataPath(this, printableHierarchyFileNode.GetAttribute("file"));
                }

                //[Get the <UserInterfacesFiles/DeviceViewFiles/CommandPanelFiles> node
                XmlElement commandPanelFilesNode = elementContext.SelectSingleNode(_CommandPanelFilesXmlNodePath) as XmlElement;

                //If the <UserInterfacesFiles/DeviceViewFiles/CommandPanelFiles> node exists.
                if (commandPanelFilesNode != null)
                {
                    //If the <UserInterfacesFiles/DeviceViewFiles/CommandPanelFiles/CommandPanelFile> node exists.
                    if (commandPanelFilesNode.HasChildNodes)
                    {
                        // Both attribute lists come back in document order, so index i of the
                        // guiId list lines up with index i of the configurationFilePath list.
                        dictNodes = Utilities.
                            _GetXmlNodeAttributesValues(commandPanelFilesNode,
                                                        _CommandPanelFileXmlNodeName,
                                                        new String[] { _CommandPanelGuiIdXmlAttributeName, _CommandPanelFilePathXmlAttributeName });

                        //..->UserInterfacesFiles/DeviceViewFiles/CommandPanelFiles/CommandPanelFile
                        int commandPanelFileNodesCount = dictNodes[_CommandPanelGuiIdXmlAttributeName].Count;

                        // Dictionary.Add throws on a repeated guiId, so each CommandPanelFile must
                        // name a distinct panel. The stored path is absolute.
                        for (int i = 0; i < commandPanelFileNodesCount; i++)
                        {
                            //Add the guiIg to the commandPanelId
                            //Add the command panel configuration file path (sub->parent) to the commandPanelConfigurationFilePath.
                            commandPanelFilePaths.Add(dictNodes[_CommandPanelGuiIdXmlAttributeName][i],
                                                      kernel.GetFullAbsoluteDataPath(this, dictNodes[_CommandPanelFilePathXmlAttributeName][i]));
                        }
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Brick initialisation operations.
        /// </summary>
        protected override void Initializing()
        {
            // The order of the steps below matters. The GUI manager gets the help and extra-data
            // managers first. The function services are registered next. Only then do the device
            // view, identification and command panels receive their properties, so they can
            // already refer to those functions. Scope and wizard setup come last.
            base.Initializing();

            //Inform the helpManagerPort about the HelpManager.
            guiManager.SetHelpManagerPort(helpManagerPort);

            //Inform the guiManager about the extraDataParametersManager.
            guiManager.SetExtraDataParametersManager(extraDataParametersManager);

            #region reterives the list of topology configuration files

            RetrieveTopologyFiles();

            #endregion

            //Register a callBack into the architecture context to check if something changed in it.
            RegisterToAttributesChanges();

            //Loading data in linked devices.
            LoadDataInLinkedBricks();

            //Register the CreateTopology service.
            RegisterCreateTopologyServices();

            //Register the UpdateTopology service.
            RegisterUpdateToplogyServices();

            //Register FactorySettings
            RegisterFactorySettings();

            RegisterMacroConfigurations();

            // register UC service (Connect, Disconnect, Identify...)
            RegisterUCServices();


            RegisterRefreshConfigurationService();

            RegisterSelectPrintableData();

            RegisterIdentifyInformationService();

            //Initialize the device view.
            InitializeDeviceView(ownerUI);

            //Initialize the identification panel
            InitializeIdentificationPanel(ownerUI);

            //Initialize the command panel(s)
            InitializeCommandPanels(ownerUI);

            //Initialize the device PM that will be given to the PM widgets into the various panels.
            InitializeDevicePMTree();

            //Initialize scope functions
            InitializeScope();

            // Hands the consumed wizard manager port to the wizard registration service.
            InitializeWizards();

            this.RegisterRemoveProjectCompareService();

        }

        /// <summary>
        /// Gives the parameter list and fault panels a reference to this brick under the
        /// SYSTEM_DEVICE_BRICK key.
        /// </summary>
        private void InitializeParametersList()
        {
            guiManager.SetFunctionalProperty(OwnerUI, ParameterListPanelId, "SYSTEM_DEVICE_BRICK", this);
            guiManager.SetFunctionalProperty(OwnerUI, FaultPanelId, "SYSTEM_DEVICE_BRICK", this);

        }

        /// <summary>
        /// Sends the device view the identification-area and PS3 attributes, the function manager
        /// and this brick. Sends the status bar the environment PM, the kernel, the dependencies
        /// engine and the DeviceStatusBar dependencies file. Sends the toolbar the bin path and the
        /// extra-data PM id. It then registers CommandPanelDisplay in the SystemFunctions group
        /// before the base device view setup runs.
        /// </summary>
        protected override void InitializeDeviceView(OwnerUI ownerUI)
        {

            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceViewPanel", "ShowHideIdentificationArea", this.showHideIdentificationArea);
            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceViewPanel", "IsPS3Fdt", this.isPS3Fdt);
            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceViewPanel", "FunctionManager", this.functionManager);
            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceViewPanel", "SYSTEM_DEVICE", this);

            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceView.StatusBarPanel", "ENVIRONMENT_PM", this.extraDataParametersManager);
            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceView.StatusBarPanel", "KERNEL", this.kernel);
            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceView.StatusBarPanel", "DEPENDENCIES_ENGINE", this.dependenciesEngine);
            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceView.StatusBarPanel", "DEPENDENCIES_FILE", this.kernel.GetFullAbsoluteDataPath(this, "DeviceStatusBar.GUI.DE.xml"));

            //Send the TemplateConfiguration folder path to the DisplayDevicePanel
            guiManager.SetFunctionalProperty(ownerUI, TOOLBAR_PANEL_ID, "ABSOLUTE_BIN_PATH", Kernel.GetFullAbsoluteBinPath("."));
            guiManager.SetFunctionalProperty(ownerUI, TOOLBAR_PANEL_ID, "EXTRADATA_PM_ID", extraDataParametersManager.PMId);

            // The display service is initialised with a null first argument and the function
            // manager, before its function is registered.
            commandPanelDisplayService.Initialize(null, this.functionManager);
            functionManager.RegisterFunctionService(deviceId + "Functions", "CommandPanelDisplay", "CommandPanelDisplay");

            base.InitializeDeviceView(ownerUI);
        }

        /// <summary>
        /// Virtual, so derived bricks can send more properties to the identification panel; only
        /// the functions manager is sent here.
        /// </summary>
        protected virtual void InitializeIdentificationPanel(OwnerUI deviceViewOwnerUI)
        {
            //Send the port of the services manager into the Identification panel.
            guiManager.
                SetFunctionalProperty(
                deviceViewOwnerUI,
                _IdentificationPanelGuiId,
                _IdentificationPanelFunctionsManagerGuiPropertyId,
                FunctionManager);
        }

        protected virtual void InitializeCommandPanels(OwnerUI commandPanelOwnerUI)
        {
            //The main command panel.
            guiManager.SetFunctionalProperty(commandPanelOwnerUI, _MainCommandPanelGuiId, _CommandPanelArchitectureElementOwnerFunctionalPropertyId, this);
            guiManager.SetFunctionalProperty(commandPanelOwnerUI, _MainCommandPanelGuiId, _CommandPanelInitializeCommandFunctionalPropertyId, null);
            guiManager.SetFunctionalProperty(commandPanelOwnerUI, _MainCommandPanelGuiId, _CommandPanelFunctionsManagerFunctionalPropertyId, functionManager);

            //The sub command panels - the sub devices.
            foreach (KeyValuePair<String, String> commandIdCommandConfigurationPath in commandPanelFilePaths)
            {
                //_MainCommandPanelGuiId has already been handled.
                Boolean isMainCommandPanel = commandIdCommandConfigurationPath.Key.Equals(_MainCommandPanelGuiId);
                // The main panel already received its owner and INITIALIZE properties above, so a
                // context entry carrying the main id only adds CONFIGURE.
                if (!isMainCommandPanel)
                {
                    guiManager.SetFunctionalProperty(commandPanelOwnerUI, commandIdCommandConfigurationPath.Key, _CommandPanelArchitectureElementOwnerFunctionalPropertyId, this);
                    guiManager.SetFunctionalProperty(commandPanelOwnerUI, commandIdCommandConfigurationPath.Key, _CommandPanelInitializeCommandFunctionalPropertyId, null);
                }

                //All the command panels need the actualy device path 
                //in order to substitute the "." by the actual device path.
                guiManager.SetFunctionalProperty(commandPanelOwnerUI, commandIdCommandConfigurationPath.Key, _CommandPanelConfigureCommandFunctionalPropertyId, commandIdCommandConfigurationPath.Value);
            }
        }

        protected virtual void InitializeWizards()
        {
            this.wizardService.Initialize(this.wizardManagerPort);
        }


        /// <summary>
        /// Register the OnTopology update service.
        /// </summary>
        private void RegisterUpdateToplogyServices()
        {
            // Both topology dialogs receive the same topology PM and owner; only MODE differs,
            // "Update" here and "Create" in RegisterCreateTopologyServices. The group name
            // resolves to "SystemFunctions" because Loading sets deviceId to "System".
            functionManager.RegisterFunctionService(deviceId + "Functions", "EditTopologyDialog", "EditTopologyDialogService");
            guiManager.SetFunctionalProperty(OwnerUI, "EditTopologyDialog", "TOPOLOGY_PM", this.parametersManager);
            guiManager.SetFunctionalProperty(OwnerUI, "EditTopologyDialog", "SYSTEM_DEVICE", this);
            guiManager.SetFunctionalProperty(OwnerUI, "EditTopologyDialog", "MODE", "Update");
        }

        /// <summary>
        /// Register the OnTopology creation service.
        /// </summary>
        private void RegisterCreateTopologyServices()
        {
            functionManager.RegisterFunctionService(deviceId + "Functions", "CreateTopologyDialog", "CreateTopologyDialog");
            guiManager.SetFunctionalProperty(OwnerUI, "CreateTopologyDialog", "TOPOLOGY_PM", this.parametersManager);
            guiManager.SetFunctionalProperty(OwnerUI, "CreateTopologyDialog", "SYSTEM_DEVICE", this);
            guiManager.SetFunctionalProperty(OwnerUI, "CreateTopologyDialog", "MODE", "Create");
        }

        private void RegisterIdentifyInformationService()
        {
            functionManager.RegisterFunctionService(deviceId + "Functions", "IdentifyInformation", "IdentifyInformation");
        }

        /// <summary>
        /// Register the SetFactorySettings.
        /// </summary>
        private void RegisterFactorySettings()
        {
            // The function id and the service id differ here: the function SetFactorySettings maps
            // to the SetFactorySettingsScreen service, whose panel receives this brick as
            // SYSTEM_DEVICE.
            functionManager.RegisterFunctionService(deviceId + "Functions", "SetFactorySettings", "SetFactorySettingsScreen");
            guiManager.SetFunctionalProperty(this.OwnerUI, "SetFactorySettingsScreen", "SYSTEM_DEVICE", this);
        }

        /// <summary>
        /// Register the SetMacroConfigurations.
        /// </summary>
        private void RegisterMacroConfigurations()
        {
            functionManager.RegisterFunctionService(deviceId + "Functions", "SetMacroConfigurations", "SetMacroConfigurationsScreen");
            guiManager.SetFunctionalProperty(this.OwnerUI, "SetMacroConfigurationsScreen", "SYSTEM_DEVICE", this);
        }

        private void RegisterRefreshConfigurationService()
        {
            // These services register under their own Id, used both as function id and as service
            // id.
            functionManager.RegisterFunctionService(deviceId + "Functions", refreshConfiguration.Id, refreshConfiguration.Id);
        }
        
        private void RegisterRemoveProjectCompareService()
        {
            functionManager.RegisterFunctionService(deviceId + "Functions", _removeProjectCompare.Id, _removeProjectCompare.Id);
        }

        private void RegisterSelectPrintableData()
        {
            functionManager.RegisterFunctionService(deviceId + "Functions", "SelectPrintableData", "SelectPrintableData");
        }

        private void RegisterUCServices()
        {
            // SwitchSynchronization later changes the "Connect" and "Disconnect" functions of the
            // SystemFunctions group by those names.
            functionManager.RegisterFunctionService(deviceId + "Functions", connectService.Id, connectService.Id);
            functionManager.RegisterFunctionService(deviceId + "Functions", disconnectService.Id, disconnectService.Id);
            functionManager.RegisterFunctionService(deviceId + "Functions", identifyService.Id, identifyService.Id);
        }

        private void InitializeImportExportServices()
        {
            // Registers the six import and export services under their Ids in the SystemFunctions
            // group.
            functionManager.RegisterFunctionService(deviceId + "Functions", import.Id, import.Id);
            functionManager.RegisterFunctionService(deviceId + "Functions", export.Id, export.Id);
            functionManager.RegisterFunctionService(deviceId + "Functions", importLoaderData.Id, importLoaderData.Id);
            functionManager.RegisterFunctionService(deviceId + "Functions", exportLoaderData.Id, exportLoaderData.Id);
            functionManager.RegisterFunctionService(deviceId + "Functions", importPS2Data.Id, importPS2Data.Id);
            functionManager.RegisterFunctionService(deviceId + "Functions", importConversionData.Id, importConversionData.Id);
        }

        private void InitializeDevicePMTree()
        {
            if (parametersManager != null)
            {
                // The PM is stored in the device PM tree under "SlotId,deviceId". With no SlotId
                // the key is ",System"; with SlotId "A1" it is "A1,System". Nothing is stored or
                // sent when there is no parameters manager.
                string pmPath = string.Empty;

                if (SlotId != null)
                {
                    pmPath += SlotId;
                }

                pmPath += ",";
                pmPath += deviceId;

                devicePMTree.SetElement(pmPath, parametersManager);

                //distribute the Parameter Manager.
                if (devicesPMPort != null)
                {
                    devicesPMPort.SetDevicesPM(devicePMTree);
                }
            }
        }
        protected override void InitializeScope()
        {
            // scopeSupported is set to true only when the ExtraDataPM model holds a ScopeConfig
            // configuration. It is never reset here, so a true value set earlier stays; the debug
            // lines only report the outcome.
            if (ExtraDataParametersManager != null)
            {
                ParametersManager.Valorizations.Model.IModel model = ExtraDataParametersManager.GetModel("ExtraDataPM");
                if (model != null)
                {
                    ParametersManager.Valorizations.Configurations.IConfiguration scopeConfig = model.GetConfiguration("ScopeConfig");
                    if (scopeConfig != null)
                    {
                        scopeSupported = true;
                    }
                }
            }
            if (ScopeSupported)
            {
                Debug.WriteLine("Scope Supported by " + DeviceId);
            }
            else
            {
                Debug.WriteLine("Scope not Supported by " + DeviceId);
            }
        }

        protected override void Releasing()
        {
            //Update the local stored DOM.
            this.SavedData = null;

            //Unbind all the widgets used by the UserControls from all the widgets PMs.
            ReleaseCommandPanels();

            //Unbind all the widgets used by the UserControls from all the widgets PMs.
            ReleaseIdentificationPanel();

            // base.Releasing runs last, after the panels have received their RELEASE properties
            // while the GUI manager is still available.
            base.Releasing();
        }

        /// <summary>
        /// Builds an RTF report of consistency errors and warnings, shows it in a modal dialog when
        /// anything was found, and returns false only when a blocking error exists. A PS3 FDT skips
        /// the whole check and returns true. A false result also prohibits every function.
        /// </summary>
        public bool CheckConsistencyAlgorythm()
        {
            // error marks a blocking error and decides the return value; isFinalErrorResult marks
            // that anything, error or warning, was found and decides whether the report is stored
            // and shown.
            bool error = false;
            bool isFinalErrorResult = false;
            string sEc;
            IAttribute errorMessageAttr;
            StringBuilder errorReport = new StringBuilder();

            // The RTF header sets one font and a color table whose entries are used below: \cf1
            // (255,158,61) for warnings and \cf2 (255,0,0) for errors.
            errorReport.AppendLine("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Courier New;}}\\fs20\n");
            errorReport.AppendLine("{\\colortbl;\n \\red255\\green158\\blue61;\n \\red255\\green0\\blue0;}");

            // just execute the Dtm regarding the kind of device, PS3 or S2
            if (IsPS3FDT())
                return true;

            // The component set is read as a root value through the kernel. A missing value or XML
            // that does not parse both lead to Error 000 with the EC_000 message, and the checker
            // is not run.
            string componentSet = kernel.ReadPS3DBValueFromRoot("ComponentsDatas");

            if (componentSet == null)
            {

                sEc = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConsistencyErrorMessages|ATB#EC_000";
                errorMessageAttr = extraDataParametersManager.GetAttribute(sEc);
                errorReport.AppendLine("{\\pard \\cf2 \\b Error 000 :\\b0  \\par}");
                errorReport.AppendLine(errorMessageAttr.AsString());
                errorReport.Append("}");

                error = true;
                isFinalErrorResult = true;
            }

            // The document is only parsed when a value was read.
            XmlDocumentCom doc = new XmlDocumentCom();
            if (!error)
            {
                try
                {
                    doc.LoadXml(componentSet);
                }
                catch (Exception)
                {
                    sEc = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConsistencyErrorMessages|ATB#EC_000";
                    errorMessageAttr = extraDataParametersManager.GetAttribute(sEc);
                    errorReport.AppendLine("{\\pard \\cf2 \\b Error 000 :\\b0  \\par}");
                    errorReport.AppendLine(errorMessageAttr.AsString());
                    errorReport.Append("}");

                    error = true;
                    isFinalErrorResult = true;
                }
            }
            if (!error)
            {
                // Each Error node of the dumped list has a code attribute and zero to three child
                // nodes, whose value attributes fill the message template.
                ConsistencyChecker checker = new ConsistencyChecker();
                ErrorList consistencyErrorList = checker.CheckConsistency(doc);
                if (consistencyErrorList.hasErrors)
                {
                    isFinalErrorResult = true;
                    XmlDocument xmlErrorList = new XmlDocument();
                    consistencyErrorList.DumpToXml(xmlErrorList);

                    // Error elements are collected from anywhere under the root of the dumped
                    // list.
                    XmlNodeList xmlErrorListElements = xmlErrorList.DocumentElement.GetElementsByTagName("Error");

                    foreach (XmlNode nodeError in xmlErrorListElements)
                    {
                        string errorStart;

                        // Codes below 100 are errors that make the method return false; 100 and
                        // above are warnings that only appear in the report. Example: code "42"
                        // sets error and a red Error 42 line; code "120" adds a Warning 120 line,
                        // but the method still returns true.
                        if (int.Parse(nodeError.Attributes["code"].Value) < 100)
                        {
                            error = true;
                            errorStart = "{\\pard \\cf2 \\b Error " + nodeError.Attributes["code"].Value
                                            + " :\\b0  \\par}";
                        }
                        else
                            errorStart = "{\\pard \\cf1 \\b Warning " + nodeError.Attributes["code"].Value
                                            + " :\\b0  \\par}";

                        // The message template is looked up by code in the
                        // ConsistencyErrorMessages parameter; code 42, for example, reads
                        // ATB#EC_42.
                        sEc = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConsistencyErrorMessages|ATB#EC_"
                              + nodeError.Attributes["code"].Value;
                        errorMessageAttr = extraDataParametersManager.GetAttribute(sEc);

                        errorReport.AppendLine(errorStart);
                        errorReport.AppendLine("{\\pard ");
                        XmlNodeList errorListChild = nodeError.ChildNodes;
                        // The child count decides how many placeholders are filled. With two or
                        // three values each one is wrapped in \b ... \b0 so the RTF shows it bold,
                        // while a single value is inserted plain. With more than three children
                        // the message text is left out and only the heading appears.
                        switch (errorListChild.Count)
                        {
                            case 0:
                                errorReport.Append(errorMessageAttr.AsString());
                                break;
                            case 1:
                                errorReport.Append(String.Format(errorMessageAttr.AsString(),
                                                                 errorListChild[0].Attributes["value"].Value));
                                break;
                            case 2:
                                errorReport.Append(
                                    String.Format(errorMessageAttr.AsString(), "\\b " + errorListChild[0].Attributes["value"].Value + " \\b0",
                                                  "\\b " + errorListChild[1].Attributes["value"].Value + " \\b0"));
                                break;
                            case 3:
                                errorReport.Append(String.Format(errorMessageAttr.AsString(), "\\b " + errorListChild[0].Attributes["value"].Value + " \\b0",
                                                                 "\\b " + errorListChild[1].Attributes["value"].Value + " \\b0",
                                                                 "\\b " + errorListChild[2].Attributes["value"].Value + " \\b0"));
                                break;
                        }
                        // Each entry closes its paragraph and adds an empty paragraph as spacing;
                        // the report's closing brace is appended after the loop.
                        errorReport.Append(" \\par}");
                        errorReport.AppendLine("{\\pard  \\par}");
                    }
                    errorReport.Append("}");
                }
            }
            if (isFinalErrorResult)
            {
                // The complete report is also stored in the ConsistencyError attribute before the
                // dialog shows it.
                sEc = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConsistencyErrorMessages|ATB#ConsistencyError";
                errorMessageAttr = extraDataParametersManager.GetAttribute(sEc);
                errorMessageAttr.ChangeFromString(this, errorReport.ToString());
                // A new Form hosts the error panel and is sized to it; ShowDialog blocks until the
                // user closes it.
                Form parent = new Form();

                ErrorDialogPanel errorDialog = new ErrorDialogPanel(errorReport.ToString(), parent);

                errorDialog.Dock = DockStyle.Fill;
                parent.Size = errorDialog.Size;
                parent.Controls.Add(errorDialog);

                parent.ShowDialog();
            }
            // Only blocking errors prohibit the functions; warnings alone leave them available.
            if (error)
                functionManager.ProhibitAllFunctions();

            return (!error);
        }

        /// <summary>
        /// Is PS3 Fdt
        /// </summary>
        /// <returns>true for a PS3, false elsewhere</returns>
        public bool IsPS3FDT()
        {
            //The InformationManager isn't yet available if the protocols check failed.
            //In this case, the S2 SDK behaviour is to assume that the FDT isn't a PS3 FDT.
            if (kernel.InformationsManager == null)
            {
                return false;
            }

            // isPS3Fdt is bound in LoadEnvironmentPM and set from the FDT domain in
            // NotifyDomainAdded; until then it holds the environment model's value.
            return (this.isPS3Fdt.AsBoolean());
        }

        /// <summary>
        /// The temporary file that a mode change keeps open (exclusively) until the next one is let go with the system
        /// device, so that a system device started after it under the same tag can read it.
        /// </summary>
        public override void BeforeRelease()
        {
            // The base release runs first. The exclusive stream is then closed, so the next system
            // device with the same tag can open the file.
            base.BeforeRelease();
            if (tempfileStream != null)
            {
                tempfileStream.Close();
                tempfileStream = null;
            }
        }

        protected override void ReleaseDeviceView()
        {
            base.ReleaseDeviceView();

            // As in the base: the device view is gone with the GUI manager, when that is released first.
            if (this.guiManager != null)
            {
                // Undoes what the device view setup registered: the PM is removed as an attribute
                // provider of the tabs panel, the UI client is unregistered, and the
                // SystemFunctions toolbar is removed.
                Kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.RemoveAttributeProvider", new object[] { parametersManager });
                guiManager.SetFunctionalProperty("UNREGISTER_CLIENT#" + deviceId, (object)new object[] { ownerUI.UIOwnerId });
                guiManager.SetFunctionalProperty(OwnerUI, TOOLBAR_PANEL_ID, "REMOVE_TOOLBAR", deviceId + "Functions");
            }
        }

        protected virtual void ReleaseIdentificationPanel()
        {
        }

        protected virtual void ReleaseCommandPanels()
        {
            //The sub command panels - the sub devices.
            foreach (KeyValuePair<String, String> commandIdCommandConfigurationPath in commandPanelFilePaths)
            {
                // Sub panels receive RELEASE first and the main panel last, the reverse of
                // InitializeCommandPanels.
                Boolean isMainCommandPanel = commandIdCommandConfigurationPath.Key.Equals(_MainCommandPanelGuiId);
                if (!isMainCommandPanel)
                {
                    guiManager.SetFunctionalProperty(OwnerUI, commandIdCommandConfigurationPath.Key, _CommandPanelReleaseCommandFunctionalPropertyId, null);
                }
            }

            //The main command panel.
            guiManager.SetFunctionalProperty(OwnerUI, _MainCommandPanelGuiId, _CommandPanelReleaseCommandFunctionalPropertyId, null);
        }

        protected override void LoadDataInLinkedBricks()
        {
            base.LoadDataInLinkedBricks();

            // The printable hierarchy file is handed over after the base linked-data load; an
            // empty path is passed when the context had no PrintableHierarchyFile.
            printManager.SetPrintableDataHierarchy(printableHierarchyFilePath);
        }

        /// <summary>
        /// Loads, in this order: the PM model resources, the topology models from the buffered file
        /// texts, and the saved models data. It then registers the PM as an attribute provider,
        /// loads the topology dependency files and the configured ones, and finally loads the
        /// environment model.
        /// </summary>
        protected override void LoadPMAndDE()
        {
            if (parametersManager != null)
            {
                foreach (string modelFile in parametersManagerModelFiles)
                {
                    parametersManager.LoadModelFromResource(deviceId, modelFile, null);
                }

                //Load the topology models.
                parametersManager.LoadModelsFromFiles(null, topologyFiles.pmDataBuffers);
                // The buffers are consumed here. After Clear the list is set to null, so the
                // topology model files load once for each brick.
                topologyFiles.pmDataBuffers.Clear();
                topologyFiles.pmDataBuffers = null;

                //Load the saved models data.
                XmlElement data = SavedData;
                if (data != null)
                {
                    // Saved project data is loaded after the model files, so its values come last.
                    XmlNode modelsDataNode = data.SelectSingleNode(_SavedDatasParametersManagerModelsDatasXPath);
                    if (modelsDataNode != null)
                    {
                        parametersManager.LoadModelFromResource(null, modelsDataNode.OuterXml);
                    }
                }
            }

            if (dependenciesEngine != null)
            {
                if (parametersManager != null)
                {
                    dependenciesEngine.RegisterAttributeProvider(parametersManager);
                }

                // Topology dependency files are loaded before the brick's configured dependency
                // files.
                int dependenciesFilesCount = topologyFiles.dependenciesFiles.Count;
                for (int i = 0; i < dependenciesFilesCount; i++)
                {
                    dependenciesEngine.LoadDependenciesFile(topologyFiles.dependenciesFiles[i], true);
                }

                foreach (string dependenciesFile in dependenciesEngineFiles)
                {
                    dependenciesEngine.LoadDependencies(deviceId, dependenciesFile, true, null);
                }

                // Like the PM buffers, this path list is null afterwards. The block only runs when
                // a dependencies engine exists.
                topologyFiles.dependenciesFiles.Clear();
                topologyFiles.dependenciesFiles = null;
            }

            LoadEnvironmentPM();
        }

        private void LoadEnvironmentPM()
        {
            // Environment.PM.xml is resolved under this brick's data path and loaded into the
            // extra-data PM. The attributes this class reads are then cached from it, so every
            // path used below has to exist in that model.
            string environmentFilePath = kernel.GetFullAbsoluteDataPath(this, "Environment.PM.xml");
            ExtraDataParametersManager.LoadModelFromResource(deviceId, environmentFilePath, null);

            isPS3Fdt = extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt");
            isDirectMode = extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsDirectMode");
            showHideIdentificationArea = extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ShowHideIdentificationArea");
            editingMode = extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#EditingMode");
            // From here on, each change of the editing-mode flag suspends or restores all
            // functions through OnEditingModeChanged.
            editingMode.ValueChanged += OnEditingModeChanged;

            deviceStatus = extraDataParametersManager.GetAttribute(DEVICE_STATUS_PATH);
            dataSourceDevice = extraDataParametersManager.GetAttribute(DATA_SOURCE_DEVICE_PATH);
            dataSetState = extraDataParametersManager.GetAttribute(DATASET_STATE_PATH);

            GetRootDevice();

            // The synchronised attribute keeps isInSynchroMode up to date through
            // OnSynchronizationChanged.
            EnumAttribute<uint> synchronizedAttribute = (EnumAttribute<uint>)
                                                        ExtraDataParametersManager.
                                                            GetAttribute(_SynchronizedAttributeParametersManagerPath);
            synchronizedAttribute.ValueChanged += OnSynchronizationChanged;

            IAttribute userLevelAttribute = extraDataParametersManager.GetAttribute("MDL#Environment|CFG#ProjectInformation|PRM#UserInformation|ATB#UserLevel");
            userLevelAttribute.ValueChanged += userLevelAtt_ValueChanged;
            // The handler is called once directly, so the kernel's user level matches the stored
            // value before any change event fires.
            userLevelAtt_ValueChanged(null, userLevelAttribute);
        }

        /// <summary>
        /// Maps the stored user-level string to the kernel's UserLevel. Only "observer" also
        /// disables EditTopologyDialog; any other unknown string maps to Observer without disabling
        /// it, and this handler never enables the dialog again when the level rises.
        /// </summary>
        private void userLevelAtt_ValueChanged(object sender, IAttribute attribute)
        {
            UserLevel userLevel;
            switch (attribute.AsString())
            {
                case "observer":
                    userLevel = UserLevel.Observer;
                    functionManager.DisableFunctions(new String[] { "EditTopologyDialog" });
                    break;
                case "operator":
                    userLevel = UserLevel.Operator;
                    break;
                case "maintenance":
                    userLevel = UserLevel.Maintenance;
                    break;
                case "planningEngineer":
                    userLevel = UserLevel.PlanningEngineer;
                    break;
                default:
                    userLevel = UserLevel.Observer;
                    break;
            }
            kernel.UserLevel = userLevel;
        }

        #region TopologyFiles Handling

        protected void RetrieveTopologyFiles()
        {
        }

        #endregion        

        /// <summary>
        /// Starts the brick.
        /// </summary>
        public override void Start()
        {
            // The flag is read before base.Start runs, so topology creation happens only on the
            // first start and later starts skip it.
            bool wasAlreadyStarted = BrickIsAlreadyStarted;

            base.Start();

            if (!wasAlreadyStarted)
            {
                //Create/Update the nodes.
                StartTopologyCreation();
            }
        }

        protected override void OnPostLoadData()
        {
            // Covers data that is loaded after the brick has already started: the topology is
            // built then, unless an earlier UpdateTopology that added modules has already set
            // isTopologyInitialized.
            if (BrickIsAlreadyStarted && !this.isTopologyInitialized)
            {
                //Create/Update the nodes.
                StartTopologyCreation();
            }
        }

        private void StartTopologyCreation()
        {
            // With saved project data, every sub configuration of System_Current is blanked so
            // that UpdateTopology compares New against a cleared Current. After the update, New is
            // copied to Current. Without saved data, no modules are loaded here and only the label
            // ids are set.
            XmlElement data = SavedData;
            if (data != null &&
                !data.Equals(string.Empty))
            {
                #region Reset current Configuration

                IConfiguration devicesCurrentConfig = parametersManager.GetElement("MDL#Topology|CFG#System_Current") as IConfiguration;
                if (devicesCurrentConfig != null)
                {
                    foreach (IConfiguration configuration in devicesCurrentConfig.GetSubConfigurations())
                    {
                        CleanCurrentConfiguration(configuration);
                    }
                }

                #endregion

                UpdateTopology();
                // Copying after the update makes Current equal to what was just applied, which is
                // the baseline for the next comparison.
                CopyConfigurationFromNewToCurrent();
            }

            // Both group-hierarchy label ids end up as the same path: the PM id, MDL#Topology,
            // CFG#DeviceIdentificationData and ATB#DeviceName, joined by ElementPath.
            string pmId = ParametersManager.PMId;
            string mdlNode = ElementPath._CreateNode("MDL", "Topology");
            string cfgNode = ElementPath._CreateNode("CFG", "DeviceIdentificationData");
            string atbName = ElementPath._CreateNode("ATB", "DeviceName");
            string parameterPath = ElementPath._CreatePathFromNodes(new string[] { pmId, mdlNode, cfgNode, atbName });
            FactorySettingsGroupHierarchyDeviceLabelId = parameterPath;

            pmId = ParametersManager.PMId;
            mdlNode = ElementPath._CreateNode("MDL", "Topology");
            cfgNode = ElementPath._CreateNode("CFG", "DeviceIdentificationData");
            atbName = ElementPath._CreateNode("ATB", "DeviceName");
            parameterPath = ElementPath._CreatePathFromNodes(new string[] { pmId, mdlNode, cfgNode, atbName });
            MacroConfigurationsGroupHierarchyDeviceLabelId = parameterPath;
        }

        private void CopyConfigurationFromNewToCurrent()
        {
            // The copier receives the same "New"/"Current" keywords that appear in the
            // configuration names System_New and System_Current.
            IModel model = parametersManager.GetModel("Topology");
            IConfiguration currentConfig = GetTopologyConfiguration(model, "Current");
            IConfiguration newConfig = GetTopologyConfiguration(model, "New");

            ParametersManager.Tools.ModelCopier copier = new ParametersManager.Tools.ModelCopier();
            copier.SourceKeyword = "New";
            copier.DestinationKeyword = "Current";
            copier.CopyConfiguration(newConfig, currentConfig);
        }

        /// <summary>
        /// Builds "System_" + type, so "Temp" gives System_Temp. The assert only checks in debug
        /// builds; otherwise a missing configuration is returned as null.
        /// </summary>
        private IConfiguration GetTopologyConfiguration(IModel topologyModel, string configurationType)
        {
            string configurationName = BuildSystemConfigurationName(configurationType);
            IConfiguration config = topologyModel.GetConfiguration(configurationName);
            Debug.Assert(config != null);
            return config;
        }

        /// <summary>
        /// Empty override without a base call, so no attribute-change subscriptions are made
        /// through this hook for the system brick.
        /// </summary>
        protected override void RegisterToAttributesChanges()
        {

        }

        private string BuildSystemConfigurationName(string configurationType)
        {
            return "System_" + configurationType;
        }

        /// <summary>
        /// Recursively, depth first, sets every extended attribute of every parameter to an empty
        /// string and resets both module lists to "{}" on each configuration level.
        /// </summary>
        private void CleanCurrentConfiguration(IConfiguration configuration)
        {
            IList<IParameter> parameters = configuration.GetParameters();
            foreach (IParameter parameter in parameters)
            {
                Dictionary<string, IExtendedAttribute> parAttributes = parameter.GetAttributes();
                if (parAttributes != null)
                {
                    foreach (IExtendedAttribute attribute in parAttributes.Values)
                    {
                        attribute.ChangeFromString(this, "");
                    }
                }
            }
            // Both module lists are reset on every level, which is what
            // AnalyzeDeviceModuleToLoadAttributes and AnalyzeAdditionalModulesToLoadAttributes
            // later read as the Current side.
            configuration.GetAttribute("DeviceModuleToLoad").ChangeFromString(this, "{}");
            configuration.GetAttribute("AdditionalModulesToLoad").ChangeFromString(this, "{}");

            IList<IConfiguration> subConfigurations = configuration.GetSubConfigurations();
            foreach (IConfiguration subConfig in subConfigurations)
            {
                CleanCurrentConfiguration(subConfig);
            }
        }

        /// <summary>
        /// Writes the Topology model data once, before the first device entry. It then writes one
        /// DeviceData element per loaded device brick and one AdditionalModuleData element per
        /// additional module, each keyed by the module's FullId. With no loaded device brick the
        /// Topology data is not written at all. The data set state goes back to unmodified at the
        /// end.
        /// </summary>
        protected override void DoSave(XmlElement deviceDataElement)
        {
            XmlDocument doc = deviceDataElement.OwnerDocument;

            Boolean PMAlreadySaved = false;
            // Save data of the system device
            foreach (DeviceBrick device in loadedDeviceBricks.Values)
            {
                #region Save data of this device

                if (!PMAlreadySaved)
                {
                    XmlElement pmDataElement = doc.CreateElement(_ParametersManagerDataNodeName);
                    pmDataElement.
                        SetAttribute(_ParametersManagerDataVersionAttributeName, _ParametersManagerDataVersionAttributeDefaultValue);
                    string pMXMLString = parametersManager.SaveModelData("Topology");
                    pmDataElement.InnerXml = pMXMLString;
                    deviceDataElement.AppendChild(pmDataElement);

                    // The search starts two levels up from the element, or at the element itself
                    // when there is no grandparent element, and removes every Prop node whose
                    // valueId is SupportedValues.
                    XmlElement testdata = deviceDataElement;
                    if (deviceDataElement.ParentNode != null)
                    {
                        if (deviceDataElement.ParentNode.ParentNode != null)
                        {
                            XmlElement xmlElement = deviceDataElement.ParentNode.ParentNode as XmlElement;
                            if (xmlElement != null)
                                testdata = xmlElement;
                        }
                    }
                    //After saving odel to file, we need to remove "SupportedValues" attribute because loading will fail in case of TC10
                    XmlNodeList supValPropNodeList = testdata.SelectNodes(".//Prop[@valueId=\"SupportedValues\"]");
                    foreach (XmlElement supValProp in supValPropNodeList)
                    {
                        XmlNode parentProductLineGroupHierarchyStartNode = supValProp.ParentNode;
                        parentProductLineGroupHierarchyStartNode.RemoveChild(supValProp);
                    }

                }


                XmlElement deviceDataXmlElement = doc.CreateElement(_DeviceDataNodeName);
                deviceDataElement.AppendChild(deviceDataXmlElement);
                // The device's architecture owner is cast to IModule, which writes its own data
                // into the new element.
                IModule module = (IModule)device.ArchitectureOwner;
               
                deviceDataXmlElement.SetAttribute("deviceId",module.FullId);
                module.Save(deviceDataXmlElement);

                PMAlreadySaved = true;
                #endregion
            }

            foreach (IAdditionalModule existingAdditionalModule in loadedAdditionalModules.Values)
            {
                #region Save data of this additional module

                XmlElement additionalModuleDataXmlElement = doc.CreateElement("AdditionalModuleData");
                deviceDataElement.AppendChild(additionalModuleDataXmlElement);
                additionalModuleDataXmlElement.SetAttribute("additionalModuleId", existingAdditionalModule.FullId);
                existingAdditionalModule.Save(additionalModuleDataXmlElement);

                #endregion
            }

            // Sets the data set state to 0, so a completed save reads as unmodified.
            this.dataSetState.ChangeFrom(this, NO_DATASET_MODIFIED);
        }

        /// <summary>
        /// A second registration under the same DeviceId is ignored, so the first brick registered
        /// stays in the registry.
        /// </summary>
        public void RegisterDevice(IDeviceBrick newDevice)
        {
            string deviceId = newDevice.DeviceId;
            bool deviceIsAlreadyRegistered = loadedDeviceBricks.ContainsKey(deviceId);
            if (!deviceIsAlreadyRegistered)
            {
                loadedDeviceBricks.Add(deviceId, newDevice);
            }
        }

        public void UnregisterDevice(IDeviceBrick deviceToUnregister)
        {
            String deviceId = deviceToUnregister.DeviceId;

            // The parent is told to drop this sub device first; the brick then leaves the
            // registry. Removing an unknown id has no effect.
            IDeviceBrick parentDevice = deviceToUnregister.ParentDevice;
            if (parentDevice != null)
            {
                parentDevice.SetSubDevice(null, deviceId, null);
            }

            this.loadedDeviceBricks.Remove(deviceId);
        }

        /// <summary>
        /// Keyed by AdditionalModuleId; a module whose id is already registered is ignored, as in
        /// RegisterDevice.
        /// </summary>
        public void RegisterAdditionalModule(IAdditionalModule newModule)
        {
            string moduleId = newModule.AdditionalModuleId;
            bool moduleAlreadyinSystem = this.loadedAdditionalModules.ContainsKey(moduleId);
            if (!moduleAlreadyinSystem)
            {
                this.loadedAdditionalModules.Add(moduleId, newModule);
            }
        }

        public void UnregisterAdditionalModule(IAdditionalModule moduleToUnregister)
        {
            String moduleId = moduleToUnregister.AdditionalModuleId;

            // The module is detached from its associated device before it is removed from the
            // registry.
            IDeviceBrick parentdevice = moduleToUnregister.AssociatedDevice;
            if (parentdevice != null)
            {
                parentdevice.SetAdditionalModule(moduleId, null);
            }

            this.loadedAdditionalModules.Remove(moduleId);
        }


        /// <summary>
        /// Object-parameter form for callbacks; the argument is ignored.
        /// </summary>
        private void UpdateTopology(Object obj)
        {
            UpdateTopology();
        }

        /// <summary>
        /// Applies the difference between the New and Current topology configurations. It collects
        /// the modules to remove and add, loads or unloads them as dynamic modules, links the new
        /// bricks into the device tree, restores their data, and notifies the TopologyService
        /// before and after. It does not copy New to Current; its callers do that once it returns.
        /// </summary>
        public void UpdateTopology()
        {
            this.updateTopologyInProgress = true;

            //In case of TS1 context : the configuration is allowed even if nothing is hooked.
            if (!IsPS3FDT())
            {
                // Outside a PS3 FDT, Configuration stays disabled for the whole update and is
                // enabled again near the end.
                FunctionManager.DisableFunctions(new String[] { "Configuration" });
            }

            functionManager.EnableNotifications(false);

            #region TC10

            XmlDocument savedProject = null;
            XmlDocument tempFilepathRetrievedDatas = null;
            string fileName = string.Empty;
            // During a standard/expert mode change, the current project is saved through the state
            // machine first, so its data can be restored once the module set has changed.
            if (ModeChangingBetweenStandardAndExpert)
            {
                string path;

                #region Saved data
                // Saving is requested only when the get-data-to-save function may run.
                // SAVE_REQUESTED is raised, the SAVING state awaited and the condition cleared
                // again whatever the outcome. A save failure is reported at Info level and leaves
                // savedProject null.
                if (kernel.StatesManager.FunctionCanBeLaunched(ArchitectureLayer.Architecture.States.Functions.ArchiLayer_GetDataToSave))
                {
                    //on enregistre le Project
                    kernel.StatesManager.ChangeCondition(ArchitectureLayer.Architecture.States.Conditions.SAVE_REQUESTED, true);
                    try
                    {

                        if (kernel.StatesManager.WaitForState(ArchitectureLayer.Architecture.States.States.SAVING))
                        {                            
                            savedProject = kernel.ModulesManager.SaveModulesData();
                        }
                    }
                    catch (Exception e)
                    {
                        kernel.ServicesManager.NotifyError(ErrorLevel.Info, "error while saving the data");
                        Debug.WriteLine("Exception::UpdateTopology. Message=" + e.Message);
                    }
                    kernel.StatesManager.ChangeCondition(ArchitectureLayer.Architecture.States.Conditions.SAVE_REQUESTED, false);
                }
                #endregion

                #region generate file path
                // The temp file lies in the user temp folder and is named after the system tag;
                // tag "Line1" gives "<temp>\Line1", so devices with the same tag share the file.
                path = Path.GetTempPath();
                
                fileName = kernel.SystemTag;
                tempFilePath = Path.Combine(path, fileName);
                #endregion

                #region TempSavedDatas
                //on recupere les données temporaires
                if (File.Exists(tempFilePath))
                {
                    // The exclusive stream this brick holds on the file has to be closed before
                    // the file can be loaded.
                    if (tempfileStream != null)
                    {
                        tempfileStream.Close();                        
                    }
                    tempFilepathRetrievedDatas = new XmlDocument();
                    // With XmlResolver set to null, external references in the temp file are not
                    // resolved during Load.
                    tempFilepathRetrievedDatas.XmlResolver = null;
                    tempFilepathRetrievedDatas.Load(tempFilePath);
                }
                #endregion
            }
            #endregion          
            

            // Each device sub configuration of System_New is paired with the Current one of the
            // same slot, for example "Slot1_New" with "Slot1_Current". AnalyzeConfigurations fills
            // toRemove and toAdd, with device paths as keys and module names as values.
            IModel model = parametersManager.GetModel("Topology");
            IConfiguration newConfiguration = model.GetConfiguration("System_New");
            IConfiguration currentConfiguration = model.GetConfiguration("System_Current");
            Dictionary<string, string> toRemove = new Dictionary<string, string>();
            Dictionary<string, string> toAdd = new Dictionary<string, string>();
            IList<IConfiguration> devicesNewConfigs = newConfiguration.GetSubConfigurations();
            foreach (IConfiguration deviceNew in devicesNewConfigs)
            {
                IConfiguration deviceCurrent = currentConfiguration.GetSubConfiguration(_BuildSlotId(deviceNew.Id) + "_Current");

                AnalyzeConfigurations(string.Empty, deviceCurrent, deviceNew, ref toRemove, ref toAdd);
            }

            // Update topology service
            kernel.ServicesManager.ExecuteInternalService("TopologyService", new object[] { TopologyServiceType.BeforeTopologyUpdate, toRemove, toAdd });

            // Only the removed ids go to the modules manager; the module names are not needed for
            // removal.
            List<string> toRemoveList = new List<string>();

            foreach (string key in toRemove.Keys)
            {
                toRemoveList.Add(key);
            }

            // Both documents are null when nothing is to be added, which makes
            // isDynamicModuleNeedAdd false.
            string toAddModule = CreateModuleDocument(toAdd);
            string toAddContext = CreateContextDocument(toAdd);
            //ToAdd has type of Dictionary<string, string>, key is deviceId, Value is data path of module.config
            bool isDynamicModuleNeedRemove = toRemoveList.Count > 0;
            bool isDynamicModuleNeedAdd = (toAddModule != null);
            if (isDynamicModuleNeedRemove || isDynamicModuleNeedAdd)
            {
                #region Update dynamic modules
                // A single call removes the listed module ids and loads the new module and context
                // documents.
                kernel.ModulesManager.UpdateDynamicModules(toRemoveList, toAddModule, toAddContext);

                //Disable the functions again in case modules with functions were added in the previous service call.
                //By default all the functions are supposed to be disabled when adding new modules dynamically.
                functionManager.EnableNotifications(false);
                #endregion
            }

            #region Associate the devices
            // Linking only happens when modules were added. An update that only removes modules
            // skips it and leaves isTopologyInitialized untouched.
            if (isDynamicModuleNeedAdd)
            {
                IList<IConfiguration> configurations = newConfiguration.GetSubConfigurations();

                foreach (IConfiguration configuration in configurations)
                {
                    LinkDevices(string.Empty, configuration, this, toAdd);
                }

                // Three cases decide how data is restored. On first creation without saved data,
                // the added devices are initialised empty. When a project is opened, SavedData is
                // applied and then cleared so it is not applied twice. On any later change,
                // mode-change data is restored, or else the added devices are just initialised.
                // initializeDevice is false only in the temp-file restore.
                bool initializeDevice = true;

                //if from Topology creation mode and no data saved before
                if (SavedData == null && !this.isTopologyInitialized)
                {
                    UpdateModulesFromSavedData(SavedData, toAdd, initializeDevice);
                    Debug.WriteLine("basicmode : creation mode applied");
                }
                //if from project opening mode :
                else if (SavedData != null && !this.isTopologyInitialized)
                {
                    initializeDevice = true;

                    UpdateModulesFromSavedData(SavedData, toAdd, initializeDevice);
                    SavedData = null;
                    Debug.WriteLine("basicmode : open from saved project mode applied");
                }
                else
                {
                    Debug.WriteLine("basicmode : topology modification mode applied");
                    if (ModeChangingBetweenStandardAndExpert)
                    {
                        #region ModeChanging

                        // The temp file exists only when it was found at the start of this call.
                        // Its root's inner XML is compressed module data; it is decompressed and
                        // loaded into all modules, and the added devices are then updated without
                        // initialisation.
                        if (tempFilepathRetrievedDatas != null)
                        {
                            //on charge les données enregistrés avant temporairement sous le path tempFilepathRetrievedDatas
                            //on restore ces dernieres
                            string savedDatas = tempFilepathRetrievedDatas.DocumentElement.InnerXml;
                            XmlDocument tempDocument = new XmlDocument();
                            tempDocument.InnerXml = CommonTools.IO.FilesManager.Decompress(savedDatas);
                            kernel.ModulesManager.LoadModulesData(tempDocument);
                            initializeDevice = false;
                            UpdateModulesFromSavedData(SavedData, toAdd, initializeDevice);
                            SavedData = null;
                            Debug.WriteLine("basicmode : topology modification mode : temp file data applied");
                        }

                        // The project saved at the start of this call is restored and the added
                        // devices are initialised. The old temp file is then replaced by this save
                        // and reopened with FileShare.None, so it stays locked until the next mode
                        // change or BeforeRelease.
                        if (savedProject != null)
                        {
                            //on restore ces dernieres
                            string savedDatas = savedProject.DocumentElement.InnerXml;
                            XmlDocument tempDocument = new XmlDocument();
                            tempDocument.InnerXml = CommonTools.IO.FilesManager.Decompress(savedDatas);
                            kernel.ModulesManager.LoadModulesData(tempDocument);

                            initializeDevice = true;

                            UpdateModulesFromSavedData(SavedData, toAdd, initializeDevice);
                            SavedData = null;
                            Debug.WriteLine("basicmode : topology modification mode : temp saved data applied");

                            if (File.Exists(tempFilePath))
                            {
                                if (tempfileStream != null)
                                {
                                    tempfileStream.Close();
                                }
                                File.Delete(tempFilePath);
                                Debug.WriteLine("basicmode : file deleted path =" + tempFilePath);
                            }
                            
                            //on sauvegarde les données dans le fichier temporaire
                            savedProject.Save(tempFilePath);
                            // On ouvre le fichier en ecriture exclusive
                            // bloque les autres applications en lecture
                            tempfileStream = new FileStream(tempFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                            Debug.WriteLine("basicmode : file created path =" + tempFilePath);
                        }
                        #endregion
                    }
                    else
                    {
                        initializeDevice = true;

                        UpdateModulesFromSavedData(SavedData, toAdd, initializeDevice);
                    }
                }
            }
            #endregion

            // Notifications are enabled again before the dynamic modules are post-initialised.
            functionManager.EnableNotifications(true);

            base.Kernel.ModulesManager.PostInitializeDynamicModules();

            // TopologyUpdated runs only when the tree has at least one sub device.
            if (subDevices.Count != 0)
                TopologyUpdated();

            //reload translations to deal with new items
            m_isLoadingTranslations = true;
            // m_isLoadingTranslations is true only while the languages manager reactivates, which
            // is what IsLoadingTranslations reports to other code.
            languagesManager.Activate();
            m_isLoadingTranslations = false;

            // The assert reports a missing IsDirectMode only in debug builds; in other builds the
            // change is simply skipped.
            Debug.Assert(isDirectMode != null, "Please define IsDirectMode attribute in Envirnment.PM.XML, check version specific migration doc for more info");
            if (isDirectMode != null)
            {
                isDirectMode.ChangeFrom(this, true);
            }

            // Call TopologyApplied event when topology has applied
            if (TopologyApplied != null)
                TopologyApplied();

            // Update the flag if it is the first topology creation
            if (isDynamicModuleNeedAdd)
            {
                // The flag is set only after modules were actually added, so an update that adds
                // nothing keeps StartTopologyCreation reachable through OnPostLoadData.
                this.isTopologyInitialized = true;
            }

            // Update topology service
            kernel.ServicesManager.ExecuteInternalService("TopologyService", new object[] { TopologyServiceType.AfterTopologyUpdate, toRemove, toAdd });

            //*** Topology Management ***
            kernel.NotifyArchitectureUpdated();

            this.updateTopologyInProgress = false;

            // Update the Configuration later because the topology is updated after the 
            // pm widgets are really initialized
            if (!IsPS3FDT())
            {
                FunctionManager.EnableFunctions(new String[] { "Configuration" });
            }

            this.guiManager.SetFunctionalProperty("DeviceViewPanel", "TopologyChanged", this.TopologyCreated);

            //Reinit the commandpanel
            if (ModeChangingBetweenStandardAndExpert)
            {
                // After a mode change the command panel is reloaded and the flag is cleared, so
                // the next update takes the normal path.
                this.guiManager.SetFunctionalProperty("DeviceViewPanel", "RELOAD_COMMANDPANEL", "");
                ModeChangingBetweenStandardAndExpert = false;
            }

            //Dispose the zipfile if possible
            if (kernel != null && kernel.FilesManager != null)
            {
                kernel.FilesManager.DisposeZipFile();
            }

        }

        /// <summary>
        /// Update all the modules loaded from data if exists.
        /// </summary>
        /// <param name="savedData"></param>
        /// <param name="toAddList"></param>
        private void UpdateModulesFromSavedData(XmlElement savedData, Dictionary<String, String> toAddList, bool initializeDevice)
        {
            #region Fill the map with module data to be restored.

            // The map is built only from non-empty saved data. It is keyed by the deviceId and
            // additionalModuleId attributes of the saved elements and holds each element's first
            // ModuleData descendant. Dictionary.Add throws if two entries share an id.
            Dictionary<String, XmlElement> moduleDatasOnOwnerId = null;
            if (savedData != null && !(savedData.IsEmpty))
            {
                moduleDatasOnOwnerId = new Dictionary<string, XmlElement>();

                //UC Save/Open: store the module data in the configuration file.
                //When a project file is loaded, taht's this part which stores the OuterXml of the ModuleData.
                XmlNodeList deviceDataNodeList = savedData.SelectNodes(@"./DeviceData/DeviceData");
                foreach (XmlElement deviceDataElementNode in deviceDataNodeList)
                {
                    String deviceId = deviceDataElementNode.GetAttribute("deviceId");

                    XmlNodeList moduleDataList = deviceDataElementNode.GetElementsByTagName("ModuleData");

                    // When an entry has no ModuleData element, null is stored under its id.
                    moduleDatasOnOwnerId.Add(deviceId, (XmlElement)moduleDataList[0]);
                }

                //UC Save/Open: store the module data in the configuration file.
                XmlNodeList AdditionalModuleDataList = savedData.SelectNodes(@"./DeviceData/AdditionalModuleData");
                foreach (XmlElement additionalModuleDataElementNode in AdditionalModuleDataList)
                {
                    String additionalModuleId = additionalModuleDataElementNode.GetAttribute("additionalModuleId");

                    XmlNodeList moduleDataList = additionalModuleDataElementNode.GetElementsByTagName("ModuleData");

                    moduleDatasOnOwnerId.Add(additionalModuleId, (XmlElement)moduleDataList[0]);
                }
            }

            #endregion

            //Loops on the modules to be added.
            foreach (String deviceId in toAddList.Keys)
            {
                //If the module is a device.
                Boolean moduleIsDevice = loadedDeviceBricks.ContainsKey(deviceId);
                // Only ids in toAdd are handled, so devices that stayed in the topology keep their
                // state. Each id is looked up first as a device brick and then as an additional
                // module; an id registered as neither is skipped.
                if (moduleIsDevice)
                {
                    #region Update the deviceBrick.

                    IDeviceBrick deviceBrick = loadedDeviceBricks[deviceId];

                    //Load module data.
                    if (moduleDatasOnOwnerId != null)
                    {
                        // Saved data is matched on the module's FullId, the same value DoSave
                        // writes as deviceId.
                        IModule deviceModule = (IModule)((DeviceBrick)deviceBrick).ArchitectureOwner;
                        String deviceFullId = deviceModule.FullId;
                        Boolean foundModuleData = moduleDatasOnOwnerId.ContainsKey(deviceFullId);
                        if (foundModuleData)
                        {
                            XmlElement moduleXmlElement = moduleDatasOnOwnerId[deviceFullId];
                            deviceModule.LoadData(moduleXmlElement);
                        }
                    }

                    // With initializeDevice false the device keeps the data just loaded and is
                    // neither initialised nor given protocol services; additional modules below
                    // are initialised in every case.
                    if (initializeDevice)
                    {
                        //Initialize the device.
                        deviceBrick.InitializeDevice(this);

                        //Stat the comunication procedure.
                        SetProtocol(deviceBrick);
                    }                    

                    #endregion
                }
                else
                {
                    //Check if it's a additional module.
                    Boolean moduleIsAdditionalModule = loadedAdditionalModules.ContainsKey(deviceId);
                    if (moduleIsAdditionalModule)
                    {
                        #region Update the additionalModule.

                        IAdditionalModule additionalModule = loadedAdditionalModules[deviceId];

                        //Load module data.
                        if (moduleDatasOnOwnerId != null)
                        {
                            String deviceFullId = additionalModule.FullId;
                            Boolean foundModuleData = moduleDatasOnOwnerId.ContainsKey(deviceFullId);
                            if (foundModuleData)
                            {
                                XmlElement moduleXmlElement = moduleDatasOnOwnerId[deviceFullId];
                                additionalModule.LoadData(moduleXmlElement);
                            }
                        }

                        //initilize the additional module.
                        additionalModule.InitializeModule();

                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Perform elements following the protocol modifications.
        /// </summary>
        /// <param name="device"></param>
        private void SetProtocol(IDeviceBrick device)
        {
            // Device services are updated from the working physical protocol id; when none is set,
            // the device's services are left as they are.
            String sActive_protocol = protocolsManager.GetWorkingPhysicalProtocol();
            String activeProtocol = this.protocolsManager.GetActiveProtocol();

            // Normalement ce test ne sert plus a rien est déja traité avant
            if (sActive_protocol != null)
                device.UpdateDeviceServices(sActive_protocol);
        }

        /// <summary>
        /// Virtual hook, called by UpdateTopology when sub devices exist; by default it runs the
        /// FDT/DTM topology-created handling.
        /// </summary>
        protected virtual void TopologyUpdated()
        {
            FdtDtmContextTopologyCreated();
        }

        /// <summary>
        /// Use invokedelegate method to launch the method because of the execution thread.
        /// not used anymore because we don't want to set by default it's during the opening
        /// </summary>
        /// <param name="obj"></param>
        private void LoadConversionModule(Object obj)
        {
            LoadConversionModule();
        }

        /// <summary>
        /// Builds the fixed module and context documents of the conversion module and loads them
        /// with no removal list, with notifications switched off around the call.
        /// </summary>
        public void LoadConversionModule()
        {
            functionManager.EnableNotifications(false);

            string toAddModule = CreateDeviceConversionModuleDocument();
            string toAddContext = CreateDeviceConversionContextDocument();

            kernel.ModulesManager.UpdateDynamicModules(null, toAddModule, toAddContext);

            functionManager.EnableNotifications(true);
        }

        /// <summary>
        /// Use invokedelegate method to launch the method because of the execution thread.
        /// </summary>
        /// <param name="obj"></param>
        private void UnloadConversionModule(Object obj)
        {
            UnloadConversionModule();
        }

        /// <summary>
        /// Removes only the conversion module, by the same id used to load it, with notifications
        /// switched off around the call.
        /// </summary>
        public void UnloadConversionModule()
        {
            functionManager.EnableNotifications(false);

            List<string> toRemoveList = new List<string>();
            toRemoveList.Add(_DEVICE_CONVERSION_MODULE_ID);

            kernel.ModulesManager.UpdateDynamicModules(toRemoveList, null, null);

            functionManager.EnableNotifications(true);
        }

        /// <summary>
        /// Hides the four functions only when the flag is true; a change back to false does not
        /// show them again here.
        /// </summary>
        private void OnIsPS3FdtStateChanged(object sender, IAttribute attribute)
        {
            functionManager.EnableNotifications(false);

            if (IsPS3FDT())
            {
                functionManager.HideFunctions(new String[] { "Configuration", "DeepIdentify", "Observe", "Connect" });
            }

            functionManager.EnableNotifications(true);
        }

        /// <summary>
        /// Does its work only while TopologyCreated is false, and sets the flag to true only when
        /// sub devices exist. It hides the creation functions, shows the post-creation ones
        /// (Connect only outside a PS3 FDT), lets each sub device adjust visibility, and subscribes
        /// the synchronisation and FDT-synchronised-DTM handlers.
        /// </summary>
        protected void FdtDtmContextTopologyCreated()
        {

            if (TopologyCreated)
            {
                //the topology is already initialized.
            }
            else
            {
                //the topology creation is finished.
                if (this.SubDevices.Count > 0)
                    TopologyCreated = true;
                else
                    TopologyCreated = false;

                FunctionManager.EnableNotifications(false);

                // Functions are show in case of FdtContext Topology created.
                FunctionManager.HideFunctions(new String[] { "CreateTopologyDialog", "DeepIdentify", "IdentifyInformation" });
                FunctionManager.ShowFunctions(new String[] { "SetFactorySettings", "SetMacroConfigurations", "EditTopologyDialog", "Oscilloscope", "SelectPrintableData" });

                // On ne peux se connecter au device que si c'est un FDT S2
                if (!IsPS3FDT())
                {
                    FunctionManager.ShowFunctions(new String[] { "Connect" });
                }

                foreach (IDeviceBrick device in this.SubDevices.Values)
                {
                    // Update the functions visibility for the device
                    UpdateVibilityOfFunctions(device, FdtDtmContextPhase.TopologyCreated);
                }

                //Specific FdtDtm context Treatments.
                SpecificFdtDtmcontextTopologyCreated();

                //Add an event handler to switch the connect state in case the synchronous state state changed.
                IAttribute synchronizedAttribute =
                    extraDataParametersManager.
                    GetAttribute(_SynchronizedAttributeParametersManagerPath);

                synchronizedAttribute.ValueChanged += SwitchSynchronization;

                // Initialize the SynchronizeAttribute for GUI
                IAttribute FDTCurrentSyncDtmAttrib =
                    extraDataParametersManager.
                        GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#FDTSynchronizedDTM");
                // The FDT-synchronised-DTM attribute is optional; without it the Connect state is
                // not tied to other DTMs.
                if (FDTCurrentSyncDtmAttrib != null)
                    FDTCurrentSyncDtmAttrib.ValueChanged += FDTCurrentSyncDtmChanged;

                FunctionManager.EnableNotifications(true);
            }
        }

        /// <summary>
        /// Update the Visibility of functions into the FunctionManager when Synchro is switching.
        /// </summary>
        /// <param name="brick"></param>
        private void UpdateVibilityOfFunctions(IDeviceBrick brick, FdtDtmContextPhase phase)
        {
            // The sub device answers with two string arrays: index 0 holds the function ids to
            // show and index 1 the ids to hide. Hiding runs after showing, so an id listed in both
            // ends up hidden.
            Object[] functionsDescription =
                brick.
                    ExecuteSynchronousDeviceService(
                        "GetFunctionsIdToHideOrShow",
                        new object[] { phase });

            FunctionManager.ShowFunctions((String[])functionsDescription[0]);
            FunctionManager.HideFunctions((String[])functionsDescription[1]);

            if (phase == FdtDtmContextPhase.SwitchToConnectedMode)
            {
                FunctionManager.ShowFunctions(new String[] { "RefreshConfiguration" });
            }
            if (phase == FdtDtmContextPhase.SwitchToDisconnectedMode)
            {
                FunctionManager.HideFunctions(new String[] { "RefreshConfiguration" });
            }
            // Applied last, so a PS3 FDT always ends with Configuration hidden, whatever a device
            // asked to show.
            if (IsPS3FDT())
            {
                FunctionManager.HideFunctions(new String[] { "Configuration" });
            }
        }

        /// <summary>
        /// Event triggered when the attribute Synchronized.
        /// Disables the Connect Function and switches to not synchronized attribute.
        /// Used to show/hide buttons when Synchronization has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="synchronizedAttribute"></param>
        public void SwitchSynchronization(object sender, IAttribute synchronizedAttribute)
        {
            String synchronizedValue = synchronizedAttribute.AsString();

            // The comparison uses the enum's string id; any value other than the yes id counts as
            // disconnected.
            if (synchronizedValue == _SynchronizedAttributeEnumYesId)
            {
                //Update Functions visibilities.
                foreach (IDeviceBrick brick in SubDevices.Values)
                {
                    UpdateVibilityOfFunctions(brick, FdtDtmContextPhase.SwitchToConnectedMode);
                }

                FunctionManager.ChangeFunctionState("SystemFunctions", "Connect", "Status.enabled", "false");
                FunctionManager.ChangeFunctionState("SystemFunctions", "Disconnect", "Status.enabled", "true");

                //The Functions Disconnect and Connect are always shown
                if (!IsPS3FDT())
                {
                    FunctionManager.ChangeFunctionState("SystemFunctions", "Connect", "Status.hidden", "true");
                    FunctionManager.ChangeFunctionState("SystemFunctions", "Disconnect", "Status.hidden", "false");
                }

                // The data source becomes DEVICE (1) while synchronised and NO_DEVICE (0)
                // otherwise.
                dataSourceDevice.ChangeFrom(this, DEVICE);
            }
            else
            {
                //Update Functions visibilities.
                foreach (IDeviceBrick brick in SubDevices.Values)
                {
                    Object[] functionsDescription =
                        brick.
                            ExecuteSynchronousDeviceService(
                                "GetFunctionsIdToHideOrShow",
                                new object[] { FdtDtmContextPhase.SwitchToDisconnectedMode });

                    UpdateVibilityOfFunctions(brick, FdtDtmContextPhase.SwitchToDisconnectedMode);
                }

                //Update Functions visibilities.
                FunctionManager.ChangeFunctionState("SystemFunctions", "Connect", "Status.enabled", "true");
                FunctionManager.ChangeFunctionState("SystemFunctions", "Disconnect", "Status.enabled", "false");

                //The Functions Disconnect and Connect are always shown
                if (!IsPS3FDT())
                {
                    FunctionManager.ChangeFunctionState("SystemFunctions", "Connect", "Status.hidden", "false");
                    FunctionManager.ChangeFunctionState("SystemFunctions", "Disconnect", "Status.hidden", "true");
                }

                dataSourceDevice.ChangeFrom(this, NO_DEVICE);
            }
        }


        /// <summary>
        /// Change connect button according to the value of attribute FDTSynchronizedDTM
        /// in order to demonstrate that connection is impossible when the connect is synchro we should also switch the disconnect. Actually we don't do it because the dtms cannot interact together
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="fdtCurrentSyncDtmAttrib"></param>
        private void FDTCurrentSyncDtmChanged(object sender, IAttribute fdtCurrentSyncDtmAttrib)
        {
            // Connect stays enabled when no DTM holds the synchronisation or when that DTM is this
            // one (compared ignoring case); any other DTM's id disables it.
            String fdtCurrentSyncDtmValue = fdtCurrentSyncDtmAttrib.AsString();

            if (string.IsNullOrEmpty(fdtCurrentSyncDtmValue))
                FunctionManager.ChangeFunctionState("SystemFunctions", "Connect", "Status.enabled", "true");
            else if (fdtCurrentSyncDtmValue.Equals(kernel.InformationsManager.GetDtmId(), StringComparison.InvariantCultureIgnoreCase))
                FunctionManager.ChangeFunctionState("SystemFunctions", "Connect", "Status.enabled", "true");
            else
                FunctionManager.ChangeFunctionState("SystemFunctions", "Connect", "Status.enabled", "false");
        }

        private void SpecificFdtDtmcontextTopologyCreated()
        {
        }

        #region Factory Settings

        /// <summary>
        /// Service wich permits to get FactorySettings from the device.
        /// <param name="dataProvidersCollector">The category hierarchy data provider.</param>
        /// </summary>
        public override string GetFactorySettings(IHierarchyDataProvidersCollector dataProvidersCollector)
        {

            // Writes the base hierarchy, or an empty root node pair when the base returns null or
            // empty, through a UTF-8, indented writer without an XML declaration. The result is
            // then read through a reader built with the schema and a validation handler state. The
            // string is returned whatever the validation produced; the handler state carries the
            // formatted user message.
            StringBuilder factorySettingsHierarchyStringBuilder =
                new StringBuilder(_FactorySettingsHierarchyStringDefaultLength);
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Encoding = Encoding.UTF8;
            xmlWriterSettings.Indent = true;
            xmlWriterSettings.OmitXmlDeclaration = true;
            xmlWriterSettings.ConformanceLevel = ConformanceLevel.Document;
            XmlWriter xmlWriter =
                XmlWriter.Create(factorySettingsHierarchyStringBuilder, xmlWriterSettings);

            string deviceProductLineHierarchy = base.GetFactorySettings(dataProvidersCollector);
            Boolean deviceProductLineHierarchyIsEmpty = String.IsNullOrEmpty(deviceProductLineHierarchy);
            // An empty base result gets a root start and end node written, so the returned text
            // still has a root element.
            if (deviceProductLineHierarchyIsEmpty)
            {//DD_Dt2 ne pas retirer le if sinon si il y a pas de device attaché ca plante
                //Create the device productline group hierarchy banner.
                MyGroupHierarchyBuilderTools.WriteDeviceGroupHierarchyRootNodeStart(
                    MyFactorySettingsGroupHierarchyBuilderDataProvider,
                    xmlWriter);

                //Create the device productline group hierarchy banner.
                MyGroupHierarchyBuilderTools.WriteDeviceGroupHierarchyRootNodeEnd(
                    MyFactorySettingsGroupHierarchyBuilderDataProvider,
                    xmlWriter);
            }
            else
                xmlWriter.WriteRaw(deviceProductLineHierarchy);

            // The writer has to be flushed and closed before the StringBuilder holds the full text
            // that is validated and returned.
            xmlWriter.Flush();
            xmlWriter.Close();
            String[] factorySettingsXsdPaths =
            {
                base.Kernel.GetFullAbsoluteDataPath(null, _FactorySettingsXsdPath)
            };
            ValidationEventHandlerState factorySettingsXmlValidationState = new ValidationEventHandlerState();
            // Message fields: this brick's full type name, "GetFactorySettings", and the relative
            // XSD path.
            factorySettingsXmlValidationState.UserMessage =
                String.Format(CultureInfo.InvariantCulture,
                              _ErrorMsgInvalidReturnedFactorySettingsXmlDocument,
                              GetType().FullName,
                              _FunctionNameGetFactorySettings,
                              _FactorySettingsXsdPath);
            XmlReaderSettings factorySettingsGroupHierarchyValidatedXmlReaderSettings =
                kernel.FilesManager.
                    BuildXmlReaderSettings(
                            //Schema
                    factorySettingsXsdPaths[0],
                            //EventHandler
                    factorySettingsXmlValidationState.ValidationEventHandler);
            StringReader factorySettingsStringXmlReader = new StringReader(factorySettingsHierarchyStringBuilder.ToString());
            XmlReader factorySettingsXmlValidator =
                XmlTextReader.
                    Create(factorySettingsStringXmlReader, factorySettingsGroupHierarchyValidatedXmlReaderSettings);

            // Reading to the end passes every node through the reader built from the schema and
            // the handler.
            Boolean factorySettingsXmlIsValid = factorySettingsXmlValidator.Read();
            while (factorySettingsXmlIsValid)
            {
                factorySettingsXmlIsValid = factorySettingsXmlValidator.Read();
            }

            return factorySettingsHierarchyStringBuilder.ToString();
        }


        /// <summary>
        /// Processing FactorySettings.
        /// </summary>
        /// <param name="factorySettingsHierarchy">The user selection in the FactorySettings .</param>
        /// <remarks>This function allows to get all association between the product type and 
        /// the equipment of a device.
        /// </remarks>
        public virtual void ApplyFactorySettings(String factorySettingsHierarchy)
        {
            // A null or empty selection is ignored. Otherwise the synchronised attribute is read,
            // and true is passed on when it holds the yes id.
            Boolean factorySettingsHierarchyIsNotEmpty = !(String.IsNullOrEmpty(factorySettingsHierarchy));
            if (factorySettingsHierarchyIsNotEmpty)
            {
                #region Treatment

                EnumAttribute<uint> syncroAttrib = (EnumAttribute<uint>)
                                               ExtraDataParametersManager.
                                                   GetAttribute(_SynchronizedAttributeParametersManagerPath);
                Boolean isSync = false;
                if (syncroAttrib.AsString() == _SynchronizedAttributeEnumYesId)
                {
                    isSync = true;
                }

                //Call the "SystemDeviceBrick" applyFactorySettings function.
                ApplyFactorySettings(isSync, factorySettingsHierarchy);

                #endregion
            }
        }

        #endregion
        #region Macro Configurations

        /// <summary>
        /// Service wich permits to get MacroConfigurations from the device.
        /// <param name="dataProvidersCollector">The category hierarchy data provider.</param>
        /// </summary>
        public override string GetMacroConfigurations(IHierarchyDataProvidersCollector dataProvidersCollector)
        {

            // Same building and reading steps as GetFactorySettings, with the macro configurations
            // data provider, function name and schema path.
            StringBuilder macroConfigurationsHierarchyStringBuilder =
                new StringBuilder(_MacroConfigurationsHierarchyStringDefaultLength);
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Encoding = Encoding.UTF8;
            xmlWriterSettings.Indent = true;
            xmlWriterSettings.OmitXmlDeclaration = true;
            xmlWriterSettings.ConformanceLevel = ConformanceLevel.Document;
            XmlWriter xmlWriter =
                XmlWriter.Create(macroConfigurationsHierarchyStringBuilder, xmlWriterSettings);

            string deviceProductLineHierarchy = base.GetMacroConfigurations(dataProvidersCollector);
            Boolean deviceProductLineHierarchyIsEmpty = String.IsNullOrEmpty(deviceProductLineHierarchy);
            if (deviceProductLineHierarchyIsEmpty)
            {
                //Create the device productline group hierarchy banner.
                MyGroupHierarchyBuilderTools.WriteDeviceGroupHierarchyRootNodeStart(
                    MyMacroConfigurationsGroupHierarchyBuilderDataProvider,
                    xmlWriter);

                //Create the device productline group hierarchy banner.
                MyGroupHierarchyBuilderTools.WriteDeviceGroupHierarchyRootNodeEnd(
                    MyMacroConfigurationsGroupHierarchyBuilderDataProvider,
                    xmlWriter);
            }
            else
                xmlWriter.WriteRaw(deviceProductLineHierarchy);

            xmlWriter.Flush();
            xmlWriter.Close();
            String[] macroConfigurationsXsdPaths =
            {
                base.Kernel.GetFullAbsoluteDataPath(null, _MacroConfigurationsXsdPath)
            };
            ValidationEventHandlerState macroConfigurationsXmlValidationState = new ValidationEventHandlerState();
            macroConfigurationsXmlValidationState.UserMessage =
                String.Format(CultureInfo.InvariantCulture,
                              _ErrorMsgInvalidReturnedMacroConfigurationsXmlDocument,
                              GetType().FullName,
                              _FunctionNameGetMacroConfigurations,
                              _MacroConfigurationsXsdPath);
            XmlReaderSettings macroConfigurationsGroupHierarchyValidatedXmlReaderSettings =
                kernel.FilesManager.
                    BuildXmlReaderSettings(
                            //Schema
                    macroConfigurationsXsdPaths[0],
                            //EventHandler
                    macroConfigurationsXmlValidationState.ValidationEventHandler);
            StringReader macroConfigurationsStringXmlReader = new StringReader(macroConfigurationsHierarchyStringBuilder.ToString());
            XmlReader macroConfigurationsXmlValidator =
                XmlTextReader.
                    Create(macroConfigurationsStringXmlReader, macroConfigurationsGroupHierarchyValidatedXmlReaderSettings);

            Boolean macroConfigurationsXmlIsValid = macroConfigurationsXmlValidator.Read();
            while (macroConfigurationsXmlIsValid)
            {
                macroConfigurationsXmlIsValid = macroConfigurationsXmlValidator.Read();
            }

            return macroConfigurationsHierarchyStringBuilder.ToString();
        }

        /// <summary>
        /// Processing MacroConfigurations.
        /// </summary>
        /// <param name="macroConfigurationsHierarchy">The user selection in the MacroConfigurations .</param>
        /// <remarks>This function allows to get all association between the product type and 
        /// the equipment of a device.
        /// </remarks>
        public virtual void ApplyMacroConfigurations(String macroConfigurationsHierarchy)
        {
            // Same rule as ApplyFactorySettings: an empty selection does nothing, and the
            // synchronised flag is passed on to the overload.
            Boolean macroConfigurationsHierarchyIsNotEmpty = !(String.IsNullOrEmpty(macroConfigurationsHierarchy));
            if (macroConfigurationsHierarchyIsNotEmpty)
            {
                #region Treatment

                EnumAttribute<uint> syncroAttrib = (EnumAttribute<uint>)
                                               ExtraDataParametersManager.
                                                   GetAttribute(_SynchronizedAttributeParametersManagerPath);
                Boolean isSync = false;
                if (syncroAttrib.AsString() == _SynchronizedAttributeEnumYesId)
                {
                    isSync = true;
                }

                //Call the "SystemDeviceBrick" ApplyMacroConfigurations function.
                ApplyMacroConfigurations(isSync, macroConfigurationsHierarchy);

                #endregion
            }
        }

        #endregion

        /// <summary>
        /// Analyze the datas to put in toAdd and toRemove depends on modules to load.
        /// </summary>
        /// <param name="deviceConfiguration"></param>
        private void LinkDevices(string parentPath, IConfiguration deviceConfig, IDeviceBrick parentDevice, Dictionary<String, String> toAddList)
        {
            // The device id is the device path, for example "DEV#Slot1" at the root and
            // "DEV#Slot1$DEV#Axis" one level down. Only bricks already registered under that path
            // are linked, and a brick is attached to its parent only when it is newly added, so
            // existing links are kept. An unregistered path ends the walk for its branch.
            String devicePath = _BuildDevicePath(parentPath, deviceConfig.Id);
            String deviceId = devicePath;
            String slotId = _BuildSlotId(deviceConfig.Id);

            if (loadedDeviceBricks.ContainsKey(deviceId))
            {
                IDeviceBrick deviceBrick = loadedDeviceBricks[deviceId];
                if (toAddList.ContainsKey(deviceId))
                {
                    parentDevice.SetSubDevice(slotId, deviceId, deviceBrick);
                }

                IList<IConfiguration> subConfigurations = deviceConfig.GetSubConfigurations();
                foreach (IConfiguration subConfiguration in subConfigurations)
                {
                    LinkDevices(devicePath, subConfiguration, deviceBrick, toAddList);
                }

                // Additional modules named in the configuration are attached to the brick under
                // ids such as "DEV#Slot1|ADD#Brake", again only when registered and newly added.
                ListOfStringsAttribute newAdditionalModuleToLoadAtt = deviceConfig.GetAttribute("AdditionalModulesToLoad") as ListOfStringsAttribute;
                foreach (string actualAdditionalModuleName in newAdditionalModuleToLoadAtt.Value)
                {
                    string moduleId = _BuilAddModulePath(devicePath, actualAdditionalModuleName);

                    if (loadedAdditionalModules.ContainsKey(moduleId))
                    {
                        if (toAddList.ContainsKey(moduleId))
                        {
                            IAdditionalModule additionalModule = loadedAdditionalModules[moduleId];
                            deviceBrick.SetAdditionalModule(moduleId, additionalModule);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for an empty list. Otherwise builds a Context root named after the kernel
        /// domain and appends, for each module, the root element of "&lt;folder&gt;\module.context"
        /// with the module-id tag replaced by the module's device path. Any read or parse failure
        /// is rethrown with the file path in its message.
        /// </summary>
        private string CreateContextDocument(ICollection<KeyValuePair<string, string>> modulesList)
        {
            string toAddModuleContext = null;

            if (modulesList.Count > 0)
            {
                XmlDocument contextDoc = new XmlDocument();
                XmlElement contextElement = contextDoc.CreateElement("Context");
                contextDoc.AppendChild(contextElement);
                contextElement.SetAttribute("name", kernel.DomainId);

                // Starts from the root's current inner XML, which is empty for a new element.
                String xmlString = contextElement.InnerXml;

                foreach (KeyValuePair<String, String> module in modulesList)
                {

                    string moduleContextAbsolutePath = kernel.GetFullAbsoluteDataPath(null, Path.Combine(module.Value, "module.context"));
                    try
                    {
                        string moduleContextValue = null;
                        if (kernel != null)
                        {
                            moduleContextValue = kernel.FilesManager.BuildStringReader(moduleContextAbsolutePath);
                        }
                       
                        moduleContextValue =
                            moduleContextValue.Replace(_ModuleIdDynamicTag,
                                                       module.Key);
                        XmlDocument moduleContextDoc = new XmlDocument();
                        moduleContextDoc.LoadXml(moduleContextValue);

                        xmlString += moduleContextDoc.DocumentElement.OuterXml;
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format(CultureInfo.InvariantCulture, "Module.context ({0})not loadable", moduleContextAbsolutePath), ex);
                    }
                }

                //Set the new content of the document element.
                contextElement.InnerXml = xmlString;

                //And the final document.
                toAddModuleContext = contextDoc.InnerXml;
            }

            return toAddModuleContext;
        }

        /// <summary>
        /// Returns null for an empty list. Otherwise builds a DynamicTopology document with one
        /// Module element per entry and a Links block made of DynamicLinksTemplate.txt repeated
        /// once per module, with the module-id tag replaced. Example: key "DEV#Slot1" and value
        /// "Drives\A" give id "DEV#Slot1" and module.config "Drives\A\module.config".
        /// </summary>
        private string CreateModuleDocument(ICollection<KeyValuePair<string, string>> modulesList)
        {
            string toAddModule = null;

            if (modulesList.Count > 0)
            {
                XmlDocument moduleDoc = new XmlDocument();
                // An XmlDeclaration node created with null arguments becomes the document's
                // leading declaration.
                XmlNode header = moduleDoc.CreateNode(XmlNodeType.XmlDeclaration, null, null);
                moduleDoc.AppendChild(header);
                XmlElement balise = moduleDoc.CreateElement("DynamicTopology");
                moduleDoc.AppendChild(balise);
                XmlElement modulesListElement = moduleDoc.CreateElement("Modules");
                balise.AppendChild(modulesListElement);
                XmlElement linkListElement = moduleDoc.CreateElement("Links");
                balise.AppendChild(linkListElement);
                string XmlLinks = null;
                if (kernel != null)
                {
                    XmlLinks = kernel.FilesManager.BuildStringReader(kernel.GetFullAbsoluteDataPath(this, "DynamicLinksTemplate.txt"));
                }
                                
                String xmlString = "";

                #region Add modules

                foreach (KeyValuePair<String, String> module in modulesList)
                {
                    string moduleId = module.Key;
                    string linkPattern = XmlLinks.Replace(_ModuleIdDynamicTag, moduleId);
                    xmlString += linkPattern;

                    XmlElement moduleListElement = moduleDoc.CreateElement("Module");
                    moduleListElement.SetAttribute("id", moduleId);
                    moduleListElement.SetAttribute("module.config", Path.Combine(module.Value, "module.config"));
                    modulesListElement.AppendChild(moduleListElement);
                }
                #endregion

                linkListElement.InnerXml = xmlString;

                toAddModule = moduleDoc.InnerXml;
            }

            return toAddModule;
        }

        /// <summary>
        /// Create the document which will permit to load module for device conversion.
        /// </summary>
        /// <returns>document as a string</returns>
        private string CreateDeviceConversionModuleDocument()
        {
            // Same document shape as CreateModuleDocument, but with one fixed module and one
            // explicit Link. The link joins the module's provided parameters-manager port to the
            // system device module's consumed port whose name ends in DeviceConversionPMPort, the
            // name this class consumes.
            XmlDocument moduleDoc = new XmlDocument();
            XmlNode header = moduleDoc.CreateNode(XmlNodeType.XmlDeclaration, null, null);
            moduleDoc.AppendChild(header);
            XmlElement balise = moduleDoc.CreateElement("DynamicTopology");
            moduleDoc.AppendChild(balise);
            XmlElement modulesListElement = moduleDoc.CreateElement("Modules");
            balise.AppendChild(modulesListElement);
            XmlElement linkListElement = moduleDoc.CreateElement("Links");
            balise.AppendChild(linkListElement);

            #region Add module

            //Module.
            string moduleId = _DEVICE_CONVERSION_MODULE_ID;
            string moduleConfiguration = @"data\DeviceConversionModule\DeviceConversionModule.config";

            XmlElement moduleListElement = moduleDoc.CreateElement("Module");
            moduleListElement.SetAttribute("id", moduleId);
            moduleListElement.SetAttribute("module.config", moduleConfiguration);
            modulesListElement.AppendChild(moduleListElement);

            //Link module to system device module.

            XmlElement linkElement = moduleDoc.CreateElement("Link");

            XmlElement providedPort = moduleDoc.CreateElement("ProvidedPort");
            providedPort.SetAttribute("ownerId", moduleId);
            providedPort.SetAttribute("functionalPortId", "DeviceConversionModule.ParametersManager.0");
            linkElement.AppendChild(providedPort);

            XmlElement consumedPort = moduleDoc.CreateElement("ConsumedPort");
            consumedPort.SetAttribute("ownerId", "SystemDeviceModule");
            consumedPort.SetAttribute("functionalPortId", "SystemDeviceModule.DeviceConversionPMPort.0");
            linkElement.AppendChild(consumedPort);

            linkListElement.AppendChild(linkElement);

            #endregion

            return moduleDoc.InnerXml;
        }

        /// <summary>
        /// Create the context document which will permit open the device conversion module.
        /// </summary>
        /// <returns>document as a string</returns>
        private string CreateDeviceConversionContextDocument()
        {
            // Same steps as CreateContextDocument for the single conversion module's context file;
            // no module-id tag is replaced here.
            XmlDocument contextDoc = new XmlDocument();
            XmlElement contextElement = contextDoc.CreateElement("Context");
            contextDoc.AppendChild(contextElement);
            contextElement.SetAttribute("name", kernel.DomainId);

            String xmlString = contextElement.InnerXml;

            string moduleContextAbsolutePath = kernel.
                GetFullAbsoluteDataPath(null, @"data\DeviceConversionModule\DeviceConversionModule.context");
            try
            {
                string moduleContextValue = null;
                if (kernel != null)
                {
                    moduleContextValue = kernel.FilesManager.BuildStringReader(moduleContextAbsolutePath);
                }
                
                XmlDocument moduleContextDoc = new XmlDocument();
                moduleContextDoc.LoadXml(moduleContextValue);

                xmlString += moduleContextDoc.DocumentElement.OuterXml;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(
                    CultureInfo.InvariantCulture, 
                    "Module.context ({0})not loadable",
                    moduleContextAbsolutePath),
                    ex);
            }

            //Set the new content of the document element.
            contextElement.InnerXml = xmlString;

            //And the final document.
            return contextDoc.InnerXml;
        }

        /// <summary>
        /// Computes the path for this level from its parent path, compares the device module lists
        /// and the additional module lists of the two configurations, and then recurses into the
        /// sub configurations, pairing each by slot with the matching "_New" sub configuration.
        /// </summary>
        private void AnalyzeConfigurations(string parentPath,
            IConfiguration currentConfiguration,
            IConfiguration newConfiguration,
            ref Dictionary<String, String> toRemove,
            ref Dictionary<String, String> toAdd)
        {
            string devicePath = _BuildDevicePath(parentPath, currentConfiguration.Id);

            #region Node manager

            AnalyzeDeviceModuleToLoadAttributes(
                            devicePath,
                            currentConfiguration,
                            newConfiguration,
                            ref toRemove,
                            ref toAdd);

            AnalyzeAdditionalModulesToLoadAttributes(
                devicePath,
                currentConfiguration,
                newConfiguration,
                ref toRemove,
                ref toAdd);

            #endregion

            #region Subconfigurations management

            List<IConfiguration> newSubConfigurations =
                (List<IConfiguration>)currentConfiguration.GetSubConfigurations();

            foreach (IConfiguration newSubConfiguration in newSubConfigurations)
            {
                IConfiguration currentSubConfiguration =
                    newConfiguration.GetSubConfiguration(_BuildSlotId(newSubConfiguration.Id) + "_New");

                AnalyzeConfigurations(
                    devicePath,
                    newSubConfiguration,
                    currentSubConfiguration,
                    ref toRemove,
                    ref toAdd);
            }

            #endregion
        }

        /// <summary>
        /// Compares only the first entry of each DeviceModuleToLoad list. When they differ, the old
        /// module goes to toRemove and the new one to toAdd under the same device path; an empty
        /// side adds nothing. Example: Current "DriveA" and New "DriveB" at DEV#Slot1 give
        /// toRemove[DEV#Slot1]=DriveA and toAdd[DEV#Slot1]=DriveB. Dictionary.Add throws if a path
        /// repeats.
        /// </summary>
        private void AnalyzeDeviceModuleToLoadAttributes(string devicePath,
            IConfiguration currentConfiguration,
            IConfiguration newConfiguration,
            ref Dictionary<String, String> toRemove,
            ref Dictionary<String, String> toAdd)
        {
            ListOfStringsAttribute currentModuleToLoadAtt =
                (ListOfStringsAttribute)currentConfiguration.GetAttribute("DeviceModuleToLoad");
            String actualDeviceModuleToLoadName = string.Empty;
            if (currentModuleToLoadAtt.Count > 0)
            {
                actualDeviceModuleToLoadName = currentModuleToLoadAtt.GetItem(0);
            }

            ListOfStringsAttribute newModuleToLoadAtt =
                (ListOfStringsAttribute)newConfiguration.GetAttribute("DeviceModuleToLoad");
            String newDeviceModuleToLoadName = string.Empty;
            if (newModuleToLoadAtt.Count > 0)
            {
                newDeviceModuleToLoadName = newModuleToLoadAtt.GetItem(0);
            }

            #region Differences management

            if (!actualDeviceModuleToLoadName.Equals(newDeviceModuleToLoadName))
            {
                if (!actualDeviceModuleToLoadName.Equals(string.Empty))
                {
                    toRemove.Add(devicePath, actualDeviceModuleToLoadName);

                }
                if (!newDeviceModuleToLoadName.Equals(string.Empty))
                {
                    toAdd.Add(devicePath, newDeviceModuleToLoadName);
                }
            }

            #endregion
        }

        /// <summary>
        /// Example: "DEV#Slot1" and "Brake" give "DEV#Slot1|ADD#Brake".
        /// </summary>
        private static string _BuilAddModulePath(String configPath, string valueInCurrent)
        {
            return configPath + "|ADD#" + valueInCurrent;
        }

        /// <summary>
        /// The leading "$" is dropped at the root, so paths never start with it. Example: parent ""
        /// and "Slot1_New" give "DEV#Slot1"; parent "DEV#Slot1" and "Axis_Current" give
        /// "DEV#Slot1$DEV#Axis".
        /// </summary>
        private static string _BuildDevicePath(String parentPath, String configName)
        {
            String device;
            if (parentPath == string.Empty)
            {
                device = "$DEV#".Remove(0, 1);
            }
            else
            {
                device = "$DEV#";
            }
            return parentPath + device + _BuildSlotId(configName);
        }

        /// <summary>
        /// Removes every "_New" and "_Current" occurrence, so "Slot1_Current" gives "Slot1";
        /// "_Temp" is left in place.
        /// </summary>
        private static string _BuildSlotId(string configName)
        {
            return configName.Replace("_New", string.Empty).Replace("_Current", string.Empty);
        }

        /// <summary>
        /// A set difference in both directions: current names missing from New go to toRemove, and
        /// new names missing from Current go to toAdd, each keyed by its ADD path. The ContainsKey
        /// checks mean a repeated name is entered only once.
        /// </summary>
        private void AnalyzeAdditionalModulesToLoadAttributes(string devicePath,
            IConfiguration currentConfiguration,
            IConfiguration newConfiguration,
            ref Dictionary<String, String> toRemove,
            ref Dictionary<String, String> toAdd)
        {
            //get the list of additionals
            ListOfStringsAttribute currentModuleToLoadAtt =
                currentConfiguration.GetAttribute("AdditionalModulesToLoad") as ListOfStringsAttribute;
            ListOfStringsAttribute newModuleToLoadAtt =
                newConfiguration.GetAttribute("AdditionalModulesToLoad") as ListOfStringsAttribute;

            foreach (string actualAdditionalModuleName in currentModuleToLoadAtt.Value)
            {
                //if the new list doesn't content the current
                //Add the module id to the ToDeleteList
                Boolean additionalModulesToLoadAttRsrcIdContainsValueInCurrent =
                    newModuleToLoadAtt.Contains(actualAdditionalModuleName);
                if (!additionalModulesToLoadAttRsrcIdContainsValueInCurrent)
                {
                    string path = _BuilAddModulePath(devicePath, actualAdditionalModuleName);

                    Boolean containsKey = toRemove.ContainsKey(path);
                    if (!containsKey)
                    {
                        toRemove.Add(path, actualAdditionalModuleName);
                    }
                }
            }

            foreach (string newAdditionalModuleName in newModuleToLoadAtt.Value)
            {
                Boolean additionalModulesToLoadAttRsrcIdContainsValueInCurrent =
                    currentModuleToLoadAtt.Contains(newAdditionalModuleName);
                if (!additionalModulesToLoadAttRsrcIdContainsValueInCurrent)
                {
                    string path = _BuilAddModulePath(devicePath, newAdditionalModuleName);

                    Boolean containsKey = toAdd.ContainsKey(path);
                    if (!containsKey)
                    {
                        toAdd.Add(path, newAdditionalModuleName);
                    }

                }
            }
        }
        #endregion

        /// <summary>
        /// Sets the physical protocol and copies the active protocol id and the communication-set
        /// flag into the environment model, then updates the services of the whole device tree. If
        /// any port stays unconnected, the working protocol is reset to null and false is returned.
        /// The online functions follow the communication-set flag either way. When the first step
        /// fails, false is returned and nothing else changes.
        /// </summary>
        public bool SetWorkingProtocol(String protocolId)
        {
            IAttribute isCommunicationSetAttribute = extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#CommunicationSet|ATB#value");
            IAttribute activeProtocolIdAttribute = extraDataParametersManager.GetAttribute("MDL#Environment|CFG#Communication|PRM#ActiveProtocol|ATB#ActiveProtocolId");

            bool isWorkingPhysicalProtocolSet = protocolsManager.SetWorkingPhysicalProtocol(protocolId);

            if (isWorkingPhysicalProtocolSet == true)
            {
                String activeProtocol = this.protocolsManager.GetActiveProtocol();

                if (string.IsNullOrEmpty(activeProtocol) == false)
                {
                    activeProtocolIdAttribute.ChangeFromString(this, activeProtocol);
                    isCommunicationSetAttribute.ChangeFrom(this, true);
                }
                else
                {
                    activeProtocolIdAttribute.ChangeFromString(this, "");
                    isCommunicationSetAttribute.ChangeFrom(this, false);
                }

                //Update Device Services.
                isWorkingPhysicalProtocolSet = UpdateDeviceServices(protocolId);

                //Chack if all ports are connected
                if (isWorkingPhysicalProtocolSet == false)
                    protocolsManager.SetWorkingPhysicalProtocol(null);

                UpdateOnlineFunctions(isCommunicationSetAttribute.AsBoolean());
            }

            return (isWorkingPhysicalProtocolSet);
        }

        /// <summary>
        /// DeepIdentify and IdentifyInformation are enabled only while a communication is set.
        /// </summary>
        private void UpdateOnlineFunctions(Boolean communciationSetState)
        {
            if (communciationSetState)
            {
                functionManager.EnableFunctions(new String[] { "DeepIdentify", "IdentifyInformation" });
            }
            else
            {
                functionManager.DisableFunctions(new String[] { "DeepIdentify", "IdentifyInformation" });
            }
        }

        /// <summary>
        /// Manages the necessary updates on the device.
        /// Call the services of all managers.
        /// </summary>
        /// <returns>True if all ports are connected, otherwise false.</returns>
        public override bool UpdateDeviceServices(String protocolId)
        {
            // The system brick's own services are updated first, then each sub tree.
            bool isAllPortConnected = deviceServicesManager.UpdateDeviceServices(protocolId);

            // Update all sub devices.
            foreach (IDeviceBrick subDevice in SubDevices.Values)
            {
                // Each sub-device tree is walked recursively, and its result is combined with &=.
                isAllPortConnected &= UpdateDeviceServices(subDevice, protocolId);
            }

            // Because &= evaluates both sides, every device is updated even after one of them
            // reports an unconnected port.
            return isAllPortConnected;
        }

        private bool UpdateDeviceServices(IDeviceBrick device, String protocolId)
        {
            bool allPortConnected = device.UpdateDeviceServices(protocolId);

            // Update sub devices
            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
            {
                allPortConnected &= UpdateDeviceServices(subDevice, protocolId);
            }

            return allPortConnected;
        }

        #region Printing Management

        /// <summary>
        /// Appends one text line per device. The root prints its DeviceId; deeper devices are
        /// indented 3 spaces per level, and their id is padded or cut to 15 characters. Example:
        /// depth 2 and id "Axis" give 6 spaces, "Axis" followed by 11 spaces, then " : slot " and
        /// SlotId.
        /// </summary>
        private void GetTopologyDataToPrint(IDeviceBrick device, int deviceDepth)
        {
            if (deviceDepth == 0)
            {
                datasToPrintBuffer.AppendFormat("{0}", DeviceId);
            }
            else
            {
                String deviceName = device.DeviceId.PadRight(15);
                deviceName = deviceName.Substring(0, 15);

                datasToPrintBuffer.Append(' ', 3 * deviceDepth);
                datasToPrintBuffer.AppendFormat("{0} : slot {1}", deviceName, SlotId);
            }

            datasToPrintBuffer.AppendLine();

            Int32 subDeviceDepth = deviceDepth;
            subDeviceDepth++;

            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
            {
                GetTopologyDataToPrint(subDevice, subDeviceDepth);
            }
        }

        /// <summary>
        /// Picks System_Current when its first sub configuration lists a device module, and
        /// System_Temp when that list is empty. It then asks the SystemGetTopologyTableToPrint
        /// service for the table and appends the result only when the XML passes the schema. With
        /// zipped data the schema check is skipped and the result is accepted.
        /// </summary>
        private string GetTopologyDataToPrint(string title, string dataSourceId, string representationId, Dictionary<string, string> fitlers)
        {
            datasToPrintBuffer.Length = 0;

            IConfiguration topologyConfigCR = null;

            IModel model = this.parametersManager.GetModel("Topology");

            IConfiguration devicesCurrentConfig = model.GetConfiguration("System_Current");
            IList<IConfiguration> tmpsubConfigurations = devicesCurrentConfig.GetSubConfigurations();

            // At least one sub configuration under System_Current is required; only the first one
            // decides which configuration is printed.
            ListOfStringsAttribute configuration = (ListOfStringsAttribute)tmpsubConfigurations[0].GetAttribute("DeviceModuleToLoad");
            if (configuration != null)
            {
                if (configuration.Count > 0)
                {
                    topologyConfigCR = GetTopologyConfiguration(model, "Current");
                }
                else
                {
                    topologyConfigCR = GetTopologyConfiguration(model, "Temp");
                }
            }

            Object[] results =
                ExecuteSynchronousDeviceService(_GetTopologyTableToPrintServiceId, new Object[] { topologyConfigCR, title });

            if ((results != null) && (results.Length > 0))
            {
                XmlDocument retValueAsXmlDocument = new XmlDocument();
                retValueAsXmlDocument.InnerXml = (String)results[0];

                Boolean validateXmlString = false;

                if (kernel != null && kernel.FilesManager.DataFolderZipped)
                {
                    validateXmlString = true;
                }
                else
                {
                    retValueAsXmlDocument.Schemas.Add(
                                       null,
                                       base.Kernel.GetFullAbsoluteDataPath(null, _DataToPrintTopologyXmlFileSystemDeviceValidationSchemaName));
                    DeviceBrick.XmlValidationState validationHandlerState = new DeviceBrick.XmlValidationState();
                    retValueAsXmlDocument.Validate(validationHandlerState.ValidationEventHandler);
                    validateXmlString = validationHandlerState.IsValid;
                }

                if (validateXmlString)
                {
                    datasToPrintBuffer.Append(results[0]);
                }
                else
                {
                    kernel.ServicesManager.NotifyError(ErrorLevel.Error, "SystemGetTopologyTableToPrint service returned an invalid xml (schema: .\\data\\Schemas\\DtmFmk\\DeviceDomain\\SystemDevice\\DD.SysDev.DataToPrint.TopologyTable.xsd)");

                }
            }

            return (datasToPrintBuffer.ToString());
        }
        #endregion

        #region ProjectExplorerCommands

        /// <summary>
        /// Caches the three configurations. For an edit it then copies Current into Temp, so the
        /// dialog starts from the applied topology; in creation mode Temp keeps whatever it holds.
        /// </summary>
        public void PrepareForEditTopology(Boolean creationModeActivated)
        {
            RetrieveTopologyConfigurations();

            if (!creationModeActivated)
            {
                //Set the temp configuration to the same values as the current configuration
                ParametersManager.Tools.ModelCopier modelCopier = new ParametersManager.Tools.ModelCopier();
                modelCopier.SourceKeyword = "Current";
                modelCopier.DestinationKeyword = "Temp";
                modelCopier.CopyConfiguration(topologyCurrentConfiguration, topologyTemporaryConfiguration);
            }
        }

        /// <summary>
        /// Takes the parameter values in topologyTemporaryConfiguration and copy it to
        /// the topologyNewConfiguration.
        /// </summary>
        /// <param name="activated">Is the topology edition dialog currently activated</param>
        public void ApplyTopology(Boolean activated)
        {
            // The GetDevicesModulesToLoad internal service runs first when one is registered.
            if (kernel.ServicesManager.SynchronousServiceRegistered("GetDevicesModulesToLoad"))
            {
                kernel.ServicesManager.ExecuteInternalService("GetDevicesModulesToLoad");
            }

            // The three configurations are fetched together, so when both are missing they were
            // never cached.
            if ((topologyTemporaryConfiguration == null) && (topologyNewConfiguration == null))
            {
                RetrieveTopologyConfigurations();
            }

            //Set the New configuration to the same values as the temporary configuration
            ParametersManager.Tools.ModelCopier modelCopier = new ParametersManager.Tools.ModelCopier();
            modelCopier.SourceKeyword = "Temp";
            modelCopier.DestinationKeyword = "New";
            modelCopier.CopyConfiguration(topologyTemporaryConfiguration, topologyNewConfiguration);

            // The order is required: Temp is copied to New, the update compares New against the
            // still unchanged Current, and only then is New copied to Current. Copying first would
            // leave nothing to compare.
            UpdateTopology();

            //Set the current configuration to the same values as the new configuration
            modelCopier.SourceKeyword = "New";
            modelCopier.DestinationKeyword = "Current";
            modelCopier.CopyConfiguration(topologyNewConfiguration, topologyCurrentConfiguration);

            // Announces a parameter change and asks for an immediate save.
            kernel.ServicesManager.NotifyEvent("OnParameterChanged", "<OnParameterChanged />");
            kernel.ServicesManager.NotifyEvent("SaveRequest", "<SaveRequest saveNow=\"True\" />");
        }

        #endregion

        /// <summary>
        /// Matters to know if the topology was already initialized.
        /// </summary>
        public Boolean IsTopologyInitialized
        {
            get { return this.isTopologyInitialized; }
        }

        /// <summary>
        /// Indicates whether the synchronization is activated or not.
        /// Permeets to protect against connected Manage Item List opening (not really connected : bare instances are loaded, but unable to connect)
        /// </summary>
        public bool IsInSynchroMode
        {
            get { return isInSynchroMode; }
        }

        #region ParameterManager Operations

        /// <summary>
        /// Keeps isInSynchroMode equal to whether the synchronised attribute holds the yes id.
        /// </summary>
        private void OnSynchronizationChanged(object sender, IAttribute attribute)
        {
            EnumAttribute<uint> att = (EnumAttribute<uint>)attribute;
            if (att.AsString() == _SynchronizedAttributeEnumYesId)
            {
                isInSynchroMode = true;
            }
            else
            {
                isInSynchroMode = false;
            }
        }

        private void RetrieveTopologyConfigurations()
        {
            // The cache is checked on the Current configuration only. Once it is set, the three
            // references are not refreshed here, even if the Topology model changes.
            if (topologyCurrentConfiguration == null)
            {
                Debug.Assert(parametersManager != null);
                IModel model = parametersManager.GetModel("Topology");
                Debug.Assert(model != null);

                topologyCurrentConfiguration = GetTopologyConfiguration(model, "Current");
                topologyTemporaryConfiguration = GetTopologyConfiguration(model, "Temp");
                topologyNewConfiguration = GetTopologyConfiguration(model, "New");
            }
        }
        #endregion

        #region IInformationSubscriber Members

        /// <summary>
        /// Reacts to two information domains. For FDT, the PS3 handler is subscribed before the
        /// flag is set so the change is seen; IsPS3Fdt is parsed (empty means false), and so is the
        /// identification-area switch (empty means shown). For the frame domain, the tool
        /// identification XML is read. Boolean.Parse throws on any text other than true or false.
        /// </summary>
        public override void NotifyDomainAdded(String addedRemoteDomainId, List<String> addedRemoteDomainInformationsList)
        {
            if (addedRemoteDomainId == FDT_INFORMATION_DOMAIN_NAME)
            {
                this.isPS3Fdt.ValueChanged += OnIsPS3FdtStateChanged;

                String isPS3Fdt = kernel.InformationsManager.GetDomainInformation(FDT_INFORMATION_DOMAIN_NAME, IS_PS3_FDT_INFORMATION_ID_NAME);
                if (!string.IsNullOrEmpty(isPS3Fdt))
                {
                    this.isPS3Fdt.ChangeFrom(this, Boolean.Parse(isPS3Fdt));
                }
                else
                {
                    this.isPS3Fdt.ChangeFrom(this, false);
                }

                String showHideIdentificationArea = kernel.InformationsManager.GetDomainInformation(FDT_INFORMATION_DOMAIN_NAME, IS_SHOW_HIDE_IDENTIFICATION_INFORMATION_ID_NAME);
                if (!string.IsNullOrEmpty(showHideIdentificationArea))
                {
                    this.showHideIdentificationArea.ChangeFrom(this, Boolean.Parse(showHideIdentificationArea));
                }
                else
                {
                    this.showHideIdentificationArea.ChangeFrom(this, true);
                }
            }

            if (addedRemoteDomainId == CET_FRAME_INFORMATION_DOMAIN_NAME)
            {
                string toolIdentificationArea = kernel.InformationsManager.GetDomainInformation(CET_FRAME_INFORMATION_DOMAIN_NAME, TOOL_IDENTIFICATION_NAME_ID_NAME);
                ParseToolIdentification(toolIdentificationArea);
            }
        }

        private void ParseToolIdentification(string toolIdentificationArea)
        {
            // Name, Version and CetLevel are read with one forward-only reader, so they must
            // appear in that order. A missing element makes the reader run to the end, and the
            // later ones are then not found.
            if (!string.IsNullOrEmpty(toolIdentificationArea))
            {
                XmlReader toolIdentifiationReader = Tools.Xml.Reading.CreateXmlReader(toolIdentificationArea, true, true, true);

                UpdateToolIdentificationParameter(toolIdentifiationReader, "Name");
                UpdateToolIdentificationParameter(toolIdentifiationReader, "Version");
                UpdateToolIdentificationParameter(toolIdentifiationReader, "CetLevel");

                toolIdentifiationReader.Close();
            }
        }

        private void UpdateToolIdentificationParameter(XmlReader reader, string name)
        {
            // The result of ReadToFollowing is not checked. When the element is not found,
            // GetAttribute yields null and nothing is written.
            reader.ReadToFollowing(name);

            string value = reader.GetAttribute("value");
            if (!string.IsNullOrEmpty(value))
            {
                // The value goes into the attribute of the same name in the FdtToolIdentification
                // parameter, for example ATB#Version.
                IAttribute toolIdentificationAttribute = extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#" + name);
                toolIdentificationAttribute.ChangeFrom(this, value);
            }
        }
        #endregion

        #region Edition and State Transfer Attribute

        /// <summary>
        /// Raised when the Attribute of identity changes.
        /// </summary>
        /// <param name="sender">The sender Attribute.</param>
        /// <param name="attribute">The changed Attribute.</param>
        private void OnEditingModeChanged(object sender, IAttribute attribute)
        {
            // True means editing: the GUI is told first and the functions are restored. False
            // suspends the functions before the GUI leaves editing mode.
            Boolean shouldBeSuspended = (attribute.AsBoolean());

            if (shouldBeSuspended)
            {
                guiManager.SetFunctionalProperty(_EDITING_MODE, true);
                functionManager.RestoreAllFunctions();
            }
            else
            {
                functionManager.SuspendAllFunctions();
                guiManager.SetFunctionalProperty(_EDITING_MODE, false);
            }
        }

        /// <summary>
        /// Suspends or restores all functions and disables or enables the whole device view panel
        /// together.
        /// </summary>
        public void ChangeUserActionsStateDuringTransfer(Boolean suspendState)
        {//DD_DT1 ConfigurationPM est passé en Lecture seule grace à cette instruction
            if (suspendState)
            {
                this.functionManager.SuspendAllFunctions();
                this.guiManager.ChangePanelEnableState("DeviceViewPanel", false);
            }
            else
            {
                this.functionManager.RestoreAllFunctions();
                this.guiManager.ChangePanelEnableState("DeviceViewPanel", true);
            }
        }

        #endregion

        public void NotifyDomainInformationChanged(string domainId, string infoId, string newValue)
        {
        }

        public IArchitectureElement Owner
        {
            get { return this; }
        }

        /// <summary>
        /// True only while UpdateTopology reactivates the languages manager.
        /// </summary>
        public bool IsLoadingTranslations
        {
            get { return m_isLoadingTranslations; }
        }


        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
        }

        protected override void LoadingData(XmlElement dataElement)
        {
            // SavedData stores the element compressed, and the loaded flag keeps
            // LoadPredefinedTopolgy from replacing project data; both are set before the base load
            // runs.
            SavedData = dataElement;
            systemDeviceWasLoaded = true;
            base.LoadingData(dataElement);
        }

        /// <summary>
        /// Loads the predifined topology from disk
        /// Done to test PS2 TC7a in order to preconfigure the device.
        /// </summary>
        public void LoadPredefinedTopolgy()
        {
            // Runs at most once, only when no project data was loaded and only when the predefined
            // dependencies file exists. It then follows the creation path:
            // PrepareForEditTopology(true) leaves Temp unchanged, and ApplyTopology pushes it
            // through New into Current.
            if (this.predefinedTopoLoaded == false && this.systemDeviceWasLoaded == false)
            {
                string dependenciesEngineFilePath = this.kernel.GetFullAbsoluteDataPath(this, "PredefinedTopology.DE.xml");

                if (File.Exists(dependenciesEngineFilePath))
                {
                    this.predefinedTopoLoaded = true;

                    Debug.WriteLine("LoadPredefinedTopolgy " + dependenciesEngineFilePath);

                    this.dependenciesEngine.LoadDependenciesFile(dependenciesEngineFilePath, true);
                    PrepareForEditTopology(true);
                    ApplyTopology(true);
                }
            }
        }

        public override void ReadAndUpdateParameter(IParameter parameter)
        {
            // After the base read, a named background thread runs the synchronised-attribute
            // update; the call returns without waiting for it.
            base.ReadAndUpdateParameter(parameter);

            UpdateSynchronizedAttribute update = new UpdateSynchronizedAttribute(parameter, this.kernel, (IDeviceBrick)this);
            Thread thread = new Thread(new ThreadStart(update.ExecuteReadParam));
            thread.Name = "SystemDeviceBrick.ReadAndUpdateParameter";
            thread.Start();
        }

        #region properties
        /// <summary>
        /// Store the Compressed data used to generate the connected product
        /// </summary>
        protected XmlElement SavedData
        {
            // Each get decompresses into a new XmlDocument, so edits to the returned element are
            // lost unless the element is set back; null stays null.
            get
            {
                if (this.zipppedSavedData != null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.InnerXml = CommonTools.IO.FilesManager.Decompress(this.zipppedSavedData);
                    return doc.DocumentElement;
                }
                else
                    return null;
            }
            set
            {
                // Setting null clears the stored data; otherwise the element's outer XML is
                // compressed and kept as a string.
                this.zipppedSavedData = value != null ? CommonTools.IO.FilesManager.Compress(value.OuterXml) : null;
            }
        }

        public bool TopologyCreated
        {
            get
            {
                return topologyCreated;
            }
            set { topologyCreated = value; }
        }
        #endregion
        #region Attributes

        /// <summary>
        /// Checks whether the Mode is changed from Standard to Expert or Expert to Standard mode. 
        /// To check whether project is saved earlier standard mode or expert mode on basis of this flag.
        /// </summary>
        public Boolean ModeChangingBetweenStandardAndExpert { get; set; }

        private bool topologyCreated = false;
        /// <summary>
        /// Store the command panel configuration file paths.
        /// </summary>
        protected IDictionary<String, String> commandPanelFilePaths = new Dictionary<String, String>();
        private Boolean isInSynchroMode = false;

        private bool m_isLoadingTranslations = false;
        /// <summary>
        /// Set in UpdateTopology from the temp folder and the system tag.
        /// </summary>
        private string tempFilePath = string.Empty;
        /// <summary>
        /// Held open with FileShare.None between mode changes; it is closed in BeforeRelease or
        /// before the file is read again.
        /// </summary>
        private FileStream tempfileStream = null;
        /// <summary>
        /// Set by LoadingData and never cleared in this class.
        /// </summary>
        private bool systemDeviceWasLoaded = false;
        #endregion
    }

    #endregion
}
