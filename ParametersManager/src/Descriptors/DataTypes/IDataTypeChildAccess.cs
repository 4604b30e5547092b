using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// A data type whose attributes hold inner attributes, found by id.
	/// </summary>
	public interface IDataTypeChildAccess
	{
		IAttribute GetInnerAttribute(string attributeId);
	}
}
