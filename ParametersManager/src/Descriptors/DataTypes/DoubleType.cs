using System.Diagnostics;
using System.Globalization;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;


namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Class containing constants related to <see cref="DoubleType"/> and <see cref="DoubleTypeFactory"/>
	/// </summary>
	public class DoubleTypeConstants
	{
		/// <summary>
		/// Double type name.
		/// </summary>
		public static readonly string _Name = "Double";

		/// <summary>
		/// Range number
		/// </summary>
		public static readonly string _Range = "[" + double.MinValue.ToString("E", CultureInfo.InvariantCulture) + ";" + double.MaxValue.ToString("E", CultureInfo.InvariantCulture) + "]";

		/// <summary>
		/// Default range for the data type.
		/// </summary>
		public static readonly Range _DefaultRange = new Range(new DoubleType());
	}
	
	/// <summary>
	/// Sealed class implementing a basis double type. The class is sealed for performance reasons.
	/// </summary>
	public sealed class DoubleType : DataType
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public DoubleType(): base(DoubleTypeConstants._Name, "0", DoubleTypeConstants._Range)
		{}

		#region IDataType implementation.

		/// <summary>
		/// Gets the range.
		/// </summary>
		/// <returns>The range.</returns>
		public override string GetRange()
		{
			return DoubleTypeConstants._Range;
		}

		/// <summary>
		/// Gets the default range associated to the type.
		/// </summary>
		/// <returns>The default range.</returns>
		public override Range GetDefaultRange()
		{
			// A single Range object is shared by every double type.
			return DoubleTypeConstants._DefaultRange;
		}
		
		/// <summary>
		/// Instantiates a <see cref="DoubleAttribute"/>.
		/// </summary>
		/// <param name="attributeId">The id of the attribute to instantiate.</param>
		/// <param name="asConstant">Whether to consider the attribute as a constant one or not.</param>
		/// <param name="initialValue">The initial value of the attribute.</param>
		/// <returns>The instantiated <see cref="DoubleAttribute"/>.</returns>
		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new DoubleAttribute(this, attributeId, asConstant, initialValue);
		}
		#endregion
		
		#region IDataType member

		/// <summary>
		/// Casting of object in string type.
		/// </summary>
		/// <param name="value">Value to parse.</param>
		/// <returns>true if casting operation would succeed, false otherwise.</returns>
		public override bool CanParse(string value)
		{
			double tmp;
			// This check uses the same culture and number style as ParseStringValue, so it gives
			// the same answer on every machine.
			return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out tmp);
		}

		/// <summary>
		/// Creates a new value range based on the double type.
		/// </summary>
		/// <param name="minValue">Min value of the range.</param>
		/// <param name="maxValue">Max value of the range.</param>
		/// <returns>The created range.</returns>
		public override NumericRange CreateValueRange(object minValue, object maxValue)
		{
			// Both bounds must implement IComparable; otherwise the cast throws
			// InvalidCastException.
			return new DoubleRange((System.IComparable)minValue, (System.IComparable)maxValue);
		}

		/// <summary>
		/// Parses a string to its destination value type.
		/// </summary>
		/// <param name="valueToParse">Value to parse.</param>
		/// <returns>Parsed value.</returns>
		/// <exception cref="System.ArgumentNullException">If <paramref name="valueToParse"/> is <c>null</c>.</exception>
		public override object ParseStringValue(string valueToParse)
		{
			double parsedValue;
			// This uses the invariant culture, so "1.5" is read the same way on every machine.
			// NumberStyles.Float does not allow thousands separators or currency signs.
			bool result = double.TryParse(valueToParse, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedValue);
			 
			if (!result)
			{
				Debug.Fail("Value '" + valueToParse + "' not parsable to Double");
			}

			// If parsing fails, the result is 0, because that is the value TryParse leaves behind.
			return parsedValue;
		}
		#endregion
	}
}
