namespace ParametersManager.Descriptors
{
	/// <summary>
	/// Base of the model descriptors.
	/// </summary>
	public abstract class Descriptor : Identifiable
	{
		protected Descriptor(string myId)
			: base(myId)
		{
		}
	}
}
