using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations.Operations;

namespace ParametersManager.Operations.Conversions.FromEnum
{
	/// <summary>
	/// Set of an enumeration from another enumeration held in the same base type: the value is
	/// copied, and the target takes its own code for it.
	/// </summary>
	sealed class SetFromEnumToEnumOperationSignature : SetOperationSignature
	{
		internal SetFromEnumToEnumOperationSignature(IDataType enumType)
			: base(enumType)
		{
		}

		public override bool CheckArguments(IDataType argument1, IDataType argument2)
		{
			return (argument1 != null) && (argument2 != null) && Arguments[0].SupportsType(argument1) && Arguments[1].SupportsType(argument2);
		}
	}
}
