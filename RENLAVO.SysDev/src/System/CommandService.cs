/*
 * Runs a device's command protocol as a state machine stepped by an asynchronous service loop.
 * Nineteen data components are shared under string ids with robot services that the kernel's
 * services manager runs by id. BeforeRun must come first: it initializes the components, builds
 * the command tool dictionary, sets the wait time, loads any XML configuration and subscribes to
 * connected-state changes. Each DoOneStep resolves pending requests for the current state by fixed
 * priority, marks them executed or error, may change state, then runs the background service.
 * AfterRun raises the quit flag and steps back to Initialized or Inactive before releasing the
 * components.
 */
namespace RENLAVO.SysDev.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Globalization;
    using global::System.Xml;

    using DeviceView.CommandPanel.Commands.Generic.Component;
    using DeviceView.CommandPanel.Panels.Generic;

    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;

    using RENLAVO.SysDev.Architecture;

    using Tools.Xml;

    #region CommandService Definition

    /// <summary>
    /// Class designed to implement a command service of a device.
    /// - Componets are used to implement command protocol with data model accessed through fields or accessors.
    /// - Command tree can be specified either explicitely or implictely.
    /// - Command action management is specialized the sense that actions are automatically achieved accordinly to
    /// mutual exclusion between actions.
    /// - Communication managment is specialized the sense that communication between command elements and
    /// communication high level functions are manage by means of two robot services.
    /// - Commands waiting is specialized the sense that commands return immediatly whereas the reaction of
    ///  the communication function can take a more or less long time.
    ///  This strategy is necessary to let the command panels have access on a command service (GUI Lock operation in userinterface thread).
    ///  This strategy is necessary in order that the re-transmission in the communication service manages the device not responding
    /// (no System time-out once the communication function is called).
    /// Remarks :
    /// - robot services used to manage communications :
    ///    - command background service : background command of the device that have to be operated when no action is performed by the upper level
    ///    - command synchro service : command service to be performed when an action is performed by the upper level
    /// - The communication service can also be visible from other services.
    /// </summary>
    [DefaultServiceAttribute(false)]
    public class CommandService :
        AsynchronousServiceLoop
    {
        #region Command Service enumerations

        /// <summary>
        /// State identifier used during execution for information.
        /// </summary>
        public enum CommandStateIds
        {
            /// <summary>
            /// Start state, and the state DoOneStep falls back to from Inactive when the SoMove
            /// connected mode flag is false; it handles no requests and only waits for that flag to
            /// become true. AfterRun's shutdown loop accepts it as a resting state.
            /// </summary>
            Initialized,
            /// <summary>
            /// Control enabled but device not connected: DoOneStep keeps the stop flag true, serves
            /// a pending connect request, and answers run, reset, forward/reverse and value
            /// requests with error. Reached from Initialized, after a disconnect, or when the local
            /// forced flag is set in Active.
            /// </summary>
            Inactive,
            /// <summary>
            /// Connected and not running: reached after a successful connect, and from Running
            /// after a stop, a reset, a forced stop, or a stop made for a disconnect request or
            /// quit. Disconnection is marked allowed on every step here.
            /// </summary>
            Active,
            /// <summary>
            /// Entered only from Active after DoRun succeeds; disconnection is marked not allowed
            /// for as long as the machine stays here.
            /// </summary>
            Running,
        }

        /// <summary>
        /// Enumeration indicating service argument identifier for execution runtime purpose
        /// </summary>
        public enum ServiceArgumentIds
        {
            /// <summary>
            /// Index of the wait time in the BeforeRun arguments; the number of values in this
            /// enumeration is also the argument count BeforeRun asserts, so adding a value here
            /// means callers must pass one more argument.
            /// </summary>
            WaitTime
        }

        #endregion

        #region Command Service fields

        /// <summary>
        /// Service identifier handed to the AsynchronousServiceLoop base constructor.
        /// </summary>
        public const string _ServiceId = "CommandSynchroService";

        /// <summary>
        /// Current state of the machine; written only by DoOneStep and read by AfterRun, which
        /// keeps stepping until it is Initialized or Inactive. It is not reset in BeforeRun, so a
        /// restarted loop resumes from the state the previous run ended in, which AfterRun leaves
        /// as Initialized or Inactive.
        /// </summary>
        private CommandService.CommandStateIds commandState = CommandService.CommandStateIds.Initialized;

        /// <summary>
        /// Command tool in use during a run, null until BeforeRun assigns it; every Execute*Service
        /// method passes its CommandData dictionary to the robot services, so those methods require
        /// BeforeRun to have run first, and ConfigurationXsdFilePath returns null while it is
        /// unset.
        /// </summary>
        private ICommandTool commandTool = null;
        /// <summary>
        /// Single tool instance kept for the lifetime of the service; BeforeRun gives it the
        /// kernel, the owner and a fresh dictionary on every run, so entries from an earlier run
        /// are dropped.
        /// </summary>
        private readonly DefaultCommandTool defaultCommandTool = new DefaultCommandTool();

        /// <summary>
        /// Set by AfterRun and cleared by BeforeRun; while it is true, the Active and Running
        /// branches of DoOneStep take the disconnect or stop path even without a pending request or
        /// command flag, and treat a failed service call as done.
        /// </summary>
        protected bool wantQuit = false;
        /// <summary>
        /// Function names inserted as the second placeholder of the error message formats below.
        /// </summary>
        protected const string _FunctionNameBeforeRun = "BeforeRun";
        protected const string _FunctionNameDoOneStep = "DoOneStep";
        protected const string _FunctionNameCheckServiceExecutionResult = "CheckServiceExecutionResult";
        private const string _FunctionNameLoadConfiguration = "LoadConfiguration";

        /// <summary>
        /// Parameter name reported when LoadConfiguration receives a null reader.
        /// </summary>
        private const string _ParameterNameConfigurationReader = "configurationReader";

        /// <summary>
        /// Kernel taken from the owning DeviceBrick in the constructor; it is given to every data
        /// component, supplies the files manager for configuration loading, and provides the
        /// services manager that runs the robot services and receives error notifications.
        /// </summary>
        private IKernel kernel = null;

        /// <summary>
        /// Composite format strings: {0} is the type name, {1} the function name, and the remaining
        /// placeholders carry argument counts, offending data, service ids or type names as each
        /// call supplies them.
        /// </summary>
        private const string _ErrorMsgBadArgumentsCountForFunction = "{0}-{1} : Bad arguments count : found {2} and should be {3}.";
        private const string _ErrorMsgCanNotGetWaitTime = "{0}-{1} : can not get the wait time, default value \"{2}\" is used.";
        private const string _ErrorMsgCanNotGetWaitTimeFromData = "{0}-{1} : can not get the wait time from the data \"{2}\", default value \"{3}\" is used.";
        private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";
        private const string _ErrorMsgNoConfigurationReader = "{0}-{1} : no configuration reader has been provided. Use \"ConfigurationXmlReader\" accessor to provide one.";
        private const string _ErrorMsgNoCommandTool = "{0}-{1} : no command tool has been provided.";
        private const string _ErrorMsgNoNoServiceReturnedData = "{0}-{1} : service \"{2}\" has no return data.";
        private const string _ErrorMsgCanNotEvaluateServiceExecutionResult = "{0}-{1} : can not evaluate service \"{2}\" execution result : type \"{3}\" is expected, type \"{4}\" has been found.";

        /// <summary>
        /// Wait time passed to ChangeWaitTime when BeforeRun receives a null wait-time argument.
        /// </summary>
        private const int _DefaultWaitTime = 500;

        #endregion

        #region Command Service Data Components fields

        /// <summary>
        /// Read as a boolean through DataComponentBase&lt;bool&gt;; it gates the whole machine:
        /// true moves Initialized to Inactive, false moves Inactive back to Initialized.
        /// </summary>
        private readonly EnumYesNoDataComponentDefault soMoveConnectedModeDataComponent;
        /// <summary>
        /// Request-state component for connect and disconnect: DoOneStep acts only when it holds
        /// pending (1) and then writes executed (2) or error (-1) after checking the connect and
        /// disconnect command flags. The other request components follow the same pattern.
        /// </summary>
        private readonly IntegerDataComponentDefault connectDisconnectRequestDataComponent;

        /// <summary>
        /// Command flags that tell which of connect or disconnect is wanted when the request is
        /// pending; DoConnect also writes the connect flag true, and the connect component is kept
        /// activated whatever the connected state.
        /// </summary>
        private readonly BoolDataComponentDefault connectCommandDataComponent;
        /// <summary>
        /// Written true on each Active step and false in Running and right after a successful run,
        /// so it tracks whether disconnecting is currently permitted; DoOneStep reads it only to
        /// skip a redundant write.
        /// </summary>
        private readonly BoolDataComponentDefault disconnectCommandAllowedDataComponent;
        private readonly BoolDataComponentDefault disconnectCommandDataComponent;
        /// <summary>
        /// Mirrored pair of connection state flags: DoConnect sets connected true and not-connected
        /// false, DoDisconnect the reverse, each only when its robot service succeeds.
        /// ConnectedStateChangedHandler listens to the connected flag.
        /// </summary>
        private readonly BoolDataComponentDefault connectedStateDataComponent;
        private readonly BoolDataComponentDefault notConnectedStateDataComponent;

        /// <summary>
        /// Request-state component for run and stop, resolved by the run and stop command flags
        /// that follow; the stop flag is also written true on every Inactive step where it reads
        /// false.
        /// </summary>
        private readonly IntegerDataComponentDefault runStopRequestDataComponent;
        private readonly BoolDataComponentDefault runCommandDataComponent;
        private readonly BoolDataComponentDefault stopCommandDataComponent;

        /// <summary>
        /// Request-state component for a direction change; the forward flag selects DoForward, a
        /// false forward flag DoReverse.
        /// </summary>
        private readonly IntegerDataComponentDefault forwardReverseRequestDataComponent;
        private readonly BoolDataComponentDefault forwardCommandDataComponent;
        private readonly BoolDataComponentDefault reverseCommandDataComponent;

        /// <summary>
        /// Request-state component for a commanded value; DoOneStep calls DoValue without reading
        /// the value component, which reaches the robot service only through the command tool
        /// dictionary.
        /// </summary>
        private readonly IntegerDataComponentDefault commandValueRequestDataComponent;
        /// <summary>
        /// Value component held as an unsigned 16-bit number, so it ranges from 0 to 65535.
        /// </summary>
        private readonly UnsignedShortDataComponentDefault commandValueDataComponent;

        /// <summary>
        /// Request-state component and flag for reset; a reset succeeding in Running moves the
        /// machine back to Active.
        /// </summary>
        private readonly IntegerDataComponentDefault resetRequestDataComponent;
        private readonly BoolDataComponentDefault resetCommandDataComponent;

        /// <summary>
        /// Local stop input, read only in Running, where it counts as a forced condition alongside
        /// the local forced flag.
        /// </summary>
        private readonly BoolDataComponentDefault localStopDataComponent;

        /// <summary>
        /// Local forced input, read in Active and Running; while it is true, pending requests in
        /// those states are answered with error and the step ends with a forced disconnect (Active)
        /// or a forced stop (Running).
        /// </summary>
        private readonly BoolDataComponentDefault localForcedDataComponent;

        /// <summary>
        /// Holds all nineteen components under their ids so BeforeRun, AfterRun and
        /// ConnectedStateChangedHandler can initialize, enable, activate and release them together.
        /// </summary>
        private readonly ComponentManager componentManager = new ComponentManager();

        #endregion

        #region Command Service Data Components ids

        /// <summary>
        /// Public component ids, used as keys both in the component manager and in the command
        /// tool's CommandData dictionary that is passed to every robot service.
        /// </summary>
        public const string _SoMoveConnectedModeComponentId = "SoMoveConnectedModeComponent";
        public const string _ConnectDisconnectRequestComponentId = "ConnectDisconnectRequestComponent";

        public const string _ConnectCommandComponentId = "ConnectCommandComponent";
        public const string _DisconnectCommandAllowedComponentId = "DisconnectCommandAllowedComponent";
        public const string _DisconnectCommandComponentId = "DisconnectCommandComponent";
        public const string _ConnectedStateComponentId = "ConnectedStateComponent";
        public const string _NotConnectedStateComponentId = "NotConnectedStateComponent";

        public const string _RunStopRequestComponentId = "RunStopRequestComponent";
        public const string _RunCommandComponentId = "RunCommandComponent";
        public const string _StopCommandComponentId = "StopCommandComponent";

        public const string _ForwardReverseRequestComponentId = "ForwardReverseRequestComponent";
        public const string _ForwardCommandComponentId = "ForwardCommandComponent";
        public const string _ReverseCommandComponentId = "ReverseCommandComponent";

        public const string _CommandValueRequestComponentId = "CommandValueRequestComponent";
        public const string _CommandValueDataComponentId = "CommandValueComponent";

        public const string _ResetRequestComponentId = "ResetRequestComponent";
        public const string _ResetCommandComponentId = "ResetCommandComponent";

        public const string _LocalStopComponentId = "LocalStopComponent";
        public const string _LocalForcedComponentId = "LocalForcedComponent";

        #endregion

        #region Command Service Command request and error values

        /// <summary>
        /// Values of the request-state components: DoOneStep acts only on pending and replaces it
        /// with executed or error. In a few branches a pending request is left untouched and is
        /// seen again on the next step.
        /// </summary>
        protected const int _CommandRequestStateError = -1;
        protected const int _CommandRequestStatePending = 1;
        protected const int _CommandRequestStateExecuted = 2;
        protected const int _CommandRequestStateNull = 0;

        #endregion

        #region Command Service Xml reader fields

        private const int _ServiceExecutionResultIndex = 0;

        // Robot service Ids

        private const string _CommandBackgroundServiceId = "CommandBackgroundService";
        /// <summary>
        /// Ids of the robot services run through the kernel's services manager; each
        /// Execute*Service method uses one of them, and the background service id is used once per
        /// DoOneStep.
        /// </summary>
        private const string _ConnectCommandServiceId = "ConnectCommandService";
        private const string _DisconnectCommandServiceId = "DisconnectCommandService";
        private const string _RunCommandServiceId = "RunCommandService";
        private const string _StopCommandServiceId = "StopCommandService";
        private const string _ForwardCommandServiceId = "ForwardCommandService";
        private const string _ReverseCommandServiceId = "ReverseCommandService";
        private const string _ResetCommandServiceId = "ResetCommandService";
        private const string _CommandValueServiceId = "CommandValueService";
        /// <summary>
        /// Root reader for the configuration XML, named after the root element; the constructor
        /// registers one child reader per component, each carrying the element name assigned there.
        /// Field initializers run before the constructor body, so the reader exists when
        /// registration starts.
        /// </summary>
        private readonly CustomNodeReader rootXmlReader = new CustomNodeReader(_RootXmlNodeName);
        /// <summary>
        /// Schema path resolved through the command tool by ConfigurationXsdFilePath and handed to
        /// the reader factory when a configuration file is loaded.
        /// </summary>
        private const string _ServiceConfigurationXsdPath = ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\System\\CommandServiceConfigurationSchema.xsd";
        /// <summary>
        /// Relative file name resolved against the command panel owner's data path in BeforeRun;
        /// when the resolved path is null or empty no configuration is loaded.
        /// </summary>
        private const string _ServiceConfigurationRelativeFilePath = ".\\CommandServiceConfiguration.xml";
        private const string _RootXmlNodeName = "CommandServiceConfiguration";
        /// <summary>
        /// Element names of each component's child reader in the configuration XML, assigned in the
        /// constructor.
        /// </summary>
        private const string _SoMoveConnectedModeDataXmlNodeName = "SoMoveConnectedModeData";
        private const string _ConnectDisconnectRequestDataXmlNodeName = "ConnectDisconnectRequestData";

        private const string _ConnectCommandDataXmlNodeName = "ConnectCommandData";
        private const string _DisconnectCommandAllowedDataXmlNodeName = "DisconnectCommandAllowedData";
        private const string _DisconnectCommandDataXmlNodeName = "DisconnectCommandData";
        private const string _ConnectedStateDataXmlNodeName = "ConnectedStateData";
        private const string _NotConnectedStateDataXmlNodeName = "NotConnectedStateData";

        private const string _RunStopRequestDataXmlNodeName = "RunStopRequestData";
        private const string _RunCommandDataXmlNodeName = "RunCommandData";
        private const string _StopCommandDataXmlNodeName = "StopCommandData";

        private const string _ForwardReverseRequestDataXmlNodeName = "ForwardReverseRequestData";
        private const string _ForwardCommandDataXmlNodeName = "ForwardCommandData";
        private const string _ReverseCommandDataXmlNodeName = "ReverseCommandData";

        private const string _CommandValueRequestDataXmlNodeName = "CommandValueRequestData";
        private const string _CommandValueDataXmlNodeName = "CommandValueData";

        private const string _ResetRequestDataXmlNodeName = "ResetRequestData";
        private const string _ResetCommandDataXmlNodeName = "ResetCommandData";

        private const string _LocalStopDataXmlNodeName = "LocalStopData";
        private const string _LocalForcedDataXmlNodeName = "LocalForcedData";


        #endregion

        #region Command Service constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serviceOwner">Owner of the service</param>
        public CommandService(IDeviceBrick serviceOwner)
            : base(_ServiceId, serviceOwner)
        {
            // Explicit cast: an owner that is not a DeviceBrick throws InvalidCastException, and a
            // null owner makes the Kernel access throw NullReferenceException. The kernel must be
            // known before the components are built, since each one is created with it.
            DeviceBrick deviceBrickOwner = (DeviceBrick)serviceOwner;
            this.kernel = deviceBrickOwner.Kernel;

            // Each component gets the kernel; the request components hold integers, the yes/no
            // mode component is later read as a boolean, and the commanded value holds an unsigned
            // short.
            this.soMoveConnectedModeDataComponent = new EnumYesNoDataComponentDefault(this.kernel);
            this.connectDisconnectRequestDataComponent = new IntegerDataComponentDefault(this.kernel);

            this.connectCommandDataComponent = new BoolDataComponentDefault(this.kernel);
            this.disconnectCommandAllowedDataComponent = new BoolDataComponentDefault(this.kernel);
            this.disconnectCommandDataComponent = new BoolDataComponentDefault(this.kernel);
            this.connectedStateDataComponent = new BoolDataComponentDefault(this.kernel);
            this.notConnectedStateDataComponent = new BoolDataComponentDefault(this.kernel);

            this.runStopRequestDataComponent = new IntegerDataComponentDefault(this.kernel);
            this.runCommandDataComponent = new BoolDataComponentDefault(this.kernel);
            this.stopCommandDataComponent = new BoolDataComponentDefault(this.kernel);

            this.forwardReverseRequestDataComponent = new IntegerDataComponentDefault(this.kernel);
            this.forwardCommandDataComponent = new BoolDataComponentDefault(this.kernel);
            this.reverseCommandDataComponent = new BoolDataComponentDefault(this.kernel);

            this.commandValueRequestDataComponent = new IntegerDataComponentDefault(this.kernel);
            this.commandValueDataComponent = new UnsignedShortDataComponentDefault(this.kernel);

            this.resetRequestDataComponent = new IntegerDataComponentDefault(this.kernel);
            this.resetCommandDataComponent = new BoolDataComponentDefault(this.kernel);

            this.localStopDataComponent = new BoolDataComponentDefault(this.kernel);

            this.localForcedDataComponent = new BoolDataComponentDefault(this.kernel);

            // Registration under the public ids; the manager later initializes, enables, activates
            // and releases the registered components together, so a component left out here would
            // be skipped by those calls.
            this.componentManager.Add(_SoMoveConnectedModeComponentId, this.soMoveConnectedModeDataComponent);

            this.componentManager.Add(_ConnectDisconnectRequestComponentId, this.connectDisconnectRequestDataComponent);
            this.componentManager.Add(_ConnectCommandComponentId, this.connectCommandDataComponent);
            this.componentManager.Add(_DisconnectCommandAllowedComponentId, this.disconnectCommandAllowedDataComponent);
            this.componentManager.Add(_DisconnectCommandComponentId, this.disconnectCommandDataComponent);
            this.componentManager.Add(_ConnectedStateComponentId, this.connectedStateDataComponent);
            this.componentManager.Add(_NotConnectedStateComponentId, this.notConnectedStateDataComponent);

            this.componentManager.Add(_RunStopRequestComponentId, this.runStopRequestDataComponent);
            this.componentManager.Add(_RunCommandComponentId, this.runCommandDataComponent);
            this.componentManager.Add(_StopCommandComponentId, this.stopCommandDataComponent);

            this.componentManager.Add(_ForwardReverseRequestComponentId, this.forwardReverseRequestDataComponent);
            this.componentManager.Add(_ForwardCommandComponentId, this.forwardCommandDataComponent);
            this.componentManager.Add(_ReverseCommandComponentId, this.reverseCommandDataComponent);

            this.componentManager.Add(_CommandValueRequestComponentId, this.commandValueRequestDataComponent);
            this.componentManager.Add(_CommandValueDataComponentId, this.commandValueDataComponent);

            this.componentManager.Add(_ResetRequestComponentId, this.resetRequestDataComponent);
            this.componentManager.Add(_ResetCommandComponentId, this.resetCommandDataComponent);

            this.componentManager.Add(_LocalStopComponentId, this.localStopDataComponent);
            this.componentManager.Add(_LocalForcedComponentId, this.localForcedDataComponent);

            ((DataComponentBase<bool>)this.soMoveConnectedModeDataComponent).RootXmlReaderProvider.NodeName = _SoMoveConnectedModeDataXmlNodeName;
            ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).RootXmlReaderProvider.NodeName = _ConnectDisconnectRequestDataXmlNodeName;

            ((DataComponentBase<bool>)this.connectCommandDataComponent).RootXmlReaderProvider.NodeName = _ConnectCommandDataXmlNodeName;
            ((DataComponentBase<bool>)this.disconnectCommandAllowedDataComponent).RootXmlReaderProvider.NodeName = _DisconnectCommandAllowedDataXmlNodeName;
            ((DataComponentBase<bool>)this.disconnectCommandDataComponent).RootXmlReaderProvider.NodeName = _DisconnectCommandDataXmlNodeName;
            ((DataComponentBase<bool>)this.connectedStateDataComponent).RootXmlReaderProvider.NodeName = _ConnectedStateDataXmlNodeName;
            ((DataComponentBase<bool>)this.notConnectedStateDataComponent).RootXmlReaderProvider.NodeName = _NotConnectedStateDataXmlNodeName;

            ((DataComponentBase<int>)this.runStopRequestDataComponent).RootXmlReaderProvider.NodeName = _RunStopRequestDataXmlNodeName;
            ((DataComponentBase<bool>)this.runCommandDataComponent).RootXmlReaderProvider.NodeName = _RunCommandDataXmlNodeName;
            ((DataComponentBase<bool>)this.stopCommandDataComponent).RootXmlReaderProvider.NodeName = _StopCommandDataXmlNodeName;

            ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).RootXmlReaderProvider.NodeName = _ForwardReverseRequestDataXmlNodeName;
            ((DataComponentBase<bool>)this.forwardCommandDataComponent).RootXmlReaderProvider.NodeName = _ForwardCommandDataXmlNodeName;
            ((DataComponentBase<bool>)this.reverseCommandDataComponent).RootXmlReaderProvider.NodeName = _ReverseCommandDataXmlNodeName;

            ((DataComponentBase<int>)this.commandValueRequestDataComponent).RootXmlReaderProvider.NodeName = _CommandValueRequestDataXmlNodeName;
            ((DataComponentBase<ushort>)this.commandValueDataComponent).RootXmlReaderProvider.NodeName = _CommandValueDataXmlNodeName;

            ((DataComponentBase<int>)this.resetRequestDataComponent).RootXmlReaderProvider.NodeName = _ResetRequestDataXmlNodeName;
            ((DataComponentBase<bool>)this.resetCommandDataComponent).RootXmlReaderProvider.NodeName = _ResetCommandDataXmlNodeName;

            ((DataComponentBase<bool>)this.localStopDataComponent).RootXmlReaderProvider.NodeName = _LocalStopDataXmlNodeName;

            ((DataComponentBase<bool>)this.localForcedDataComponent).RootXmlReaderProvider.NodeName = _LocalForcedDataXmlNodeName;

            // Before this, each component's reader provider was named after its configuration
            // element; the named providers are now attached to the root reader so that
            // LoadConfiguration can fill every component from one XML document. The casts select
            // DataComponentBase of each component's value type, bool for the yes/no mode
            // component.
            this.rootXmlReader.RegisterChildReader(((DataComponentBase<bool>)this.soMoveConnectedModeDataComponent).RootXmlReaderProvider);
            this.rootXmlReader.RegisterChildReader(((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).RootXmlReaderProvider);

            this.rootXmlReader.RegisterChildReader(((DataComponentBase<bool>)this.connectCommandDataComponent).RootXmlReaderProvider);
            this.rootXmlReader.RegisterChildReader(((DataComponentBase<bool>)this.disconnectCommandAllowedDataComponent).RootXmlReaderProvider);
            this.rootXmlReader.RegisterChildReader(((DataComponentBase<bool>)this.disconnectCommandDataComponent).RootXmlReaderProvider);
            this.rootXmlReader.RegisterChildReader(((DataComponentBase<bool>)this.connectedStateDataComponent).RootXmlReaderProvider);
            this.rootXmlReader.RegisterChildReader(((DataComponentBase<bool>)this.notConnectedStateDataComponent).RootXmlReaderProvider);

            this.rootXmlReader.RegisterChildReader(((DataComponentBase<int>)this.runStopRequestDataComponent).RootXmlReaderProvider);
            this.rootXmlReader.RegisterChildReader(((DataComponentBase<bool>)this.runCommandDataComponent).RootXmlReaderProvider);
            this.rootXmlReader.RegisterChildReader(((DataComponentBase<bool>)this.stopCommandDataComponent).RootXmlReaderProvider);

            this.rootXmlReader.RegisterChildReader(((DataComponentBase<int>)this.forwardReverseRequestDataComponent).RootXmlReaderProvider);
            this.rootXmlReader.RegisterChildReader(((DataComponentBase<bool>)this.forwardCommandDataComponent).RootXmlReaderProvider);
            this.rootXmlReader.RegisterChildReader(((DataComponentBase<bool>)this.reverseCommandDataComponent).RootXmlReaderProvider);

            this.rootXmlReader.RegisterChildReader(((DataComponentBase<int>)this.commandValueRequestDataComponent).RootXmlReaderProvider);
            this.rootXmlReader.RegisterChildReader(((DataComponentBase<ushort>)this.commandValueDataComponent).RootXmlReaderProvider);

            this.rootXmlReader.RegisterChildReader(((DataComponentBase<int>)this.resetRequestDataComponent).RootXmlReaderProvider);
            this.rootXmlReader.RegisterChildReader(((DataComponentBase<bool>)this.resetCommandDataComponent).RootXmlReaderProvider);

            this.rootXmlReader.RegisterChildReader(((DataComponentBase<bool>)this.localStopDataComponent).RootXmlReaderProvider);

            this.rootXmlReader.RegisterChildReader(((DataComponentBase<bool>)this.localForcedDataComponent).RootXmlReaderProvider);
        }


        #endregion

        #region Command Service ServiceLoop overriden methods

        /// <summary>
        /// IServiceLoop implementation : method called at the beginning of the execution of the service loop to allow it to initialize data.
        /// </summary>
        /// <param name="arguments">Execution arguments</param>
        /// <returns>Returned execution status</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // Debug.Assert only acts in builds with DEBUG defined; with ServiceArgumentIds holding
            // one value, exactly one argument, the wait time, is expected. In a release build an
            // empty array instead throws IndexOutOfRangeException when the wait time is read
            // below.
            Debug.Assert(
                arguments.Length == Enum.GetValues(typeof(CommandService.ServiceArgumentIds)).Length,
                String.Format(
                    CultureInfo.InvariantCulture,
                    CommandService._ErrorMsgBadArgumentsCountForFunction,
                    this.GetType().FullName,
                    CommandService._FunctionNameBeforeRun,
                    arguments.Length,
                    Enum.GetValues(typeof(CommandService.ServiceArgumentIds)).Length));

            // Initialize data components

            this.componentManager.InitializeComponents();

            // Retrieve command tool

            this.defaultCommandTool.Kernel = this.kernel;
            // The as cast leaves the owner null, without throwing, when it does not implement
            // IArchitectureElement.
            this.defaultCommandTool.ArchitectureElementOwner = this.Owner as IArchitectureElement;
            // A new dictionary per run; the checks below fill it so that every robot service
            // receives all components in one object.
            this.defaultCommandTool.CommandData = new Dictionary<string, object>();

            ICommandTool returnedCommandTool = this.defaultCommandTool;

            if (returnedCommandTool != null)
            {
                ICommandTool checkedCommandTool = returnedCommandTool;

                // The tool is stored for the Execute*Service methods and ConfigurationXsdFilePath,
                // and shared with the component manager.
                this.commandTool = checkedCommandTool;
                this.componentManager.Tool = checkedCommandTool;

                // Fill command tool data dictionary with mandatory command call back data.

                bool hasKey;

                // Each component is added under its id only when the key is missing, so an entry
                // already present is never replaced; with the fresh dictionary built above, all
                // nineteen are added. The robot services find the components they work on through
                // these keys.
                hasKey = checkedCommandTool.CommandData.ContainsKey(_SoMoveConnectedModeComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_SoMoveConnectedModeComponentId, this.soMoveConnectedModeDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_ConnectDisconnectRequestComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_ConnectDisconnectRequestComponentId, this.connectDisconnectRequestDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_ConnectedStateComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_ConnectedStateComponentId, this.connectedStateDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_NotConnectedStateComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_NotConnectedStateComponentId, this.notConnectedStateDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_ConnectCommandComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_ConnectCommandComponentId, this.connectCommandDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_DisconnectCommandAllowedComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_DisconnectCommandAllowedComponentId, this.disconnectCommandAllowedDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_DisconnectCommandComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_DisconnectCommandComponentId, this.disconnectCommandDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_RunStopRequestComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_RunStopRequestComponentId, this.runStopRequestDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_RunCommandComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_RunCommandComponentId, this.runCommandDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_StopCommandComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_StopCommandComponentId, this.stopCommandDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_ForwardReverseRequestComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_ForwardReverseRequestComponentId, this.forwardReverseRequestDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_ForwardCommandComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_ForwardCommandComponentId, this.forwardCommandDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_ReverseCommandComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_ReverseCommandComponentId, this.reverseCommandDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_CommandValueRequestComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_CommandValueRequestComponentId, this.commandValueRequestDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_CommandValueDataComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_CommandValueDataComponentId, this.commandValueDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_ResetRequestComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_ResetRequestComponentId, this.resetRequestDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_ResetCommandComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_ResetCommandComponentId, this.resetCommandDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_LocalStopComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_LocalStopComponentId, this.localStopDataComponent);
                }

                hasKey = checkedCommandTool.CommandData.ContainsKey(_LocalForcedComponentId);
                if (false == hasKey)
                {
                    checkedCommandTool.CommandData.Add(_LocalForcedComponentId, this.localForcedDataComponent);
                }
            }
            else
            {
                String error = String.Format(
                    CultureInfo.InvariantCulture,
                    CommandService._ErrorMsgNoCommandTool,
                    this.GetType().FullName,
                    CommandService._FunctionNameBeforeRun);

                Debug.Fail(error);

                if (this.kernel != null)
                {
                    this.kernel.ServicesManager.NotifyError(ErrorLevel.Error, error);
                }
            }

            // Set wait time (used to be less agressive or more agressive)

            object waitTimeObject = arguments[(int)CommandService.ServiceArgumentIds.WaitTime];

            // The wait time is expected as a boxed int in the single argument slot and is handed
            // to ChangeWaitTime, inherited from the base loop.
            if (waitTimeObject != null)
            {
                try
                {
                    // Unboxing requires the exact type: a boxed long or a string such as "500"
                    // throws InvalidCastException, which is caught below; a boxed int such as 250
                    // is passed on unchanged.
                    int waitTime = (int)waitTimeObject;
                    this.ChangeWaitTime(waitTime);
                }
                catch (InvalidCastException)
                {
                    // The cast failure is reported through Debug.Fail and, when a kernel exists,
                    // as an error to the services manager.
                    String warning = String.Format(
                        CultureInfo.InvariantCulture,
                        CommandService._ErrorMsgCanNotGetWaitTimeFromData,
                        this.GetType().FullName,
                        CommandService._FunctionNameBeforeRun,
                        waitTimeObject,
                        CommandService._DefaultWaitTime);

                    Debug.Fail(warning);
                    if (this.kernel != null)
                    {
                        this.kernel.ServicesManager.NotifyError(ErrorLevel.Error, warning);
                    }
                }
            }
            else
            {
                // A null argument falls back to the default of 500 and is still flagged by
                // Debug.Fail in debug builds, without a kernel notification.
                this.ChangeWaitTime(CommandService._DefaultWaitTime);

                Debug.Fail(
                    String.Format(
                        CultureInfo.InvariantCulture,
                        CommandService._ErrorMsgCanNotGetWaitTime,
                        this.GetType().FullName,
                        CommandService._FunctionNameBeforeRun,
                        CommandService._DefaultWaitTime));
            }

            // Load default configuration

            String configurationFilePath = returnedCommandTool.GetFullAbsoluteDataPathFromCommandPanelOwner(CommandService._ServiceConfigurationRelativeFilePath);

            // Configuration is optional: only a non-empty resolved path is loaded, and the load
            // comes after the command tool is stored because LoadConfiguration resolves its schema
            // path through that tool.
            bool isDefaultConfigurationFileSpecified = (string.IsNullOrEmpty(configurationFilePath) == false);

            if (isDefaultConfigurationFileSpecified)
            {
                this.LoadConfiguration(configurationFilePath);
            }

            // Components are enabled after configuration; the connect command is then activated on
            // its own so a connection can be requested before any connected-state change has
            // activated the others, and the handler subscribed next activates or deactivates the
            // rest on each change of the connected flag.
            this.componentManager.EnabledComponents(true);

            // Initial conditions
            this.connectCommandDataComponent.Activated = true;

            // Connect data component event in order to activate/desactivate command components
            ((DataComponentBase<bool>)this.connectedStateDataComponent).ValueChanged += this.ConnectedStateChangedHandler;

            // Clearing the quit flag lets a restarted loop step normally after a previous
            // AfterRun; the return value reports whether a command tool was obtained.
            wantQuit = false;
            return (returnedCommandTool != null);
        }

        /// <summary>
        /// IServiceLoop implementation : method called at the end of the execution of the service loop to allow it to reset data.
        /// </summary>
        /// <param name="interupted">Execution interruption status</param>
        /// <param name="arguments">Execution arguments </param>
        /// <returns>Returned execution status</returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Shutdown sequence: the machine is stepped until it rests, then the event is detached
            // before components are deactivated, disabled and released, so no connected-state
            // change reaches the handler during release.
            Debug.WriteLine("========> CommandService AfterRun : Begin");

            // Notify the service to stop
            this.wantQuit = true;
            // Try to get back to inactive state so that device is still driven until it is in a safe state
            while ((this.commandState != CommandService.CommandStateIds.Initialized) && (this.commandState != CommandService.CommandStateIds.Inactive))
            {
                // Each pass runs a full step, background service included. From Running with the
                // quit flag set, Running calls DoStop(true) and moves to Active whatever the
                // result; the next Active step disconnects, forced or not, and moves to Inactive
                // whatever the result. So the loop ends after at most two steps, and at once from
                // Initialized or Inactive.
                this.DoOneStep();
            }

            // Disconnect data component event used to activate/desactivate command components
            ((DataComponentBase<bool>)this.connectedStateDataComponent).ValueChanged -= this.ConnectedStateChangedHandler;


            this.componentManager.ActivateComponents(false);

            this.componentManager.EnabledComponents(false);

            this.componentManager.ReleaseComponents();

            Debug.WriteLine("========> CommandService AfterRun : End");

            // Return execution result
            return new object[0];
        }

        /// <summary>
        /// IServiceLoop implementation : method declared in IServiceLoop interface and implemented by the service loop
        /// to execute an individual elementary part of the loop.
        /// </summary>
        protected override void DoOneStep()
        {
            // One pass of the machine: exactly one state branch runs, then the background robot
            // service runs in every state, and a background failure triggers a forced stop even in
            // Initialized or Inactive.
            Debug.WriteLine("========> CommandService DoOneStep : Begin");

            Debug.WriteLine(String.Format("========> CommandService DoOneStep : previous state {0}", this.commandState));

            switch (this.commandState)
            {
                // Only the connected mode flag is checked; requests are left as they are until it
                // turns true, and the move to Inactive takes effect on the next step.
                case CommandService.CommandStateIds.Initialized:
                    {
                        bool enableControl = ((DataComponentBase<bool>)this.soMoveConnectedModeDataComponent).GetValue();

                        if (enableControl)
                        {
                            this.commandState = CommandService.CommandStateIds.Inactive;
                        }
                    }
                    break;

                // Inactive runs two blocks in sequence: first the mode and connect checks, then,
                // in the same step and even if the first block just changed the state, the answers
                // to the remaining request kinds.
                case CommandService.CommandStateIds.Inactive:
                    {
                        bool stopCommand = ((DataComponentBase<bool>)this.stopCommandDataComponent).GetValue();
                        // The stop flag is written true whenever it is found false, so a stop
                        // command reads as already in effect while no connection exists.
                        if (stopCommand == false)
                        {
                            ((DataComponentBase<bool>)this.stopCommandDataComponent).SetValue(this, true);
                        }

                        // Check if control ma be enabled
                        bool enableControl = ((DataComponentBase<bool>)this.soMoveConnectedModeDataComponent).GetValue();

                        // Losing connected mode returns to Initialized; the second block below
                        // still runs in this step.
                        if (!enableControl)
                        {
                            this.commandState = CommandService.CommandStateIds.Initialized;
                        }
                        else
                        {
                            // Check if CONNECT request is set
                            // and if CONNECT comand has been received
                            int connectDisconnectState = ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).GetValue();
                            // A pending connect/disconnect request is resolved by the command
                            // flags: a true connect flag tries DoConnect, otherwise a set
                            // disconnect flag is accepted as already done because nothing is
                            // connected.
                            if (connectDisconnectState == _CommandRequestStatePending)
                            {
                                bool connectRequest = ((DataComponentBase<bool>)this.connectCommandDataComponent).GetValue();

                                if (connectRequest)
                                {
                                    // Try to configure the communication layer
                                    bool connectCommandSuccess = this.DoConnect(false);

                                    // Only a successful connect changes state; a failure marks the
                                    // request error and the machine stays Inactive, so another
                                    // pending request is needed to try again.
                                    if (connectCommandSuccess)
                                    {
                                        this.commandState = CommandService.CommandStateIds.Active;
                                        ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                    }
                                    else
                                    {
                                        ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                    }
                                }
                                else
                                {
                                    bool disconnectCommand = ((DataComponentBase<bool>)this.disconnectCommandDataComponent).GetValue();
                                    if (disconnectCommand)
                                    {
                                        ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                    }
                                    else
                                    {
                                        ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                    }
                                }
                            }
                        }
                    }
                    {
                        // Check if RUN request is set
                        // and if RUN comand has been received
                        int runStopState = ((DataComponentBase<int>)this.runStopRequestDataComponent).GetValue();
                        // Run/stop requests cannot be served while not connected, so either flag
                        // gives error. If both flags are false the request stays pending, and
                        // because the checks form an else-chain, reset, forward/reverse and value
                        // requests are not looked at until it is resolved.
                        if (runStopState == _CommandRequestStatePending)
                        {
                            bool runCommand = ((DataComponentBase<bool>)this.runCommandDataComponent).GetValue();
                            if (runCommand)
                            {
                                ((DataComponentBase<int>)this.runStopRequestDataComponent).SetValue(this, _CommandRequestStateError);
                            }
                            else
                            {
                                bool stopCommand = ((DataComponentBase<bool>)this.stopCommandDataComponent).GetValue();
                                if (stopCommand)
                                {
                                    ((DataComponentBase<int>)this.runStopRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                }
                            }
                        }
                        else
                        {
                            // Check if RESET request is set
                            // and if RESET comand has been received
                            int resetState = ((DataComponentBase<int>)this.resetRequestDataComponent).GetValue();
                            // With no run/stop pending, at most one other pending request is
                            // rejected per step, in the order reset, forward/reverse, commanded
                            // value; a second pending kind is rejected on a later step.
                            if (resetState == _CommandRequestStatePending)
                            {
                                ((DataComponentBase<int>)this.resetRequestDataComponent).SetValue(this, _CommandRequestStateError);
                            }
                            else
                            {
                                // Check FORWARD and REVERSE request
                                int forwardReverseState = ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).GetValue();
                                switch (forwardReverseState)
                                {
                                    case _CommandRequestStatePending:
                                        ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                        break;
                                    default:
                                        // Check COMMANDED VALUE request
                                        int commandedValueState = ((DataComponentBase<int>)this.commandValueRequestDataComponent).GetValue();
                                        switch (commandedValueState)
                                        {
                                            case _CommandRequestStatePending:
                                                ((DataComponentBase<int>)this.commandValueRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                                break;
                                            default:
                                                break;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    break;

                // Connected state. Request priority is disconnect (or quit), then reset, run/stop,
                // forward/reverse and commanded value; each step serves the first kind found
                // pending. The local forced flag answers every request with error and ends the
                // step with a forced disconnect.
                case CommandService.CommandStateIds.Active:
                    {
                        bool disconnectAllowedCommand = ((DataComponentBase<bool>)this.disconnectCommandAllowedDataComponent).GetValue();
                        // Disconnection is re-allowed on each Active step, undoing the refusal
                        // written in Running once the machine has left it.
                        if (false == disconnectAllowedCommand)
                        {
                            // Initialize with authorized disconnection
                            ((DataComponentBase<bool>)this.disconnectCommandAllowedDataComponent).SetValue(this, true);
                        }

                        // One standard command is managed at one step...
                        // Force command position in order to stop motors
                        bool isForcedCommand = ((DataComponentBase<bool>)this.localForcedDataComponent).GetValue();

                        // Check if DISCONNECT request is set
                        // and if DISCONNECT command has been received
                        int connectDisconnectState = ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).GetValue();
                        // The quit flag enters this branch without a pending request, which is how
                        // AfterRun drives a disconnect.
                        if ((connectDisconnectState == _CommandRequestStatePending) || wantQuit)
                        {
                            if (false == isForcedCommand)
                            {
                                bool disconnectCommand = ((DataComponentBase<bool>)this.disconnectCommandDataComponent).GetValue();
                                // Under quit the disconnect runs even with the disconnect flag
                                // false, and its result is ignored so the machine reaches
                                // Inactive; the request is marked executed only when a disconnect
                                // was actually asked for, so a quit-driven pass leaves the request
                                // state as it was.
                                if (disconnectCommand || wantQuit)
                                {
                                    bool disconnectCommandSuccess = this.DoDisconnect(false);

                                    if (disconnectCommandSuccess || wantQuit)
                                    {
                                        this.commandState = CommandService.CommandStateIds.Inactive;

                                        if (disconnectCommand == true)
                                        {
                                            ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                        }
                                    }
                                    else
                                    {
                                        ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                    }
                                }
                                else
                                {
                                    // A pending request whose connect flag is set is already
                                    // satisfied while connected, so it is marked executed without
                                    // calling any service.
                                    bool connectRequest = ((DataComponentBase<bool>)this.connectCommandDataComponent).GetValue();
                                    if (connectRequest)
                                    {
                                        ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                    }
                                    else
                                    {
                                        ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                    }
                                }
                            }
                            else
                            {
                                ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).SetValue(this, _CommandRequestStateError);
                            }
                        }
                        else
                        {
                            // Check if RESET request is set
                            // and if RESET command has been received
                            int resetState = ((DataComponentBase<int>)this.resetRequestDataComponent).GetValue();
                            // Reset does not change state in Active; its result only decides
                            // executed or error.
                            if (resetState == _CommandRequestStatePending)
                            {
                                if (false == isForcedCommand)
                                {
                                    bool resetCommand = ((DataComponentBase<bool>)this.resetCommandDataComponent).GetValue();
                                    if (resetCommand)
                                    {
                                        bool resetCommandSuccess = this.DoReset(false);

                                        if (resetCommandSuccess)
                                        {
                                            ((DataComponentBase<int>)this.resetRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                        }
                                        else
                                        {
                                            ((DataComponentBase<int>)this.resetRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                        }
                                    }
                                    else
                                    {
                                        ((DataComponentBase<int>)this.resetRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                    }
                                }
                                else
                                {
                                    ((DataComponentBase<int>)this.resetRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                }
                            }
                            else
                            {
                                // Check if RUN request is set
                                // and if RUN command has been received
                                int runStopState = ((DataComponentBase<int>)this.runStopRequestDataComponent).GetValue();
                                if (runStopState == _CommandRequestStatePending)
                                {
                                    if (false == isForcedCommand)
                                    {
                                        bool runCommand = ((DataComponentBase<bool>)this.runCommandDataComponent).GetValue();
                                        if (runCommand)
                                        {
                                            bool runCommandSuccess = this.DoRun(false);

                                            // A successful run is the only way into Running;
                                            // disconnection is refused at once so the flag reads
                                            // false in this same step rather than on the next
                                            // Running step.
                                            if (runCommandSuccess)
                                            {
                                                // Active RUN state
                                                this.commandState = CommandService.CommandStateIds.Running;
                                                ((DataComponentBase<int>)this.runStopRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);

                                                // Cancel disconnection authorization to prevent server to be disconnected
                                                // while the server is running.
                                                disconnectAllowedCommand = ((DataComponentBase<bool>)this.disconnectCommandAllowedDataComponent).GetValue();
                                                if (disconnectAllowedCommand)
                                                {
                                                    ((DataComponentBase<bool>)this.disconnectCommandAllowedDataComponent).SetValue(this, false);
                                                }
                                            }
                                            else
                                            {
                                                ((DataComponentBase<int>)this.runStopRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                            }
                                        }
                                        else
                                        {
                                            // Stop while already stopped is accepted as executed
                                            // without a service call; with neither flag set the
                                            // request gives error.
                                            bool stopCommand = ((DataComponentBase<bool>)this.stopCommandDataComponent).GetValue();
                                            if (stopCommand)
                                            {
                                                ((DataComponentBase<int>)this.runStopRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                            }
                                            else
                                            {
                                                ((DataComponentBase<int>)this.runStopRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ((DataComponentBase<int>)this.runStopRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                    }
                                }
                                else
                                {
                                    // Check if FORWARD and REVERSE request
                                    // and if FORWARD and REVERSE comand has been received
                                    int forwardReverseState = ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).GetValue();
                                    // Direction requests choose by the forward flag alone: true
                                    // calls DoForward, false calls DoReverse, without reading the
                                    // reverse flag.
                                    if (forwardReverseState == _CommandRequestStatePending)
                                    {
                                        if (false == isForcedCommand)
                                        {
                                            bool forwardCommand = ((DataComponentBase<bool>)this.forwardCommandDataComponent).GetValue();
                                            if (forwardCommand)
                                            {
                                                bool forwardCommandSuccess = this.DoForward(false);

                                                if (forwardCommandSuccess)
                                                {
                                                    ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                                }
                                                else
                                                {
                                                    ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                                }
                                            }
                                            else
                                            {
                                                bool reverseCommand = this.DoReverse(false);

                                                if (reverseCommand)
                                                {
                                                    ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                                }
                                                else
                                                {
                                                    ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                        }
                                    }
                                    else
                                    {
                                        // Check COMMANDED VALUE request
                                        // and if COMMANDED VALUE comand has been received
                                        int commandedValueState = ((DataComponentBase<int>)this.commandValueRequestDataComponent).GetValue();
                                        // The commanded value request calls DoValue, whose robot
                                        // service receives the dictionary holding the value
                                        // component; the pending state is replaced by executed or
                                        // error.
                                        if (commandedValueState == _CommandRequestStatePending)
                                        {
                                            if (false == isForcedCommand)
                                            {
                                                bool commandedValueCommandSucces = this.DoValue();
                                                if (commandedValueCommandSucces)
                                                {
                                                    ((DataComponentBase<int>)this.commandValueRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                                }
                                                else
                                                {
                                                    ((DataComponentBase<int>)this.commandValueRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                                }
                                            }
                                            else
                                            {
                                                ((DataComponentBase<int>)this.commandValueRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The forced input always ends Active: DoDisconnect is called and the
                        // state becomes Inactive whatever it returns, after any pending request
                        // was answered with error above.
                        if (isForcedCommand)
                        {
                            this.DoDisconnect(true);

                            this.commandState = CommandService.CommandStateIds.Inactive;
                        }
                    }
                    break;

                // Running state, with the same request priority as Active. Either the local stop
                // or the local forced flag counts as forced here, answers requests with error and
                // ends the step with a forced stop back to Active.
                case CommandService.CommandStateIds.Running:
                    {
                        {
                            // Cancel disconnection authorization to prevent server to be disconnected
                            // while the server is running.
                            bool disconnectAllowedCommand = ((DataComponentBase<bool>)this.disconnectCommandAllowedDataComponent).GetValue();
                            // Disconnection is refused on every Running step and allowed again
                            // only when Active runs.
                            if (disconnectAllowedCommand)
                            {
                                ((DataComponentBase<bool>)this.disconnectCommandAllowedDataComponent).SetValue(this, false);
                            }

                            // Stop command position in order to stop motors
                            bool isForcedCommand =
                                ((DataComponentBase<bool>)this.localStopDataComponent).GetValue() ||
                                ((DataComponentBase<bool>)this.localForcedDataComponent).GetValue();

                            // Check if DISCONNECT request is set
                            // and if DISCONNECT comand has been received
                            int connectDisconnectState = ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).GetValue();
                            // A pending disconnect (or quit) first stops the device through
                            // DoStop(true), which writes the stop flag true even on failure; on
                            // success or quit the state becomes Active and the connect/disconnect
                            // request stays pending. Example: disconnect pending, disconnect flag
                            // true, stop succeeds: this step moves to Active, the next step calls
                            // DoDisconnect and moves to Inactive. Under a forced input nothing is
                            // written here and the final block stops.
                            if ((connectDisconnectState == _CommandRequestStatePending) || wantQuit)
                            {
                                if (false == isForcedCommand)
                                {
                                    // The value read here is the disconnect command flag; a false
                                    // flag without quit answers the request with error.
                                    bool connectCommand = ((DataComponentBase<bool>)this.disconnectCommandDataComponent).GetValue();
                                    if (connectCommand || wantQuit)
                                    {
                                        bool stopCommandSuccess = this.DoStop(true);

                                        if (stopCommandSuccess || wantQuit)
                                        {
                                            this.commandState = CommandService.CommandStateIds.Active;
                                        }
                                        else
                                        {
                                            ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                        }
                                    }
                                    else
                                    {
                                        ((DataComponentBase<int>)this.connectDisconnectRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                    }
                                }
                            }
                            else
                            {
                                // Check if RESET request is set
                                // and if RESET command has been received
                                int resetState = ((DataComponentBase<int>)this.resetRequestDataComponent).GetValue();
                                // Reset in Running is a way back to Active: a successful reset
                                // moves the state and marks the request executed.
                                if (resetState == _CommandRequestStatePending)
                                {
                                    if (false == isForcedCommand)
                                    {
                                        bool resetCommand = ((DataComponentBase<bool>)this.resetCommandDataComponent).GetValue();
                                        if (resetCommand)
                                        {
                                            bool resetCommandSuccess = this.DoReset(false);

                                            if (resetCommandSuccess)
                                            {
                                                // Back in active state
                                                this.commandState = CommandService.CommandStateIds.Active;
                                                ((DataComponentBase<int>)this.resetRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                            }
                                            else
                                            {
                                                ((DataComponentBase<int>)this.resetRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                            }
                                        }
                                        else
                                        {
                                            ((DataComponentBase<int>)this.resetRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                        }
                                    }
                                    else
                                    {
                                        ((DataComponentBase<int>)this.resetRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                    }
                                }
                                else
                                {
                                    // Check if STOP request is set
                                    // and if STOP command has been received
                                    int runStopState = ((DataComponentBase<int>)this.runStopRequestDataComponent).GetValue();
                                    // Stop is served by DoStop(false), so the stop flag is written
                                    // only on success, which also moves back to Active; a run
                                    // request while already running is accepted as executed
                                    // without a service call.
                                    if (runStopState == _CommandRequestStatePending)
                                    {
                                        if (false == isForcedCommand)
                                        {
                                            bool stopCommand = ((DataComponentBase<bool>)this.stopCommandDataComponent).GetValue();
                                            if (stopCommand)
                                            {
                                                bool stopCommandSuccess = this.DoStop(false);

                                                if (stopCommandSuccess)
                                                {
                                                    // Back in active state
                                                    this.commandState = CommandService.CommandStateIds.Active;
                                                    ((DataComponentBase<int>)this.runStopRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                                }
                                                else
                                                {
                                                    ((DataComponentBase<int>)this.runStopRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                                }
                                            }
                                            else
                                            {
                                                bool runCommand = ((DataComponentBase<bool>)this.runCommandDataComponent).GetValue();
                                                if (runCommand)
                                                {
                                                    ((DataComponentBase<int>)this.runStopRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                                }
                                                else
                                                {
                                                    ((DataComponentBase<int>)this.runStopRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            ((DataComponentBase<int>)this.runStopRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                        }
                                    }
                                    else
                                    {
                                        // Check if FORWARD and REVERSE request
                                        // and if FORWARD and REVERSE comand has been received
                                        int forwardReverseState = ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).GetValue();
                                        // Same direction handling as in Active; it does not change
                                        // the state.
                                        if (forwardReverseState == _CommandRequestStatePending)
                                        {
                                            if (false == isForcedCommand)
                                            {
                                                bool forwardCommand = ((DataComponentBase<bool>)this.forwardCommandDataComponent).GetValue();
                                                if (forwardCommand)
                                                {
                                                    bool forwardCommandSuccess = this.DoForward(false);

                                                    if (forwardCommandSuccess)
                                                    {
                                                        ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                                    }
                                                    else
                                                    {
                                                        ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                                    }
                                                }
                                                else
                                                {
                                                    bool reverseCommand = this.DoReverse(false);

                                                    if (reverseCommand)
                                                    {
                                                        ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                                    }
                                                    else
                                                    {
                                                        ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                ((DataComponentBase<int>)this.forwardReverseRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                            }
                                        }
                                        else
                                        {
                                            // Check COMMANDED VALUE request
                                            // and if COMMANDED VALUE comand has been received
                                            int commandedValueState = ((DataComponentBase<int>)this.commandValueRequestDataComponent).GetValue();
                                            if (commandedValueState == _CommandRequestStatePending)
                                            {
                                                if (false == isForcedCommand)
                                                {
                                                    bool commandedValueCommandSucces = this.DoValue();
                                                    if (commandedValueCommandSucces)
                                                    {
                                                        ((DataComponentBase<int>)this.commandValueRequestDataComponent).SetValue(this, _CommandRequestStateExecuted);
                                                    }
                                                    else
                                                    {
                                                        ((DataComponentBase<int>)this.commandValueRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                                    }
                                                }
                                                else
                                                {
                                                    ((DataComponentBase<int>)this.commandValueRequestDataComponent).SetValue(this, _CommandRequestStateError);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // A forced input ends Running: DoStop(true) writes the stop flag and
                            // the state returns to Active whatever the stop service answers; while
                            // the local forced flag stays true, the next Active step then
                            // disconnects.
                            if (isForcedCommand)
                            {
                                this.DoStop(true);

                                this.commandState = CommandService.CommandStateIds.Active;
                            }
                        }
                    }
                    break;

                default:
                    {
                        // Do nothing
                    }
                    break;
            }

            // Run background command
            bool backgroundCommandExecutionResult = this.ExecuteCommandBackgroundService();

            // The background robot service runs after every state branch; a false result, which
            // includes a missing or unreadable result, triggers DoStop(true). That stop does not
            // change the state, so a Running machine stays Running.
            if (backgroundCommandExecutionResult == false)
            {
                // Communication error during comand execution : stop immidiatly 
                this.DoStop(true);
            }

            Debug.WriteLine(String.Format("========> CommandService DoOneStep : new state {0}", this.commandState));

            Debug.WriteLine("========> CommandService DoOneStep : End");
        }


        #endregion

        #region Command Service configuration management

        /// <summary>
        /// Schema path for configuration validation, resolved through the command tool with a null
        /// first argument; null before BeforeRun assigns the tool. Virtual so a derived service can
        /// supply another schema.
        /// </summary>
        protected virtual string ConfigurationXsdFilePath
        {
            get
            {
                String xsdPath = null;
                if (this.commandTool != null)
                {
                    xsdPath = this.commandTool.GetFullAbsoluteDataPath(null, CommandService._ServiceConfigurationXsdPath);
                }

                return xsdPath;
            }
        }

        /// <summary>
        /// Method allowing to load a configuration file for the command service.
        /// </summary>
        /// <param name="configurationFilePath">path of the default configuration file to be loaded</param>
        public virtual void LoadConfiguration(string configurationFilePath)
        {
            // The reader is created from the kernel's files manager with the schema path, so this
            // overload requires a kernel; if reading throws, the using block still disposes the
            // reader.
            String xsdPath = this.ConfigurationXsdFilePath;
            using (XmlReader configurationReader = Reading.CreateXmlReaderFromFile(this.kernel.FilesManager, configurationFilePath, true, true, xsdPath))
            {
                this.LoadConfiguration(configurationReader);
                configurationReader.Close();
            }
        }

        /// <summary>
        /// Method allowing to load a configuration file for the command service.
        /// </summary>
        /// <param name="configurationReader">reader configuration reader of the default configuration file to be loaded</param>
        public virtual void LoadConfiguration(XmlReader configurationReader)
        {
            // Both assertions check the same condition, a non-null reader, and act only in debug
            // builds; in a release build a null reader goes straight to the root reader.
            Debug.Assert(
                    configurationReader != null,
                    String.Format(
                        CultureInfo.InvariantCulture,
                        CommandService._ErrorMsgParameterCanNotBeNull,
                        this.GetType(),
                        CommandService._FunctionNameLoadConfiguration,
                        _ParameterNameConfigurationReader));

            // Precondition verification

            Debug.Assert(
                configurationReader != null,
                String.Format(
                    CultureInfo.InvariantCulture,
                    CommandService._ErrorMsgNoConfigurationReader,
                    this.GetType(),
                    CommandService._FunctionNameLoadConfiguration));

            // The root reader, with the child readers registered in the constructor, fills the
            // components from the document; the path overload also ends here.
            this.rootXmlReader.Read(configurationReader);
        }


        #endregion

        #region Command Service command protocol methods

        /// <summary>
        /// Method allowing to set the connection mode of the device.
        /// </summary>
        /// <param name="forceCommand"> Force data value in componet even if command is not validated</param>
        /// <returns> result of the connection mode set</returns>
        protected bool DoConnect(bool forceCommand)
        {
            // Success flips the two connection flags, and the connected flag's ValueChanged event
            // is what ConnectedStateChangedHandler listens to; the connect flag is written true on
            // success or when forced. Returns the robot service result unchanged.
            bool success = this.ExecuteConnectCommandService();
            if (success)
            {
                this.notConnectedStateDataComponent.SetValue(this, false);
                this.connectedStateDataComponent.SetValue(this, true);
            }

            if (success || forceCommand)
            {
                this.connectCommandDataComponent.SetValue(this, true);
            }
            return success;
        }

        /// <summary>
        /// Method allowing to set the disconnection mode of the device.
        /// </summary>
        /// <param name="forceCommand"> Force data value in componet even if command is not validated</param>
        /// <returns> result of the connection mode set</returns>
        protected bool DoDisconnect(bool forceCommand)
        {
            // Success flips the connection flags the other way; unlike DoConnect, no command flag
            // is written, and the state change is left to DoOneStep.
            bool success = ExecuteDisconnectCommandService();
            if (success)
            {
                this.connectedStateDataComponent.SetValue(this, false);
                this.notConnectedStateDataComponent.SetValue(this, true);
            }

            return success;
        }

        /// <summary>
        /// Method allowing to reset the command position of the device.
        /// </summary>
        /// <param name="forceCommand"> Force data value in componet even if command is not validated</param>
        /// <returns> result of the connection mode set</returns>
        protected bool DoReset(bool forceCommand)
        {
            // Same pattern for reset, run, stop, forward and reverse: run the matching robot
            // service, write the command flag true when it succeeded or when forceCommand is true,
            // and return the service result. Forcing records the command even though the device
            // did not confirm it.
            bool success = ExecuteResetCommandService();
            if (success || forceCommand)
            {
                this.resetCommandDataComponent.SetValue(this, true);
            }
            return success;
        }

        /// <summary>
        /// Method allowing to Run the scope thread of the device.
        /// </summary>
        /// <param name="forceCommand"> Force data value in componet even if command is not validated</param>
        /// <returns> result of the connection mode set</returns>
        protected bool DoRun(bool forceCommand)
        {
            bool success = ExecuteRunCommandService();
            if (success || forceCommand)
            {
                this.runCommandDataComponent.SetValue(this, true);
            }
            return success;
        }

        /// <summary>
        /// Method allowing to Stop the the scope thread of the device.
        /// </summary>
        /// <param name="forceCommand"> Force data value in componet even if command is not validated</param>
        /// <returns> result of the connection mode set</returns>
        protected bool DoStop(bool forceCommand)
        {
            // DoStop is called forced on the quit, local stop or forced, and background-failure
            // paths, so the stop flag reads true after those even when the stop service failed.
            bool success = ExecuteStopCommandService();
            if (success || forceCommand)
            {
                this.stopCommandDataComponent.SetValue(this, true);
            }
            return success;
        }

        /// <summary>
        /// Method allowing to Move forward the command position of the device.
        /// </summary>
        /// <param name="forceCommand"> Force data value in componet even if command is not validated</param>
        /// <returns> result of the connection mode set</returns>
        protected bool DoForward(bool forceCommand)
        {
            bool success = ExecuteForwardCommandService();
            if (success || forceCommand)
            {
                this.forwardCommandDataComponent.SetValue(this, true);
            }
            return success;
        }

        /// <summary>
        /// Method allowing to Move reverse the command position of the device.
        /// </summary>
        /// <param name="forceCommand"> Force data value in componet even if command is not validated</param>
        /// <returns> result of the connection mode set</returns>
        protected bool DoReverse(bool forceCommand)
        {
            bool success = ExecuteReverseCommandService();
            if (success || forceCommand)
            {
                this.reverseCommandDataComponent.SetValue(this, true);
            }
            return success;
        }

        /// <summary>
        /// Method allowing to set the commanded value. 
        /// Incative for this device.
        /// </summary>
        /// <returns> result of the connection mode set</returns>
        protected bool DoValue()
        {
            // Unlike the other protocol methods, no flag is written; the value component reaches
            // the robot service through the dictionary.
            return ExecuteCommandValueService();
        }

        #endregion

        #region Command Service service execution methods

        /// <summary>
        /// Each Execute*Service method follows one pattern: the services manager runs the robot
        /// service with the given id, passing the command tool's dictionary of components, and
        /// CheckServiceExecutionResult turns the returned array into a boolean. They need BeforeRun
        /// to have set the command tool, and the Debug.WriteLine traces appear only in debug
        /// builds.
        /// </summary>
        protected bool ExecuteCommandBackgroundService()
        {
            bool success = false;

            Debug.WriteLine("========> CommandService DoOneStep : Before CommandBackgroundService");

            string serviceId = CommandService._CommandBackgroundServiceId;

            // The background service receives the same dictionary as the command services, so it
            // sees every component on each step.
            object[] commandExecutionResult = this.kernel.ServicesManager.ExecuteInternalService(serviceId, this.commandTool.CommandData);

            success = this.CheckServiceExecutionResult(commandExecutionResult, serviceId);

            Debug.WriteLine(String.Format("========> CommandService DoOneStep : CommandBackgroundService result = {0}", success));

            Debug.WriteLine("========> CommandService DoOneStep : After CommandBackgroundService");

            return success;
        }

        /// <summary>
        /// Called by DoConnect from Inactive; success means a true first result or a cancelled
        /// error report, as decided by CheckServiceExecutionResult.
        /// </summary>
        protected bool ExecuteConnectCommandService()
        {
            bool success = false;

            Debug.WriteLine("========> CommandService DoOneStep : Before ConnectCommandService");

            string serviceId = CommandService._ConnectCommandServiceId;

            object[] commandExecutionResult = this.kernel.ServicesManager.ExecuteInternalService(serviceId, this.commandTool.CommandData);

            success = this.CheckServiceExecutionResult(commandExecutionResult, serviceId);

            Debug.WriteLine(String.Format("========> CommandService DoOneStep : ConnectCommandService result = {0}", success));

            Debug.WriteLine("========> CommandService DoOneStep : After ConnectCommandService");

            return success;
        }

        /// <summary>
        /// Called by DoDisconnect from Active, on a disconnect request, on quit and on the forced
        /// path.
        /// </summary>
        protected bool ExecuteDisconnectCommandService()
        {
            bool success = false;

            Debug.WriteLine("========> CommandService DoOneStep : Before DisconnectCommandService");

            string serviceId = CommandService._DisconnectCommandServiceId;

            object[] commandExecutionResult = this.kernel.ServicesManager.ExecuteInternalService(serviceId, this.commandTool.CommandData);

            success = this.CheckServiceExecutionResult(commandExecutionResult, serviceId);

            Debug.WriteLine(String.Format("========> CommandService DoOneStep : DisconnectCommandService result = {0}", success));

            Debug.WriteLine("========> CommandService DoOneStep : After DisconnectCommandService");

            return success;
        }

        /// <summary>
        /// Called only by DoRun from Active.
        /// </summary>
        protected bool ExecuteRunCommandService()
        {
            bool success = false;

            Debug.WriteLine("========> CommandService DoOneStep : Before ExecuteRunCommandService");

            string serviceId = CommandService._RunCommandServiceId;

            object[] commandExecutionResult = this.kernel.ServicesManager.ExecuteInternalService(serviceId, this.commandTool.CommandData);

            success = this.CheckServiceExecutionResult(commandExecutionResult, serviceId);

            Debug.WriteLine(String.Format("========> CommandService DoOneStep : ExecuteRunCommandService result = {0}", success));

            Debug.WriteLine("========> CommandService DoOneStep : After ExecuteRunCommandService");

            return success;
        }
        /// <summary>
        /// Called by DoStop, including its forced calls after a background failure.
        /// </summary>
        protected bool ExecuteStopCommandService()
        {
            bool success = false;

            Debug.WriteLine("========> CommandService DoOneStep : Before ExecuteStopCommandService");

            string serviceId = CommandService._StopCommandServiceId;

            object[] commandExecutionResult = this.kernel.ServicesManager.ExecuteInternalService(serviceId, this.commandTool.CommandData);

            success = this.CheckServiceExecutionResult(commandExecutionResult, serviceId);

            Debug.WriteLine(String.Format("========> CommandService DoOneStep : ExecuteStopCommandService result = {0}", success));

            Debug.WriteLine("========> CommandService DoOneStep : After ExecuteStopCommandService");

            return success;
        }

        /// <summary>
        /// Called by DoForward from Active and Running.
        /// </summary>
        protected bool ExecuteForwardCommandService()
        {
            bool success = false;

            Debug.WriteLine("========> CommandService DoOneStep : Before ExecuteForwardCommandService");

            string serviceId = CommandService._ForwardCommandServiceId;

            object[] commandExecutionResult = this.kernel.ServicesManager.ExecuteInternalService(serviceId, this.commandTool.CommandData);

            success = this.CheckServiceExecutionResult(commandExecutionResult, serviceId);

            Debug.WriteLine(String.Format("========> CommandService DoOneStep : ExecuteForwardCommandService result = {0}", success));

            Debug.WriteLine("========> CommandService DoOneStep : After ExecuteForwardCommandService");

            return success;
        }

        /// <summary>
        /// Called by DoReverse from Active and Running whenever a pending direction request has a
        /// false forward flag.
        /// </summary>
        protected bool ExecuteReverseCommandService()
        {
            bool success = false;

            Debug.WriteLine("========> CommandService DoOneStep : Before ExecuteReverseCommandService");

            string serviceId = CommandService._ReverseCommandServiceId;

            object[] commandExecutionResult = this.kernel.ServicesManager.ExecuteInternalService(serviceId, this.commandTool.CommandData);

            success = this.CheckServiceExecutionResult(commandExecutionResult, serviceId);

            Debug.WriteLine(String.Format("========> CommandService DoOneStep : ExecuteReverseCommandService result = {0}", success));

            Debug.WriteLine("========> CommandService DoOneStep : After ExecuteReverseCommandService");

            return success;
        }

        /// <summary>
        /// Called by DoReset from Active and Running.
        /// </summary>
        protected bool ExecuteResetCommandService()
        {
            bool success = false;

            Debug.WriteLine("========> CommandService DoOneStep : Before ExecuteResetCommandService");

            string serviceId = CommandService._ResetCommandServiceId;

            object[] commandExecutionResult = this.kernel.ServicesManager.ExecuteInternalService(serviceId, this.commandTool.CommandData);

            success = this.CheckServiceExecutionResult(commandExecutionResult, serviceId);

            Debug.WriteLine(String.Format("========> CommandService DoOneStep : ExecuteResetCommandService result = {0}", success));

            Debug.WriteLine("========> CommandService DoOneStep : After ExecuteResetCommandService");

            return success;
        }

        /// <summary>
        /// Called by DoValue; no flag is written afterwards.
        /// </summary>
        protected bool ExecuteCommandValueService()
        {
            bool success = false;

            Debug.WriteLine("========> CommandService DoOneStep : Before ExecuteCommandValueService");

            string serviceId = CommandService._CommandValueServiceId;

            object[] commandExecutionResult = this.kernel.ServicesManager.ExecuteInternalService(serviceId, this.commandTool.CommandData);

            success = this.CheckServiceExecutionResult(commandExecutionResult, serviceId);

            Debug.WriteLine(String.Format("========> CommandService DoOneStep : ExecuteCommandValueService result = {0}", success));

            Debug.WriteLine("========> CommandService DoOneStep : After ExecuteCommandValueService");

            return success;
        }

        /// <summary>
        /// Turns a robot service's returned array into success, examining only the first slot. Null
        /// gives false without notice. A bool is returned as is. A string is read as XML and counts
        /// as success only when its first Error element has type "cancelled". Anything else,
        /// including an empty array or a null first slot, gives false and is reported.
        /// </summary>
        protected bool CheckServiceExecutionResult(object[] serviceReturn, string serviceId)
        {
            bool success = false;

            if (serviceReturn != null) // Result = null : bad call parameters...
            {
                if ((serviceReturn.Length != 0) && (serviceReturn[0] is bool))
                {
                    try
                    {
                        success = (bool)serviceReturn[0];
                    }
                    catch (InvalidCastException exception)
                    {
                        String error = String.Format(
                            CultureInfo.InvariantCulture,
                            CommandService._ErrorMsgCanNotEvaluateServiceExecutionResult,
                            this.GetType().FullName,
                            CommandService._FunctionNameCheckServiceExecutionResult,
                            serviceId,
                            typeof(bool).FullName,
                            serviceReturn[0].GetType().FullName);

                        Debug.Fail(error);
                        if (this.kernel != null)
                        {
                            this.kernel.ServicesManager.NotifyError(ErrorLevel.Error, error);
                        }
                        else
                        {
                            throw exception;
                        }

                    }
                }
                else if ((serviceReturn.Length != 0) && (serviceReturn[0] is string))
                {
                    // Example: a first result whose first Error element carries type="cancelled"
                    // returns true; one with no Error element, or an Error of another type,
                    // returns false with no notification, because success keeps its initial false.
                    using (XmlReader reader = Reading.CreateXmlReader((string)serviceReturn[0], true, true, true))
                    {
                        bool foundError = reader.ReadToFollowing("Error");
                        if (foundError)
                        {
                            string errorType = reader.GetAttribute("type");
                            if (errorType == "cancelled")
                            {
                                success = true;
                            }
                        }
                    }
                }
                else
                {
                    // Reports the missing or unexpected result through Debug.Fail and, when a
                    // kernel exists, the services manager; the method then returns false.
                    String error = String.Format(
                        CultureInfo.InvariantCulture,
                        CommandService._ErrorMsgNoNoServiceReturnedData,
                        this.GetType().FullName,
                        CommandService._FunctionNameCheckServiceExecutionResult,
                        serviceId);

                    Debug.Fail(error);

                    if (this.kernel != null)
                    {
                        this.kernel.ServicesManager.NotifyError(ErrorLevel.Error, error);
                    }
                }
            }

            return success;
        }

        #endregion

        #region Device SystemConnectedOperation event handler

        /// <summary>
        /// Listens to the connected flag's ValueChanged event, subscribed in BeforeRun and removed
        /// in AfterRun. An argument that is not a boolean value-changed argument is ignored. The
        /// new value activates or deactivates every managed component, then the connect command is
        /// re-activated, so a connection can always be requested even after a disconnect
        /// deactivated the components.
        /// </summary>
        void ConnectedStateChangedHandler(object sender, EventArgs eventArguments)
        {
            if (eventArguments != null)
            {
                DataComponentBase<Boolean>.ValueChangedEventArguments argument = eventArguments as DataComponentBase<Boolean>.ValueChangedEventArguments;

                if (argument != null)
                {
                    bool newConnectedValue = argument.DataValue;

                    if (newConnectedValue == true)
                    {
                        this.componentManager.ActivateComponents(true);

                    }
                    else
                    {
                        this.componentManager.ActivateComponents(false);
                    }

                    // Keep active component
                    this.connectCommandDataComponent.Activated = true;
                }
            }
        }

        #endregion
    }
    #endregion
}
