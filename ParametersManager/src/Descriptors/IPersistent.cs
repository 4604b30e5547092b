namespace ParametersManager.Descriptors
{
	/// <summary>
	/// An element whose data is saved.
	/// </summary>
	public interface IPersistent
	{
	}
}
