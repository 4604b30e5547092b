namespace ParametersManager.Valorizations.Attributes.Ranges
{

    using System;
    using System.Globalization;
    /// <summary>
    /// The default bounds are short.MinValue and short.MaxValue, not the full double range.
    /// </summary>
    sealed class DoubleRange : NumericRange
    {

        public DoubleRange()
            : base(short.MinValue, short.MaxValue)
        {

        }

        public DoubleRange(IComparable min, IComparable max)
            : base(min, max)
        {

        }

        /// <summary>
        /// Text that does not parse, or objects that cannot be converted, are returned unchanged
        /// for the caller to handle.
        /// </summary>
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
        /// The parameters arrive as (max, min) and are passed to the constructor as (min, max).
        /// </summary>
        protected override NumericRange CreateNumericRange(IComparable max, IComparable min)
        {
            return new DoubleRange(min, max);
        }

        /// <summary>
        /// Subtracting double.Epsilon leaves any normal-magnitude value unchanged; for example 1.0
        /// - Epsilon == 1.0. A non-double box throws and gives 0.
        /// </summary>
        protected override IComparable GetPreviousValue(object value)
        {
            double d;

            try
            {
                d = (double)((double)value - double.Epsilon);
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
                d = (double)((double)value + double.Epsilon);
            }
            catch
            {
                d = 0;
            }

            return d;

        }
    }
}
