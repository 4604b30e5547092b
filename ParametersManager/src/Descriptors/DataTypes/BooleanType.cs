using System.Diagnostics;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Class containing constants used relative to <see cref="BooleanType"/> and <see cref="BooleanTypeFactory"/>.
	/// </summary>
	public class BooleanTypeConstants
	{
		/// <summary>
		/// Name of boolean type.
		/// </summary>
		public static readonly string _Name = "Boolean";

		/// <summary>
		/// Range representing boolean values.
		/// </summary>
		public static readonly string _BooleanRange = "+{" + (bool.TrueString + "§" + bool.FalseString) + "}";
		
		/// <summary>
		/// Default range for the data type.
		/// </summary>
		public static readonly Range _DefaultRange = new Range(new BooleanType());		
	}

	/// <summary>
	/// Sealed class implementing a basic boolean type. The class is sealed for performance reasons.
	/// </summary>
	public sealed class BooleanType : DataType
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public BooleanType(): base(BooleanTypeConstants._Name, "False", BooleanTypeConstants._BooleanRange)
		{}

		#region IDataType implementation.

		/// <summary>
		/// Gets the range.
		/// </summary>
		/// <returns>The range.</returns>
		public override string GetRange()
		{
			// The range is written as "+{True§False}": a set of the two keywords, separated by
			// "§".
			return BooleanTypeConstants._BooleanRange;
		}

		/// <summary>
		/// Gets the default range associated to the type.
		/// </summary>
		/// <returns>The default range.</returns>
		public override Range GetDefaultRange()
		{
			return BooleanTypeConstants._DefaultRange;
		}
	  
		/// <summary>
		/// Instantiates a <see cref="BooleanAttribute"/>.
		/// </summary>
		/// <param name="attributeId">The id of the attribute to instantiate.</param>
		/// <param name="asConstant">Whether to consider the attribute as a constant one or not.</param>
		/// <param name="initialValue">The initial value of the attribute.</param>
		/// <returns>The instantiated <see cref="BooleanAttribute"/>.</returns>
		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			lock(this)
			{
				// Each call creates a new attribute, while the type instance stays shared.
				return new BooleanAttribute(this, attributeId, asConstant, initialValue);
			}
		}
		#endregion

		#region IDataType member
		/// <summary>
		/// Tries parsing the <paramref name="value"/> using value to see if a cast would succeed.
		/// </summary>
		/// <param name="value">Value to parse.</param>
		/// <returns>
		///		<c>true</c> if casting operation would succeed, <c>false</c> otherwise.
		///	</returns>
		public override bool CanParse(string value)
		{
			bool booleanValue;
			// The keywords "True" and "False" are accepted in any letter case.
			bool result = bool.TryParse(value, out booleanValue);
			if (!result)
			{
				ulong val;
				// Any whole number that is not negative is also accepted, for example "0" or "42".
				// Negative numbers such as "-1" and decimals such as "1.5" are refused.
				result = ulong.TryParse(value, out val);
			}
			return result;
		}

		/// <summary>
		/// Parses a string to its destination value type.
		/// </summary>
		/// <param name="valueToParse">Value to parse.</param>
		/// <returns>Parsed value.</returns>
		/// <exception cref="ArgumentNullException">If <paramref name="valueToParse"/> is <c>null</c>.</exception>
		public override object ParseStringValue(string valueToParse)
		{
			bool parsedValue;
			bool result = bool.TryParse(valueToParse, out parsedValue);

			// If the parsing on boolean keywords fails, use integral values if used.
			if (!result)
			{
				ulong parsedIntegralValue;
				result = ulong.TryParse(valueToParse, out parsedIntegralValue);
				if (result)
				{
					// Zero means false and any other number means true, for example "0" gives
					// false and "7" gives true.
					parsedValue = parsedIntegralValue != 0;
					result = true;
				}
			}

			if (!result)
			{
				Debug.Fail("Value '" + valueToParse + "' not parsable to Boolean");
			}

			// If nothing parsed, the result is false, because that is the value TryParse leaves
			// behind.
			return parsedValue;
		}
		#endregion
	}
}
