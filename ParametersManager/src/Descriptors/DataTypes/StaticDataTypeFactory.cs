namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Factory of only one <see cref="IDataType"/>
	/// </summary>
	internal class StaticDataTypeFactory : DataTypeFactory
	{
		#region Variables related to Parameters Management

		/// <summary>
		/// Set once in the constructor; every request returns this same instance.
		/// </summary>
		private readonly IDataType typeInstance;

		#endregion
		
		/// <summary>
		/// Constructor
		/// </summary>
		public StaticDataTypeFactory(IDataType staticInstance) : base(staticInstance.Id)
		{
			lock (this)
			{
				typeInstance = staticInstance;
			}
		}

		/// <summary>
		/// Always return the provided IDataType instance
		/// </summary>
		public override IDataType InstantiateDataType(string dataTypeId)
		{
			lock (this)
			{
				return typeInstance;
			}
		}
	}
}
