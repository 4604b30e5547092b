using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;
using System;
using System.Diagnostics;
using System.Globalization;

namespace DeviceView.CommandPanel.Commands.Generic.Value.GraphicalInterface
{
    /// <summary>Unsigned short integer command value type default graphical interface.</summary>
    public class ValueCommandUnsignedShortIntegerDefaultGraphicalInterface : ValueCommandBaseGraphicalInterface<ushort>
    {
#region Constants

        private const string _FunctionNameComputeValueFromIntegerValue = "ComputeValueFromIntegerValue";

        private const string _ErrorMsgCanNotConvertValue = "{0}-{1} : can not convert value \"{2}\" from type \"{3}\" to type \"{4}\".";

#endregion

#region Constructors and Destructors

        /// <summary>Initializes a new instance of the ValueCommandUnsignedShortIntegerDefaultGraphicalInterface class.</summary>
        public ValueCommandUnsignedShortIntegerDefaultGraphicalInterface() : base()
        {
        }

#endregion

#region Methods

        /// <summary>Determines if two values are equals.</summary>
        /// <param name="value1">Value 1.</param>
        /// <param name="value2">Value 2.</param>
        /// <returns>True if values are equals, false otherwise.</returns>
        protected override bool ValuesAreEquals(ushort value1, ushort value2)
        {
            return value1 == value2;
        }

        /// <summary>Computes a value from an integer.</summary>
        /// <param name="integerValue">The integer.</param>
        /// <returns>The corresponding value.</returns>
        protected override ushort ComputeValueFromIntegerValue(int integerValue)
        {
            ushort value = 0;

            try
            {
                // Whether an out-of-range integer such as 70000 or -1 throws here depends on the
                // checked context the project is compiled with; in an unchecked context it wraps
                // silently, for example 70000 becomes 4464 and -1 becomes 65535.
                value = (ushort)integerValue;
            }
            catch (OverflowException exception)
            {
                // Reports the failed conversion in debug builds before the exception is rethrown,
                // naming this type, the method, the rejected integer and both types.
                Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValue,
                                         this.GetType().FullName,
                                         _FunctionNameComputeValueFromIntegerValue,
                                         integerValue,
                                         typeof(int).FullName,
                                         typeof(ushort).FullName));

                throw exception;
            }

            return value;
        }

        /// <summary>Computes an integer value from a value.</summary>
        /// <param name="value">The value.</param>
        /// <returns>The corresponding integer.</returns>
        protected override int ComputeIntegerValueFromValue(ushort value)
        {
            // Widening from ushort to int never loses data: every value 0 to 65535 fits.
            return (int)value;
        }

#endregion
    }
}
