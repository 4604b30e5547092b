using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.FM.Architecture;
using GUILibraryInterfaces.FunctionalPanel;
using KernelInterfaces.Techno;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using Syncfusion.Windows.Forms.Tools;
using Tools.Collection;
using Tools.Xml;

namespace DeviceView.CommandPanel.Panels.Generic
{
    /// <summary>
    /// This class is a basis for all command panels.<br/>
    /// A command panel manages a set of commands and exposes the control visualization that implements them.<br/>
    /// A command panel is a user interface component in which a set of commands is activated.<br/>
    /// </summary>
    public abstract class CommandPanelBase : FunctionalPanel, IScreenContainer, ICommandPanel, ICommandPanelActivationManager
    {
        #region Methods

        /// <summary>
        /// Registers the commands that will be handle by this instance.<br/>
        /// Must be overriden by inheriting classes.<br/>
        /// </summary>
        protected abstract void RegisterCommands();

        /// <summary>
        /// Gets a boolean value indicating if the inheriting command panel has to be considered active or not.<br/>
        /// Default implementation reflects panel activation state.<br/>
        /// Overriding classes may change this behavior.<br/>
        /// </summary>
        /// <seealso cref="RequestActivation"/>
        /// <seealso cref="IsActive"/>
        /// <returns>A boolean indicating if the inheriting command panel has to be considered active or not</returns>
        protected virtual bool ComputeActivateCommandPanelCommandEnabled()
        {
            return ActivateCommandPanelAllowed;
        }

        #endregion Methods

        #region Constants

        // functions names
        private const string _FunctionNameRegisterCommand = "RegisterCommand";
        private const string _FunctionNameVisibleAttributeValueChanged = "VisibleAttributeValueChanged";
        private const string _FunctionNameVisibleAttribute = "VisibleAttribute";
        private const string _FunctionNameLoadConfiguration = "LoadConfiguration";
        private const string _FunctionNameInitialize = "Initialize";
        private const string _FunctionNameRelease = "Release";
        private const string _FunctionNameSetPropertyValue = "SetPropertyValue";
        private const string _FunctionNameAddCommandGraphicalInterfaces = "AddCommandGraphicalInterfaces";
        private const string _FunctionNameLoadRootDataConfiguration = "LoadRootDataConfiguration";
        private const string _FunctionNameLoadCommandConfigurationData = "LoadCommandConfigurationData";
        private const string _FunctionNameLoadBehaviourDataInterfaceDataConfiguration = "LoadBehaviourDataInterfaceDataConfiguration";
        private const string _FunctionNameLoadBehaviourDataSafetyDataConfiguration = "LoadBehaviourDataSafetyDataConfiguration";
        private const string _FunctionNameActiveStateAttribute = "ActiveStateAttribute";
        private const string _FunctionNameGetActivationAllowedAttributeValue = "GetActivationAllowedAttributeValue";
        private const string _FunctionNameGetEnabledAttributeValue = "GetEnabledAttributeValue";
        private const string _FunctionNameDisplayedPanelServiceId = "DisplayedPanelServiceId";
        private const string _FunctionNameDestroyLayout = "DestroyLayout";
        private const string _FunctionNameLoadBehaviourDataServiceDataConfiguration = "LoadBehaviourDataServiceDataConfiguration";

        // parameters names
        private const string _ParameterNameCommand = "command";
        private const string _ParameterNameConfigurationReader = "configurationReader";

        // gui messages
        private const string _ErrorMsgParameterCanNotBeNull = @"{0}-{1} : parameter ""{2}"" can not be null.";
        private const string _ErrorMsgCommandIsAlreadyRegistered = @"{0}-{1} : a command of id ""{2}"" is already registered.";
        private const string _ErrorMsgCanNotFindAttribute = @"{0}-{1} : can not find the attribute ""{2}"".";
        private const string _ErrorMsgCanNotGetValueTypeFromAttribute = @"{0}-{1} : can not get a ""{2}"" value type from the attribute ""{3}"".";
        private const string _ErrorMsgCommandNotRegistered = "{0}-{1} : command \"{2}\" is not registered.";
        private const string _ErrorMsgIsAlreadyInitialized = @"{0}-{1} : command panel ""{2}"" is already initialized.";
        private const string _ErrorMsgIsAlreadyReleased = @"{0}-{1} : command panel ""{2}"" is already released.";
        private const string _ErrorMsgPropertyHasBadType = @"{0}-{1} : the given property value for ""{2}"" has the bad type ""{3}"" : type ""{4}"" is expected.";
        private const string _ErrorMsgCanNotRetrieveCommandGraphicalInterface = @"{0}-{1} : can not retrieve the graphical interface for the command ""{2}"".";
        private const string _ErrorMsgNoConfigurationReader = @"{0}-{1} : no configuration reader has been provided. Use ""ConfigurationXmlReader"" accessor to provide one.";
        private const string _ErrorMsgConfigurationXmlAttributeIsMissing = @"{0}-{1} : configuration attribute ""{2}"" is missing.";
        private const string _ErrorMsgCanNotFindFileFullPathFromRelativePath = @"{0}-{1} : can not find the full path for the file relative path ""{2}"".";
        private const string _ErrorMsgOnlyOneActivateCommandPanelCommandAllowed = @"{0}-{1} : only one activate command panel command is allowed, can not use command ""{2}"".";
        private const string _ErrorMsgCanNotChangeActiveServiceWhileActive = @"{0}-{1} : can not change the active service while command panel is active.";
        private const string _ErrorMsgActiveServiceShouldBeEnded = @"{0}-{1} : the active service should be ended but is not.";
        private const string _ErrorMsgCanNotGetActiveServiceStepTimeFromData = @"{0}-{1} : can not get the active service step time from the data ""{2}"".";

        // default service values
        private const int _ActiveStateServiceDefaultStepTime = 4000;

        // user interface identifiers
        private const string _FirstActivationDangerScreenGuiId = "DeviceView.CommandPanel.FirstActivationDangerScreen";

        // return values
        public const int _UserChoiceOk = 1;
        public const int _UserChoiceCancel = 0;

        // enum yes no values
        protected const string _EnumYesNoYesId = "YES";
        protected const string _EnumYesNoNoId = "NO";

        private const string _CommandPanelConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Panels\Generic\CommandPanelBaseConfigurationSchema.xsd";

        // root configuration xml nodes names and attributes names
        private const string _RootXmlNodeName = "CommandPanelDescription";
        private const string _RootTitleXmlAttributeName = "titleAttributeFullPath";

        // behaviour data xml nodes names and attributes names
        private const string _BehaviourDataXmlNodeName = "BehaviourData";
        // - interface data xml node name and attributes names
        private const string _BehaviourDataInterfaceDataXmlNodeName = "InterfaceData";
        private const string _BehaviourDataInterfaceDataEnabledAttributeFullPathXmlAttributeName = "enabledAttributeFullPath";
        private const string _BehaviourDataInterfaceDataVisibleAttributeFullPathXmlAttributeName = "visibleAttributeFullPath";
        // - state data xml node name and attributes names
        private const string _BehaviourDataStateDataXmlNodeName= "StateData";
        private const string _BehaviourDataStateDataActiveStateAttributeFullPathXmlAttributeName = "activeStateAttributeFullPath";
        private const string _BehaviourDataStateDataActivationAllowedAttributeFullPathXmlAttributeName = "activationAllowedAttributeFullPath";
        // - safety data xml node name and attributes names
        private const string _BehaviourDataSafetyDataXmlNodeName = "SafetyData";
        private const string _BehaviourDataSafetyDataFirstStateActivationDangerTextFilePathXmlAttributeName = "firstActivationDangerTextFilePathAttributeFullPath";
        // - service data xml node name and attributes names
        private const string _BehaviourDataServiceDataXmlNodeName = "ServiceData";
        private const string _BehaviourDataServiceDataDisplayedPanelServiceIdXmlAttributeName = "displayedPanelServiceId";
        private const string _BehaviourDataServiceDataDisplayedPanelServiceStepTimeXmlAttributeName = "displayedPanelServiceStepTime";
        private const string _BehaviourDataServiceDataDisplayedPanelServiceDataXmlAttributeName = "displayedPanelServiceData";

        // command description xml nodes names and attributes names
        private const string _CommandDescriptionsXmlNodeName = "CommandDescriptions";
        private const string _CommandDescriptionsCommandDescriptionXmlNodeName = "CommandDescription";
        private const string _CommandDescriptionsCommandDescriptionCommandIdXmlAttributeName = "id";
        private const string _CommandDescriptionsCommandDescriptionCommandConfigurationFilePathXmlAttributeName = "configurationFilePath";

        #endregion

        #region OwnerGuiProperties Identifiers

        /// <summary>
        /// An owner gui property identifier by which to set the architecture element <see cref="IArchitectureElement"/> that owns this instance.
        /// </summary>
        public const string _ArchitectureElementOwnerGuiPropertyId = "ARCHITECTURE_ELEMENT_OWNER";

        #endregion

        #region FunctionalProperties Identifiers

        /// <summary>
        /// The functions manager functional property identifier.<br/>
        /// </summary>
        private const string _CommandPanelFunctionsManagerFunctionalPropertyId = "FUNCTIONS_MANAGER";

        #endregion

        #region ConstantGuiProperties Identifiers

        /// <summary>
        /// The 'set kernel' constant gui property identifier.<br/>
        /// Associated value must be a <see cref="ArchitectureLayer.Architecture.IKernel"/> instance.<br/>
        /// </summary>
        public const string _SetKernelGuiPropertyId = "KERNEL";

