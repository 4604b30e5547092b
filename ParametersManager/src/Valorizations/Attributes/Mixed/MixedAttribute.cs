/*
 * Holds a value that is either a code of an enumerated type or a plain number of the base type.
 * The constructor builds three inner attributes from the MixedType. One numeric attribute holds
 * the number, a second numeric one serves only to parse range bounds, and an enum attribute holds
 * the code. Every From* setter tries the enum attribute first and falls back to the numeric one.
 * currentCode records the outcome: non-null means an enum code is current, null means the number
 * is. Every As* reader branches on it, and NotifyMixedAttributeChanged updates it and raises the
 * change event only when the code or number differ.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.Ranges;
using System.Text.RegularExpressions;
using System.Diagnostics;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Descriptors.DataTypes.Mixed;
using ParametersManager.Tools;

namespace ParametersManager.Valorizations.Attributes.Mixed
{
    /// <summary>
    /// MixedAttribute implements a mixed value that can contain a primitive type or an enumerated type.
    /// </summary>
    /// <typeparam name="BaseType">Type of the base primitive type.</typeparam>
    public abstract class MixedAttribute<BaseType>: AbstractMixedAttribute
        where BaseType: IComparable
    {
        #region Attributes
        /// <summary>
        /// Enum side of the value; UpdateRange puts the set entries that parse to strings into its
        /// Range.
        /// </summary>
        protected readonly EnumAttribute<BaseType> enumAttribute;
        readonly EnumType<BaseType> enumDataType;

        readonly DataType numericDataType;
        /// <summary>
        /// Holds the number whenever currentCode is null; the setters also read its value
        /// beforehand as the "old value" for change detection.
        /// </summary>
        protected readonly Attribute numericAttribute;
        /// <summary>
        /// Used only inside UpdateRange. Each "[low;high]" pair is fed to it as "+[low;high]" so
        /// its own range parser builds a NumericRange, which is then copied into valuesRange and
        /// the numeric attribute's range.
        /// </summary>
        protected readonly Attribute createValueRangeAttribute;

        /// <summary>
        /// Null selects the numeric side; otherwise it is the enum code in use. Only
        /// NotifyMixedAttributeChanged assigns it.
        /// </summary>
        string currentCode;
        #endregion Attributes

        #region Constructor
        protected MixedAttribute(MixedType<BaseType> mixedDataType, string myId, bool asConstant, string myInitialValue)
            : base(mixedDataType, myId, asConstant, myInitialValue)
        {
            // valuesRange is created only when a range check is required, and UpdateRange touches
            // it only under that same condition.
            if (RangeCheckRequired)
                valuesRange = new Range();

            numericDataType = mixedDataType.NumericDataType;

            // Inner ids are derived from myId: for "X" they are "inner_X",
            // "For_X.CreateValueRange_Purpose" and "enum_X".
            StringBuilder numericAttributeId = new StringBuilder();
            numericAttributeId.Append("inner_");
            numericAttributeId.Append(myId);
            // Starts at the numeric type's default and takes the type's range, so it can be
            // compared and stepped even while an enum code is current.
            numericAttribute = numericDataType.InstantiateAttribute(numericAttributeId.ToString(), false, numericDataType.GetDefaultValue());
            numericAttribute.UpdateRange(numericDataType.GetRange());

            StringBuilder createValueRangeAttributeId = new StringBuilder();
            createValueRangeAttributeId.Append("For_");
            createValueRangeAttributeId.Append(myId);
            createValueRangeAttributeId.Append(".CreateValueRange_Purpose");
            createValueRangeAttribute = numericDataType.InstantiateAttribute(createValueRangeAttributeId.ToString(), false, numericDataType.GetDefaultValue());

            enumDataType = mixedDataType.EnumDataType;
            
            StringBuilder enumAttributeId = new StringBuilder();
            enumAttributeId.Append("enum_");
            enumAttributeId.Append(myId);
            // The cast needs the enum data type to produce an EnumAttribute<BaseType>; any other
            // attribute type throws InvalidCastException here.
            enumAttribute = (EnumAttribute<BaseType>)enumDataType.InstantiateAttribute(enumAttributeId.ToString(), false, enumDataType.GetDefaultValue());
            enumAttribute.UpdateRange(enumDataType.GetRange());

            // Subscribes to label changes on the mixed type; the handler below reacts only to the
            // code currently selected.
            mixedDataType.DisplayedValueChanged += new MixedType<BaseType>.OnDisplayedValueChanged(mixedDataType_DisplayedValueChanged);

            // Apply Initial Value
            FromString(this, myInitialValue);

            IParameter parameter = this.Parent as IParameter;
            // Walks up the Parent chain until it finds the nearest IParameter ancestor, or runs
            // out of parents.
            for (IElement tmpElement = this.Parent; parameter == null && tmpElement != null; parameter = tmpElement as IParameter, tmpElement = tmpElement.Parent) ;
            if (parameter != null)
            {
                parameter.IsModifiedFromDefault = true;
            }
        }

        void mixedDataType_DisplayedValueChanged(string code)
        {
            // if the same code is given => dispatch the global event
            if (code == currentCode)
            {
                // The data type is passed as sender, so listeners can tell a relabelled code from
                // a value change.
                NotifyValueChanged(DataType);
            }
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Only the enum codes' labels are listed; numeric values have no displayed-value list.
        /// </summary>
        public override IEnumerable<string> GetPossibleDisplayedValues()
        {
            return enumAttribute.GetPossibleDisplayedValues();
        }

        public override string GetDisplayedValueFromCode(string code)
        {
            return enumAttribute.GetDisplayedValueFromCode(code);
        }

        public override string GetCodeValueFromDisplayedValue(string displayedValue)
        {
            return enumAttribute.GetCodeValueFromDisplayedValue(displayedValue);
        }

        /// <summary>
        /// Notifies the value changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        void NotifyMixedAttributeChanged(object sender, BaseType oldValue, string newCode)
        {
            // Fires when the code changed or the number moved. Example: code null and number 5
            // becoming 7 fires; re-selecting the same code while the number stays the same does
            // not. When the enum path succeeds, the number is unchanged except in
            // FromDisplayedValue, so the code decides.
            if (currentCode != newCode || oldValue.CompareTo(numericAttribute.AsObject()) != 0)
            {
                currentCode = newCode;
                NotifyValueChanged(sender);
            }
        }
        #endregion Methods

        #region IMixedAttribute<BaseType> Members
        public override IElement GetChild(string childPath)
        {
            IElement result = base.GetChild(childPath);
            if (result == null)
            {
                // We try to retrieve enumerated type (should be simplest than looking for an element named ATBxxxxxxxx in both enumAttribute and numericAttribute).
                string currentElementType = ElementPath._GetFirstElementType(childPath);
                // When the base lookup finds nothing, an "ATB" path element with a non-empty id
                // resolves to the enum type's value for that code.
                if (currentElementType == "ATB")
                {
                    string currentElementId = ElementPath._GetFirstElementId(childPath);
                    if (!string.IsNullOrEmpty(currentElementId))
                    {
                        result = enumDataType.GetValueByCode(currentElementId);
                    }
                }

            }
            return result;
        }

        public override string AsDisplayedValue()
        {
            string result;
            // Each reader goes to the enum attribute while a code is set, and to the numeric
            // attribute otherwise.
            if (currentCode != null)
            {
                result = enumAttribute.AsDisplayedValue();
            }
            else
            {
                result = numericAttribute.AsDisplayedValue();
            }
            return result;
        }

        public override string AsHexString()
        {
            string result;
            if (currentCode != null)
            {
                result = enumAttribute.AsHexString();
            }
            else
            {
                result = numericAttribute.AsHexString();
            }
            return result;
        }

        public override object AsObject()
        {
            object result;
            if (currentCode != null)
            {
                result = enumAttribute.AsObject();
            }
            else
            {
                result = numericAttribute.AsObject();
            }
            return result;
        }

        public override string AsString()
        {
            string result = currentCode;
            // Returning the bare code or the number's string means FromString on this result takes
            // the same branch again, because enum codes are tried first.
            if (result == null)
            {
                result = numericAttribute.AsString();
            }
            return result;
        }

        /// <summary>
        /// Returns the value as array of bytes, conserving the attribute's little/big endianness.
        /// </summary>
        /// <returns>The value of the attribute, as array of bytes.</returns>
        public override byte[] AsBytes()
        {
            byte[] result;
            if (currentCode != null)
            {
                result = enumAttribute.AsBytes();
            }
            else
            {
                result = numericAttribute.AsBytes();
            }
            return result;
        }

        public override void UpdateRange(string newRange)
        {
            if (RangeCheckRequired)
            {

                // All four ranges are cleared before parsing, so newRange replaces the previous
                // range rather than adding to it.
                if (valuesRange != null)
                    valuesRange.Clear();

                if (createValueRangeAttribute != null && createValueRangeAttribute.Range != null)
                    createValueRangeAttribute.Range.Clear();

                if (numericAttribute != null && numericAttribute.Range != null)
                    numericAttribute.Range.Clear();

                if (enumAttribute != null && enumAttribute.Range != null)
                    enumAttribute.Range.Clear();


                // Each token is "+" (allowed) or "-" (forbidden), optionally followed by
                // "[low;high]" or "{a§b…}". Example: "+[0;10]-{A§3}" gives an allowed value range
                // "0;10" and a forbidden set "A§3".
                Regex tmpRegex = new Regex(@"(?:(?<allowed>\+)|(?<forbidden>-))(?:(?:\[(?<valuerange>[^\[\]\{\}]*)\])|(?:\{(?<setrange>[^\[\]\{\}]*)\}))?");

                MatchCollection tmpMatches = tmpRegex.Matches(newRange);

                foreach (Match tmpMatch in tmpMatches)
                {
                    Group allowedGroup = tmpMatch.Groups["allowed"];
                    Group forbiddenGroup = tmpMatch.Groups["forbidden"];
                    bool isAllowed = false;
                    if (allowedGroup.Captures.Count > 0)
                    {
                        isAllowed = true;
                    }
                    else if (forbiddenGroup.Captures.Count == 0)
                    {
                        // Reached only if neither sign group captured.
                        Debug.Fail("Range is not well formatted.");
                    }

                    Group valueRangeGroup = tmpMatch.Groups["valuerange"];
                    Group setRangeGroup = tmpMatch.Groups["setrange"];

                    if (valueRangeGroup.Captures.Count > 0)
                    {
                        try
                        {
                            // Empty pieces are dropped, so "0;10" gives ["0","10"]. Fewer than two
                            // bounds makes tmpBounds[1] throw, which the catch below reports.
                            string[] tmpBounds = valueRangeGroup.Captures[0].Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                            string tmpCreateValueRange = "+[" + tmpBounds[0] + ";" + tmpBounds[1] + "]";
                            createValueRangeAttribute.UpdateRange(tmpCreateValueRange);

                            // The parsed bounds are read back from the helper's first allowed
                            // entry and added to both the combined range and the numeric range.
                            NumericRange tmpRange = createValueRangeAttribute.Range.AllowedValues[0] as NumericRange;
                            if (isAllowed)
                            {
                                valuesRange.AddAllowedValueRange(tmpRange);
                                numericAttribute.Range.AddAllowedRange(tmpRange);
                            }
                            else
                            {
                                valuesRange.AddForbiddenValueRange(tmpRange);
                                numericAttribute.Range.AddForbiddenRange(tmpRange);
                            }
                        }
                        catch
                        {
                            Debug.Fail("Range is not well formatted.");
                        }
                    }
                    else if (setRangeGroup.Captures.Count > 0)
                    {
                        try
                        {
                            // Set members are split on '§' and each is parsed by the mixed data
                            // type. A string result counts as an enum code and goes to the enum
                            // range; any other result goes to the numeric range. valuesRange
                            // always gets the raw value.
                            string[] inSetValues = (setRangeGroup.Captures[0].Value).Split(new char[] { '§' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string tmpInSetValue in inSetValues)
                            {
                                object valueToAdd = DataType.ParseStringValue(tmpInSetValue);
                                if (isAllowed)
                                {
                                    valuesRange.AddRawAllowedValue(valueToAdd);
                                    if (valueToAdd is string)
                                    {
                                        enumAttribute.Range.AddAllowedValue(valueToAdd);
                                    }
                                    else
                                    {
                                        numericAttribute.Range.AddAllowedValue(valueToAdd);
                                    }
                                }
                                else
                                {
                                    valuesRange.AddRawForbiddenValue(valueToAdd);
                                    if (valueToAdd is string)
                                    {
                                        enumAttribute.Range.AddForbiddenValue(valueToAdd);
                                    }
                                    else
                                    {
                                        numericAttribute.Range.AddForbiddenValue(valueToAdd);
                                    }
                                }
                            }
                        }
                        catch
                        {
                            Debug.Fail("Range is not well formatted.");
                        }
                    }
                }
            }
        }

        #region Valorizations based on the string representation (displayed and code) :

        protected override bool FromDisplayedValue(object sender, string displayedValue)
        {
            // Captured before any change so NotifyMixedAttributeChanged can tell whether the
            // number moved.
            BaseType oldValue = (BaseType)numericAttribute.AsObject();
            string newCode = null;
            // Order of attempts: the text as an enum label, then as a possible value that some
            // code stands for, then as a numeric displayed value.
            bool result = enumAttribute.ChangeFromDisplayedString(sender, displayedValue);
            if (result == false)
            {
                string tryGetCode = enumDataType.GetCodeFromPossibleValue(displayedValue);
                if (tryGetCode != null)
                {
                    result = enumAttribute.ChangeFromString(sender, tryGetCode);
                }

                if (result == false)
                {
                    // On this numeric path newCode stays null, so a previously selected code is
                    // dropped in favour of the number.
                    result = numericAttribute.ChangeFromDisplayedString(this, displayedValue);
                }
                else
                {
                    newCode = enumAttribute.AsString();
                }
            }
            else
            {
                newCode = enumAttribute.AsString();
                // Keeps the numeric attribute in step with the selected code, when the number the
                // code stands for is within the numeric range.
                numericAttribute.ChangeFrom(sender, enumAttribute.AsObject());
            }
            if (result)
            {
                NotifyMixedAttributeChanged(sender, oldValue, newCode);
            }
            return result;
        }
        protected override bool From(object sender, object value)
        {
            BaseType oldValue = (BaseType)numericAttribute.AsObject();
            string newCode = null;
            // The enum attribute is tried with the raw object first; only if it finds no matching
            // code does the numeric attribute take the value.
            bool result = enumAttribute.ChangeFrom(sender, value);
            if (result == false)
            {
                result = numericAttribute.ChangeFrom(this, value);
            }
            else
            {
                // Here the numeric attribute is left as it was, so the change test relies on the
                // code.
                newCode = enumAttribute.AsString();
            }
            if (result)
            {
                NotifyMixedAttributeChanged(sender, oldValue, newCode);
            }
            return result;
        }

        protected override bool FromHexString(object sender, string value)
        {
            BaseType oldValue = (BaseType)numericAttribute.AsObject();
            string newCode = null;
            // A hex string matching an enum value selects that code; otherwise it is parsed as a
            // number.
            bool result = enumAttribute.ChangeFromHexString(sender, value);
            if (result == false)
            {
                result = numericAttribute.ChangeFromHexString(this, value);
            }
            else
            {
                newCode = enumAttribute.AsString();
            }
            if (result)
            {
                NotifyMixedAttributeChanged(sender, oldValue, newCode);
            }
            return result;
        }

        /// <summary>
        /// The constructor calls this to apply the initial value; sealed keeps that behaviour the
        /// same for every subclass.
        /// </summary>
        protected sealed override bool FromString(object sender, string value)
        {
            BaseType oldValue = (BaseType)(numericAttribute.AsObject());
            string newCode = null;
            bool result = enumAttribute.ChangeFromString(sender, value);
            if (result == false)
            {
                // Text that is not a code, such as a number whose value one of the codes stands
                // for, is mapped to that code before falling back to the numeric attribute.
                string tryGetCode = enumDataType.GetCodeFromPossibleValue(value);
                if (tryGetCode != null)
                {
                    result = enumAttribute.ChangeFromString(sender, tryGetCode);
                }

                if (result == false)
                {
                    result = numericAttribute.ChangeFromString(this, value);
                }
                else
                {
                    newCode = enumAttribute.AsString();
                }
            }
            else
            {
                newCode = enumAttribute.AsString();
            }
            if (result)
            {
                NotifyMixedAttributeChanged(sender, oldValue, newCode);
            }
            return result;
        }
        #endregion

        public override bool SetDefaultValue(string defaultValue)
        {
            // A default goes through the same enum-then-numeric choice as any other string, with a
            // null sender.
            return FromString(null, defaultValue);
        }


        public override bool Increment(object sender, object step)
        {
            BaseType oldValue = (BaseType)(numericAttribute.AsObject());
            // The step is applied to the numeric attribute even while an code is current, so it
            // starts from whatever number that attribute holds. The cast throws if the numeric
            // attribute is not IIncrementable.
            bool result = ((IIncrementable)numericAttribute).Increment(sender, step);
            if (result)
            {
                // Re-applies the stepped number through the normal setters. If it equals some
                // code's value, that code becomes current; otherwise the numeric side does.
                // Example: 4 stepped by 1 gives 5, which selects the code standing for 5 if one
                // exists.
                result = ChangeFrom(sender, numericAttribute.AsObject());
            }
            if (result)
            {
                // Compared against the number from before the step, so the event fires when the
                // step moved it.
                NotifyMixedAttributeChanged(sender, oldValue, currentCode);
            }


            return result;
        }

        public override bool Decrement(object sender, object step)
        {
            BaseType oldValue = (BaseType)(numericAttribute.AsObject());
            // Mirrors Increment: step the number down, re-apply it so a matching code can be
            // selected, then compare with the number from before the step.
            bool result = ((IIncrementable)numericAttribute).Decrement(sender, step);
            if (result)
            {
                result = ChangeFrom(sender, numericAttribute.AsObject());
            }
            if (result)
            {
                NotifyMixedAttributeChanged(sender, oldValue, currentCode);
            }


            return result;
        }
        #endregion
    }
}
