/*
 * Reads the root model element: once CanLoad accepts the current node, its id and two boolean
 * flags are read from that node, a ModelDescriptor is built with the built-in data types if the
 * caller passed none, and that descriptor is placed in the shared loading context. LoadModelDatas
 * then reads forward and hands each recognised section element to its sub-loader through a subtree
 * reader. Because every sub-loader was created with the same context, they all resolve ids against
 * this model while it is set. The context model is cleared once reading ends, whether the
 * descriptor was created here or passed in.
 */
using System.Xml;

using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Loaders.File;
using ParametersManager.Descriptors.Model;

namespace ParametersManager.Descriptors.Loaders
{
	/// <summary>
	/// Root loader: builds the model descriptor and dispatches each top-level section to its
	/// loader.
	/// </summary>
	internal sealed class ModelLoader : Loader
	{
		#region Constants

		/// <summary>
		/// Returned by Name, so a loader that registers this one can switch on it, as
		/// LoadModelDatas does with the sub-loaders' constants.
		/// </summary>
		public const string _LOADER_NAME = "Model";

		private const string _XML_MODEL_ID_ATTRIBUTE_NAME = "id";

		private const string _XML_MODEL_IS_PERSISTENT = "isPersistent";

		/// <summary>
		/// Parsed with bool.TryParse, so "true" or "True" sets the flag; a missing attribute or any
		/// other text leaves it false.
		/// </summary>
		private const string _XML_MODEL_RELEASE_DESCRIPTORS = "releaseDescriptors";

		/// <summary>
		/// CanLoad compares this to the element name with an exact, case-sensitive match.
		/// </summary>
		private const string _XML_MODEL_NODE_NAME = "Model";

		#endregion Constants

		#region Attributes

		/// <summary>
		/// The sub-loaders are kept as typed fields because FindMatchingRegisteredLoader only
		/// returns a base Loader, and each section needs its own Load method.
		/// </summary>
		private readonly AttributesLoader attributesLoader = null;

		private readonly ConfigurationsLoader configurationsLoader = null;

		private readonly DataTypesLoader dataTypesLoader = null;

		private readonly GroupsLoader groupsLoader = null;

		private readonly ParametersLoader parametersLoader = null;

		private readonly PropertiesLoader propertiesLoader = null;

		private readonly FilesLoader filesLoader = null;

		#endregion Attributes

		public ModelLoader(ILoadingContext myLoadingContext)
			: base(_LOADER_NAME, myLoadingContext)
		{
			lock (lockObject)
			{
				// Without a node name, CanLoad never matches and LoadModel returns its argument
				// untouched.
				LoaderXmlNodeName = _XML_MODEL_NODE_NAME;
				ItemXmlAttributeName = _XML_MODEL_ID_ATTRIBUTE_NAME;
				// Allows the model to be recognised when the reader is still on the XML
				// declaration.
				HandleXmlDeclarationType = true;

				dataTypesLoader = new DataTypesLoader(Context);
				propertiesLoader = new PropertiesLoader(Context);
				attributesLoader = new AttributesLoader(Context);
				parametersLoader = new ParametersLoader(Context);
				configurationsLoader = new ConfigurationsLoader(Context);
				groupsLoader = new GroupsLoader(Context);
				filesLoader = new FilesLoader(Context);

				// RegisterLoader skips duplicates, and FindMatchingRegisteredLoader returns the
				// first match in this order, so this order decides the winner if two loaders share
				// a node name.
				RegisterLoader(dataTypesLoader);
				RegisterLoader(propertiesLoader);
				RegisterLoader(attributesLoader);
				RegisterLoader(parametersLoader);
				RegisterLoader(configurationsLoader);
				RegisterLoader(groupsLoader);
				RegisterLoader(filesLoader);
			}
		}

		#region Methods

