using System;
using System.Diagnostics;
using System.Globalization;


namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Class containing constants used with <see cref="CircularQueueTypeFactory"/>.
	/// </summary>
	public class CircularQueueTypeFactoryConstants
	{
		/// <summary>
		/// Debug error message when trying to instantiate an unknown type.
		/// </summary>
  		public const string _DebugErrorMsgUnknownType = "Unknown type ({0}) for parameters manager data type factory instanciation.";

		/// <summary>
		/// CircularQueue type. It is a virtual type cas most queue used represent a specific data type.
		/// A more precise queue is represented with the full type name.
		/// </summary>
		public const string _CircularQueueType = "CircularQueue";
	}

	/// <summary>
	/// Data type factory, specialized in CircularQueue types.
	/// </summary>
	public sealed class CircularQueueTypeFactory : DataTypeFactory
	{	
		/// <summary>
		/// Both queue types are shared single instances, so every attribute of the same queue type
		/// refers to the same type object.
		/// </summary>
		internal static CircularQueueOfDoubleType _CircularQueueOfDoubleType = new CircularQueueOfDoubleType();

		internal static CircularQueueOfPairDoubleType _CircularQueueOfPairDoubleType = new CircularQueueOfPairDoubleType();

		/// <summary>
		/// Constructor.
		/// </summary>
		public CircularQueueTypeFactory(): base(CircularQueueTypeFactoryConstants._CircularQueueType)
		{
			lock(this)
			{
				Debug.Assert(true);
			}
		}

		/// <summary>
		/// To instantiate a <see cref="IDataType">data type</see>.
		/// </summary>
		/// <param name="dataTypeId">Type name to instantiate.</param>
		/// <returns>a <see cref="IDataType">data type</see>.</returns>
		public override IDataType InstantiateDataType(string dataTypeId)
		{
			lock(this)
			{
				// The id must match the full type id exactly, for example "CircularQueue<Double>".
				// The bare name "CircularQueue" is not accepted.
				switch (dataTypeId)
				{ 
					case CircularQueueOfDoubleTypeConstants._CircularQueueTypeId:
						return _CircularQueueOfDoubleType;
														
					case CircularQueueOfPairDoubleTypeConstants._CircularQueueTypeId:
						return _CircularQueueOfPairDoubleType;
						
					default:			
						// Any other id throws an ArgumentException whose message includes the id
						// that was asked for.
						throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, CircularQueueTypeFactoryConstants._DebugErrorMsgUnknownType, dataTypeId));
				}
			}
		}		
	}
}
