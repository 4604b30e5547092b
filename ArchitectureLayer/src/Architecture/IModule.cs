using System.Xml;

namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// The part of an element that holds data: it saves and loads its data under a parent XML
    /// element.
    /// </summary>
    public interface IModule
    {
        /// <summary>
        /// Identifiant complet du module dans l'archi.
        /// </summary>
        string FullId
        {
            get;
        }

        /// <summary>
        /// Method call pour sauvegarder le data pour un module.
        /// </summary>
        /// <param name="parentData">Element parent dans lequel sera sauvé le data.</param>
        void Save(XmlElement parentData);

        /// <summary>
        /// Method call pour loader le data pour un module.
        /// </summary>
        /// <param name="elementData">Element de donnée a charger.</param>
        void LoadData(XmlElement elementData);

    }
}
