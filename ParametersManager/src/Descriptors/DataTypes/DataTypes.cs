namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Internal class to help data types management :
	/// this class is designed to contains a kid of DataType.
	/// It is simply a list of DataType.
	/// </summary>
	internal class DataTypes : DescriptorsList<IDataType>
	{
	}
}
