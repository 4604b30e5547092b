namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Définit la classe standard d'un chargeur de déclaration d'un attribut simple.
    /// </summary>
    internal sealed class AttributeLoader : AttributeBaseLoader
    {
        #region Constantes

        /// <summary>
        /// Constante donnant le nom du chargeur.
        /// </summary>
        public const string _LOADER_NAME = "Attribute";

        /// <summary>
        /// Constante donnant le nom du noeud.
        /// </summary>
        private const string _XML_ATTRIBUTE_NODE_NAME = "Attribute";

        #endregion

        #region Constructeurs & Destructeurs

        /// <summary>
        /// Constructeur par défaut.
        /// </summary>
        /// <param name="myLoadingContext">
        /// Contexte de chargement à utiliser.
        /// </param>
        public AttributeLoader(ILoadingContext myLoadingContext)
            : base("Attribute", myLoadingContext)
        {
            // The loader name "Attribute" and the node name are the same string. AttributesLoader
            // switches on this name to pick the non-template path.
            lock (this.lockObject)
            {
                // CanLoad and the matching in the parent loader depend on this node name, so it
                // has to agree with the element name used in the XML.
                this.LoaderXmlNodeName = _XML_ATTRIBUTE_NODE_NAME;
            } // lock (this.lockObject)
        } // CONSTRUCTOR : AttributeLoader.AttributeLoader

        #endregion
    } // CLASS : AttributeLoader
} // NAMESPACE : ParametersManager.Descriptors.Loaders
