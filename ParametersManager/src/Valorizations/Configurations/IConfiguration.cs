/*
 * Valorized counterpart of a configuration descriptor: attributes keyed by id, parameters as a
 * list with lookup by id, and sub-configurations. It also carries root and persistence flags and
 * the parameter attributes that are persisted.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Configurations
{
	/// <summary>
	/// A configuration of a model: its attributes, parameters and sub-configurations.
	/// </summary>
	public interface IConfiguration : IElement
	{
		bool IsRoot { get; }

		bool IsPersistent { get; }

		string[] PersistentParameterAttributes { get; }

		Dictionary<string, IExtendedAttribute> GetAttributes();

		IExtendedAttribute GetAttribute(string attributeId);

		IList<IParameter> GetParameters();

		IParameter GetParameter(string parameterId);

		IList<IConfiguration> GetSubConfigurations();

		IConfiguration GetSubConfiguration(string configurationId);
	}
}
