/*
 * Base for factories that turn a requested signature into a new operation. A factory holds the
 * signatures it can build and lets the first one that accepts the request create the operation.
 */
using System.Collections.Generic;

namespace ParametersManager.Operations {
    public abstract class OperationFactory {
        protected readonly IList<OperationSignatureBase> signatures = new List<OperationSignatureBase>();

        /// <summary>
        /// Stores the caller's list itself, not a copy, so later changes to that list change what
        /// this factory supports.
        /// </summary>
        protected OperationFactory(IList<OperationSignatureBase> signatures) {
            this.signatures = signatures;
        }

        protected OperationFactory() {
        }

        /// <summary>
        /// Returns null when none of the signatures accepts the request.
        /// </summary>
        public virtual Operation GetNewOperation(OperationSignature signature) {
            Operation operation = null;
            foreach (OperationSignatureBase supportedSignature in signatures) {
                if (supportedSignature.SupportsSignature(signature)) {
                    operation = supportedSignature.NewOperation();
                    break;
                }
            }
            return operation;
        }

        /// <summary>
        /// Returns the internal list, not a copy.
        /// </summary>
        public IList<OperationSignatureBase> GetOperationSignatures() {
            return signatures;
        }

        /// <summary>
        /// Copies the signatures an operation declares; subclass constructors call this to register
        /// their operations.
        /// </summary>
        protected void AddSignatures(Operation operation) {
            foreach (OperationSignatureBase signature in operation.OperationSignatures) {
                signatures.Add(signature);                
            }
        }
    }
}
