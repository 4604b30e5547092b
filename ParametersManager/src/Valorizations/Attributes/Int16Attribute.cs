/*
 * Holds one Int16 value behind a lock and lets it be set from an object, decimal text or
 * hexadecimal text, or moved up and down by a step. From, FromString, FromHexString and the Value
 * setter all end in ChangeValue. ChangeValue stores a value only when it differs, marks the
 * nearest IParameter ancestor as modified from default, and then raises the change notification
 * with the caller's sender. The step methods clamp the result and hand it to the base ChangeFrom.
 * Failed conversions and failed range checks return false instead of throwing.
 */
using System;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Attributes
{
    public class Int16AttributeConstants{
        /// <summary>
        /// Prints lowercase hex with no prefix or padding, using the Int16's own width for
        /// negatives, so -1 prints as "ffff" and 255 as "ff".
        /// </summary>
        public const String StringHexadecimalFormat = "{0:x}";
    }
    public sealed class Int16Attribute : Attribute,IIncrementable
    {
        #region ctor
        public Int16Attribute(IDataType type, String myId, Boolean asConstant,
            String initialValue)
            : base(type, myId, asConstant, initialValue)
        {
            // The parsed result is unboxed straight to Int16, so the data type must return a boxed
            // Int16 or the constructor throws InvalidCastException. The field is set directly, so
            // construction raises no notification and flags no parameter.
            internalValue = (Int16) type.ParseStringValue(initialValue);
        }
        #endregion

        #region Attributes
        private Int16 internalValue;
        #endregion

        #region public properties
        public Int16 Value
        {
            get {return InternalValue;}
            // The setter passes a null sender and consults no Range, but it still flags the
            // parameter and notifies when the value differs.
            set {ChangeValue(null,value);}
        }
        #endregion

        #region private properties
        /// <summary>
        /// Each read and each write locks on this instance. The compare and the store in
        /// ChangeValue are two separate locked accesses.
        /// </summary>
        private Int16 InternalValue
        {
            get{
                lock(this){
                    return internalValue;
                }
            }
            set{
                lock(this){
                    internalValue = value;
                }
            }
        }
        #endregion

        #region internal and protected  methods
        private void ChangeValue(Object sender,Int16 newValue)
        {
            // Assigning the current value does nothing: no flag and no notification. Callers such
            // as From still return true.
            if (InternalValue != newValue)
            {
                InternalValue = newValue;

                ParametersManager.Valorizations.Parameters.IParameter param = this.Parent as ParametersManager.Valorizations.Parameters.IParameter;
                IElement elem = this.Parent;
                // The loop climbs the Parent chain until it finds an IParameter or the chain ends
                // at null. For example, a non-parameter parent whose own parent is an IParameter
                // makes the loop run once.
                while (param == null && elem != null ){
                    elem = elem.Parent;
                    param = elem as IParameter;
                }
                if (param != null){
                    param.IsModifiedFromDefault = true;
                }
                // Runs after the store and the flag, so listeners already read the new value.
                NotifyValueChanged(sender);
            }
        }
        #endregion

        #region abstract Attribute methods
        public override String AsHexString()
        {
            return String.Format(
                CultureInfo.InvariantCulture, 
                Int16AttributeConstants.StringHexadecimalFormat, 
                InternalValue);
        }
        public override String AsString()
        {
            return InternalValue.ToString(CultureInfo.InvariantCulture);
        }
        public override Byte[] AsBytes()
        {
            // Returns two bytes in the machine's byte order; on little-endian hardware 258 gives
            // 02 01.
            return BitConverter.GetBytes(InternalValue);
        }
        /// <summary>
        /// Fractional numbers are rounded to the nearest integer, with halves going to even, so 2.5
        /// becomes 2 and 3.5 becomes 4. Strings are parsed with the invariant culture.
        /// </summary>
        protected override Boolean From(Object sender, Object value)
        {
            Boolean retVal = true;
            try
            {
                // The cast is checked: a value outside Int16 throws and yields false,
                // before the range check.
                Int16 int16Value = checked((Int16)Convert.ToInt32(value, CultureInfo.InvariantCulture));
                // A range is applied only when RangeCheckRequired is set and a Range exists;
                // otherwise any Int16 is accepted.
                if (RangeCheckRequired && Range != null)retVal = Range.IsInRange(int16Value);
                if (retVal)
                {
                    ChangeValue(sender, int16Value);
                    retVal = true;
                }
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }
        protected override Boolean FromString(Object sender, String value)
        {
            return ChangeValueFromString(sender, value);
        }
        private Boolean ChangeValueFromString(Object sender, String value)
        {
            Int16 newValue;
            // The parse uses the current culture and integer style, so "70000", "1.5" or hex text
            // return false without an exception.
            Boolean retVal = Int16.TryParse(value, out newValue);
            if (retVal && RangeCheckRequired && Range != null)
            {
                retVal = Range.IsInRange(newValue);
            }
            if (retVal)
            {
                ChangeValue(sender, newValue);
                retVal = true;
            }
            return retVal;
        }
        protected override Boolean FromHexString(Object sender, String value)
        {
            Boolean retVal = true;
            try
            {
                // Hex reads as two's complement, so "FFFF" gives -1; text longer than four digits
                // throws and yields false.
                Int16 checkedValue = Convert.ToInt16(value, 16);
                if (RangeCheckRequired && Range != null) 
                    retVal = Range.IsInRange(checkedValue);
                if (retVal)
                {
                    ChangeValue(sender, checkedValue);
                    retVal = true;
                }
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }
        public override Object AsObject()
        {
            // Returns a boxed Int16, so callers must unbox to Int16 and not to Int32.
            return InternalValue;
        }
        #endregion
        
        #region interface IIncrementable
        /// <summary>
        /// Increment and Decrement share AddStep and differ only in the direction flag.
        /// </summary>
        public Boolean Increment(Object sender, Object step)
        {
            return AddStep(sender, step, true);
        }
        public Boolean Decrement(Object sender, Object step)
        {
            return AddStep(sender, step, false);
        }
        /// <summary>
        /// Clamps to the Int16 limits instead of wrapping, e.g. 32760 plus 10 gives 32767; the sum
        /// is done in Int32, so it cannot overflow.
        /// </summary>
        private Boolean AddStep(Object sender, Object step, Boolean add){
            Boolean retVal = true;
            Int16 stepAsInt16 = 0;
            try{
                // A step beyond the Int16 range throws and the method returns false without
                // changing anything.
                stepAsInt16 = Convert.ToInt16(step);
            }
            catch(Exception){
                retVal = false;
            }
            // Stays null only when retVal is false, so ChangeFrom never receives it as null.
            Object incrementResult = null;
            if (retVal)
            {
                try{
                    // cast differ from nonchecked int 32
                    // Casting of an expression that DOESN't produce an overflow
                    // will be perform as well as ETSI 3GPP TS 36.213 v8.9.0 requested
                    if (add)
                    {
                        incrementResult = (Int16)Math.Min(internalValue + stepAsInt16, short.MaxValue);
                    }
                    else
                    {
                        // Example: -32760 minus 10 is -32770 in Int32, and Math.Max lifts it to
                        // -32768.
                        incrementResult = (Int16)Math.Max(internalValue - stepAsInt16, short.MinValue);
                    }
                }
                catch(Exception){
                    retVal = false;
                }
            }
            if (retVal) 
            {
                // Goes through ChangeFrom so range checks and notification apply to the clamped
                // result as well.
                retVal = ChangeFrom(sender, incrementResult);
            }
            return retVal;
        }
        #endregion
    }
}
