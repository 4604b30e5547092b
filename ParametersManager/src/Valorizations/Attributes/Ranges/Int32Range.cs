/*
 * Supplies the Int32-specific steps that NumericRange relies on: converting a value to a boxed
 * Int32, building an Int32Range from two bounds, and stepping a value up or down by one. The
 * parameterless constructor spans the whole Int32 type. A failed conversion returns the input
 * unchanged, so NumericRange's type test rejects it and the value is inside, before and after no
 * range.
 */
using System;
using System.Globalization;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    internal sealed class Int32Range : NumericRange
    {
        public Int32Range()
            : base(Int32.MinValue, Int32.MaxValue)
        {
        	
        }

        public Int32Range(IComparable min, IComparable max)
            : base(min, max)
        {
        	
        }

        protected override object ConvertToRangeType(object valueToCheck)
        {
            object value;

            string s = valueToCheck as string;

            if (null != s)
            {
                Int32 vConvert = 0;
                // NumberStyles.Any with the invariant culture accepts whitespace, a sign and
                // thousands separators, so " -1,500 " becomes -1500, while "3000000000" or "abc"
                // stays a string.
                if (Int32.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out vConvert))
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
                    // Convert.ToInt32 rounds fractional numbers and maps null to 0; an overflowing
                    // or unconvertible object throws and is returned unchanged.
                    value = Convert.ToInt32(valueToCheck);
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
            return new Int32Range(min, max);
        }

        protected override IComparable GetPreviousValue(object value)
        {
            Int32 ivalue;

            try
            {
                // Unboxing accepts only a boxed Int32, so a value of any other type, or null,
                // lands in the catch and gives 0.
                ivalue = (Int32)value - 1;
            }
            catch
            {
                ivalue = 0;
            }

            return ivalue;
        }

        protected override IComparable GetNextValue(object value)
        {
            Int32 ivalue;

            try
            {
                ivalue = (Int32)value + 1;
            }
            catch
            {
                ivalue = 0;
            }

            return ivalue;
        }
    }
}
