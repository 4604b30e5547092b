using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations
{
	/// <summary>
	/// An operation on attributes, as the dependency rules run it.
	/// </summary>
	public interface IOperation
	{
		IDataType ReturnType { get; }

		IAttribute Execute(params IAttribute[] operands);
	}
}
