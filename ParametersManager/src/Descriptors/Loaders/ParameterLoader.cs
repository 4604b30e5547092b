using System;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Fichier de gestion des paramètres.
    /// </summary>
    internal sealed class ParameterLoader : ParameterBaseLoader
    {
        /// <summary>
        /// Identifiant du loader
        /// </summary>
        public const String _LOADER_NAME = "Parameter";
        /// <summary>
        /// Nom du noeud XML du paramètre.
        /// </summary>
        private const String _XML_PARAMETER_NODE_NAME = "Parameter";

        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="myLoadingContext">Contexte de chargement.</param>
        public ParameterLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {            
            // Only the node name differs from the base loader; the id attribute "id" is set by the
            // base constructor.
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_PARAMETER_NODE_NAME;
            }}
    }
}
