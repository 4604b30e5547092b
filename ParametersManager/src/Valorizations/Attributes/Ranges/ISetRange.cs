using System.Collections.Generic;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
	/// <summary>
	/// A set of single values.
	/// </summary>
	public interface ISetRange : IValueRange
	{
		List<object> Values { get; }
	}
}
