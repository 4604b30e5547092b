using System.Collections.Generic;

namespace ParametersManager.Valorizations.Attributes
{
	/// <summary>
	/// An attribute with its properties, as the attribute sets hold it.
	/// </summary>
	public interface IExtendedAttribute : IAttribute
	{
		IList<IAttribute> GetProperties();

		IAttribute GetProperty(string propertyId);

		void Release();
	}
}
