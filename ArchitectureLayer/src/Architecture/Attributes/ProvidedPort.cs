using System;

namespace ArchitectureLayer.Architecture.Attributes
{
    /// <summary>
    /// Attribut d'une référence sur un fournisseur de services.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field,
       Inherited = false, AllowMultiple = false)]
    public class ProvidedPort : FunctionalPortAttribute
    {
        /// <summary>
        /// Construit un attribut ProvidedPort.
        /// </summary>
        /// <param name="publishedPortId">Identifiant du port publié.</param>
        public ProvidedPort(string publishedPortId) : base(publishedPortId)
        {
        }
    }
}
