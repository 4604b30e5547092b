namespace ParametersManager.Descriptors
{
	/// <summary>
	/// Chooses the descriptors kept by DescriptorsList.BuildCustomDescriptorsList.
	/// </summary>
	public interface IDescriptorValidator<T>
	{
		bool IsValid(T descriptor);
	}
}
