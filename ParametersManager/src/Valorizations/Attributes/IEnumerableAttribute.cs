namespace ParametersManager.Valorizations.Attributes
{
	/// <summary>
	/// An attribute whose value is one of the codes of an enumeration.
	/// </summary>
	public interface IEnumerableAttribute : IAttribute
	{
		string GetDisplayedValueFromCode(string code);
	}
}
