using System.Windows.Forms;

namespace DeviceView.CommandPanel.Panels.Generic
{
    public delegate void CommandPanelTitleChangeDelegate(string title);

    public delegate void CommandPanelActivatedChangeDelegate(bool activated);

    /// <summary>
    /// Answers whether the panel may change to the wanted active state.
    /// </summary>
    public delegate bool ActivationRequestValidatorDelegate(bool activate);

    /// <summary>
    /// A command panel, alone or hosted by a multi command panel.
    /// </summary>
    public interface ICommandPanel
    {
        string Title { get; set; }
        event CommandPanelTitleChangeDelegate TitleChanged;
        bool IsInitialized { get; }
        bool IsReleased { get; }
        bool Enabled { get; set; }
        Control CommandPanelControl { get; }
        void Initialize();
        void Release();
        void LoadConfiguration(string configurationFilePath);
        event CommandPanelActivatedChangeDelegate ActivatedChanged;
    }

    /// <summary>
    /// The panel side of the activation command: the active state and the requests to change it.
    /// </summary>
    public interface ICommandPanelActivationManager
    {
        bool IsActive { get; }
        bool IsEnabled { get; }
        bool RequestActivation(bool activate);
        event CommandPanelActivatedChangeDelegate ActivatedChanged;
        ActivationRequestValidatorDelegate ActivationRequestValidator { get; set; }
    }
}
