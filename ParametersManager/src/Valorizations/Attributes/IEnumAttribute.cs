namespace ParametersManager.Valorizations.Attributes
{
	/// <summary>
	/// An enumeration attribute, which tells when only its displayed text changed.
	/// </summary>
	public interface IEnumAttribute : IEnumerableAttribute
	{
		bool IsDisplayedValueChanged { get; }
	}
}
