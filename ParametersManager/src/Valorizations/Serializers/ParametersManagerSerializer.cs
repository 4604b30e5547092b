using System.Xml;

namespace ParametersManager.Valorizations.Serializers
{
  /// <summary>
  /// Serializer specialized for the management of parameters manager components
  /// </summary>
  /// <remarks>
  /// Non stateless serializer  : may not be shared by several modules
  /// <br>File creation date : 2007/10/19</br>
  /// </remarks>
  internal sealed class ParametersManagerSerializer : Serializer
  {
    #region Constants

    public const string _PARAMETERS_MANAGER_XML_VERSION_ATTRIBUTE_NODE_NAME = "version";
    public const string _SERIALIZATOR_NAME = "ParametersManager";
    public const string _XML_PARAMETERS_MANAGER_XML_DATAS_NODE_NAME = "ParametersManagerData";

    #endregion

    #region Attributes (private)

    private readonly ModelSerializer modelSerializer = null;
    /// <summary>
    /// Written as the version attribute of the root element. Load does not read it.
    /// </summary>
    private readonly string serializerCurrentVersion = "1.0.0.0";

    #endregion

    #region Constructors

    /// <summary>
    /// Create an instance for parameter set serialization
    /// </summary>
    /// <param name="mySerializationContext">The serialization context of this object : shared by many instances in the serialization</param>
    /// <exception cref="System.Exception">When myXmlDocument or myParameterManagerPort is <code>null</code></exception>
    public ParametersManagerSerializer(ISerializationContext mySerializationContext) : base(_SERIALIZATOR_NAME, mySerializationContext)
    {
      // No ItemXmlAttributeName is set, so ReadItemId returns null for this serializer. The root
      // element carries no id.
      lock (lockObject)
      {
        SerializerXmlNodeName = _XML_PARAMETERS_MANAGER_XML_DATAS_NODE_NAME;
        modelSerializer = new ModelSerializer(mySerializationContext);
        RegisterSerializator(modelSerializer);
      }
    }

    #endregion

    #region Methods : saving datas

    /// <summary>
    /// Save the parameters manager to an xml element
    /// </summary>
    /// <returns>The Xml element holding saved file, <value>null</value> if the parameter interface has not been saved</returns>
    public XmlElement Save()
    {
      lock (lockObject)
      {
        // The root element is always returned, even when no model is saved, so the caller always
        // receives a container.
        XmlElement rootElement = CreateXmlSerializerElement();

        // The version of this section
        XmlAttribute eltVersion = CreateXmlAttribute(_PARAMETERS_MANAGER_XML_VERSION_ATTRIBUTE_NODE_NAME);
        eltVersion.Value = serializerCurrentVersion;
        rootElement.SetAttributeNode(eltVersion);

        // Save my model children
        XmlElement current;
        System.Collections.Generic.IList<Model.IModel> models = Context.ParameterManagerPort.GetModels();
        int childrenCount = models.Count;
        for (int i = 0; i < childrenCount; i++)
        {
          Model.IModel setModel = models[i];
          current = modelSerializer.Save(setModel);
          if (current != null)
          {
            // Models whose Save returns null, because they are null or not persistent, are left
            // out.
            rootElement.AppendChild(current);
          }
        }
        return rootElement;
      }
    }

    #endregion

    #region Methods : loading datas

    /// <summary>
    /// load parameters manager
    /// </summary>
    /// <param name="xmlNode">Xml node containing the remoting datas to load</param>
    public void Load(XmlNode xmlNode)
    {
      lock (lockObject)
      {
        if (xmlNode != null)
        {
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
                  case ModelSerializer.SERIALIZATOR_NAME:
                    {
                      string modelId = modelSerializer.ReadItemId(current);
                      // The model must already be known to the parameters manager under the saved
                      // id. Loading fills an existing model.
                      Model.Model model = (Model.Model) Context.ParameterManagerPort.GetModel(modelId);
											modelSerializer.Load(model, current);
                    }
                    break;
                }// switch (serializerName)
              }
            }
          }
        }
      }
    }

    #endregion
  }
}
