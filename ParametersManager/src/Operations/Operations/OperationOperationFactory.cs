/*
 * Registers every signature that a new SetOperation declares.
 */
namespace ParametersManager.Operations.Operations{
	sealed class OperationOperationFactory : OperationFactory{
		public OperationOperationFactory(){
			AddSignatures(new SetOperation());
		}
	}
}
