using System;
using System.Collections.ObjectModel;

namespace Operate.Common
{
    /// <summary>
    /// parameter information for setting parameter transfer structure class.
    /// </summary>
    [Serializable]
    public class SettingParamControlInfo : ParamControlInfo
    {
        /// <summary>
        /// Gets or sets a value indicating whether the parameter is a NumericUpDown or a combobox control.
        /// NumericUpDown for numeric value, combobox for enum value.
        /// </summary>
        public ValueControlType ValueControlType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the parameter is available (not greyed credentialy).
        /// </summary>
        public bool ValueControlEnabled { get; set; }

        /// <summary>
        /// Gets or sets the list of item's name that constitute the enum parameter.
        /// </summary>
        public Collection<string> EnumItems { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the control value doesn't need to be validated
        /// </summary>
        public bool ControlNotValidated { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the control is safety validation is needed
        /// </summary>
        public bool SafetyValidated { get; set; }
    }

    /// <summary>
    /// Enum container for type of  control parameter.
    /// default = unknown
    /// Combobox for enum parameters
    /// NumericUpDown for numeric parameters
    /// </summary>
    [Serializable]
    public enum ValueControlType
    {
        /// <summary>
        /// The unassigned value control type
        /// </summary>
        Unassigned, 

        /// <summary>
        /// The combobox based controller
        /// </summary>
        Combobox, 

        /// <summary>
        /// The NumericUpDown based controller
        /// </summary>
        NumericUpDown, 

        /// <summary>
        /// The names the operate models and panel give the same two controllers.
        /// </summary>
        ComboBox = Combobox,
        Enumeration = Combobox,
        Enumerator = Combobox,
        Integer = NumericUpDown,
        Text = NumericUpDown,
    }
}
