using System;
using System.Xml;

using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Fichier de gestion d'une propriété.
    /// </summary>
    internal sealed class PropertyLoader : Loader
    {
        /// <summary>
        /// Identifiant du loader
        /// </summary>
        public const String _LOADER_NAME = "Property";

        // xml specific fields
        /// <summary>
        /// Attribut du noeud XML définissant l'identifiant du type de donnée [paramètre optionnel].
        /// </summary>
        private const String _XML_PROPERTY_DATA_TYPE_ID_ATTRIBUTE_NAME = "dataTypeId";
        /// <summary>
        /// Attribut du noeud XML définissant la valeur par défaut de la propriété [paramètre optionnel].
        /// </summary>
        private const String _XML_PROPERTY_DEFAULT_VALUE_ATTRIBUTE_NAME = "defaultValue";
        /// <summary>
        /// Attribut du noeud XML définissant la propriété en tant que propriété technique [paramètre optionnel].
        /// </summary>
        private const String _XML_PROPERTY_NO_LOAD_ATTRIBUTE_NAME = "notLoaded";
        /// <summary>
        /// Attribut du noeud XML définissant si la propriété requiert un controle de la plage [paramètre optionnel].
        /// </summary>
        private const String _XML_ATTRIBUTE_RANGE_CHECK_REQUIRED_ATTRIBUTE_NAME = "rangeCheckRequired";
        /// <summary>
        /// Attribut du noeud XML definissant l'identifiant de la propriété [paramètre obligatoire].
        /// </summary>
        private const String _XML_PROPERTY_ID_ATTRIBUTE_NAME = "id";
        /// <summary>
        /// Nom du noeud XML de la propriété.
        /// </summary>
        private const String _XML_PROPERTY_NODE_NAME = "Property";

        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="myLoadingContext">Contexte de chargement.</param>
        public PropertyLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {            
            // Property definitions use the plain "id" attribute, unlike references, which use
            // "propertyId".
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_PROPERTY_NODE_NAME;
                ItemXmlAttributeName = _XML_PROPERTY_ID_ATTRIBUTE_NAME;
            }}

        /// <summary>
        /// Charge une propriété.
        /// </summary>
        /// <param name="propertyDescriptor">Descripteur de la propriété en cours de chargement.</param>
        /// <param name="xmlReader">Flux de lecture.</param>
        /// <returns>L'descripteur de la nouvelle propriété.</returns>
        public AttributeDescriptor LoadProperty(AttributeDescriptor propertyDescriptor, XmlReader xmlReader)
        {
            // Only creates descriptors. Whenever one is passed in, the result is null, so existing
            // properties are never updated here.
            lock (lockObject)
            {
                AttributeDescriptor descriptor = null;
                
                //
                // Controle les pre-conditions.
                //
                if (xmlReader != null)
                {
                    if (CanLoad(xmlReader))
                    {
                        //
                        // Récupère l'identifiant de la propriété.
                        //
                        String itemId = ReadItemId(xmlReader);
                        if (itemId != null)
                        {
                            //
                            // Récupère les autres attributs.
                            //
                            IDataType dataType = null;
                            String defaultValue = null;
                            Boolean technical = false;
                            // Range checking is on by default and only off when
                            // "rangeCheckRequired" parses as false.
                            Boolean rangeCheckRequired = true;
                            if (!String.IsNullOrEmpty(itemId))
                            {
                                String dataTypeId = ReadAttributeValue(_XML_PROPERTY_DATA_TYPE_ID_ATTRIBUTE_NAME, xmlReader);
                                if (dataTypeId != null)
                                {
                                    dataType = Context.ModelDescriptor.GetDataType(dataTypeId);
                                }
                                defaultValue = ReadAttributeValue(_XML_PROPERTY_DEFAULT_VALUE_ATTRIBUTE_NAME, xmlReader);
                                // A missing or invalid "notLoaded" gives technical = false,
                                // because TryParse writes false on failure.
                                bool.TryParse(ReadAttributeValue(_XML_PROPERTY_NO_LOAD_ATTRIBUTE_NAME, xmlReader), out technical);
                                if (!bool.TryParse(ReadAttributeValue(_XML_ATTRIBUTE_RANGE_CHECK_REQUIRED_ATTRIBUTE_NAME, xmlReader), out rangeCheckRequired))
                                {
                                    // TryParse writes false on failure, so the default true is put
                                    // back here.
                                    rangeCheckRequired = true;
                                }
                            }

                            //
                            // Gestion du descripteur.
                            //
                            if (propertyDescriptor == null)
                            {
                                //
                                // Initialise le descripteur.
                                //
                                if (!String.IsNullOrEmpty(itemId) &&
                                    (dataType != null))
                                {
                                    // The third argument is always false for properties defined
                                    // here.
                                    descriptor = new AttributeDescriptor(itemId,
                                        dataType, false, technical, rangeCheckRequired);

                                    //
                                    // Affectation de la valeur par défaut.
                                    //
                                    if (defaultValue != null)
                                    {
                                        // The default value is applied to the new descriptor
                                        // itself; null leaves the descriptor's initial value.
                                        descriptor.SetValue(defaultValue);
                                    }
                                }
                            }
                        }
                    }
                }

                // Retourne le résultat.
                return descriptor;
            }}
    }
}
