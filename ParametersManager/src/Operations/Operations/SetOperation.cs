/*
 * Assigns one attribute's value to another attribute, choosing how to do it from the pair of data
 * types involved. A static table of signatures covers several cases: plain same-type copies for
 * booleans, strings, integers and lists, numeric or string sources written into enum and mixed
 * targets, register-to-register, and enum-to-enum. Execute first rejects bad operands. It then
 * walks operationSignatures and hands the write to ExecuteSet on the first signature whose
 * CheckArguments accepts the target and source types. The table is static, so every SetOperation
 * instance shares the same signature objects.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Descriptors.DataTypes.Mixed;
using ParametersManager.Operations.Conversions.FromEnum;
using ParametersManager.Operations.Conversions.FromMixed;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Operations {
    sealed class SetOperation : Operation {
        /// <summary>
        /// Order matters, because Execute uses the first signature whose CheckArguments accepts the
        /// operands. All entries must be SetOperationSignature or the cast in Execute fails.
        /// </summary>
        internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray = new OperationSignatureBase[]
        {
            new SetOperationSignature(BooleanTypeFactory._BooleanType),
            new SetOperationSignature(StringTypeFactory._StringType),
            
            new SetOperationSignature(Int16TypeFactory._Int16Type),
            new SetOperationSignature(Int32TypeFactory._Int32Type),
            new SetOperationSignature(UInt16TypeFactory._UInt16Type),
            new SetOperationSignature(UInt32TypeFactory._UInt32Type),

            new SetOperationSignature(ListTypeFactory._ListOfInt16Type), 
            new SetOperationSignature(ListTypeFactory._ListOfInt32Type), 
            new SetOperationSignature(ListTypeFactory._ListOfUInt16Type), 
            new SetOperationSignature(ListTypeFactory._ListOfUInt32Type), 
            new SetOperationSignature(ListTypeFactory._ListOfStringsType),

            new SetFromNumericToEnumOperationSignature(InternalEnumInt16Type._Type, Int16TypeFactory._Int16Type),
            new SetFromNumericToEnumOperationSignature(InternalEnumInt32Type._Type, Int32TypeFactory._Int32Type),
            new SetFromNumericToEnumOperationSignature(InternalEnumUInt16Type._Type, UInt16TypeFactory._UInt16Type),
            new SetFromNumericToEnumOperationSignature(InternalEnumUInt32Type._Type, UInt32TypeFactory._UInt32Type),

            new SetFromStringToEnumOperationSignature(InternalEnumInt16Type._Type),
            new SetFromStringToEnumOperationSignature(InternalEnumInt32Type._Type),
            new SetFromStringToEnumOperationSignature(InternalEnumUInt16Type._Type),
            new SetFromStringToEnumOperationSignature(InternalEnumUInt32Type._Type),
            
            new SetFromNumericToMixedOperationSignature(InternalMixedInt16Type._Type, Int16TypeFactory._Int16Type),
            new SetFromNumericToMixedOperationSignature(InternalMixedInt32Type._Type, Int32TypeFactory._Int32Type),
            new SetFromNumericToMixedOperationSignature(InternalMixedUInt16Type._Type, UInt16TypeFactory._UInt16Type),
            new SetFromNumericToMixedOperationSignature(InternalMixedUInt32Type._Type, UInt32TypeFactory._UInt32Type),

            new SetFromStringToMixedOperationSignature(InternalMixedInt16Type._Type),
            new SetFromStringToMixedOperationSignature(InternalMixedInt32Type._Type),
            new SetFromStringToMixedOperationSignature(InternalMixedUInt16Type._Type),
            new SetFromStringToMixedOperationSignature(InternalMixedUInt32Type._Type),

            new SetFromRegisterToRegisterOperationSignature(),

            new SetFromEnumToEnumOperationSignature(InternalEnumInt16Type._Type),
            new SetFromEnumToEnumOperationSignature(InternalEnumInt32Type._Type),
            new SetFromEnumToEnumOperationSignature(InternalEnumUInt16Type._Type),
            new SetFromEnumToEnumOperationSignature(InternalEnumUInt32Type._Type)
        };

        /// <summary>
        /// Passes the shared static table to the base, so no instance builds or owns its own
        /// signatures.
        /// </summary>
        public SetOperation()
            : base(s_OperationSignatureBaseArray) {
        }


        /// <summary>
        /// Assigns the second operand to the first and always returns null. It throws
        /// OperandsNotValidException when there are not exactly two operands, either is null, the
        /// target is constant, or no signature accepts the pair of types.
        /// </summary>
        public override IAttribute Execute(params IAttribute[] operands) {
            // The count is checked before any indexing. One operand or three therefore both end in
            // OperandsNotValidException, never in an index error.
            if (operands.Length != TwoArguments) throw new OperandsNotValidException();

            // The first operand is the target that gets written, and the second is the source that
            // is read.
            IAttribute firstOperand = operands[FirstArrayElement];
            IAttribute secondOperand = operands[SecundArrayElement];

            if ((firstOperand == null) || (secondOperand == null)) throw new OperandsNotValidException();

            // Only the target has to be writable. A constant attribute is still accepted as the
            // source.
            if (firstOperand.IsConstant()) throw new OperandsNotValidException();
            
            bool success = false;
            // Because the loop stops at the first match, an earlier entry that accepts a type pair
            // hides every later entry that would also accept it. Reordering the table can change
            // which conversion runs.
            foreach (SetOperationSignature operationSignature in operationSignatures)
            {
                // Arguments go in target-then-source order, matching the constructor arguments of
                // the conversion signatures, which name the target type first.
                if (operationSignature.CheckArguments(firstOperand.DataType, secondOperand.DataType))
                {
                    operationSignature.ExecuteSet(firstOperand, secondOperand);
                    success = true;
                    // Leaving at the first match means at most one signature writes to the target
                    // for each call.
                    break;
                }
            }
            
            // The flag separates a loop that ran out of signatures from one that performed the
            // write.
            if (!success)
            {
                throw new OperandsNotValidException();
            }
            
            // Set works only through its side effect on the first operand, so there is no result
            // attribute to return.
            return null;
        }
    }
}
