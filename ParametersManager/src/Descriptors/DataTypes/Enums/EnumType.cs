/*
 * Defines enumeration data types whose items are read from an XML element. Each item pairs a code
 * with a value attribute of an underlying numeric type and with an editable string label.
 * Initialize must run before code lookups; it fills the item and inner-attribute tables, builds
 * the range text and sets the default. Lookups translate between codes, labels and values. A
 * change to any label raises DisplayedValueChanged with that item's code. The four integer
 * subclasses only choose the numeric type and the attribute class created for an enum value.
 */
namespace ParametersManager.Descriptors.DataTypes.Enums
{
	#region Using

	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Xml;
	using ParametersManager.Valorizations.Attributes;

	#endregion

	/// <summary>
	/// Each concrete enum type fixes the numeric type that parses item values and the attribute
	/// class returned for an enum attribute; the Int32, UInt16 and UInt32 variants below follow the
	/// same pattern.
	/// </summary>
	internal class Int16EnumType : EnumType<Int16>
	{
		public Int16EnumType(string myId)
			: base(myId, Int16TypeFactory._Int16Type)
		{
		}

		protected override Valorizations.Attributes.Attribute
			InstantiateSpecificEnum(string attributeId, bool asConstant, string initialValue)
		{
			return new Valorizations.Attributes.Enum.Int16EnumAttribute(
				this, attributeId, asConstant, initialValue);
		}
	}

	internal class Int32EnumType : EnumType<int>
	{
		public Int32EnumType(string myId)
			: base(myId, Int32TypeFactory._Int32Type)
		{
		}

		protected override Valorizations.Attributes.Attribute
			InstantiateSpecificEnum(string attributeId, bool asConstant, string initialValue)
		{
			return new Valorizations.Attributes.Enum.Int32EnumAttribute(
				this, attributeId, asConstant, initialValue);
		}
	}

	internal class UInt16EnumType : EnumType<ushort>
	{
		public UInt16EnumType(string myId)
			: base(myId, UInt16TypeFactory._UInt16Type)
		{
		}

		protected override Valorizations.Attributes.Attribute
			InstantiateSpecificEnum(string attributeId, bool asConstant, string initialValue)
		{
			return new Valorizations.Attributes.Enum.UInt16EnumAttribute(
				this, attributeId, asConstant, initialValue);
		}
	}

	internal class UInt32EnumType : EnumType<uint>
	{
		public UInt32EnumType(string myId)
			: base(myId, UInt32TypeFactory._UInt32Type)
		{
		}

		protected override Valorizations.Attributes.Attribute
			InstantiateSpecificEnum(string attributeId, bool asConstant, string initialValue)
		{
			return new Valorizations.Attributes.Enum.UInt32EnumAttribute(
				this, attributeId, asConstant, initialValue);
		}
	}

	/// <summary>
	/// Pairs an item's label attribute with its value attribute; both are required, checked only by
	/// Debug.Assert in debug builds.
	/// </summary>
	internal class EnumItem
	{
		private readonly StringAttribute label;
		private readonly IAttribute value;

		public EnumItem(StringAttribute labelAtt, IAttribute valueAtt)
		{
			Debug.Assert(labelAtt != null);
			Debug.Assert(valueAtt != null);

			label = labelAtt;
			value = valueAtt;
		}

		public string GetLabel()
		{
			return label.AsString();
		}

		public IAttribute GetValue()
		{
			return value;
		}
	}

	/// <summary>
	/// Enumeration data type.
	/// </summary>
	public abstract class EnumType<BaseType> : AbstractEnumType
	{
		public delegate void OnDisplayedValueChanged(string code);

		/// <summary>
		/// Appended to an item code to form the key of its label in internalAttributes, so the
		/// label of item 'Red' is stored under 'Red_Label'.
		/// </summary>
		private const string LabelSuffix = "_Label";

		/// <summary>
		/// Flag to avoid initializing twice.
		/// </summary>
		protected bool isInitialized;

		private readonly Dictionary<string, EnumItem> items;
		/// <summary>
		/// Flat table of every inner attribute: item values keyed by code and labels keyed by code
		/// plus LabelSuffix; GetInnerAttribute reads from it.
		/// </summary>
		private readonly Dictionary<string, IAttribute> internalAttributes;

