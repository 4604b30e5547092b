/*
 * Specializes the register template to a 32-bit unsigned value: the inner value and every field
 * are UInt32 attributes from the UInt32 factory, and conversions go through BitConverter in the
 * machine's byte order.
 */
using System.Collections;
using System;
using Tools;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizations.Attributes
{
    public sealed class RegisterUInt32Attribute 
        :RegisterTemplateAttribute<UInt32>{
        #region ctor
        public RegisterUInt32Attribute(IDataType type, String myId, Boolean asConstant, String initialValue)
            : base(type,myId,asConstant, initialValue, UInt32TypeFactory._UInt32Type) { }
        #endregion
        #region protected methods
        protected override Byte[] GetInternalValueInByteArray()
        {
            UInt32Attribute attribute = Value as UInt32Attribute;
            return BitConverter.GetBytes(attribute.Value);
        }
        protected override object ConvertBitArrayToBaseTypeValue(BitArray bitArray)
        {
            // CopyTo fills bytes starting at bit 0 of byte 0, so on a little-endian machine array
            // index i becomes bit i: true, false, true gives 5. More than 32 bits do not fit the
            // four-byte buffer, and CopyTo throws.
            Byte[] bytes = new Byte[sizeof(UInt32)];
            bitArray.CopyTo(bytes, 0);
            return BitConverter.ToUInt32(bytes, 0);
        }
        protected override byte[] GetFiedlValueInByteArray(FieldAttribute field)
        {
            UInt32Attribute attribute = field._value as UInt32Attribute;
            return BitConverter.GetBytes(attribute.Value);
        }
        #endregion
        #region override abstract methods
        public override Byte[] AsBytes()
        {
            // The unboxing cast needs AsObject to return a boxed UInt32; the result is four bytes.
            return BitConverter.GetBytes((UInt32)InternalValue.AsObject());
        }
        #endregion
    }
}
