/*
 * Signatures for the two-argument Set operation, which copies the second operand's value into the
 * first. All variants share the name and count checks in SupportsSignature and differ only in
 * CheckArguments, which compares the candidate's two argument types. The rules are: same id, an
 * enum or mixed target whose internal type fits, or related register types. None of the
 * constructors sets a return type.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Descriptors.DataTypes.Mixed;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;

namespace ParametersManager.Operations.Operations {
    class SetOperationSignature : OperationSignatureBase<SetOperation> {
        internal const string _SetOperationName = "Set";

        /// <summary>
        /// Uses the same type for both positions.
        /// </summary>
        internal SetOperationSignature(IDataType operandType)
            : base(null, _SetOperationName, operandType, operandType) {
        }

        internal SetOperationSignature(IDataType firstOperandType, IDataType secundOperandType)
            : base(null, _SetOperationName, firstOperandType, secundOperandType) {
        }

        /// <summary>
        /// After the name and count checks, the candidate's two types go to CheckArguments instead
        /// of the position-by-position check in the base class.
        /// </summary>
        public override bool SupportsSignature(OperationSignature signature) {
            // check name
            bool supportsSignature = Name.Equals(signature.Name);
            if (supportsSignature) {
                // check number of arguments
                supportsSignature = Arguments.Count == signature.Arguments.Count;
            }
            if (supportsSignature) {
                // check number of arguments
                supportsSignature = Arguments.Count == 2;
            }
            if (supportsSignature) {
                IDataType argument1 = signature.Arguments[0];
                IDataType argument2 = signature.Arguments[1];
                supportsSignature = CheckArguments(argument1, argument2);
            }
            return supportsSignature;
        }

        /// <summary>
        /// Both candidate types must have the same Id, and the declared first type must support the
        /// first one. The declared second type is never consulted.
        /// </summary>
        public virtual bool CheckArguments(IDataType argument1, IDataType argument2) {
            // check ids
            bool supportsSignature = argument1.Id.Equals(argument2.Id);
            if (supportsSignature) {
                // check type of the first argument
                supportsSignature = Arguments[0].SupportsType(argument1);
            }
            return supportsSignature;
        }

        /// <summary>
        /// The target attribute is changed with a null sender, taking the second operand's value as
        /// an object.
        /// </summary>
        public virtual void ExecuteSet(IAttribute firstOperand, IAttribute secondOperand) {
            firstOperand.ChangeFrom(null, secondOperand.AsObject());
        }
    }

    sealed class SetFromNumericToEnumOperationSignature : SetOperationSignature {
        private DataType targetType;
        internal SetFromNumericToEnumOperationSignature(IDataType firstOperandType, IDataType secundOperandType) : base(firstOperandType, secundOperandType) {
            targetType = (DataType) firstOperandType;
        }

        /// <summary>
        /// Ignores the declared argument types. The first candidate type must be an enum type, and
        /// the second's runtime class must be the class of the enum's internal type or derive from
        /// it. A null type on either side returns false.
        /// </summary>
        public override bool CheckArguments(IDataType argument1, IDataType argument2) {
            bool ret = false;
            
            if ((argument1 != null) && (argument2 != null)) {
                AbstractEnumType abstractEnumType = argument1 as AbstractEnumType;
                if (abstractEnumType != null){

                    IDataType internalType = abstractEnumType.GetInternalType();

                    ret = internalType.GetType().IsAssignableFrom(argument2.GetType());
                }
            }
            return ret;
        }
    }

    sealed class SetFromNumericToMixedOperationSignature : SetOperationSignature {
        private DataType targetType;
        internal SetFromNumericToMixedOperationSignature(IDataType firstOperandType, IDataType secundOperandType) : base(firstOperandType, secundOperandType) {
            targetType = (DataType) firstOperandType;
        }

        /// <summary>
        /// Same rule as the enum variant, applied to the internal type of a mixed type.
        /// </summary>
        public override bool CheckArguments(IDataType argument1, IDataType argument2) {
            bool ret = false;
            
            if ((argument1 != null) && (argument2 != null)) {
                AbstractMixedType abstractMixedType = argument1 as AbstractMixedType;
                if (abstractMixedType != null){

                    IDataType internalType = abstractMixedType.GetInternalType();

                    ret = internalType.GetType().IsAssignableFrom(argument2.GetType());
                }
            }
            return ret;
        }
    }

    sealed class SetFromRegisterToRegisterOperationSignature : SetOperationSignature {
        internal SetFromRegisterToRegisterOperationSignature()
            : base(RegisterType._RegisterType) {}

        /// <summary>
        /// The register type must support at least one of the candidate types, and the runtime
        /// class of one type must equal or derive from the other's.
        /// </summary>
        public override bool CheckArguments(IDataType argument1, IDataType argument2) {
            bool ret = Arguments[0].SupportsType(argument1) || Arguments[0].SupportsType(argument2);
            if (ret) {
                ret = argument1.GetType().IsInstanceOfType(argument2)
                                                || argument2.GetType().IsInstanceOfType(argument1);
            }
            return ret;
        }
    }
}
