/*
 * Binds the generic mixed attribute to Int16 values; all behaviour is inherited, and the
 * constructor only passes its four arguments to the base.
 */
using System;
using ParametersManager.Descriptors.DataTypes.Mixed;

namespace ParametersManager.Valorizations.Attributes.Mixed
{
    public sealed class Int16MixedAttribute : MixedAttribute<Int16>
    {
        public Int16MixedAttribute(MixedType<Int16> myDataType,
                                    String myId,
                                    bool asConstant,
                                    string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
        }
    }
}
