/*
 * Defines the List<Int32> data type, whose default is the empty string and whose range and default
 * range are those of Int32. Whole list text is checked by ListOfInt32Attribute, while single
 * values are parsed with Int32.TryParse and bounded with Int32Range.
 */
using System;
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	public class ListOfInt32TypeConstants
	{
		public const string _ListTypeId = "List<Int32>";

		/// <summary>
		/// Reuses the Int32 range objects rather than defining list-specific bounds.
		/// </summary>
		public static readonly string _ListRange = Int32TypeConstants._Range;
		public static readonly Range _ListDefaultRange = Int32TypeConstants._DefaultRange;
	}

	public sealed class ListOfInt32Type : GenericListType
	{
		public ListOfInt32Type() : base("List<Int32>", string.Empty, ListOfInt32TypeConstants._ListRange)
		{
		}

		public override string GetRange()
		{
			return ListOfInt32TypeConstants._ListRange;
		}

		public override Range GetDefaultRange()
		{
			return ListOfInt32TypeConstants._ListDefaultRange;
		}

		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new ListOfInt32Attribute(this, attributeId, asConstant, initialValue);
		}

		public override bool CanParse(string value)
		{
			// Checks the list text as a whole through the attribute class, unlike
			// ParseStringValue.
			return ListOfInt32Attribute._CanParse(value);
		}

		public override NumericRange CreateValueRange(object minValue, object maxValue)
		{
			return new Int32Range((IComparable)minValue, (IComparable)maxValue);
		}

		public override object ParseStringValue(string valueToParse)
		{
			Int32 transformedValue;
			bool boolControlVariable = Int32.TryParse(valueToParse, out transformedValue);

			if (!boolControlVariable)
			{
				// ParseStringValue converts one Int32 value, not a list; outside debug builds a
				// failure returns 0.
				Debug.Fail("Value '" + valueToParse + "' not parsable to Int32");
			}

			return transformedValue;
		}
	}
}
