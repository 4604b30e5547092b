/*
 * Keeps the registry that links panel-level State and Command objects to the flat lists watched by
 * the polling service. Registration groups objects by id: the first object with a given id adds
 * one monitored entry, and later ones only join its group, so one polled attribute fans out to
 * every object in that group. When the service raises a state change, the manager copies the new
 * value into every State of the group and calls each State's handler. For a command change, it
 * runs each member's service through the kernel and passes the result to that member's handler.
 * Registration must finish before LaunchMonitoreService, and Release stops the service and
 * detaches the handlers.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;
using ParametersManager.Descriptors;
using ParametersManager.Valorizations;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using System.Diagnostics;
using DeviceView.ControlPanel.Common;

namespace DeviceView.ControlPanel.Architecture
{
    /// <summary>
    /// Shared between this manager and the polling service: the manager fills the lists and owns
    /// the handlers, while the service reads the lists, updates their cached values and raises the
    /// handlers.
    /// </summary>
    public class CommandPanelManagerEvents
    {
        public IStateValueChangedHandler stateChanged;
        public ICommandValueChangedHandler commandChanged;

        public List<MonitoredState> statesListToMonitore = new List<MonitoredState>();
        public List<MonitoredCommand> commandsListToMonitore = new List<MonitoredCommand>();
    }

    public class CommandPanelManager : ICommandPanelManager, IAsynchronousServiceLauncher 
    {
        private const string SERVICE_ID = "CommandManagerService";
        /// <summary>
        /// Handed to the service, which uses it as its wait time between steps.
        /// </summary>
        private const ushort synchroFrequency = 200;// synchro of the asynchronous thread

        private Dictionary<string, List<State>> dicoZoneIdStates = new Dictionary<string, List<State>>();
        private Dictionary<string, List<Command>> dicoZoneIdsCommands = new Dictionary<string, List<Command>>();
        public CommandPanelManagerEvents commandManagerEvents;
          
        /// <summary>
        /// Gets or sets the kernel for this panel manager.
        /// </summary>
        public IKernel Kernel { get; set; }

        /// <summary>
        /// Gets the system device brick.
        /// </summary>
        public SystemDeviceBrick SystemDevice { get; set; }

        /// <summary>
        /// Gets Parameters Manager port for the mix.
        /// </summary>
        public IParametersManagerPort SystemExtraDataPM { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="systemDevice">Superviseur VarInv system device.</param>
        public CommandPanelManager(SystemDeviceBrick systemDevice)
        {
            Debug.Assert(systemDevice != null);

            // keep context of the system
            this.Kernel = systemDevice.Kernel;
            this.SystemDevice = systemDevice;

            // get systemExtraData parameters manager
            this.SystemExtraDataPM = systemDevice.ExtraDataParametersManager;

            // Writes "ControlPanel" into this attribute on every construction when the attribute
            // exists; a missing attribute is skipped.
            IAttribute UseCommandPanelAttribute = this.SystemExtraDataPM.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#CommandPanelUses|ATB#Name");
            if (UseCommandPanelAttribute != null)
            {
                UseCommandPanelAttribute.ChangeFromString(this, "ControlPanel");
            }
           
          
            this.commandManagerEvents = new CommandPanelManagerEvents();
            this.commandManagerEvents.stateChanged += notifyStateChanged;
            this.commandManagerEvents.commandChanged += notifyCommandChanged;
        }

        // One Method Release called explicitly
        public void Release()
        {
            this.SystemDevice.StopAsynchronousDeviceService(SERVICE_ID);
            this.commandManagerEvents.stateChanged -= notifyStateChanged;
            this.commandManagerEvents.commandChanged -= notifyCommandChanged;
        }

        public void RegisterZoneIdStates(List<State> states)
        {
            foreach (State state in states)
            {
                // The id is the parent parameter id of the state's attribute, so states built from
                // the same parameter share one monitored entry, and only the first state's
                // attribute is polled.
                if (dicoZoneIdStates.ContainsKey(state.Id))
                {
                    List<State> oldStates = dicoZoneIdStates[state.Id];
                    oldStates.Add(state);
                    dicoZoneIdStates[state.Id] = oldStates;
                }
                else
                {
                    dicoZoneIdStates.Add(state.Id, new List<State> { state });
                    commandManagerEvents.statesListToMonitore.Add(new MonitoredState(state.Id , state.attribute));
                } 
            }
        }

        public void RegisterServiceIdCommands(List<Command> commands)
        {
            foreach (Command command in commands)
            {
                if (dicoZoneIdsCommands.ContainsKey(command.Id))
                {
                    List<Command> oldCommands = dicoZoneIdsCommands[command.Id];
                    oldCommands.Add(command);
                    dicoZoneIdsCommands[command.Id] = oldCommands;
                }
                else
                {
                    dicoZoneIdsCommands.Add(command.Id, new List<Command> { command });
                    commandManagerEvents.commandsListToMonitore.Add(new MonitoredCommand(command.Id, command.attribute));
                }
            }
        }

        private void notifyStateChanged(object sender, MonitoredState state)
        {
            string panelId = state.Id;

            // Parcourir la liste
            List<State> states = dicoZoneIdStates[panelId];
                       
            foreach (State st in states)
            {
                st.value = state.value;
                // Each State's own handler runs synchronously on the caller's thread, after its
                // value is set.
                st.stateChanged(this);
            }
        }

        private void notifyCommandChanged(object sender, MonitoredCommand command)
        {
            string panelId = command.Id;

            // Parcourir la liste
            List<Command> commands = dicoZoneIdsCommands[panelId];
           

            foreach (Command cmd in commands)
            {
                // The service runs once per registered command, so two commands that share an id
                // each run their own service.
                object[] arguments = LaunchCommandService(cmd.ServiceId);
                cmd.commandChanged(this, arguments); 
            }
        }

        public bool LaunchMonitoreService()
        {
            // The service must already exist on the device under this id; the two values passed
            // below match what its BeforeRun reads: a ushort period, then the events object.
            Debug.Assert(this.SystemDevice.AsynchronousServiceExists(SERVICE_ID) == true);
            Debug.Assert(this.commandManagerEvents != null);

            // Launch asynchronous service of SystemDevice.
            this.SystemDevice.ExecuteAsynchronousDeviceService(SERVICE_ID, this, synchroFrequency, commandManagerEvents);
            
            return true;
        }

        public object[] LaunchCommandService(string serviceId)
        {
            // The result of this check is ignored; the service is executed with an empty argument
            // array either way.
            this.Kernel.ServicesManager.SynchronousServiceRegistered(serviceId);
            object[] arguments = new object[] { };
            return this.Kernel.ServicesManager.ExecuteInternalService(serviceId, arguments);
        }

        public List<string> RetreiveDicoZoneIDControl(IParametersManagerPort ParameterManagerToUse)
        {
            List<string> listIds = new List<string>();

            // Each parameter under this configuration names one zone through its panelId
            // attribute; a missing configuration yields an empty list, never null.
            IConfiguration config = ParameterManagerToUse.GetElement("MDL#ExtraDataPM|CFG#CommandPanelZones") as IConfiguration;
            if (config != null)
            {
                foreach (IParameter parameter in config.GetParameters())
                {
                    IAttribute panelIdAttribute = parameter.GetAttribute("panelId");
                    string panelId = panelIdAttribute.AsString();
                    listIds.Add(panelId);
                }
            }
            return listIds;
        }
        #region IAsynchronousServiceLauncher Members

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            System.Diagnostics.Debug.WriteLine("Command manager service notify finish");
        }

        #endregion

       
    }//end class
}//end namespace
