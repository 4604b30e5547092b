/*
 * Entry point into a model's descriptors: data types, attributes, configurations, groups and
 * files, fetched by id or listed. Root configurations and root groups can be listed on their own
 * as the tops of their trees.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.File;
using ParametersManager.Descriptors.Groups;

namespace ParametersManager.Descriptors.Model
{
	/// <summary>
	/// Describes a model as its file declares it.
	/// </summary>
	public interface IModelDescriptor
	{
		string Id { get; }

		bool IsPersistent { get; }

		bool DescriptorReleaseEnabled();

		IList<IDataType> GetDataTypes();

		IExtendedAttributeDescriptor GetAttributeDescriptor(string attributeId);

		IConfigurationDescriptor GetConfigurationDescriptor(string configurationId);

		IList<IConfigurationDescriptor> GetRootConfigurationDescriptors();

		IGroupDescriptor GetGroupDescriptor(string groupId);

		IList<IGroupDescriptor> GetRootGroupDescriptors();

		IList<IFileDescriptor> GetFileDescriptors();
	}
}
