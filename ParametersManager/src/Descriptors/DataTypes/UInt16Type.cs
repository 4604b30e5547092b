/*
 * Defines the UInt16 data type, identified as "UInt16" with default "0", along with its shared
 * constants and a factory that hands out one shared instance. The constants build the range text
 * from UInt16's limits and a default Range over a UInt16Type. Parsing goes through
 * UInt16.TryParse, so negative or too-large text is rejected.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	public class UInt16TypeConstants
	{
		public const string _Name = "UInt16";

		/// <summary>
		/// Built with the invariant culture, so the text is "+[0;65535]" on any machine.
		/// </summary>
		public static readonly string _Range = "+[" + UInt16.MinValue.ToString(CultureInfo.InvariantCulture) + ";" + UInt16.MaxValue.ToString(CultureInfo.InvariantCulture) + "]";
		/// <summary>
		/// Must stay below _Range: the UInt16Type created here reads _Range in its constructor
		/// during this class's static initialization, and static fields are set in textual order.
		/// </summary>
		public static readonly Range _DefaultRange = new Range(new UInt16Type());
	}

	internal sealed class UInt16TypeFactory : StaticDataTypeFactory
	{
		public UInt16TypeFactory() : base(_UInt16Type)
		{
		}

		#region Variables related to Parameters Management

		/// <summary>
		/// Created once at type initialization and shared by every UInt16TypeFactory.
		/// </summary>
		internal static readonly UInt16Type _UInt16Type = new UInt16Type();

		#endregion
	}

	public sealed class UInt16Type : DataType
	{
		public UInt16Type() : base("UInt16", "0", UInt16TypeConstants._Range)
		{
		}

		public override string GetRange()
		{
			return UInt16TypeConstants._Range;
		}

		public override Range GetDefaultRange()
		{
			return UInt16TypeConstants._DefaultRange;
		}

		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new UInt16Attribute(this, attributeId, asConstant, initialValue);
		}

		public override bool CanParse(string value)
		{
			UInt16 parsedValue;
			return UInt16.TryParse(value, out parsedValue);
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
				// Only debug builds stop here; otherwise a bad string returns 0, the value
				// TryParse leaves in its out argument.
				Debug.Fail("Value '" + valueToParse + "' not parsable to UInt16");
			}

			return transformedValue;
		}
	}
}
