/*
 * Defines data types whose values are either a code of an embedded enumeration or a plain number
 * of an underlying numeric type. Each mixed type owns a private enum type, always created with id
 * "Enum", configured from the same XML element during Initialize, and relays that enum's
 * label-change events as its own. Parsing tries the enum codes first and falls back to the numeric
 * type. The concrete subclasses pick the integer width and the attribute class they create.
 */
namespace ParametersManager.Descriptors.DataTypes.Mixed
{
	#region Using

	using System;
	using System.Xml;
	using ParametersManager.Descriptors.DataTypes.Enums;
	using ParametersManager.Valorizations.Attributes;

	#endregion

	/// <summary>
	/// Pairs the Int16 numeric type with a fresh Int16 enum type; the other three subclasses follow
	/// the same pattern for their integer widths.
	/// </summary>
	public class Int16MixedType : MixedType<Int16>
	{
		public Int16MixedType(string myId)
			: base(myId, Int16TypeFactory._Int16Type, new Int16EnumType("Enum"))
		{
		}

		public override Valorizations.Attributes.Attribute InstantiateAttribute(
			string attributeId, bool asConstant, string initialValue)
		{
			return new Valorizations.Attributes.Mixed.Int16MixedAttribute(
				this, attributeId, asConstant, initialValue);
		}
	}

	internal class Int32MixedType : MixedType<Int32>
	{
		public Int32MixedType(string myId)
			: base(myId, Int32TypeFactory._Int32Type, new Int32EnumType("Enum"))
		{
		}

		public override Valorizations.Attributes.Attribute InstantiateAttribute(string attributeId,
			bool asConstant, string initialValue)
		{
			return new Valorizations.Attributes.Mixed.Int32MixedAttribute(
				this, attributeId, asConstant, initialValue);
		}
	}

	public abstract class MixedType<BaseType> : AbstractMixedType where BaseType : IComparable
	{
		public delegate void OnDisplayedValueChanged(string code);

		private readonly EnumType<BaseType> enumDataType;
		private readonly DataType numericDataType;
		private string range;

		protected MixedType(string myId, DataType internalNumericDataType, EnumType<BaseType> internalEnumDataType)
			: base(myId)
		{
			this.numericDataType = internalNumericDataType;
			this.enumDataType = internalEnumDataType;
			// Subscribed here so label edits in the inner enum surface through this type's
			// DisplayedValueChanged.
			enumDataType.DisplayedValueChanged += enumDataType_DisplayedValueChanged;
		}

		public override string GetRange()
		{
			lock (this)
			{
				return range;
			}
		}

		public event OnDisplayedValueChanged DisplayedValueChanged;

		private void enumDataType_DisplayedValueChanged(string code)
		{
			if (DisplayedValueChanged != null)
			{
				DisplayedValueChanged(code);
			}
		}

		public DataType NumericDataType
		{
			get { return numericDataType; }
		}

		public EnumType<BaseType> EnumDataType
		{
			get { return enumDataType; }
		}

		/// <summary>
		/// Initializes the inner enum from the same element, then forms the range by appending the
		/// enum range to the numeric one, so items A and B add '+{A§B}' after the numeric range.
		/// The default comes straight from the element's defaultValue attribute, without the enum's
		/// fallback to its first item.
		/// </summary>
		public override void Initialize(XmlElement dataTypeElement)
		{
			enumDataType.Initialize(dataTypeElement);
			string myRange = numericDataType.GetRange();
			myRange += enumDataType.GetRange();
			this.range = myRange;
			SetDefaultValue(dataTypeElement.GetAttribute("defaultValue"));
		}

		public override bool CanParse(string value)
		{
			bool retVal = enumDataType.CanParse(value);

			if (!retVal)
			{
				retVal = numericDataType.CanParse(value);
			}
			return retVal;
		}

		/// <summary>
		/// Returns the code string when the value is an enum code, else the typed number obtained
		/// through a temporary constant attribute of the numeric type, else null; text that is both
		/// a code and a number is treated as a code.
		/// </summary>
		public override object ParseStringValue(string valueToParse)
		{
			object retVal = null;

			if (enumDataType.CanParse(valueToParse))
			{
				retVal = valueToParse;
			}
			else
				if (numericDataType.CanParse(valueToParse))
			{
				Valorizations.Attributes.Attribute att = numericDataType.InstantiateAttribute(
					"temp", true, valueToParse);
				retVal = att.AsObject();
			}
			return retVal;
		}

		public override IAttribute GetInnerAttribute(string attributeId)
		{
			return enumDataType.GetInnerAttribute(attributeId);
		}

		public override IDataType GetInternalType()
		{
			return numericDataType;
		}
	}

	internal class UInt16MixedType : MixedType<UInt16>
	{
		public UInt16MixedType(string myId)
			: base(myId, UInt16TypeFactory._UInt16Type, new UInt16EnumType("Enum"))
		{
		}

		public override Valorizations.Attributes.Attribute InstantiateAttribute(string attributeId,
			bool asConstant, string initialValue)
		{
			return new Valorizations.Attributes.Mixed.UInt16MixedAttribute(
				this, attributeId, asConstant, initialValue);
		}
	}

	internal class UInt32MixedType : MixedType<UInt32>
	{
		public UInt32MixedType(string myId)
			: base(myId, UInt32TypeFactory._UInt32Type, new UInt32EnumType("Enum"))
		{
		}

		public override Valorizations.Attributes.Attribute InstantiateAttribute(string attributeId,
			bool asConstant, string initialValue)
		{
			return new Valorizations.Attributes.Mixed.UInt32MixedAttribute(
				this, attributeId, asConstant, initialValue);
		}
	}
}
