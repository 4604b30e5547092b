/*
 * A configuration descriptor is itself an attribute set, so the inherited lookups cover the
 * configuration's own attributes. The members here add its parameters and sub-configurations. They
 * also give the values it sets on each parameter's attributes, keyed first by parameter id and
 * then by attribute id.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Descriptors.RemoteAccess;

namespace ParametersManager.Descriptors.Configurations
{
	/// <summary>
	/// Describes a configuration: its parameters, sub-configurations and what it sets on them.
	/// </summary>
	public interface IConfigurationDescriptor : IAttributeSetDescriptor
	{
		bool IsRoot { get; }

		bool IsPersistent { get; }

		string[] GetPersistentParameterAttributes();

		IList<IConfigurationDescriptor> GetSubConfigurationDescriptors();

		IList<IParameterDescriptor> GetParameterDescriptors();

		IParameterDescriptor GetParameterDescriptor(string parameterId);

		string GetParameterAttributeDefaultValue(string parameterId, string attributeId);

		string GetParameterAttributeRange(string parameterId, string attributeId);

		ExternalLinkData GetParameterAttributeExternalLinkData(string parameterId, string attributeId);

		/// <summary>
		/// The outer key is a parameter id, and each inner dictionary has the same shape as the one
		/// GetLinksToAttribute returns.
		/// </summary>
		IDictionary<string, IDictionary<string, string>> GetParameterLinksToAttribute();
	}
}
