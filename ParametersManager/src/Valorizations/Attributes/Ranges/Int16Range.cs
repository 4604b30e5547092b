/*
 * Supplies the Int16-specific steps that NumericRange relies on: converting a value to a boxed
 * Int16, building an Int16Range from two bounds, and stepping a value up or down by one. The
 * parameterless constructor spans the whole Int16 type. A failed conversion returns the input
 * unchanged, so NumericRange's type test rejects it and the value is inside, before and after no
 * range.
 */
using System;
using System.Globalization;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    internal sealed class Int16Range : NumericRange
    {
        public Int16Range()
            : base(Int16.MinValue, Int16.MaxValue)
        {

        }

        public Int16Range(IComparable min, IComparable max)
            : base(min, max)
        {

        }

        protected override object ConvertToRangeType(object valueToCheck)
        {
            object value;

            string s = valueToCheck as string;

            if (null != s)
            {
                Int16 vConvert = 0;
                // With NumberStyles.Any and the invariant culture, " 1,200 " parses to 1200, while
                // text that isn't a whole number within Int16, such as "40000", stays a string.
                if (Int16.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out vConvert))
                {
                    value = vConvert;
                }
                else
                {
                    value = valueToCheck;
                }
            }
            else
            {
                try
                {
                    // Convert.ToInt16 rounds fractional numbers and maps null to 0; an overflowing
                    // or unconvertible object throws and is returned unchanged.
                    value = Convert.ToInt16(valueToCheck);
                }
                catch
                {
                    value = valueToCheck;
                }
            }

            return value;
        }

        /// <summary>
        /// The parameters arrive max first, matching the order in which NumericRange.GetNewRange
        /// calls this method.
        /// </summary>
        protected override NumericRange CreateNumericRange(IComparable max, IComparable min)
        {
            return new Int16Range(min, max);
        }

        protected override IComparable GetPreviousValue(object value)
        {
            Int16 ivalue;

            try
            {
                // Unboxing accepts only a boxed Int16, so a value of any other type, or null,
                // lands in the catch and gives 0.
                ivalue = (Int16)((Int16)value - 1);
            }
            catch
            {
                ivalue = 0;
            }

            return ivalue;
        }

        protected override IComparable GetNextValue(object value)
        {
            Int16 ivalue;

            try
            {
                ivalue = (Int16)((Int16)value + 1);
            }
            catch
            {
                ivalue = 0;
            }

            return ivalue;
        }
    }
}