		/// <summary>
		/// Returns the passed descriptor when one is given, otherwise a new one; returns null when
		/// the reader is null, the node does not match, or the id is missing or empty and no
		/// descriptor was passed.
		/// </summary>
		public ModelDescriptor LoadModel(ModelDescriptor modelDescriptor, XmlReader xmlReader)
		{
			lock (lockObject)
			{
				if (xmlReader != null)
				{
					var modelLoadable = CanLoad(xmlReader);

					if (modelLoadable)
					{
						// Flags are read from the current node before any child read moves the
						// reader.
						var modelId = ReadItemId(xmlReader);

						var isPersistent = ReadIsPersistentFlag(xmlReader);

						var releaseDescriptors = ReadreleaseDescriptorsFlag(xmlReader);

						// Built-in data types are added only when the model is created here, not
						// when an existing one is passed in.
						if (modelDescriptor == null)
						{
							// A null id and an empty id both skip creation, so nothing is loaded
							// and null is returned.
							if (modelId != null)
							{
								var isNotEmptyModelId = !string.IsNullOrEmpty(modelId);

								if (isNotEmptyModelId)
								{
									modelDescriptor = new ModelDescriptor(modelId, isPersistent, releaseDescriptors);

									// Every type added below is created here through this manager;
									// a missing factory throws out of LoadModel before the context
									// is set.
									var dataTypeFactories = Context.DataTypeFactoriesManager;

									// Scalar types use the factory registered under their own
									// name; each name must have a factory or the indexer fails.
									AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, Int16TypeConstants._Name);
									AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, Int32TypeConstants._Name);
									AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, UInt16TypeConstants._Name);
									AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, UInt32TypeConstants._Name);
									AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, DoubleTypeConstants._Name);
									AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, StringTypeConstants._Name);
									AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, BooleanTypeConstants._Name);
									AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, PairDoubleTypeConstants._Name);

