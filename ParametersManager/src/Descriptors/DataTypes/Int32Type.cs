/*
 * Defines the Int32 data type, identified as "Int32" with default "0", along with its shared
 * constants and a factory that hands out one shared instance. The constants build the range text
 * from Int32's limits and a default Range over an Int32Type. Parsing goes through Int32.TryParse.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	public class Int32TypeConstants
	{
		public const string _Name = "Int32";

		/// <summary>
		/// Built with the invariant culture, so the text is "+[-2147483648;2147483647]" on any
		/// machine.
		/// </summary>
		public static readonly string _Range = "+[" + Int32.MinValue.ToString(CultureInfo.InvariantCulture) + ";" + Int32.MaxValue.ToString(CultureInfo.InvariantCulture) + "]";
		/// <summary>
		/// Must stay below _Range: the Int32Type created here reads _Range in its constructor
		/// during this class's static initialization, and static fields are set in textual order.
		/// </summary>
		public static readonly Range _DefaultRange = new Range(new Int32Type());
	}

	internal sealed class Int32TypeFactory : StaticDataTypeFactory
	{
		public Int32TypeFactory() : base(_Int32Type)
		{
		}

		#region Variables related to Parameters Management

		internal static readonly Int32Type _Int32Type = new Int32Type();

		#endregion
	}

	public sealed class Int32Type : DataType
	{
		public Int32Type() : base("Int32", "0", Int32TypeConstants._Range)
		{
		}

		public override string GetRange()
		{
			return Int32TypeConstants._Range;
		}

		public override Range GetDefaultRange()
		{
			return Int32TypeConstants._DefaultRange;
		}

		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new Int32Attribute(this, attributeId, asConstant, initialValue);
		}

		public override bool CanParse(string value)
		{
			Int32 parsedValue;
			return Int32.TryParse(value, out parsedValue);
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
				// Only debug builds stop here; otherwise a bad string returns 0, the value
				// TryParse leaves in its out argument.
				Debug.Fail("Value '" + valueToParse + "' not parsable to Int32");
			}

			return transformedValue;
		}
	}
}
