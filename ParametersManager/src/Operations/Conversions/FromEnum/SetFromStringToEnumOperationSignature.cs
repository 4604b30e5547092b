/*
 * A set signature whose target is the given enumeration type and whose source is a string.
 * Executing it passes the string's text to the target attribute's ChangeFromString, which turns
 * the text into an enumeration value.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations.Operations;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions.FromEnum
{
	/// <summary>
	/// Set of an enumeration from a string holding one of its codes.
	/// </summary>
	sealed class SetFromStringToEnumOperationSignature : SetOperationSignature
	{
		internal SetFromStringToEnumOperationSignature(IDataType enumType)
			: base(enumType, StringTypeFactory._StringType)
		{
		}

		public override bool CheckArguments(IDataType argument1, IDataType argument2)
		{
			// Rejects nulls before calling SupportsType, and checks each argument against the type
			// registered at the same position.
			return (argument1 != null) && (argument2 != null) && Arguments[0].SupportsType(argument1) && Arguments[1].SupportsType(argument2);
		}

		public override void ExecuteSet(IAttribute firstOperand, IAttribute secondOperand)
		{
			// The sender is null, and the bool that ChangeFromString returns is discarded, so a
			// value the target rejects is not reported to the caller.
			firstOperand.ChangeFromString(null, secondOperand.AsString());
		}
	}
}
