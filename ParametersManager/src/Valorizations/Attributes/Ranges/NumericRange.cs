/*
 * Holds an inclusive pair of bounds of one numeric type and answers whether a value lies inside,
 * below or above them, after a subclass converts the value to that type. Split removes one value
 * and returns what is left as zero, one or two smaller ranges. It uses the subclass to step a
 * value by one and to build the new ranges, and a leftover of a single value becomes a SetRange.
 * Range calls Split when a value covered by a numeric range is removed from an allowed or
 * forbidden list.
 */
using System;
using System.Diagnostics;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    // thread safe
    public abstract class NumericRange : IValueRange, INumericRange
    {
        /// <summary>
        /// Runtime type of the lower bound; a value whose converted form is not an instance of this
        /// type is never inside, before or after the range.
        /// </summary>
        private readonly Type baseType;
        private IComparable maxValue;
        private IComparable minValue;

        protected abstract Object ConvertToRangeType(object valueToCheck);

        protected NumericRange(IComparable minValue, IComparable maxValue)
        {
            this.MINValue = minValue;
            this.MAXValue = maxValue;

            // Both bounds must have the same type and min must not exceed max; this is only
            // asserted in debug builds, and a null min throws here.
            this.baseType = this.MINValue.GetType();
            Debug.Assert(this.baseType.IsInstanceOfType(this.MAXValue));
            Debug.Assert(this.MINValue.CompareTo(this.MAXValue) <= 0);
        }

        #region INumericRange Members

        private IComparable MAXValue
        {
            get 
            {
                lock(this)
                {
                    return this.maxValue;
                }
            }

            set
            {
                lock (this)
                {
                    this.maxValue = value;
                }
            }
        }

        private IComparable MINValue
        {
            get
            {
                lock (this)
                {
                    return this.minValue;
                }
            }

            set
            {
                lock (this)
                {
                    this.minValue = value;
                }
            }
        }

        public object MaxValue
        {
            get 
            {
                return MAXValue;
            }
        }

        public object MinValue
        {
            get 
            {
                return MINValue;
            }
        }

        #endregion

        #region IValueRange Members

        /// <summary>
        /// The bounds are inclusive: in the range 1..10 the string "10" converts to 10 and is in
        /// range, while "11" and "abc" are not.
        /// </summary>
        public bool IsInRange(object valueToCheck)
        {
            bool ret = false;

            object v = ConvertToRangeType(valueToCheck);
            if (this.baseType.IsInstanceOfType(v))
            {
                if ((this.MINValue.CompareTo(v) <= 0) && 
                    (this.MAXValue.CompareTo(v) >= 0))
                {
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns true only when the converted value lies below the minimum; an unconvertible
        /// value gives false here, in IsAfterRange and in IsInRange alike.
        /// </summary>
        public bool IsBeforeRange(object valueToCheck)
        {
            bool ret = false;

            object v = ConvertToRangeType(valueToCheck);
            if (this.baseType.IsInstanceOfType(v))
            {
                if (this.MINValue.CompareTo(v) > 0)
                {
                    ret = true;
                }
            }

            return ret;
        }

        public bool IsAfterRange(object valueToCheck)
        {
            bool ret = false;

            object v = ConvertToRangeType(valueToCheck);
            if (this.baseType.IsInstanceOfType(v))
            {
                if (this.MAXValue.CompareTo(v) < 0)
                {
                    ret = true;
                }
            }

            return ret;
        }

        #endregion

        protected abstract NumericRange CreateNumericRange(IComparable max, IComparable min);

        protected abstract IComparable GetPreviousValue(object value);
        
        protected abstract IComparable GetNextValue(object value);

        /// <summary>
        /// Expects a value inside the range, which Range.RemoveFromValues ensures by calling it
        /// only on a range that contains the value. For 5..10, splitting 5 gives 6..10, splitting
        /// 10 gives 5..9, and splitting 7 gives 5..6 and 8..10. For 5..6, splitting 5 gives a
        /// SetRange holding 6; for 5..5 the result is an empty array.
        /// </summary>
        public virtual IValueRange[] Split(Object value)
        {
            IValueRange[] range;
            value = ConvertToRangeType(value);
            
            if (0 == this.MINValue.CompareTo(value))
            {
                IComparable next = GetNextValue(this.MINValue);

                IValueRange r = GetNewRange(next, this.MAXValue);
                
                if (null != r)
                {
                    range = new IValueRange[] { r };
                }
                else
                {
                    range = new IValueRange[0];
                }
            }
            else if (0 == this.MAXValue.CompareTo(value))
            {
                IComparable previous = GetPreviousValue(this.MAXValue);

                IValueRange r = GetNewRange(this.MINValue, previous);
                
                if (null != r)
                {
                    range = new IValueRange[] { r };
                }
                else
                {
                    range = new IValueRange[0];
                }
            }
            else
            {
                // With min < value < max neither piece is empty, so both entries are non-null:
                // splitting 2 out of 1..10 gives a SetRange holding 1 and the range 3..10.
                IComparable next;
                IComparable previous;

                next = GetNextValue(value);
                previous = GetPreviousValue(value);

                IValueRange first = GetNewRange(this.MINValue, previous);
                IValueRange last = GetNewRange(next, this.MAXValue);

                range = new IValueRange[] { first, last };
            }

            return range;
        }

        /// <summary>
        /// Builds min..max: equal bounds give a one-element SetRange, max above min gives a numeric
        /// range of the subclass type, and max below min, meaning nothing is left, gives null.
        /// </summary>
        private IValueRange GetNewRange(IComparable min, IComparable max)
        {
            IValueRange range = null;

            if (0 == max.CompareTo(min))
            {
                range = new SetRange(max);
            }
            else if (0 < max.CompareTo(min))
            {
                range = CreateNumericRange(max, min);
            }
            return range;
        }
    }
}
