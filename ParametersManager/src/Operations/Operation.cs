/*
 * Base for stack operations: each concrete operation is built from the signatures it accepts, and
 * it applies itself through Execute to a params array of attribute operands. The constructor
 * copies those signatures and takes the return type from the first one, so all signatures of one
 * operation share that return type. The numbered constants name array positions and argument
 * counts for subclasses that index into the operands array.
 */
using System.Collections;
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations{
	/// <summary>
	/// This is the base class for all stack operations;
	/// It defines the basic constants as well
	/// </summary>
	public abstract class Operation : IOperation{

		public const int FirstArrayElement = 0;
        public const int OneArgument = 1;
        public const string OperationResultSeparator = "_";
		public const int SecundArrayElement = 1;
		public const int ThirdArrayElement = 2;
		public const int TwoArguments = 2;
        protected IDataType returnType;

		public abstract IAttribute Execute(params IAttribute[] operands);

        protected System.Collections.Generic.ICollection<OperationSignatureBase> operationSignatures = new List<OperationSignatureBase>();

        /// <summary>
        /// An empty sequence leaves the return type null. The sequence is walked twice, once to
        /// read the first item and once to copy it, so it must be re-enumerable.
        /// </summary>
        protected Operation(IEnumerable<OperationSignatureBase> operationSignatures)
        {
            IDataType returnType = null;
            foreach (OperationSignatureBase firstItem in operationSignatures)
            {
                returnType = firstItem.ReturnType;
                break;
            }
            this.returnType = returnType;
            this.operationSignatures = new List<OperationSignatureBase>(operationSignatures);
        }

        /// <summary>
        /// Builds a new list on each call, so callers can add or remove entries without touching
        /// the operation's own collection.
        /// </summary>
        public IList<OperationSignatureBase> OperationSignatures{
			get
			{
				IList<OperationSignatureBase> supported = new List<OperationSignatureBase>();
				foreach (OperationSignatureBase fullSignature in operationSignatures){
					supported.Add(fullSignature);
				}
				return supported;
			}
		}

        public IDataType ReturnType
        {
            get { return returnType; }
        }
    }
}
