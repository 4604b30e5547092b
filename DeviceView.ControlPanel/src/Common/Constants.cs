namespace DeviceView.ControlPanel.Common {
    using DeviceView.ControlPanel.Architecture;
    using System.Collections.Generic;

    /// <summary>
    /// Constants of the plugin
    /// </summary>
    class Constants {
        /// <summary>
        /// Panel Id
        /// </summary>
        public const string PANELID_ATTRIBUTE = "panelId";

        /// <summary>
        /// Constants background service
        /// </summary>
        public const string BACKGROUND_SERVICE_ID = "CommandBackgroundService";
        /// <summary>
        /// "BackGround" with a capital G is part of the identifier and must match its registered
        /// spelling exactly.
        /// </summary>
        public const string BACKGROUND_SERVICE_LOOP_ID = "CommandBackGroundManager";

        /// <summary>
        /// Constants panel configuration
        /// </summary>
        public const string CONF_ZONES_PATH = "MDL#ExtraDataPM|CFG#CommandPanelZones";

        ///<summary>
        /// Path of the synchronized parameter
        ///</summary>
        public const string SYNCHRONIZED_PARAM_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        /// <summary>
        /// State configuration path
        /// </summary>
        public const string ATV_COMMAND_STATES_CONF = "MDL#Environment|CFG#ATVCommandState";

        /// <summary>
        /// State command active allowed
        /// </summary>
        public const string STATE_ACTIVE_COMMAND_ALLOWED = "MDL#Environment|CFG#ATVCommandState|PRM#State_ActiveCommandAllowed|ATB#command.state";

        /// <summary>
        /// Command connect
        /// </summary>
        public const string COMMAND_CONNECT = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Connect|ATB#command.state";

        /// <summary>
        /// Command disconnect
        /// </summary>
        public const string COMMAND_DISCONNECT = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Disconnect|ATB#command.state";

        /// <summary>
        /// Command connected
        /// </summary>
        public const string STATE_IS_CONNECTED = "MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state";

        /// <summary>
        /// Command run
        /// </summary>
        public const string COMMAND_RUN = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Run|ATB#command.state";

        /// <summary>
        /// State run
        /// </summary>
        public const string STATE_RUN_ALLOOWED = "MDL#Environment|CFG#ATVCommandState|PRM#State_RunAllowed|ATB#command.state";

        /// <summary>
        /// State run command enabled
        /// </summary>
        public const string STATE_RUN_COMMAND_ENABLED = "MDL#Environment|CFG#ATVCommandState|PRM#State_RunCommandEnabled|ATB#command.state";

        /// <summary>
        /// Command stop
        /// </summary>
        public const string COMMAND_STOP = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Stop|ATB#command.state";

        /// <summary>
        /// State running
        /// </summary>
        public const string STATE_RUNNING = "MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state";

        /// <summary>
        /// Command forward
        /// </summary>
        public const string COMMAND_FORWARD = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Forward|ATB#command.state";

        /// <summary>
        /// State forward
        /// </summary>
        public const string STATE_FORWARD_ALLOWED = "MDL#Environment|CFG#ATVCommandState|PRM#State_ForwardAllowed|ATB#command.state";

        /// <summary>
        /// Command reverse
        /// </summary>
        public const string COMMAND_REVERSE = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Reverse|ATB#command.state";

        /// <summary>
        /// State forward state
        /// </summary>
        public const string STATE_FORWARD_STATE = "MDL#Environment|CFG#ATVCommandState|PRM#State_ForwardState|ATB#command.state";

        /// <summary>
        /// Command value
        /// </summary>
        public const string COMMAND_VALUE = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Value|ATB#command.value";

        /// <summary>
        /// State value allowed
        /// </summary>
        public const string STATE_VALUE_ALLOWED = "MDL#Environment|CFG#ATVCommandState|PRM#State_ValueAllowed|ATB#command.state";

        /// <summary>
        /// Command reset
        /// </summary>
        public const string COMMAND_RESET = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Reset|ATB#command.state";

        /// <summary>
        /// Reset allowed
        /// </summary>
        public const string STATE_RESET_ALLOWED = "MDL#Environment|CFG#ATVCommandState|PRM#State_ResetAllowed|ATB#command.state";

        /// <summary>
        /// Local Forcing active
        /// </summary>
        public const string STATE_LOCAL_FORCING_ACTIVE = "MDL#Environment|CFG#ATVCommandState|PRM#State_LocalForcingActive|ATB#command.state";

        /// <summary>
        /// Local Stop active
        /// </summary>
        public const string STATE_LOCAL_STOPPED_ACTIVE = "MDL#Environment|CFG#ATVCommandState|PRM#State_LocalStopActive|ATB#command.state";

        /// <summary>
        /// State min value
        /// </summary>
        public const string STATE_MIN_VALUE = "MDL#Environment|CFG#ATVCommandState|PRM#State_MinValue|ATB#command.value";

        /// <summary>
        /// State min value label
        /// </summary>
        public const string STATE_MIN_VALUE_LABEL = "MDL#Environment|CFG#ATVCommandState|PRM#State_MinValueLabel|ATB#command.label";

        /// <summary>
        /// State max value
        /// </summary>
        public const string STATE_MAX_VALUE = "MDL#Environment|CFG#ATVCommandState|PRM#State_MaxValue|ATB#command.value";

        /// <summary>
        /// State max value label
        /// </summary>
        public const string STATE_MAX_VALUE_LABEL = "MDL#Environment|CFG#ATVCommandState|PRM#State_MaxValueLabel|ATB#command.label";

        /// <summary>
        /// State value label
        /// </summary>
        public const string STATE_VALUE_LABEL = "MDL#Environment|CFG#ATVCommandState|PRM#State_ValueLabel|ATB#command.label";

        /// <summary>
        /// State current fault
        /// </summary>
        public const string STATE_CURRENT_FAULT = "MDL#Environment|CFG#ATVCommandState|PRM#State_CurrentFaultLabel|ATB#command.label";

        /// <summary>
        /// State current status
        /// </summary>
        public const string STATE_CURRENT_STATUS = "MDL#Environment|CFG#ATVCommandState|PRM#State_CurrentStatusLabel|ATB#command.label";

        /// <summary>
        /// Main state fault label
        /// </summary>
        public const string STATE_MAIN_FAULT = "MDL#Environment|CFG#ATVCommandState|PRM#State_FaultLabel|ATB#command.label";

        /// <summary>
        /// Main state status label
        /// </summary>
        public const string STATE_MAIN_STATUS = "MDL#Environment|CFG#ATVCommandState|PRM#State_StatusLabel|ATB#command.label";

        /// <summary>
        /// State in fault
        /// </summary>
        public const string STATE_IN_FAULT = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#InFault|ATB#value";
    }

    /// <summary>
    /// Events to declare in the panel manager
    /// </summary>
    public class CommandPanelManagerEvents {
        /// <summary>
        /// State value changed in the device
        /// </summary>
        public IStateValueChangedHandler stateChanged;
        /// <summary>
        /// The command counterpart of stateChanged.
        /// </summary>
        public ICommandValueChangedHandler commandChanged;

        /// <summary>
        /// List of state in the setup to handle
        /// </summary>
        public List<State> statesListToMonitore = new List<State>();
        /// <summary>
        /// The field names end in "Monitore" exactly as spelled. Renaming them breaks every caller.
        /// </summary>
        public List<Command> commandsListToMonitore = new List<Command>(); 
    }

    /// <summary>
    /// Object state
    /// </summary>
    public class State {
        /// <summary>
        /// Id
        /// </summary>
        public string Id;

        /// <summary>
        /// Attribute in the architecture
        /// </summary>
        public ParametersManager.Valorizations.Attributes.IAttribute attribute;

        /// <summary>
        /// Path of the state
        /// </summary>
        public string path;

        /// <summary>
        /// Value of the state
        /// </summary>
        public string value;

        /// <summary>
        /// Handler 
        /// </summary>
        public ZoneStateValueChangedHandler stateChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        public State(string Id, ParametersManager.Valorizations.Attributes.IAttribute attribute, string path, string value) {
            // Id, attribute, path and value are stored as given. Null is not checked, and value is
            // used as the starting value.
            this.Id = Id;
            this.attribute = attribute;
            this.path = path;
            this.value = value;
        }

        /// <summary>
        /// Release resources
        /// </summary>
        public void Clear() {
            // After Clear every field except the handler is null. The stateChanged handler is left
            // attached.
            Id = null;
            attribute = null;
            path = null;
            value = null;
        }
    }

    /// <summary>
    /// Object Command
    /// </summary>
    public class Command {
        /// <summary>
        /// Id
        /// </summary>
        public string Id;

        /// <summary>
        /// Attribute in the architecture
        /// </summary>
        public ParametersManager.Valorizations.Attributes.IAttribute attribute;

        /// <summary>
        /// Path of the command
        /// </summary>
        public string path;

        /// <summary>
        /// Value of the command
        /// </summary>
        public string value;

        /// <summary>
        /// Handler
        /// </summary>
        public ZoneCommandValueChangedHandler commandChanged;


        /// <summary>
        /// Service id path
        /// </summary>
        public string ServiceId;

        /// <summary>
        /// Constructor
        /// </summary>
        public Command(string Id, ParametersManager.Valorizations.Attributes.IAttribute attribute, string path, string value) {
            // ServiceId is not set here. It stays null until it is assigned separately.
            this.Id = Id;
            this.attribute = attribute;
            this.path = path;
            this.value = value;
        }

        /// <summary>
        /// Release resources
        /// </summary>
        public void Clear() {
            // ServiceId and the commandChanged handler survive Clear. Only Id, attribute, path and
            // value are reset.
            Id = null;
            attribute = null;
            path = null;
            value = null;
        }
    }

    /// <summary>
    /// State monitored in the device
    /// </summary>
    public class MonitoredState {
        /// <summary>
        /// Attribute
        /// </summary>
        public readonly ParametersManager.Valorizations.Attributes.IAttribute attribute = null;

        /// <summary>
        /// Value
        /// </summary>
        public string value = null;

        /// <summary>
        /// Identifier
        /// </summary>
        public string Id;

        /// <summary>
        /// Constructor
        /// </summary>
        public MonitoredState(string Id, ParametersManager.Valorizations.Attributes.IAttribute attribute) {
            // A value of null means no value has been read yet. It is filled in later through the
            // public field.
            this.value = null;
            this.attribute = attribute;
            this.Id = Id;
        }
    }

    /// <summary>
    /// Command monitored in the device
    /// </summary>
    public class MonitoredCommand {
        /// <summary>
        /// Attribute
        /// </summary>
        public readonly ParametersManager.Valorizations.Attributes.IAttribute attribute = null;

        /// <summary>
        /// Value
        /// </summary>
        public string value = null;

        /// <summary>
        /// Identifier
        /// </summary>
        public string Id;

        /// <summary>
        /// Constructor
        /// </summary>
        public MonitoredCommand(string Id, ParametersManager.Valorizations.Attributes.IAttribute attribute) {
            // A value of null means no value has been read yet. Only value and Id can change
            // later, because attribute is readonly.
            this.value = null;
            this.attribute = attribute;
            this.Id = Id;
        }
    }
}