        /// <summary>
        /// The 'initialize' constant gui property identifier.<br/>
        /// </summary>
        public const string _InitializeGuiPropertyId = "INITIALIZE";

        /// <summary>
        /// The 'release' constant gui property identifier.<br/>
        /// </summary>
        public const string _ReleaseGuiPropertyId = "RELEASE";

        /// <summary>
        /// The 'configure' constant gui property identifier.<br/>
        /// Associated string value is considered to be the configuration file path.<br/>
        /// </summary>
        public const string _ConfigureGuiPropertyId = "CONFIGURE";

        #endregion

        #region Command panel component definition identifiers

        /// <summary>
        /// The functions manager screen field.<br/>
        /// </summary>
        private const string _ShowCommandPanelFunction = "CommandPanelDisplay";

        /// <summary>
        /// The functions manager stop field.<br/>
        /// </summary>
        private const string _DisconnectFunction = "Disconnect";

        #endregion


        #region Fields

        /// <summary>
        /// The root xml reader.
        /// </summary>
        private readonly CustomNodeReader rootXmlReader = new CustomNodeReader(_RootXmlNodeName);
        /// <summary>
        /// The root xml reader provider.
        /// </summary>
        private readonly CustomNodeReader.StaticReaderProviderFromName rootXmlReaderProvider = null;

        /// <summary>
        /// The behaviour data (interface, state ...) xml reader.
        /// </summary>
        private readonly CustomNodeReader behaviourDataXmlReader = new CustomNodeReader(_BehaviourDataXmlNodeName);
        /// <summary>
        /// The behaviour data (interface, state ...) xml reader provider.
        /// </summary>
        private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataXmlReaderProvider = null;

        /// <summary>
        /// The interface behaviour data xml reader.
        /// </summary>
        private readonly CustomNodeReader behaviourDataInterfaceDataXmlReader = new CustomNodeReader(_BehaviourDataInterfaceDataXmlNodeName);
        /// <summary>
        /// The interface behaviour data xml reader provider.
        /// </summary>
        private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataInterfaceDataXmlReaderProvider = null;

        /// <summary>
        /// The state behaviour data xml reader.
        /// </summary>
        private readonly CustomNodeReader behaviourDataStateDataXmlReader = new CustomNodeReader(_BehaviourDataStateDataXmlNodeName);
        /// <summary>
        /// The state behaviour data xml reader provider.
        /// </summary>
        private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataStateDataXmlReaderProvider = null;

        /// <summary>
        /// The safety behaviour data xml reader.
        /// </summary>
        private readonly CustomNodeReader behaviourDataSafetyDataXmlReader = new CustomNodeReader(_BehaviourDataSafetyDataXmlNodeName);
        /// <summary>
        /// The safety behaviour data xml reader provider.
        /// </summary>
        private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataSafetyDataXmlReaderProvider = null;

        /// <summary>
        /// The service behaviour data xml reader.
        /// </summary>
        private readonly CustomNodeReader behaviourDataServiceDataXmlReader = new CustomNodeReader(_BehaviourDataServiceDataXmlNodeName);
        /// <summary>
        /// The service behaviour data xml reader provider.
        /// </summary>
        private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataServiceDataXmlReaderProvider = null;

        /// <summary>
        /// The command description xml reader.
        /// </summary>
        private readonly CustomNodeReader commandDescriptionsXmlReader = new CustomNodeReader(_CommandDescriptionsXmlNodeName);
        /// <summary>
        /// The command description xml reader provider.
        /// </summary>
        private CustomNodeReader.StaticReaderProviderFromName commandConfigurationsXmlReaderProvider = null;

        /// <summary>
        /// The command configuration xml reader.
        /// </summary>
        private readonly CustomNodeReader commandDescriptionXmlReader = new CustomNodeReader(_CommandDescriptionsCommandDescriptionXmlNodeName);
        /// <summary>
        /// The command configuration xml reader provider.
        /// </summary>
        private CustomNodeReader.StaticReaderProviderFromName commandConfigurationXmlReaderProvider = null;

        /// <summary>
        /// The active state attribute instance.
        /// </summary>
        private IAttribute activeStateAttribute = null;
        /// <summary>
        /// A boolean value indicating if the active state changed from the active state attribute.
        /// </summary>
        private bool activeStateChangedFromAttribute = false;
        /// <summary>
        /// The active state allowed attribute instance.
        /// </summary>
        private IAttribute activationAllowedAttribute = null;

        /// <summary>
        /// The graphical title.<br/>
        /// </summary>
        private string title = String.Empty;
        /// <summary>
        /// The graphical title attribute.<br/>
        /// </summary>
        private IAttribute titleAttribute = null;
        /// <summary>
        /// A boolean value indicating if the title changed from the title attribute.<br/>
        /// </summary>
        private bool titleChangedFromAttribute = false;

        /// <summary>
        /// The enabled boolean value.<br/>
        /// </summary>
        private bool enabled = true;
        /// <summary>
        /// The enabled allowed attribute.<br/>
        /// </summary>
        private IAttribute enabledAllowedAttribute = null;

        /// <summary>
        /// The visible allowed attribute.<br/>
        /// </summary>
        private IAttribute visibleAttribute = null;
        /// <summary>
        /// A boolean value indicating if the visible state changed from the visible attribute.<br/>
        /// </summary>
        private bool visibleChangedFromAttribute = false;

        /// <summary>
        /// A map of registered commands and the data the commands may share between them.<br/>
        /// </summary>
        private readonly Dictionary<string, object> commandData = new Dictionary<string, object>();

        /// <summary>
        /// The dictionary of command identifiers and instances previously registered using the <see cref="RegisterCommand(ICommand)"/> method.
        /// </summary>
        private readonly Dictionary<string, ICommand> registeredCommands = new Dictionary<string, ICommand>();

        /// <summary>
        /// Some command considered to have to be considered in greater priority than other commands.<br/>
        /// Ex : a command asking operator for a confirmation has bigger priority than the commands that have been cancelled for it.<br/>
        /// </summary>
        private readonly List<ICommand> commandsOrder = new List<ICommand>();

        /// <summary>
        /// Manipulates a command with its dedicated types and Gui elements.<br/>
        /// </summary>
        private readonly DefaultCommandTool commandTool = new DefaultCommandTool();

        /// <summary>
        /// A boolean value indicating that this instance has been initialized once and has been associated with a Gui element.<br/>
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// A boolean value indicating that this instance has been released once and is no more associated with a Gui element.<br/>
        /// </summary>
        private bool isReleased = false;

        /// <summary>
        /// A active panel command that will allowing activation of this instance.<br/>
        /// May be null.<br/>
        /// </summary>
        private IActivateCommandPanelCommand activateCommandPanelCommand = null;
        /// <summary>
        /// A boolean value indicating that this instance may change its activation state.
        /// </summary>
        private bool activateCommandPanelAllowed = true;
        /// <summary>
        /// A boolean value indicating that this instance may enable its commands.
        /// </summary>
        private bool enabledCommandPanelAllowed = true;
        /// <summary>
        /// A boolean value indicating that this instance is in active state.<br/>
        /// </summary>
        private bool isActive = false;
        /// <summary>
        /// A boolean value indicating that this instance has been activated once.<br/>
        /// </summary>
        private bool activationhasBeenRequested = false;
        /// <summary>
        /// The external activation request validator handler if any.<br/>
        /// If null, no external validation is needed.<br/>
        /// </summary>
        private ActivationRequestValidatorDelegate externalActivationRequestValidator = null;
        /// <summary>
        /// The displayed panel service identifier.<br/>
        /// Must be defined if command panel may handle and displayed a panel service.<br/>
        /// </summary>
        private string displayedPanelServiceId = null;
        /// <summary>
        /// The active state service step time.<br/>
        /// </summary>
        private int activeStateServiceStepTime = _ActiveStateServiceDefaultStepTime;
        /// <summary>
        /// The active state service data.<br/>
        /// </summary>
        private string activeStateServiceData = null;
        /// <summary>
        /// The object that manage the asynchronous service launch.<br/>
        /// </summary>
        private ActiveServiceLauncher activeServiceLauncher = new ActiveServiceLauncher();

        /// <summary>
        /// The full path of the first activation danger file path.<br/>
        /// </summary>
        private string firstActivationDangerTextFilePath = null;
        /// <summary>
        /// The full path of the first activation danger file path attribute.<br/>
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IAttribute firstActivationDangerTextFilePathAttribute = null;

