using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizators;

namespace ParametersManager.Descriptors.Properties
{
	/// <summary>
	/// Describes an attribute or a property: its type, value and range.
	/// </summary>
	public interface IAttributeDescriptor
	{
		string Id { get; }

		IDataType GetDataType();

		string GetValue();

		string GetRange();

		bool RangeCheckRequired();

		bool NotLoadedAttribute();

		IValorizator GetRootValorizator();
	}
}
