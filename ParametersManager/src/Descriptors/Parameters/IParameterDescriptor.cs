using ParametersManager.Descriptors.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Descriptors.Parameters
{
	/// <summary>
	/// Describes a parameter: its attributes and its template.
	/// </summary>
	public interface IParameterDescriptor : IAttributeSetDescriptor
	{
		bool IsPersistent { get; }

		IParameter OwnerOfStaticAttributes { get; set; }

		IParameterDescriptor GetTemplate();
	}
}
