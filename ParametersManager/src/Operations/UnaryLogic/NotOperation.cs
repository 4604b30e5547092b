/*
 * Registers one signature, a boolean result from one boolean operand, and returns the negation as
 * a new constant attribute whose id joins the name, the separator and the result.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.UnaryLogic
{
	/// <summary>
	/// "Not" of a boolean attribute, giving a constant boolean attribute.
	/// </summary>
	sealed class NotOperation : Operation
	{
		internal const string _Name = "Not";

		public NotOperation()
			: base(new OperationSignatureBase[] { new OperationSignatureBase<NotOperation>(BooleanTypeFactory._BooleanType, _Name, BooleanTypeFactory._BooleanType) })
		{
		}

		public override IAttribute Execute(params IAttribute[] operands)
		{
			// Exactly one non-null operand is required; any other count, or a null operand, throws
			// OperandsNotValidException.
			if ((operands.Length != OneArgument) || (operands[FirstArrayElement] == null)) throw new OperandsNotValidException();
			bool result = !operands[FirstArrayElement].AsBoolean();
			return BooleanTypeFactory._BooleanType.InstantiateAttribute(_Name + OperationResultSeparator + result, true, result.ToString());
		}
	}
}
