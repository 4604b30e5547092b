namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Base class for data type factory.
	/// </summary>
	public abstract class DataTypeFactory : Identifiable, IDataTypeFactory
	{
		/// <summary>
		/// Instantiate a data type from its id.
		/// </summary>
		/// <param name="dataTypeId">
		/// id of the data type to instantiate.
		/// </param>
		/// <returns>
		/// the instantiated data type.
		/// </returns>
		public abstract IDataType InstantiateDataType(string dataTypeId);

		/// <summary>
		/// The id passed here is the key this factory is stored under by the manager, so two
		/// factories with the same id cannot both be registered.
		/// </summary>
		protected DataTypeFactory(string myId)
			: base(myId)
		{
		}
	}
}
