namespace ParametersManager.Operations.Comparison
{
	/// <summary>
	/// Built-in factory of the comparisons of two attributes of one type.
	/// </summary>
	sealed class ComparisonOperationfactory : OperationFactory
	{
		public ComparisonOperationfactory()
		{
			AddSignatures(new EqualOperation());
		}
	}
}