		private string range;

		public EnumType(string myId, DataType internalDataType)
			: base(myId)
		{
			items = new Dictionary<string, EnumItem>();
			internalAttributes = new Dictionary<string, IAttribute>();
			isInitialized = false;
			Debug.Assert(internalDataType != null);
			this.internalType = internalDataType;
		}

		public override string GetRange()
		{
			lock (this)
			{
				return range;
			}
		}

		protected abstract Valorizations.Attributes.Attribute InstantiateSpecificEnum(
			string attributeId, bool asConstant, string initialValue);

		/// <summary>
		/// Registers one item: builds a non-constant string attribute for the label with range
		/// checking turned off, stores label and value in internalAttributes, then subscribes to
		/// label changes. Dictionary.Add throws on a repeated code, and also when one code equals
		/// another code plus LabelSuffix, because both kinds of key share internalAttributes.
		/// </summary>
		protected void AddItem(string itemCode, IAttribute itemValue, string itemLabel)
		{
			StringAttribute itemLabelAttribute;
			string decoratedCode = itemCode + LabelSuffix;
			itemLabelAttribute = (StringAttribute)StringTypeFactory._StringType.InstantiateAttribute(
				decoratedCode, false, itemLabel);
			itemLabelAttribute.RangeCheckRequired = false;
			internalAttributes.Add(decoratedCode, itemLabelAttribute);
			internalAttributes.Add(itemCode, itemValue);
			EnumItem item = new EnumItem(itemLabelAttribute, itemValue);
			items.Add(itemCode, item);
			itemLabelAttribute.ValueChanged += displayedLabel_ValueChanged;
		}

		/// <summary>
		/// Finds the label that raised the event by reference comparison over internalAttributes,
		/// then strips the suffix to recover the code: key 'Red_Label' gives 'Red'. Nothing is
		/// raised when no listener is subscribed.
		/// </summary>
		private void displayedLabel_ValueChanged(object sender, IAttribute attribute)
		{
			foreach (KeyValuePair<string, IAttribute> keyValue in internalAttributes)
			{
				if (keyValue.Value == attribute)
				{
					if (DisplayedValueChanged != null)
					{
						string key = keyValue.Key;
						string code = key.Remove(key.Length - LabelSuffix.Length);
						DisplayedValueChanged(code);
					}
					break;
				}
			}
		}

		public event OnDisplayedValueChanged DisplayedValueChanged;

		/// <summary>
		/// Returns the value attribute for a code, or null for a null, empty or unknown code.
		/// </summary>
		public IAttribute GetValueByCode(string code)
		{
			Debug.Assert(isInitialized);
			IAttribute retVal = null;

			if (!string.IsNullOrEmpty(code))
			{
				if (items.ContainsKey(code))
				{
					retVal = items[code].GetValue();
				}
			}
			return retVal;
		}

		public string GetDisplayedValue(string code)
		{
			Debug.Assert(isInitialized);
			string retVal = null;

			if (items.ContainsKey(code))
			{
				retVal = items[code].GetLabel();
			}
			return retVal;
		}

		/// <summary>
		/// Get the displayed values of the possible values
		/// of the enumeration.
		/// </summary>
		/// <returns>
		/// The list of all the displayed messages.
		/// </returns>
		public IEnumerable<string> GetDisplayedValues()
		{
			List<string> retVal = new List<string>();

			foreach (EnumItem item in items.Values)
			{
				retVal.Add(item.GetLabel());
			}
			return retVal;
		}

		/// <summary>
		/// Linear scan returning the code of the first item whose label equals the text, or null;
		/// with duplicate labels the item met first in dictionary enumeration wins.
		/// </summary>
		public string GetCodeFromDisplayedValue(string displayedValue)
		{
			string retVal = null;

			foreach (var item in items)
			{
				if (item.Value.GetLabel() == displayedValue)
				{
					retVal = item.Key;
					break;
				}
			}
			return retVal;
		}

		/// <summary>
		/// Accepts only a boxed BaseType and matches through its ToString text, so an Int16 5 is
		/// compared as "5"; any other type yields null.
		/// </summary>
		public override string GetCodeFromPossibleValue(object possibleValue)
		{
			string retVal = null;

			if (possibleValue is BaseType)
			{
				retVal = GetCodeFromPossibleValue(possibleValue.ToString());
			}
			return retVal;
		}

