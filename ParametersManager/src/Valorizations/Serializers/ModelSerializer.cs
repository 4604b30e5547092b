using System.Xml;

using CommonTools.IO;

namespace ParametersManager.Valorizations.Serializers
{
  /// <summary>
  /// Serializer specialized for the management of parameters manager components
  /// </summary>
  /// <remarks>
  /// Non stateless serializer  : may not be shared by several modules
  /// <br>File creation date : 2007/10/19</br>
  /// </remarks>
  internal sealed class ModelSerializer : Serializer
  {
    #region Constants

    /// <summary>
    /// Used as the case label when the parameters manager dispatches child nodes.
    /// </summary>
    public const string SERIALIZATOR_NAME = "Model";
    public const string XML_MODEL_ID_ATTRIBUTE_NAME = "modelId";
    public const string XML_MODEL_NODE_NAME = "ModelData";
    /// <summary>
    /// Save returns an element with this name instead of ModelData, carrying the model id and the
    /// compressed children as its text.
    /// </summary>
    public const string XML_ZIPPED_MODEL_NODE_NAME = "ZippedModelData";

    #endregion

    #region Attributes (private)

    private readonly ConfigurationSerializer configurationSerializer;
    private readonly GroupSerializer groupSerializer;

    #endregion

    #region Constructors

    /// <summary>
    /// Create an instance for parameter set serialization
    /// </summary>
    /// <param name="mySerializationContext">The serialization context of this object : shared by many instances in the serialization</param>
    /// <exception cref="System.Exception">When myXmlDocument or myParameterManagerPort is <code>null</code></exception>
    public ModelSerializer(ISerializationContext mySerializationContext) : base(SERIALIZATOR_NAME, mySerializationContext)
    {
      lock (lockObject)
      {
        SerializerXmlNodeName = XML_MODEL_NODE_NAME;
        ItemXmlAttributeName = XML_MODEL_ID_ATTRIBUTE_NAME;
        configurationSerializer = new ConfigurationSerializer(mySerializationContext);
        groupSerializer = new GroupSerializer(mySerializationContext);
        RegisterSerializator(configurationSerializer);
        RegisterSerializator(groupSerializer);
      }
    }

    #endregion

    #region Methods : saving datas

    /// <summary>
    /// Save a model to an xml element
    /// </summary>
    /// <param name="model">The model to save</param>
    /// <returns>The Xml element holding saved file, <value>null</value> if the parameter interface has not been saved</returns>
    public XmlElement Save(Model.IModel model)
    {
      lock (lockObject)
      {
        XmlElement savedModel = null;
        if (model != null)
        {
          if (model.IsPersistent)
          {
            // The expanded ModelData element is built first only so that its InnerXml can be
            // compressed below.
            savedModel = CreateXmlSerializerElement();

            // Model ID
            XmlAttribute modelId = CreateXmlAttribute(XML_MODEL_ID_ATTRIBUTE_NAME);
            modelId.Value = model.Id;
            savedModel.SetAttributeNode(modelId);

            // Save my children !
            XmlElement current;
            // Configurations
            System.Collections.Generic.IList<Configurations.IConfiguration> configurations = model.GetConfigurations();
            // Configurations are written before groups. Load dispatches each child by its node
            // name.
            int configsCount = configurations.Count;
            for (int i = 0; i < configsCount; i++)
            {
              Configurations.IConfiguration config = configurations[i];
              current = configurationSerializer.Save(config);
              if (current != null)
              {
                savedModel.AppendChild(current);
              }
            }
            // Groups
            System.Collections.Generic.IList<Groups.IGroup> groups = model.GetGroups();
            int groupsCount = groups.Count;
            for (int i = 0; i < groupsCount; i++)
            {
              Groups.IGroup group = groups[i];
              current = groupSerializer.Save(group);
              if (current != null)
              {
                savedModel.AppendChild(current);
              }
            }

            // Compress the content of the model
            string compressedData = FilesManager.Compress(savedModel.InnerXml);

            // Don't save the expanded data, only the compressed
            XmlElement zippedModelElement = CreateXmlElement(XML_ZIPPED_MODEL_NODE_NAME);
            zippedModelElement.SetAttribute(XML_MODEL_ID_ATTRIBUTE_NAME, model.Id);
            zippedModelElement.InnerText = compressedData;

            // From here on the caller receives the zipped element, and the expanded element is
            // dropped.
            savedModel = zippedModelElement;
          }
        }
        return savedModel;
      }
    }

    #endregion

    #region Methods : loading datas

    /// <summary>
    /// Load a model from saved datas
    /// </summary>
    /// <param name="model">The model to load with saved datas</param>
    /// <param name="xmlNode">Xml node containing the remoting datas to load</param>
    public void Load(Model.Model model, XmlNode xmlNode)
    {
      lock (lockObject)
      {
        if ((model != null) && (xmlNode != null))
        {
          // CanLoad accepts only a node named ModelData. A ZippedModelData node is not matched
          // here, so the parent loader skips it.
          bool canLoad = CanLoad(xmlNode);
          if (canLoad)
          {
            XmlNode current = xmlNode.FirstChild;
            for (; current != null; current = current.NextSibling)
            {
              Serializer serializer = FindMatchingRegisteredSerializer(current);
              if (serializer != null)
              {
                string serializerName_ = serializer.Name;
                switch (serializerName_)
                {
                  case ConfigurationSerializer._SERIALIZATOR_NAME:
                    {
                      string configId = configurationSerializer.ReadItemId(current);
                      // The configuration must already exist in the model under the saved id.
                      // Loading fills it and does not create it.
                      Configurations.Configuration toLoad = (Configurations.Configuration) model.GetConfiguration(configId);
												configurationSerializer.Load(toLoad, current);
                    }
                    break;
                  case GroupSerializer._SERIALIZATOR_NAME:
                    {
                      string groupId = groupSerializer.ReadItemId(current);
											Groups.Group toLoad = (Groups.Group) model.GetGroup(groupId);
											groupSerializer.Load(toLoad, current, model);
                    }
                    break;
                }// switch (serializerName)
              } // if ( matchingSerializer != null )
            }
          }
        }
      }
    }

    #endregion
  }
}
