namespace ParametersManager.Valorizators
{
	/// <summary>
	/// Gives the data of the attributes of a parameter as its configuration declares them.
	/// </summary>
	public interface IParameterSetDatasGetter : IAttributeDatasGetter
	{
	}
}
