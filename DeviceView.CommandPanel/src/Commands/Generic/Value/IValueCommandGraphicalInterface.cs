using System.Drawing;

namespace DeviceView.CommandPanel.Commands.Generic.Value
{
    public delegate void ValueCommandValueChangedDelegate<CommandValueType>(object sender, CommandValueType value);

    public delegate void ValueCommandDisplayedValueChangedDelegate(object sender, string displayedValue);

    /// <summary>
    /// Answers whether a character typed into the displayed value is accepted.
    /// </summary>
    public delegate bool ValueCommandDisplayedValueCheckCharDelegate(object sender, char newChar);

    public delegate void ValueCommandDisplayedValueValidatedDelegate(object sender, string displayedValue);

    /// <summary>
    /// The request states of a value command, as its request data component holds them.
    /// </summary>
    public static class RequestStateIds
    {
        public const int FailedToMemorizeRequest = -1;
        public const int NoMemorizedRequest = 0;
        public const int Memorized = 1;
        public const int RequestTerminated = 2;
        public const int RequestInProgress = 3;
    }

    /// <summary>
    /// The control of a value command: the value, its bounds and steps, and the text shown.
    /// </summary>
    public interface IValueCommandGraphicalInterface<CommandValueType> : ICommandBaseGraphicalInterface
    {
        Color DisplayedValueBackColor { get; set; }
        Color DisplayedValueForeColor { get; set; }
        bool DisplayedValueEnabled { get; set; }
        bool DisplayedValueVisible { get; set; }
        void SetValue(object sender, CommandValueType newValue);
        CommandValueType GetValue();
        CommandValueType MinimumValue { get; set; }
        CommandValueType MaximumValue { get; set; }
        CommandValueType ValueMinimumStep { get; set; }
        CommandValueType ValueMaximumStep { get; set; }
        event ValueCommandValueChangedDelegate<CommandValueType> ValueChanged;
        void SetDisplayedValue(object sender, string newValue);
        string GetDisplayedValue();
        string DisplayedMinimumValue { get; set; }
        string DisplayedMaximumValue { get; set; }
        event ValueCommandDisplayedValueChangedDelegate DisplayedValueChanged;
        event ValueCommandDisplayedValueValidatedDelegate DisplayedValueValidated;
        ValueCommandDisplayedValueCheckCharDelegate DisplayedValueCheckChar { get; set; }
        string ValueLabel { get; set; }
        string MinimumValueLabel { get; set; }
        string MaximumValueLabel { get; set; }
    }
}
