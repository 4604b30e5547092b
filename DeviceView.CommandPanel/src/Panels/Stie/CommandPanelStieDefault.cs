/*
 * Abstract STIE panel whose RegisterCommands creates the default command set: activate,
 * forward/reverse, run/stop, state and fault reports, and reset. Each command is built from a
 * fixed id and the kernel, and exposed through read-only properties. Only the activate command is
 * passed to RegisterCommand here. Because CommandPanelStieBase sends its safety notifications over
 * RegisteredCommands, the other commands receive them only once they are registered.
 */
using DeviceView.CommandPanel.Commands.Stie.ActivateCommandPanel;
using DeviceView.CommandPanel.Commands.Stie.RunStop;
using DeviceView.CommandPanel.Commands.Stie.ForwardReverse;
using DeviceView.CommandPanel.Commands.Stie.Reset;
using DeviceView.CommandPanel.Commands.Stie.SingleReport;


namespace DeviceView.CommandPanel.Panels.Stie
{
    public abstract class CommandPanelStieDefault : CommandPanelStieBase
    {
        #region Constructors

        public CommandPanelStieDefault()
        {
        }

        #endregion Constructors

        #region Methods
        /// <summary>
        /// Each call replaces the previous command objects. The fields are assigned before
        /// RegisterCommand, so the ActivateCommandPanelCommand property already returns the new
        /// instance.
        /// </summary>
        protected override void RegisterCommands()
        {
            activateCommandPanelCommand =
                new ActivateCommandPanelCommandStie(_ActivateCommandPanelCommandStieId, kernel);

            forwardReverseCommand = 
                new ForwardReverseCommandStie(_ForwardReverseCommandStieId, kernel);

            runStopCommand = 
                new RunStopCommandStie(_RunStopCommandStieId, kernel);

            // State and fault use the same SingleReportCommandStie type and differ only by the id
            // they are built with.
            stateCommand =
                new SingleReportCommandStie(_StateCommandStieId, kernel);

            faultCommand =
                new SingleReportCommandStie(_FaultCommandStieId, kernel);
            resetCommand =
               new ResetCommandStie(_ResetCommandStieId, kernel);

            RegisterCommand(ActivateCommandPanelCommand);
        }
        #endregion Methods

        #region Properties
        #region ActivateCommandPanel
        protected const string _ActivateCommandPanelCommandStieId = "ActivateCommandStie";
        /// <summary>
        /// The command fields stay null until RegisterCommands runs, so the properties below return
        /// null before that.
        /// </summary>
        private ActivateCommandPanelCommandStie activateCommandPanelCommand = null;
        #endregion ActivateCommandPanel

        #region RunStop
        public const string _RunStopCommandStieId = "RunStopCommandStie";
        private RunStopCommandStie runStopCommand = null;
        #endregion RunStop

        #region ForwardReverse
        public const string _ForwardReverseCommandStieId = "ForwardReverseCommandStie";
        private ForwardReverseCommandStie forwardReverseCommand = null;
        #endregion ForwardReverse

        #region Reset
        public const string _ResetCommandStieId = "ResetCommandStie";
        private ResetCommandStie resetCommand = null;
        #endregion Reset

        #region State
        public const string _StateCommandStieId = "StateCommandStie";
        private SingleReportCommandStie stateCommand = null;
        #endregion State

        #region Fault
        public const string _FaultCommandStieId = "FaultCommandStie";
        private SingleReportCommandStie faultCommand = null;
        #endregion Fault


        /// <summary>
        /// Read-only access for derived panels. With no setters, the instances change only when
        /// RegisterCommands runs again.
        /// </summary>
        protected ActivateCommandPanelCommandStie ActivateCommandPanelCommand
        {
            get
            {
                return activateCommandPanelCommand;
            }
        }
        protected RunStopCommandStie RunStopCommand
        {
            get
            {
                return runStopCommand;
            }
        }
        protected ForwardReverseCommandStie ForwardReverseCommand
        {
            get
            {
                return forwardReverseCommand;
            }
        }
        protected ResetCommandStie ResetCommand
        {
            get
            {
                return resetCommand;
            }
        }
        protected SingleReportCommandStie StateCommand
        {
            get
            {
                return stateCommand;
            }
        }
        protected SingleReportCommandStie FaultCommand
        {
            get
            {
                return faultCommand;
            }
        }
        #endregion Properties
    }
}
