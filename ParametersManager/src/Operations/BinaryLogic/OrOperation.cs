/*
 * Registers one signature, a boolean result from two boolean operands, and computes their logical
 * or. The result is a new constant attribute whose id joins the name, the separator and the result
 * text, so equal results share an id.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.BinaryLogic
{
	/// <summary>
	/// "Or" of two boolean attributes, giving a constant boolean attribute.
	/// </summary>
	sealed class OrOperation : Operation
	{
		internal const string _Name = "Or";

		public OrOperation()
			: base(new OperationSignatureBase[] { new OperationSignatureBase<OrOperation>(BooleanTypeFactory._BooleanType, _Name, BooleanTypeFactory._BooleanType, BooleanTypeFactory._BooleanType) })
		{
		}

		public override IAttribute Execute(params IAttribute[] operands)
		{
			if ((operands.Length != TwoArguments) || (operands[FirstArrayElement] == null) || (operands[SecundArrayElement] == null)) throw new OperandsNotValidException();
			// The || operator stops at a true first operand, so the second operand's AsBoolean is
			// not called in that case.
			bool result = operands[FirstArrayElement].AsBoolean() || operands[SecundArrayElement].AsBoolean();
			return BooleanTypeFactory._BooleanType.InstantiateAttribute(_Name + OperationResultSeparator + result, true, result.ToString());
		}
	}
}
