namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Définit la classe standard d'un chargeur d'une instance de configuration.
    /// </summary>
    internal sealed class ConfigurationLoader : ConfigurationBaseLoader
    {
        #region Constantes

        /// <summary>
        /// Constante donnant le nom du chargeur.
        /// </summary>
        public const string _LOADER_NAME = "Configuration";

        /// <summary>
        /// Constante donnant le nom du noeud.
        /// </summary>
        private const string _XML_CONFIGURATION_NODE_NAME = "Configuration";

        #endregion

        #region Constructeurs & Destructeurs

        /// <summary>
        /// Constructeur par défaut.
        /// </summary>
        /// <param name="myLoadingContext">
        /// Contexte de chargement à utiliser.
        /// </param>
        public ConfigurationLoader(ILoadingContext myLoadingContext)
            : base("Configuration", myLoadingContext)
        {
            // The loader name and the node name are both "Configuration". ConfigurationsLoader
            // switches on this name to choose the non-template path.
            lock (this.lockObject)
            {
                // CanLoad matches this node name, so it must agree with the XML element name.
                this.LoaderXmlNodeName = _XML_CONFIGURATION_NODE_NAME;
            } // lock (this.lockObject)
        } // CONSTRUCTOR : ConfigurationLoader.ConfigurationLoader

        #endregion
    } // CLASS : ConfigurationLoader
} // NAMESPACE : ParametersManager.Descriptors.Loaders
