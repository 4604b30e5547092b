/*
 * Holds one Int32 value behind a lock and lets it be set from an object, decimal text or
 * hexadecimal text, or moved up and down by a step. From, FromString, FromHexString and the Value
 * setter all end in ChangeValue. ChangeValue stores a value only when it differs, flags the
 * nearest IParameter ancestor as modified from default, and then notifies listeners with the
 * caller's sender. Step results are clamped in Int64 and passed to the base ChangeFrom. Failed
 * conversions and failed range checks give false instead of an exception.
 */
using System;
using ParametersManager.Valorizations;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Attributes
{
    public class Int32AttributeConstants{
        /// <summary>
        /// Prints lowercase hex without prefix or padding at the Int32's width, so 4096 prints as
        /// "1000" and -1 as "ffffffff".
        /// </summary>
        public const String StringHexadecimalFormat = "{0:x}";
    }
    public sealed class Int32Attribute : Attribute,IIncrementable
    {
        #region ctor
        public Int32Attribute(IDataType type, String myId, Boolean asConstant,
            String initialValue)
            : base(type, myId, asConstant, initialValue)
        {
            // Unboxing requires the data type to return a boxed Int32, otherwise
            // InvalidCastException is thrown. The direct field write raises no notification and
            // marks no parameter.
            internalValue = (Int32)type.ParseStringValue(initialValue);
        }
        #endregion

        #region Attributes
        private Int32 internalValue;
        #endregion

        #region public properties
        public Int32 Value
        {
            get { return InternalValue; }
            // The setter sends a null sender and skips any Range check, while still flagging the
            // parameter and notifying on a real change.
            set { ChangeValue(null,value); }
        }
        #endregion

        #region private properties
        /// <summary>
        /// Each access locks on this instance; reading then writing in ChangeValue takes the lock
        /// twice, not once.
        /// </summary>
        private Int32 InternalValue
        {
            get {
                lock(this){
                    return internalValue;
                }
            }
            set {
                lock(this){
                    internalValue = value;
                }
            }
        }
        #endregion

        #region internal and protected methods
        private void ChangeValue(Object sender,Int32 newValue)
        {
            // An equal value is ignored, yet the calling From or FromString still reports true.
            if (InternalValue != newValue)
            {
                InternalValue = newValue;
                ParametersManager.Valorizations.Parameters.IParameter param = this.Parent as ParametersManager.Valorizations.Parameters.IParameter;
                IElement elem = this.Parent;
                // Stops at the first IParameter up the chain; if the chain reaches null first,
                // nothing is flagged.
                while (param == null && elem != null ){
                    elem = elem.Parent;
                    param = elem as IParameter;
                }
                if (param != null){
                    param.IsModifiedFromDefault = true;
                }
                // Raised last, so listeners already see the stored value and the parameter flag.
                NotifyValueChanged(sender);
            }
        }
        #endregion

        #region override Attribue methodsh
        public override String AsHexString()
        {
            return String.Format(
                CultureInfo.InvariantCulture, 
                Int32AttributeConstants.StringHexadecimalFormat, 
                InternalValue);
        }
        public override String AsString()
        {
            return InternalValue.ToString(CultureInfo.InvariantCulture);
        }
        public override Byte[] AsBytes()
        {
            // Gives four bytes in machine byte order; 1 becomes 01 00 00 00 on little-endian
            // hardware.
            return BitConverter.GetBytes(InternalValue);
        }
        /// <summary>
        /// Fractions are rounded to even, so 2.5 gives 2. Text is read with the invariant culture.
        /// For example, 4294967296 fits Int64, but its checked cast overflows, so the method
        /// returns false.
        /// </summary>
        protected override Boolean From(Object sender, Object value)
        {
            Boolean retVal = true;
            try
            {
                // The cast is checked: values beyond Int32, non-integer or out-of-Int64
                // input is caught and gives false.
                Int32 checkedValue = checked((Int32)(Convert.ToInt64(value, CultureInfo.InvariantCulture)));
                // The Range is consulted only when RangeCheckRequired is true and a Range is set.
                if (RangeCheckRequired && Range != null) retVal = Range.IsInRange(checkedValue);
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
        protected override Boolean FromString(Object sender, String value)
        {
            return ChangeValueFromString(sender, value);
        }
        private Boolean ChangeValueFromString(Object sender, String value)
        {
            Int32 newValue;
            // The parse uses the current culture and integer style; "3000000000" or "12.0" fail
            // here and return false without throwing.
            Boolean retVal = Int32.TryParse(value, out newValue);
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
                // Hex reads as two's complement, so "FFFFFFFF" gives -1; more than eight digits
                // throws and yields false.
                Int32 checkedValue = Convert.ToInt32(value, 16);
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
            // The boxed result is an Int32, so it must be unboxed as Int32.
            return InternalValue;
        }
        #endregion
        
        #region interface IIncrementable
        /// <summary>
        /// Both directions share AddStep; only the add flag differs.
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
        /// Sum is done in Int64 and clamped, e.g. Int32.MaxValue plus 1 stays at Int32.MaxValue.
        /// </summary>
        private Boolean AddStep(Object sender, Object step, Boolean add){
            Boolean retVal = true;
            Int32 stepAsInt32 = 0;
            try{
                // A step beyond the Int32 range throws and the method returns false without
                // changing anything.
                stepAsInt32 = Convert.ToInt32(step);
            }
            catch(Exception){
                retVal = false;
            }
            // It is only read when retVal is still true, and by then it has been assigned, so
            // ChangeFrom never receives null.
            Object incrementResult = null;
            if (retVal)
            {
                try{
                    // cast differ from nonchecked int 32
                    // Casting of an expression that DOESN't produce an overflow
                    // will be perform as well as ETSI 3GPP TS 36.213 v8.9.0 requested
                    if (add)
                    {
                        // Example: 2147483640 plus 10 is 2147483650 in Int64, and Math.Min brings
                        // it down to 2147483647.
                        incrementResult = (Int32)Math.Min((Int64)internalValue + stepAsInt32, Int32.MaxValue);
                    }
                    else
                    {
                        // Example: -2147483640 minus 10 is -2147483650 in Int64, and Math.Max
                        // raises it to -2147483648.
                        incrementResult = (Int32)Math.Max((Int64)internalValue - stepAsInt32, Int32.MinValue);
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
