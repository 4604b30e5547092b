using System.Windows.Forms;
using System.Xml;

namespace DeviceView.CommandPanel.Panels.Generic
{
    /// <summary>
    /// A command shown in a command panel: its control, its configuration and the panel's life
    /// cycle hooks.
    /// </summary>
    public interface ICommand : ICommandToolCustomer
    {
        string Id { get; }
        string Title { get; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        Control Control { get; }
        void LoadConfiguration(string configurationFilePath);
        void LoadConfiguration(XmlReader configurationReader);
        void Initialize();
        void Release();
        void CommandPanelIsInitialized();
        void CommandPanelIsGoingToBeReleased();
        void CommandPanelIsGoingToBeDisplayed();
        void CommandPanelIsGoingToBeHidden();
        void CommandPanelIsGoingToBeActivated();
        void CommandPanelIsGoingToBeDeactivated();
        void LaunchCommand(params object[] arguments);
    }

    /// <summary>
    /// The command that activates its panel; the panel hands itself as activation manager.
    /// </summary>
    public interface IActivateCommandPanelCommand : ICommand
    {
        ICommandPanelActivationManager CommandPanelActivationManager { get; set; }
    }
}
