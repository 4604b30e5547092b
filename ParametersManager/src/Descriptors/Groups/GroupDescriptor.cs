using System.Collections.Generic;
using ParametersManager.Descriptors.Attributes;

namespace ParametersManager.Descriptors.Groups
{
	/// <summary>
	/// Class implementing the IGroupDescriptor interface.
	/// </summary>
	internal sealed class GroupDescriptor : AttributeSetDescriptor, IGroupDescriptor
	{
		private readonly IdentifiableDictionary<IGroupDescriptor> subGroups = new IdentifiableDictionary<IGroupDescriptor>();

		/// <summary>
		/// Parameter id to its path in the model of this group.
		/// </summary>
		private readonly Dictionary<string, string> parameterPaths = new Dictionary<string, string>();

		/// <summary>
		/// Parameter id to its full path in another model.
		/// </summary>
		private readonly Dictionary<string, string> linksToParameter = new Dictionary<string, string>();

		public GroupDescriptor(string myId, bool isPersistent, GroupDescriptor myTemplate)
			: base(myId, myTemplate)
		{
			IsPersistent = isPersistent;
			IsRoot = true;
		}

		public bool IsPersistent { get; private set; }

		/// <summary>
		/// False once the group is added as a sub-group of another.
		/// </summary>
		public bool IsRoot { get; private set; }

		public void AddSubGroupDescriptor(GroupDescriptor subGroupDescriptor)
		{
			lock (this)
			{
				if (!subGroups.ContainsKey(subGroupDescriptor))
				{
					subGroups.Add(subGroupDescriptor);
					subGroupDescriptor.IsRoot = false;
				}
			}
		}

		public IList<IGroupDescriptor> GetSubgroupDescriptors()
		{
			lock (this)
			{
				return new List<IGroupDescriptor>(subGroups.Values);
			}
		}

		public IGroupDescriptor GetSubgroupDescriptor(string groupId)
		{
			lock (this)
			{
				IGroupDescriptor subGroup;
				subGroups.TryGetValue(groupId, out subGroup);
				return subGroup;
			}
		}

		public void AddParameterDescriptor(string parameterId, string path)
		{
			lock (this)
			{
				parameterPaths[parameterId] = path;
			}
		}

		public IDictionary<string, string> GetParameterFullPaths()
		{
			lock (this)
			{
				return new Dictionary<string, string>(parameterPaths);
			}
		}

		public void AddLinkToParameter(string parameterId, string path)
		{
			lock (this)
			{
				linksToParameter[parameterId] = path;
			}
		}

		public IDictionary<string, string> GetLinksToParameter()
		{
			lock (this)
			{
				return new Dictionary<string, string>(linksToParameter);
			}
		}
	}
}
