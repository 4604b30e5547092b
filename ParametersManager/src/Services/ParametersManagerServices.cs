/*
 * Synchronous service that answers requests about attribute values as they are shown and edited.
 * DoExecute reads a request kind in arguments[0], the attribute in arguments[1] and, depending on
 * the kind, a text value and an optional sender. It calls the matching protected virtual method
 * and wraps the result in a one-element array, or returns an empty array for notifications and
 * unknown kinds. Increment, decrement and range checks parse the text into a throwaway attribute
 * of the same data type, so the real attribute changes only through WriteEditModeValueToAttribute.
 * Conversions between raw, display and edit text return their input unchanged by default, so
 * subclasses can override them.
 */
using System.Diagnostics;

using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Services{
	/// <summary>
    /// This class implements the services expected in the ParametersManager.
	/// </summary>
	public class ParametersManagerServices : SynchronousService{
		/// <summary>
		/// Identifier passed to the base service.
		/// </summary>
		private const string SERVICE_ID = "ParametersManagerServices";
		public ParametersManagerServices(IServiceOwner serviceOwner) : base(SERVICE_ID, serviceOwner){
            checkAuthorization = false;
        }
		/// <summary>
		/// The Debug.Assert calls check argument counts and types only in debug builds. In release
		/// builds, a wrong-typed argument arrives as null and a missing one throws
		/// IndexOutOfRangeException.
		/// </summary>
		protected override object[] DoExecute(params object[] arguments){
            Debug.Assert(arguments.Length > 1);
			// A first argument that is not a PMServicesType leaves the kind as None, which fails
			// an assertion in debug builds and returns an empty array.
			PMServicesType operation = PMServicesType.None;
			if(typeof(PMServicesType).IsInstanceOfType(arguments[0])){
                operation = (PMServicesType)arguments[0];
			}
            IAttribute attribute = arguments[1] as IAttribute;
            Debug.Assert(attribute != null);
            object[] result;
            object sender;
            string stringArgument;
            switch (operation)
			{
                case PMServicesType.None:
                    Debug.Fail("No service type provided to service ParametersManagerServices");
                    result = new object[0];
                    break;
                case PMServicesType.GetDisplayModeValueOfAttribute:
                    result = new object[1];
                    result[0] = this.GetDisplayModeValueOfAttribute(attribute);
                    break;
                case PMServicesType.GetEditModeValueOfAttribute:
                    result = new object[1];
                    result[0] = this.GetEditModeValueOfAttribute(attribute);
                    break;
                case PMServicesType.GetEditModeIncrementedValue:
                    Debug.Assert(arguments.Length > 2);
                    stringArgument = arguments[2] as string;
                    Debug.Assert(stringArgument != null);
                    result = new object[1];
                    result[0] = this.GetEditModeIncrementedValue(attribute, stringArgument);
                    break;
                case PMServicesType.GetEditModeDecrementedValue:
                    Debug.Assert(arguments.Length > 2);
                    stringArgument = arguments[2] as string;
                    Debug.Assert(stringArgument != null);
                    result = new object[1];
                    result[0] = this.GetEditModeDecrementedValue(attribute, stringArgument);
                    break;
                case PMServicesType.IsValueInRangeOfAttribute:
                    Debug.Assert(arguments.Length > 2);
                    stringArgument = arguments[2] as string;
                    Debug.Assert(stringArgument != null);
                    result = new object[1];
                    result[0] = this.IsValueInRangeOfAttribute(attribute, stringArgument);
                    break;
                case PMServicesType.WriteEditModeValueToAttribute:
                    Debug.Assert(arguments.Length > 2);
                    stringArgument = arguments[2] as string;
                    Debug.Assert(stringArgument != null);
                    // The sender passed on to the write is optional, at index 3.
                    sender = null;
                    if (arguments.Length > 3)
                    {
                        sender = arguments[3];
                    }
                    result = new object[1];
                    result[0] = this.WriteEditModeValueToAttribute(sender
                                                                   , attribute
                                                                   , stringArgument);
                    break;
                case PMServicesType.OnAttributeValueChanged:
                    // Here the sender sits at index 2, because this request carries no text
                    // argument.
                    sender = null;
                    if (arguments.Length > 2)
                    {
                        sender = arguments[2];
                    }
                    this.OnAttributeValueChanged(sender, attribute);
                    result = new object[0];
                    break;
                // The four raw-value conversions expect exactly three arguments: kind, attribute
                // and text.
                case PMServicesType.GetDisplayModeValueFromRawValue:
                    Debug.Assert(arguments.Length == 3);
                    stringArgument = arguments[2] as string;
                    Debug.Assert(stringArgument != null);
                    result = new object[1];
                    result[0] = this.GetDisplayModeValueFromRawValue(attribute, stringArgument);
                    break;
                case PMServicesType.GetEditModeValueFromRawValue:
                    Debug.Assert(arguments.Length == 3);
                    stringArgument = arguments[2] as string;
                    Debug.Assert(stringArgument != null);
                    result = new object[1];
                    result[0] = this.GetEditModeValueFromRawValue(attribute, stringArgument);
                    break;
                case PMServicesType.GetRawValueFromDisplayModeValue:
                    Debug.Assert(arguments.Length == 3);
                    string displayModeValue = arguments[2] as string;
                    Debug.Assert(displayModeValue != null);
                    result = new object[1];
                    result[0] = this.GetRawValueFromDisplayModeValue(attribute, displayModeValue);
                    break;
                case PMServicesType.GetRawValueFromEditModeValue:
                    Debug.Assert(arguments.Length == 3);
                    stringArgument = arguments[2] as string;
                    Debug.Assert(stringArgument != null);
                    result = new object[1];
                    result[0] = this.GetRawValueFromEditModeValue(attribute, stringArgument);
                    break;
                default:
                    result = new object[0];
                    Debug.Fail("Unknown service type provided to service ParametersManagerServices");
                    break;
			}
			return result;
		}

		/// <summary>
		/// Default display text is the attribute's own displayed value.
		/// </summary>
		protected virtual string GetDisplayModeValueOfAttribute(IAttribute relatedAttribute)
		{
		    return relatedAttribute.AsDisplayedValue();
		}

		/// <summary>
		/// Edit mode uses the same text as display mode unless a subclass overrides this.
		/// </summary>
		protected virtual string GetEditModeValueOfAttribute(IAttribute relatedAttribute)
		{
            return relatedAttribute.AsDisplayedValue();
		}

		protected virtual string GetEditModeIncrementedValue(IAttribute relatedAttribute, string oldEditModeValue)
		{
            return GetEditModeIncDecrementedValue(relatedAttribute, oldEditModeValue, true);
		}

        protected virtual string GetEditModeDecrementedValue(IAttribute relatedAttribute, string oldEditModeValue)
        {
            return GetEditModeIncDecrementedValue(relatedAttribute, oldEditModeValue, false);
        }

        /// <summary>
        /// Returns the new edit text, or null in four cases: the attribute is not incrementable,
        /// the old text does not parse, the step fails, or the result falls outside the attribute's
        /// range. The step runs on a temporary attribute created from the data type, using the
        /// current value as its initial string and the data type's range, so the related attribute
        /// is never modified.
        /// </summary>
        private string GetEditModeIncDecrementedValue(IAttribute relatedAttribute, string oldEditModeValue, bool increment)
        {
            string incDecrementedValue = null;

            bool incrementSucceded = relatedAttribute is IIncrementable;
            Attribute tempAttribute = null;
            if (incrementSucceded)
            {
                Descriptors.DataTypes.DataType dataType = relatedAttribute.DataType as Descriptors.DataTypes.DataType;
                tempAttribute = dataType.InstantiateAttribute("temp"
                                                                          , false
                                                                          , relatedAttribute.AsString());
                tempAttribute.UpdateRange(dataType.GetRange());
                // The user's current edit text, not the stored value, is the starting point of the
                // step. The stored value only seeds the temporary attribute.
                incrementSucceded = tempAttribute.ChangeFromDisplayedString(null, oldEditModeValue);
            }

            if (incrementSucceded)
            {
                if (increment)
                {
                    // The step is always one unit.
                    incrementSucceded = ((IIncrementable) tempAttribute).Increment(null, (short) 1);
                }
                else
                {
                    incrementSucceded = ((IIncrementable)tempAttribute).Decrement(null, (short)1);
                }
            }

            // The data type's range is already on the temporary attribute. The related attribute's
            // own range, when present, must also accept the result.
            if (incrementSucceded && (relatedAttribute.Range != null))
            {
                incrementSucceded = relatedAttribute.Range.IsInRange(tempAttribute.AsObject());
            }

            if (incrementSucceded)
            {
                incDecrementedValue = tempAttribute.AsDisplayedValue();
            }
            return incDecrementedValue;
        }

		/// <summary>
		/// Parses the text into a temporary attribute of the same data type with the data type's
		/// range, then checks the related attribute's range. With no such range, a successful parse
		/// alone returns true.
		/// </summary>
		protected virtual bool IsValueInRangeOfAttribute(IAttribute relatedAttribute, string editModeValueToCheck)
		{
            Descriptors.DataTypes.DataType dataType = relatedAttribute.DataType as Descriptors.DataTypes.DataType;
            Attribute tempAttribute = dataType.InstantiateAttribute("temp"
                                                                     , false
                                                                     , relatedAttribute.AsString());
            tempAttribute.UpdateRange(dataType.GetRange());
            bool ret = tempAttribute.ChangeFromDisplayedString(null, editModeValueToCheck);

            if (ret)
            {           
                if (relatedAttribute is ParametersManager.Valorizations.Attributes.Enum.AbstractEnumAttribute)
                {
                    // Here one cannot"... traitment" to determine if the
                    // range belongs or not, since it is compared with a string
                    // In such case, tried all possible values
                    Descriptors.DataTypes.Enums.AbstractEnumType enumDataType = 
                        (relatedAttribute.DataType as Descriptors.DataTypes.Enums.AbstractEnumType);
                    // An enum range holds codes, so the parsed value is mapped to its code first.
                    // A value with no code is rejected before the range is consulted.
                    string enumCode = enumDataType.GetCodeFromPossibleValue(tempAttribute.AsObject());
                    ret = enumCode != null;
                    if (ret && (relatedAttribute.Range != null))
                    {
                        ret = relatedAttribute.Range.IsInRange(enumCode);
                    }
                }
                else
                {
                    if (relatedAttribute.Range != null) ret = relatedAttribute.Range.IsInRange(tempAttribute.AsObject());
                }
            }
		    return ret;
		}

		/// <summary>
		/// Unlike the checks above, this changes the attribute itself and passes the sender on.
		/// </summary>
		protected virtual bool WriteEditModeValueToAttribute(object sender, IAttribute relatedAttribute, string newEditModeValue)
		{
		    return relatedAttribute.ChangeFromDisplayedString(sender, newEditModeValue);
		}

        /// <summary>
        /// Does nothing by default, and DoExecute returns an empty array for this request.
        /// </summary>
        protected virtual void OnAttributeValueChanged(object sender, IAttribute relatedAttribute)
        {
            // Service method. Can be overwritten by subsidiaries.
        }
        
		/// <summary>
		/// The raw-value conversions return their input unchanged unless overridden.
		/// </summary>
		protected virtual string GetDisplayModeValueFromRawValue(IAttribute relatedAttribute, string rawValue)
		{
		    return rawValue;
		}

		protected virtual string GetEditModeValueFromRawValue(IAttribute relatedAttribute, string rawValue)
		{
		    return rawValue;
		}

		protected virtual string GetRawValueFromDisplayModeValue(IAttribute relatedAttribute, string displayModeValue)
		{
            return displayModeValue;
		}

		protected virtual string GetRawValueFromEditModeValue(IAttribute relatedAttribute, string editModeValue)
		{
            return editModeValue;
		}
	}
}
