using System.Drawing;

namespace DeviceView.CommandPanel.Commands.Generic.Trigger
{
    public delegate void TriggerCommandStateEventHandler(object sender, bool state);

    /// <summary>
    /// The request states of a trigger command, as its request data component holds them.
    /// </summary>
    public enum CommandRequestStates
    {
        Refused = -1,
        None = 0,
        Request = 1,
        Accepted = 2
    }

    /// <summary>
    /// The control of a trigger command.
    /// </summary>
    public interface ITriggerCommandGraphicalInterface : ICommandBaseGraphicalInterface
    {
        TriggerCommand.CommandModes CommandMode { get; set; }
        Color TriggerBackColor { get; set; }
        Color TriggerForeColor { get; set; }
        string TriggerLabel { get; set; }
        Image TriggerPicture { get; set; }
        bool TriggerPictureVisible { get; set; }
        bool TriggerEnabled { get; set; }
        bool TriggerVisible { get; set; }
        void ActivateTrigger(object sender, bool activate);
        bool TriggerIsActivated();
        event TriggerCommandStateEventHandler TriggerLaunched;
        event TriggerCommandStateEventHandler TriggerReleased;
    }
}
