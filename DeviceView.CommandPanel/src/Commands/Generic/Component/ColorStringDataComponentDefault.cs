using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using ArchitectureLayer.Architecture;
using Tools.Xml;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    /// <summary>
    /// <code>ColorStringDataComponentDefault</code> class definition.
    /// </summary>
    public class ColorStringDataComponentDefault :
        ValueDataComponentBase<Color>
    {
        #region Attributes/Enumerations

        #region Constants
        /// <summary>
        /// <code>ConvertValueFromString</code> function name.
        /// </summary>
        private const string _FunctionNameConvertValueFromString = "ConvertValueFromString";

        /// <summary>
        /// Error message errorMessage for <code>can not get color component "{2}" from "{3}".</code>.
        /// </summary>
        private const string _ErrorMsgCanNotGetColorComponentFromString = "{0}-{1} : error while getting the \"{2}\" color component from the color description \"{3}\".";

        /// <summary>
        /// <code>ColorStringDataComponentDefault></code> XML construction entities name.
        /// </summary>
        private const string _RootXmlNodeName = "ColorStringDataComponentBaseConfiguration";

        /// <summary>
        /// The number of color components we will use (4, the ARGB standard).
        /// </summary>
        private const int _ColorComponentsCount = 4;

        /// <summary>
        /// The color format.
        /// </summary>
        private const string _ColorFormat = "{0};{1};{2};{3}";
        #endregion

        /// <summary>
        /// Description of the color.
        /// </summary>
        /// <remarks>
        /// 1) First element of the description : Alpha
        /// 2) Second element of the description : Red
        /// 3) Third element of the description : Green
        /// 4) Fourth element of the description : Blue
        /// </remarks>
        public enum ColorComponentIds : int
        {
            /// <summary>
            /// First element of a color description: Alpha.
            /// </summary>
            Alpha = 0,

            /// <summary>
            /// Second element of a color description: Red.
            /// </summary>
            Red,

            /// <summary>
            /// Third element of the color description: Green.
            /// </summary>
            Green,

            /// <summary>
            /// Fourth element of the color description: Blue.
            /// </summary>
            Blue
        };
        #endregion

        #region Variables
        /// <summary>
        /// Color string data component delimiter.
        /// </summary>
        private readonly char[] colorComponentSeparator = new char[] {';'};
        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// Default constructor of <code>ColorStringDataComponentDefault</code> class.
        /// </summary>
        /// <param name="kernel">
        /// Product specific kernel.
        /// </param>
        public ColorStringDataComponentDefault(IKernel kernel) :
            base(kernel)
        {
            // The root element name is changed so the base reader looks for
            // ColorStringDataComponentBaseConfiguration.
            RootXmlReaderProvider.NodeName = _RootXmlNodeName;
        }
        #endregion

        #region Functions

        /// <summary>
        /// Compare two values of the value component.
        /// </summary>
        /// <param name="value1">
        /// First value to compare.
        /// </param>
        /// <param name="value2">
        /// Second value to compare.
        /// </param>
        /// <returns>
        /// If <code>true</code>, the two values are the same ; else, the two values are different.
        /// </returns>
        public override bool ValuesAreEquals(Color value1, Color value2)
        {
            // Color.Equals also compares names and known-colour status, so two colours with the
            // same ARGB value can still compare as different. For example, a named Red and
            // FromArgb(255, 255, 0, 0) are not equal.
            return value1.Equals(value2);
        }

        /// <summary>
        /// Convert a value as string to a color.
        /// </summary>
        /// <param name="valueString">
        /// String value to convert to the type of the color.
        /// </param>
        /// <returns>
        /// The string value converted to a color.
        /// </returns>
        public override Color ConvertValueFromString(string valueString)
        {
            // A null, empty, or not four-part input returns Color.Empty without raising a debug
            // failure.
            Color color = Color.Empty;
            bool valueConvertionSucceded = !string.IsNullOrEmpty(valueString);

            if (valueConvertionSucceded)
            {
                // The split limit of 4 keeps any extra separators inside the last part.
                // "255;1;2;3;4" gives a Blue part of "3;4", which then fails to parse and throws.
                string[] splittedValueString = valueString.Split(colorComponentSeparator, _ColorComponentsCount);

                // With fewer than four parts, for example "255;0;0", no component is parsed and
                // Color.Empty is returned.
                if (splittedValueString.Length == _ColorComponentsCount)
                {
                    int colorAlphaComponent;
                    string colorAlphaComponentString = splittedValueString[(int) ColorComponentIds.Alpha];

                    try
                    {
                        // int.Parse uses the current culture with the Integer style. Leading and
                        // trailing spaces such as " 12" are accepted, but a parse failure is
                        // rethrown to the caller after the debug failure.
                        colorAlphaComponent = int.Parse(colorAlphaComponentString);
                    }
                    catch (System.ArgumentNullException)
                    {
                        Debug.Fail(
                                string.Format(CultureInfo.InvariantCulture,
                                               _ErrorMsgCanNotGetColorComponentFromString,
                                               GetType().FullName,
                                               _FunctionNameConvertValueFromString,
                                               ColorComponentIds.Alpha,
                                               valueString));

                        // Rethrow to allow the calling code to inspect the exception
                        throw;
                    }
                    catch (System.FormatException)
                    {
                        Debug.Fail(
                                string.Format(CultureInfo.InvariantCulture,
                                               _ErrorMsgCanNotGetColorComponentFromString,
                                               GetType().FullName,
                                               _FunctionNameConvertValueFromString,
                                               ColorComponentIds.Alpha,
                                               valueString));

                        // Rethrow to allow the calling code to inspect the exception
                        throw;
                    }
                    catch (System.OverflowException)
                    {
                        Debug.Fail(
                                string.Format(CultureInfo.InvariantCulture,
                                               _ErrorMsgCanNotGetColorComponentFromString,
                                               GetType().FullName,
                                               _FunctionNameConvertValueFromString,
                                               ColorComponentIds.Alpha,
                                               valueString));

                        // Rethrow to allow the calling code to inspect the exception
                        throw;
                    }

                    // Red, Green and Blue are parsed in the same way as Alpha, each one reporting
                    // its own component name in the debug message.
                    int colorRedComponent;
                    string colorRedComponentString = splittedValueString[(int) ColorComponentIds.Red];

                    try
                    {
                        colorRedComponent = int.Parse(colorRedComponentString);
                    }
                    catch (System.ArgumentNullException)
                    {
                        Debug.Fail(
                                string.Format(CultureInfo.InvariantCulture,
                                               _ErrorMsgCanNotGetColorComponentFromString,
                                               GetType().FullName,
                                               _FunctionNameConvertValueFromString,
                                               ColorComponentIds.Red,
                                               valueString));

                        // Rethrow to allow the calling code to inspect the exception
                        throw;
                    }
                    catch (System.FormatException)
                    {
                        Debug.Fail(
                                string.Format(CultureInfo.InvariantCulture,
                                               _ErrorMsgCanNotGetColorComponentFromString,
                                               GetType().FullName,
                                               _FunctionNameConvertValueFromString,
                                               ColorComponentIds.Red,
                                               valueString));

                        // Rethrow to allow the calling code to inspect the exception
                        throw;
                    }
                    catch (System.OverflowException)
                    {
                        Debug.Fail(
                                string.Format(CultureInfo.InvariantCulture,
                                               _ErrorMsgCanNotGetColorComponentFromString,
                                               GetType().FullName,
                                               _FunctionNameConvertValueFromString,
                                               ColorComponentIds.Red,
                                               valueString));

                        // Rethrow to allow the calling code to inspect the exception
                        throw;
                    }

                    int colorGreenComponent;
                    string colorGreenComponentString = splittedValueString[(int) ColorComponentIds.Green];

                    try
                    {
                        colorGreenComponent = int.Parse(colorGreenComponentString);
                    }
                    catch (System.ArgumentNullException)
                    {
                        Debug.Fail(
                                string.Format(CultureInfo.InvariantCulture,
                                               _ErrorMsgCanNotGetColorComponentFromString,
                                               GetType().FullName,
                                               _FunctionNameConvertValueFromString,
                                               ColorComponentIds.Green,
                                               valueString));

                        // Rethrow to allow the calling code to inspect the exception
                        throw;
                    }
                    catch (System.FormatException)
                    {
                        Debug.Fail(
                                string.Format(CultureInfo.InvariantCulture,
                                               _ErrorMsgCanNotGetColorComponentFromString,
                                               GetType().FullName,
                                               _FunctionNameConvertValueFromString,
                                               ColorComponentIds.Green,
                                               valueString));

                        // Rethrow to allow the calling code to inspect the exception
                        throw;
                    }
                    catch (System.OverflowException)
                    {
                        Debug.Fail(
                                string.Format(CultureInfo.InvariantCulture,
                                               _ErrorMsgCanNotGetColorComponentFromString,
                                               GetType().FullName,
                                               _FunctionNameConvertValueFromString,
                                               ColorComponentIds.Green,
                                               valueString));

                        // Rethrow to allow the calling code to inspect the exception
                        throw;
                    }

                    int colorBlueComponent;
                    string colorBlueComponentString = splittedValueString[(int) ColorComponentIds.Blue];

                    try
                    {
                        colorBlueComponent = int.Parse(colorBlueComponentString);
                    }
                    catch (System.ArgumentNullException)
                    {
                        Debug.Fail(
                                string.Format(CultureInfo.InvariantCulture,
                                               _ErrorMsgCanNotGetColorComponentFromString,
                                               GetType().FullName,
                                               _FunctionNameConvertValueFromString,
                                               ColorComponentIds.Blue,
                                               valueString));

                        // Rethrow to allow the calling code to inspect the exception
                        throw;
                    }
                    catch (System.FormatException)
                    {
                        Debug.Fail(
                                string.Format(CultureInfo.InvariantCulture,
                                               _ErrorMsgCanNotGetColorComponentFromString,
                                               GetType().FullName,
                                               _FunctionNameConvertValueFromString,
                                               ColorComponentIds.Blue,
                                               valueString));

                        // Rethrow to allow the calling code to inspect the exception
                        throw;
                    }
                    catch (System.OverflowException)
                    {
                        Debug.Fail(
                                string.Format(CultureInfo.InvariantCulture,
                                               _ErrorMsgCanNotGetColorComponentFromString,
                                               GetType().FullName,
                                               _FunctionNameConvertValueFromString,
                                               ColorComponentIds.Blue,
                                               valueString));

                        // Rethrow to allow the calling code to inspect the exception
                        throw;
                    }

                    // Color.FromArgb throws ArgumentException when a component lies outside 0 to
                    // 255. For example, "256;0;0;0" passes int.Parse but fails here.
                    color = Color.FromArgb(colorAlphaComponent, colorRedComponent, colorGreenComponent,
                                                    colorBlueComponent);
                }
            }

            // The result is Color.Empty when the input is empty or does not have four parts;
            // otherwise it is the parsed colour, or an exception has already been thrown.
            return color;
        }

        /// <summary>
        /// Convert a value as color to a string.
        /// </summary>
        /// <param name="value">
        /// Color value to convert to the type of string.
        /// </param>
        /// <returns>
        /// The color value converted to a string.
        /// </returns>
        public virtual string ConvertValueToString(Color value)
        {
            // The output uses the A;R;G;B order that ConvertValueFromString reads. For example, an
            // opaque red gives "255;255;0;0", which round-trips to the same ARGB value but not to
            // a named colour.
            return string.Format(CultureInfo.InvariantCulture, _ColorFormat, value.A, value.R, value.G, value.B);
        }
        #endregion

        #region Generic methods
        /// <summary>
        /// Convert a value in the type of the attribute value to the value to the type of the component's value (generic implementation from base class).
        /// Used when the attribute value changed. The value will change only if the new value is different.
        /// </summary>
        /// <param name="attributeValue">
        /// Value to convert in the color type.
        /// </param>
        /// <returns>
        /// The value converted in the component's value type.
        /// </returns>
        protected override Color ConvertValueFromAttributeValue(object attributeValue)
        {
            // The attribute is turned into text with ToString, so a null attribute value throws
            // NullReferenceException here before any parsing starts.
            return ConvertValueFromString(attributeValue.ToString());
        }

        /// <summary>
        /// Convert a value to the type of the attribute value to the value to the type of the component's value (generic implementation from base class).
        /// Used when the attribute value changed. The value will change only if the new value is different.
        /// </summary>
        /// <param name="value">
        /// Value to convert in the type of the attribute.
        /// </param>
        /// <returns>
        /// The value converted in the value type of the attribute.
        /// </returns>
        protected override object ConvertValueToAttributeValue(Color value)
        {
            // Attributes always receive the string form, never a Color object, so reading and
            // writing go through the same "A;R;G;B" text.
            return ConvertValueToString(value);
        }
        #endregion
    }
}
