namespace ParametersManager.Valorizations.Attributes
{
	/// <summary>
	/// An attribute whose value can be stepped up or down.
	/// </summary>
	public interface IIncrementable
	{
		bool Increment(object sender, object step);

		bool Decrement(object sender, object step);
	}
}
