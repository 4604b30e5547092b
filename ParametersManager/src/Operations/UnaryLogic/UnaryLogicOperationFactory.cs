namespace ParametersManager.Operations.UnaryLogic
{
	/// <summary>
	/// Built-in factory of the logic operations on one boolean.
	/// </summary>
	sealed class UnaryLogicOperationFactory : OperationFactory
	{
		public UnaryLogicOperationFactory()
		{
			AddSignatures(new NotOperation());
		}
	}
}
