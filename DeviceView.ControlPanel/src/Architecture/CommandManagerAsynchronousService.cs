/*
 * Polls, on a periodic loop, the attributes listed in a shared CommandPanelManagerEvents object
 * and raises its stateChanged or commandChanged handler when a value moves. BeforeRun takes the
 * loop period and that events object, then records every command's current value so that values
 * already present at start-up do not fire. Each DoOneStep then scans all states before all
 * commands. The cached string in each monitored entry is the only memory between steps, and
 * changes are found by plain string comparison of AsString output.
 */
using System;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Descriptors;
using ArchitectureLayer.Architecture;
using DeviceView.ControlPanel.Common;

namespace DeviceView.ControlPanel.Architecture
{
    /// <summary>
    /// Action service to launch asynchronously.
    /// </summary>
    public class CommandManagerAsynchronousService : AsynchronousServiceLoop
    {
        /// <summary>
        /// Must match the id the manager uses to start and stop this service.
        /// </summary>
        private const string SERVICE_ID = "CommandManagerService";
        CommandPanelManagerEvents commandPanelManagerEvents; 

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">Owner of the service (brick).</param>
        public CommandManagerAsynchronousService(IDeviceBrick serviceOwner)
            : base(SERVICE_ID , serviceOwner)
        {
        }

        // service initialization before asynchronous execution thread loop
        public override bool BeforeRun(params object[] arguments)
        {
            if (arguments != null && arguments.Length == 2)
            {
                // The boxed value must be exactly a ushort for this unboxing cast to succeed; the
                // manager passes a ushort constant, so for example 200 unboxes here and becomes
                // the wait time of the loop.
                ushort synchroPeriod = (ushort)arguments[0];
                this.ChangeWaitTime(synchroPeriod);
                this.commandPanelManagerEvents = (CommandPanelManagerEvents)arguments[1];
            }
            
            // Runs after the events object is stored, because it reads that object's command list.
            InitializeCommandsValues();
            return true;
        }


        // service finalization after asynchronous execution thread loop
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return new object[] { true };
        }


        // service loop method
        protected override void DoOneStep()
        {
            ReadAllStates();
            ReadAllCommands();
        }

        private void ReadAllStates()
        {
            for (ushort i = 0; i < commandPanelManagerEvents.statesListToMonitore.Count; i++)
            {
                MonitoredState state = commandPanelManagerEvents.statesListToMonitore[i];
                string ValueQueried = state.attribute.AsString();
                string ValueOnMemory = state.value;

                if (ValueOnMemory != ValueQueried)
                {
                    // The cache is updated before the handler runs, so a later poll that reads the
                    // same value does not raise it again.
                    commandPanelManagerEvents.statesListToMonitore[i].value = ValueQueried;
                    commandPanelManagerEvents.stateChanged(this, state);
                }
            }
        }

        private void ReadAllCommands()
        {
            for (ushort i = 0; i < commandPanelManagerEvents.commandsListToMonitore.Count; i++)
            {
                MonitoredCommand command = commandPanelManagerEvents.commandsListToMonitore[i];
                string ValueQueried = command.attribute.AsString();


                // Boolean commands act as one-shot triggers. A read of "True" raises the handler,
                // and the attribute is then written back to "False", so the next step does not
                // fire again; their cached value is not used. Other types fire on any change from
                // the cached string, for example "2" after "1".
                if (command.attribute.DataType.Id == "Boolean")
                {
                    if (ValueQueried == Boolean.TrueString)
                    {
                        commandPanelManagerEvents.commandChanged(this, command);
                        //write command in false after calling action
                        commandPanelManagerEvents.commandsListToMonitore[i].attribute.ChangeFromString(this, Boolean.FalseString);
                    }
                }
                else
                {
                    string ValueOnMemory = command.value;

                    if (ValueOnMemory != ValueQueried)
                    {
                        commandPanelManagerEvents.commandsListToMonitore[i].value = ValueQueried;
                        commandPanelManagerEvents.commandChanged(this, command);
                    }
                }
            }
        }

        private void InitializeCommandsValues()
        {
            for (ushort i = 0; i < commandPanelManagerEvents.commandsListToMonitore.Count; i++)
            {
                MonitoredCommand command = commandPanelManagerEvents.commandsListToMonitore[i];
                string ValueQueried = command.attribute.AsString();

                commandPanelManagerEvents.commandsListToMonitore[i].value = ValueQueried;
            }
        }
    }
}
