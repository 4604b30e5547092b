/*
 * Holds every descriptor of one model in one collection per kind, filled through the Add methods,
 * and answers the IModelDescriptor lookups from those collections. Attributes, parameters,
 * configurations and groups each have a second collection for templates. The interface lookups
 * never read the template collections; only the GetTemplate methods do, and they cast back to the
 * concrete class. The persistence and release flags are fixed when the object is built.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.File;
using ParametersManager.Descriptors.Groups;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Descriptors.Properties;

namespace ParametersManager.Descriptors.Model
{
	/// <summary>
	/// Class implementing the IModelDescriptor interface: every descriptor that a model file
	/// declares, each kind kept by id.
	/// </summary>
	internal sealed class ModelDescriptor : Descriptor, IModelDescriptor
	{
		/// <summary>
		/// Both GetDataType and GetDataTypes read from this one collection.
		/// </summary>
		private readonly DataTypes.DataTypes dataTypes = new DataTypes.DataTypes();
		/// <summary>
		/// Properties use the same collection type as attributes but have their own instance, so a
		/// property and an attribute can share an id without meeting.
		/// </summary>
		private readonly AttributeDescriptors properties = new AttributeDescriptors();
		private readonly AttributeDescriptors attributes = new AttributeDescriptors();
		private readonly AttributeDescriptors templateAttributes = new AttributeDescriptors();
		private readonly DescriptorsList<IParameterDescriptor> parameters = new DescriptorsList<IParameterDescriptor>();
		private readonly DescriptorsList<IParameterDescriptor> templateParameters = new DescriptorsList<IParameterDescriptor>();
		private readonly ConfigurationDescriptors configurations = new ConfigurationDescriptors();
		private readonly ConfigurationDescriptors templateConfigurations = new ConfigurationDescriptors();
		private readonly DescriptorsList<IGroupDescriptor> groups = new DescriptorsList<IGroupDescriptor>();
		private readonly DescriptorsList<IGroupDescriptor> templateGroups = new DescriptorsList<IGroupDescriptor>();
		private readonly FileDescriptors files = new FileDescriptors();
		/// <summary>
		/// Only DescriptorReleaseEnabled reads this, and it returns it unchanged.
		/// </summary>
		private readonly bool releaseDescriptors;

		/// <summary>
		/// myId goes to the base Descriptor, which supplies the Id that IModelDescriptor requires.
		/// </summary>
		public ModelDescriptor(string myId, bool isPersistent, bool releaseDescriptors)
			: base(myId)
		{
			IsPersistent = isPersistent;
			this.releaseDescriptors = releaseDescriptors;
		}

		/// <summary>
		/// The private setter is used only by the constructor, so the value cannot change
		/// afterwards.
		/// </summary>
		public bool IsPersistent { get; private set; }

		/// <summary>
		/// Whether the model may drop this descriptor once it is valorized.
		/// </summary>
		public bool DescriptorReleaseEnabled()
		{
			return releaseDescriptors;
		}

		public void AddDataType(IDataType dataType)
		{
			dataTypes.AddDescriptor(dataType);
		}

		public IDataType GetDataType(string dataTypeId)
		{
			return dataTypes.GetDescriptor(dataTypeId);
		}

		public IList<IDataType> GetDataTypes()
		{
			return dataTypes.GetDescriptors();
		}

		public void AddPropertyDescriptor(AttributeDescriptor propertyDescriptor)
		{
			properties.AddDescriptor(propertyDescriptor);
		}

		public IAttributeDescriptor GetPropertyDescriptor(string propertyId)
		{
			return properties.GetDescriptor(propertyId);
		}

		public void AddAttributeDescriptor(AttributeDescriptor attributeDescriptor)
		{
			attributes.AddDescriptor(attributeDescriptor);
		}

		/// <summary>
		/// This returns the interface type, whereas GetTemplateAttributeDescriptor reads the same
		/// collection type and then casts to AttributeDescriptor.
		/// </summary>
		public IExtendedAttributeDescriptor GetAttributeDescriptor(string attributeId)
		{
			return attributes.GetDescriptor(attributeId);
		}

		public void AddTemplateAttributeDescriptor(AttributeDescriptor attributeDescriptor)
		{
			templateAttributes.AddDescriptor(attributeDescriptor);
		}

		public AttributeDescriptor GetTemplateAttributeDescriptor(string attributeId)
		{
			// The cast holds because AddTemplateAttributeDescriptor accepts only
			// AttributeDescriptor, and a null lookup result passes through the cast as null.
			return (AttributeDescriptor)templateAttributes.GetDescriptor(attributeId);
		}

		public void AddParameterDescriptor(ParameterDescriptor parameterDescriptor)
		{
			parameters.AddDescriptor(parameterDescriptor);
		}

		public IParameterDescriptor GetParameterDescriptor(string parameterId)
		{
			return parameters.GetDescriptor(parameterId);
		}

		public void AddTemplateParameterDescriptor(ParameterDescriptor parameterDescriptor)
		{
			templateParameters.AddDescriptor(parameterDescriptor);
		}

		public ParameterDescriptor GetTemplateParameterDescriptor(string parameterId)
		{
			// The cast holds because AddTemplateParameterDescriptor accepts only
			// ParameterDescriptor.
			return (ParameterDescriptor)templateParameters.GetDescriptor(parameterId);
		}

		public void AddConfigurationDescriptor(ConfigurationDescriptor configurationDescriptor)
		{
			configurations.AddDescriptor(configurationDescriptor);
		}

		public IConfigurationDescriptor GetConfigurationDescriptor(string configurationId)
		{
			return configurations.GetDescriptor(configurationId);
		}

		public IList<IConfigurationDescriptor> GetRootConfigurationDescriptors()
		{
			// ConfigurationDescriptors picks the root configurations itself, whereas groups are
			// filtered here in GetRootGroupDescriptors.
			return configurations.GetRootDescriptors();
		}

		public void AddTemplateConfigurationDescriptor(ConfigurationDescriptor configurationDescriptor)
		{
			templateConfigurations.AddDescriptor(configurationDescriptor);
		}

		public ConfigurationDescriptor GetTemplateConfigurationDescriptor(string configurationId)
		{
			// The cast holds because AddTemplateConfigurationDescriptor accepts only
			// ConfigurationDescriptor.
			return (ConfigurationDescriptor)templateConfigurations.GetDescriptor(configurationId);
		}

		public void AddGroupDescriptor(GroupDescriptor groupDescriptor)
		{
			groups.AddDescriptor(groupDescriptor);
		}

		public IGroupDescriptor GetGroupDescriptor(string groupId)
		{
			return groups.GetDescriptor(groupId);
		}

		public IList<IGroupDescriptor> GetRootGroupDescriptors()
		{
			// FindAll builds a new list on each call, so adding to or removing from the result
			// never changes the model's groups.
			return groups.GetDescriptors().FindAll(group => group.IsRoot);
		}

		public void AddTemplateGroupDescriptor(GroupDescriptor groupDescriptor)
		{
			templateGroups.AddDescriptor(groupDescriptor);
		}

		public GroupDescriptor GetTemplateGroupDescriptor(string groupId)
		{
			// The cast holds because AddTemplateGroupDescriptor accepts only GroupDescriptor.
			return (GroupDescriptor)templateGroups.GetDescriptor(groupId);
		}

		public void AddFileDescriptor(IFileDescriptor fileDescriptor)
		{
			// This uses the collection's own Add, with none of the id-keyed AddDescriptor calls
			// that the other kinds go through.
			files.Add(fileDescriptor);
		}

		public IList<IFileDescriptor> GetFileDescriptors()
		{
			// Returns the stored collection itself, not a copy, so anything a caller adds to the
			// returned list is added to the model.
			return files;
		}
	}
}
