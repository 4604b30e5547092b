using ParametersManager.Descriptors.RemoteAccess;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizations.RemoteAccess
{
	/// <summary>
	/// Keeps an attribute linked to a value held outside its model.
	/// </summary>
	public interface IExternalLinkManager
	{
		ExternalLinkData.LinkType LinkType { get; }

		ExternalLinkData LinkData { get; }

		void Build(Attribute myLinkedAttribute);

		void Release();
	}
}
