namespace ParametersManager.Valorizations.Attributes.Ranges
{
	/// <summary>
	/// An interval of numeric values.
	/// </summary>
	public interface INumericRange : IValueRange
	{
	}
}
