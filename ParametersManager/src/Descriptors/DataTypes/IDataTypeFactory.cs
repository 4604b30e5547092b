namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Builds the data types of one kind, by their id.
	/// </summary>
	public interface IDataTypeFactory
	{
		string Id { get; }

		IDataType InstantiateDataType(string dataTypeId);
	}
}
