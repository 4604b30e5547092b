/*
 * A valorized model: its configurations and groups, each listed in full, as roots only, or fetched
 * by id, plus its persistence flag.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;

namespace ParametersManager.Valorizations.Model
{
	/// <summary>
	/// A valorized model: its configurations and groups.
	/// </summary>
	public interface IModel : IElement
	{
		bool IsPersistent { get; }

		IList<IConfiguration> GetConfigurations();

		IConfiguration GetConfiguration(string configurationId);

		IList<IConfiguration> GetRootConfigurations();

		IGroup GetGroup(string groupId);

		IList<IGroup> GetGroups();

		IList<IGroup> GetRootGroups();
	}
}
