/*
 * Supplies the double-specific hooks the numeric range base class calls: coercing checked values
 * to double, building a new range of the same kind, and finding the representable doubles just
 * below and above a value by stepping its IEEE 754 bit pattern.
 */
namespace ParametersManager.Valorizations.Attributes.Ranges
{

    using System;
    using System.Globalization;
    sealed class DoubleRange : NumericRange
    {

        /// <summary>
        /// Default bounds are short.MinValue and short.MaxValue, that is -32768 to 32767.
        /// </summary>
        public DoubleRange()
            : base(short.MinValue, short.MaxValue)
        {

        }

        public DoubleRange(IComparable min, IComparable max)
            : base(min, max)
        {

        }

        protected override object ConvertToRangeType(object valueToCheck)
        {
            object convertedValue;
            string s = valueToCheck as string;
            if (s != null)
            {
                double d = 0;
                bool success = double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture ,out d);
                if (success)
                {
                    convertedValue = d;
                }
                else
                {
                    convertedValue = valueToCheck;
                }
            }
            else
            {
                try
                {
                    convertedValue = Convert.ToDouble(valueToCheck);
                }
                catch
                {
                    convertedValue = valueToCheck;
                }
            }

            return convertedValue;
        }

        /// <summary>
        /// Arguments arrive as (max, min) and are passed on as (min, max).
        /// </summary>
        protected override NumericRange CreateNumericRange(IComparable max, IComparable min)
        {
            return new DoubleRange(min, max);
        }

        /// <summary>
        /// Returns the adjacent representable double below the value. A non-double box throws
        /// and gives 0.
        /// </summary>
        protected override IComparable GetPreviousValue(object value)
        {
            double d;

            try
            {
                d = StepDouble((double)value, -1);
            }
            catch
            {
                d = 0;
            }

            return d;
        }

        protected override IComparable GetNextValue(object value)
        {
            double d;

            try
            {
                d = StepDouble((double)value, 1);
            }
            catch
            {
                d = 0;
            }

            return d;

        }

        /// <summary>
        /// Adding 1 to the bit pattern moves away from zero and subtracting moves toward it, so the
        /// sign picks which one gives the larger value: 1.0 steps up to 1.0000000000000002. Zero,
        /// including -0.0, steps to plus or minus double.Epsilon, and NaN and infinities come back
        /// unchanged.
        /// </summary>
        private static double StepDouble(double d, int direction)
        {
            if (double.IsNaN(d) || double.IsInfinity(d))
            {
                return d;
            }
            if (d == 0)
            {
                return direction > 0 ? double.Epsilon : -double.Epsilon;
            }
            long bits = BitConverter.DoubleToInt64Bits(d);
            bits += ((d > 0) == (direction > 0)) ? 1 : -1;
            return BitConverter.Int64BitsToDouble(bits);
        }
    }
}
