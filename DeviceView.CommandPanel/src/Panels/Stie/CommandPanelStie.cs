namespace DeviceView.CommandPanel.Panels.Stie
{
    /// <summary>
    /// The command panel the views files name: the default Stie panel with all its commands
    /// registered (activate, forward/reverse, run/stop, state, fault and reset, in that order).
    /// </summary>
    public class CommandPanelStie : CommandPanelStieDefault
    {
        protected override void RegisterCommands()
        {
            base.RegisterCommands();
            RegisterCommand(ForwardReverseCommand);
            RegisterCommand(RunStopCommand);
            RegisterCommand(StateCommand);
            RegisterCommand(FaultCommand);
            RegisterCommand(ResetCommand);
        }
    }
}
