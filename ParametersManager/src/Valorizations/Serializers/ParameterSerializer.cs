using System.Xml;

using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizations.Serializers
{
  /// <summary>
  /// Serializer specialized for the management of parameter objects
  /// </summary>
  /// <remarks>
  /// Stateless serializer : may be shared by several modules
  /// <br>File creation date : 2007/01/17</br>
  /// </remarks>
  internal sealed class ParameterSerializer : Serializer
  {
    #region Constants

    /// <summary>
    /// Matched against the serializer Name when a parent loader dispatches nodes.
    /// </summary>
    public const string _SERIALIZATOR_NAME = "Parameter";

    #endregion

    #region Constants (private)

    private const string _XML_PARAMETER_ID_ATTRIBUTE_NAME = "setId";
    private const string _XML_PARAMETER_NODE_NAME = "Par";

    #endregion

    #region Attributes (private)

    private readonly AttributeSerializer attributeSerializer;

    #endregion

    #region Constructors

    /// <summary>
    /// Create an instance for parameter serialization
    /// </summary>
    /// <param name="mySerializationContext">The serialization context of this object : shared by many instances in the serialization</param>
    /// <exception cref="System.Exception">When myXmlDocument or myParameterManagerPort is <code>null</code></exception>
    public ParameterSerializer(ISerializationContext mySerializationContext) : base(_SERIALIZATOR_NAME, mySerializationContext)
    {
      lock (lockObject)
      {
        SerializerXmlNodeName = _XML_PARAMETER_NODE_NAME;
        ItemXmlAttributeName = _XML_PARAMETER_ID_ATTRIBUTE_NAME;
        attributeSerializer = new AttributeSerializer(mySerializationContext);
        RegisterSerializator(attributeSerializer);
      }
    }

    #endregion

    #region Methods : saving datas

    /// <summary>
    /// Save a parameter to an xml element
    /// </summary>
    /// <param name="parameter">The parameter to save</param>
		/// <param name="persistentAttributes">Persistent parameter ids</param>
		/// <returns>The Xml element holding saved file, <value>null</value> if the parameter interface has not been saved</returns>
    public XmlElement Save(Parameters.IParameter parameter, string[] persistentAttributes)
    {
      lock (lockObject)
			{
				if (parameter != null)
				{
					System.Diagnostics.Debug.WriteLine("ZEKA parameter in Save param= " + parameter.Id + " Persisted " + parameter.Persisted.ToString() + " isModifiedFromDefault " + parameter.IsModifiedFromDefault.ToString());
				}
        XmlElement paramToSave = null;
        // A parameter is written only when it is persisted and differs from its default. Otherwise
        // the method returns null and the parameter is left out.
        if ((parameter != null) && parameter.Persisted && parameter.IsModifiedFromDefault)
        {
   		 System.Diagnostics.Debug.WriteLine("ZEKA parameter in Save " + parameter.Id );
          paramToSave = CreateXmlSerializerElement();

          XmlAttribute eltId = CreateXmlAttribute(_XML_PARAMETER_ID_ATTRIBUTE_NAME);
          eltId.Value = parameter.Id;
          paramToSave.SetAttributeNode(eltId);

          // Save all the child nodes
          if (persistentAttributes == null)
          {
            System.Collections.Generic.Dictionary<string, IExtendedAttribute> attributes = parameter.GetAttributes();
            if (attributes != null)
            {
              foreach (System.Collections.Generic.KeyValuePair<string, IExtendedAttribute> attr in attributes)
              {
                IExtendedAttribute setAttr = attr.Value;
                if (setAttr.Id != attr.Key)
                {
                  continue;
                }
                XmlElement savedAttribute = attributeSerializer.Save(setAttr);
                if (savedAttribute != null)
                {
                  paramToSave.AppendChild(savedAttribute);
                }
              }
            }
          }
          else
          {
            // otherwise only the persistent attributes
            foreach (string attrId in persistentAttributes)
            {
              IExtendedAttribute setAttr = parameter.GetAttribute(attrId);
              if (setAttr != null)
              {
                XmlElement savedAttribute;
                // The attribute was found under a key other than its own Id, so it is saved under
                // the requested key. Loading can then look it up by that same key.
                if (attrId != setAttr.Id)
                {
                  savedAttribute = attributeSerializer.Save(setAttr, attrId);
                }
                else
                {
                  savedAttribute = attributeSerializer.Save(setAttr);
                }
                if (savedAttribute != null)
                {
                  paramToSave.AppendChild(savedAttribute);
                }
              }
            }
          }
        }
        return paramToSave;
      }
    }

    #endregion

    #region Methods : loading datas

    /// <summary>
    /// Load a parameter from saved datas
    /// </summary>
    /// <param name="parameter">The parameter to load with saved datas</param>
    /// <param name="xmlNode">Xml node containing the remoting datas to load</param>
    public void Load(Parameters.Parameter parameter, XmlNode xmlNode)
    {
      lock (lockObject)
      {
        if ((xmlNode != null) && (parameter != null))
        {
          bool doLoad = CanLoad(xmlNode);
          if (doLoad)
          {
            XmlNode current = xmlNode.FirstChild;
            for (; current != null; current = current.NextSibling)
            {
              Serializer registeredSerializer = FindMatchingRegisteredSerializer(current);
              if (registeredSerializer != null)
              {
                string serializerName_ = registeredSerializer.Name;
                switch (serializerName_)
                {
                  case AttributeSerializer._SERIALIZATOR_NAME:
                    {
                      string attrId = attributeSerializer.ReadItemId(current);
                      // The attribute must already exist on the parameter. Its saved value is
                      // applied to it, and no attribute is created.
                      Attribute setAttr = (Attribute)parameter.GetAttribute(attrId);
                      attributeSerializer.Load(setAttr, current);
                    }
                    break;
                }
              }
            }
          }
        }
      }
    }

    #endregion
  }
}
