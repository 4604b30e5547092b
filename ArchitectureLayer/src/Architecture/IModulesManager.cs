using System.Collections.Generic;
using System.Xml;

namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// Controls module lifetime and data; the order of initialization follows the dependencies
    /// registered here.
    /// </summary>
    public interface IModulesManager
    {
        /// <summary>
        /// Méthode qui permet de renseigner les modules qui devront obligatoirement être initialisés avant le 
        /// module passé en paramètre.
        /// </summary>
        /// <param name="architectureElement">Module sur lequel est renseigné les dépendances.</param>
        /// <param name="requiredInitializedElements">Liste des modules à initialiser avant le module passé en première position.</param>
        void RegisterInitializationDependencies(IArchitectureElement architectureElement, List<IArchitectureElement> requiredInitializedElements);

        /// <summary>
        /// Méthode pour charger et déchargé des dynamic modules.
        /// </summary>
        /// <param name="modulesToUnload">Dynamic modules à déchargé.</param>
        /// <param name="modulesToLoad">Dynamic modules à loader.</param>
        /// <param name="modulesContext">Context du dynamic modules à loader.</param>
        /// <returns>Indique si il a des nouveaux modules d'initialiser.</returns>
        bool UpdateDynamicModules(List<string> modulesToUnload, string modulesToLoad, string modulesContext);

        /// <summary>
        /// Méthode pour post initialize les dynamic modules load.
        /// </summary>
        void PostInitializeDynamicModules();

        /// <summary>
        /// Méthode pour unregister les dependants d'un modules.
        /// </summary>
        /// <param name="architectureElement">Module a unregister.</param>
        void UnregisterInitializationDependencies(IArchitectureElement architectureElement);

        /// <summary>
        /// Méthode pour notifier les modules.
        /// </summary>
        /// <param name="domainId">Domain Id.</param>
        /// <param name="addedInformations">Added informations.</param>
        /// <param name="removedInformations">Removed informations.</param>
        void NotifyDomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations);

        /// <summary>
        /// Méthode pour notifier les modules.
        /// </summary>
        /// <param name="addedRemoteDomainId">ID of the new Remote Domain.</param>
        /// <param name="addedRemoteDomainInformationsList">Id List of the informations on the new Remote Domain.</param>
        void NotifyDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList);

        /// <summary>
        /// Méthode pour notifier les modules.
        /// </summary>
        /// <param name="removedRemoteDomainId">ID of the removed Remote Domain.</param>
        void NotifyDomainRemoved(string removedRemoteDomainId);

        /// <summary>
        /// Methode call to save all the data from the modules.
        /// </summary>
        /// <returns>XmlDocument with saved data.</returns>
        XmlDocument SaveModulesData();

        /// <summary>
        /// Method call to load all the data for the modules.
        /// </summary>
        /// <param name="modulesData">Document contenant les donnée à charger pour tout les modules.</param>
        /// <returns>Document load correct.</returns>
        bool LoadModulesData(XmlDocument modulesData);
    }
}