        /// <summary>
        /// The xml configuration reader.
        /// </summary>
        private CustomNodeReader configurationXmlReader = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds a new instance of the <see cref="CommandPanelBase"/> type.<br/>
        /// </summary>
        protected CommandPanelBase()
        {
            // The tool gets a read-only view over the live registry, so commands registered later
            // are visible to it without reassigning this property.
            this.CommandTool.Commands = new Tools.Collection.ReadOnlyGenericDictionary<string, ICommand>(this.RegisteredCommands);
            this.CommandTool.CommandData = commandData;

            this.InitializeComponent();
            this.tableLayoutPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.AddColumns;

            this.rootXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.RootXmlReader, _RootXmlNodeName);
            this.commandConfigurationsXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.CommandDescriptionsXmlReader, _CommandDescriptionsXmlNodeName);
            this.behaviourDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.behaviourDataXmlReader, _BehaviourDataXmlNodeName);
            this.behaviourDataStateDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.behaviourDataStateDataXmlReader, _BehaviourDataStateDataXmlNodeName);
            this.behaviourDataSafetyDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.behaviourDataSafetyDataXmlReader, _BehaviourDataSafetyDataXmlNodeName);
            this.behaviourDataServiceDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.behaviourDataServiceDataXmlReader, _BehaviourDataServiceDataXmlNodeName);
            this.behaviourDataInterfaceDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.behaviourDataInterfaceDataXmlReader, _BehaviourDataInterfaceDataXmlNodeName);
            this.commandConfigurationXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.CommandDescriptionXmlReader, _CommandDescriptionsCommandDescriptionXmlNodeName);

            // register to local configuration readers
            this.RootXmlReader.RegisterChildReader(this.commandConfigurationsXmlReaderProvider);
            this.RootXmlReader.RegisterChildReader(this.behaviourDataXmlReaderProvider);
            this.commandDescriptionsXmlReader.RegisterChildReader(this.commandConfigurationXmlReaderProvider);
            this.behaviourDataXmlReader.RegisterChildReader(this.behaviourDataInterfaceDataXmlReaderProvider);
            this.BehaviourDataXmlReader.RegisterChildReader(this.behaviourDataStateDataXmlReaderProvider);
            this.BehaviourDataXmlReader.RegisterChildReader(this.behaviourDataSafetyDataXmlReaderProvider);
            this.BehaviourDataXmlReader.RegisterChildReader(this.behaviourDataServiceDataXmlReaderProvider);

            this.ConfigurationXmlReader = this.RootXmlReader;

            // register to configuration readers
            this.RootXmlReader.RootRead += this.LoadRootDataConfiguration;
            this.CommandDescriptionXmlReader.RootRead += this.LoadCommandConfigurationData;
            this.behaviourDataInterfaceDataXmlReader.RootRead += this.LoadBehaviourDataInterfaceDataConfiguration;
            this.behaviourDataStateDataXmlReader.RootRead += this.LoadBehaviourDataStateDataConfiguration;
            this.behaviourDataSafetyDataXmlReader.RootRead += this.LoadBehaviourDataSafetyDataConfiguration;
            this.behaviourDataServiceDataXmlReader.RootRead += this.LoadBehaviourDataServiceDataConfiguration;
        }

        /// <summary>
        /// Destroys an instance of the <see cref="CommandPanelBase"/> type
        /// </summary>
        ~CommandPanelBase()
        {
            // unregister from configuration readers
            this.RootXmlReader.RootRead -= this.LoadRootDataConfiguration;
            this.CommandDescriptionXmlReader.RootRead -= this.LoadCommandConfigurationData;
            this.behaviourDataInterfaceDataXmlReader.RootRead -= this.LoadBehaviourDataInterfaceDataConfiguration;
            this.behaviourDataStateDataXmlReader.RootRead -= this.LoadBehaviourDataStateDataConfiguration;
            this.behaviourDataSafetyDataXmlReader.RootRead -= this.LoadBehaviourDataSafetyDataConfiguration;
            this.behaviourDataServiceDataXmlReader.RootRead -= this.LoadBehaviourDataServiceDataConfiguration;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Occurs when the graphical title has changed.<br/>
        /// </summary>
        public event CommandPanelTitleChangeDelegate TitleChanged;

        /// <summary>
        /// Gets or sets the command panel title.<br/>
        /// The title may change over time depending on the command displayed according to platform state.<br/>
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set
            {
                // Assigning the same string again raises no TitleChanged event and does not write
                // back to the title attribute.
                bool unchanged = (this.Title == value);
                if (!unchanged)
                {
                    this.title = value;
                    this.OnTitleChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Gets the control that represents this command panel.<br/>
        /// Must be not null after initialization.<br/>
        /// </summary>
        /// <seealso cref="CommandPanelControl"/>
        public virtual Control CommandPanelControl
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Gets the registered commands where key is the command identifier and value is the command instance.<br/>
        /// </summary>
        protected Dictionary<string, ICommand> RegisteredCommands
        {
            get { return this.registeredCommands; }
        }

        /// <summary>
        /// Gets the command tool instance that will be injected to commands.<br/>
        /// </summary>
        protected DefaultCommandTool CommandTool
        {
            get { return this.commandTool; }
        }

        /// <summary>
        /// Gets or sets the kernel.<br/>
        /// </summary>
        protected new IKernel Kernel
        {
            get { return this.kernel; }
            set
            {
                this.kernel = value;
                this.CommandTool.Kernel = this.Kernel;
            }
        }

        /// <summary>
        /// Gets or sets the architecture element that owns this instance.<br/>
        /// Must be defined right after this instance creation.<br/>
        /// </summary>
        protected IArchitectureElement ArchitectureElementOwner
        {
            get { return this.CommandTool.ArchitectureElementOwner; }
            set { this.CommandTool.ArchitectureElementOwner = value; }
        }

        /// <summary>
        /// Gets a boolean value indicating that this instance has been initialized once and has been associated with a Gui element.<br/>
        /// Before initialization, commands can not be used.<br/>
        /// </summary>
        public bool IsInitialized
        {
            get { return this.isInitialized; }
            protected set { this.isInitialized = value; }
        }

        /// <summary>
        /// Gets a boolean value indicating that this instance has been released once and is no more associated with a Gui element.<br/>
        /// After release, commands can not be used.<br/>
        /// </summary>
        public bool IsReleased
        {
            get { return this.isReleased; }
            protected set { this.isReleased = value; }
        }

        /// <summary>
        /// Gets a boolean value indicating that this instance has been activated once.<br/>
        /// </summary>
        protected bool ActivationhasBeenRequested
        {
            get
            {
                return this.activationhasBeenRequested;
            }
        }

        #endregion Properties

        #region Activated state membre and properties

        /// <summary>
        /// Gets the activate command panel command.
        /// </summary>
        protected IActivateCommandPanelCommand ActivateCommandPanelCommand
        {
            get { return this.activateCommandPanelCommand; }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating if the activation command is enabled.<br/>
        /// Default value is true.<br/>
        /// </summary>
        protected bool ActivateCommandPanelCommandEnabled
        {
            get
            {
                bool value = false;
                if (this.ActivateCommandPanelCommand != null)
                {
                    value = this.ActivateCommandPanelCommand.Enabled;
                }
                return value;
            }
            set
            {
                if (this.ActivateCommandPanelCommand != null)
                {
                    this.ActivateCommandPanelCommand.Enabled = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating that this command panel may change its active state.
        /// </summary>
        protected bool ActivateCommandPanelAllowed
        {
            get
            {
                return this.activateCommandPanelAllowed;
            }
            private set
            {
                bool changed = !(this.ActivateCommandPanelAllowed == value);
                if (changed)
                {
                    this.activateCommandPanelAllowed = value;
                    this.OnActivationAllowedChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating that this command panel may enable itself.
        /// </summary>
        protected bool EnabledCommandPanelAllowed
        {
            get
            {
                return this.enabledCommandPanelAllowed;
            }
            private set
            {
                bool changed = !(this.EnabledCommandPanelAllowed == value);
                if (changed)
                {
                    this.enabledCommandPanelAllowed = value;
                    this.OnEnabledAllowedChanged();
                }
            }
        }

        /// <summary>
        /// Requests activation or deactivation.<br/>
        /// Note that command panel must be displayed and enabled in order for request to be taken into account.<br/>
        /// </summary>
        /// <returns>The requested activation state, nevertheless command panel state</returns>
        public bool RequestActivation(bool activate)
        {
            bool result = false;
            // A request for the state the panel is already in returns false, so false does not by
            // itself mean the request was refused.
            bool isWished = (activate == this.isActive);
            if (!isWished)
            {
                if (this.isInitialized)
                {
                    if (this.Visible && this.Enabled)
                    {
                        // Deactivation is always let through here even when activation is not
                        // allowed, so a panel can still be switched off after permission is
                        // withdrawn.
                        if (this.ActivateCommandPanelAllowed || (!activate))
                        {
                            bool load = true;
                            if (activate)
                            {
                                // if no activation danger screen has already been displayed
                                if (!this.ActivationhasBeenRequested)
                                {
                                    // launch activation danger screen
                                    load = this.DisplayFirstActivationDangerScreen();
                                    if (load)
                                    {
                                        // remember that screen has been displayed
                                        this.activationhasBeenRequested = true;
                                    }
                                }
                            }
                            if (load)
                            {
                                // The return value is the validator's answer only; IsActive is not
                                // changed here, so the validator or its caller must set the state
                                // itself.
                                result = this.ValidateActivationRequest(activate);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets a boolean value indicating that this command panel may modify its enabled state.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.Enabled;
            }
        }

        /// <summary>
        /// Gets a boolean value indicating that this command panel is in active state.<br/>
        /// Note that command panel may not be visible.<br/>
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this.isActive;
            }
            protected set
            {
                System.Diagnostics.Debug.WriteLine("[[[[[[[[> CommandPanel IsActive start : " + value.ToString());
                if (this.isInitialized)
                {
                    // Activation needs the panel to be visible, but deactivation is applied even
                    // while hidden.
                    if (this.Visible || (!value))
                    {
                        // A requested activation is turned into a deactivation when activation is
                        // not allowed or the panel is disabled, so the setter may leave the panel
                        // inactive even when true is passed.
                        if ((!this.ActivateCommandPanelAllowed) || (!this.Enabled))
                        {
                            value = false;
                        }
                        bool changed = (value != this.IsActive);
                        if (changed)
                        {
                            // Commands are told before isActive changes, so inside these callbacks
                            // IsActive still reports the previous state.
                            foreach (ICommand command in this.RegisteredCommands.Values)
                            {
                                if (value)
                                {
                                    command.CommandPanelIsGoingToBeActivated();
                                }
                                else
                                {
                                    command.CommandPanelIsGoingToBeDeactivated();
                                }
                            }
                            this.isActive = value;
                            // launch synchonous change indicator calulation
                            this.OnActivatedChanged();
                        }
                        // Commands are re-enabled to match the state even when it did not change,
                        // but the activate command is left alone so it keeps its own enabled rule.
                        this.EnableCommands(this.IsActive, false);
                    }
                }
                System.Diagnostics.Debug.WriteLine("[[[[[[[[> CommandPanel IsActive end : " + this.IsActive.ToString());
            }
        }

        /// <summary>
        /// Validates activation or deactivation request.<br/>
        /// This method is call by <see cref="RequestActivation"/> method.<br/>
        /// If <see cref="ActivationRequestValidator"/> property is defined, operation is delegated to external handler.<br/>
        /// </summary>
        /// <param name="wantedActiveState">The state wanted by requestor</param>
        /// <returns>True if requested on wanted state</returns>
        protected virtual bool ValidateActivationRequest(bool wantedActiveState)
        {
            bool canBeActivate = true;
            if (this.ActivationRequestValidator != null)
            {
                canBeActivate = this.ActivationRequestValidator(wantedActiveState);
            }
            return canBeActivate;
        }

        /// <summary>
        /// Method called when <see cref="IsActive"/> property has changed.<br/>
        /// Can be overridden by inheriting classes associated to expected behavior.
        /// </summary>
        protected virtual void OnActivatedChanged()
        {
            object container = this.GetPropertyValue(_CommandPanelFunctionsManagerFunctionalPropertyId);
            IFunctionsProvider functionsProvider = container as IFunctionsProvider;
            if (functionsProvider != null)
            {
                if (IsActive)
                {
                    // desactive "launch panels" and "stop" functions
                    functionsProvider.DisableFunctions(_ShowCommandPanelFunction, _DisconnectFunction);
                }
                else
                {
                    // reactive "launch panels" and "stop" functions
                    functionsProvider.EnableFunctions(_ShowCommandPanelFunction, _DisconnectFunction);
                }
            }

            // The attribute is written only for changes not coming from the attribute itself,
            // which keeps the attribute and the panel from feeding each other in a loop.
            this.UpdateActiveStateAttribute();

            if (this.ActivatedChanged != null)
            {
                this.ActivatedChanged(this.IsActive);
            }
        }

        /// <summary>
        /// Occurs when <see cref="IsActive"/> property has changed.<br/>
        /// </summary>
        public event CommandPanelActivatedChangeDelegate ActivatedChanged;

        /// <summary>
        /// The external validator of the activation request.<br/>
        /// </summary>
        public ActivationRequestValidatorDelegate ActivationRequestValidator
        {
            get { return this.externalActivationRequestValidator; }
            set { this.externalActivationRequestValidator = value; }
        }

        /// <summary>
        /// Gets or sets the displayed panel service identifier.<br/>
        /// Setter must not be use while panel is active.<br/>
        /// </summary>
        protected string DisplayedPanelServiceId
        {
            get { return this.displayedPanelServiceId; }
            set
            {
                // Changing the service while active would leave the running service and the stored
                // id out of step, so the change is refused and the old id is kept.
                if (!this.IsActive)
                {
                    this.displayedPanelServiceId = value;
                }
                else
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotChangeActiveServiceWhileActive, this.GetType().FullName, _FunctionNameDisplayedPanelServiceId));
                }
            }
        }

        /// <summary>
        /// Gets or sets the active state service step time.<br/>
        /// </summary>
        protected int ActiveStateServiceStepTime
        {
            get { return this.activeStateServiceStepTime; }
            set { this.activeStateServiceStepTime = value; }
        }

        /// <summary>
        /// Gets or sets the active state service data.<br/>
        /// </summary>
        protected string ActiveStateServiceData
        {
            get { return this.activeStateServiceData; }
            set { this.activeStateServiceData = value; }
        }

        #endregion Activated state membre and properties

        #region Initialization methods

        /// <summary>
        /// Launches initialization, nevertheless given initial state and associates a graphical representation of it.<br/>
        /// </summary>
        protected void LaunchInitialization()
        {
            if (!this.IsInitialized)
            {
                this.Initialize();
                this.NotifyInitializationEnd();
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgIsAlreadyInitialized, this.GetType().FullName, _FunctionNameInitialize, this.uiHandler));
            }
        }

        /// <summary>
        /// Requests the panel to enable or disable all commands it manages.<br/>
        /// </summary>
        /// <param name="enable">True to enable commands, False to disable them</param>
        /// <param name="enableActivateCommand">The activation command is enabled or disabled</param>
        /// <remarks>
        /// This method should be use only by command panel developers.<br/>
        /// Panel containers will use <see cref="FunctionalPanel.SetPropertyValue"/> and <see cref="FunctionalPanel.GetPropertyValue"/> methods<br/>
        ///  to set commands state.<br/>
        /// </remarks>
        protected void EnableCommands(bool enable, bool enableActivateCommand)
        {
            if (this.IsInitialized)
            {
                foreach (ICommand command in RegisteredCommands.Values)
                {
                    if ((command != this.ActivateCommandPanelCommand) || enableActivateCommand)
                    {
                        command.Enabled = enable;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes command panel, thus managed commands.
        /// </summary>
        /// <remarks>This method should be use only by command panel developpers</remarks>
        public virtual void Initialize()
        {
            if (!this.IsInitialized)
            {
                this.RegisterCommands();

                foreach (ICommand command in this.RegisteredCommands.Values)
                {
                    // Only the first command implementing IActivateCommandPanelCommand becomes the
                    // panel's activate command; any further one is disabled and reported.
                    bool activate = command is IActivateCommandPanelCommand;
                    if (activate)
                    {
                        if (this.ActivateCommandPanelCommand == null)
                        {
                            this.activateCommandPanelCommand = command as IActivateCommandPanelCommand;
                            this.ActivateCommandPanelCommand.CommandPanelActivationManager = this;
                        }
                        else
                        {
                            command.Enabled = false;
                            Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgOnlyOneActivateCommandPanelCommandAllowed, this.GetType().FullName, _FunctionNameInitialize, command.Id));
                        }
                    }
                    // Every command, including a rejected extra activate command, is still
                    // initialized.
                    command.Initialize();
                }

                if (this.ActivateCommandPanelCommand != null)
                {
                    this.ActivateCommandPanelCommandEnabled = this.ComputeActivateCommandPanelCommandEnabled();
                }

                // The flag is set before EnableCommands because that method does nothing on an
                // uninitialized panel.
                this.IsInitialized = true;
                // Commands start disabled; they are only enabled when the panel becomes active.
                this.EnableCommands(false, false);
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgIsAlreadyInitialized, this.GetType().FullName, _FunctionNameInitialize, this.Title));
            }
        }

        /// <summary>
        /// Notifies commands that panel initilization has finished.<br/>
        /// </summary>
        protected void NotifyInitializationEnd()
        {
            foreach (ICommand command in this.RegisteredCommands.Values)
            {
                command.CommandPanelIsInitialized();
            }
        }

        #endregion Initialization methods

        #region Releasing methods

        /// <summary>
        /// Launches release of managed commands, nevertheless given initial state and dis-associates with a graphical representation of it.<br/>
        /// </summary>
        protected void LaunchRelease()
        {
            if (!this.IsReleased)
            {
                // Commands are notified while still registered, because Release clears the
                // registry.
                this.NotifyReleaseStart();
                this.Release();
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgIsAlreadyReleased, this.GetType().FullName, _FunctionNameRelease, this.uiHandler));
            }
        }

        /// <summary>
        /// Releases controls.
        /// </summary>
        public virtual void Release()
        {
            if (!this.IsReleased)
            {
                this.EnableCommands(false, false);
                foreach (ICommand command in this.RegisteredCommands.Values)
                {
                    command.Release();
                }
                // After this the panel has no commands, so a later BuildLayout shows an empty
                // panel.
                this.RegisteredCommands.Clear();
                this.commandsOrder.Clear();
                this.TitleAttribute = null;
                this.EnabledAllowedAttribute = null;
                this.VisibleAttribute = null;
                this.ActiveStateAttribute = null;
                this.ActivationAllowedAttribute = null;
                this.FirstActivationDangerTextFilePathAttribute = null;
                this.IsReleased = true;
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgIsAlreadyReleased, this.GetType().FullName, _FunctionNameRelease, this.Title));
            }
        }

        /// <summary>
        /// Notifies commands that panel release will happen soon.<br/>
        /// </summary>
        protected void NotifyReleaseStart()
        {
            foreach (ICommand command in this.RegisteredCommands.Values)
            {
                command.CommandPanelIsGoingToBeReleased();
            }
        }

        #endregion Releasing methods

        #region Commands methods

        /// <summary>
        /// Registers a command.<br/>
        /// </summary>
        /// <param name="command">A command to register</param>
        protected void RegisterCommand(ICommand command)
        {
            if (command != null)
            {
                bool registered = this.RegisteredCommands.ContainsKey(command.Id);
                if (!registered)
                {
                    this.RegisteredCommands.Add(command.Id, command);
                    this.commandsOrder.Add(command);
                    command.Tool = this.CommandTool;
                }
                else
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCommandIsAlreadyRegistered, this.GetType().FullName, _FunctionNameRegisterCommand, command.Id));
                }
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType().FullName, _FunctionNameRegisterCommand, _ParameterNameCommand));
            }
        }

        /// <summary>
        /// Gets the attribute at the given full path.<br/>
        /// </summary>
        /// <param name="attributeFullPath">The attribute full path.</param>
        protected IAttribute GetAttribute(string attributeFullPath)
        {
            return ElementPath.GetAttribute(attributeFullPath, this.kernel);
        }

        #endregion Commands methods

        #region Graphical command methods

        /// <summary>
        /// Method that adds all commands graphical interfaces to list of displayed graphical interface.<br/>
        /// </summary>
        /// <remarks>
        /// This method may only be used after initialization.<br/>
        /// </remarks>
        private void AddCommandGraphicalInterfaces()
        {
            this.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            foreach (ICommand command in this.RegisteredCommands.Values)
            {
                Control commandControl = command.Control;
                if (commandControl != null)
                {
                    this.tableLayoutPanel.Controls.Add(commandControl);
                }
                else
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotRetrieveCommandGraphicalInterface, this.GetType().FullName, _FunctionNameAddCommandGraphicalInterfaces, command.Id));
                }
            }
            this.tableLayoutPanel.ResumeLayout();
            this.ResumeLayout();
        }

        /// <summary>
        /// Method that removes all commands graphical interfaces to list of displayed graphical interface.<br/>
        /// </summary>
        private void RemoveCommandGraphicalInterfaces()
        {
            if (this.InvokeRequired)
            {
                // Invoke rather than BeginInvoke so the controls are really removed before
                // DestroyLayout continues on the calling thread.
                this.Invoke(new SetVoidDelegate(this.RemoveCommandGraphicalInterfaces));
            }
            else
            {
                this.SuspendLayout();
                this.tableLayoutPanel.SuspendLayout();
                this.tableLayoutPanel.Controls.Clear();
                this.tableLayoutPanel.ResumeLayout();
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Displays first activation screen danger.<br/>
        /// </summary>
        private bool DisplayFirstActivationDangerScreen()
        {
            bool canClose = false;
            int result = this.CommandTool.DisplayModalDialogBox(_FirstActivationDangerScreenGuiId, new object[] { this.FirstActivationDangerTextFilePath });
            // Any result other than the OK choice, including a closed dialog, counts as a refusal.
            if (result == _UserChoiceOk)
            {
                canClose = true;
            }
            return canClose;
        }

        #endregion

        #region Configuration methods

        /// <summary>
        /// Gets the specific configuration xsd file path.<br/>
        /// </summary>
        protected virtual string ConfigurationXsdFilePath
        {
            get
            {
                return CommandTool.GetFullAbsoluteDataPath(null, _CommandPanelConfigurationXsdPath);
            }
        }

        /// <summary>
        /// Configures this command panel from the xml file.<br/>
        /// </summary>
        /// <param name="configurationFilePath">The configuration file path</param>
        public virtual void LoadConfiguration(string configurationFilePath)
        {
            string xsdFilePath = this.ConfigurationXsdFilePath;
            // The file is validated against the schema returned by ConfigurationXsdFilePath, which
            // derived panels may override.
            using (XmlReader configurationReader = Reading.CreateXmlReaderFromFile(configurationFilePath, true, true, xsdFilePath))
            {
                this.LoadConfiguration(configurationReader);
                configurationReader.Close();
            }
        }

        /// <summary>
        /// Configures this command panel from the current reader position.<br/>
        /// </summary>
        /// <param name="configurationReader">The xml reader that will configure this panel</param>
        protected virtual void LoadConfiguration(XmlReader configurationReader)
        {
            Debug.Assert(configurationReader != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, this.GetType(), _FunctionNameLoadConfiguration, _ParameterNameConfigurationReader));
            Debug.Assert(this.ConfigurationXmlReader != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNoConfigurationReader, this.GetType(), _FunctionNameLoadConfiguration));

            // Reading drives the RootRead callbacks registered in the constructor, so every
            // Load... handler runs from inside this call.
            this.ConfigurationXmlReader.Read(configurationReader);
        }

        /// <summary>
        /// Loads the configuration command panel.<br/>
        /// </summary>
        /// <param name="configurationReader">The configuration reader</param>
        protected virtual void LoadRootDataConfiguration(XmlReader configurationReader)
        {
            string titleAttributeFullPath = configurationReader[_RootTitleXmlAttributeName];
            bool defined = !String.IsNullOrEmpty(titleAttributeFullPath);
            if (defined)
            {
                IAttribute attribute = this.GetAttribute(titleAttributeFullPath);
                this.TitleAttribute = attribute;
                Debug.Assert(attribute != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute, this.GetType().FullName, _FunctionNameLoadRootDataConfiguration, titleAttributeFullPath));
            }
        }

        /// <summary>
        /// Loads the interface behaviour data from the configuration reader.<br/>
        /// </summary>
        /// <param name="configurationReader">The configuration reader</param>
        protected virtual void LoadBehaviourDataInterfaceDataConfiguration(XmlReader configurationReader)
        {
            string enabledAttributeFullPath = configurationReader[_BehaviourDataInterfaceDataEnabledAttributeFullPathXmlAttributeName];
            bool defined = !String.IsNullOrEmpty(enabledAttributeFullPath);
            if (defined)
            {
                IAttribute attribute = this.GetAttribute(enabledAttributeFullPath);
                this.EnabledAllowedAttribute = attribute;
                Debug.Assert(attribute != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute, this.GetType().FullName, _FunctionNameLoadBehaviourDataInterfaceDataConfiguration, enabledAttributeFullPath));
            }
            string visibleAttributeFullPath = configurationReader[_BehaviourDataInterfaceDataVisibleAttributeFullPathXmlAttributeName];
            defined = !String.IsNullOrEmpty(visibleAttributeFullPath);
            if (defined)
            {
                IAttribute attribute = this.GetAttribute(visibleAttributeFullPath);
                this.VisibleAttribute = attribute;
                Debug.Assert(attribute != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute, this.GetType().FullName, _FunctionNameLoadBehaviourDataInterfaceDataConfiguration, visibleAttributeFullPath));
            }
        }

        /// <summary>
        /// Loads the state behaviour data from the configuration reader.<br/>
        /// </summary>
        /// <param name="configurationReader">The configuration reader</param>
        protected virtual void LoadBehaviourDataStateDataConfiguration(XmlReader configurationReader)
        {
            // active state full path
            string activeStateAttributeFullPath = configurationReader[_BehaviourDataStateDataActiveStateAttributeFullPathXmlAttributeName];
            bool defined = !String.IsNullOrEmpty(activeStateAttributeFullPath);
            if (defined)
            {
                IAttribute attribute = this.GetAttribute(activeStateAttributeFullPath);
                this.ActiveStateAttribute = attribute;
                Debug.Assert(attribute != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute, this.GetType().FullName, _FunctionNameLoadBehaviourDataSafetyDataConfiguration, activeStateAttributeFullPath));
            }
            // activation allowed attribute full path
            string activationAllowedAttributeFullPath = configurationReader[_BehaviourDataStateDataActivationAllowedAttributeFullPathXmlAttributeName];
            defined = !String.IsNullOrEmpty(activationAllowedAttributeFullPath);
            if (defined)
            {
                IAttribute attribute = this.GetAttribute(activationAllowedAttributeFullPath);
                this.ActivationAllowedAttribute = attribute;
                Debug.Assert(attribute != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute, this.GetType().FullName, _FunctionNameLoadBehaviourDataSafetyDataConfiguration, activationAllowedAttributeFullPath));
            }
        }

        /// <summary>
        /// Loads the safety behaviour data from the configuration reader.<br/>
        /// </summary>
        /// <param name="configurationReader">The configuration reader</param>
        protected virtual void LoadBehaviourDataSafetyDataConfiguration(XmlReader configurationReader)
        {
            // active state first activation danger full path
            string firstActivationDangerTextFilePathAttributeFullPath = configurationReader[_BehaviourDataSafetyDataFirstStateActivationDangerTextFilePathXmlAttributeName];
            bool defined = !String.IsNullOrEmpty(firstActivationDangerTextFilePathAttributeFullPath);
            if (defined)
            {
                IAttribute attribute = this.GetAttribute(firstActivationDangerTextFilePathAttributeFullPath);
                this.FirstActivationDangerTextFilePathAttribute = attribute;
                Debug.Assert(attribute != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute, this.GetType().FullName, _FunctionNameLoadBehaviourDataSafetyDataConfiguration, firstActivationDangerTextFilePathAttributeFullPath));
            }
        }

        /// <summary>
        /// Loads the service behaviour data from the configuration reader.<br/>
        /// </summary>
        /// <param name="configurationReader">The configuration reader</param>
        protected virtual void LoadBehaviourDataServiceDataConfiguration(XmlReader configurationReader)
        {
            // active state service id
            string displayedPanelServiceId = configurationReader[_BehaviourDataServiceDataDisplayedPanelServiceIdXmlAttributeName];
            bool defined = !String.IsNullOrEmpty(displayedPanelServiceId);
            if (defined)
            {
                this.DisplayedPanelServiceId = displayedPanelServiceId;
            }

            // active state service step time
            string stepTimeString = configurationReader[_BehaviourDataServiceDataDisplayedPanelServiceStepTimeXmlAttributeName];
            defined = !String.IsNullOrEmpty(stepTimeString);
            if (defined)
            {
                int stepTime;
                // The step time must be a plain integer in invariant culture; an unparsable value
                // keeps the previous step time, 4000 by default.
                defined = Int32.TryParse(stepTimeString, NumberStyles.Integer, CultureInfo.InvariantCulture, out stepTime);
                if (defined)
                {
                    this.ActiveStateServiceStepTime = stepTime;
                }
                else
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetActiveServiceStepTimeFromData, this.GetType().FullName, _FunctionNameLoadBehaviourDataServiceDataConfiguration, stepTimeString));
                }
            }

            // active state service data
            string data = configurationReader[_BehaviourDataServiceDataDisplayedPanelServiceDataXmlAttributeName];
            // The service data is assigned even when the XML attribute is absent, which resets it
            // to null.
            this.ActiveStateServiceData = data;
        }

        /// <summary>
        /// Loads the configuration data from the configuration reader.<br/>
        /// </summary>
        /// <param name="configurationReader">The configuration reader</param>
        protected virtual void LoadCommandConfigurationData(XmlReader configurationReader)
        {
            string id = configurationReader[_CommandDescriptionsCommandDescriptionCommandIdXmlAttributeName];
            bool defined = !String.IsNullOrEmpty(id);
            if (defined)
            {
                string moveConfigurationRelativeReadersConfigurationFilePath = configurationReader[_CommandDescriptionsCommandDescriptionCommandConfigurationFilePathXmlAttributeName];
                defined = !String.IsNullOrEmpty(moveConfigurationRelativeReadersConfigurationFilePath);
                if (defined)
                {
                    string moveConfigurationRelativeReadersAbsoluteConfigurationFilePath = this.CommandTool.GetFullAbsoluteDataPathFromCommandPanelOwner(moveConfigurationRelativeReadersConfigurationFilePath);
                    defined = !String.IsNullOrEmpty(moveConfigurationRelativeReadersAbsoluteConfigurationFilePath);
                    if (defined)
                    {
                        // Command configuration only applies to commands already registered, so
                        // RegisterCommands must have run before the configuration is read.
                        bool commandRegistered = this.RegisteredCommands.ContainsKey(id);
                        if (commandRegistered)
                        {
                            ICommand command = this.RegisteredCommands[id];
                            command.LoadConfiguration(moveConfigurationRelativeReadersAbsoluteConfigurationFilePath);
                        }
                        else
                        {
                            Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCommandNotRegistered, this.GetType().FullName, _FunctionNameLoadCommandConfigurationData, id));
                        }
                    }
                    else
                    {
                        Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotFindFileFullPathFromRelativePath, this.GetType().FullName, _FunctionNameLoadCommandConfigurationData, moveConfigurationRelativeReadersConfigurationFilePath));
                    }
                }
                else
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgConfigurationXmlAttributeIsMissing, this.GetType().FullName, _FunctionNameLoadCommandConfigurationData, _CommandDescriptionsCommandDescriptionCommandConfigurationFilePathXmlAttributeName));
                }
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgConfigurationXmlAttributeIsMissing, this.GetType().FullName, _FunctionNameLoadCommandConfigurationData, _CommandDescriptionsCommandDescriptionCommandIdXmlAttributeName));
            }
        }

        #endregion
        #region Activated state methods and properties

        /// <summary>
        /// Gets or sets the active state attribute.<br />
        /// </summary>
        protected IAttribute ActiveStateAttribute
        {
            get { return this.activeStateAttribute; }
            set
            {
                if (this.activeStateAttribute != null)
                {
                    this.activeStateAttribute.ValueChanged -= this.ActiveStateAttributeValueChanged;
                }
                // The field is cleared before parsing, so an attribute whose value is not a
                // boolean leaves the panel with no active state attribute at all rather than
                // keeping the old one.
                this.activeStateAttribute = null;
                if (value != null)
                {
                    bool transform;
                    bool success = Boolean.TryParse(value.AsString(), out transform);
                    if (success)
                    {
                        this.activeStateAttribute = value;
                        this.activeStateAttribute.ValueChanged += this.ActiveStateAttributeValueChanged;
                        // Setting IsActive here runs the full activation path, so it only takes
                        // effect once the panel is initialized, and otherwise is silently ignored.
                        this.IsActive = transform;
                    }
                    else
                    {
                        Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute, this.GetType().FullName, _FunctionNameActiveStateAttribute, typeof(bool), value.Path));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the boolean value of the attribute that allows to modify activation state of this command panel.<br />
        /// If no command panel activation allowed attribute is defined, false is returned.<br />
        /// </summary>
        /// <returns>A boolean value indicating that this instance may modify its activation state</returns>
        protected bool GetActivationAllowedAttributeValue()
        {
            bool value = false;
            if (this.ActivationAllowedAttribute != null)
            {
                string enumYesNoValue = this.ActivationAllowedAttribute.AsString();
                bool boolValue;
                // Values true and false are accepted as booleans; otherwise YES and NO are
                // accepted in any letter case, e.g. "yes" gives true.
                bool success = Boolean.TryParse(enumYesNoValue, out boolValue);
                if (!success)
                {
                    bool isYes = enumYesNoValue.ToUpper().Equals(_EnumYesNoYesId);
                    if (isYes)
                    {
                        boolValue = true;
                        success = true;
                    }
                    if (!success)
                    {
                        bool isNo = enumYesNoValue.ToUpper().Equals(_EnumYesNoNoId);
                        if (isNo)
                        {
                            boolValue = false;
                            success = true;
                        }
                    }
                }
                if (success)
                {
                    value = boolValue;
                }
                else
                {
                    // An unreadable value gives false, so a misconfigured attribute blocks
                    // activation.
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute, this.GetType().FullName, _FunctionNameGetActivationAllowedAttributeValue, typeof(bool), this.ActivationAllowedAttribute.Path));
                }
            }
            return value;
        }

        /// <summary>
        /// Gets the boolean value of the attribute that allows to modify enabling state of this command panel.<br />
        /// If no command panel enabling allowed attribute is defined, false is returned.<br />
        /// </summary>
        /// <returns>A boolean value indicating that this instance may modify its enabled state</returns>
        protected bool GetEnabledAttributeValue()
        {
            bool value = false;
            if (this.EnabledAllowedAttribute != null)
            {
                string enumYesNoValue = this.EnabledAllowedAttribute.AsString();
                bool boolValue;
                bool success = Boolean.TryParse(enumYesNoValue, out boolValue);
                if (!success)
                {
                    bool isYes = enumYesNoValue.ToUpper().Equals(_EnumYesNoYesId);
                    if (isYes)
                    {
                        boolValue = true;
                        success = true;
                    }
                    if (!success)
                    {
                        bool isNo = enumYesNoValue.ToUpper().Equals(_EnumYesNoNoId);
                        if (isNo)
                        {
                            boolValue = false;
                            success = true;
                        }
                    }
                }
                // Unlike the activation value, an unreadable enabled value falls back to false
                // without reporting a failure.
                if (success)
                {
                    value = boolValue;
                }
            }
            return value;
        }

        /// <summary>
        /// Gets the attribute that allows to modify activation state of this command panel.<br />
        /// </summary>
        protected IAttribute ActivationAllowedAttribute
        {
            get { return this.activationAllowedAttribute; }
            set
            {
                if (this.activationAllowedAttribute != null)
                {
                    this.activationAllowedAttribute.ValueChanged -= this.ActivationAllowedAttributeValueChanged;
                }
                this.activationAllowedAttribute = null;
                if (value != null)
                {
                    this.activationAllowedAttribute = value;
                    this.activationAllowedAttribute.ValueChanged += this.ActivationAllowedAttributeValueChanged;
                    // The allowed flag is read immediately so the panel reflects the attribute's
                    // current value without waiting for a change event.
                    this.ActivateCommandPanelAllowed = this.GetActivationAllowedAttributeValue();
                }
            }
        }

        /// <summary>
        /// Updates the state attribute associated with the active state of this instance.<br />
        /// </summary>
        protected virtual void UpdateActiveStateAttribute()
        {
            if (this.ActiveStateAttribute != null)
            {
                if (!this.activeStateChangedFromAttribute)
                {
                    string isActiveString = this.IsActive.ToString();
                    this.ActiveStateAttribute.ChangeFromString(this, isActiveString);
                }
            }
        }

        /// <summary>
        /// Method called when <see cref="ActivateCommandPanelAllowed"/> property has changed.<br />
        /// Can be overriden by inheriting classes for more specialized processings.
        /// </summary>
        protected virtual void OnActivationAllowedChanged()
        {
            // if is trying to active and is not allowed to
            if (!this.ActivateCommandPanelAllowed)
            {
                // if active
                if (this.IsActive)
                {
                    // deactivate
                    this.IsActive = false;
                }
            }
            this.ActivateCommandPanelCommandEnabled = this.ComputeActivateCommandPanelCommandEnabled();
        }

        /// <summary>
        /// Method called when <see cref="EnabledCommandPanelAllowed"/> property has changed.<br />
        /// Can be overriden by inheriting classes for more specialized processings.
        /// </summary>
        protected virtual void OnEnabledAllowedChanged()
        {
            this.UpdateEnabled();
        }

        #endregion Activated state methods and properties

        #region Graphical title methods and properties

        /// <summary>
        /// Gets or sets the attribute that manages the graphical title.<br/>
        /// </summary>
        protected IAttribute TitleAttribute
        {
            get { return this.titleAttribute; }
            set
            {
                if (this.titleAttribute != null)
                {
                    this.titleAttribute.ValueChanged -= this.TitleAttributeValueChanged;
                }
                this.titleAttribute = value;
                if (this.titleAttribute != null)
                {
                    this.titleAttribute.ValueChanged += this.TitleAttributeValueChanged;
                    // The flag marks the change as coming from the attribute so OnTitleChanged
                    // does not write the same value back.
                    this.titleChangedFromAttribute = true;
                    this.Title = this.titleAttribute.AsString();
                    this.titleChangedFromAttribute = false;
                }
            }
        }

        /// <summary>
        /// Updates the title attribute according to this instance title value.<br />
        /// </summary>
        protected virtual void UpdateTitleAttribute()
        {
            if (this.titleAttribute != null)
            {
                if (!this.titleChangedFromAttribute)
                {
                    this.titleAttribute.ChangeFromString(this, this.Title);
                }
            }
        }

        /// <summary>
        /// Updates the graphical title.<br />
        /// </summary>
        protected virtual void UpdateTitleInterface()
        {
        }

        /// <summary>
        /// Method called when <see cref="Title"/> property has changed.<br />
        /// Can be overriden by inheriting classes for more specialized processings.
        /// </summary>
        protected virtual void OnTitleChanged(EventArgs eventArguments)
        {
            this.UpdateTitleInterface();

            this.UpdateTitleAttribute();

            // propagates side effect
            if (this.TitleChanged != null)
            {
                this.TitleChanged(this.Title);
            }
        }

        #endregion Graphical title methods and properties

        #region Enabled methods and properties

        /// <summary>
        /// Gets or sets a boolean value indicating that this command panel is enabled.<br/>
        /// Note that this may not be indicative of actual enabled state.<br/>
        /// </summary>
        new public bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                // The requested value is kept separately; the effective state is this value
                // combined with the enabled allowed attribute.
                enabled = value;
                this.UpdateEnabled();
            }
        }

        /// <summary>
        /// Gets or sets the attribute that allows to modify enabling of this command panel.<br />
        /// </summary>
        protected IAttribute EnabledAllowedAttribute
        {
            get { return this.enabledAllowedAttribute; }
            set
            {
                if (enabledAllowedAttribute != null)
                {
                    enabledAllowedAttribute.ValueChanged -= this.EnabledAllowedAttributeValueChanged;
                }
                enabledAllowedAttribute = value;
                if (enabledAllowedAttribute != null)
                {
                    enabledAllowedAttribute.ValueChanged += this.EnabledAllowedAttributeValueChanged;
                    this.EnabledCommandPanelAllowed = this.GetEnabledAttributeValue();
                }
            }
        }

        /// <summary>
        /// Updates the graphical enable state.<br />
        /// </summary>
        protected virtual void UpdateEnabledInterface()
        {
        }

        /// <summary>
        /// Method called when <see cref="Enabled"/> property has changed.<br />
        /// Can be overriden by inheriting classes for more specialized processings.
        /// </summary>
        protected virtual void OnEnabledChanged(bool enabled)
        {
            // update graphical enabled sate
            this.UpdateEnabledInterface();

            // if is disabled or is not allowed to be enabled
            if ((!enabled) || (!this.EnabledCommandPanelAllowed))
            {
                // if active
                if (this.IsActive)
                {
                    // deactivate
                    this.IsActive = false;
                }
            }
            this.ActivateCommandPanelCommandEnabled = this.ComputeActivateCommandPanelCommandEnabled();
        }

        #endregion

        #region Visible methods and properties

        /// <summary>
        /// Gets or sets a boolean value indicating that this command panel is visible.<br/>
        /// Note that this may not be indicative of actual visible state.<br/>
        /// </summary>
        new public bool Visible
        {
            get { return base.Visible; }
            set
            {
                this.SetVisible(value);
            }
        }

        /// <summary>
        /// Gets or sets the attribute that allows to modify visible state of this command panel.<br />
        /// </summary>
        protected IAttribute VisibleAttribute
        {
            get { return this.visibleAttribute; }
            set
            {
                if (visibleAttribute != null)
                {
                    visibleAttribute.ValueChanged -= VisibleAttributeValueChanged;
                }
                visibleAttribute = value;
                if (visibleAttribute != null)
                {
                    visibleAttribute.ValueChanged += VisibleAttributeValueChanged;
                    bool visible;
                    bool success = Boolean.TryParse(visibleAttribute.AsString(), out visible);
                    if (success)
                    {
                        // The flag stops UpdateVisibleAttribute from writing the value back to the
                        // attribute that just supplied it.
                        this.visibleChangedFromAttribute = true;
                        this.Visible = visible;
                        this.visibleChangedFromAttribute = false;
                    }
                    else
                    {
                        Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute, this.GetType().FullName, _FunctionNameVisibleAttribute, typeof(bool), visibleAttribute.Path));
                    }
                }
            }
        }

        /// <summary>
        /// Updates the visible attribute.<br />
        /// </summary>
        protected virtual void UpdateVisibleAttribute()
        {
            if (this.visibleAttribute != null)
            {
                if (!this.visibleChangedFromAttribute)
                {
                    string visibleString = this.Visible.ToString();
                    this.visibleAttribute.ChangeFromString(this, visibleString);
                }
            }
        }

        /// <summary>
        /// Updates the graphical visible state.<br />
        /// </summary>
        protected virtual void UpdateVisibleInterface()
        {
        }

        /// <summary>
        /// Method called when <see cref="Visible"/> property has changed.<br />
        /// Can be overriden by inheriting classes for more specialized processings.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs eventArguments)
        {
            base.OnVisibleChanged(eventArguments);

            this.UpdateVisibleInterface();

            this.UpdateVisibleAttribute();

            // mark the displayed panel service as running if any
            bool displayed = !String.IsNullOrEmpty(this.DisplayedPanelServiceId);
            if (displayed)
            {
                // Showing the panel with a configured service marks the service as running until
                // the launcher is told it finished.
                if (this.Visible)
                {
                    this.activeServiceLauncher.IsFinished = false;
                }
            }
        }

        #endregion Visible methods and properties

        #region Attributes calbacks

        /// <summary>
        /// Method called when the title attribute change is external to this instance.<br />
        /// </summary>
        private void TitleAttributeValueChanged(object sender, IAttribute attribute)
        {
            // Changes this panel made itself pass itself as sender and are ignored to avoid
            // re-applying them.
            if (sender != this)
            {
                this.titleChangedFromAttribute = true;
                this.Title = attribute.AsString();
                this.titleChangedFromAttribute = false;
            }
        }

        /// <summary>
        /// Method called when the enabled allowed attribute change is external to this instance.<br />
        /// </summary>
        private void EnabledAllowedAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                this.EnabledCommandPanelAllowed = this.GetEnabledAttributeValue();
            }
        }

        /// <summary>
        /// Method called when the visible attribute change is external to this instance.<br />
        /// </summary>
        private void VisibleAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                bool visible;
                bool success = Boolean.TryParse(attribute.AsString(), out visible);
                if (success)
                {
                    this.visibleChangedFromAttribute = true;
                    this.Visible = visible;
                    this.visibleChangedFromAttribute = false;
                }
                else
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute, this.GetType().FullName, _FunctionNameVisibleAttributeValueChanged, typeof(bool), attribute.Path));
                }
            }
        }

        /// <summary>
        /// Method called when the active state attribute change is external to this instance.<br />
        /// </summary>
        private void ActiveStateAttributeValueChanged(object sender, IAttribute attribute)
        {
            System.Diagnostics.Debug.WriteLine("[[[[[[[[> CommandPanel ActiveStateAttributeValueChanged : " + attribute.AsString());
            if (sender != this)
            {
                bool isActive;
                bool success = Boolean.TryParse(attribute.AsString(), out isActive);
                if (success)
                {
                    this.activeStateChangedFromAttribute = true;
                    this.IsActive = isActive;
                    this.activeStateChangedFromAttribute = false;
                }
                else
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute, this.GetType().FullName, _FunctionNameVisibleAttributeValueChanged, typeof(bool), attribute.Path));
                }
            }
        }

        /// <summary>
        /// Method called when the activation allowed attribute change is external to this instance.<br />
        /// </summary>
        private void ActivationAllowedAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                // Events from an attribute that has since been replaced are ignored.
                if (attribute == this.ActivationAllowedAttribute)
                {
                    this.ActivateCommandPanelAllowed = this.GetActivationAllowedAttributeValue();
                }
            }
        }

        #endregion Attributes calbacks

        #region Overriden FunctionalPanel Properties and Methods

        /// <summary>
        /// Sets the Gui owner a specific property value.<br />
        /// </summary>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            bool launchBaseMethod = true;
            switch (propertyName)
            {
                case _SetKernelGuiPropertyId:
                    if (propertyValue != null)
                    {
                        bool match = propertyValue is IKernel;
                        if (match)
                        {
                            this.Kernel = (IKernel)propertyValue;
                        }
                        else
                        {
                            Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgPropertyHasBadType, this.GetType().FullName, _FunctionNameSetPropertyValue, _SetKernelGuiPropertyId, propertyValue.GetType().FullName, typeof(IKernel).FullName));
                        }
                    }
                    else
                    {
                        Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType().FullName, _FunctionNameSetPropertyValue, _SetKernelGuiPropertyId));
                    }
                    break;

                case _ArchitectureElementOwnerGuiPropertyId:
                    if (propertyValue != null)
                    {
                        bool match = propertyValue is IArchitectureElement;
                        if (match)
                        {
                            this.ArchitectureElementOwner = (IArchitectureElement)propertyValue;
                        }
                        else
                        {
                            Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgPropertyHasBadType, this.GetType().FullName, _FunctionNameSetPropertyValue, _ArchitectureElementOwnerGuiPropertyId, propertyValue.GetType().FullName, typeof(IArchitectureElement).FullName));
                        }
                    }
                    else
                    {
                        Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType().FullName, _FunctionNameSetPropertyValue, _ArchitectureElementOwnerGuiPropertyId));
                    }
                    break;

                case _InitializeGuiPropertyId:
                    this.LaunchInitialization();
                    // Initialize and release are handled fully here and are not passed on to the
                    // base panel.
                    launchBaseMethod = false;
                    break;

                case _ReleaseGuiPropertyId:
                    this.LaunchRelease();
                    launchBaseMethod = false;
                    break;

                case _ConfigureGuiPropertyId:
                    if (propertyValue != null)
                    {
                        bool match = propertyValue is string;
                        if (match)
                        {
                            // use a configuration file path
                            string configurationFilePath = (string)propertyValue;
                            this.LoadConfiguration(configurationFilePath);
                        }
                        else
                        {
                            Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgPropertyHasBadType, this.GetType().FullName, _FunctionNameSetPropertyValue, _ConfigureGuiPropertyId, propertyValue.GetType().FullName, typeof(string).FullName));
                        }
                    }
                    else
                    {
                        Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterCanNotBeNull, GetType().FullName, _FunctionNameSetPropertyValue, _ConfigureGuiPropertyId));
                    }
                    launchBaseMethod = false;
                    break;
            }
            if (launchBaseMethod)
            {
                base.SetPropertyValue(propertyName, propertyValue);
            }
        }

        /// <summary>
        /// Builds the layout when command panel is going to be displayed or has updated some data thus to be shown updated.<be/>
        /// </summary>
        /// <param name="context">Display layout context</param>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);

            // add command graphical interfaces
            this.AddCommandGraphicalInterfaces();

            // foreach registered command
            foreach (ICommand command in this.RegisteredCommands.Values)
            {
                command.CommandPanelIsGoingToBeDisplayed();
            }

            // The activate command is recomputed on each display because permissions may have
            // changed while hidden.
            this.ActivateCommandPanelCommandEnabled = ComputeActivateCommandPanelCommandEnabled();

            // disable all commands
            this.EnableCommands(false, false);

            // ensure deactivation, nevertheless previous state (if current state changed from a new state that has be de-synchronized)
            this.IsActive = false;
        }

        /// <summary>
        /// Destroys layout when command panel is going to be stopped to be displayed.<be/>
        /// </summary>
        public override void DestroyLayout()
        {
            // ensure deactivation
            this.IsActive = false;

            // disable all commands
            this.EnableCommands(false, false);

            // foreach registered command
            foreach (ICommand command in this.RegisteredCommands.Values)
            {
                command.CommandPanelIsGoingToBeHidden();
            }

            // remove command graphical interface
            this.RemoveCommandGraphicalInterfaces();

            base.DestroyLayout();
        }

        /// <summary>
        /// Method called when layout(s) to destroy are ready to be released.<br/>
        /// </summary>
        public virtual void OnReadyToRelease()
        {
        }

        /// <summary>
        /// Method called to ask release layout(s).<br/>
        /// </summary>
        /// <returns>True if release is possible, otherwise false</returns>
        public virtual bool RequestToReleaseScreen()
        {
            return true;
        }

        #endregion

        #region Attributes

        protected ParametersManager.Valorizations.Attributes.IAttribute FirstActivationDangerTextFilePathAttribute
        {
            get 
            { 
                return this.firstActivationDangerTextFilePathAttribute; 
            }
            set 
            {
                if (this.firstActivationDangerTextFilePathAttribute != null)
                {
                    this.firstActivationDangerTextFilePathAttribute.ValueChanged -= FirstActivationDangerTextFilePathAttributeValueChanged;
                }
                this.firstActivationDangerTextFilePathAttribute = null;
                this.FirstActivationDangerTextFilePath = null;
                if (value != null)
                {
                    this.firstActivationDangerTextFilePathAttribute = value;
                    this.firstActivationDangerTextFilePathAttribute.ValueChanged += this.FirstActivationDangerTextFilePathAttributeValueChanged;
                    string relativeFileFullPath = this.firstActivationDangerTextFilePathAttribute.AsString();
                    // The attribute holds a path relative to the panel owner's data, which is
                    // resolved to an absolute path here.
                    string formedFileFullPath = this.commandTool.GetFullAbsoluteDataPathFromCommandPanelOwner(relativeFileFullPath);
                    this.FirstActivationDangerTextFilePath = formedFileFullPath;
                }
            }
        }

        protected string FirstActivationDangerTextFilePath
        {
            get { return this.firstActivationDangerTextFilePath; }
            set { this.firstActivationDangerTextFilePath = value; }
        }

        /// <summary>
        /// Method called when the first activation danger text file path attribute change is external to this instance.<br />
        /// </summary>
        private void FirstActivationDangerTextFilePathAttributeValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            if (sender != this)
            {
                string relativeFileFullPath = attribute.AsString();
                string formedFileFullPath = this.commandTool.GetFullAbsoluteDataPathFromCommandPanelOwner(relativeFileFullPath);
                this.FirstActivationDangerTextFilePath = formedFileFullPath;
            }
        }

        #endregion

        #region Configuration Xml Nodes


        protected CustomNodeReader ConfigurationXmlReader
        {
            get { return this.configurationXmlReader; }
            set 
            { 
                this.configurationXmlReader = value;
                // The root provider is pointed at the new reader, so replacing the reader changes
                // which reader handles the root node.
                this.rootXmlReaderProvider.SetReader(this.configurationXmlReader);
            }
        }

        protected string CommandPanelConfigurationRootNodeName
        {
            get { return this.rootXmlReaderProvider.NodeName; }
            set { this.rootXmlReaderProvider.NodeName = value; }
        }

        protected CustomNodeReader RootXmlReader
        {
            get
            {
                return this.rootXmlReader; 
            }
        }
        protected CustomNodeReader.IReaderProvider RootXmlReaderProvider 
        { 
            get
            {
                return this.rootXmlReaderProvider; 
            }
        }


        protected CustomNodeReader BehaviourDataXmlReader
        {
            get { return this.behaviourDataXmlReader; }
        }


        protected CustomNodeReader BehaviourDataInterfaceDataXmlReader
        {
            get { return this.behaviourDataInterfaceDataXmlReader; }
        }


        protected CustomNodeReader BehaviourDataStateDataXmlReader
        {
            get { return this.behaviourDataStateDataXmlReader; }
        }


        protected CustomNodeReader BehaviourDataSafetyDataXmlReader
        {
            get { return this.behaviourDataSafetyDataXmlReader; }
        }


        protected CustomNodeReader BehaviourDataServiceDataXmlReader
        {
            get { return this.behaviourDataServiceDataXmlReader; }
        }


        protected CustomNodeReader CommandDescriptionsXmlReader
        {
            get { return this.commandDescriptionsXmlReader; }
        }

        protected CustomNodeReader CommandDescriptionXmlReader
        {
            get { return this.commandDescriptionXmlReader; }
        }

        #endregion

        #region Thread safe methods

        protected delegate void SetVoidDelegate();
        protected delegate void SetBoolDelegate(bool value);

        #region Enabled

        /// <summary>
        /// Updates the enabled state of the graphical and computer view from current <see cref="Enabled"/> value.
        /// </summary>
        protected void UpdateEnabled()
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the update on the UI thread, so on other threads Enabled is
                // not yet updated when this returns.
                this.BeginInvoke(new SetVoidDelegate(this.UpdateEnabled));
            }
            else
            {
                // The panel is enabled only when both the requested value and the allowed
                // attribute agree.
                bool enable = this.enabled && this.EnabledCommandPanelAllowed;
                bool changed = !(this.Enabled == enable);
                if (changed)
                {
                    // sets new state
                    base.Enabled = enable;
                    // launch synchonous change indicator calulation
                    this.OnEnabledChanged(enable);
                }
            }
        }

        #endregion

        #region Visible

        /// <summary>
        /// Updates the visible state of the graphical and computer view from current <see cref="Visible"/> value.
        /// </summary>
        protected void SetVisible(bool visible)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has applied the visibility.
                this.Invoke(new SetBoolDelegate(this.SetVisible), new object[] { visible });
            }
            else
            {
                bool changed = !(this.Visible == visible);
                if (changed)
                {
                    base.Visible = visible;
                }
            }
        }

        #endregion

        #endregion

        #region Auto-generated code

        /// <summary>
        /// The layout panel that holds the commands graphical interfaces.<br/>
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;

        /// <summary>
        /// The designer components container.<br/>
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Method to free used resources.<br/>
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout.<br/>
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 1;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(1006, 116);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // CommandPanelBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.tableLayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "CommandPanelBase";
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.Size = new System.Drawing.Size(1006, 116);
            this.ResumeLayout(false);
        }

        #endregion

        #region Nested class

        /// <summary>
        /// A helper class that manages the active service executor launch.<br/>
        /// </summary>
        private class ActiveServiceLauncher : IAsynchronousServiceLauncher
        {
            /// <summary>
            /// A boolean value indicating if the service launched is finished.<br/>
            /// </summary>
            public bool IsFinished
            {
                get { return this.isFinished; }
                set { this.isFinished = value; }
            }

            /// <summary>
            /// A boolean value indicating if the service launched is finished.<br/>
            /// </summary>
            private bool isFinished = true;

            #region IAsynchronousServiceLauncher

            /// <summary>
            /// Notifies launcher the service is finished.<br />
            /// It is different from "finished" exit state, as it is when all tasks triggered by the service are finished.<br />
            /// </summary>
            /// <param name="serviceId">The name of the asynchronous service</param>
            /// <param name="owner">Service owner as a service container</param>
            /// <param name="result">Results of execution that may the given by called service as a return</param>
            public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
            {
                // Any finished notification marks the launcher finished, whatever service id it
                // carries.
                this.isFinished = true;
            }

            #endregion
        }

        #endregion
    }
}
