/*
 * Defines the List<UInt16> data type, whose default is the empty string and whose range and
 * default range are those of UInt16. Whole list text is checked by ListOfUInt16Attribute, while
 * single values are parsed with UInt16.TryParse and bounded with UInt16Range.
 */
using System;
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	public class ListOfUInt16TypeConstants
	{
		public const string _ListTypeId = "List<UInt16>";

		/// <summary>
		/// Reuses the UInt16 range objects rather than defining list-specific bounds.
		/// </summary>
		public static readonly string _ListRange = UInt16TypeConstants._Range;
		public static readonly Range _ListDefaultRange = UInt16TypeConstants._DefaultRange;
	}

	public sealed class ListOfUInt16Type : GenericListType
	{
		public ListOfUInt16Type() : base("List<UInt16>", string.Empty, ListOfUInt16TypeConstants._ListRange)
		{
		}

		public override string GetRange()
		{
			return ListOfUInt16TypeConstants._ListRange;
		}

		public override Range GetDefaultRange()
		{
			return ListOfUInt16TypeConstants._ListDefaultRange;
		}

		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new ListOfUInt16Attribute(this, attributeId, asConstant, initialValue);
		}

		public override bool CanParse(string value)
		{
			// Checks the list text as a whole through the attribute class, unlike
			// ParseStringValue.
			return ListOfUInt16Attribute._CanParse(value);
		}

		public override NumericRange CreateValueRange(object minValue, object maxValue)
		{
			return new UInt16Range((IComparable)minValue, (IComparable)maxValue);
		}

		public override object ParseStringValue(string valueToParse)
		{
			UInt16 transformedValue;
			bool boolControlVariable = UInt16.TryParse(valueToParse, out transformedValue);

			if (!boolControlVariable)
			{
				// ParseStringValue converts one UInt16 value, not a list; outside debug builds a
				// failure returns 0.
				Debug.Fail("Value '" + valueToParse + "' not parsable to UInt16");
			}

			return transformedValue;
		}
	}
}
