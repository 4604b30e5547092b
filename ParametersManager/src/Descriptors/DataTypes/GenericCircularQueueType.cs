namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Base class for the circular queue types.
	/// </summary>
	public abstract class GenericCircularQueueType : DataType
	{		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="myId">type id</param>
		protected GenericCircularQueueType(string myId): base(myId)
		{}
		
		/// <summary>
		/// Constructor
		/// </summary>
		protected GenericCircularQueueType(string myId, string myDefaultValue, string myRange) : base(myId, myDefaultValue, myRange)
		{}

		#region IDataType implementation.
		/// <summary>
		/// Indicates if this type can replace (or carry on broadly) the given type name.
		/// </summary>
		/// <param name="targetType">Type name to test.</param>
		/// <returns>
		/// 	<c>true</c> if this type supports the target type name, <c>false</c> otherwise.
		/// </returns>
		public override bool SupportsType(IDataType targetType)
		{
			lock(this)
			{
				// Any circular queue type supports any other, so a queue of doubles and a queue of
				// pairs count as compatible.
				return typeof(GenericCircularQueueType).IsInstanceOfType(targetType);
			}
		}
		#endregion
	}
}
