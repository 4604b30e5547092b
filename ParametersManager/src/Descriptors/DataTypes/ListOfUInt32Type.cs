/*
 * Defines the List<UInt32> data type, whose default is the empty string and whose range and
 * default range are those of UInt32. Whole list text is checked by ListOfUInt32Attribute, while
 * single values are parsed with UInt32.TryParse and bounded with UInt32Range.
 */
using System;
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	public class ListOfUInt32TypeConstants
	{
		public const string _ListTypeId = "List<UInt32>";

		/// <summary>
		/// Reuses the UInt32 range objects rather than defining list-specific bounds.
		/// </summary>
		public static readonly string _ListRange = UInt32TypeConstants._Range;
		public static readonly Range _ListDefaultRange = UInt32TypeConstants._DefaultRange;
	}

	public sealed class ListOfUInt32Type : GenericListType
	{
		public ListOfUInt32Type() : base("List<UInt32>", string.Empty, ListOfUInt32TypeConstants._ListRange)
		{
		}

		public override string GetRange()
		{
			return ListOfUInt32TypeConstants._ListRange;
		}

		public override Range GetDefaultRange()
		{
			return ListOfUInt32TypeConstants._ListDefaultRange;
		}

		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new ListOfUInt32Attribute(this, attributeId, asConstant, initialValue);
		}

		public override bool CanParse(string value)
		{
			// Checks the list text as a whole through the attribute class, unlike
			// ParseStringValue.
			return ListOfUInt32Attribute._CanParse(value);
		}

		public override NumericRange CreateValueRange(object minValue, object maxValue)
		{
			return new UInt32Range((IComparable)minValue, (IComparable)maxValue);
		}

		public override object ParseStringValue(string valueToParse)
		{
			UInt32 transformedValue;
			bool boolControlVariable = UInt32.TryParse(valueToParse, out transformedValue);

			if (!boolControlVariable)
			{
				// ParseStringValue converts one UInt32 value, not a list; outside debug builds a
				// failure returns 0.
				Debug.Fail("Value '" + valueToParse + "' not parsable to UInt32");
			}

			return transformedValue;
		}
	}
}