		public string GetCodeFromPossibleValue(string possibleValue)
		{
			string retVal = null;

			foreach (var item in items)
			{
				if (item.Value.GetValue().AsString() == possibleValue)
				{
					retVal = item.Key;
					break;
				}
			}
			return retVal;
		}

		public string GetCodeFromPossibleHexValue(string possibleHexValue)
		{
			string retVal = null;

			foreach (var item in items)
			{
				if (item.Value.GetValue().AsHexString() == possibleHexValue)
				{
					retVal = item.Key;
					break;
				}
			}
			return retVal;
		}


		/// <summary>
		/// Builds an enum attribute only when the initial value is an existing item code; otherwise
		/// returns null. A null initial value throws from Dictionary.ContainsKey.
		/// </summary>
		public override Valorizations.Attributes.Attribute InstantiateAttribute(
			string attributeId, bool asConstant, string initialValue)
		{
			Valorizations.Attributes.Attribute newAttribute = null;

			if (this.items.ContainsKey(initialValue))
			{
				newAttribute = InstantiateSpecificEnum(attributeId, asConstant, initialValue);
			}
			return newAttribute;
		}

		/// <summary>
		/// Only item codes parse; the numeric values of the items do not.
		/// </summary>
		public override bool CanParse(string value)
		{
			bool retVal = false;

			if (items.ContainsKey(value))
			{
				retVal = true;
			}
			return retVal;
		}

		public override object ParseStringValue(string valueToParse)
		{
			return valueToParse;
		}

		/// <summary>
		/// Reads each child element as one item, with required id and value attributes and an
		/// optional label, and builds the range as the codes joined by '§' inside '+{' and '}':
		/// items A and B give '+{A§B}'. isInitialized is set last, so the Debug.Assert in the code
		/// lookups catches use before this call.
		/// </summary>
		public override void Initialize(XmlElement dataTypeElement)
		{
			// Retrieve the default value of the enumeration.
			string defaultValue = dataTypeElement.GetAttribute("defaultValue");
			// Build the range of the enumeration.
			string myRange = "+{";
			bool firstLoop = true;

			foreach (XmlNode itemNode in dataTypeElement.ChildNodes)
			{
				if (itemNode.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				Debug.Assert(itemNode.Name == "Enum");
				
				string code = itemNode.Attributes["id"].Value;
				string itemValueAsString = itemNode.Attributes["value"].Value;
				string itemLabel = null;
				XmlAttribute labelAttribute = itemNode.Attributes["label"];

				if (labelAttribute != null)
				{
					itemLabel = labelAttribute.Value;
				}
				// The value text is parsed by the underlying numeric type, with the item code as
				// the attribute id.
				Valorizations.Attributes.Attribute itemValueAttribute = internalType.InstantiateAttribute(
					code, false, itemValueAsString);

				// An item with no label, or an empty one, is labelled with its own code.
				if (string.IsNullOrEmpty(itemLabel))
				{
					AddItem(code, itemValueAttribute, code);
				}
				else
				{
					AddItem(code, itemValueAttribute, itemLabel);
				}

				if (!firstLoop)
				{
					myRange += "§";
				}
				else
				{
					firstLoop = false;
				}
				myRange += code;
			}
			myRange += "}";
			range = myRange;
			// Set the default value by default !!
			if (string.IsNullOrEmpty(defaultValue))
			{
				// Without a defaultValue attribute the first child's id is used, which requires
				// the element's first child node to be an item element.
				defaultValue = dataTypeElement.FirstChild.Attributes["id"].Value;
			}
			this.SetDefaultValue(defaultValue);
			isInitialized = true;
		}

		/// <summary>
		/// Finds item values by code and labels by code plus LabelSuffix; returns null for an
		/// unknown id.
		/// </summary>
		public override IAttribute GetInnerAttribute(string attributeId)
		{
			IAttribute retVal = null;

			if (internalAttributes.ContainsKey(attributeId))
			{
				retVal = internalAttributes[attributeId];
			}
			return retVal;
		}
	}
}
