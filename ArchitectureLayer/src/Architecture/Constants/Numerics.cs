namespace ArchitectureLayer.Architecture.Constants
{
    /// <summary>
    /// Classe qui rassemble les constantes numeriques de l'archi.
    /// </summary>
    class Numerics
    {
        /// <summary>
        /// Valeur nulle de la longueur d'une chaine de caractères.
        /// </summary>
        public const int _LENGTH_ZERO = 0;
        /// <summary>
        /// Indice retourné quand aucun element n'a été trouvé.
        /// </summary>
        public const int _INDEX_NOTFOUND = -1;
        /// <summary>
        /// Indice du premier element dans une liste.
        /// </summary>
        public const int _FIRST_ELEMENT = 0;

        /// <summary>
        /// Il n'y a pas d'element dans une liste.
        /// </summary>
        public const int _NO_ELEMENTS = 0;

        /// <summary>
        /// Il y a au moins un element dans une liste.
        /// </summary>
        public const int _AT_LEAST_ONE_ELEMENT = 1;

        /// <summary>
        /// Deux objets sont égaux.
        /// </summary>
        public const int _EQUALS_RESULT = 0;


    }
}
