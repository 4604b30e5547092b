/*
 * Binds the generic mixed attribute to UInt16 values and accepts only a MixedType<UInt16>
 * descriptor; everything else is inherited, and the constructor just passes its arguments through.
 */
using System;
using ParametersManager.Descriptors.DataTypes.Mixed;
using ParametersManager.Valorizations.Attributes.Mixed;

namespace ParametersManager.Valorizations.Attributes.Mixed
{
    public sealed class UInt16MixedAttribute : MixedAttribute<UInt16>
    {
        public UInt16MixedAttribute(MixedType<UInt16> myDataType,
                                    String myId,
                                    bool asConstant,
                                    string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
        }
    }
}
