using ParametersManager.Descriptors.RemoteAccess;

namespace ParametersManager.Valorizators
{
	/// <summary>
	/// Gives the valorizators the data of an attribute as its set declares it.
	/// </summary>
	public interface IAttributeDatasGetter
	{
		string GetAttributeDefaultValue(string attributeId);

		string GetAttributeRange(string attributeId);

		ExternalLinkData GetExternalLinkData(string attributeId);

		string GetAttributePropertyDefaultValue(string attributeId, string propertyId);

		string GetAttributePropertyRange(string attributeId, string propertyId);
	}
}
