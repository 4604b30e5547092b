/*
 * Binds the generic mixed attribute to Int32 values and accepts only a MixedType<Int32>
 * descriptor; everything else is inherited, and the constructor just passes its arguments through.
 */
using System;
using ParametersManager.Descriptors.DataTypes.Mixed;
using ParametersManager.Valorizations.Attributes.Mixed;

namespace ParametersManager.Valorizations.Attributes.Mixed
{
    public sealed class Int32MixedAttribute : MixedAttribute<Int32>
    {
        public Int32MixedAttribute(MixedType<Int32> myDataType,
                                    String myId,
                                    bool asConstant,
                                    string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
        }
    }
}
