namespace ParametersManager.Valorizations.Attributes.Ranges
{
	/// <summary>
	/// A range of values: an interval, a set of values, or a whole range.
	/// </summary>
	public interface IValueRange
	{
		bool IsInRange(object valueToCheck);
	}
}
