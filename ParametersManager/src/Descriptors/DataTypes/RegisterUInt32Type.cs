/*
 * Register data type over uint. Its bit and field layout comes from the template's XML loading,
 * its range is the UInt32 range, and values parse with uint.TryParse.
 */
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// The Register UInt32 type
	/// </summary>
	internal class RegisterUInt32Type : RegisterDataTypeTemplate<uint>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public RegisterUInt32Type(string myId) : base(myId, UInt32TypeConstants._Range)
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

		/// <summary>
		/// Instantiates an attribute
		/// </summary>
		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new RegisterUInt32Attribute(this, attributeId, asConstant, initialValue);
		}

		/// <summary>
		/// Called by the template's CanParse; for example "4294967295" passes, while "4294967296"
		/// or "-1" fails.
		/// </summary>
		public override bool TryParse(string inValue, out uint outValue)
		{
			return uint.TryParse(inValue, out outValue);
		}

		public override NumericRange CreateValueRange(object minValue, object maxValue)
		{
			// minValue and maxValue must be IComparable or the casts throw InvalidCastException;
			// null passes through.
			return new UInt32Range((System.IComparable)minValue, (System.IComparable)maxValue);
		}

		public override object ParseStringValue(string valueToParse)
		{
			uint transformedValue;
			bool boolControlVariable = uint.TryParse(valueToParse, out transformedValue);

			if (!boolControlVariable)
			{
				// Parses one uint; outside debug builds a failure returns 0.
				Debug.Fail("Value '" + valueToParse + "' not parsable to UInt32");
			}

			return transformedValue;
		}
	}
}
