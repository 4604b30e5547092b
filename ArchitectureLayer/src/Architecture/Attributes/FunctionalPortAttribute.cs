using System;

namespace ArchitectureLayer.Architecture.Attributes
{
    /// <summary>
    /// Classe de base des attributs de ports fonctionnels.
    /// </summary>
    public abstract class FunctionalPortAttribute : System.Attribute
    {
        /// <summary>
        /// Identifiant du port publié.
        /// </summary>
        private string portId = string.Empty;

        #region PublicMethods
        /// <summary>
        /// Construit un attribut FunctionalPortAttribute.
        /// </summary>
        /// <param name="publishedPortId">Identifiant du port publié.</param>
        protected FunctionalPortAttribute(string publishedPortId)
        {
            // The id is stored as given; null or empty is not rejected.
            this.portId = publishedPortId;
        }

        /// <summary>
        /// Id du port "publié".
        /// </summary>
        public string PublishedPortId
        {
            // Base class for ProvidedPort and ConsumedPort; it gives the id that links a consumer
            // to a provider.
            get
            {
                return this.portId;
            }
        }
        #endregion
    }
}
