namespace ParametersManager.Operations.List
{
	/// <summary>
	/// Built-in factory of the operations on lists. No list operation is named anywhere in the
	/// program or its rule files, so it offers none; plug-in factories may add them.
	/// </summary>
	sealed class ListOperationsFactory : OperationFactory
	{
	}
}
