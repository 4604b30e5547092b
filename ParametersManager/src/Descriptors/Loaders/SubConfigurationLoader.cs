using System;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Fichier de gestion des sous configuration.
    /// </summary>
    internal sealed class SubConfigurationLoader : Loader
    {
        /// <summary>
        /// Identifiant du loader
        /// </summary>
        public const String _LOADER_NAME = "SubConfiguration";
        /// <summary>
        /// Attribut du noeud XML definissant l'identifiant de la sous configuration [paramètre obligatoire].
        /// </summary>
        private const String _XML_SUB_CONFIGURATION_ID_ATTRIBUTE_NAME = "configurationId";
        /// <summary>
        /// Nom du noeud XML de la sous configuration.
        /// </summary>
        private const String _XML_SUB_CONFIGURATION_NODE_NAME = "SubConfiguration";

        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="myLoadingContext">Contexte de chargement.</param>
        public SubConfigurationLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {            
            // The node is identified by "configurationId" instead of "id"; no loading method is
            // defined here, so only matching and id reading come from the base class.
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_SUB_CONFIGURATION_NODE_NAME;
                ItemXmlAttributeName = _XML_SUB_CONFIGURATION_ID_ATTRIBUTE_NAME;
            }}
    }
}
