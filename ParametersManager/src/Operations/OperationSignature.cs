/*
 * Describes an operation call by its name and its ordered argument data types, and decides whether
 * another signature is accepted by this one. The check runs one way only: this signature's
 * argument types judge the candidate's, position by position.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations {
    public class OperationSignature {
        protected readonly IList<IDataType> arguments;
        protected readonly string name;

        /// <summary>
        /// The arguments are copied into a new list, so changing the passed array later does not
        /// alter the signature.
        /// </summary>
        public OperationSignature(string operationName, params IDataType[] operationArguments) {
            name = operationName;
            arguments = new List<IDataType>(operationArguments);
        }

        public string Name {
            get { return name; }
        }

        public IList<IDataType> Arguments {
            get { return arguments; }
        }

        /// <summary>
        /// Verifies if this signature supports a certain signature.
        /// </summary>
        public virtual bool SupportsSignature(OperationSignature signature) {
            // check name
            bool supportsSignature = name.Equals(signature.Name);
            // The name comparison is case-sensitive. A two-argument signature rejects a
            // one-argument candidate with the same name at the count step, before any type is
            // checked.
            if (supportsSignature) {
                // check number of arguments
                supportsSignature = arguments.Count == signature.Arguments.Count;
            }
            if (supportsSignature) {
                // Every position must pass, and the loop stops at the first candidate type this
                // signature's type does not support. When both sides have zero arguments, name
                // equality alone decides.
                for (int indice = 0; indice < arguments.Count; indice++) {
                    IDataType currentArgument = arguments[indice];
                    IDataType argumentToVerify = signature.Arguments[indice];
                    supportsSignature = currentArgument.SupportsType(argumentToVerify);
                    if (!supportsSignature) {
                        break;
                    }
                }
            }
            return supportsSignature;
        }
    }
}
