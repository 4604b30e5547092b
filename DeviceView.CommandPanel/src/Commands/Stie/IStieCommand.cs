namespace DeviceView.CommandPanel.Commands.Stie
{
    /// <summary>
    /// A command told by its panel of the device's local stop, forced run and forced local states.
    /// </summary>
    public interface IStieCommand
    {
        void NotifyLocalStopState(bool activated);
        void NotifyForceRunState(bool activated);
        void NotifyForcedLocalState(bool activated);
    }
}
