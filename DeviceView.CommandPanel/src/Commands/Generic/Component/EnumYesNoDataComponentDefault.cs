using System;
using System.Diagnostics;
using System.Globalization;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using DeviceView.CommandPanel.Panels.Generic;
using static Tools.Xml.CustomNodeReader;


namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    /// <summary>
    /// Class of the enum data component Yes No that gather infos (data and tool) of a data.
    /// Enum Yes No (true = "YES", false = "NO")
    /// </summary>
    public class EnumYesNoDataComponentDefault : BoolDataComponentDefault
    {
        /// <summary>
        /// Name of the function "ConvertValueFromAttributeValue".
        /// </summary>
        private const String _FunctionNameConvertValueFromAttributeValue = "ConvertValueFromAttributeValue";

        /// <summary>
        /// Template of the error message CanNotEvaluateAttributeValue.
        /// </summary>
        private const String _ErrorMsgCanNotEvaluateAttributeValue =
            "{0}-{1} : can not evaluate the \"{2}\" attribute value \"{3}\" to the type \"Enum Yes/No\".";

        /// <summary>
        /// Name "YES" for the value YES(true).
        /// </summary>
        private const String _YesValue = "YES";

        /// <summary>
        /// Name "NO" for the value NO(false).
        /// </summary>
        private const String _NoValue = "NO";

        #region Constructors-Destructor

        /// <summary>
        /// Constructor of EnumYesNoDataComponentDefault.
        /// </summary>
        public EnumYesNoDataComponentDefault(IKernel kernel)
            : base(kernel)
        {

        }

        #endregion Constructors-Destructor

        #region Methods

        #region Conversions Methods

        /// <summary>
        /// Convert a value from a string.
        /// </summary>
        /// <param name="valueString">Value string to convert.</param>
        /// <returns>Value converted from the string.</returns>
        public override bool ConvertValueFromString(string valueString)
        {
            // default value
            bool convertedValue = false;

            // Null or empty text is reported through Debug.Fail and yields false. Debug.Fail only
            // acts in debug builds, so in release the caller silently gets false.
            if (!String.IsNullOrEmpty(valueString))
            {
                bool hasToBeConverted = true;

                // Matching upper-cases with the current culture, so "yes", "Yes" and "YES" all
                // give true.
                if (valueString.ToUpper().Equals(_YesValue))
                {
                    convertedValue = true;
                }
                else
                {
                    // "NO" in any case keeps false and counts as a valid conversion. Any other
                    // text, such as "1" or "TRUE", also returns false, but it is reported as a
                    // failure.
                    if (!valueString.ToUpper().Equals(_NoValue))
                    {
                        hasToBeConverted = false;
                    }
                }

                // hasToBeConverted only decides whether to report. The returned value is already
                // settled at this point.
                if (!hasToBeConverted)
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture,
                                _ErrorMsgCanNotConvertValueToType,
                                GetType().FullName,
                                _FunctionNameConvertValueFromString,
                                valueString,
                                typeof(bool).FullName));
                }
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture,
                                _ErrorMsgCanNotConvertValueToType,
                                GetType().FullName,
                                _FunctionNameConvertValueFromString,
                                valueString,
                                typeof(bool).FullName));
            }

            return (convertedValue);
        }

        /// <summary>
        /// Convert a value from an attribute value.
        /// </summary>
        /// <param name="attributeValue">Atribute value.</param>
        /// <returns>Value converted from the string.</returns>
        protected override bool ConvertValueFromAttributeValue(object attributeValue)
        {
            // default value
            bool convertedValue = false;

            try
            {
                // Unboxing requires the boxed object to be exactly UInt32. A boxed Int32 or UInt16
                // throws InvalidCastException even if it holds 1. A null reference throws
                // NullReferenceException, which this catch does not handle.
                UInt32 value = (UInt32)attributeValue;

                // Only 1 maps to YES. 0, 2 or any other number maps to NO before the reversal
                // below.
                if (value == 1) // YES = 1
                {
                    convertedValue = true;
                }

                // Reversal is applied after the mapping. With ReverseAttributeValue set, 1 gives
                // false and 0 gives true.
                if (ReverseAttributeValue)
                {
                    convertedValue = !convertedValue;
                }
            }
            catch (InvalidCastException)
            {
                // manage exception
                String message = String.Format(CultureInfo.InvariantCulture,
                            _ErrorMsgCanNotEvaluateAttributeValue,
                            GetType().FullName,
                            _FunctionNameConvertValueFromAttributeValue,
                            ValueAttributeFullPath,
                            attributeValue);

                // After a failed cast the result stays false and the reversal step is skipped.
                Debug.Fail(message);
            }

            return (convertedValue);
        }

        /// <summary>
        /// Convert a value to an atribute value.
        /// </summary>
        /// <param name="value">Value of the data.</param>
        /// <returns>Attribute value converted from the data value.</returns>
        protected override object ConvertValueToAttributeValue(bool value)
        {
            // default value
            String convertedValue = _NoValue;

            // Reversal is applied before choosing the text. With reversal on, true is written as
            // "NO" and false as "YES".
            if (ReverseAttributeValue)
            {
                value = !value;
            }

            if (value)
            {
                convertedValue = _YesValue;
            }

            // The attribute value is returned as the text "YES" or "NO", not as a number.
            return (convertedValue);
        }

        #endregion Conversions Methods

        #endregion Methods
    }
}
