/*
 * Binds the generic mixed attribute to UInt32 values and accepts only a MixedType<UInt32>
 * descriptor; everything else is inherited, and the constructor just passes its arguments through.
 */
using System;
using ParametersManager.Descriptors.DataTypes.Mixed;
using ParametersManager.Valorizations.Attributes.Mixed;

namespace ParametersManager.Valorizations.Attributes.Mixed
{
    public sealed class UInt32MixedAttribute : MixedAttribute<UInt32>
    {
        public UInt32MixedAttribute(MixedType<UInt32> myDataType,
                                    String myId,
                                    bool asConstant,
                                    string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
        }
    }
}
