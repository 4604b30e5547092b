namespace ParametersManager.Operations.BinaryLogic
{
	/// <summary>
	/// Built-in factory of the logic operations on two booleans.
	/// </summary>
	sealed class BinaryLogicOperationFactory : OperationFactory
	{
		public BinaryLogicOperationFactory()
		{
			AddSignatures(new AndOperation());
			AddSignatures(new OrOperation());
		}
	}
}
