/*
 * Reads one group element into a GroupDescriptor, creating the descriptor when none is passed in.
 * It then walks the element's children and hands each one to one of four child loaders registered
 * in the constructor: attribute references, attribute links, parameters and sub-groups. While the
 * children are read, the shared loading context holds the group being filled, and during an
 * attribute reference's subtree it also holds the current attribute. The class is also the
 * attribute reference loader's property setter, so property defaults and ranges read there are
 * stored on Context.GroupDescriptor under Context.AttributeDescriptor.Id.
 */
using System.Xml;

using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Groups;

namespace ParametersManager.Descriptors.Loaders
{
	internal class GroupBaseLoader : Loader, AttributeReferenceLoader.IPropertyDatasSetter
	{
		#region Constants

		private const string _XML_GROUP_ID_ATTRIBUTE_NAME = "id";

		private const string _XML_GROUP_TEMPLATE_ID_ATTRIBUTE_NAME = "templateId";

		private const string _XML_GROUP_IS_PERSISTENT = "isPersistent";

		#endregion Constants

		#region Attributes

		private readonly AttributeLinkLoader attributeLinkLoader = null;

		private readonly AttributeReferenceLoader attributeReferenceLoader = null;

		private readonly GroupParameterLoader groupParameterLoader = null;

		private readonly SubGroupLoader subGroupLoader = null;

		#endregion

		public GroupBaseLoader(string myLoaderName, ILoadingContext myLoadingContext)
			: base(myLoaderName, myLoadingContext)
		{
			lock (lockObject)
			{
				ItemXmlAttributeName = _XML_GROUP_ID_ATTRIBUTE_NAME;

				attributeReferenceLoader = new AttributeReferenceLoader(Context);
				attributeLinkLoader = new AttributeLinkLoader(Context);
				groupParameterLoader = new GroupParameterLoader(Context);
				subGroupLoader = new SubGroupLoader(Context);

				// Property values that the attribute reference loader reads inside its subtree
				// come back through this object, which relies on LoadGroupDatas having set both
				// context descriptors first.
				attributeReferenceLoader.PropertyDatasSetter = this;

				// Registration order is the match order in FindMatchingRegisteredLoader, so the
				// first loader whose node name matches handles the element.
				RegisterLoader(attributeReferenceLoader);
				RegisterLoader(attributeLinkLoader);
				RegisterLoader(groupParameterLoader);
				RegisterLoader(subGroupLoader);
			}
		}

		#region Methods

		#region AttributeReferenceLoader.IPropertyDatasSetter Membres

		public void SetPropertyDefaultValue(string propertyId, string propertyValue)
		{
			lock (lockObject)
			{
				// Both context descriptors are set only while LoadGroupDatas is handling an
				// attribute reference, which is when the attribute reference loader makes this
				// call.
				Context.GroupDescriptor.SetPropertyDefaultValue(Context.AttributeDescriptor.Id, propertyId, propertyValue);
			}
		}

		public void SetPropertyRange(string propertyId, string propertyRange)
		{
			lock (lockObject)
			{
				Context.GroupDescriptor.SetPropertyRange(Context.AttributeDescriptor.Id, propertyId, propertyRange);
			}
		}

		#endregion //AttributeReferenceLoader.IPropertyDatasSetter Membres

		/// <summary>
		/// Returns the descriptor it was given, or a new one built from the id, the isPersistent
		/// flag and an optional template. The input comes back unchanged, possibly null, when the
		/// reader is null, is not on a matching element, or has no id attribute. An empty id marks
		/// an anonymous group: no template is looked up and no descriptor is created, so only a
		/// descriptor passed in gets filled.
		/// </summary>
		public GroupDescriptor LoadConfiguration(GroupDescriptor groupDescriptor, XmlReader xmlReader)
		{
			lock (lockObject)
			{
				if (xmlReader != null)
				{
					var loadable = CanLoad(xmlReader);

					if (loadable)
					{
						var groupId = ReadItemId(xmlReader);
						var isPersistent = ReadIsPersistentFlag(xmlReader);

						if (groupId != null)
						{
							GroupDescriptor groupTemplate = null;

							var isAnonymousGroup = string.IsNullOrEmpty(groupId);

							if (!isAnonymousGroup)
							{
								var groupTemplateId = xmlReader[_XML_GROUP_TEMPLATE_ID_ATTRIBUTE_NAME];

								if (groupTemplateId != null)
								{
									// The template comes from the model descriptor, which
									// GroupsLoader fills as it reads template elements, so a
									// template has to be registered before a group that names it
									// is loaded.
									groupTemplate = Context.ModelDescriptor.GetTemplateGroupDescriptor(groupTemplateId);
								}
							}

							if (groupDescriptor == null)
							{
								if (!isAnonymousGroup)
								{
									groupDescriptor = new GroupDescriptor(groupId, isPersistent, groupTemplate);
								}
							}

							if (groupDescriptor != null)
							{
								// Published for the length of the child walk so the SetProperty
								// callbacks can reach the group, then reset to null.
								Context.GroupDescriptor = groupDescriptor;

								LoadGroupDatas(groupDescriptor, xmlReader);

								Context.GroupDescriptor = null;
							}
						}
					}
				}

				return groupDescriptor;
			}
		}

