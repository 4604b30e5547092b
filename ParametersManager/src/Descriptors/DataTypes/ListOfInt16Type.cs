/*
 * Defines the List<Int16> data type, whose default is the empty string and whose range and default
 * range are those of Int16. Whole list text is checked by ListOfInt16Attribute, while single
 * values are parsed with Int16.TryParse and bounded with Int16Range.
 */
using System;
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	public class ListOfInt16TypeConstants
	{
		public const string _ListTypeId = "List<Int16>";

		/// <summary>
		/// Reuses the Int16 range objects rather than defining list-specific bounds.
		/// </summary>
		public static readonly string _ListRange = Int16TypeConstants._Range;
		public static readonly Range _ListDefaultRange = Int16TypeConstants._DefaultRange;
	}

	public sealed class ListOfInt16Type : GenericListType
	{
		public ListOfInt16Type() : base("List<Int16>", string.Empty, ListOfInt16TypeConstants._ListRange)
		{
		}

		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new ListOfInt16Attribute(this, attributeId, asConstant, initialValue);
		}

		public override string GetRange()
		{
			return ListOfInt16TypeConstants._ListRange;
		}

		public override Range GetDefaultRange()
		{
			return ListOfInt16TypeConstants._ListDefaultRange;
		}

		public override bool CanParse(string value)
		{
			// Checks the list text as a whole through the attribute class, unlike
			// ParseStringValue.
			return ListOfInt16Attribute._CanParse(value);
		}

		public override NumericRange CreateValueRange(object minValue, object maxValue)
		{
			return new Int16Range((IComparable)minValue, (IComparable)maxValue);
		}

		public override object ParseStringValue(string valueToParse)
		{
			Int16 transformedValue;
			bool boolControlVariable = Int16.TryParse(valueToParse, out transformedValue);

			if (!boolControlVariable)
			{
				// ParseStringValue converts one Int16 value, not a list; outside debug builds a
				// failure returns 0.
				Debug.Fail("Value '" + valueToParse + "' not parsable to Int16");
			}

			return transformedValue;
		}
	}
}
