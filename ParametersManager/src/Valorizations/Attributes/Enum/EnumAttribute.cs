using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes.Ranges;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Tools;

namespace ParametersManager.Valorizations.Attributes.Enum
{
    /// <summary>
    /// A virtual base class for an Enumerated type attribute.
    /// </summary>
    public abstract class AbstractEnumAttribute: Attribute, IEnumerableAttribute
    {
        #region Constructor

        public AbstractEnumAttribute(IDataType myDataType, 
                                    string myId,
                                    bool asConstant,
                                    string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {

        }

        #endregion Constructor

        #region IEnumAttribute Members

        public abstract IEnumerable<string> GetPossibleDisplayedValues();

        public abstract string GetDisplayedValueFromCode(string code);

        public abstract string GetCodeValueFromDisplayedValue(string displayedValue);

        #endregion IEnumAttribute Members
    }

    /// <summary>
    /// Int16EnumAttribute defines a enum attribute whose type is based on Int16.
    /// </summary>
    public sealed class Int16EnumAttribute : EnumAttribute<short>
    {
        #region Constructor
        public Int16EnumAttribute(IDataType myDataType,
                                    string myId,
                                    bool asConstant,
                                    string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
        }

        protected override short ConvertFromObject(object value)
        {
            // Converts through Int32 first so values of any numeric type are accepted; the cast to
            // short then truncates without a range check.
            return (short)(System.Convert.ToInt32(value, CultureInfo.InvariantCulture));
        }
        #endregion Constructor
    }

    /// <summary>
    /// Int32EnumAttribute defines a enum attribute whose type is based on Int32.
    /// </summary>
    public sealed class Int32EnumAttribute : EnumAttribute<Int32>
    {
        #region Constructor
        public Int32EnumAttribute(IDataType myDataType,
                                    string myId,
                                    bool asConstant,
                                    string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
        }

        protected override int ConvertFromObject(object value)
        {
            // Converts through Int64 and truncates to int without a range check.
            return (int)(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
        }
        #endregion Constructor
    }

    /// <summary>
    /// UInt32EnumAttribute defines a enum attribute whose type is based on UInt32.
    /// </summary>
    public sealed class UInt32EnumAttribute : EnumAttribute<UInt32>
    {
        #region Constructor
        public UInt32EnumAttribute(IDataType myDataType,
                                    string myId,
                                    bool asConstant,
                                    string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
        }

        protected override uint ConvertFromObject(object value)
        {
            // Converts through UInt64 and truncates to uint; negative input makes the conversion
            // throw.
            return (uint)(System.Convert.ToUInt64(value, CultureInfo.InvariantCulture));
        }
        #endregion Constructor
    }

