/*
 * Register data type over ushort. Its bit and field layout comes from the template's XML loading,
 * its range is the UInt16 range, and values parse with ushort.TryParse.
 */
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// The Register UInt16 type
	/// </summary>
	internal class RegisterUInt16Type : RegisterDataTypeTemplate<ushort>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public RegisterUInt16Type(string myId) : base(myId, UInt16TypeConstants._Range)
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

		/// <summary>
		/// Instantiates an attribute
		/// </summary>
		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new RegisterUInt16Attribute(this, attributeId, asConstant, initialValue);
		}

		/// <summary>
		/// Called by the template's CanParse; for example "65535" passes, while "65536" or "-1"
		/// fails.
		/// </summary>
		public override bool TryParse(string inValue, out ushort outValue)
		{
			return ushort.TryParse(inValue, out outValue);
		}

		public override NumericRange CreateValueRange(object minValue, object maxValue)
		{
			// minValue and maxValue must be IComparable or the casts throw InvalidCastException;
			// null passes through.
			return new UInt16Range((System.IComparable)minValue, (System.IComparable)maxValue);
		}

		public override object ParseStringValue(string valueToParse)
		{
			ushort transformedValue;
			bool boolControlVariable = ushort.TryParse(valueToParse, out transformedValue);

			if (!boolControlVariable)
			{
				// Parses one ushort; outside debug builds a failure returns 0.
				Debug.Fail("Value '" + valueToParse + "' not parsable to UInt16");
			}

			return transformedValue;
		}
	}
}
