/*
 * Offers one signature per scalar type, each with both operands of that same type, and compares
 * the operands' boxed values. The result is a constant boolean attribute whose id is built from
 * the name, the separator and the result. Any pair that passes the signature check gives true or
 * false; only a wrong count or a null operand throws.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Comparison
{
	/// <summary>
	/// "Equal" of two attributes of the same scalar type, giving a constant boolean attribute.
	/// </summary>
	sealed class EqualOperation : Operation
	{
		internal const string _Name = "Equal";

		/// <summary>
		/// Built once and shared by every instance; to support another type, add one Signature
		/// entry to this array.
		/// </summary>
		private static readonly OperationSignatureBase[] s_OperationSignatureBaseArray = new OperationSignatureBase[]
		{
			Signature(BooleanTypeFactory._BooleanType),
			Signature(StringTypeFactory._StringType),
			Signature(Int16TypeFactory._Int16Type),
			Signature(Int32TypeFactory._Int32Type),
			Signature(UInt16TypeFactory._UInt16Type),
			Signature(UInt32TypeFactory._UInt32Type),
			Signature(DoubleTypeFactory._DoubleType)
		};

		public EqualOperation()
			: base(s_OperationSignatureBaseArray)
		{
		}

		/// <summary>
		/// Both operands get the same type, so no signature accepts, for example, an Int16 operand
		/// together with an Int32 operand.
		/// </summary>
		private static OperationSignatureBase Signature(IDataType operandType)
		{
			return new OperationSignatureBase<EqualOperation>(BooleanTypeFactory._BooleanType, _Name, operandType, operandType);
		}

		public override IAttribute Execute(params IAttribute[] operands)
		{
			if ((operands.Length != TwoArguments) || (operands[FirstArrayElement] == null) || (operands[SecundArrayElement] == null)) throw new OperandsNotValidException();
			// Static object.Equals compares boxed values by type and by value, so a boxed Int16 3
			// is not equal to a boxed Int32 3, while two nulls are equal.
			bool result = Equals(operands[FirstArrayElement].AsObject(), operands[SecundArrayElement].AsObject());
			return BooleanTypeFactory._BooleanType.InstantiateAttribute(_Name + OperationResultSeparator + result, true, result.ToString());
		}
	}
}
