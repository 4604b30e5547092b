namespace ScopeGUI
{
    #region Using Directives

    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// Exposition d'un élément de l'arborescence des paramètres d'un device
    /// </summary>
    public interface IDeviceParameter
    {
        /// <summary>
        /// Accesseur lecture uniquement sur l'Id
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Accesseur sur le Parent de l'élément courant
        /// </summary>
        IDeviceParameter Parent { get; set; }

        /// <summary>
        /// Retourne un enfant à partir de son Id
        /// </summary>
        /// <param name="theId">L'Id de l'enfant</param>
        /// <returns>L'enfant trouvé</returns>
        IDeviceParameter GetChild(string theId);

        /// <summary>
        /// Retourne tous les enfants
        /// </summary>
        /// <returns>Le dictionnaire des enfants</returns>
        Dictionary<string, IDeviceParameter> GetChilds();

        /// <summary>
        /// Ajoute un enfant
        /// </summary>
        /// <param name="theObject">L'enfant à ajouter</param>
        /// <returns>True si l'enfant a été ajouté</returns>
        bool AddChild(IDeviceParameter theObject);

        /// <summary>
        /// Supprime un enfant à partir de son Id
        /// </summary>
        /// <param name="theId">L'Id de l'enfant</param>
        /// <returns>True si l'enfant a été supprimé</returns>
        bool RemoveChild(string theId);

        /// <summary>
        /// Supprime tous les enfants
        /// </summary>
        void RemoveAllChild();
    }
}
