using System.Collections.Generic;

namespace ParametersManager.Architecture
{
	/// <summary>
	/// Tells that data types were added to, or removed from, a parameters manager.
	/// </summary>
	public delegate void SupportedTypesHandler(IParametersManagerPort sender, IList<string> types);
}
