using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations.Operations;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions.FromMixed
{
	/// <summary>
	/// Set of a mixed attribute from a string holding a number or one of its codes.
	/// </summary>
	sealed class SetFromStringToMixedOperationSignature : SetOperationSignature
	{
		internal SetFromStringToMixedOperationSignature(IDataType mixedType)
			: base(mixedType, StringTypeFactory._StringType)
		{
		}

		public override bool CheckArguments(IDataType argument1, IDataType argument2)
		{
			return (argument1 != null) && (argument2 != null) && Arguments[0].SupportsType(argument1) && Arguments[1].SupportsType(argument2);
		}

		public override void ExecuteSet(IAttribute firstOperand, IAttribute secondOperand)
		{
			firstOperand.ChangeFromString(null, secondOperand.AsString());
		}
	}
}
