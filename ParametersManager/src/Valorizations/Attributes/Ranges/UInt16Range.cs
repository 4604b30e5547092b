/*
 * Supplies the UInt16-specific hooks of the numeric range base class: coercion of checked values
 * to ushort, creation of same-kind ranges with default bounds 0 to 65535, and the neighbouring
 * integer values.
 */
namespace ParametersManager.Valorizations.Attributes.Ranges
{
    using System;
    using System.Globalization;

    /// <summary>
    /// This class is used to create a range specific to UInt16 types.
    /// Le range est de [0..65535]
    /// </summary>
    sealed class UInt16Range : NumericRange
    {

        
        public UInt16Range()
            : base(UInt16.MinValue, UInt16.MaxValue)
        {
          
        }


        public UInt16Range(IComparable min, IComparable max)
            : base(min, max)
        {

        }

        /// <summary>
        /// Strings parse with NumberStyles.Any under the invariant culture, so "1,000" gives 1000
        /// while "70000" and "-1" fail; other objects go through Convert.ToUInt16. A failure
        /// returns the original value unchanged, not an exception.
        /// </summary>
        protected override object ConvertToRangeType(object valueToCheck)
        {
            object convertedValue;
            string s = valueToCheck as string;
            if (s != null)
            {
                UInt16 b = 0;
                bool success = UInt16.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture ,out b);
                if (success)
                {
                    convertedValue = b;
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
                    convertedValue = Convert.ToUInt16(valueToCheck);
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
            return new UInt16Range(min, max);
        }

        /// <summary>
        /// Unboxing anything but a boxed ushort throws and yields 0. The subtraction runs in int,
        /// so for 0 the cast back gives 65535 unless compiled checked, where it throws and yields
        /// 0.
        /// </summary>
        protected override IComparable GetPreviousValue(object value)
        {
            UInt16 b;

            try
            {
                b = (UInt16)((UInt16)value - 1);
            }
            catch
            {
                b = 0;
            }

            return b;
        }

        /// <summary>
        /// For 65535 the int sum 65536 maps back to 0 whether the cast wraps or throws.
        /// </summary>
        protected override IComparable GetNextValue(object value)
        {
            UInt16 b;

            try
            {
                b = (UInt16)((UInt16)value + 1);
            }
            catch
            {
                b = 0;
            }

            return b;

        }
    }
}
