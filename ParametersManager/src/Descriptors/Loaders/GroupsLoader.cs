/*
 * Walks a Groups element and passes each group or template group child to its own loader, then
 * registers the result on the model. If the model already has a descriptor with the same id, that
 * descriptor is filled in place and not added again. Otherwise LoadConfiguration creates a new
 * descriptor, which is added once its subtree has been read. Both child loaders share the loading
 * context given to the constructor.
 */
using System.Xml;

using ParametersManager.Descriptors.Groups;

namespace ParametersManager.Descriptors.Loaders
{
	internal sealed class GroupsLoader : Loader
	{
		#region Constants

		public const string _LOADER_NAME = "Groups";

		private const string _XML_GROUPS_NODE_NAME = "Groups";

		#endregion Constants

		#region Attributes

		private readonly GroupLoader groupLoader = null;

		private readonly TemplateGroupLoader templateGroupLoader = null;

		#endregion Attributes

		public GroupsLoader(ILoadingContext myLoadingContext)
			: base(_LOADER_NAME, myLoadingContext)
		{
			lock (lockObject)
			{
				LoaderXmlNodeName = _XML_GROUPS_NODE_NAME;

				groupLoader = new GroupLoader(myLoadingContext);
				templateGroupLoader = new TemplateGroupLoader(myLoadingContext);

				RegisterLoader(groupLoader);
				RegisterLoader(templateGroupLoader);
			}
		}

		#region Methods

		public void LoadGroups(XmlReader xmlReader)
		{
			lock (lockObject)
			{
				if (xmlReader != null)
				{
					var loadable = CanLoad(xmlReader);

					if (loadable)
					{
						LoadGroupsDatas(xmlReader);
					}
				}
			}
		}

		private void LoadGroupsDatas(XmlReader xmlReader)
		{
			var read = xmlReader.Read();

			while (read)
			{
				var loader = FindMatchingRegisteredLoader(xmlReader);

				if (loader != null)
				{
					// Stays true only when the model has no descriptor for this id yet, and then
					// decides whether the loaded result is added to the model.
					var isNotEmptyGroupId = true;

					var loaderName = loader.Name;

					switch (loaderName)
					{
						case GroupLoader._LOADER_NAME:
						case TemplateGroupLoader._LOADER_NAME:
							// Template groups are looked up in and added to the model's template
							// collection instead of the regular one.
							var isTemplate = loaderName.Equals(TemplateGroupLoader._LOADER_NAME);

							var groupId = loader.ReadItemId(xmlReader);

							if (groupId != null)
							{
								var isGroupIdEmpty = string.IsNullOrEmpty(groupId);

								if (!isGroupIdEmpty)
								{
									GroupDescriptor groupDescriptor = null;

									if (!isTemplate)
									{
										groupDescriptor = Context.ModelDescriptor.GetGroupDescriptor(groupId) as GroupDescriptor;
									}
									else
									{
										groupDescriptor = Context.ModelDescriptor.GetTemplateGroupDescriptor(groupId);
									}

									if (groupDescriptor != null)
									{
										isNotEmptyGroupId = false;
									}

									// The subtree reader limits the group loader to this element.
									// Closing it moves the outer reader to the element's end, so
									// the trailing Read continues with the next sibling.
									var subXmlReader = xmlReader.ReadSubtree();

									read = subXmlReader.Read();

									if (read)
									{
										if (!isTemplate)
										{
											groupDescriptor = groupLoader.LoadConfiguration(groupDescriptor, subXmlReader);
										}
										else
										{
											groupDescriptor = templateGroupLoader.LoadConfiguration(groupDescriptor, subXmlReader);
										}
									}

									subXmlReader.Close();

									if (isNotEmptyGroupId)
									{
										if (!isTemplate)
										{
											Context.ModelDescriptor.AddGroupDescriptor(groupDescriptor);
										}
										else
										{
											Context.ModelDescriptor.AddTemplateGroupDescriptor(groupDescriptor);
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

		#endregion Methods

	} // class GroupsLoader : Loader 
}
