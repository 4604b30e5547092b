using System;
using System.Xml;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Fichier de gestion des références d'une propriété.
    /// </summary>
    internal class PropertyReferenceLoader : Loader
    {
        /// <summary>
        /// Identifiant du loader
        /// </summary>
        public const String _LOADER_NAME = "PropertyReference";

        // xml specific fields
        /// <summary>
        /// Attribut du noeud XML define l'identifiant de la propriété [attribut obligatoire].
        /// </summary>
        private const String _XML_PROPERTY_ID_ATTRIBUTE_NAME = "propertyId";
        /// <summary>
        /// Attribut du noeud XML define la valeur par défaut [attribut optionnel].
        /// </summary>
        private const String _XML_PROPERTY_DEFAULT_VALUE_ATTRIBUTE_NAME = "defaultValue";
        /// <summary>
        /// Attribut du noeud XML define le noeud de la propriété [attribut obligatoire].
        /// </summary>
        private const String _XML_PROPERTY_NODE_NAME = "Property";
        /// <summary>
        /// Attribut du noeud XML define la plage des valeurs possibles de la propriété [attribut optionnel].
        /// </summary>
        private const String _XML_PROPERTY_RANGE_ATTRIBUTE_NAME = "range";
        
        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="myLoadingContext">Contexte de chargement.</param>
        public PropertyReferenceLoader(Loader.ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {            
            // Same node name "Property" as PropertyLoader; the two are told apart by the loader
            // registered in each context and by the id attribute "propertyId".
            lock (lockObject)
            {
                ItemXmlAttributeName = _XML_PROPERTY_ID_ATTRIBUTE_NAME;
                LoaderXmlNodeName = _XML_PROPERTY_NODE_NAME;
            }}

        // lecture des attributs du noeud XML
        /// <summary>
        /// Retourne la valeur par défaut.
        /// </summary>
        /// <param name="xmlReader">Flux de chargement.</param>
        /// <returns>La valeur par défaut [String] ou <c>null</c>.</returns>
        public virtual String ReadDefaultValue(XmlReader xmlReader)
        {
            // Returns null when "defaultValue" is absent; an empty string is returned as is.
            lock (lockObject)
            {
                return ReadAttributeValue(_XML_PROPERTY_DEFAULT_VALUE_ATTRIBUTE_NAME, xmlReader);
            }}

        /// <summary>
        /// Retourne la plage des valeurs possibles de l'attribut [attribut optionnel].
        /// </summary>
        /// <param name="xmlReader">Flux de chargement.</param>
        /// <returns>La plage des valeurs possibles de l'attribut [String] ou <c>null</c>.</returns>
        public String ReadRange(XmlReader xmlReader)
        {
            lock (lockObject)
            {
                return ReadAttributeValue(_XML_PROPERTY_RANGE_ATTRIBUTE_NAME, xmlReader);
            }}
    }
}