    /// <summary>
    /// A virtual base class for an Enumerated type attribute.
    /// </summary>
    public abstract class EnumAttribute<BaseType>: AbstractEnumAttribute, IEnumAttribute
	where BaseType : IComparable
    {
        #region Attributes
        protected EnumType<BaseType> enumType;

        protected string currentCode;
        protected IAttribute currentValue;
        #endregion Attributes

        protected abstract BaseType ConvertFromObject(object value);
        #region Constructor
        protected EnumAttribute(IDataType myDataType, 
                                    string myId,
                                    bool asConstant,
                                    string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
            // The data type must be an EnumType of the same base type, otherwise this cast throws.
            enumType = (EnumType<BaseType>)myDataType;
            // An initial value that is not a known code leaves currentCode empty and currentValue
            // null, so AsBytes, AsHexString and AsObject would throw until a valid value is set.
            currentValue = enumType.GetValueByCode(myInitialValue);
            if (currentValue == null)
                currentCode = string.Empty;
            else
                currentCode = myInitialValue;

            enumType.DisplayedValueChanged += new EnumType<BaseType>.OnDisplayedValueChanged(enumType_DisplayedValueChanged);
        }

        /// <summary>
        /// True only while the change notification for a displayed-text change is being dispatched,
        /// so listeners can tell it apart from a change of code.
        /// </summary>
        protected bool isDisplayedValueChanged = false;
        void enumType_DisplayedValueChanged(string code)
        {
            // if the same code is given => dispatch the global event
            if (code == currentCode)
            {
                isDisplayedValueChanged = true;
                NotifyValueChanged(enumType);
                isDisplayedValueChanged = false;
            }
        }
        public bool IsDisplayedValueChanged 
        {
            get { return isDisplayedValueChanged; } 
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Returns the value as array of bytes, conserving the attribute's little/big endianness.
        /// </summary>
        /// <returns>The value of the attribute, as array of bytes.</returns>
        public override byte[] AsBytes()
        {
            return currentValue.AsBytes();
        }

        public override string AsHexString()
        {
            return currentValue.AsHexString();
        }

        public override string AsString()
        {
            return currentCode;
        }

        public override object AsObject()
        {
            return currentValue.AsObject();
        }


        /// <summary>
        /// Returns the displayed value of the current code, useable by the user
        /// </summary>
        /// <returns>The displayed value</returns>
        public override string AsDisplayedValue()
        {
            return enumType.GetDisplayedValue(currentCode);
        }

        /// <summary>
        /// Convert a displayed value in the type of this IEnumerableAttribute :
        /// </summary>
        /// <param name="sender">Who send this command</param>
        /// <param name="displayedValue">Value to convert</param>
        /// <returns>If there is not conversion issue</returns>
        protected override bool FromDisplayedValue(object sender, string displayedValue)
        {
            bool result = false;

            // A null code means the text is not one of the displayed values; the attribute is then
            // left unchanged and false is returned.
            string code = enumType.GetCodeFromDisplayedValue(displayedValue);
            if (code != null)
            {
                // Range Check
                if (RangeCheckRequired && Range != null)
                {
                    result = Range.IsInRange(code);
                }
                else
                {
                    result = true;
                }
                if (result)
                {
                    IAttribute value = enumType.GetValueByCode(code);
                    ChangeCurrentValue(sender, code, value);
                }
            }
            return result;
        }

        /// <summary>
        /// Convert a Object in the type of this IEnumerableAttribute :
        /// </summary>
        /// <param name="sender">Who send this command</param>
        /// <param name="value">Value to convert</param>
        /// <returns>If there is not conversion issue</returns>
        protected override bool From(object sender, object value)
        {
            bool result = false;
            // The value is first converted to the base type, so a value that is not numeric throws
            // here instead of returning false.
            BaseType val = ConvertFromObject(value);

            string code = enumType.GetCodeFromPossibleValue(val);
            // An empty code is treated like no match, so the attribute never switches to an empty
            // code through this path.
            if (!string.IsNullOrEmpty(code))
            {
                result = true;
                // Range Check
                if (RangeCheckRequired && Range != null)
                    result = Range.IsInRange(code);

                if (result)
                {
                    IAttribute newValue = enumType.GetValueByCode(code);
                    ChangeCurrentValue(sender, code, newValue);
                }
            }
            return result;
        }

        /// <summary>
        /// Convert a string in the type of this IEnumerableAttribute :
        /// </summary>
        /// <param name="sender">Who send this command</param>
        /// <param name="value">Value to convert</param>
        /// <returns>If there is not conversion issue</returns>
        protected override bool FromString(object sender, string value)
        {
            bool result = false;


            // The string must be a known code; a displayed value or number is rejected here.
            IAttribute newValue = enumType.GetValueByCode(value);
            if (newValue != null)
            {
                // Range Check
                if (RangeCheckRequired && Range != null)
                    result = Range.IsInRange(value);
                else
                    result = true;

                if (result)
                {
                    ChangeCurrentValue(sender, value, newValue);
                }
            }
            return result;
        }

        /// <summary>
        /// Try changing the value of the attribute from a specified string in hex
        /// </summary>
        /// <param name="value">The specified string in hex (with "0x" as a prefix)</param>
        /// <returns>False if the conversion was impossible, or if the range check failed</returns>
        protected override bool FromHexString(object sender, string value)
        {
            bool result = false;

            // A null hex string is rejected without lookup.
            if (value != null)
            {
                string code = enumType.GetCodeFromPossibleHexValue(value);
                if (!string.IsNullOrEmpty(code))
                {
                    // Range Check
                    if (RangeCheckRequired && Range != null)
                        result = Range.IsInRange(code);
                    else
                        result = true;
                    if (result)
                    {
                        IAttribute newValue = enumType.GetValueByCode(code);
                        ChangeCurrentValue(sender, code, newValue);
                    }
                }
            }
            return result;
        }

        public override bool SetDefaultValue(string defaultValue)
        {
            return FromString(null, defaultValue);
        }



        void ChangeCurrentValue(object sender, string newCode, IAttribute newValue)
        {
            // Setting the same code again does nothing: no modified flag and no notification.
            if (currentCode != newCode)
            {
                currentCode = newCode;
                currentValue = newValue;

                // Marks the nearest enclosing parameter as modified from its default, walking up
                // parents until one is found.
                IParameter parameter = this.Parent as IParameter;
                for (IElement tmpElement = this.Parent; parameter == null && tmpElement != null; parameter = tmpElement as IParameter, tmpElement = tmpElement.Parent) ;
                if (parameter != null)
                {
                    parameter.IsModifiedFromDefault = true;
                }

                NotifyValueChanged(sender);
            }
        }

        #endregion Methods

        #region IEnumAttribute Members

        public override IEnumerable<string> GetPossibleDisplayedValues()
        {
            return enumType.GetDisplayedValues();
        }

        public override string GetDisplayedValueFromCode(string code)
        {
            return enumType.GetDisplayedValue(code);
        }

        public override string GetCodeValueFromDisplayedValue(string displayedValue)
        {
            return enumType.GetCodeFromDisplayedValue(displayedValue);
        }

        /// <summary>
        /// Lets a path of type ATB with a code id resolve to that code's value attribute when the
        /// base lookup finds nothing.
        /// </summary>
        public override IElement GetChild(string childPath)
        {
            IElement result = base.GetChild(childPath);
            if (result == null)
            {
                // We try to retrieve enumerated type (should be simplest than looking for an element named ATBxxxxxxxx in both enumAttribute and numericAttribute).
                string currentElementType = ElementPath._GetFirstElementType(childPath);
                if (currentElementType == "ATB")
                {
                    string currentElementId = ElementPath._GetFirstElementId(childPath);
                    if (!string.IsNullOrEmpty(currentElementId))
                    {
                        result = enumType.GetValueByCode(currentElementId);
                    }
                }

            }
            return result;
        }
        #endregion IEnumAttribute Members
    }

    /// <summary>
    /// UInt16EnumAttribute defines a enum attribute whose type is based on UInt16.
    /// </summary>
    public sealed class UInt16EnumAttribute : EnumAttribute<UInt16>
    {
        #region Constructor
        public UInt16EnumAttribute(IDataType myDataType,
                                    string myId,
                                    bool asConstant,
                                    string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
        }

        protected override ushort ConvertFromObject(object value)
        {
            return (ushort)(System.Convert.ToUInt32(value, CultureInfo.InvariantCulture));
        }
        #endregion Constructor
    }
}