									// List and circular queue types come from a shared factory
									// that builds the type from the given name.
									AddListDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, ListOfInt16TypeConstants._ListTypeId);
									AddListDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, ListOfInt32TypeConstants._ListTypeId);
									AddListDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, ListOfUInt16TypeConstants._ListTypeId);
									AddListDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, ListOfUInt32TypeConstants._ListTypeId);
									AddListDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, ListOfStringsTypeConstants._ListTypeId);

									AddCircularQueueDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, CircularQueueOfDoubleTypeConstants._CircularQueueTypeId);
									AddCircularQueueDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, CircularQueueOfPairDoubleTypeConstants._CircularQueueTypeId);
								}
							}
						}

						// A passed-in descriptor reaches this point even when the node has no id.
						if (modelDescriptor != null)
						{
							// Sections resolve ids through the context model, so it must be set
							// before children are read.
							Context.ModelDescriptor = modelDescriptor;

							LoadModelDatas(xmlReader);

							// This line runs only if LoadModelDatas returns normally; an exception
							// inside a section leaves the model in the context.
							Context.ModelDescriptor = null;
						}
					}
				}

				return modelDescriptor;
			}
		}

		/// <summary>
		/// Same parsing rules as ReadIsPersistentFlag. ReadAttributeValue returns null when the
		/// node does not match, so the result is then false.
		/// </summary>
		private bool ReadreleaseDescriptorsFlag(XmlReader xmlReader)
		{
			lock (lockObject)
			{
				var releaseDescriptors = false;

				var flag = ReadAttributeValue(_XML_MODEL_RELEASE_DESCRIPTORS, xmlReader);

				bool.TryParse(flag, out releaseDescriptors);

				return releaseDescriptors;
			}
		}

		private void AddDataTypeToModelDescriptor(ModelDescriptor modelDescriptor, DataTypeFactoriesManager dataTypeFactories, string dataType)
		{
			// For example, Int32TypeConstants._Name selects the factory registered under that
			// name, and the same name is passed on to InstantiateDataType.
			modelDescriptor.AddDataType(dataTypeFactories[dataType].InstantiateDataType(dataType));
		}

		private void AddListDataTypeToModelDescriptor(ModelDescriptor modelDescriptor, DataTypeFactoriesManager dataTypeFactories, string dataType)
		{
			// For example, ListOfInt32TypeConstants._ListTypeId goes to the single list factory,
			// which builds a type for that id.
			modelDescriptor.AddDataType(dataTypeFactories[ListTypeFactoryConstants._ListType].InstantiateDataType(dataType));
		}

		private void AddCircularQueueDataTypeToModelDescriptor(ModelDescriptor modelDescriptor, DataTypeFactoriesManager dataTypeFactories, string dataType)
		{
			modelDescriptor.AddDataType(dataTypeFactories[CircularQueueTypeFactoryConstants._CircularQueueType].InstantiateDataType(dataType));
		}

		/// <summary>
		/// Sections are loaded in document order; an attribute or group referencing a type,
		/// attribute or group must appear after the section that defines it.
		/// </summary>
		private void LoadModelDatas(XmlReader xmlReader)
		{
			// The first Read moves past the model element. The loop then runs until the reader
			// ends, so the caller should pass a reader limited to the model's subtree.
			var read = xmlReader.Read();

			while (read)
			{
				// Text, comments, end tags and unknown elements give null here and are stepped
				// over by the Read at the end of the loop.
				var loader = FindMatchingRegisteredLoader(xmlReader);

				if (loader != null)
				{
					var loaderName = loader.Name;

					switch (loaderName)
					{
						case DataTypesLoader._LOADER_NAME:
							{
								// Reading the subtree once places it on the section element
								// itself. Closing it moves the outer reader to the section's end
								// tag, so the section's children are never seen by this loop.
								var subXmlReader = xmlReader.ReadSubtree();

								// This value only decides whether the section loader is called;
								// the Read at the end of the loop always overwrites it before the
								// loop test.
								read = subXmlReader.Read();

								if (read)
								{
									dataTypesLoader.LoadDataTypes(subXmlReader);
								}

								subXmlReader.Close();
							}
							break;

						case PropertiesLoader._LOADER_NAME:
							{
								var subXmlReader = xmlReader.ReadSubtree();

								read = subXmlReader.Read();

								if (read)
								{
									propertiesLoader.LoadProperties(subXmlReader);
								}

								subXmlReader.Close();
							}
							break;

						case AttributesLoader._LOADER_NAME:
							{
								var subXmlReader = xmlReader.ReadSubtree();

								read = subXmlReader.Read();

								if (read)
								{
									attributesLoader.LoadAttributes(subXmlReader);
								}

								subXmlReader.Close();
							}
							break;

						case ParametersLoader._LOADER_NAME:
							{
								var subXmlReader = xmlReader.ReadSubtree();

								read = subXmlReader.Read();

								if (read)
								{
									parametersLoader.LoadParameters(subXmlReader);
								}

								subXmlReader.Close();
							}
							break;

						case ConfigurationsLoader._LOADER_NAME:
							{
								var subXmlReader = xmlReader.ReadSubtree();

								read = subXmlReader.Read();

								if (read)
								{
									configurationsLoader.LoadConfigurations(subXmlReader);
								}

								subXmlReader.Close();
							}
							break;

						case GroupsLoader._LOADER_NAME:
							{
								var subXmlReader = xmlReader.ReadSubtree();

								read = subXmlReader.Read();

								if (read)
								{
									groupsLoader.LoadGroups(subXmlReader);
								}

								subXmlReader.Close();
							}
							break;

						case FilesLoader._LOADER_NAME:
							{
								var subXmlReader = xmlReader.ReadSubtree();

								read = subXmlReader.Read();

								// Unlike the other sections, the files loader is called even when
								// the subtree read fails; the assertion only applies to debug
								// builds.
								System.Diagnostics.Debug.Assert(read);

								// If the subtree read returned false, LoadFiles receives a reader
								// that was never positioned on the section element.
								filesLoader.LoadFiles(subXmlReader);

								subXmlReader.Close();
							}
							break;
					}
				}

				read = xmlReader.Read();
			}
		}

		/// <summary>
		/// Public, unlike the releaseDescriptors reader. Like ReadItemId, it must be called while
		/// the reader is still on the model element, otherwise it returns false.
		/// </summary>
		public bool ReadIsPersistentFlag(XmlReader xmlReader)
		{
			lock (lockObject)
			{
				var isPersistent = false;

				var flag = ReadAttributeValue(_XML_MODEL_IS_PERSISTENT, xmlReader);

				bool.TryParse(flag, out isPersistent);

				return isPersistent;
			}
		}
		#endregion Methods

	} // class ModelLoader {...
}
