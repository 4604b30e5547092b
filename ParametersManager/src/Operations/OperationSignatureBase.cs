/*
 * Extends a signature with a return type and with NewOperation, which creates the operation the
 * signature stands for. The generic subclass does this by constructing OperationType through its
 * parameterless constructor.
 */
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations {
    public abstract class OperationSignatureBase : OperationSignature {
        protected readonly IDataType returnType;

        public abstract Operation NewOperation();

        protected OperationSignatureBase(IDataType returnType, string operationName, params IDataType[] operationArguments)
            : base(operationName, operationArguments) {
            this.returnType = returnType;
        }

        /// <summary>
        /// Leaves the return type null.
        /// </summary>
        protected OperationSignatureBase(string operationName, params IDataType[] operationArguments)
            : base(operationName, operationArguments) {
        }

        public IDataType ReturnType {
            get { return returnType; }
        }
    }

    /// <summary>
    /// Pairs a signature with one concrete operation class, so a factory gets a fresh instance on
    /// each lookup.
    /// </summary>
    class OperationSignatureBase<OperationType> : OperationSignatureBase where OperationType : Operation, new() {
        internal OperationSignatureBase(IDataType returnType, string operationName, params IDataType[] operationArguments)
            : base(returnType, operationName, operationArguments) {
        }
        /// <summary>
        /// This public constructor sets no return type. Operation takes its return type from its
        /// first signature, so the return type stays null when that signature was built here.
        /// </summary>
        public OperationSignatureBase(string operationName, params IDataType[] operationArguments)
            : base(null, operationName, operationArguments) {
        }

        public override Operation NewOperation() {
            return new OperationType();
        }
    }
}
