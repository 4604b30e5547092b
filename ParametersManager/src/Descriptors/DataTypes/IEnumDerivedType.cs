namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// A data type built on an enumeration.
	/// </summary>
	public interface IEnumDerivedType
	{
	}
}
