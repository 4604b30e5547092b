using System.Collections.Generic;
using System.Globalization;
using ParametersManager.Valorizations.Attributes;


namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Class containing constants related to circular queues of doubles <see cref="CircularQueueOfDoubleType"/>.
	/// </summary>
	public class CircularQueueOfDoubleTypeConstants
	{
		/// <summary>
		/// The CircularQueue of doubles type identifier.
		/// </summary>
		public const string _CircularQueueTypeId = "CircularQueue<Double>";

		/// <summary>
		/// The CircularQueue of doubles range.
		/// </summary>
		public static readonly string _CircularQueueRange = "List of Double : [" + double.MinValue.ToString("E", CultureInfo.InvariantCulture) + ";" + double.MaxValue.ToString("E", CultureInfo.InvariantCulture) + "]";
	}

	/// <summary>
	/// Class representing a type of circular queue of doubles.
	/// </summary>
	public sealed class CircularQueueOfDoubleType : GenericCircularQueueType
	{		
		/// <summary>
		/// Constructor.
		/// </summary>
		public CircularQueueOfDoubleType(): base(CircularQueueOfDoubleTypeConstants._CircularQueueTypeId, string.Empty, CircularQueueOfDoubleTypeConstants._CircularQueueRange)
		{}

		#region IDataType implementation.				


		/// <summary>
		/// Gets the range.
		/// </summary>
		/// <returns>The range.</returns>
		public override string GetRange()
		{
			// The range text reads "List of Double : [-1.797693E+308;1.797693E+308]", using the
			// "E" format with the invariant culture so it is the same on every machine.
			return CircularQueueOfDoubleTypeConstants._CircularQueueRange;
		}

		/// <summary>
		/// Instantiates a <see cref="CircularQueueOfDoubleAttribute"/>.
		/// </summary>
		/// <param name="attributeId">The id of the attribute to instantiate.</param>
		/// <param name="asConstant">Whether to consider the attribute as a constant one or not.</param>
		/// <param name="initialValue">The initial value of the attribute.</param>
		/// <returns>The instantiated <see cref="CircularQueueOfDoubleAttribute"/>.</returns>
		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			// The default value is an empty string, meaning a queue starts out empty.
			return new CircularQueueOfDoubleAttribute(this, attributeId, asConstant, initialValue);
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
			// Checking is left to the attribute class, so the type and its attributes accept
			// exactly the same text.
			return CircularQueueOfDoubleAttribute._CanParse(value);
		}		
		#endregion
	}
}
