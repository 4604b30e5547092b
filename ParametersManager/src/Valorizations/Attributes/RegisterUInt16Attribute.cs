/*
 * Specializes the register template to a 16-bit unsigned value: the inner value and every field
 * are UInt16 attributes from the UInt16 factory, and conversions go through BitConverter in the
 * machine's byte order.
 */
using System.Collections;
using System;
using Tools;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizations.Attributes
{
    public sealed class RegisterUInt16Attribute 
    :RegisterTemplateAttribute<UInt16>{
        #region ctor
        public RegisterUInt16Attribute(IDataType type, String myId, Boolean asConstant, String initialValue)
            : base(type,myId,asConstant, initialValue, UInt16TypeFactory._UInt16Type) { }
        #endregion
        #region protected methods
        protected override Byte[] GetInternalValueInByteArray()
        {
            UInt16Attribute attribute = Value as UInt16Attribute;
            return BitConverter.GetBytes(attribute.Value);
        }
        protected override object ConvertBitArrayToBaseTypeValue(BitArray bitArray)
        {
            // CopyTo fills bytes starting at bit 0 of byte 0, so on a little-endian machine array
            // index i becomes bit i: true, false, true gives 5. More than 16 bits do not fit the
            // two-byte buffer, and CopyTo throws.
            Byte[] bytes = new Byte[sizeof(UInt16)];
            bitArray.CopyTo(bytes, 0);
            return BitConverter.ToUInt16(bytes, 0);
        }
        protected override byte[] GetFiedlValueInByteArray(FieldAttribute field)
        {
            UInt16Attribute attribute = field._value as UInt16Attribute;
            return BitConverter.GetBytes(attribute.Value);
        }
        #endregion
        #region override abstract methods
        public override Byte[] AsBytes() 
        {   
            // The unboxing cast needs AsObject to return a boxed UInt16; the result is two bytes.
            return BitConverter.GetBytes((UInt16)InternalValue.AsObject());
        }
        #endregion
    }
}
