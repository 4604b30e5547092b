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
  internal sealed class PropertySerializer : Serializer
  {
    #region Constants

    public const string _SERIALIZATOR_NAME = "Property";

    #endregion

    #region Constants (private)

    /// <summary>
    /// The attribute id and its string value are stored as two XML attributes on one Prop element.
    /// </summary>
    private const string _XML_PROPERTY_ID_ATTRIBUTE_NAME = "valueId";
    private const string _XML_PROPERTY_NODE_NAME = "Prop";
    private const string _XML_PROPERTY_VALUE_ATTRIBUTE_NAME = "value";

    #endregion

    /// <summary>
    /// Create an instance for parameter serialization
    /// </summary>
    /// <param name="mySerializationContext">The serialization context of this object: shared by many instances in the serialization</param>
    /// <exception cref="System.Exception">When myXmlDocument or myParameterManagerPort is <code>null</code></exception>
    public PropertySerializer(ISerializationContext mySerializationContext) : base(_SERIALIZATOR_NAME, mySerializationContext)
    {
      lock (lockObject)
      {
        SerializerXmlNodeName = _XML_PROPERTY_NODE_NAME;
        ItemXmlAttributeName = _XML_PROPERTY_ID_ATTRIBUTE_NAME;
      }
    }

    /// <summary>
    /// Save an attribute to an Xml element
    /// </summary>
    /// <param name="property">The attribute to save</param>
    /// <returns>The Xml element holding saved file, <value>null</value> if the parameter has not been saved</returns>
    public XmlElement Save(IAttribute property)
    {
      lock (lockObject)
      {
        XmlElement propToSave = null;
        if (property != null)
        {
          // Every non-null property is written. Unlike groups and parameters, no persistence check
          // is made.
          propToSave = CreateXmlSerializerElement();

          // the name of this attribute
          XmlAttribute eltId = CreateXmlAttribute(_XML_PROPERTY_ID_ATTRIBUTE_NAME);
          eltId.Value = property.Id;
          propToSave.SetAttributeNode(eltId);

          // the associated value of this attribute
          XmlAttribute savedValue = CreateXmlAttribute(_XML_PROPERTY_VALUE_ATTRIBUTE_NAME);
          savedValue.Value = property.AsString();
          propToSave.SetAttributeNode(savedValue);
        }
        return propToSave;
      }
    }

    /// <summary>
    /// Load a property from saved datas
    /// </summary>
    /// <param name="property">The property to load with saved datas</param>
    /// <param name="xmlNode">Xml node containing the remoting datas to load</param>
    public void Load(Attribute property, XmlNode xmlNode)
    {
      lock (lockObject)
      {
        if ((xmlNode != null) && (property != null))
        {
          bool doLoad = CanLoad(xmlNode);
          if (doLoad)
          {
            // When the value attribute is missing, null is passed to ChangeFromString.
            string propValue = _ReadAttributeValue(_XML_PROPERTY_VALUE_ATTRIBUTE_NAME, xmlNode);
            property.ChangeFromString(null, propValue);
          }
        }
      }
    }
  }
}
