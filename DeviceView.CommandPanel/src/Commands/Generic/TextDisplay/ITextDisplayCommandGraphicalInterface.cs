/*
 * Defines what a text display command needs from its control: text colours, enabled and visible
 * switches, setting the text with a sender, reading it back, and an event that passes the new
 * text.
 */
using System.Drawing;

namespace DeviceView.CommandPanel.Commands.Generic.TextDisplay
{
    public delegate void TextDisplayCommandTextChangedEventHandler(object sender, string textValue);

    /// <summary>
    /// The control of a text display command.
    /// </summary>
    public interface ITextDisplayCommandGraphicalInterface : ICommandBaseGraphicalInterface
    {
        Color TextBackColor { get; set; }
        Color TextForeColor { get; set; }
        bool TextEnabled { get; set; }
        bool TextVisible { get; set; }
        void SetTextValue(object sender, string textValue);
        string GetTextValue();
        event TextDisplayCommandTextChangedEventHandler TextValueChanged;
    }
}
