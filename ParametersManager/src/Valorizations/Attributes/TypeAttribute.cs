/*
 * Stores a data type as an attribute's value: EmbeddedType holds the IDataType object, and its Id
 * is copied into InitialValue, which is the source of the hex form. Values can be set from an
 * IDataType object, from a type id resolved through the TypeType's factory manager, or from hex
 * text holding the UTF-16 bytes of such an id. ChangeValue notifies listeners only when the object
 * reference differs.
 */
using System.Text;
using System;
using ParametersManager.Valorizations.Attributes;
using Tools;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes
{
    public sealed class TypeAttribute : Attribute
    {
        #region ctor
        public TypeAttribute(IDataType myDataType, String myId, Boolean asConstant, String myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
            // The descriptor must be a TypeType, whose factory manager resolves ids in FromString;
            // otherwise the cast throws.
            TypeType = (TypeType)myDataType;
        }
        #endregion

        #region Attributes
        private TypeType typeType;
        private IDataType embeddedType;
        #endregion
        
        #region public properties
        public IDataType EmbeddedType { 
            get
            {
                lock (this)
                {
                    return embeddedType;
                }
            }
            set
            {
                lock (this)
                {
                    embeddedType = value;
                    // Keeping InitialValue equal to the current id lets AsHexString encode the
                    // current type.
                    InitialValue = embeddedType.Id;
                }
            }
        }
        #endregion

        #region private properties
        private TypeType TypeType
        {
            get
            {
                lock (this)
                {
                    return typeType;
                }
            }
            set
            {
                lock (this)
                {
                    typeType = value;
                }
            }
        }
        #endregion

        #region override Attribute methods
        public override String AsHexString()
        {
            // The string becomes UTF-16 little-endian bytes, each written as two uppercase hex
            // digits: the id "A" becomes "4100".
            Byte[] bytes = UnicodeEncoding.Unicode.GetBytes(InitialValue);
            StringBuilder sb = new StringBuilder();
            foreach(Byte b in bytes){
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
        public override String AsString()
        {
            return EmbeddedType.Id;
        }
        public override Object AsObject()
        {
            return EmbeddedType;
        }
        protected override Boolean From(Object sender, Object value)
        {
            Boolean retVal = false;
            if (typeof(IDataType).IsInstanceOfType(value))
            {
                ChangeValue(sender, (IDataType)value);
                retVal = true;
            }
            return retVal;
        }
        private void ChangeValue(Object sender, IDataType newValue)
        {
            // Interface operands compare by reference, so a different object with the same id
            // still counts as a change.
            if (EmbeddedType != newValue)
            {
                EmbeddedType = newValue;
                NotifyValueChanged(sender);
            }
        }
        protected override Boolean FromString(Object sender, String value)
        {
            Boolean result = TypeType.DataTypeFactoriesManager.HasFactory(value);
            if (result)
            {
                ChangeValue(sender, TypeType.DataTypeFactoriesManager[value].InstantiateDataType(value));
            }
            return result;
        }
        protected override Boolean FromHexString(Object sender, String value)
        {
            Boolean retVal;
            try
            {
                Byte[] result = new Byte[value.Length / 2];
                // Each byte takes two hex digits; with an odd length the last digit is ignored,
                // and a non-hex pair or null input is caught and reported as false.
                for (int stringPosition = 0; stringPosition < value.Length - 1; stringPosition += 2)
                {
                    result[stringPosition / 2] = Convert.ToByte(value.Substring(stringPosition, 2), 16);
                }
                // The bytes are read back as UTF-16 and resolved as a type id, reversing
                // AsHexString.
                retVal = FromString(sender, UnicodeEncoding.Unicode.GetString(result));
            }
            catch
            {
                retVal = false;
            }
            return retVal;
        }
        #endregion
    }
}
