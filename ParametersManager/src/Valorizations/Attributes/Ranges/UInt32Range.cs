/*
 * Supplies the UInt32-specific hooks of the numeric range base class: coercion of checked values
 * to uint, creation of same-kind ranges with default bounds 0 to 4294967295, and the neighbouring
 * integer values.
 */
namespace ParametersManager.Valorizations.Attributes.Ranges
{
    using System;
    using System.Globalization;

    sealed class UInt32Range : NumericRange
    {

        
        public UInt32Range()
            : base(UInt32.MinValue, UInt32.MaxValue)
        {
          
        }


        public UInt32Range(IComparable min, IComparable max)
            : base(min, max)
        {

        }

        /// <summary>
        /// Strings parse with NumberStyles.Any under the invariant culture; other objects go
        /// through Convert.ToUInt32, so 3.7 becomes 4. Any failure returns the original value
        /// unchanged.
        /// </summary>
        protected override object ConvertToRangeType(object valueToCheck)
        {
            object convertedValue;
            string s = valueToCheck as string;
            if (s != null)
            {
                UInt32 u = 0 ;
                bool success = UInt32.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture ,out u);
                if (success)
                {
                    convertedValue = u;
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
                    convertedValue = Convert.ToUInt32(valueToCheck);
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
            return new UInt32Range(min, max);
        }

        /// <summary>
        /// Here the arithmetic stays in uint, so 0 - 1 wraps to 4294967295 unless compiled checked,
        /// where it throws and gives 0; a box of any other type also gives 0.
        /// </summary>
        protected override IComparable GetPreviousValue(object value)
        {
            UInt32 u;

            try
            {
                u = (UInt32)value - 1;
            }
            catch
            {
                u = 0;
            }

            return u;
        }

        /// <summary>
        /// 4294967295 + 1 gives 0 whether the addition wraps or throws.
        /// </summary>
        protected override IComparable GetNextValue(object value)
        {
            UInt32 u;

            try
            {
                u = (UInt32)value + 1;
            }
            catch
            {
                u = 0;
            }

            return u;

        }
    }
}
