namespace ArchitectureLayer.Architecture.Constants
{
    /// <summary>
    /// Classe qui rassemble les constantes string de l'archi.
    /// </summary>
    class Strings
    {
        /// <summary>
        /// Caractère de séparation pour la complexHierarchyPath.
        /// </summary>
        public const string _FULLIDENTIFIER_SEPARATOR = "#";


    }
}
