using System.Collections.Generic;

namespace DeviceView.ControlPanel.Common
{
    /// <summary>
    /// Watches the zones' states and commands and runs the commands' services.
    /// </summary>
    public interface ICommandPanelManager
    {
        void RegisterZoneIdStates(List<State> states);

        void RegisterServiceIdCommands(List<Command> commands);

        bool LaunchMonitoreService();

        object[] LaunchCommandService(string serviceId);

        void Release();
    }
}
