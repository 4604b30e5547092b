using System.Globalization;
using ParametersManager.Valorizations.Attributes;


namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Class containing constants related to <see cref="PairDoubleType"/> and <see cref="PairDoubleTypeFactory"/>
	/// </summary>
	public class PairDoubleTypeConstants
	{
		/// <summary>
		/// PairDouble type name.
		/// </summary>
		public const string _Name = "PairDouble";

		/// <summary>
		/// Range number
		/// </summary>
		public static readonly string _DoubleRange = "+([" + double.MinValue.ToString("E", CultureInfo.InvariantCulture) + ";" + double.MaxValue.ToString("E", CultureInfo.InvariantCulture) + "];[" + double.MinValue.ToString("E", CultureInfo.InvariantCulture) + ";" + double.MaxValue.ToString("E", CultureInfo.InvariantCulture) + "])";
	}
	
	/// <summary>
	/// Sealed class implementing a basis pair of double type. The class is sealed for performance reasons.
	/// </summary>
	public sealed class PairDoubleType : DataType
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public PairDoubleType(): base(PairDoubleTypeConstants._Name, "(0;0)", PairDoubleTypeConstants._DoubleRange)
		{}

		#region IDataType implementation.

		/// <summary>
		/// Gets the range.
		/// </summary>
		/// <returns>The range.</returns>
		public override string GetRange()
		{
			// Each number in the pair has the full double range, for example
			// "+([-1.797693E+308;1.797693E+308];[-1.797693E+308;1.797693E+308])".
			return PairDoubleTypeConstants._DoubleRange;
		}

		/// <summary>
		/// Instantiates a <see cref="PairDoubleAttribute"/>.
		/// </summary>
		/// <param name="attributeId">The id of the attribute to instantiate.</param>
		/// <param name="asConstant">Whether to consider the attribute as a constant one or not.</param>
		/// <param name="initialValue">The initial value of the attribute.</param>
		/// <returns>The instantiated <see cref="PairDoubleAttribute"/>.</returns>
		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			// A new pair attribute starts at "(0;0)" unless an initial value is given.
			return new PairDoubleAttribute(this, attributeId, asConstant, initialValue);
		}
		#endregion
		
		#region IDataType member

		/// <summary>
		/// Casting of object in string type.
		/// </summary>
		/// <param name="value">Value to parse.</param>
		/// <returns>Always true.</returns>
		public override bool CanParse(string value)
		{
			// Every string is accepted here, so bad pair text shows up only later, when the
			// attribute reads it.
			return true;
		}
		#endregion
	}
}
