using System;
using System.Xml;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;

namespace ParametersManager.Valorizations.Serializers
{
    /// <summary>
    /// Serializing class for configuration element.
    /// </summary>
    internal sealed class ConfigurationSerializer : Serializer
    {
        #region serializing name
        /// <summary>
        /// The serializing method name of the serializer.
        /// </summary>
        public const string _SERIALIZATOR_NAME = "Configuration";
        #endregion

        #region private members
        private readonly AttributeSerializer attributeSerializer = null;
        private readonly ParameterSerializer parameterSerializer = null;

        #region xml attribute names
        private const string _XML_CONFIGURATION_ID_ATTRIBUTE_NAME = "setId";
        #endregion

        #region xml node names
        private const string _XML_CONFIGURATION_NODE_NAME = "Config";
        #endregion
        #endregion

        /// <summary>
        /// Constructor of the configuration serializer class.
        /// </summary>
        public ConfigurationSerializer(ISerializationContext mySerializationContext)
            : base(_SERIALIZATOR_NAME, mySerializationContext)
        {
            lock (lockObject)
            {
                #region set the members of the base class
                // Definition of the node name to use for serialized elements of this serializer
                this.SerializerXmlNodeName = _XML_CONFIGURATION_NODE_NAME;

                // definition of the item xml attribute name
                ItemXmlAttributeName = _XML_CONFIGURATION_ID_ATTRIBUTE_NAME;
                #endregion

                #region create serializer class attributes
                attributeSerializer = new AttributeSerializer(mySerializationContext);
                parameterSerializer = new ParameterSerializer(mySerializationContext);
                #endregion

                #region register the static serializers
                // Registering both serializers lets Load send Att and Parameter child nodes to the
                // right reader.
                RegisterSerializator(attributeSerializer);
                RegisterSerializator(parameterSerializer);
                #endregion
            }
        }

        #region writing
        /// <summary>
        /// Methode permettant de sauvegerder la configuration spécifiées.
        /// </summary>
        /// <param name="configuration">La configuration a sauvegarder.</param>
        /// <returns>
        /// <br>Le noeud XML de la configuration.</br>
        /// <br>Null si la configuration est nulle ou n'est pas persistante.</br>
        /// </returns>
        public XmlElement Save(IConfiguration configuration)
        {
            lock (lockObject)
            {
                XmlElement serializedConfigurationNode = null;
                if (configuration != null)
                {
                    // A non-persistent configuration yields null, so the caller has to skip null
                    // results.
                    if (configuration.IsPersistent)
                    {
                        // Creation du noeud de sauvegarde pour le groupe de paramètres et son Id
                        serializedConfigurationNode = CreateXmlSerializerElement();

                        // Ajout de l'attribut  Id qui correspond a le Nom  du groupe dans l'arborescence du ParametersManager
                        XmlAttribute idAttributeNode = CreateXmlAttribute(_XML_CONFIGURATION_ID_ATTRIBUTE_NAME);
                        idAttributeNode.Value = configuration.Id;
                        serializedConfigurationNode.SetAttributeNode(idAttributeNode);

                        // Boucle d'enregistrement des valorisations d'attributs
                        System.Collections.Generic.Dictionary<string, IExtendedAttribute> attributes = configuration.GetAttributes();
                        if (attributes != null)
                        {
                            foreach (System.Collections.Generic.KeyValuePair<string, IExtendedAttribute> pair in attributes)
                            {
                                IExtendedAttribute currentAttribute = pair.Value;
                                // A key different from the attribute's own Id marks a linked
                                // attribute taken from another context; such attributes are not
                                // written, and only native ones are saved.
                                if (currentAttribute.Id != pair.Key) // Si ce n'est pas l'id natif de l'attribut cela signifie que l'on l'a pris des attributs du contexte à l'arrache. On ne le persist pas.
                                    continue;

                                XmlElement serializedAttributeNode = attributeSerializer.Save(currentAttribute);
                                if (serializedAttributeNode != null)
                                {
                                    serializedConfigurationNode.AppendChild(serializedAttributeNode);
                                }
                            }
                        }

                        // Boucle d'enregistrement des valorisations de parametres pour le groupe actif spécifié
                        System.Collections.Generic.IList<IParameter> parameters = configuration.GetParameters();
                        foreach (Parameters.IParameter parameter in parameters)
                        {
                            // Only the attributes listed in PersistentParameterAttributes are
                            // passed to the parameter serializer.
                            XmlElement serializedParameterNode = parameterSerializer.Save(parameter, configuration.PersistentParameterAttributes);
                            if (serializedParameterNode != null)
                            {
                                serializedConfigurationNode.AppendChild(serializedParameterNode);
                            }
                        }
                    }
                }
                return serializedConfigurationNode;
            }
        }
        #endregion

        #region reading
        /// <summary>
        /// Charge la valorisation spécifiée depuis le noeud XML spécifié.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="xmlNode">Le noeud XML à partir duquel il faut recontruire la valorisation.</param>
        public void Load(Configurations.Configuration configuration, XmlNode xmlNode)
        {
            lock (lockObject)
            {
                if (xmlNode != null)
                {
                    if (configuration != null)
                    {
                        // On ne peut charger l'élément que si le noeud est du bon type.
                        if (CanLoad(xmlNode))
                        {
                            #region récuperer les sous element
                            // On recupere les sous items.
                            Serializer fondSerializer = null;
                            string serializerNodeName, currentItemId;
                            XmlNode currentItemXmlNode = xmlNode.FirstChild;
                            while (currentItemXmlNode != null)
                            {
                                fondSerializer = FindMatchingRegisteredSerializer(currentItemXmlNode);
                                // Unrecognised child nodes are skipped, so unknown XML content is
                                // ignored on load.
                                if (fondSerializer != null)
                                {
                                    // Traiter en fonction du serializeur associé au fond de noeud que l'on a trouvé.
                                    serializerNodeName = fondSerializer.Name;
                                    switch (serializerNodeName)
                                    {
                                        case AttributeSerializer._SERIALIZATOR_NAME:
                                            {
                                                currentItemId = attributeSerializer.ReadItemId(currentItemXmlNode);
                                                // An id missing from the configuration gives null,
                                                // which AttributeSerializer.Load ignores; linked
                                                // attributes are found here too through
                                                // GetAttribute.
                                                Attributes.Attribute attribute = (Attributes.Attribute)configuration.GetAttribute(currentItemId);
                                                attributeSerializer.Load(attribute, currentItemXmlNode);
                                                break;
                                            }

                                        case "Parameter":
                                            {
                                                currentItemId = parameterSerializer.ReadItemId(currentItemXmlNode);
                                                // Parameters are only looked up, never created, so
                                                // one saved but no longer present is passed to Load
                                                // as null.
                                                Parameters.Parameter parameter = (Parameters.Parameter)configuration.GetParameter(currentItemId);
                                                parameterSerializer.Load(parameter, currentItemXmlNode);
                                                break;
                                            }
                                    }

                                }

                                currentItemXmlNode = currentItemXmlNode.NextSibling;
                            }
                            #endregion
                        }
                    }
                }
            }
        }
        #endregion
    }
}
