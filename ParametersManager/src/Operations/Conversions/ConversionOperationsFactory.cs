namespace ParametersManager.Operations.Conversions
{
	/// <summary>
	/// Built-in factory of the conversion operations. The conversions in use are the Set
	/// signatures of FromEnum and FromMixed, which the Set operation holds, so it offers no
	/// operation of its own.
	/// </summary>
	sealed class ConversionOperationsFactory : OperationFactory
	{
	}
}
