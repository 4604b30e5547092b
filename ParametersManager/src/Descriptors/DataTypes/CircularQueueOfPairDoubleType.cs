using System.Globalization;
using ParametersManager.Valorizations.Attributes;


namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Class containing constants related to circular queues of pair of double <see cref="CircularQueueOfPairDoubleType"/>.
	/// </summary>
	public class CircularQueueOfPairDoubleTypeConstants
	{
		/// <summary>
		/// The CircularQueue of pairs of doubles type identifier.
		/// </summary>
		public const string _CircularQueueTypeId = "CircularQueue<PairDouble>";

		/// <summary>
		/// The CircularQueue of pairs of doubles range.
		/// </summary>
		public static readonly string _CircularQueueRange = "CircularQueue of PairDouble : [" + double.MinValue.ToString("E", CultureInfo.InvariantCulture) + ";" + double.MaxValue.ToString("E", CultureInfo.InvariantCulture) + "]";
	}

	/// <summary>
	/// Class representing a type of circular queue of pairs of doubles.
	/// </summary>
	public sealed class CircularQueueOfPairDoubleType : GenericCircularQueueType
	{		
		/// <summary>
		/// Constructor.
		/// </summary>
		public CircularQueueOfPairDoubleType(): base(CircularQueueOfPairDoubleTypeConstants._CircularQueueTypeId, string.Empty, CircularQueueOfPairDoubleTypeConstants._CircularQueueRange)
		{}

		#region IDataType implementation.				


		/// <summary>
		/// Gets the range.
		/// </summary>
		/// <returns>The range.</returns>
		public override string GetRange()
		{
			// The range text reads "CircularQueue of PairDouble : [-1.797693E+308;1.797693E+308]",
			// and both numbers in a pair share this one range.
			return CircularQueueOfPairDoubleTypeConstants._CircularQueueRange;
		}

		/// <summary>
		/// Instantiates a <see cref="CircularQueueOfPairDoubleAttribute"/>.
		/// </summary>
		/// <param name="attributeId">The id of the attribute to instantiate.</param>
		/// <param name="asConstant">Whether to consider the attribute as a constant one or not.</param>
		/// <param name="initialValue">The initial value of the attribute.</param>
		/// <returns>The instantiated <see cref="CircularQueueOfPairDoubleAttribute"/>.</returns>
		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			// The default value is an empty string, so a new queue of pairs starts out empty.
			return new CircularQueueOfPairDoubleAttribute(this, attributeId, asConstant, initialValue);
		}
		#endregion

		#region IDataType implementation.

		/// <summary>
		/// Casting of object in string type.
		/// </summary>
		/// <param name="value">Value to parse.</param>
		/// <returns>true if casting operation would succeed, false otherwise.</returns>
		public override bool CanParse(string value)
		{												
			// The attribute class decides the pair syntax, so the type checks values with the same
			// logic.
			return CircularQueueOfPairDoubleAttribute._CanParse(value);
		}		
		#endregion
	}
}
