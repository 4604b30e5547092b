/*
 * Defines the Int16 data type, identified as "Int16" with default "0", and a factory that hands
 * out one shared instance of it. Its range text and default range come from Int16TypeConstants.
 * Parsing goes through Int16.TryParse, so text outside -32768 to 32767, or text that is not
 * numeric, is rejected.
 */
using System;
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	internal sealed class Int16TypeFactory : StaticDataTypeFactory
	{
		public Int16TypeFactory() : base(_Int16Type)
		{
		}

		#region Variables related to Parameters Management

		/// <summary>
		/// Created once at type initialization; every Int16TypeFactory passes this same object to
		/// its base.
		/// </summary>
		internal static readonly Int16Type _Int16Type = new Int16Type();

		#endregion
	}

	public sealed class Int16Type : DataType
	{
		public Int16Type() : base("Int16", "0", Int16TypeConstants._Range)
		{
		}

		public override string GetRange()
		{
			return Int16TypeConstants._Range;
		}

		public override Range GetDefaultRange()
		{
			return Int16TypeConstants._DefaultRange;
		}

		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new Int16Attribute(this, attributeId, asConstant, initialValue);
		}

		public override bool CanParse(string value)
		{
			Int16 parsedValue;
			return Int16.TryParse(value, out parsedValue);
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
				// Debug.Fail acts only in debug builds; otherwise an unparsable string yields 0,
				// the value TryParse leaves in its out argument.
				Debug.Fail("Value '" + valueToParse + "' not parsable to Int16");
			}

			return transformedValue;
		}
	}
}
