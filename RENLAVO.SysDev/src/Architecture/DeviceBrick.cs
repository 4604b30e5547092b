#define DEBUG

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using SYSATIX.PrintManager.Architecture;
using SYSATIX.PrintManager.Services;
using SYSATIX.PrintManager.Tools;
using CommonDomain.HelpManager.Architecture;
using RENLAVO.FM.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.DeviceServices;
using RENLAVO.SysDev.Scope.Device;
using RENLAVO.SysDev.Scope.ScopeInterface;
using RENLAVO.SysDev.SystemTools;
using DependenciesEngine;
using GroupHierarchyTools.Tools;
using GUIManager.Architecture;
using GUIManager.Common;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.tools;
using Tools.Xml;

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>
    /// base implementation used to manage a system device (common model to all fdt devices).
    /// </summary>
    public class DeviceBrick : Brick, IDeviceBrick, IServiceOwner, IDataToPrintProvider
    {
        /// <summary>
        /// Name of the port to which dependencies engine is connected.
        /// </summary>
        private const string _DependenciesEnginePortName = "DependenciesEngine";
        /// <summary>
        /// Name of the port to which functions manager is connected.
        /// </summary>
        private const string _FunctionsManagerPortName = "FunctionsManager";
        /// <summary>
        /// Name of the port to which parameters manager is connected.
        /// </summary>
        private const string _ParametersManagerPortName = "ParametersManagerPort";
        /// <summary>
        /// Name of the port to which IHM parameters manager is connected.
        /// </summary>
        private const string _IHMParametersManagerPortName = "ExtraData.ParametersManagerPort";
        /// <summary>
        /// Name of the port to which print manager is connected.
        /// </summary>
        private const string _PrintManagerPortName = "PrintManager";
        /// <summary>
        /// Name of the port to which protocols manager is connected.
        /// </summary>
        private const string _ProtocolsManagerPortName = "ProtocolsManager";
        /// <summary>
        /// Name of the port to which system device is connected.
        /// </summary>
        private const string _SystemDevicePortName = "ConsumedSystemDevicePort"; /* from ISystemDevicePort */
        /// <summary>
        /// Name of the port to which <see cref="IGUIManagerPort"/> is connected.
        /// </summary>
        private const string _GUIManagerPortName = "GUIManagerPort";
        /// <summary>
        /// Name of the port to which Help Manager is connected.
        /// </summary>
        private const string _HelpManagerPortName = "HelpManagerPort";

        #region Predefined OwnerUI
        /// <summary>
        /// ParameterList Panel Id (used to identify panels which are predefined in the system).
        /// </summary>
        protected const string ParameterListPanelId = "DeviceView.TabsPanel.ParametersListPanel";

        /// <summary>
        /// Fault Panel Id (used to identify panels which are predefined in the system).
        /// </summary>
        protected const string FaultPanelId = "DeviceView.TabsPanel.FaultPanel";
        /// <summary>
        /// Monitoring Panel Id (used to identify panels which are predefined in the system).
        /// </summary>
        protected const string MONITORING_PANEL_ID = "DeviceView.TabsPanel.MonitoringPanel";
        /// <summary>
        /// Tool bars Panel Id (used to identify panels which are predefined in the system).
        /// </summary>
        protected const string TOOLBAR_PANEL_ID = "DeviceView.ToolBarsPanel";
        #endregion Predefined OwnerUI

        private const string _CONNEXION_STATUS_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        private const string OFFLINE_VALUE = "OFFLINE";
        #region attribute scope function supported
        private const string ATTR_PATH_SCOPE_FUNCTION_SUPORTED = "MDL#DeviceParameters|GRP#Scope|ATB#ScopeFunctionSupported";
        #endregion

        #region port

        /// <summary>
        /// Port from devices to system devices.
        /// </summary>
        /// <seealso cref="ISystemDevice"/>
        [ConsumedPort(_SystemDevicePortName, InitializationRequired.Yes)]
        public ISystemDevicePort consumedSystemDevicePort;
        /// <summary>
        /// Port from devices to dependencies engine.
        /// </summary>
        [ConsumedPort(_DependenciesEnginePortName)]
        public IDependenciesEngine dependenciesEngine;
        /// <summary>
        /// Port from devices to functions manager.
        /// </summary>
        /// <seealso cref="IFunctionsProvider"/>
        [ConsumedPort(_FunctionsManagerPortName)]
        public IFunctionsProvider functionManager;
        /// <summary>
        /// Port from devices to GUI manager.
        /// </summary>
        /// <seealso cref="IGUIManagerPort"/>
        [ConsumedPort(_GUIManagerPortName)]
        public IGUIManagerPort guiManager;
        /// <summary>
        /// Port from devices to parameters manager.
        /// </summary>
        /// <seealso cref="IParametersManagerPort"/>
        [ConsumedPort(_ParametersManagerPortName)]
        public IParametersManagerPort parametersManager;
        [ConsumedPort(_IHMParametersManagerPortName)]
        public IParametersManagerPort extraDataParametersManager;
        /// <summary>
        /// Port from devices to print manager.
        /// </summary>
        /// <seealso cref="IPrintManagerPort"/>
        [ConsumedPort(_PrintManagerPortName)]
        public IPrintManagerPort printManager;

        private IDeviceBrick parentDevice = null;
        /// <summary>
        /// Port from devices to protocols manager.
        /// </summary>
        /// <seealso cref="IProtocolsManagerPort"/>
        [ConsumedPort(_ProtocolsManagerPortName)]
        public IProtocolsManagerPort protocolsManager;

        /// <summary>
        /// Port from devices to Help Manager
        /// </summary>
        [ConsumedPort(_HelpManagerPortName)]
        public IHelpManagerPort helpManagerPort;

        #endregion port

        private XmlElement deviceServicesXmlElement;

        #region parameters manager files (context) nodes names, attributes names and untis...

        /// <summary>
        /// Context file validation schema name for modules, containing paths to subsystem specific datas.
        /// </summary>
        protected const string _ContextXmlFileModuleValidationSchemaName = @".\data\Schemas\CommonFmk\CommonDomain\ParametersManager\CD.PM.context.xsd";
        /// <summary>
        /// Context file validation schema name for assembly, containing paths to subsystem specific datas.
        /// </summary>
        protected const string _ContextXmlFileAkValidationSchemaName = @".\data\Schemas\CommonFmk\ArchitectureLayer\modules.context.xsd";
        /// <summary>
        /// Context file validation schema name for device, containing paths to subsystem specific datas.
        /// </summary>
        protected const string _ContextXmlFileDeviceValidationSchemaName = @".\data\Schemas\DtmFmk\DeviceDomain\SystemDevice\DD.Device.context.xsd";
        /// <summary>
        /// Context file validation schema name for system device, containing paths to subsystem specific datas.
        /// </summary>
        protected const string _ContextXmlFileSystemDeviceValidationSchemaName = @".\data\Schemas\DtmFmk\DeviceDomain\SystemDevice\DD.SysDev.context.xsd";
        
        /// <summary>
        /// Context file parameters manager files node name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileParametersManagerFilesNodeName = @"ParametersManagerFiles/Physical";
        /// <summary>
        /// Context file extra data parameters manager files node name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileExtraDataParametersManagerFilesNodeName = @"ParametersManagerFiles/ExtraData";
        /// <summary>
        /// Context file Help parameters manager files node name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileHelpParametersManagerFilesNodeName = @"ParametersManagerFiles/Help";
        /// <summary>
        /// Context file Help Provider files node name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileHelpProviderFilesNodeName = @"ParametersManagerFiles/HelpProvider";
        /// <summary>
        /// Context file dependencies engine file attribute name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileDeviceParametersManagerDependenciesEngineFileAttributeName = @"file";

        /// <summary>
        /// Context file parameters manager model file attribute name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileParametersManagerModelFileAttributeName = @"file";
        /// <summary>
        /// Context file parameters manager model culture attribute name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileParametersManagerModelCultureAttributeName = @"culture";

        /// <summary>
        /// Context file Function Services List node attribute name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileFunctionServicesListNodeName = @"FunctionServices";
        /// <summary>
        /// Context file Function Service node attribute name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileFunctionServiceNodeName = @"FunctionService";
        /// <summary>
        /// Context file Device files node name, containing paths to subsystem specific datas.
        /// </summary>
        protected const string _DeviceDataNodeName = "DeviceData";
        /// <summary>
        /// Context file Parameters Manager files node name, containing paths to subsystem specific datas.
        /// </summary>
        protected const string _ParametersManagerDataNodeName = "ParametersManagerData";
        /// <summary>
        /// Context file Parameters Manager files node name version attribute name, containing paths to subsystem specific datas.
        /// </summary>
        protected const string _ParametersManagerDataVersionAttributeName = "version";
        /// <summary>
        /// Context file Parameters Manager files node name version attribute default value, containing the default version to set.
        /// </summary>
        protected const string _ParametersManagerDataVersionAttributeDefaultValue = "1.0.0.0";
        /// <summary>
        /// Context file function services list node name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileFunctionServiceAssemblyPathAttributeName = @"assemblyPath";
        /// <summary>
        /// Context file function Files List node name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileFunctionFilesListNodeName = @"FunctionsFiles";
        /// <summary>
        /// Context file function File node name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileFunctionFileNodeName = @"FunctionFile";
        /// <summary>
        /// Context file function File PM node file attribute value, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileFunctionFileModelFileAttributeName = @"functionFile.pm.file";
        /// <summary>
        /// Context file function File PM node model Id attribute value, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileFunctionFileModelIdAttributeName = @"functionFile.pm.modelId";
        /// <summary>
        /// Context file function File DE node file attribute value, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileFunctionFileDependenciesFileAttributeName = @"functionFile.de.file";
        /// <summary>
        /// Context file User interface Files node name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileUserInterfacesFilesNodeName = @"UserInterfacesFiles";
        /// <summary>
        /// Context file User interface node name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileUserInterferfacesGUIModuleNode = @"GUIModuleFiles";
        /// <summary>
        /// Context file User interface Files File attribute name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileUserInterferfacesFileViewsAttributeName = @"xmlOfViews";
        /// <summary>
        /// Context file Device View files node name, containing paths to subsystem specific datas. 
        /// </summary>
        /// <remarks>Optionnal</remarks>
        private const string _ContextXmlFileDeviceViewFilesNode = @"DeviceViewFiles";
        /// <summary>
        /// Context file Device View panel tab page files node name, containing paths to subsystem specific datas. 
        /// </summary>
        /// <remarks>Optionnal</remarks>
        private const string _ContextXmlFileDeviceViewTabsPanelFilesNode = @"TabsPanelFiles";
        /// <summary>
        /// Context file Device View panel tab page files file node attribute name, containing paths to subsystem specific datas. 
        /// </summary>
        /// <remarks>Optionnal</remarks>
        private const string _ContextXmlFileDeviceViewTabsPanelTabPageListFileAttributeName = @"xmlOfTabPages";
        /// <summary>
        /// Context file device services node name, containing paths to subsystem specific datas.
        /// </summary>
        private const string _ContextXmlFileDeviceServicesListNodeName = @"DeviceServices";
        /// <summary>
        /// Device saved datas parameters manager models datas node name.
        /// </summary>
        private const string _SavedDatasParametersManagerModelsDatasNodeName = "ParametersManagerData";
        /// <summary>
        /// Functional property used to register a client of the device view.
        /// </summary>
        private const string _REGISTER_CLIENT = "REGISTER_CLIENT";
        /// <summary>
        /// Functional property used to unregister a client of the device view.
        /// </summary>
        private const string _UNREGISTER_CLIENT = "UNREGISTER_CLIENT";
        /// <summary>
        /// Context XPath which gives the parameters manager data node from saved datas
        /// </summary>
        protected const string _SavedDatasParametersManagerModelsDatasXPath = ".//ParametersManagerData";
        #endregion parameters manager files nodes names, attributes names and untis...

        #region Synchronization Data

        /// <summary>
        /// Synchronized attribut path: Defined in Envirnment.PM.XML.
        /// </summary>
        protected const string _SynchronizedAttributeParametersManagerPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        /// <summary>
        /// Synchronized attribut enum "YES" Id
        /// </summary>
        protected const string _SynchronizedAttributeEnumYesId = "YES";

        #endregion

        /// <summary>
        /// Services List
        /// </summary>
        protected List<IFunctionService> functionServices = new List<IFunctionService>();
        private bool brickIsAlreadyStarted = false;
        /// <summary>
        /// Sub devices list.
        /// </summary>
        protected Dictionary<string, IDeviceBrick> subDevices = new Dictionary<string, IDeviceBrick>();
        /// <summary>
        /// Additional modules dictionary.
        /// </summary>
        protected readonly Dictionary<string, IAdditionalModule> additionalModules = new Dictionary<string, IAdditionalModule>();

        #region paths

        /// <summary>
        /// The list of dependencies engine files.
        /// </summary>
        protected readonly List<string> dependenciesEngineFiles = new List<string>();
        /// <summary>
        /// The list of parameters manager model files.
        /// </summary>
        protected readonly List<string> parametersManagerModelFiles = new List<string>();
        /// <summary>
        /// The list of parameters manager Help model files.
        /// </summary>
        protected readonly List<string> helpParametersManagerModelFiles = new List<string>();
        /// <summary>
        /// The list of Help provider files.
        /// </summary>
        protected readonly List<string> helpProviderFiles = new List<string>();
        /// <summary>
        /// The list of extra data dependencies engine files.
        /// </summary>
        protected readonly List<string> extraDataDependenciesEngineFiles = new List<string>();
        /// <summary>
        /// The list of extra data parameters manager model files.
        /// </summary>
        protected readonly List<string> extraDataParametersManagerModelFiles = new List<string>();
        /// <summary>
        /// The list of function services assembly pathes.
        /// </summary>
        private readonly List<string> functionServiceAssemblyPathes = new List<string>();
        /// <summary>
        /// The list of function files parameters manager model files.
        /// </summary>
        private List<string> functionFileModelFiles = new List<string>();
        /// <summary>
        /// The list of function files parameters manager model ids.
        /// </summary>
        private readonly List<string> functionFileModelIds = new List<string>();
        /// <summary>
        /// The list of function files dependencies engine files.
        /// </summary>
        private readonly List<string> functionFileDependenciesFiles = new List<string>();
        /// <summary>
        /// The list of user interfaces files.
        /// </summary>
        private readonly Dictionary<string, string> userInterfacesFiles = new Dictionary<string, string>();
        private readonly Dictionary<string, string> DeviceViewTabsPanelFiles = new Dictionary<string, string>();
        /// <summary>
        /// The list of printable data files.
        /// </summary>
        protected IDictionary<string, string> printableDataFilePaths = new Dictionary<string, string>();
        /// <summary>
        /// The device parameters managers tree.
        /// </summary>
        protected TreeElement devicePMTree = new TreeElement();
        #endregion paths

        private bool m_notifyFDTEnabled = true;
        /// <summary>
        /// The PM tree of the device.
        /// </summary>
        public ITreeElement DevicePMTree
        {
            get { return devicePMTree; }
        }

        /// <see cref="ISystemDevice"/>
        public IProtocolsManagerPort ProtocolManager
        {
            get
            {
                return protocolsManager;
            }
        }

        /// <summary>
        /// Gets the device services manager.
        /// </summary>
        public DeviceServicesManager DeviceServicesManager
        {
            get
            {
                return deviceServicesManager;
            }
        }

        /// <see cref="IDeviceBrick.DependenciesEngine"/>
        public IDependenciesEngine DependenciesEngine { get { return dependenciesEngine; } }
        /// <see cref="IDeviceBrick.FunctionManager"/>
        public IFunctionsProvider FunctionManager
        {
            get { return functionManager; }
        }
        /// <see cref="IParametersManagerPort"/>
        public IParametersManagerPort ParametersManager
        {
            get { return parametersManager; }
        }

        /// <see cref="IParametersManagerPort"/>
        public IParametersManagerPort ExtraDataParametersManager
        {
            get { return extraDataParametersManager; }
        }
        /// <see cref="IHelpManagerPort"/>
        public IHelpManagerPort HelpManager
        {
            get { return helpManagerPort; }
        }

        /// <summary>
        /// Gets the group hierarchy builder tools.
        /// </summary>
        protected GroupHierarchyBuilderTools MyGroupHierarchyBuilderTools { get { return this.groupHierarchyBuilderTools; } }
        /// <summary>
        /// The group hierarchy builder tools.
        /// </summary>
        readonly private GroupHierarchyBuilderTools groupHierarchyBuilderTools = null;

        /// <summary>
        /// Gets the collection of the selected factory settings.
        /// </summary>
        protected IList<string> SelectedFactorySettings { get { return this.selectedFactorySettings; } }
        /// <summary>
        /// The collection of the selected factory settings.
        /// </summary>
        readonly private List<string> selectedFactorySettings = new List<string>();
        /// <summary>
        /// The factory settings group hierarchy builder data provider.
        /// </summary>
        readonly private FactorySettingsGroupHierarchyBuilderDataProvider factorySettingsGroupHierarchyBuilderDataProvider = null;
        /// <summary>
        /// The factory settings group hierarchy data provider.
        /// </summary>
        private GroupHierarchyDeviceDataProvidersDefault factorySettingsGroupHierarchyDataProvider = null;
        /// <summary>
        /// The factory settings group hierarchy device informations parameters manager.
        /// </summary>
        private IParametersManagerPort factorySettingsGroupHierarchyDeviceInformationsParametersManager = null;
        /// <summary>
        /// The factory settings group hierarchy device label id.
        /// </summary>
        private string factorySettingsGroupHierarchyDeviceLabelId = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceBrick"/> class.
        /// </summary>
        public DeviceBrick()
        {
            this.groupHierarchyBuilderTools = new GroupHierarchyBuilderTools(this);
            this.factorySettingsGroupHierarchyBuilderDataProvider = new FactorySettingsGroupHierarchyBuilderDataProvider(this);
            this.macroConfigurationsGroupHierarchyBuilderDataProvider = new MacroConfigurationsGroupHierarchyBuilderDataProvider(this);
            this.MyDatasToPrintProvider.DatasToPrintBufferDefaultLength = _DataToPrintProviderBufferDefaultLength;
            this.MyDatasToPrintProvider.RegisterProvider(_PrintableDataParametersListId, new DataToPrintProvider.GetDataToPrintFunction(GetParametersListDataToPrint));
            this.MyDatasToPrintProvider.RegisterProvider("DTMCustomDataToPrint", new DataToPrintProvider.GetDataToPrintFunction(GetDTMCustomDataToPrint));
        }

        #region macro configurations
        
        /// <summary>
        /// Gets the parameter manager of Device where Macro Configuration are defined.
        /// </summary>
        protected IParametersManagerPort MacroConfigurationsGroupHierarchyDeviceInformationsParametersManager
        {
            get { return macroConfigurationsGroupHierarchyDeviceInformationsParametersManager; }
            set { macroConfigurationsGroupHierarchyDeviceInformationsParametersManager = value; }
        }
        /// <summary>
        /// Gets the Label attribute ID to get Device name.
        /// </summary>
        protected string MacroConfigurationsGroupHierarchyDeviceLabelId
        {
            get { return macroConfigurationsGroupHierarchyDeviceLabelId; }
            set { macroConfigurationsGroupHierarchyDeviceLabelId = value; }
        }

        #endregion // macro configurations

        #region factory settings

        /// <summary>
        /// Gets the group hierarchy device informations parameters manager.
        /// </summary>
        protected IParametersManagerPort FactorySettingsGroupHierarchyDeviceInformationsParametersManager
        {
            get { return factorySettingsGroupHierarchyDeviceInformationsParametersManager; }
            set { factorySettingsGroupHierarchyDeviceInformationsParametersManager = value; }
        }
        /// <summary>
        /// Gets the Label attribute ID to get Device name.
        /// </summary>
        protected string FactorySettingsGroupHierarchyDeviceLabelId
        {
            get { return factorySettingsGroupHierarchyDeviceLabelId; }
            set { factorySettingsGroupHierarchyDeviceLabelId = value; }
        }

        #region factory settings (hierarchy to build specific methods and data providers)

        /// <summary>
        /// Represents the class that handles build of the factory settings group hierarchy used by the DeviceBrick.
        /// </summary>
        protected class FactorySettingsGroupHierarchyBuilderDataProvider : GroupHierarchyBuilderTools.GroupHierarchyBuilderDataProviderBase
        {
            /// <summary>
            /// The name of the function used to get the group hierarchy.
            /// </summary>
            private const string _FunctionNameGetGroupHierarchy = "GetGroupHierarchy";
            /// <summary>
            /// The name of the function used to get group data.
            /// </summary>
            private const string _FunctionNameGetData = "GetData";

            /// <summary>
            /// The name of the parameter used to currently parsed device.
            /// </summary>
            private const string _ParameterNameDevice = "device";
            /// <summary>
            /// The name of the parameter used to currently parsed group.
            /// </summary>
            private const string _ParameterNameGroup = "group";
            /// <summary>
            /// The error message that signals that a parameter can not be null.
            /// </summary>
            private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";

            /// <summary>
            /// The value of the group label attribute id that corresponds to the root group.
            /// </summary>
            private const string _RootLabelAttributeName = "FactorySettings_Label";
            /// <summary>
            /// The group label attribute id format.
            /// </summary>
            private const string _LabelAttributeIdFormat = "FactorySetting_{0}_Label";
            /// <summary>
            /// The group label attribute model.
            /// </summary>
            private const string _GroupLabelAttributeModel = "DeviceParameters";

            /// <summary>
            /// The hierarchy data providers collector.
            /// </summary>
            private IHierarchyDataProvidersCollector hierarchyDataProvidersCollector = null;
            /// <summary>
            /// The selected groups.
            /// </summary>
            private IList<string> selectedGroups = null;

            /// <summary>
            /// Initializes a new instance of the <see cref="DeviceBrick.FactorySettingsGroupHierarchyBuilderDataProvider"/> class.
            /// </summary>
            /// <param name="theDevice">The device</param>
            public FactorySettingsGroupHierarchyBuilderDataProvider(IDeviceBrick theDevice)
                : base(theDevice)
            {
            }

            /// <summary>
            /// Gets or Sets the selected groups.
            /// </summary>
            public IList<string> SelectedGroups
            {
                get { return this.selectedGroups; }
                set { this.selectedGroups = value; }
            }
            /// <summary>
            /// Gets or sets the hierarchy data providers collector.
            /// </summary>
            public IHierarchyDataProvidersCollector HierarchyDataProvidersCollector
            {
                get { return this.hierarchyDataProvidersCollector; }
                set { this.hierarchyDataProvidersCollector = value; }
            }

            /// <see cref="GroupHierarchyBuilderTools.GroupHierarchyBuilderDataProviderBase.GetGroupHierarchy"/>
            public override string GetGroupHierarchy(IDeviceBrick device)
            {
                Debug.Assert(
                    device != null,
                    string.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameGetGroupHierarchy, _ParameterNameDevice));

                string retVal = null;
                if (device != null)
                {
                    retVal = device.GetFactorySettings(this.hierarchyDataProvidersCollector);
                }
                return retVal;
            }

            /// <see cref="GroupHierarchyBuilderTools.GroupHierarchyBuilderDataProviderBase.GetData"/>
            public override string GetData(IGroup group, GroupHierarchyBuilderTools.GroupHierarchyGroupDataId groupDataId)
            {
                Debug.Assert(
                    group != null,
                    string.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameGetData, _ParameterNameGroup));

                string retVal = null;
                switch (groupDataId)
                {
                    case GroupHierarchyBuilderTools.GroupHierarchyGroupDataId.Label:
                        {
                            string attributeId = null;
                            // group label
                            bool isRoot = this.RootGroups.Contains(group);
                            // A root group uses a fixed label attribute. Other groups use an
                            // id-based one; for example, group "G1" gives
                            // "FactorySetting_G1_Label". In every case the label is looked up
                            // under the group node of the DeviceParameters model.
                            if (isRoot)
                            {
                                attributeId = _RootLabelAttributeName;
                            }
                            else
                            {
                                attributeId = string.Format(CultureInfo.InvariantCulture, _LabelAttributeIdFormat, group.Id);
                            }
                            string pmId = this.Device.ParametersManager.PMId;
                            string modelId = ElementPath._CreateNode("MDL", _GroupLabelAttributeModel);
                            string groupId = ElementPath._CreateNode("GRP", group.Id);
                            string attrPath = ElementPath._CreateNode("ATB", attributeId);
                            retVal = ElementPath._CreatePathFromNodes(pmId, modelId, groupId, attrPath);
                        }
                        break;
                    case GroupHierarchyBuilderTools.GroupHierarchyGroupDataId.SelectionState:
                        if (this.selectedGroups != null)
                        {
                            // The selection state is written in lower case: "true" or "false".
                            retVal = this.selectedGroups.Contains(group.Id).ToString().ToLower();
                        }
                        break;
                }
                return retVal;
            }
        }

        /// <summary>
        /// The factory settings group hierarchy xml reader context.
        /// </summary>
        private class FactorySettingsXmlReaderContext : HierarchyXmlReaderContextBase
        {
            /// <summary>
            /// The device.
            /// </summary>
            private readonly IDeviceBrick device = null;
            /// <summary>
            /// The kernel.
            /// </summary>
            private readonly IKernel kernel = null;
            /// <summary>
            /// The online state
            /// </summary>
            private readonly bool isOnline = false;

            public FactorySettingsXmlReaderContext(IDeviceBrick myDevice, IKernel myKernel, bool onlineState)
            {
                this.device = myDevice;
                this.kernel = myKernel;
                this.isOnline = onlineState;
            }

            /// <summary>
            /// Gets the online state
            /// </summary>
            public bool IsOnline { get { return this.isOnline; } }
            /// <summary>
            /// Gets the sub device corresponding to the specified full device id.
            /// </summary>
            /// <param name="deviceFullId">The full device id</param>
            public IDeviceBrick GetSubDevice(string deviceFullId)
            {
                IDeviceBrick retVal = null;
                global::System.Collections.ICollection subDeviceCollection = device.SubDevices.Values;
                foreach (IDeviceBrick sub in subDeviceCollection)
                {
                    bool isRoot = sub.FullId.Equals(deviceFullId);
                    if (isRoot)
                    {
                        retVal = sub;
                        break;
                    }
                }
                return retVal;
            }

            /// <summary>
            /// Applies the factory settings corresponding to the specified factory settings hierarchy.
            /// </summary>
            /// <param name="factorySettingsHierarchy">The factory settings hierarchy</param>
            public void ApplyFactorySettings(string factorySettingsHierarchy)
            {
                kernel.ServicesManager.ExecuteInternalService(
                    _ApplyFactorySettingsServiceId,
                    device,
                    new object[] { device, this.isOnline, factorySettingsHierarchy, this.ModelVersion }
                    );
            }
        }

        /// <summary>
        /// The factory settings device base xml loader.
        /// </summary>
        private class FactorySettingsDeviceBaseXmlLoader : DeviceHierarchyXmlReaderBase<FactorySettingsXmlReaderContext>
        {
            public FactorySettingsDeviceBaseXmlLoader(FactorySettingsXmlReaderContext myContext)
                : base(myContext)
            {
                this.HasChilds = true;
                StaticReaderProvider readerProvider = new StaticReaderProvider(new FactorySettingsXmlLoader(myContext));
                readerProvider.NodeName = "Group";
                readerProvider.MustCheckNodeName = true;
                this.RegisterChildReader(readerProvider);
            }
        }

        /// <summary>
        /// The Factory settings device xml loader.
        /// </summary>
        private class FactorySettingsDeviceXmlLoader : FactorySettingsDeviceBaseXmlLoader
        {
            public FactorySettingsDeviceXmlLoader(FactorySettingsXmlReaderContext myContext)
                : base(myContext)
            {
                StaticReaderProvider readerProvider = new StaticReaderProvider(new FactorySettingsSubDeviceXmlLoader(myContext));
                readerProvider.NodeName = "DeviceGroupHierarchy";
                readerProvider.MustCheckNodeName = true;
                this.RegisterChildReader(readerProvider);
            }
        }

        /// <summary>
        /// The factory settings subdevice xml loader.
        /// </summary>
        private class FactorySettingsSubDeviceXmlLoader : FactorySettingsDeviceBaseXmlLoader
        {
            private const string _ErrorMsgCanNotFindFactorySettingsDevice = "{0}-{1} : can not find the factory settings device \"{2}\".";

            public FactorySettingsSubDeviceXmlLoader(FactorySettingsXmlReaderContext myContext)
                : base(myContext)
            {
                this.HasChilds = false;
            }

            protected override void ReadRoot()
            {
                base.ReadRoot();
                if (this.IsSelected)
                {
                    // Only a selected sub-device is handed its own part of the XML. The lookup
                    // goes by full id among this device's direct sub-devices, so deeper devices
                    // are not found here.
                    IDeviceBrick factorySettingsDevice = this.Context.GetSubDevice(this.DeviceId);
                    Debug.Assert(
                        factorySettingsDevice != null,
                        string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindFactorySettingsDevice, this.GetType().FullName, "ReadRoot", this.MyLabel));
                    // The subtree reader is needed to extract just this element's outer XML. It is
                    // closed after applying, which advances the parent reader past the element.
                    XmlReader reader = this.ProvidedXmlReader.ReadSubtree();
                    reader.Read();
                    string factorySettings = reader.ReadOuterXml();
                    factorySettingsDevice.ApplyFactorySettings(this.Context.IsOnline, factorySettings);
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// The factory settings xml loader.
        /// </summary>
        private class FactorySettingsXmlLoader : GroupHierarchyXmlReaderBase<FactorySettingsXmlReaderContext>
        {
            private readonly FactorySettingsXmlLoaderProvider factorySettingsXmlLoaderProvider;

            public FactorySettingsXmlLoader(FactorySettingsXmlReaderContext myContext)
                : base(myContext)
            {
                this.HasChilds = true;
                this.factorySettingsXmlLoaderProvider = new FactorySettingsXmlLoaderProvider(myContext);
                this.factorySettingsXmlLoaderProvider.NodeName = "Group";
                this.factorySettingsXmlLoaderProvider.MustCheckNodeName = true;
                this.RegisterChildReader(this.factorySettingsXmlLoaderProvider);
            }
            /// <summary>
            /// Each Group element is passed as a whole to the apply service, with the model version
            /// of the context.
            /// </summary>
            protected override void ReadRoot()
            {
                XmlReader reader = this.ProvidedXmlReader.ReadSubtree();
                reader.Read();
                string factorySettings = reader.ReadOuterXml();
                this.Context.ApplyFactorySettings(factorySettings);
                reader.Close();
            }

            public class FactorySettingsXmlLoaderProvider : ContextualDynamicReaderProviderBase<FactorySettingsXmlReaderContext>
            {
                public FactorySettingsXmlLoaderProvider(FactorySettingsXmlReaderContext loadingContext)
                    : base(loadingContext)
                {
                    // Persistent readers let nested Group elements reuse the same loader type at
                    // every depth.
                    this.AllowPersistentReader = true;
                }

                protected override CustomNodeReader CreateReader()
                {
                    return new FactorySettingsXmlLoader(this.ReaderContext);
                }
            }
        }

        #endregion // factory settings (hierarchy to build specific methods and data providers)

        #endregion // factory settings

        #region macro configurations

        #region macroconfigurations (methods and data providers)

        protected IList<string> SelectedMacroConfigurations { get { return this.selectedMacroConfigurations; } }
        readonly private List<string> selectedMacroConfigurations = new List<string>();
        readonly private MacroConfigurationsGroupHierarchyBuilderDataProvider macroConfigurationsGroupHierarchyBuilderDataProvider = null;
        /// <summary>
        /// The Macro Configurations group hierarchy data provider.
        /// </summary>
        private GroupHierarchyDeviceDataProvidersDefault macroConfigurationsGroupHierarchyDataProvider = null;
        private IParametersManagerPort macroConfigurationsGroupHierarchyDeviceInformationsParametersManager = null;
        private string macroConfigurationsGroupHierarchyDeviceLabelId = string.Empty;

        /// <summary>
        /// Represents the class that handles build of the Macro Configurations group hierarchy used by the DeviceBrick.
        /// </summary>
        protected class MacroConfigurationsGroupHierarchyBuilderDataProvider : GroupHierarchyBuilderTools.GroupHierarchyBuilderDataProviderBase
        {
            /// <summary>
            /// The name of the function used to get the group hierarchy.
            /// </summary>
            private const string _FunctionNameGetGroupHierarchy = "GetGroupHierarchy";
            /// <summary>
            /// The name of the function used to get group data.
            /// </summary>
            private const string _FunctionNameGetData = "GetData";
            /// <summary>
            /// The name of the parameter used to currently parsed device.
            /// </summary>
            private const string _ParameterNameDevice = "device";
            /// <summary>
            /// The name of the parameter used to currently parsed group.
            /// </summary>
            private const string _ParameterNameGroup = "group";

            /// <summary>
            /// The error message that signals that a parameter can not be null.
            /// </summary>
            private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";

            /// <summary>
            /// The value of the group label attribute id that corresponds to the root group.
            /// </summary>
            private const string _RootLabelAttributeName = "MacroConfigurations_Label";
            /// <summary>
            /// The group label attribute id format.
            /// </summary>
            private const string _LabelAttributeIdFormat = "MacroConfiguration_{0}_Label";
            /// <summary>
            /// The group label attribute model.
            /// </summary>
            private const string _GroupLabelAttributeModel = "DeviceParameters";

            /// <summary>
            /// The hierarchy data providers collector.
            /// </summary>
            private IHierarchyDataProvidersCollector hierarchyDataProvidersCollector = null;
            /// <summary>
            /// The selected groups.
            /// </summary>
            private IList<string> selectedGroups = null;

            /// <summary>
            /// Initializes a new instance of the <see cref="DeviceBrick.MacroConfigurationsGroupHierarchyBuilderDataProvider"/> class.
            /// </summary>
            /// <param name="theDevice">The device</param>
            public MacroConfigurationsGroupHierarchyBuilderDataProvider(IDeviceBrick theDevice)
                : base(theDevice)
            {
            }

            /// <summary>
            /// Gets or Sets the selected groups.
            /// </summary>
            public IList<string> SelectedGroups
            {
                get { return this.selectedGroups; }
                set { this.selectedGroups = value; }
            }
            /// <summary>
            /// Gets or sets the hierarchy data providers collector.
            /// </summary>
            public IHierarchyDataProvidersCollector HierarchyDataProvidersCollector
            {
                get { return this.hierarchyDataProvidersCollector; }
                set { this.hierarchyDataProvidersCollector = value; }
            }

            /// <see cref="GroupHierarchyBuilderTools.GroupHierarchyBuilderDataProviderBase.GetGroupHierarchy"/>
            public override string GetGroupHierarchy(IDeviceBrick device)
            {
                Debug.Assert(
                    device != null,
                    string.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameGetGroupHierarchy, _ParameterNameDevice));

                string retVal = null;
                if (device != null)
                {
                    retVal = device.GetMacroConfigurations(this.hierarchyDataProvidersCollector);
                }
                return retVal;
            }

            /// <see cref="GroupHierarchyBuilderTools.GroupHierarchyBuilderDataProviderBase.GetData"/>
            public override string GetData(IGroup group, GroupHierarchyBuilderTools.GroupHierarchyGroupDataId groupDataId)
            {
                Debug.Assert(
                    group != null,
                    string.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameGetData, _ParameterNameGroup));

                string retVal = null;
                switch (groupDataId)
                {
                    case GroupHierarchyBuilderTools.GroupHierarchyGroupDataId.Label:
                        {
                            string attributeId = null;
                            // group label
                            bool isRoot = this.RootGroups.Contains(group);
                            if (isRoot)
                            {
                                attributeId = _RootLabelAttributeName;
                            }
                            else
                            {
                                // For example, group "G1" gives "MacroConfiguration_G1_Label". The
                                // root group uses MacroConfigurations_Label.
                                attributeId = string.Format(CultureInfo.InvariantCulture, _LabelAttributeIdFormat, group.Id);
                            }
                            string pmId = this.Device.ParametersManager.PMId;
                            string modelId = ElementPath._CreateNode("MDL", _GroupLabelAttributeModel);
                            string groupId = ElementPath._CreateNode("GRP", @group.Id);
                            string attrPath = ElementPath._CreateNode("ATB", attributeId);
                            retVal = ElementPath._CreatePathFromNodes(pmId, modelId, groupId, attrPath);
                        }
                        break;
                    case GroupHierarchyBuilderTools.GroupHierarchyGroupDataId.SelectionState:
                        if (this.selectedGroups != null)
                        {
                            retVal = this.selectedGroups.Contains(group.Id).ToString().ToLower();
                        }
                        break;
                }
                return retVal;
            }
        }

        /// <summary>
        /// The Macro Configurations group hierarchy xml reader context.
        /// </summary>
        private class MacroConfigurationsXmlReaderContext : HierarchyXmlReaderContextBase
        {
            /// <summary>
            /// The device.
            /// </summary>
            private readonly IDeviceBrick device = null;
            /// <summary>
            /// The kernel.
            /// </summary>
            private readonly IKernel kernel = null;
            /// <summary>
            /// The online state
            /// </summary>
            private readonly bool isOnline = false;

            public MacroConfigurationsXmlReaderContext(IDeviceBrick myDevice, IKernel myKernel, bool onlineState)
            {
                this.device = myDevice;
                this.kernel = myKernel;
                this.isOnline = onlineState;
            }

            /// <summary>
            /// Gets the online state
            /// </summary>
            public bool IsOnline { get { return this.isOnline; } }
            /// <summary>
            /// Gets the sub device corresponding to the specified full device id.
            /// </summary>
            /// <param name="deviceFullId">The full device id</param>
            public IDeviceBrick GetSubDevice(string deviceFullId)
            {
                IDeviceBrick retVal = null;
                global::System.Collections.ICollection subDeviceCollection = device.SubDevices.Values;
                foreach (IDeviceBrick sub in subDeviceCollection)
                {
                    bool isRoot = sub.FullId.Equals(deviceFullId);
                    if (isRoot)
                    {
                        retVal = sub;
                        break;
                    }
                }
                return retVal;
            }

            /// <summary>
            /// Applies the Macro Configurations corresponding to the specified Macro Configurations hierarchy.
            /// </summary>
            /// <param name="macroConfigurationsHierarchy">The Macro Configurations hierarchy</param>
            public void ApplyMacroConfigurations(string macroConfigurationsHierarchy)
            {
                kernel.ServicesManager.ExecuteInternalService(
                    _ApplyMacroConfigurationsServiceId,
                    device,
                    new object[] { device, this.isOnline, macroConfigurationsHierarchy, this.ModelVersion }
                    );
            }
        }

        /// <summary>
        /// The Macro Configurations device base xml loader.
        /// </summary>
        private class MacroConfigurationsDeviceBaseXmlLoader : DeviceHierarchyXmlReaderBase<MacroConfigurationsXmlReaderContext>
        {
            public MacroConfigurationsDeviceBaseXmlLoader(MacroConfigurationsXmlReaderContext myContext)
                : base(myContext)
            {
                this.HasChilds = true;
                StaticReaderProvider readerProvider = new StaticReaderProvider(new MacroConfigurationsXmlLoader(myContext));
                readerProvider.NodeName = "Group";
                readerProvider.MustCheckNodeName = true;
                this.RegisterChildReader(readerProvider);
            }
        }

        /// <summary>
        /// The Macro Configurations device xml loader.
        /// </summary>
        private class MacroConfigurationsDeviceXmlLoader : MacroConfigurationsDeviceBaseXmlLoader
        {
            public MacroConfigurationsDeviceXmlLoader(MacroConfigurationsXmlReaderContext myContext)
                : base(myContext)
            {
                StaticReaderProvider readerProvider = new StaticReaderProvider(new MacroConfigurationsSubDeviceXmlLoader(myContext));
                readerProvider.NodeName = "DeviceGroupHierarchy";
                readerProvider.MustCheckNodeName = true;
                this.RegisterChildReader(readerProvider);
            }
        }

        /// <summary>
        /// The Macro Configurations subdevice xml loader.
        /// </summary>
        private class MacroConfigurationsSubDeviceXmlLoader : MacroConfigurationsDeviceBaseXmlLoader
        {
            private const string _ErrorMsgCanNotFindMacroConfigurationsDevice = "{0}-{1} : can not find the macro configurations device \"{2}\".";

            public MacroConfigurationsSubDeviceXmlLoader(MacroConfigurationsXmlReaderContext myContext)
                : base(myContext)
            {
                this.HasChilds = false;
            }

            protected override void ReadRoot()
            {
                base.ReadRoot();
                if (this.IsSelected)
                {
                    IDeviceBrick macroConfigurationsDevice = this.Context.GetSubDevice(this.DeviceId);
                    Debug.Assert(
                        macroConfigurationsDevice != null,
                        string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindMacroConfigurationsDevice, this.GetType().FullName, "ReadRoot", this.MyLabel));
                    XmlReader reader = this.ProvidedXmlReader.ReadSubtree();
                    reader.Read();
                    string macroConfigurations = reader.ReadOuterXml();
                    macroConfigurationsDevice.ApplyMacroConfigurations(this.Context.IsOnline, macroConfigurations);
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// The macro configurations xml loader.
        /// </summary>
        private class MacroConfigurationsXmlLoader : GroupHierarchyXmlReaderBase<MacroConfigurationsXmlReaderContext>
        {
            private readonly MacroConfigurationsXmlLoaderProvider macroConfigurationsXmlLoaderProvider;

            public MacroConfigurationsXmlLoader(MacroConfigurationsXmlReaderContext myContext)
                : base(myContext)
            {
                this.HasChilds = true;
                this.macroConfigurationsXmlLoaderProvider = new MacroConfigurationsXmlLoaderProvider(myContext);
                this.macroConfigurationsXmlLoaderProvider.NodeName = "Group";
                this.macroConfigurationsXmlLoaderProvider.MustCheckNodeName = true;
                this.RegisterChildReader(this.macroConfigurationsXmlLoaderProvider);
            }
            protected override void ReadRoot()
            {
                XmlReader reader = this.ProvidedXmlReader.ReadSubtree();
                reader.Read();
                string macroConfigurations = reader.ReadOuterXml();
                this.Context.ApplyMacroConfigurations(macroConfigurations);
                reader.Close();
            }

            public class MacroConfigurationsXmlLoaderProvider : ContextualDynamicReaderProviderBase<MacroConfigurationsXmlReaderContext>
            {
                public MacroConfigurationsXmlLoaderProvider(MacroConfigurationsXmlReaderContext loadingContext)
                    : base(loadingContext)
                {
                    this.AllowPersistentReader = true;
                }

                protected override CustomNodeReader CreateReader()
                {
                    return new MacroConfigurationsXmlLoader(this.ReaderContext);
                }
            }
        }

        #endregion // macroconfigurations (methods and data providers)

        #endregion // macro configurations

        readonly private StringBuilder datasToPrintBuffer = new StringBuilder(_DataToPrintBufferDefaultLength);
        readonly private DataToPrintProvider datasToPrintProvider = new DataToPrintProvider();
        /// <summary>
        /// The path of the schema to validate the XML data to print.
        /// </summary>
        protected const string _DataToPrintTopologyXmlFileSystemDeviceValidationSchemaName = @".\data\Schemas\DtmFmk\DeviceDomain\SystemDevice\DD.SysDev.DataToPrint.TopologyTable.xsd";
        /// <summary>
        /// The path of the schema to validate the XML parameter's table data.
        /// </summary>
        protected const string _DataToPrintParameterTableXmlFileDeviceValidationSchemaName = @".\data\Schemas\DtmFmk\DeviceDomain\SystemDevice\DD.Device.DataToPrint.ParameterTable.xsd";
        /// <summary>
        /// The name of the node that holds the list of the printable data files.
        /// </summary>
        private const string _ContextXmlPrintableDataNodeName = @"PrintableData";
        /// <summary>
        /// The name of the node that holds specific print culture PM file if required.
        /// </summary>
        private const string _ContextXmlDefaultSettingsForCulturePMFile = @"CulturePMFile";
        /// <summary>
        /// The name of the node that holds the printable data file.
        /// </summary>
        private const string _ContextXmlPrintableDataFileNodeName = @"PrintableDataFile";
        /// <summary>
        /// The name of the attribute that holds the context of the printable data.
        /// </summary>
        private const string _ContextXmlPrintableDataFileContextAttributeName = @"context";

        /// <summary>
        /// The name of the attribute that holds the path of the printable data file.
        /// </summary>
        private const string _ContextXmlPrintableDataFilePathAttributeName = @"file";

        /// <summary>
        /// The name of the function used to retrieve the data to print when a title is available.
        /// </summary>
        private const string _FunctionNameWriteDeviceSelectedGroupHierarchyRootNodeStart = "WriteDeviceSelectedGroupHierarchyRootNodeStart";
        /// <summary>
        /// The name of the function used to retrieve the data to print when a title is available.
        /// </summary>
        private const string _FunctionNameWriteDeviceSelectedGroupHierarchyRootNodeEnd = "WriteDeviceSelectedGroupHierarchyRootNodeEnd";
        /// <summary>
        /// Name of the function used to build the selectable group hierarchy.
        /// </summary>
        private const string _FunctionNameBuildDeviceSelectableGroupHierarchy = "BuildDeviceSelectableGroupHierarchy";
        /// <summary>
        /// Name of the function used to build the selectable group hierarchy.
        /// </summary>
        private const string _FunctionNameBuildSelectableGroupHierarchy = "BuildSelectableGroupHierarchy";
        /// <summary>
        /// Name of the parameter used to pass the selectable group hierarchy data provider.
        /// </summary>
        private const string _ParameterNameSelectableGroupHierarchyDataProvider = "selectableGroupHierarchyDataProvider";
        /// <summary>
        /// Name of the parameter used.
        /// </summary>
        private const string _ParameterNameXmlWriter = "xmlWriter";
        /// <summary>
        /// The prefix that identifies parameters list printable datas.
        /// </summary>
        public const string _PrintableDataParametersListId = @"ParametersList";

        /// <summary>
        /// The name of the function used to get the group hierarchy.
        /// </summary>
        private const string _FunctionNameOnLoadContext = "OnLoadContext";

        /// <summary>
        /// The error message that signals that the brick context xml is not valid.
        /// </summary>
        private const string _ErrorMsgBrickContextNotValid = "{0}-{1} : the brick context xml is not valid";
        /// <summary>
        /// The error message that signals that the column width of parameters list for printing is invalid.
        /// </summary>
        private const string _ErrorMsgInvalidParametersListColumnPrintedWidth = "{0}-{1} : the column width of parameters list for printing must be greater than 0 : \"{2}\" is not valid.";
        /// <summary>
        /// The name of the service that provides information for printing the device data.
        /// </summary>
        private const string _GetParameterTableToPrintServiceId = "DeviceGetParameterTableToPrint";
        /// <summary>
        /// The error message that signals that a parameter can not be null.
        /// </summary>
        private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";
        /// <summary>
        /// The error message that signals that a group label couldn't be retrieved.
        /// </summary>
        private const string _ErrorMsgCanNotRetrieveLabelForGroup = "{0}-{1} : can not retrieve the label for the group \"{2}\".";
        /// <summary>
        /// The error message that signals that a device label couldn't be retrieved.
        /// </summary>
        private const string _ErrorMsgCanNotRetrieveLabelForDevice = "{0}-{1} : can not retrieve the label for the device \"{2}\".";
        /// <summary>
        /// The error message that signals the group hierarchy for a group can not be built.
        /// </summary>
        private const string _ErrorMsgCanBuildGroupHierarchyForGroup = "{0}-{1} : can not build the group hierarchy for the group \"{2}\".";

        /// <summary>
        /// Initial length of the data to print buffer.
        /// </summary>
        private const int _DataToPrintProviderBufferDefaultLength = 1024;
        /// <summary>
        /// Initial length of the string.
        /// </summary>
        private const int _DataToPrintBufferDefaultLength = 256;

        #region GUI Attribute for groups

        /// <summary>
        /// The GUI Id of the form used to wrap data views.
        /// </summary>
        protected const string _DeviceViewGuiId = "DeviceView.TabsPanel";
        /// <summary>
        /// OwnerId
        /// </summary>
        private const string _DeviceViewOwnerIdGuiPropertyId = "PROPERTY_OWNER_ID";
        /// <summary>
        /// The id of the GUI property that indicates device's attribut's providers 
        /// that can be edited in this range.
        /// </summary>
        private const string _DeviceViewAttributeProviderToAddGuiPropertyId = @"ATTRIBUTE_PROVIDER_TO_ADD";
        /// <summary>
        /// The id of the GUI property that indicates device's own tab pages that can be edited in this range.
        /// </summary>
        private const string _DeviceViewTabPageListBufferToAddGuiPropertyId = @"TAB_PAGE_LIST_BUFFER_TO_ADD";
        /// <summary>
        /// The id of the GUI property that indicates owner's ids of tab pages to remove
        /// </summary>
        private const string _DeviceViewOwnerIdTabPagesToRemoveGuiPropertyId = @"OWNER_ID_TAB_PAGES_TO_REMOVE";
        /// <summary>
        /// The id of the GUI property that indicates owner's ids of parameter editor to remove
        /// </summary>
        private const string _DeviceViewOwnerIdAttributeProvidersToRemoveGuiPropertyId = @"OWNER_ID_ATTRIBUTE_PROVIDERS_TO_REMOVE";
        #endregion

        #region providing services

        #region data to print
        /// <summary>
        /// Provided service that enables a device to prepare parameters list for printing.
        /// </summary>
        /// <seealso cref="DeviceGetParameterTableToPrint"/>
        [ProvidedService]
        private DeviceGetParameterTableToPrint deviceGetParameterTableToPrint;
        #endregion

        #region device services

        /// <summary>
        /// Service which enables a device to apply the factory settings.
        /// </summary>
        private const string _ApplyFactorySettingsServiceId = "ApplyFactorySettingsService";

        /// <summary>
        /// Service which enables a device to apply the Macro Configurations.
        /// </summary>
        private const string _ApplyMacroConfigurationsServiceId = "ApplyMacroConfigurationsService";

        /// <summary>
        /// Event told to the host when a device parameter changes.
        /// </summary>
        public const string PARAMETER_CHANGE_EVENT_NAME = "OnParameterChanged";

        #endregion

        #region scope management
        /// <summary>
        /// Provided service that enables a device to start scope acquisition
        /// </summary>
        /// <seealso cref="DeviceStartAcquisition"/>
        [ProvidedService]
        DeviceStartAcquisition deviceStartAcquisition;
        /// <summary>
        /// Provided service that enables a device to stop scope acquisition
        /// </summary>
        /// <seealso cref="DeviceStopAcquisition"/>
        [ProvidedService]
        DeviceStopAcquisition deviceStopAcquisition;
        /// <summary>
        /// Provided service that enables a device to configure scope functionality
        /// </summary>
        /// <seealso cref="DeviceConfigureScope"/>
        [ProvidedService]
        DeviceConfigureScope deviceConfigureScope;
        /// <summary>
        /// Provided service that allows the device to retrieve the data acquired by the scope.
        /// </summary>
        /// <seealso cref="DeviceGetScopeData"/>
        [ProvidedService]
        DeviceGetScopeData deviceGetScopeData;
        /// <summary>
        /// Provided service needed to force the start of the trigger.
        /// </summary>
        /// <seealso cref="DeviceForceTriggerStart"/>
        [ProvidedService]
        DeviceForceTriggerStart deviceForceTriggerStart;

        /// <summary>
        /// Provided service needed to force the stop of the trigger.
        /// </summary>
        /// <seealso cref="DeviceForceTriggerStop"/>
        [ProvidedService]
        DeviceForceTriggerStop deviceForceTriggerStop;
        #endregion

        #endregion // providing services

        /// <summary>
        /// Provided service that enables a device to export the culture, relative to the upload/download management
        /// </summary>
        /// <seealso cref="ExportDeviceLoaderData"/>
        [ProvidedService]
        ExportDeviceLoaderData exportDeviceLoaderData;

        /// <summary>
        /// Provided service that enables a device to import the culture upload only, relative to the upload/download management
        /// </summary>
        /// <seealso cref="ImportDeviceLoaderData"/>
        [ProvidedService]
        ImportDeviceLoaderData importDeviceLoaderData;

        /// <summary>
        /// Provided service that enables a device to export a list of functions to be displayed onto its GUI, e.g. when Online/OffLine Mode
        /// </summary>
        /// <seealso cref="GetFunctionsIdToHideOrShow"/>
        [ProvidedService]
        GetFunctionsIdToHideOrShow getFunctionsIdToHideOrShow;

        protected ISystemDevice systemDevice;

        #region devices hierarchy
        /// <summary>
        /// The Module dynamic tag.
        /// </summary>
        protected const string _ModuleIdDynamicTag = "{moduleId}";
        /// <summary>
        /// The device services manager.
        /// </summary>
        protected RENLAVO.SysDev.DeviceServices.DeviceServicesManager deviceServicesManager;
        /// <summary>
        /// Slot ID.
        /// </summary>
        private string slotId;
        /// <summary>
        /// The device id.
        /// </summary>
        protected string deviceId;
        #endregion

        #region SetSubDevice, InitializeDevice and LoadDataInLinkedBricks

        #region Relating methods
        /// <see cref="IDeviceBrick.SetSubDevice"/>
        public void SetSubDevice(string slotId, string deviceId, IDeviceBrick newDevice)
        {
            // A null slot id or a null device means "detach". The sub-device is then found by
            // deviceId rather than by slot, and its parent link is cleared before it is removed.
            // If no sub-device has that id, nothing changes.
            if (slotId == null || newDevice == null)
            {//search for device id and remove it's reference
                string slotIdToDelete = null;
                foreach (var element in subDevices)
                {
                    // Only the first sub-device whose DeviceId matches is detached.
                    if (element.Value.DeviceId == deviceId) { slotIdToDelete = element.Key; break; }
                }
                if (slotIdToDelete != null) { subDevices[slotIdToDelete].ParentDevice = null; subDevices.Remove(slotIdToDelete); }
            }
            else//new device set and link to brick
            {
                IDeviceBrick previousDevice = null;
                if (subDevices.ContainsKey(slotId))
                    previousDevice = subDevices[slotId];

                if (previousDevice == null)
                {
                    newDevice.ParentDevice = this;
                    subDevices[slotId] = newDevice;
                }
                else
                {
                    // When a slot is reused, the device that held it loses its parent link. It is
                    // not released here; the caller keeps ownership of it.
                    previousDevice.ParentDevice = null;
                    newDevice.ParentDevice = this;
                    subDevices[slotId] = newDevice;
                }
                // The slot id is also what builds the PM tree node id ("slot,deviceId"). It must
                // therefore be set before InitializeDevicePMTree runs for this sub-device.
                newDevice.SlotId = slotId;//Store this information because it is used to detach PM tree.
            }
        }

        /// <see cref="IDeviceBrick.SetAdditionalModule"/>
        public void SetAdditionalModule(string moduleId, IAdditionalModule additionalModule)
        {
            IAdditionalModule oldAdditionalModule = null;
            bool additionalModuleIdPresent = additionalModules.ContainsKey(moduleId);

            if (additionalModuleIdPresent)
            {
                oldAdditionalModule = additionalModules[moduleId];
            }

            // There are three transitions. Old module and null new module: the old one is detached
            // and the key stays, holding a null value. No old module and a new module: the new one
            // is attached. Old and new modules: the old one is detached and the new one attached.
            // Null new module with no old module changes nothing.
            if (oldAdditionalModule != null && (additionalModule == null))
            {
                oldAdditionalModule.AssociatedDevice = null;
                additionalModules[moduleId] = null;
            }
            else if (oldAdditionalModule == null && (additionalModule != null))
            {
                additionalModule.AssociatedDevice = this;
                additionalModules[moduleId] = additionalModule;
            }
            else if (oldAdditionalModule != null)
            {
                oldAdditionalModule.AssociatedDevice = null;
                additionalModule.AssociatedDevice = this;
                additionalModules[moduleId] = additionalModule;
            }
        }
        #endregion

        #region Properties
        /// <see cref="IDeviceBrick.ParentDevice"/>
        public IDeviceBrick ParentDevice
        {
            get { return parentDevice; }
            set { parentDevice = value; }
        }

        /// <see cref="IDeviceBrick.DeviceId"/>
        public string DeviceId { get { return deviceId; } }

        /// <see cref="IDeviceBrick.SubDevices"/>
        public Dictionary<string, IDeviceBrick> SubDevices
        {
            get { return subDevices; }
        }
        /// <see cref="IDeviceBrick.SlotId"/>
        public string SlotId
        {
            get { return slotId; }
            set { slotId = value; }
        }
        public DataToPrintProvider MyDatasToPrintProvider
        {
            get { return this.datasToPrintProvider; }
        }
        /// <summary>
        /// Gets the device ownerUI object.
        /// </summary>
        public OwnerUI OwnerUI { get { return ownerUI; } }
        protected bool BrickIsAlreadyStarted { get { return this.brickIsAlreadyStarted; } }
        /// <summary>
        /// Gets whether the scope function is supported by the device.
        /// </summary>
        public bool ScopeSupported { get { return scopeSupported; } }
        #endregion

        /// <see cref="IDeviceBrick.InitializeDevice"/>
        public void InitializeDevice(ISystemDevice systemDevice)
        {
            // The order matters. The OwnerUI must exist before the linked bricks load their views
            // and dialog functions. The device view registers once the PM files are loaded. The PM
            // tree and scope flag come last because they read the loaded parameters manager. Only
            // then is the device marked fully initialized, which enables immediate saves.
            ownerUI = new OwnerUI(this, deviceId);
            this.systemDevice = systemDevice;
            LoadDataInLinkedBricks();
            InitializeDeviceView(this.consumedSystemDevicePort.OwnerUI);
            InitializeDevicePMTree();
            InitializeScope();
            isDeviceFullyInitialized = true;
        }

        private void InitializeLoaderServices()
        {
            // These services are registered under the same "<deviceId>Functions" model. Each uses
            // its own Id as both the function model id and the service id.
            functionManager.RegisterFunctionService(deviceId + "Functions",
                          importDeviceLoaderData.Id, importDeviceLoaderData.Id); 
            functionManager.RegisterFunctionService(deviceId + "Functions", 
                          exportDeviceLoaderData.Id, exportDeviceLoaderData.Id); 
        }
        #region Device View

        /// <summary>
        /// Initializes the device view based on specialized device loaded buffers
        /// </summary>
        protected virtual void InitializeDeviceView(OwnerUI ownerUI)
        {
            object[] arguments;
            if (DeviceViewTabsPanelFiles.Count > 0)
            {
                string extraTabsBuffer = null;
                if (kernel != null)
                {
                    extraTabsBuffer = kernel.FilesManager.BuildStringReader(DeviceViewTabsPanelFiles[_ContextXmlFileDeviceViewTabsPanelTabPageListFileAttributeName]);
                }
                // Every {moduleId} tag in the tab pages buffer is replaced by this device id. This
                // lets one file serve several devices.
                if (extraTabsBuffer != null) extraTabsBuffer = extraTabsBuffer.Replace(_ModuleIdDynamicTag, deviceId);
                arguments = new object[] { deviceId, extraDataParametersManager, parametersManager, extraTabsBuffer };
            }
            else
            {
                arguments = new object[] { deviceId, extraDataParametersManager, parametersManager };
            }
            // The functional property name is "REGISTER_CLIENT#<deviceId>". When extra tab pages
            // exist, their buffer is added as a fourth argument.
            this.guiManager.SetFunctionalProperty(_REGISTER_CLIENT + "#" + this.deviceId, arguments);
        }
        #endregion
        public IProtocolsManagerPort ProtocolsManager
        {
            get
            {
                return this.protocolsManager;
            }
        }
        #endregion


        #region Device State Control Services

        #region Public Asynchronous Services methods
        /// <see cref="IDeviceBrick.InitSynchronousDeviceService"/>
        public bool InitSynchronousDeviceService(string serviceId, params object[] arguments)
        {
            return kernel.ServicesManager.InitInternalService(serviceId, this, arguments);
        }
        /// <see cref="IDeviceBrick.ExecuteSynchronousDeviceService"/>
        public object[] ExecuteSynchronousDeviceService(string serviceId, params object[] arguments)
        {
            return kernel.ServicesManager.ExecuteInternalService(serviceId, this, arguments);
        }
        /// <see cref="IDeviceBrick.EndSynchronousDeviceService"/>
        public void EndSynchronousDeviceService(string serviceId, params object[] arguments)
        {
            kernel.ServicesManager.EndInternalService(serviceId, this, arguments);
        }
        /// <see cref="IDeviceBrick.SynchronousServiceExists"/>
        public bool SynchronousServiceExists(string serviceId)
        {
            return kernel.ServicesManager.SynchronousServiceRegistered(serviceId, this);
        }
        /// <see cref="IDeviceBrick.ExecuteAsynchronousDeviceService"/>
        public bool ExecuteAsynchronousDeviceService(string serviceId, IAsynchronousServiceLauncher callBack, params object[] parameters)
        {
            return kernel.ServicesManager.Start(serviceId, this, callBack, parameters);
        }
        /// <see cref="IDeviceBrick.StopAsynchronousDeviceService"/>
        public bool StopAsynchronousDeviceService(string serviceId)
        {
            return kernel.ServicesManager.Stop(serviceId, this);
        }
        /// <see cref="IDeviceBrick.StopAsynchronousDeviceService"/>
        public bool StopAsynchronousDeviceService(string serviceId, ManualResetEvent evtStopped)
        {
            return kernel.ServicesManager.Stop(serviceId, this, evtStopped);
        }
        /// <see cref="IDeviceBrick.AsynchronousServiceExists"/>
        public bool AsynchronousServiceExists(string serviceId)
        {
            return kernel.ServicesManager.AsynchronousServiceRegistered(serviceId, this);
        }
        /// <see cref="IDeviceBrick.IsServiceRunning"/>
        public bool IsServiceRunning(string serviceId)
        {
            return kernel.ServicesManager.IsRunning(serviceId);
        }
        #endregion Public Asynchronous Services methods
        #endregion

        /// <summary>
        /// PM Parameters to exclude from synchronisation
        /// </summary>
        protected List<string> synchronizedParameterExclusionList = new List<string>();

        /// <summary>
        /// Gets the PM parameters to exclude from synchronisation.
        /// </summary>
        public List<string> SynchronizedParameterExclusionList
        {
            get { return synchronizedParameterExclusionList; }
        }

        #region Save and load functions

        #region LoadDataInLinkedBricks

        protected List<KeyValuePair<string, string>> functionsToRegister = new List<KeyValuePair<string, string>>();
        protected bool b = false;
        /// <see cref="IDeviceBrick.LoadDataInLinkedBricks"/>
        protected virtual void LoadDataInLinkedBricks()
        {
            // Registration walks only the models already loaded into parametersManager by
            // LoadPMAndDE during Initializing. Models loaded later are not watched. It also needs
            // systemDevice, which InitializeDevice sets just before this call.
            RegisterToAttributesChanges();

            // Extra data models must be loaded before their dependency files, so that the
            // dependency engine can resolve their attributes.
            int filesCount = extraDataParametersManagerModelFiles.Count;
            for (int fileIndex = 0; fileIndex < filesCount; fileIndex++)
                extraDataParametersManager.LoadModelFromResource(deviceId, extraDataParametersManagerModelFiles[fileIndex], null);

            if (dependenciesEngine != null)
            {
                if (extraDataParametersManager != null)
                {
                    // The attribute provider must be registered before its dependency files are
                    // loaded, as in LoadPMAndDE.
                    dependenciesEngine.RegisterAttributeProvider(extraDataParametersManager);
                }

                filesCount = extraDataDependenciesEngineFiles.Count;
                for (int fileIndex = 0; fileIndex < filesCount; fileIndex++)
                    dependenciesEngine.LoadDependencies(deviceId, extraDataDependenciesEngineFiles[fileIndex], true, null);
            }

            #region function services
            filesCount = functionServiceAssemblyPathes.Count;
            List<IFunctionService> newFunctionServiceList = new List<IFunctionService>();
            // Each IFunctionService instance found in the assemblies is created with this device
            // as its only constructor argument.
            object[] process = new object[1] {
                                    this
                                };

            for (int assemblyIndex = 0; assemblyIndex < filesCount; assemblyIndex++)
            {
                string fullServiceAssemblyPath = base.Kernel.GetFullAbsoluteBinPath(functionServiceAssemblyPathes[assemblyIndex]);
                newFunctionServiceList.AddRange(Utilities._GetClassTypeInstancesFromAssembly<IFunctionService>(fullServiceAssemblyPath, process));
            }

            int nbNewFunctionService = newFunctionServiceList.Count;
            ServiceListSearch search = new ServiceListSearch();
            // A service whose Id is already in functionServices is skipped. This applies both to
            // services already known from earlier calls and to a duplicate Id inside the new list,
            // where the first one wins.
            for (int index = 0; index < nbNewFunctionService; index++)
            {
                IFunctionService fService = newFunctionServiceList[index];
                search.SearchedServiceId = fService.Id;
                bool isAlreadyPresent = functionServices.Exists(search.HasSameServiceId);
                if (!isAlreadyPresent)
                {
                    // Only FunctionService and GraphicalFunctionService instances are registered
                    // with the services manager. Other IFunctionService types are kept in the
                    // list, but the kernel does not register them here.
                    if (typeof(FunctionService).IsInstanceOfType(fService))
                    {
                        kernel.ServicesManager.RegisterAsynchronousService((AsynchronousService)fService);
                    }
                    else if (typeof(GraphicalFunctionService).IsInstanceOfType(fService))
                    {
                        kernel.ServicesManager.RegisterGraphicalService((GraphicalService)fService);
                    }
                    functionServices.Add(fService);
                }
            }

            #endregion function services

            #region function files

            // The three function file lists are read at the same index. They must hold the same
            // number of entries, in the same order as the FunctionFile nodes of the context. A
            // shorter model id or dependency list throws ArgumentOutOfRangeException.
            int functionFileModelFilesCount = functionFileModelFiles.Count;
            for (int functionIndex = 0; functionIndex < functionFileModelFilesCount; functionIndex++)
            {
                functionManager.LoadFunctionsModelBuffer(functionFileModelIds[functionIndex], deviceId,
                                         functionFileModelFiles[functionIndex], functionFileDependenciesFiles[functionIndex]);
            }

            #endregion function files

            #region function services registering
            // Each service adds its pair to functionsToRegister. That list already holds the
            // Mappings read from the context, so one model id may be registered several times.
            foreach (IFunctionService registeredService in functionServices)
            {
                functionsToRegister.Add(
                    new KeyValuePair<string, string>(registeredService.FunctionModelId, registeredService.Id)
                    );
            }

            foreach (KeyValuePair<string, string> registering in functionsToRegister)
            {
                functionManager.RegisterFunctionService(deviceId + "Functions", registering.Key, registering.Value);
            }
            #endregion function services registering

            #region device services
            // The clone of the DeviceServices node taken in OnLoadContext is used here.
            // OnLoadContext must have run first, or the element is null.
            deviceServicesManager.LoadDeviceServicesDefinition(this.deviceServicesXmlElement, deviceId);
            #endregion device services

            #region user interfaces
            if (userInterfacesFiles.Count > 0)
            {
                guiManager.LoadGraphicalViews(deviceId, ownerUI, userInterfacesFiles[_ContextXmlFileUserInterferfacesFileViewsAttributeName]);
            }
            // Only the brick whose id is literally "System" registers dialog box functions under
            // its own "<id>Functions" model. The per-file models are registered for every device.
            if (deviceId == "System")
            {
                functionManager.RegisterDialogBoxFunctions(this.deviceId + "Functions", this.ownerUI);
            }
            for (int index = 0; index < functionFileModelFilesCount; index++)
            {
                functionManager.RegisterDialogBoxFunctions(this.functionFileModelIds[index], this.ownerUI);
            }
            #endregion user interfaces

            foreach (KeyValuePair<string, string> printableDataFilePath in printableDataFilePaths)
            {
                bool printableDataFilePath_Exists = false;
                // When the data folder is zipped, existence is asked of the files manager, because
                // File.Exists cannot see inside the archive. A missing printable data file is
                // skipped without any notice.
                if (kernel != null && kernel.FilesManager.DataFolderZipped)
                {
                    printableDataFilePath_Exists = kernel.FilesManager.IsFileExist(printableDataFilePath.Value);
                }
                else
                {
                    printableDataFilePath_Exists = File.Exists(printableDataFilePath.Value);
                }

                if (printableDataFilePath_Exists)
                {
                    this.printManager.RegisterPrintableDataModelFromBuffer(this.deviceId, this.deviceId,
                        this, printableDataFilePath.Value, printableDataFilePath.Key);
                }
            }
        }


        /// <summary>
        /// Loads help data for this device.
        /// </summary>
        protected virtual void LoadHelpPM()
        {
            if (parametersManager != null)
            {
                // Only the first help model file and the first help provider file are used. A help
                // model file listed without a matching provider file throws here. With a null
                // kernel, null buffers are passed to RegisterHelp.
                if (helpParametersManagerModelFiles.Count > 0)
                {
                    DateTime startTime = DateTime.Now;

                    string helpParametersManager = null;
                    string helpProviderBuffer = null;

                    if (kernel != null)
                    {
                        helpParametersManager = kernel.FilesManager.BuildStringReader(helpParametersManagerModelFiles[0]);
                        helpProviderBuffer = kernel.FilesManager.BuildStringReader(helpProviderFiles[0]);
                    }

                    this.HelpManager.RegisterHelp(this, helpParametersManager, helpProviderBuffer);

                    DateTime endTime = DateTime.Now;
                    TimeSpan loadHelpMainSpan = endTime - startTime;
                    Debug.WriteLine("DeviceBrick:LoadHelpPM ;" + helpParametersManagerModelFiles[0] + "; Duration ;" + loadHelpMainSpan.TotalSeconds);
                }
            }
        }
        #endregion

        #region LoadPM functions: LoadPMAndDE, RegisterToAttributesChanges functions

        /// <summary>
        /// Load PM and Dependencies engine libraries.
        /// </summary>
        protected virtual void LoadPMAndDE()
        {
            if (parametersManager != null)
            {
                // Each model is loaded under this device id, in context order. The load time is
                // traced in debug output.
                foreach (string file in parametersManagerModelFiles)
                {
                    DateTime startTime = DateTime.Now;
                    this.parametersManager.LoadModelFromResource(this.deviceId, file, null);
                    DateTime endTime = DateTime.Now;
                    TimeSpan initializingMainSpan = endTime - startTime;
                    Debug.WriteLine("DeviceBrick:LoadPMAndDE ;" + file + "; Duration ;" + initializingMainSpan.TotalSeconds);
                }
            }

            if (dependenciesEngine != null)
            {
                // Attribute provider must be registered before load dependencies.
                if (parametersManager != null)
                {
                    dependenciesEngine.RegisterAttributeProvider(parametersManager);
                }

                foreach (string file in dependenciesEngineFiles)
                    dependenciesEngine.LoadDependencies(deviceId, file, true, null);
            }
        }

        #region Relating methods
        /// <summary>
        /// Registers the editing and value attributes changes of the device parameters.
        /// </summary>
        protected virtual void RegisterToAttributesChanges()
        {
            IDeviceBrick sysDeviceBrick = (IDeviceBrick)systemDevice;
            isEditing = sysDeviceBrick.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsEditing");
            foreach (IModel model in parametersManager.GetModels())
            {
                foreach (IConfiguration config in model.GetRootConfigurations())
                {
                    RegisterToAttributesChanges(config);
                }
            }
        }
        private void RegisterToAttributesChanges(IConfiguration config)
        {
            IAttribute attr = config.GetAttribute(EDITING_ATT);
            if (attr != null)
            {
                attr.ValueChanged += OnEditingAttributeChanged;
            }
            foreach (IParameter param in config.GetParameters())
            {
                RegisterToAttributesChanges(param);
            }
            foreach (IConfiguration subConfig in config.GetSubConfigurations())
            {
                RegisterToAttributesChanges(subConfig);
            }

        }
        private void RegisterToAttributesChanges(IParameter param)
        {
            IAttribute attrEdit = param.GetAttribute(EDITING_ATT);
            IAttribute attrValue = param.GetAttribute("Value");
            if (attrEdit != null)
            {
                attrEdit.ValueChanged += OnEditingAttributeChanged;
            }
            if (attrValue != null)
            {
                attrValue.ValueChanged += OnValueAttributeChanged;
            }
   
        }

        #endregion
        #endregion

        /// <see cref="Brick.LoadingData"/>
        protected override void LoadingData(XmlElement dataElement)
        {
        }

        /// <see cref="Brick.Saving"/>
        protected override void Saving(XmlElement savedDataElement)
        {
            XmlElement deviceDataElement = savedDataElement.OwnerDocument.CreateElement(_DeviceDataNodeName);
            savedDataElement.AppendChild(deviceDataElement);
            SavePM(deviceDataElement);
            DoSave(deviceDataElement);
        }

        /// <summary>
        /// PM saves. Defines a way to save Parameter Manager within the save file .
        /// </summary>
        private void SavePM(XmlElement deviceDataElement)
        {
        }

        /// <summary>
        /// Saves the device specific data.
        /// </summary>
        protected virtual void DoSave(XmlElement deviceDataElement)
        {
        }

        #endregion Save and load functions

        #region releasing

        /// <see cref="Brick.Releasing"/>
        protected override void Releasing()
        {
            // The child trees are cleared and the parent is asked to drop this one before the
            // reference is set to null. Once it is null, AddChildPMTree and RemoveChildPMTree only
            // trace.
            devicePMTree.RemoveAllChilds();
            if (parentDevice != null)
            {
                parentDevice.RemoveChildPMTree(deviceId);
            }
            devicePMTree = null;
            // The view is released and the print, function and GUI managers are freed while the
            // parameters manager is still connected. The dependency engine is unloaded before the
            // parameters managers are unregistered, and the system device comes last.
            ReleaseDeviceView();
            FreePrintManager();
            FreeFunctionsManager();
            FreeUserInterfaces();
            // Releasing assumes Loading created deviceServicesManager. It is set to null
            // afterwards, so a second release would throw.
            deviceServicesManager.PrepareToRelease();
            deviceServicesManager = null;
            FreeDependenciesEngine();
            FreeParametersManager();
            FreeSystemDevice();
        }

        #region release one port
        /// <see cref="Brick.PortReleasing"/>
        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
            // Each released port frees only what depends on it. The view is unregistered whenever
            // the parameters manager, the system device or the GUI manager goes away.
            if (parametersManager != null)
            {
                if (releasingFunctionalPort == parametersManager)
                {
                    ReleaseDeviceView();
                    FreeParametersManager();
                }
            }
            if (dependenciesEngine != null)
            {
                if (releasingFunctionalPort == dependenciesEngine)
                {
                    FreeDependenciesEngine();
                }
            }
            if (functionManager != null)
            {
                if (releasingFunctionalPort == functionManager)
                {
                    FreeFunctionsManager();
                }
            }
            if (printManager != null)
            {
                if (releasingFunctionalPort == printManager)
                {
                    FreePrintManager();
                }
            }

            if (consumedSystemDevicePort != null)
            {
                if (releasingFunctionalPort == consumedSystemDevicePort)
                {
                    ReleaseDeviceView();
                    FreeSystemDevice();
                }
            }

            // This compares the released port id with the parameters manager Id, unlike the
            // reference checks above. It only acts when the parameters manager is still set at
            // this point.
            if (parametersManager != null && (dependenciesEngine != null))
            {
                bool result = consumedPortId.Equals(parametersManager.Id);
                if (result)
                {
                    dependenciesEngine.UnregisterAttributeProvider(parametersManager);
                    parametersManager = null;
                }
            }

            if ((extraDataParametersManager != null) && (dependenciesEngine != null))
            {
                bool result = consumedPortId.Equals(extraDataParametersManager.Id);
                if (result)
                {
                    dependenciesEngine.UnregisterAttributeProvider(extraDataParametersManager);
                    extraDataParametersManager = null;
                }
            }
            if (this.guiManager != null)
            {
                if (releasingFunctionalPort == this.guiManager)
                {
                    ReleaseDeviceView();
                    this.guiManager = null;
                }
            }
        }
        #endregion

        #region each port initialization
        /// <see cref="Brick.PortInitialized"/>
        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }
        #endregion

        /// <see cref="Brick.DomainInformationsListChanged"/>
        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
        }
        /// <see cref="Brick.RemoteDomainAdded"/>
        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
        }
        /// <see cref="Brick.RemoteDomainRemoved"/>
        protected override void RemoteDomainRemoved(string removedRemoteDomainId)
        {
        }
        /// <see cref="Brick.BeforeRelease"/>
        public override void BeforeRelease()
        {
        }

        /// <summary>
        /// Unregistration uses the OwnerUI id. It needs ownerUI, which exists only after
        /// InitializeDevice.
        /// </summary>
        protected virtual void ReleaseDeviceView()
        {
            if (this.guiManager != null)
            {
                this.guiManager.SetFunctionalProperty(_UNREGISTER_CLIENT + "#" + this.deviceId,
                    new object[] { this.ownerUI.UIOwnerId });
            }
        }
        /// <summary>
        /// The reference is cleared even when it was already null, so calling this twice is
        /// harmless.
        /// </summary>
        private void FreePrintManager()
        {
            if (printManager != null)
            {
                printManager.UnregisterPrintableDataModel(deviceId);
            }
            printManager = null;
        }

        private void FreeSystemDevice()
        {
            if (consumedSystemDevicePort != null)
            {
                consumedSystemDevicePort.UnregisterDevice(this);
            }
        }

        /// <summary>
        /// Free parameters manager loaded ressources and library.
        /// </summary>
        private void FreeParametersManager()
        {
            if (dependenciesEngine != null)
            {
                if (parametersManager != null)
                {
                    dependenciesEngine.UnregisterAttributeProvider(parametersManager);
                }
                if (extraDataParametersManager != null)
                {
                    dependenciesEngine.UnregisterAttributeProvider(extraDataParametersManager);
                }
            }
            parametersManager = null;
            extraDataParametersManager = null;
        }

        /// <summary>
        /// Free dependencies engine loaded ressources and library.
        /// </summary>
        private void FreeDependenciesEngine()
        {
            if (dependenciesEngine != null)
            {
                // The system device loaded its dependencies under the kernel domain id, so it
                // unloads that group. Other devices unload the group named by their device id.
                if (isSystemDevice)
                {
                    dependenciesEngine.UnloadDependenciesFromGroup(kernel.DomainId);
                }
                else
                {
                    dependenciesEngine.UnloadDependenciesFromGroup(this.DeviceId);
                }
                if (this.parametersManager != null)
                {
                    dependenciesEngine.UnregisterAttributeProvider(parametersManager);
                }
                if (this.extraDataParametersManager != null)
                {
                    dependenciesEngine.UnregisterAttributeProvider(extraDataParametersManager);
                }

            }
            dependenciesEngine = null;
        }

        private void FreeFunctionsManager()
        {
            if (functionManager != null)
            {
                // Unregistration uses the same "<deviceId>Functions" model id as registration in
                // LoadDataInLinkedBricks. Clearing functionsToRegister afterwards means a later
                // reload starts from an empty list, without the context Mappings.
                string functionMgrModelId = deviceId + "Functions";
                foreach (KeyValuePair<string, string> registered in functionsToRegister)
                {
                    functionManager.UnregisterFunctionService(functionMgrModelId, registered.Key);
                }
                functionManager.UnregisterDialogBoxFunctions(functionMgrModelId, ownerUI);
                functionManager.UnloadFunctionsModel(functionMgrModelId);
                functionsToRegister.Clear();
            }
            functionManager = null;
        }

        private void FreeUserInterfaces()
        {
            if (guiManager != null)
            {
                guiManager.UnLoadGraphicalViews(ownerUI);
            }
            guiManager = null;
        }

        #endregion


        #region Device services interfaces
        /// <see cref="IDeviceBrick.UpdateDeviceServices"/>
        public virtual bool UpdateDeviceServices(string protocolId)
        {
            return deviceServicesManager.UpdateDeviceServices(protocolId);
        }
        #endregion


        #region Xml Context

        /// <see cref="Brick.OnLoadContext"/>
        protected override void OnLoadContext(XmlElement elementContext)
        {
            // A null context leaves every file list empty.
            if (elementContext != null)
            {
                bool isValidXml = true;
                // Schema validation runs only when the data folder is not zipped. Zipped contexts
                // are used without validation.
                if (!base.Kernel.FilesManager.DataFolderZipped)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // External entity and DTD resolution is disabled, so the copied context cannot
                    // pull in outside resources.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.InnerXml = elementContext.OuterXml;
                    xmlDoc.Schemas.Add(null, base.Kernel.GetFullAbsoluteDataPath(null, _ContextXmlFileAkValidationSchemaName));
                    xmlDoc.Schemas.Add(null, base.Kernel.GetFullAbsoluteDataPath(null, _ContextXmlFileModuleValidationSchemaName));
                    xmlDoc.Schemas.Add(null, base.Kernel.GetFullAbsoluteDataPath(null, _ContextXmlFileDeviceValidationSchemaName));
                    xmlDoc.Schemas.Add(null, base.Kernel.GetFullAbsoluteDataPath(null, _ContextXmlFileSystemDeviceValidationSchemaName));
                    XmlValidationState xmlValidationState = new XmlValidationState();
                    // The ValidationEventHandler getter must be read here, just before Validate,
                    // so that the state starts as valid.
                    xmlDoc.Validate(xmlValidationState.ValidationEventHandler);
                    isValidXml = xmlValidationState.IsValid;
                }
                if (isValidXml)
                {
                    // The node name decides which lists receive each file. Physical files go to
                    // the main PM and DE lists, Help files to the help list, and ExtraData files
                    // to the extra data lists.
                    FoundPMandDeFiles(elementContext, _ContextXmlFileParametersManagerFilesNodeName);
                    FoundPMandDeFiles(elementContext, _ContextXmlFileExtraDataParametersManagerFilesNodeName);
                    FoundPMandDeFiles(elementContext, _ContextXmlFileHelpParametersManagerFilesNodeName);
                    FoundHelpProviderFiles(elementContext, _ContextXmlFileHelpProviderFilesNodeName);

                    IDictionary<string, IList<string>> nodesAttributesValues;
                    XmlNode functionServicesNode = elementContext.SelectSingleNode(_ContextXmlFileFunctionServicesListNodeName);
                    nodesAttributesValues = Utilities._GetXmlNodeAttributesValues(functionServicesNode, _ContextXmlFileFunctionServiceNodeName, _ContextXmlFileFunctionServiceAssemblyPathAttributeName);
                    functionServiceAssemblyPathes.AddRange(nodesAttributesValues[_ContextXmlFileFunctionServiceAssemblyPathAttributeName]);

                    XmlElement mappingsXML = (XmlElement)elementContext.SelectSingleNode("Mappings");
                    // Every child of Mappings is cast to XmlElement. A comment or text node inside
                    // Mappings throws InvalidCastException. A missing Mappings node throws
                    // NullReferenceException.
                    foreach (XmlElement mapXml in mappingsXML.ChildNodes)
                    {
                        string functionModelId = mapXml.GetAttribute("functionModelId");
                        string serviceId = mapXml.GetAttribute("serviceId");
                        KeyValuePair<string, string> newMapping = new KeyValuePair<string, string>(functionModelId, serviceId);
                        functionsToRegister.Add(newMapping);
                    }

                    XmlNode functionFilesNode = elementContext.SelectSingleNode(_ContextXmlFileFunctionFilesListNodeName);
                    nodesAttributesValues = Utilities._GetXmlNodeAttributesValues(functionFilesNode, _ContextXmlFileFunctionFileNodeName, _ContextXmlFileFunctionFileModelFileAttributeName, _ContextXmlFileFunctionFileModelIdAttributeName, _ContextXmlFileFunctionFileDependenciesFileAttributeName);
                    XmlNodeList functionFileNodesList = functionFilesNode.SelectNodes(_ContextXmlFileFunctionFileNodeName);
                    // This replaces the list rather than appending, so calling OnLoadContext again
                    // resets the model files but keeps appending ids and dependency files. The
                    // lists then no longer line up.
                    functionFileModelFiles = RetreiveListOfPMSortByCulture(functionFileNodesList, _ContextXmlFileFunctionFileModelFileAttributeName);
                    functionFileModelIds.AddRange(nodesAttributesValues[_ContextXmlFileFunctionFileModelIdAttributeName]);
                    foreach (string file in nodesAttributesValues[_ContextXmlFileFunctionFileDependenciesFileAttributeName])
                    {
                        string fullFile = kernel.GetFullAbsoluteDataPath(this, file);
                        functionFileDependenciesFiles.Add(fullFile);
                    }

                    XmlNode deviceServicesNode = elementContext.SelectSingleNode(_ContextXmlFileDeviceServicesListNodeName);
                    // The node is cloned so that the device services definition stays usable after
                    // the context document is released.
                    this.deviceServicesXmlElement = (XmlElement)deviceServicesNode.Clone();

                    XmlNode userInterfacesFilesNode = elementContext.SelectSingleNode(_ContextXmlFileUserInterfacesFilesNodeName);

                    if (userInterfacesFilesNode.HasChildNodes)
                    {
                        XmlNode deviceUserInterfacesFilesNode = userInterfacesFilesNode.SelectSingleNode(_ContextXmlFileUserInterferfacesGUIModuleNode);

                        if (deviceUserInterfacesFilesNode != null)
                        {
                            string customLibrary = RetrieveXmlViewsFileToLoadForCurrentCulture(deviceUserInterfacesFilesNode);
                            userInterfacesFiles.Add(_ContextXmlFileUserInterferfacesFileViewsAttributeName, customLibrary);
                        }

                        deviceUserInterfacesFilesNode = userInterfacesFilesNode.SelectSingleNode(_ContextXmlFileDeviceViewFilesNode);
                        if (deviceUserInterfacesFilesNode != null)
                        {
                            // Only the TabsPanelFiles node is read. The attribute name becomes the
                            // dictionary key used later by InitializeDeviceView, and only its
                            // first value is kept.
                            nodesAttributesValues = Utilities._GetXmlNodeAttributesValues(userInterfacesFilesNode, _ContextXmlFileDeviceViewFilesNode + "/" + _ContextXmlFileDeviceViewTabsPanelFilesNode, _ContextXmlFileDeviceViewTabsPanelTabPageListFileAttributeName);

                            foreach (KeyValuePair<string, IList<string>> servicesFile in nodesAttributesValues)
                            {
                                string fullFile = kernel.GetFullAbsoluteDataPath(this, servicesFile.Value[0]);
                                // Dictionary.Add throws if the same attribute key appears twice.
                                DeviceViewTabsPanelFiles.Add(servicesFile.Key, fullFile);
                            }
                        }
                    }

                    XmlElement printableDataFilesNode = elementContext.SelectSingleNode(_ContextXmlPrintableDataNodeName) as XmlElement;
                    // The PrintableData node is required; without it, this line throws
                    // NullReferenceException.
                    if (printableDataFilesNode.HasChildNodes)
                    {
                        nodesAttributesValues = Utilities._GetXmlNodeAttributesValues(printableDataFilesNode, _ContextXmlPrintableDataFileNodeName,
                                                                       _ContextXmlPrintableDataFileContextAttributeName, _ContextXmlPrintableDataFilePathAttributeName);
                        int numberOfvaluesInAttribPath = nodesAttributesValues[_ContextXmlPrintableDataFilePathAttributeName].Count;
                        for (int printableDataFileIndex = 0; printableDataFileIndex < numberOfvaluesInAttribPath; printableDataFileIndex++)
                        {
                            // The context attribute is the key. Two printable data files with the
                            // same context throw ArgumentException.
                            printableDataFilePaths.Add(nodesAttributesValues[_ContextXmlPrintableDataFileContextAttributeName][printableDataFileIndex],
                            kernel.GetFullAbsoluteDataPath(this, nodesAttributesValues[_ContextXmlPrintableDataFilePathAttributeName][printableDataFileIndex])
                            );
                        }
                    }
                }
                else
                {
                    // The error goes to the services manager at Fatal level. No file list is
                    // filled.
                    kernel.ServicesManager.NotifyError(ErrorLevel.Fatal, base.FullId + String.Format(CultureInfo.InvariantCulture, _ErrorMsgBrickContextNotValid, base.GetType().FullName, _FunctionNameOnLoadContext));
                }
            }
        }

        /// <summary>
        ///  Return Datas files described in the brick context, chosen by culture
        /// </summary>
        /// <param name="xmlNodesList">Nodes describing the files.</param>
        /// <param name="PMFileAttribute">Name of the attribute holding the default file.</param>
        /// <returns></returns>
        private List<string> RetreiveListOfPMSortByCulture(XmlNodeList xmlNodesList, string PMFileAttribute)
        {
            
            CultureInfo currentCulture = kernel.ServicesManager.GetUICulture();
            // Cultures are compared as LCID strings. For example, a UI culture with LCID 1033
            // matches only culture="1033". With no UI culture, the value "unknown" is used, which
            // matches only an attribute literally set to "unknown".
            string strCurrCulture = "unknown";
            if(currentCulture != null)
            {
                strCurrCulture = currentCulture.LCID.ToString();
            }
            
            List<string> result = new List<string>();
            int nbNodes = xmlNodesList.Count;
            XmlAttribute nodeAttribute;
            for (int index = 0; index < nbNodes; index++)
            {
                // If the default file attribute is missing, the path is built from an empty
                // string, so the result is the data path of this brick.
                string specificFile = string.Empty;
                string perCultureSpecificFile = null;

                XmlNode currXmlNode = xmlNodesList[index];
                XmlAttributeCollection currAttribList = currXmlNode.Attributes;

                nodeAttribute = currAttribList[PMFileAttribute];
                if (nodeAttribute != null)
                {
                    specificFile = nodeAttribute.Value;
                }

                XmlNodeList currNodeDefaultListPerCulture = currXmlNode.SelectNodes(_ContextXmlDefaultSettingsForCulturePMFile);
                int nbPMCultureSpecificCurrentNode = currNodeDefaultListPerCulture.Count;
                for (int cultureIndex = 0; cultureIndex < nbPMCultureSpecificCurrentNode; cultureIndex++)
                {
                    XmlNode currCultureNode = currNodeDefaultListPerCulture[cultureIndex];
                    XmlAttributeCollection currNodeCultureAttribList = currCultureNode.Attributes;
                    string strCurrNodeCultureFound = string.Empty;

                    nodeAttribute = currNodeCultureAttribList[_ContextXmlFileParametersManagerModelCultureAttributeName];
                    if (nodeAttribute != null)
                    {
                        strCurrNodeCultureFound = nodeAttribute.Value;
                    }

                    // Every matching CulturePMFile entry is checked. If several match and exist,
                    // the last one wins. A matching file that does not exist is traced, and the
                    // default file is used instead.
                    if (strCurrNodeCultureFound == strCurrCulture)
                    {
                        nodeAttribute = currNodeCultureAttribList["file"];
                        if (nodeAttribute != null)
                        {
                            string strCurntNodeSpecificFile = nodeAttribute.Value;
                            string strCurrNodeSpecificFileFound = base.Kernel.GetFullAbsoluteDataPath(this, strCurntNodeSpecificFile);
                            bool strCurrNodeSpecificFileFound_Exists = false;
                            if (base.Kernel.FilesManager.DataFolderZipped)
                            {
                                strCurrNodeSpecificFileFound_Exists = kernel.FilesManager.IsFileExist(strCurrNodeSpecificFileFound);
                            }
                            else
                            {
                                strCurrNodeSpecificFileFound_Exists = File.Exists(strCurrNodeSpecificFileFound);
                            }

                            if (strCurrNodeSpecificFileFound_Exists)
                            {
                                perCultureSpecificFile = strCurrNodeSpecificFileFound;
                            }
                            else
                            {
                                Debug.WriteLine("DeviceBrick : cannot load file for translation:" + strCurrNodeSpecificFileFound + " for culture : " + strCurrCulture);
                            }                            
                        }
                    }
                }
                // Exactly one path is produced per node, so the result keeps the node order and
                // count. The function file lists depend on that alignment.
                if (perCultureSpecificFile == null)
                {
                    string filePath = base.Kernel.GetFullAbsoluteDataPath(this, specificFile);
                    result.Add(filePath);
                }
                else
                {
                    result.Add(perCultureSpecificFile);
                }
            }
            return result;
        }

        /// <summary>
        /// retrieve the user views file path to load regarding  current culture for charged in the relevant context file.
        /// </summary>
        /// <param name="guiModuleFilesXmlNode"></param>
        /// <returns></returns>
        private string RetrieveXmlViewsFileToLoadForCurrentCulture(XmlNode guiModuleFilesXmlNode)
        {
            string viewsFileToLoad = null;
            CultureInfo currCulture = kernel.ServicesManager.GetUICulture();
            string strCurrCulture = "unknown";
            if (currCulture != null)
            {
                strCurrCulture = currCulture.LCID.ToString();
            }
            // Any error while resolving the views file, such as a CultureViewsFile with no culture
            // attribute or a missing default attribute, is swallowed. The method then returns
            // null, or the culture file if one was already found, and null is what gets stored for
            // the views.
            try
            {
                XmlAttribute fileAttribute = null;
                foreach (XmlNode guiModuleFilesXmlNode_ChildNode in guiModuleFilesXmlNode.ChildNodes)
                {
                    if (guiModuleFilesXmlNode_ChildNode.Name == "CultureViewsFile")
                    {
                        XmlAttribute cultureAttribute = guiModuleFilesXmlNode_ChildNode.Attributes[_ContextXmlFileParametersManagerModelCultureAttributeName];
                        // The first CultureViewsFile whose culture matches is taken. Later matches
                        // are ignored, unlike RetreiveListOfPMSortByCulture.
                        if (cultureAttribute.Value == strCurrCulture)
                        {
                            fileAttribute = guiModuleFilesXmlNode_ChildNode.Attributes["file"];
                            break;
                        }
                    }
                }

                if (fileAttribute != null)
                {
                    string CurrCultureViewsFile = base.Kernel.GetFullAbsoluteDataPath(this, fileAttribute.Value);
                    bool CurrCultureViewsFile_Exists = false;
                    if (base.Kernel != null && base.Kernel.FilesManager.DataFolderZipped)
                    {
                        CurrCultureViewsFile_Exists = base.Kernel.FilesManager.IsFileExist(CurrCultureViewsFile);
                    }
                    else
                    {
                        CurrCultureViewsFile_Exists = File.Exists(CurrCultureViewsFile);
                    }
                    if (CurrCultureViewsFile_Exists)
                    {
                        viewsFileToLoad = CurrCultureViewsFile;
                    }
                    else
                    {
                        Debug.WriteLine("DeviceBrick : cannot load file for translation:" + CurrCultureViewsFile + " for culture : " + strCurrCulture);

                    }
                }
                if (viewsFileToLoad == null)
                {
                    XmlAttribute defaultViewsFileAttribute = guiModuleFilesXmlNode.Attributes[_ContextXmlFileUserInterferfacesFileViewsAttributeName];
                    viewsFileToLoad = base.Kernel.GetFullAbsoluteDataPath(this, defaultViewsFileAttribute.Value);
                }
            }
            catch (Exception)
            {
                Debug.WriteLine("DeviceBrick::RetrieveXmlViewsFileToLoadForCurrentCulture error");
            }
            return viewsFileToLoad;
        }


        /// <summary>
        ///  Add help file path loaded in the context buffer.
        /// </summary>
        /// <param name="elementContext">Element context information</param>
        /// <param name="currentNode">Current element node (Help root node)</param>
        private void FoundHelpProviderFiles(XmlNode elementContext, string currentNode)
        {
            IList<string> pathes = null;
            XmlNodeList xmlNodesList = elementContext.SelectNodes(currentNode + @"/HelpFile");

            pathes = RetreiveListOfPMSortByCulture(xmlNodesList, _ContextXmlFileParametersManagerModelFileAttributeName);

            foreach (string file in pathes)
            {
                // Files are kept only when called for the HelpProvider node. Any other node name
                // reads the files and drops them.
                if (currentNode == _ContextXmlFileHelpProviderFilesNodeName)
                {
                    helpProviderFiles.Add(file);
                }
            }
        }

        /// <summary>
        ///  Add pm & de file path loaded in the context buffer.
        /// </summary>
        /// <param name="elementContext">Element context informations</param>
        /// <param name="currentNode">Current element node</param>
        private void FoundPMandDeFiles(XmlNode elementContext, string currentNode)
        {
            IList<string> pathes = null;
            XmlNodeList xmlNodesList = elementContext.SelectNodes(currentNode + @"/PMFile");
            pathes = RetreiveListOfPMSortByCulture(xmlNodesList, _ContextXmlFileParametersManagerModelFileAttributeName);
            foreach (string file in pathes)
            {
                if (currentNode == _ContextXmlFileParametersManagerFilesNodeName)
                {
                    parametersManagerModelFiles.Add(file);
                }
                else if (currentNode == _ContextXmlFileHelpParametersManagerFilesNodeName)
                {
                    helpParametersManagerModelFiles.Add(file);
                }
                else
                {
                    extraDataParametersManagerModelFiles.Add(file);
                }
            }

            IDictionary<string, IList<string>> deFiles;
            deFiles = Utilities._GetXmlNodeAttributesValues(elementContext, currentNode + @"/DEFile", _ContextXmlFileDeviceParametersManagerDependenciesEngineFileAttributeName);

            // DE files from both the Help and ExtraData nodes go to the extra data dependency
            // list. Only the Physical node feeds the main one.
            foreach (string file in deFiles[_ContextXmlFileDeviceParametersManagerDependenciesEngineFileAttributeName])
            {
                string fullFile = kernel.GetFullAbsoluteDataPath(this, file);
                if (currentNode == _ContextXmlFileParametersManagerFilesNodeName)
                {
                    dependenciesEngineFiles.Add(fullFile);
                }
                else
                {
                    extraDataDependenciesEngineFiles.Add(fullFile);
                }
            }
        }

        #endregion


        /// <see cref="Brick.Initializing"/>
        protected override void Initializing()
        {
            // The PM models and dependencies are loaded before the device registers with the
            // system device, so they are ready when the system device starts using it.
            LoadPMAndDE();
            LoadHelpPM();

            #region system device
            if (consumedSystemDevicePort != null)
            {
                consumedSystemDevicePort.RegisterDevice(this);
            }
            #endregion system device
        }

        /// <see cref="Brick.Loading"/>
        protected override void Loading(XmlDocument architectureElementConfiguration)
        {
            #region Services
            deviceServicesManager = new DeviceServicesManager(kernel, this);

            this.exportDeviceLoaderData = new ExportDeviceLoaderData(this);
            this.importDeviceLoaderData = new ImportDeviceLoaderData(this);
            this.getFunctionsIdToHideOrShow = new GetFunctionsIdToHideOrShow(this);

            // The system device gets no scope services. Those service fields stay null for it.
            if (!isSystemDevice)
            {
                this.deviceStartAcquisition = new DeviceStartAcquisition(this);
                this.deviceStopAcquisition = new DeviceStopAcquisition(this);
                this.deviceConfigureScope = new DeviceConfigureScope(this);
                this.deviceGetScopeData = new DeviceGetScopeData(this);
                this.deviceForceTriggerStart = new DeviceForceTriggerStart(this);
                this.deviceForceTriggerStop = new DeviceForceTriggerStop(this);
            }

            this.deviceGetParameterTableToPrint = new DeviceGetParameterTableToPrint(this);
            #endregion

            // deviceId is set last in Loading. Service objects built above must not read DeviceId
            // in their constructors.
            deviceId = elementOwner.Id;
        }

        #region Device state

        /// <see cref="Brick.Start"/>
        public override void Start()
        {
            // The setup runs only on the first Start. Later calls do nothing, so PM changes after
            // the first start are not picked up. Both parameters managers must be connected by
            // then, or this throws NullReferenceException.
            if (!this.BrickIsAlreadyStarted)
            {
                #region pm factory settings
                this.factorySettingsGroupHierarchyDataProvider = new GroupHierarchyDeviceDataProvidersDefault(base.FullId);
                this.factorySettingsGroupHierarchyDataProvider.AddLabelProvider(this.parametersManager.PMId, this.parametersManager);
                this.factorySettingsGroupHierarchyDataProvider.AddLabelProvider(this.extraDataParametersManager.PMId, this.extraDataParametersManager);
                this.FactorySettingsGroupHierarchyDeviceInformationsParametersManager = this.ParametersManager;
                {
                    string pmId = this.ParametersManager.PMId;
                    string modelId = ElementPath._CreateNode("MDL", _FactorySettingsDeviceInformationsParametersManagerModel);
                    string configId = ElementPath._CreateNode("CFG", _FactorySettingsDeviceInformationsConfigurationsId);
                    string attributeId = ElementPath._CreateNode("ATB", _FactorySettingsDeviceLabelAttributeId);
                    // This builds the path of the device label attribute: the PM id followed by
                    // the nodes for model DeviceParameters, configuration DeviceIdentificationData
                    // and attribute DeviceName.
                    string retVal = ElementPath._CreatePathFromNodes(pmId, modelId, configId, attributeId);
                    this.FactorySettingsGroupHierarchyDeviceLabelId = retVal;
                }
                #endregion // pm factory settings

                #region pm macro configurations
                this.macroConfigurationsGroupHierarchyDataProvider = new GroupHierarchyDeviceDataProvidersDefault(base.FullId);
                this.macroConfigurationsGroupHierarchyDataProvider.AddLabelProvider(this.parametersManager.PMId, this.parametersManager);
                this.macroConfigurationsGroupHierarchyDataProvider.AddLabelProvider(this.extraDataParametersManager.PMId, this.extraDataParametersManager);
                this.MacroConfigurationsGroupHierarchyDeviceInformationsParametersManager = this.ParametersManager;
                {
                    string pmId = this.ParametersManager.PMId;
                    string modelId = ElementPath._CreateNode("MDL", _MacroConfigurationsDeviceInformationsParametersManagerModel);
                    string configId = ElementPath._CreateNode("CFG", _MacroConfigurationsDeviceInformationsConfigurationsId);
                    string attributeId = ElementPath._CreateNode("ATB", _MacroConfigurationsDeviceLabelAttributeId);
                    string retVal = ElementPath._CreatePathFromNodes(pmId, modelId, configId, attributeId);
                    this.MacroConfigurationsGroupHierarchyDeviceLabelId = retVal;
                }
                #endregion // pm macro configurations

                this.brickIsAlreadyStarted = true;
            }
        }

        /// <see cref="Brick.Stop"/>
        public override void Stop()
        {
        }
        #endregion

        #region devices hierarchy

        #region initialize device
        /// <summary>
        /// Initializes the device PM tree.
        /// </summary>
        private void InitializeDevicePMTree()
        {
            // The node id is "slot,deviceId". For example, slot "2" and device "Axis1" give
            // "2,Axis1". A device without a slot gives ",Axis1", with a leading comma.
            if (this.parametersManager != null)
            {
                string id = string.Empty;
                if (SlotId != null) { id += SlotId; }
                id += ",";
                id += deviceId;
                devicePMTree.SetElement(id, parametersManager);
                // The tree is attached to the parent under deviceId, not under the "slot,deviceId"
                // element id. The parent link must already be set by SetSubDevice for the
                // attachment to happen.
                if (parentDevice != null)
                {
                    parentDevice.AddChildPMTree(deviceId, devicePMTree);
                }
            }
        }
        #endregion

        #region device hierarchy
        /// <see cref="IDeviceBrick.AddChildPMTree"/>
        public void AddChildPMTree(string ident, TreeElement devPMTree)
        {
            // After Releasing has set devicePMTree to null, children can no longer be attached.
            // The call is only traced.
            if (devicePMTree != null)
            {
                devicePMTree.AddChild(ident, devPMTree);
            }
            else
            {
                Debug.WriteLine("AddChildPMTree impossible: ChildDevice=" + ident + "ParentDevice=" + this.deviceId);
            }
        }

        /// <see cref="IDeviceBrick.RemoveChildPMTree"/>
        public void RemoveChildPMTree(string ident)
        {
            if (devicePMTree != null)
            {
                // The child leaves this device's tree (the scope drops its model), then the removal
                // is forwarded to the parent using this device's own "slot,deviceId" id.
                devicePMTree.RemoveChild(ident);
                string id = string.Empty;
                if (SlotId != null) { id += SlotId; }
                id += ",";
                id += deviceId;
                if (parentDevice != null)
                {
                    parentDevice.RemoveChildPMTree(id);
                }
            }
            else
            {
                Debug.WriteLine("RemoveChildPMTree impossible: ChildDevice=" + ident + "ParentDevice=" + this.deviceId);
            }
        }
        #endregion

        #region Macro Configurations
        #region macro configurations model
        /// <summary>
        /// The name of the valuesLibrary in the parameters manager that contains members of the Macro Configurations.
        /// </summary>
        private const string _MacroConfigurationsModelIdParametersManagerName = "DeviceParameters";
        /// <summary>
        /// The name of the configurationsGroup that must be present in the parameters manager to retrieve the Macro Configurations.
        /// </summary>
        private const string _MacroConfigurationsGroupIdParametersManagerName = "MacroConfigurations";

        /// <summary>
        /// The path of the schema to validate the macro configurations XML data
        /// </summary>
        private const string _MacroConfigurationsXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\SystemDevice\DD.SysDev.SGH.xsd";

        /// <summary>
        /// The name of the valuesLibrary in the parameters manager that contains an attribute that allows to retrieve device informations.
        /// </summary>
        protected const string _MacroConfigurationsDeviceInformationsParametersManagerModel = "DeviceParameters";
        /// <summary>
        /// The name of the valuesLibrary in the parameters manager that contains an attribute that allows to retrieve device informations.
        /// </summary>
        protected const string _MacroConfigurationsDeviceInformationsConfigurationsId = "DeviceIdentificationData";
        /// <summary>
        /// The name of the attribute in the parameters manager that contains the device label.
        /// </summary>
        protected const string _MacroConfigurationsDeviceLabelAttributeId = "DeviceName";

        /// <see cref="DeviceBrick.MacroConfigurationsGroupHierarchyBuilderDataProvider"/>
        protected MacroConfigurationsGroupHierarchyBuilderDataProvider MyMacroConfigurationsGroupHierarchyBuilderDataProvider { get { return this.macroConfigurationsGroupHierarchyBuilderDataProvider; } }
        #endregion // macro configurations model

        /// <see cref="IDeviceBrick.GetMacroConfigurations"/>
        public virtual string GetMacroConfigurations(IHierarchyDataProvidersCollector dataProvidersCollector)
        {
            // This is called on every hierarchy request. The roots and data are rebuilt each time,
            // so the result reflects the current selection.
            dataProvidersCollector.SetDeviceDataProvider(base.FullId, this.macroConfigurationsGroupHierarchyDataProvider);

            this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider.RootGroups.Clear();
            this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider.ClearData();
            if (this.parametersManager != null)
            {
                IModel model = parametersManager.GetModel(_MacroConfigurationsModelIdParametersManagerName);
                if (model != null)
                {
                    IGroup group = model.GetGroup(_MacroConfigurationsGroupIdParametersManagerName);
                    if (group != null)
                    {
                        // The group is listed only if it is a root group. Otherwise the hierarchy
                        // has no groups, but it still carries the device label and selection
                        // state.
                        if (group.IsRoot)
                        {
                            this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider.RootGroups.Add(group);
                        }
                    }
                }
            }

            this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider.HierarchyDataProvidersCollector = dataProvidersCollector;
            this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider.SelectedGroups = this.SelectedMacroConfigurations;
            this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider.SetData(GroupHierarchyBuilderTools.GroupHierarchyDeviceDataId.Label, this.MacroConfigurationsGroupHierarchyDeviceLabelId);
            bool retValBool = false;
            // The device counts as selected as soon as any macro configuration is selected. The
            // state is written as "true" or "false".
            if (this.SelectedMacroConfigurations.Count > 0)
            {
                retValBool = true;
            }
            this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider.SetData(GroupHierarchyBuilderTools.GroupHierarchyDeviceDataId.SelectionState, retValBool.ToString().ToLower());

            return this.MyGroupHierarchyBuilderTools.BuildDeviceGroupHierarchy(MyMacroConfigurationsGroupHierarchyBuilderDataProvider);
        }

        /// <see cref="IDeviceBrick.ApplyMacroConfigurations"/>
        public virtual void ApplyMacroConfigurations(bool isOnline, string macroConfigurationsHierarchy)
        {
            // The hierarchy is read with validation against the SGH schema. Reading starts at the
            // first DeviceGroupHierarchy element, and the loader then applies the selected groups
            // through the service and the sub-devices.
            XmlReader reader = Reading.CreateXmlReader(macroConfigurationsHierarchy,
                false, false, true,
                new string[] { kernel.GetFullAbsoluteDataPath(null, _MacroConfigurationsXsdPath) }
                );
            reader.ReadToFollowing("DeviceGroupHierarchy");
            MacroConfigurationsXmlReaderContext context = new MacroConfigurationsXmlReaderContext(this, base.Kernel, isOnline);
            MacroConfigurationsDeviceXmlLoader deviceLoader = new MacroConfigurationsDeviceXmlLoader(context);
            deviceLoader.Read(reader);
        }
        #endregion

        #region Factory Settings
        #region schema
        /// <summary>
        /// The name of the valuesLibrary in the parameters manager that contains members of the factory settings.
        /// </summary>
        private const string _FactorySettingsModelIdParametersManagerModel = "DeviceParameters";
        /// <summary>
        /// The name of the configurationsGroup that must be present in the parameters manager to retrieve the factory settings.
        /// </summary>
        private const string _FactorySettingsGroupIdParametersManagerName = "FactorySettings";

        /// <summary>
        /// The path of the schema to validate the factory settings XLM data
        /// </summary>
        private const string _FactorySettingsXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\SystemDevice\DD.SysDev.SGH.xsd";

        /// <summary>
        /// The name of the valuesLibrary in the parameters manager that contains an attribute that allows to retrieve device informations.
        /// </summary>
        protected const string _FactorySettingsDeviceInformationsParametersManagerModel = "DeviceParameters";
        /// <summary>
        /// The name of the valuesLibrary in the parameters manager that contains an attribute that allows to retrieve device informations.
        /// </summary>
        protected const string _FactorySettingsDeviceInformationsConfigurationsId = "DeviceIdentificationData";
        /// <summary>
        /// The name of the attribute in the parameters manager that contains the device label.
        /// </summary>
        protected const string _FactorySettingsDeviceLabelAttributeId = "DeviceName";
        #endregion
        /// <see cref="DeviceBrick.FactorySettingsGroupHierarchyBuilderDataProvider"/>
        protected FactorySettingsGroupHierarchyBuilderDataProvider MyFactorySettingsGroupHierarchyBuilderDataProvider { get { return this.factorySettingsGroupHierarchyBuilderDataProvider; } }
        /// <see cref="IDeviceBrick.GetFactorySettings"/>
        public virtual string GetFactorySettings(IHierarchyDataProvidersCollector dataProvidersCollector)
        {
            // This mirrors GetMacroConfigurations for the FactorySettings group of the
            // DeviceParameters model.
            dataProvidersCollector.SetDeviceDataProvider(base.FullId, this.factorySettingsGroupHierarchyDataProvider);

            this.MyFactorySettingsGroupHierarchyBuilderDataProvider.RootGroups.Clear();
            this.MyFactorySettingsGroupHierarchyBuilderDataProvider.ClearData();
            if (this.parametersManager != null)
            {
                IModel model = parametersManager.GetModel(_FactorySettingsModelIdParametersManagerModel);
                if (model != null)
                {
                    IGroup group = model.GetGroup(_FactorySettingsGroupIdParametersManagerName);
                    if (group != null)
                    {
                        if (group.IsRoot)
                        {
                            this.MyFactorySettingsGroupHierarchyBuilderDataProvider.RootGroups.Add(group);
                        }
                    }
                }
            }

            this.MyFactorySettingsGroupHierarchyBuilderDataProvider.HierarchyDataProvidersCollector = dataProvidersCollector;
            this.MyFactorySettingsGroupHierarchyBuilderDataProvider.SelectedGroups = this.selectedFactorySettings;
            this.MyFactorySettingsGroupHierarchyBuilderDataProvider.SetData(GroupHierarchyBuilderTools.GroupHierarchyDeviceDataId.Label, this.FactorySettingsGroupHierarchyDeviceLabelId);
            bool retValBool = false;
            if (this.selectedFactorySettings.Count > 0)
            {
                retValBool = true;
            }
            this.MyFactorySettingsGroupHierarchyBuilderDataProvider.SetData(GroupHierarchyBuilderTools.GroupHierarchyDeviceDataId.SelectionState, retValBool.ToString().ToLower());

            return this.MyGroupHierarchyBuilderTools.BuildDeviceGroupHierarchy(MyFactorySettingsGroupHierarchyBuilderDataProvider);
        }

        /// <see cref="IDeviceBrick.ApplyFactorySettings"/>
        public virtual void ApplyFactorySettings(bool isOnline, string factorySettingsHierarchy)
        {
            XmlReader reader = Reading.CreateXmlReader(factorySettingsHierarchy,
                false, false, true,
                new string[] { kernel.GetFullAbsoluteDataPath(null, _FactorySettingsXsdPath) }
                );
            // This works the same way as ApplyMacroConfigurations, using the factory settings
            // loaders and service.
            reader.ReadToFollowing("DeviceGroupHierarchy");
            FactorySettingsXmlReaderContext context = new FactorySettingsXmlReaderContext(this, base.Kernel, isOnline);
            FactorySettingsDeviceXmlLoader deviceLoader = new FactorySettingsDeviceXmlLoader(context);
            deviceLoader.Read(reader);
        }
        #endregion factory settings
        #endregion devices hierarchy

        #region data to print

        /// <summary>
        /// Prints parameter contextual menu information.
        /// </summary>
        private string GetParametersListDataToPrint(string title, string dataSourceId, string representationId, Dictionary<string, string> filterSettings)
        {
            bool isOnline = false;
            IDeviceBrick deviceBrick = (IDeviceBrick)this.systemDevice;
            // The device counts as online for any status other than "OFFLINE", including when the
            // enum text is empty. A missing attribute means offline. The hard cast throws if the
            // attribute has another type.
            UInt32EnumAttribute connectionStatus = (UInt32EnumAttribute)deviceBrick.ExtraDataParametersManager.GetAttribute(_CONNEXION_STATUS_ATTRIBUTE_PATH);
            if (connectionStatus != null)
            {
                if (connectionStatus.AsString() != OFFLINE_VALUE)
                {
                    isOnline = true;
                }
            }
            // The shared buffer is emptied first, so each call returns only its own data. Two
            // print requests at the same time would share it.
            this.datasToPrintBuffer.Length = 0;
            IModel model = parametersManager.GetModel(_FactorySettingsModelIdParametersManagerModel);
            IModel gridConfig = null;  // : grid configuration
            PanelData daPan = guiManager.GetPanelData(representationId);
            if (daPan != null)
            {
                string configuration = string.Empty;
                string modelId = string.Empty;
                string config = daPan.Configuration;
                global::System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(config), "configuration is null");
                if (!(string.IsNullOrEmpty(config)))
                {
                    XmlDocument loadedFileXml = new XmlDocument();
                    loadedFileXml.XmlResolver = null;
                    loadedFileXml.InnerXml = config;
                    XmlNodeList modelList = loadedFileXml.GetElementsByTagName("Model");
                    if (modelList.Count > 0)
                    {
                        // Only the first Model element of the panel configuration is used. It is
                        // loaded into the extra data manager once, and reused on later prints
                        // while a model with that id exists.
                        modelId = modelList[0].Attributes["id"].Value;
                        configuration = modelList[0].OuterXml;
                    }
                }
                if (!string.IsNullOrEmpty(configuration) && (!string.IsNullOrEmpty(modelId)))
                {
                    if (extraDataParametersManager.GetModel(modelId) == null)
                    {
                        extraDataParametersManager.LoadModelFromResource(configuration, null);
                    }
                    gridConfig = extraDataParametersManager.GetModel(modelId);
                }
            }
            global::System.Diagnostics.Debug.Assert(gridConfig != null, "gridConfig is null");

            if ((this.parametersManager != null) && (dataSourceId != null) && (gridConfig != null))
            {
                if (model != null)
                {
                    object[] toPrint = ExecuteSynchronousDeviceService(_GetParameterTableToPrintServiceId, new object[] { model, isOnline, title, dataSourceId, gridConfig, filterSettings });
                    if ((toPrint != null) && (toPrint.Length > 0))
                    {
                        XmlDocument loadedFileXml = new XmlDocument();
                        loadedFileXml.XmlResolver = null;
                        loadedFileXml.InnerXml = (string)toPrint[0];
                        bool validationPassed = false;
                        // When the data folder is zipped, schema validation is skipped and the
                        // service result is used as is.
                        if (kernel != null && kernel.FilesManager.DataFolderZipped)
                        {
                            validationPassed = true;// services are trusted to return a valid buffer
                        }
                        else
                        {
                            loadedFileXml.Schemas.Add(null, base.Kernel.GetFullAbsoluteDataPath(null, _DataToPrintParameterTableXmlFileDeviceValidationSchemaName));
                            XmlValidationState xmlValidationState = new XmlValidationState();
                            loadedFileXml.Validate(xmlValidationState.ValidationEventHandler);
                            validationPassed = xmlValidationState.IsValid;
                        }
                        // Invalid XML is reported, and the method returns an empty string.
                        if (validationPassed)
                        {
                            this.datasToPrintBuffer.Append(toPrint[0]);
                        }
                        else
                        {
                            kernel.ServicesManager.NotifyError(ErrorLevel.Error, "DeviceGetParameterTableToPrint service returned an invalid xml (schema: .\\data\\Schemas\\DtmFmk\\DeviceDomain\\SystemDevice\\DD.Device.DataToPrint.ParameterTable.xsd)");
                        }
                    }
                }
            }
            return this.datasToPrintBuffer.ToString();
        }


        private string GetDTMCustomDataToPrint(string title, string dataSourceId, string representationId, Dictionary<string, string> filterSettings)
        {
            bool isOnline = false;
            IDeviceBrick deviceBrick = (IDeviceBrick)this.systemDevice;
            UInt32EnumAttribute connectionStatus = deviceBrick.ExtraDataParametersManager.GetAttribute(_CONNEXION_STATUS_ATTRIBUTE_PATH) as UInt32EnumAttribute;
            if (connectionStatus != null)
            {
                if (connectionStatus.AsString() != OFFLINE_VALUE)
                {
                    isOnline = true;
                }
            }

            this.datasToPrintBuffer.Length = 0;

            // The custom service result is returned without any schema check.
            object[] toPrint = ExecuteSynchronousDeviceService("CustomDataToPrint", new object[] { isOnline, title, dataSourceId, representationId, filterSettings });
            if ((toPrint != null) && (toPrint.Length > 0))
            {
                this.datasToPrintBuffer.Append(toPrint[0]);
            }
            return this.datasToPrintBuffer.ToString();
        }

        /// <see cref="IDataToPrintProvider.GetDataToPrint"/>
        public virtual string GetDataToPrint(IDictionary<string, PrintableData> dataIds)
        {
            return this.MyDatasToPrintProvider.GetDataToPrint(dataIds);
        }

        /// <see cref="IDataToPrintProvider.GetDataToPrintTitle"/>
        public string GetDataToPrintTitle(string titleId)
        {
            // If no localized title attribute exists, the title id itself is returned.
            string retVal = titleId;
            string attrPath = "MDL#LocalizableDatas|CFG#DeviceView_SelectPrintableDataPanel|PRM#" + titleId + "|ATB#DataToPrintTitle";
            StringAttribute dataToPrintTitleAttribute = (StringAttribute)this.ExtraDataParametersManager.GetAttribute(attrPath);
            if (dataToPrintTitleAttribute != null)
            {
                retVal = dataToPrintTitleAttribute.Value;
            }
            return retVal;
        }

        #endregion data to print

        #region Scope Support

        #region Initialize Scope
        protected virtual void InitializeScope()
        {
            if (this.ParametersManager != null)
            {
                var scopeFunctionSupportedAttr = parametersManager.GetElement(ATTR_PATH_SCOPE_FUNCTION_SUPORTED) as BooleanAttribute;
                if (scopeFunctionSupportedAttr != null)
                {
                    // A missing or non-boolean ScopeFunctionSupported attribute leaves scope
                    // unsupported.
                    scopeSupported = scopeFunctionSupportedAttr.Value;
                }
            }
            if (ScopeSupported)
            {
                global::System.Diagnostics.Debug.WriteLine("Scope Supported by " + this.DeviceId);
            }
            else
            {
                global::System.Diagnostics.Debug.WriteLine("Scope not Supported by " + this.DeviceId);
            }
        }
        #endregion

        protected bool scopeSupported = false;

        #region Scope interface

        /// <see cref="IDeviceBrick.ScopeInterface"/>
        public ScopeInterfaceAttributes ScopeInterface { get; set; }
        #endregion

        #endregion

        #region EditingHandling

        private object editLock = new object();
        protected IDictionary<IParameter, string> editedParametersOriginalValues = new Dictionary<IParameter, string>();

        /// <summary>
        /// Handling of editing value changes.
        /// </summary>
        private void OnEditingAttributeChanged(object sender, IAttribute attribute)
        {
            Debug.WriteLine("DeviceBrick : Begin");
            Debug.Flush();

            //access main model from IsEditing attribute (to prevent circular calls)
            bool isEditing = attribute.AsBoolean();
            Debug.Assert(this.isEditing != null, "Please define IsEditing attribute in Envirnment.PM.XML, check version specific migration doc for more info");
            if (this.isEditing != null) { this.isEditing.ChangeFrom(this, isEditing); }

            IParameter parameter = (IParameter)attribute.Parent;

            // The original value is recorded only in synchronisation mode. When editing starts,
            // the current value is stored; when editing ends, it is compared with the value at
            // that moment. A write to the device is launched only if the value really changed and
            // the parameter id is not in synchronizedParameterExclusionList.
            if (systemDevice.IsInSynchroMode)
            {
                // The edit start and the edit end of one parameter may arrive on different
                // threads. The lock keeps the lookup, add and remove on the dictionary as one
                // step.
                lock (editLock)
                {
                    // If the parameter has no Value attribute, an empty string is stored. In that
                    // case an edit with no Value attribute never triggers a write.
                    string originalValue = string.Empty;
                    if (parameter != null)
                    {
                        IAttribute valueAttribute = parameter.GetAttribute("Value");
                        if (valueAttribute != null)
                        {
                            originalValue = valueAttribute.AsString();
                        }
                    }
                    if (isEditing)
                    {
                        Debug.Assert(!editedParametersOriginalValues.ContainsKey(parameter));
                        // An edit start for a parameter that is already being edited replaces its
                        // stored original value rather than throwing. The assert above reports
                        // this case in debug builds.
                        if (editedParametersOriginalValues.ContainsKey(parameter))
                        { editedParametersOriginalValues[parameter] = originalValue; }
                        else
                        { editedParametersOriginalValues.Add(parameter, originalValue); }
                    }
                    else
                    {
                        Debug.Assert(editedParametersOriginalValues.ContainsKey(parameter));
                        // An edit end with no recorded start is ignored, so nothing is written to
                        // the device.
                        if (editedParametersOriginalValues.ContainsKey(parameter))
                        {
                            string originalValuePM = editedParametersOriginalValues[parameter];
                            editedParametersOriginalValues.Remove(parameter);
                            if ((originalValue != originalValuePM) &&
                                (!this.synchronizedParameterExclusionList.Contains(parameter.Id)))
                            {
                                Debug.WriteLine("DeviceBrick : before write request, thread id = " + Thread.CurrentThread.ManagedThreadId);
                                Debug.Flush();

                                UpdateSynchronizedAttribute updateSynchronizedAttribute = new UpdateSynchronizedAttribute(
                                    parameter, kernel, (IDeviceBrick)this);

                                // The device write runs on its own thread, so the attribute change
                                // notification is not held up by the protocol exchange. Several
                                // writes may therefore be in flight at once, and their order is
                                // not guaranteed.
                                Thread tH = new Thread(updateSynchronizedAttribute.ExecuteWriteParam);
                                tH.Name = "DeviceBrick.OnEditingAttributeChanged";
                                tH.Start();
                            }
                        }
                    }
                }
            }
        }
        #endregion EditingHandling

        public bool NotifyFDTEnabled
        {
            get
            {
                return m_notifyFDTEnabled;
            }
            set
            {
                m_notifyFDTEnabled = value;
            }
        }

        /// <summary>
        /// Handling of value changes.
        /// </summary>
        private void OnValueAttributeChanged(object sender, IAttribute attribute)
        {
            // While NotifyFDTEnabled is false, value changes produce no save request at all,
            // persisted or not.
            if (m_notifyFDTEnabled)
            {
                bool isSynchronized = false;
                IElement element = attribute.Parent;
                IParameter parameter = element as IParameter;
                // For enum attributes, a change that only affects the displayed text
                // (IsDisplayedValueChanged) is not a value change, so it does not trigger a save.
                IEnumAttribute enumAttribute = attribute as IEnumAttribute;
                // the value attribute must belong to a persisted parameter to be saved
                bool isPersistent = attribute.Id == "Value"
                    && (enumAttribute == null || !enumAttribute.IsDisplayedValueChanged)
                    && parameter != null && parameter.Persisted;
                if (isPersistent)
                {
                    // An immediate save ("saveNow") is requested only when all of these hold: the
                    // topology is initialized, InitializeDevice has completed, the flag b is
                    // false, and no "UploadSystem" service is running. Otherwise the host is still
                    // notified, with saveNow false. With a null kernel the request is never
                    // immediate.
                    if (systemDevice.IsTopologyInitialized && this.isDeviceFullyInitialized && !this.b)
                    {
                        if (kernel != null)
                        {
                            if (!kernel.ServicesManager.IsRunning("UploadSystem"))
                            {
                                isSynchronized = true;
                            }
                        }
                    }

                    Debug.WriteLine("isPersistent::Path=" + attribute.Path + " Value=" + attribute.AsString());
                    NotifyToFDTSaveRequest(isSynchronized);
                }
            }
        }

        /// <summary>
        /// The argument must be a boxed bool; any other type throws InvalidCastException. The event
        /// payload looks like &lt;SaveRequest saveNow="True"/&gt;, because bool.ToString gives
        /// "True" or "False".
        /// </summary>
        protected void NotifyToFDTSaveRequest(Object saveNow)
        {
            bool saveNowBool = (bool)saveNow;
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement saveRequest = xmlDoc.CreateElement("SaveRequest");
            saveRequest.SetAttribute("saveNow", saveNowBool.ToString());
            xmlDoc.AppendChild(saveRequest);

            this.kernel.ServicesManager.NotifyEvent("SaveRequest", xmlDoc.InnerXml);
        }

        protected IDeviceBrick GetRootDevice()
        {
            IDeviceBrick root = this;
            // The walk stops at a device that is its own parent, so a self-reference cannot loop
            // forever. A longer cycle between two or more devices would still loop.
            while (root.ParentDevice != null && root.ParentDevice != root)
            {
                root = root.ParentDevice;
            }
            return root;
        }

        /// <summary>
        /// Collects the outcome of an XmlDocument.Validate call. Read ValidationEventHandler once,
        /// just before validating, and read IsValid only after Validate returns. Before the handler
        /// is requested, IsValid is false.
        /// </summary>
        protected class XmlValidationState
        {
            private bool isValid = false;

            public ValidationEventHandler ValidationEventHandler
            {
                get
                {
                    // Requesting the handler sets the state back to valid, so every error reported
                    // afterwards counts. Requesting it a second time after a failed validation
                    // would hide that failure.
                    this.isValid = true;
                    return new ValidationEventHandler(this.InternalValidationEventHandler);
                }
            }
            public bool IsValid
            {
                get
                {
                    return this.isValid;
                }
            }

            private void InternalValidationEventHandler(object sender, ValidationEventArgs eventArguments)
            {
                // Any warning or error sent to the handler marks the document invalid. Severity is
                // not taken into account.
                this.isValid = false;
            }
        }

        #region default services implementation
        /// <see cref="IDeviceBrick.ReadAndUpdateParameter"/>
        public virtual void ReadAndUpdateParameter(IParameter parameter)
        {
        }

        #endregion
        private class ServiceListSearch
        {
            private string searchedServiceId;

            public string SearchedServiceId
            {
                get
                {
                    return this.searchedServiceId;
                }
                set
                {
                    this.searchedServiceId = value;
                }
            }

            public bool HasSameServiceId(IFunctionService testedService)
            {
                bool result = false;
                // With no searched id, nothing matches, so every service counts as new.
                if (searchedServiceId != null)
                {
                    result = testedService.Id.Equals(searchedServiceId);
                }
                return result;
            }
        }

        #region IDeviceBrick Members
        /// <see cref="IDeviceBrick"/>
        IKernel IDeviceBrick.Kernel
        {
            get { return base.Kernel; }
        }
        #endregion

        #region predefined attributes management

        /// <summary>
        /// Whether this brick is the system device.
        /// </summary>
        protected bool isSystemDevice = false;
        protected OwnerUI ownerUI = null;
        protected bool isDeviceFullyInitialized = false;

        /// <summary>
        /// The IsEditing attribute of the system device.
        /// </summary>
        private IAttribute isEditing;
        private const string EDITING_ATT = "editing";
        #endregion
    }
}
