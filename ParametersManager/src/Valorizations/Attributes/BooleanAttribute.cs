/*
 * Holds a single boolean value for an attribute and converts it to and from objects, boolean or
 * decimal text and hex text, with every setting path ending in ChangeValue. ChangeValue writes the
 * field under the instance lock and marks the nearest IParameter ancestor as modified from
 * default. It then raises the value-changed notification after releasing the lock, and only when
 * the value actually differs. Reads go through the locked InternalValue property.
 */
using Tools;
using System;
using System.Globalization;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// AsHexString uses the "1"/"0" pair; the "True"/"False" pair is what Convert.ToString gives
    /// for a Boolean under the invariant culture.
    /// </summary>
    public class BooleanAttributeConstants{
        public const String TrueHexStringValue = "1";
        public const String FalseHexStringValue = "0";
        public const String TrueStringValue = "True";
        public const String FalseStringValue = "False";
    }
    public sealed class BooleanAttribute 
        : Attribute{
        #region ctor
        public BooleanAttribute(IDataType type, String myId, Boolean asConstant,
            String initialValue):base(type, myId, asConstant, initialValue)
        {
            // The data type's parse result must be a boxed Boolean, or the unboxing cast throws
            // InvalidCastException and construction fails.
            internalValue = (Boolean)type.ParseStringValue(initialValue);
        }
        #endregion

        #region Attributes
        private Boolean internalValue;
        #endregion

        #region public properties
        public Boolean Value
        {
            get { return InternalValue; }
            // Writes to a constant are silently ignored; listeners receive a null sender.
            set { if (!ISConstant) ChangeValue(null,value); }
        }
        #endregion

        #region private properties
        private Boolean InternalValue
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
        private void ChangeValue(Object sender, Boolean newValue)
        {
            Boolean isChanged = false;
            lock (this)
            {
                if (internalValue != newValue)
                {
                    internalValue = newValue;

                    // Walks up Parent links until an IParameter is found; a null Parent ends the
                    // walk and nothing is flagged.
                    IParameter param = this.Parent as IParameter;
                    IElement elem = this.Parent;
                    while (param == null && elem != null){
                        elem = elem.Parent;
                        param = elem as IParameter;
                    }
                    if (param != null){
                        param.IsModifiedFromDefault = true;
                    }
                    isChanged = true;
                }
            }
            // The notification is raised outside the lock, so listeners run without this instance
            // locked; an unchanged value raises nothing.
            if (isChanged)
            {
                NotifyValueChanged(sender);
            }
        }
        #endregion
        
        #region Override Abstract Attribute methods
        public override String AsHexString()
        {
            String retVal;
            if(InternalValue)
                retVal = BooleanAttributeConstants.TrueHexStringValue;
            else
                retVal = BooleanAttributeConstants.FalseHexStringValue;
            return retVal;
        }
        public override String AsString()
        {
            return Convert.ToString(InternalValue, CultureInfo.InvariantCulture);
        }
        public override Byte[] AsBytes()
        {
            return BitConverter.GetBytes(InternalValue);
        }
        public override Boolean AsBoolean()
        {
            return InternalValue;
        }
        protected override Boolean From(Object sender, Object value)
        {
            Boolean retVal = true;
            try
            {
                // Convert.ToBoolean accepts Booleans, numbers (nonzero is true) and the texts
                // "True"/"False" in any case; null gives false, and other inputs throw and are
                // reported as false by the catch.
                Boolean booleanValue = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                // A range is consulted only when checking is required and the range is set and not
                // the default one; otherwise any value is accepted.
                if (RangeCheckRequired && Range != null && !Range.IsDefaultRange)
                {
                    retVal = Range.IsInRange(booleanValue);
                }
                else
                {
                    retVal = true;
                }
                if (retVal)
                {
                    // An exception from ChangeValue or its listeners leaves the result false.
                    retVal = false;
                    ChangeValue(sender, booleanValue);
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
        private Boolean ChangeValueFromString(Object sender, String value){
            Boolean newValue;
            // Boolean.TryParse takes "true"/"false" in any case; if it fails or the range rejects
            // the value, the text is retried as an unsigned decimal number.
            Boolean verified = Boolean.TryParse(value, out newValue);
            if (verified)
            {
                if (RangeCheckRequired && Range != null && !Range.IsDefaultRange)
                {
                    verified = Range.IsInRange(newValue);
                }
            }
            if (verified)
            {
                ChangeValue(sender, newValue);
            }
            else
            {
                UInt64 numericValue;
                verified = UInt64.TryParse(value, out numericValue);
                if (verified)
                {
                    // Any nonzero number means true, so "5" gives true and "0" gives false;
                    // negative or non-numeric text such as "-1" or "yes" fails and nothing
                    // changes.
                    newValue = numericValue != 0;
                    if (RangeCheckRequired && Range != null && !Range.IsDefaultRange)
                    {
                        verified = Range.IsInRange(newValue);
                    }
                }
                if (verified)
                {
                    ChangeValue(sender, newValue);
                }
            }
            return verified;
        }
        protected override Boolean FromHexString(Object sender, String value)
        {
            Boolean retVal = false;
            Boolean hexBooleanValue = false;
            // Every character other than '0' counts as true, whether or not it is a hex digit:
            // "00" gives false and "0A" gives true, while an empty string leaves false.
            String trueValue = value.Replace("0", String.Empty);
            if (trueValue.Length > 0)
            {
                hexBooleanValue = true;
            }
            else if (value.Length > 0)
            {
                hexBooleanValue = false;
            }
            if (RangeCheckRequired && Range.IsDefaultRange == false)
            {
                retVal = Range.IsInRange(hexBooleanValue);
            }
            else
            {
                retVal = true;
            }
            if (retVal)
            {
                ChangeValue(sender, hexBooleanValue);
                retVal = true;
            }
            return retVal;
        }
        public override Object AsObject()
        {
            return InternalValue;
        }
        #endregion
    }
}
