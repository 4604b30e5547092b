using System;
using System.Diagnostics;
using System.Globalization;

using ParametersManager.Valorizations.Attributes;
using DeviceView.CommandPanel.Panels.Generic;
using static Tools.Xml.CustomNodeReader;
using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    /// <summary>
    /// Class of the integer data component that gather infos (data and tool) of a data.
    /// </summary>
    public class IntegerDataComponentDefault : ValueDataComponentBase<int>
    {
        #region Constructors-Destructor

        /// <summary>
        /// Constructor of IntegerDataComponentDefault.
        /// </summary>
        public IntegerDataComponentDefault(IKernel kernel)
            : base(kernel)
        {
            // This replaces the node name set by the base constructor, so the component reads its
            // own configuration element.
            this.RootXmlReaderProvider.NodeName = _RootXmlNodeName;
        }

        #endregion Constructors-Destructor

        #region Methods

        #region Compare Methods

        /// <summary>
        /// Compare the 2 values.
        /// </summary>
        /// <param name="value1">Value 1.</param>
        /// <param name="value2">Value 2.</param>
        /// <returns>true if the 2 values are equals, false if not.</returns>
        public override bool ValuesAreEquals(int value1, int value2)
        {
            return (value1 == value2);
        }

        #endregion Compare Methods

        /// <summary>
        /// Convert a value from a string.
        /// </summary>
        /// <param name="valueString">Value string to convert.</param>
        /// <returns>Value converted from the string.</returns>
        public override int ConvertValueFromString(string valueString)
        {
            // default value
            int convertedValue = _DefaultValue; 

            // Null or empty text is reported and returns 0.
            if (!String.IsNullOrEmpty(valueString))
            {
                // On failure TryParse sets convertedValue to 0, not to the earlier default. So
                // "abc", or "3000000000" overflowing Int32, both give 0. The current culture
                // applies to sign symbols.
                if (!Int32.TryParse(valueString, out convertedValue))
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture,
                                _ErrorMsgCanNotConvertValueToType,
                                GetType().FullName,
                                _FunctionNameConvertValueFromString,
                                valueString,
                                typeof(int).FullName));
                }
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture,
                                _ErrorMsgCanNotConvertValueToType,
                                GetType().FullName,
                                _FunctionNameConvertValueFromString,
                                valueString,
                                typeof(int).FullName));
            }

            return (convertedValue);
        }

        #endregion Methods

        #region Private constants

        /// <summary>
        /// Name of the function "ConvertValueFromString".
        /// </summary>
        private const String _FunctionNameConvertValueFromString = "ConvertValueFromString";

        /// <summary>
        /// Template of the error message CanNotConvertValueToType.
        /// </summary>
        private const String _ErrorMsgCanNotConvertValueToType = "{0}-{1} : can not convert the value \"{2}\" to the type \"{3}\".";

        /// <summary>
        /// Name of the root configuration XML node.
        /// </summary>
        private const String _RootXmlNodeName = "IntegerDataComponentBaseConfiguration";

        /// <summary>
        /// Default value.
        /// </summary>
        private const int _DefaultValue = 0;

        #endregion Private constants
    }
}
