/*
 * Defines the UInt32 data type, identified as "UInt32" with default "0", along with its shared
 * constants and a factory that hands out one shared instance. The constants build the range text
 * from UInt32's limits and a default Range over a UInt32Type. Parsing goes through
 * UInt32.TryParse, so negative or too-large text is rejected.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	public class UInt32TypeConstants
	{
		public const string _Name = "UInt32";

		/// <summary>
		/// Built with the invariant culture, so the text is "+[0;4294967295]" on any machine.
		/// </summary>
		public static readonly string _Range = "+[" + UInt32.MinValue.ToString(CultureInfo.InvariantCulture) + ";" + UInt32.MaxValue.ToString(CultureInfo.InvariantCulture) + "]";
		/// <summary>
		/// Must stay below _Range: the UInt32Type created here reads _Range in its constructor
		/// during this class's static initialization, and static fields are set in textual order.
		/// </summary>
		public static readonly Range _DefaultRange = new Range(new UInt32Type());
	}

	internal sealed class UInt32TypeFactory : StaticDataTypeFactory
	{
		public UInt32TypeFactory() : base(_UInt32Type)
		{
		}

		#region Variables related to Parameters Management

		/// <summary>
		/// Created once at type initialization and shared by every UInt32TypeFactory.
		/// </summary>
		internal static readonly UInt32Type _UInt32Type = new UInt32Type();

		#endregion
	}

	public sealed class UInt32Type : DataType
	{
		public UInt32Type() : base("UInt32", "0", UInt32TypeConstants._Range)
		{
		}

		public override string GetRange()
		{
			return UInt32TypeConstants._Range;
		}

		public override Range GetDefaultRange()
		{
			return UInt32TypeConstants._DefaultRange;
		}

		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new UInt32Attribute(this, attributeId, asConstant, initialValue);
		}

		public override bool CanParse(string value)
		{
			UInt32 parsedValue;
			return UInt32.TryParse(value, out parsedValue);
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
				// Only debug builds stop here; otherwise a bad string returns 0, the value
				// TryParse leaves in its out argument.
				Debug.Fail("Value '" + valueToParse + "' not parsable to UInt32");
			}

			return transformedValue;
		}
	}

}
