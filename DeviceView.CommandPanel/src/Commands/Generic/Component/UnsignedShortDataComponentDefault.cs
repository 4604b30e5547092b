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
    /// Class of the UInt16 data component that gather infos (data and tool) of a data.
    /// </summary>
    public class UnsignedShortDataComponentDefault : ValueDataComponentBase<UInt16>
    {
        #region Constructors-Destructor

        /// <summary>
        /// Constructor of UnsignedShortDataComponentDefault.
        /// </summary>
        public UnsignedShortDataComponentDefault(IKernel kernel)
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
        public override bool ValuesAreEquals(UInt16 value1, UInt16 value2)
        {
            return (value1 == value2);
        }

        #endregion Compare Methods

        /// <summary>
        /// Convert a value from a string.
        /// </summary>
        /// <param name="valueString">Value string to convert.</param>
        /// <returns>Value converted from the string.</returns>
        public override UInt16 ConvertValueFromString(string valueString)
        {
            // default value
            UInt16 convertedValue = _DefaultValue;

            // Null or empty text is reported and returns 0.
            if (!String.IsNullOrEmpty(valueString))
            {
                // On failure TryParse sets convertedValue to 0. So "-1", "70000" (above 65535) and
                // "abc" all give 0.
                if (!UInt16.TryParse(valueString, out convertedValue))
                {
                    Debug.Fail(String.Format(CultureInfo.InvariantCulture,
                                _ErrorMsgCanNotConvertValueToType,
                                GetType().FullName,
                                _FunctionNameConvertValueFromString,
                                valueString,
                                typeof(UInt16).FullName));
                }
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture,
                                _ErrorMsgCanNotConvertValueToType,
                                GetType().FullName,
                                _FunctionNameConvertValueFromString,
                                valueString,
                                typeof(UInt16).FullName));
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
        private const String _ErrorMsgCanNotConvertValueToType = 
            "{0}-{1} : can not convert the value \"{2}\" to the type \"{3}\".";

        /// <summary>
        /// Name of the root configuration XML node.
        /// </summary>
        private const String _RootXmlNodeName = "UnsignedShortDataComponentBaseConfiguration";

        /// <summary>
        /// Default value.
        /// </summary>
        private const UInt16 _DefaultValue = 0;

        #endregion Private constants
    }
}