		/// <summary>
		/// Visits every node in document order until Read returns false, which for the subtree
		/// reader passed in by callers is the end of the group element. An element that no
		/// registered loader matches is passed over, but its descendants are still visited.
		/// </summary>
		private void LoadGroupDatas(GroupDescriptor groupDescriptor, XmlReader xmlReader)
		{
			var read = xmlReader.Read();

			while (read)
			{
				var loader = FindMatchingRegisteredLoader(xmlReader);

				if (loader != null)
				{
					var loaderName = loader.Name;

					switch (loaderName)
					{
						case AttributeReferenceLoader._LOADER_NAME:
							{
								var attributeId = attributeReferenceLoader.ReadItemId(xmlReader);

								if (attributeId != null)
								{
									var isNotEmptyAttributeId = !string.IsNullOrEmpty(attributeId);

									if (isNotEmptyAttributeId)
									{
										// If the id is unknown to the model or is not an
										// AttributeDescriptor, the reference is skipped, but the
										// outer loop still visits its child nodes.
										var attribute = Context.ModelDescriptor.GetAttributeDescriptor(attributeId) as AttributeDescriptor;

										if (attribute != null)
										{
											Context.AttributeDescriptor = attribute;

											IDataType dataType = null;

											var dataTypeId = attributeReferenceLoader.ReadDataType(xmlReader);

											if (dataTypeId != null)
											{
												// When the dataType attribute is absent,
												// AddAttribute receives a null data type.
												dataType = Context.ModelDescriptor.GetDataType(dataTypeId);
											}

											groupDescriptor.AddAttribute(attributeId, attribute, dataType);

											var attributeReferenceValue = attributeReferenceLoader.ReadDefaultValue(xmlReader);

											if (attributeReferenceValue != null)
											{
												groupDescriptor.SetAttributeDefaultValue(attributeId, attributeReferenceValue);
											}

											var attributeReferenceRange = attributeReferenceLoader.ReadRange(xmlReader);

											if (attributeReferenceRange != null)
											{
												groupDescriptor.SetAttributeRange(attributeId, attributeReferenceRange);
											}

											// ReadSubtree confines LoadAttribute to this element's
											// content. Closing the subtree reader leaves the outer
											// reader on the element's end, so the Read at the
											// bottom of the loop moves past the whole reference.
											var subXmlReader = xmlReader.ReadSubtree();

											read = subXmlReader.Read();

											if (read)
											{
												attributeReferenceLoader.LoadAttribute(attribute, subXmlReader);
											}

											subXmlReader.Close();

											// Cleared so later SetProperty callbacks cannot write
											// into this attribute's entry.
											Context.AttributeDescriptor = null;
										}
									}
								}
							}

							break;

						case AttributeLinkLoader._LOADER_NAME:
							{
								var attributeId = attributeLinkLoader.ReadItemId(xmlReader);
								var path = attributeLinkLoader.ReadPath(xmlReader);

								// A link is ignored when its id or its path is missing or empty.
								if ((!string.IsNullOrEmpty(attributeId))
									&& (!string.IsNullOrEmpty(path)))
								{
									groupDescriptor.AddLinkToAttribute(attributeId, path);
								}
							}
							break;

						case GroupParameterLoader._LOADER_NAME:
							{
								var parameterId = groupParameterLoader.ReadItemId(xmlReader);
								var path = groupParameterLoader.ReadFullPath(xmlReader);

								if ((parameterId != null)
									&& (path != null))
								{
									var isNotEmptyParameterId = !string.IsNullOrEmpty(parameterId);
									var isNotEmptyPath = !string.IsNullOrEmpty(path);

									if (isNotEmptyParameterId
										&& isNotEmptyPath)
									{
										// Parameters are added only when the port's owner has an
										// architecture owner; otherwise every parameter element is
										// ignored.
										if (Context.ParameterManagerPort.Owner.ArchitectureOwner != null)
										{
											var externalModelPathPrefix = "DEV#";
											var internalModelPathPrefix = "MDL#";

											// A path with neither prefix is stored unchanged as a
											// local parameter path.
											if ((!path.StartsWith(externalModelPathPrefix))
												&& (!path.StartsWith(internalModelPathPrefix)))
											{
												groupDescriptor.AddParameterDescriptor(parameterId, path);
											}
											else
											{
												var parameterManagerOwnerArchitectureOwnerId = Context.ParameterManagerPort.Owner.ArchitectureOwner.Id;
												var modelDescriptorId = Context.ModelDescriptor.Id;
												var internalModelId = internalModelPathPrefix + modelDescriptorId;
												// Example: owner "A" and model "M" give "MDL#M" and
												// "A|MDL#M"; a path "A|MDL#M|CFG#c|PRM#p" becomes "CFG#c|PRM#p" after
												// removal and the leading separator is dropped.
												var architectureModelId = parameterManagerOwnerArchitectureOwnerId + global::Tools.DotNetHelper.Constants.CharacterConstants._CHARACTER_VERTICAL_LINE + internalModelId;

												// A prefixed path that points into this same model,
												// with or without the architecture owner in front,
												// is made local. Any other prefixed path is kept
												// whole as a link.
												if (path.StartsWith(architectureModelId + global::Tools.DotNetHelper.Constants.CharacterConstants._CHARACTER_VERTICAL_LINE)
													|| path.StartsWith(internalModelId + global::Tools.DotNetHelper.Constants.CharacterConstants._CHARACTER_VERTICAL_LINE))
												{
													// Substring(1) drops the separator character that
													// follows the model id.
													path = path.Replace(architectureModelId, string.Empty).Replace(internalModelId, string.Empty).Substring(1);

													groupDescriptor.AddParameterDescriptor(parameterId, path);
												}
												else if (path.StartsWith(externalModelPathPrefix)
													|| path.StartsWith(internalModelPathPrefix))
												{
													groupDescriptor.AddLinkToParameter(parameterId, path);
												}
											}
										}
									}
								}
							}
							break;

						case SubGroupLoader._LOADER_NAME:
							{
								var subGroupId = subGroupLoader.ReadItemId(xmlReader);

								if (subGroupId != null)
								{
									var isNotEmptySubGroupId = !string.IsNullOrEmpty(subGroupId);

									if (isNotEmptySubGroupId)
									{
										// A sub-group already attached under this id is left as it
										// is. Otherwise the sub-group is taken from the model, so
										// it is attached only if the model already holds it.
										var subGroupDescriptor = groupDescriptor.GetSubgroupDescriptor(subGroupId) as GroupDescriptor;

										if (subGroupDescriptor == null)
										{
											subGroupDescriptor = Context.ModelDescriptor.GetGroupDescriptor(subGroupId) as GroupDescriptor;

											if (subGroupDescriptor != null)
											{
												groupDescriptor.AddSubGroupDescriptor(subGroupDescriptor);
											}
										}
									}
								}
							}

							break;
					}
				}

				read = xmlReader.Read();
			}
		}
		/// <summary>
		/// Returns false when the attribute is missing or cannot be parsed; bool.TryParse accepts
		/// "true" or "false" in any letter case.
		/// </summary>
		public virtual bool ReadIsPersistentFlag(XmlReader xmlReader)
		{
			lock (lockObject)
			{
				var isPersistent = false;

				var flag = ReadAttributeValue(_XML_GROUP_IS_PERSISTENT, xmlReader);

				bool.TryParse(flag, out isPersistent);

				return isPersistent;
			}
		}

		#endregion Methods

	} // class GroupBaseLoader {...
}
