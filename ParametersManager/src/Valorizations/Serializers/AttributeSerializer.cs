using System;
using System.Collections.Generic;
using System.Xml;

using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizations.Serializers
{
    /// <summary>
    /// Serializing class for attribute elements.
    /// </summary>
    internal sealed class AttributeSerializer : Serializer
    {
        #region serializing name
        /// <summary>
        /// The serializing method name of the serializer.
        /// </summary>
        public const string _SERIALIZATOR_NAME = "Attribute";
        #endregion

        #region private members
        /// <summary>
        /// Created and registered in the constructor so that Load can find Property child nodes
        /// through FindMatchingRegisteredSerializer.
        /// </summary>
        private readonly PropertySerializer propertySerializer = null;

        #region xml attribute names
        private const string _XML_ATTRIBUTE_ID_ATTRIBUTE_NAME = "valueId";
        #endregion

        #region xml node names
        private const string _XML_ATTRIBUTE_NODE_NAME = "Att";
        #endregion

        #region xml attribute names
        private const string _XML_ATTRIBUTE_VALUE_ATTRIBUTE_NAME = "value";
        #endregion
        #endregion

        /// <summary>
        /// Constructor of the Attribute serializer class.
        /// </summary>
        public AttributeSerializer(ISerializationContext mySerializationContext)
            : base(_SERIALIZATOR_NAME, mySerializationContext)
        {
            // Node and id attribute names must be set before any registration, because matching
            // child nodes depends on them.
            lock (lockObject)
            {
                #region set the members of the base class
                // Definition of the node name to use for serialized elements of this serializer
                this.SerializerXmlNodeName = _XML_ATTRIBUTE_NODE_NAME;

                // definition of the item xml attribute name
                ItemXmlAttributeName = _XML_ATTRIBUTE_ID_ATTRIBUTE_NAME;
                #endregion

                #region create serializer class attributes
                propertySerializer = new PropertySerializer(mySerializationContext);
                #endregion

                #region register the static serializers
                RegisterSerializator(propertySerializer);
                #endregion
            }
        }

        #region writing
        /// <summary>
        /// Crée le noeud XML contenant les propriétés de l'attribut spécifié.
        /// </summary>
        /// <param name="attribute">l'attribut a sérialiser</param>
        public XmlElement Save(IExtendedAttribute attribute)
        {
            // Returns null for a null attribute. Otherwise it writes an Att node with the id under
            // valueId, the string value under value, and one child node per property that
            // serializes to a non-null node.
            lock (lockObject)
            {
                XmlElement serializedAttributeNode = null;
                if (attribute != null)
                {
                    serializedAttributeNode = CreateXmlSerializerElement();

                    // Add the valorization ID as Id.
                    XmlAttribute idAttributeNode = CreateXmlAttribute(_XML_ATTRIBUTE_ID_ATTRIBUTE_NAME);
                    idAttributeNode.Value = attribute.Id;
                    serializedAttributeNode.SetAttributeNode(idAttributeNode);

                    // Add the current attribute value
                    XmlAttribute attributeValueNode = CreateXmlAttribute(_XML_ATTRIBUTE_VALUE_ATTRIBUTE_NAME);
                    attributeValueNode.Value = attribute.AsString();
                    serializedAttributeNode.SetAttributeNode(attributeValueNode);

                    // Creation of the serialized elemnt of the current attribute
                    XmlElement serializedPropertyNode = null;
                    Attributes.IAttribute currentProperty = null;
                    IList<Attributes.IAttribute> properties = attribute.GetProperties();
                    int propertiesCnt = properties.Count;
                    for (int currentPropertyItemIndex = 0; currentPropertyItemIndex < propertiesCnt; currentPropertyItemIndex++)
                    {
                        currentProperty = properties[currentPropertyItemIndex];
                        serializedPropertyNode = propertySerializer.Save(currentProperty);
                        if (serializedPropertyNode != null)
                        {
                            serializedAttributeNode.AppendChild(serializedPropertyNode);
                        }
                    }

                }

                return serializedAttributeNode;
            }
        }

        /// <summary>
        /// Crée le noeud XML contenant les propriétés de l'attribut spécifié, sous l'id spécifié.
        /// </summary>
        /// <param name="attribute">l'attribut a sérialiser</param>
        /// <param name="attributeId">l'id a enregistrer pour l'attribut</param>
        public XmlElement Save(IExtendedAttribute attribute, string attributeId)
        {
            // Same as Save(attribute) except that attributeId replaces attribute.Id, so a linked
            // attribute can be written under its local id.
            lock (lockObject)
            {
                XmlElement serializedAttributeNode = null;
                if (attribute != null)
                {
                    serializedAttributeNode = CreateXmlSerializerElement();

                    // Add the valorization ID as Id.
                    XmlAttribute idAttributeNode = CreateXmlAttribute(_XML_ATTRIBUTE_ID_ATTRIBUTE_NAME);
                    idAttributeNode.Value = attributeId;
                    serializedAttributeNode.SetAttributeNode(idAttributeNode);

                    // Add the current attribute value
                    XmlAttribute attributeValueNode = CreateXmlAttribute(_XML_ATTRIBUTE_VALUE_ATTRIBUTE_NAME);
                    attributeValueNode.Value = attribute.AsString();
                    serializedAttributeNode.SetAttributeNode(attributeValueNode);

                    // Creation of the serialized elemnt of the current attribute
                    XmlElement serializedPropertyNode = null;
                    Attributes.IAttribute currentProperty = null;
                    IList<Attributes.IAttribute> properties = attribute.GetProperties();
                    int propertiesCnt = properties.Count;
                    for (int currentPropertyItemIndex = 0; currentPropertyItemIndex < propertiesCnt; currentPropertyItemIndex++)
                    {
                        currentProperty = properties[currentPropertyItemIndex];
                        serializedPropertyNode = propertySerializer.Save(currentProperty);
                        if (serializedPropertyNode != null)
                        {
                            serializedAttributeNode.AppendChild(serializedPropertyNode);
                        }
                    }

                }

                return serializedAttributeNode;
            }
        }
        #endregion

        #region reading
        /// <summary>
        /// Charge les infos de persistence de l'attribut spécifié depuis le node spécifié.
        /// </summary>
        /// <param name="attribute">L'attribut à mettre à jour.</param>
        /// <param name="xmlNode">Le node à partir duquel charger les infos.</param>
        public void Load(Attributes.Attribute attribute, XmlNode xmlNode)
        {
            // Null node or attribute, or a node this serializer cannot load, leaves the attribute
            // unchanged.
            lock (lockObject)
            {
                if (xmlNode != null)
                {
                    if (attribute != null)
                    {
                        // On peut charger l'élément.
                        if (CanLoad(xmlNode))
                        {
                            string attributeValue = Serializer._ReadAttributeValue(_XML_ATTRIBUTE_VALUE_ATTRIBUTE_NAME, xmlNode);
                            // The value is applied before the child properties are read.
                            attribute.ChangeFromString(null, attributeValue);

                            // On recupere les sous items.
                            Serializer fondSerializer = null;
                            string serializerNodeName, currentItemId;
                            XmlNode currentItemXmlNode = xmlNode.FirstChild;
                            while (currentItemXmlNode != null)
                            {
                                #region ne traiter que les noeuds fils qui sont de bon type
                                // Child nodes that match no registered serializer are skipped
                                // without error.
                                fondSerializer = FindMatchingRegisteredSerializer(currentItemXmlNode);
                                if (fondSerializer == null) // Il ne s'agit pas du bon type de serializeur
                                {
                                    currentItemXmlNode = currentItemXmlNode.NextSibling;
                                    continue;
                                }
                                #endregion

                                #region traiter en fonction du type de noeud trouvé
                                serializerNodeName = fondSerializer.Name;
                                switch (serializerNodeName)
                                {
                                    case "Property":
                                        {
                                            currentItemId = propertySerializer.ReadItemId(currentItemXmlNode);
                                            // The property may be missing, in which case null goes
                                            // to propertySerializer.Load; unlike parameters, it
                                            // cannot be recreated here. The cast throws if the
                                            // property is not an Attributes.Attribute.
                                            Attributes.Attribute valorization = (Attributes.Attribute)attribute.GetProperty(currentItemId);
                                            // Peut etre nul... Dans ce cas on ytoff si besoin, mais on ne peut pas le recréer comme pour un parametre ou groupe.
                                            propertySerializer.Load(valorization, currentItemXmlNode);
                                            break;
                                        }
                                }
                                #endregion

                                currentItemXmlNode = currentItemXmlNode.NextSibling;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
