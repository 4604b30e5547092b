using System.Collections.Generic;
using ParametersManager.Descriptors.Attributes;

namespace ParametersManager.Descriptors.Groups
{
	/// <summary>
	/// Describes a group: its attributes, the parameters it gathers and its sub-groups.
	/// </summary>
	public interface IGroupDescriptor : IAttributeSetDescriptor
	{
		bool IsRoot { get; }

		bool IsPersistent { get; }

		IList<IGroupDescriptor> GetSubgroupDescriptors();

		IDictionary<string, string> GetParameterFullPaths();

		IDictionary<string, string> GetLinksToParameter();
	}
}
