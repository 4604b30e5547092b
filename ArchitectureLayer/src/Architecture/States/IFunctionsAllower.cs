using System.Collections.Generic;

namespace ArchitectureLayer.Architecture.States
{
    /// <summary>
    /// Interface décrivant un objet disposant d'une liste de fonctions autorisées à s'exécuter lorsque
    /// l'architecture est dans des états non actifs.
    /// </summary>
    public interface IFunctionsAllower
    {
        /// <summary>
        /// Liste des fonctions pouvant être appelées quelque soit l'état d'activation de l'artchitecture.
        /// </summary>
        List<Functions> AllowedFunctions
        {
            // Functions allowed even when the architecture is not active.
            get;
        }
    }
}
