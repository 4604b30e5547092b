using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;
using System;
using System.Diagnostics;
using System.Globalization;

namespace DeviceView.CommandPanel.Commands.Generic.Value.GraphicalInterface
{
    /// <summary>Integer command value type default graphical interface.</summary>
    public class ValueCommandIntegerDefaultGraphicalInterface : ValueCommandBaseGraphicalInterface<int>
    {
#region Constants

        private const string _FunctionNameComputeValueFromIntegerValue = "ComputeValueFromIntegerValue";

        private const string _ErrorMsgCanNotConvertValue = "{0}-{1} : can not convert value \"{2}\" from type \"{3}\" to type \"{4}\".";

#endregion

#region Constructors and Destructors

        /// <summary>Initializes a new instance of the ValueCommandIntegerDefaultGraphicalInterface class.</summary>
        public ValueCommandIntegerDefaultGraphicalInterface() : base()
        {
        }

#endregion

#region Methods

        /// <summary>Determines if two values are equals.</summary>
        /// <param name="value1">Value 1.</param>
        /// <param name="value2">Value 2.</param>
        /// <returns>True if values are equals, false otherwise.</returns>
        protected override bool ValuesAreEquals(int value1, int value2)
        {
            return value1 == value2;
        }

        /// <summary>Computes a value from an integer.</summary>
        /// <param name="integerValue">The integer.</param>
        /// <returns>The corresponding value.</returns>
        protected override int ComputeValueFromIntegerValue(int integerValue)
        {
            // The result is returned unchanged when no overflow occurs.
            int value = 0;

            try
            {
                // The value is an int already, so it never overflows and the catch block is never
                // reached; the value is passed through as is.
                value = integerValue;
            }
            catch (OverflowException exception)
            {
                // Kept in the same shape as the other typed variants so every variant reports a
                // failed conversion the same way in debug builds.
                Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertValue,
                                         this.GetType().FullName,
                                         _FunctionNameComputeValueFromIntegerValue,
                                         integerValue,
                                         typeof(int).FullName,
                                         typeof(int).FullName));

                // Rethrowing the caught object this way resets its stack trace to this line.
                throw exception;
            }

            return value;
        }

        /// <summary>Computes an integer value from a value.</summary>
        /// <param name="value">The value.</param>
        /// <returns>The corresponding integer.</returns>
        protected override int ComputeIntegerValueFromValue(int value)
        {
            return value;
        }

#endregion
    }
}
