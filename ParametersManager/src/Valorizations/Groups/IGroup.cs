/*
 * A group gathers parameters and nests sub-groups. Parameters are added and removed by id, and the
 * events report each change, sub-group changes and a clear. Parameters can also be read as a
 * dictionary keyed by local id.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Groups
{
	/// <summary>
	/// A group of a model: its attributes, the parameters it gathers and its sub-groups.
	/// </summary>
	public interface IGroup : IElement
	{
		bool IsRoot { get; }

		bool IsPersistent { get; }

		event ParameterAdded OnParameterAdded;

		event ParameterRemoved OnParameterRemoved;

		event SubGroupAdded OnSubGroupAdded;

		event SubGroupRemoved OnSubGroupRemoved;

		event GroupCleared OnGroupCleared;

		Dictionary<string, IExtendedAttribute> GetAttributes();

		IExtendedAttribute GetAttribute(string attributeId);

		IList<IParameter> GetParameters();

		IParameter GetParameter(string parameterId);

		/// <summary>
		/// The id to file the parameter under is passed apart from the parameter itself.
		/// </summary>
		bool AddParameter(IParameter parameter, string parameterId);

		bool RemoveParameter(string parameterId);

		IDictionary<string, IParameter> GetParametersByLocalId();

		IList<IGroup> GetSubgroups();

		IGroup GetSubgroup(string groupId);
	}
}
