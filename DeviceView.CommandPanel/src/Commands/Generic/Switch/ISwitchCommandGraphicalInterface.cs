/*
 * Defines the contract between a two-state switch command and the control that draws it. Each of
 * the two states has matching colour, label, picture, enabled and visible members. Each also has
 * an activate method that takes the sender, a query, and entered and left events that carry a
 * bool. The flag enum packs the control's whole look into one value, and that value keys the title
 * pictures. A delegate of the same shape lets a handler turn one such value into another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DeviceView.CommandPanel.Commands.Generic.Switch
{
    /// <summary>
    /// The flags that describe what a switch control shows; title pictures are keyed by their
    /// combinations.
    /// </summary>
    [Flags]
    public enum SwitchCommandGraphicalState
    {
        /// <summary>
        /// NullState has no bit of its own, so it matches a value only when no flag is set.
        /// </summary>
        NullState = 0,
        Visible = 1,
        Enabled = 2,
        FirstStateVisible = 4,
        FirstStateEnabled = 8,
        FirstStateOn = 16,
        SecondStateVisible = 32,
        SecondStateEnabled = 64,
        /// <summary>
        /// Each flag is a distinct power of two, so a combination is their sum. For example,
        /// Visible, Enabled and FirstStateOn together give 1 + 2 + 16 = 19.
        /// </summary>
        SecondStateOn = 128
    }

    public delegate void SwitchCommandStateEventHandler(object sender, bool state);

    public delegate SwitchCommandGraphicalState SwitchCommandGraphicalStateUpdateHandler(object sender, SwitchCommandGraphicalState state);

    /// <summary>
    /// The control of a two-state switch command.
    /// </summary>
    public interface ISwitchCommandGraphicalInterface : ICommandBaseGraphicalInterface
    {
        SwitchCommand.CommandModes CommandMode { get; set; }

        Color FirstStateBackColor { get; set; }
        Color FirstStateForeColor { get; set; }
        string FirstStateLabel { get; set; }
        Image FirstStatePicture { get; set; }
        bool FirstStatePictureVisible { get; set; }
        bool FirstStateEnabled { get; set; }
        bool FirstStateVisible { get; set; }
        event SwitchCommandStateEventHandler FirstStateEntered;
        event SwitchCommandStateEventHandler FirstStateLeft;
        void ActivateFirstState(object sender, bool activate);
        bool FirstStateIsActivated();

        Color SecondStateBackColor { get; set; }
        Color SecondStateForeColor { get; set; }
        string SecondStateLabel { get; set; }
        Image SecondStatePicture { get; set; }
        bool SecondStatePictureVisible { get; set; }
        bool SecondStateEnabled { get; set; }
        bool SecondStateVisible { get; set; }
        event SwitchCommandStateEventHandler SecondStateEntered;
        event SwitchCommandStateEventHandler SecondStateLeft;
        void ActivateSecondState(object sender, bool activate);
        bool SecondStateIsActivated();

        IDictionary<SwitchCommandGraphicalState, Image> StateTitlePictures { get; set; }
        SwitchCommandGraphicalStateUpdateHandler TitlePictureGraphicalStateUpdateHandler { get; set; }
    }
}
