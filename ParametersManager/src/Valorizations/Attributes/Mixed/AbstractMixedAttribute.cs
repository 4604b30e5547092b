/*
 * Declares the abstract base for attributes that combine a list of displayable choices with
 * stepping. Subclasses must supply the full set of displayed values, the two-way mapping between a
 * stored code and its displayed text, and Increment and Decrement, each taking a sender and a step
 * and returning a bool. The constructor only forwards the data type, id, constant flag and initial
 * value to the base Attribute.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes.Mixed;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes.Enum;

namespace ParametersManager.Valorizations.Attributes.Mixed
{
    public abstract class AbstractMixedAttribute : Attribute, IEnumerableAttribute, IIncrementable
    {
        #region IEnumerableAttribute Members

        public abstract IEnumerable<string> GetPossibleDisplayedValues();

        public abstract string GetDisplayedValueFromCode(string code);

        public abstract string GetCodeValueFromDisplayedValue(string displayedValue);

        #endregion

        public abstract bool Increment(Object sender, Object step);

        public abstract bool Decrement(Object sender, Object step);

        public AbstractMixedAttribute(IDataType myDataType,
                                      String myId,
                                      bool asConstant,
                                      string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
        }
    }
}
