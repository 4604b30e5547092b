using System;
using System.Collections.Generic;
using System.Xml;

using ArchitectureLayer.Architecture.ElementsProvider;
using ArchitectureLayer.Services;

namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// Contract for a pluggable part. It is also an IAccessible, so an ElementsProvider can index
    /// it by type.
    /// </summary>
    public interface IArchitectureElement : IServiceOwner, IAccessible
    {
        /// <summary>
        /// Id de l'élément.
        /// </summary>
        string Id
        {
            get;
        }

        /// <summary>
        /// Id complet de l'élement.
        /// </summary>
        string FullId
        {
            get;
        }

        /// <summary>
        /// Element producteur pour accéder à ressources partagées.
        /// </summary>
        IArchitectureElementOwner ArchitectureOwner
        {
            get;
        }

        /// <summary>
        /// Relative path of the element's data folder, under the folder given at Load.
        /// </summary>
        string DataFolderRelativePath
        {
            get;
        }

        /// <summary>
        /// Indicateur du sens d'évolution de la version du contrat de données.
        /// </summary>
        Version ElementVersion
        {
            get;
        }

        /// <summary>
        /// Indicateur de niveau de compatibilité de la version du contrat de données (invariant).
        /// </summary>
        Version DataCompatibilityVersion
        {
            get;
        }

        /// <summary>
        /// Méthode de chargement d'un élément de l'architecture.
        /// </summary>
        /// <param name="architectureElementOwner">Element producteur de l'élément d'architecture chargé.</param>
        /// <param name="kernelInstance">Producteur des services noyau de l'architecture pour le domaine.</param>
        /// <param name="architectureElementId">Identifiant de l'élément d'architecture instancié.</param>
        /// <param name="architectureElementConfiguration">Le document contenant la configuration de l'élément d'architecture.</param>
        /// <param name="dtFolderRelativePath">Chemin du dossier du dt contenant l'architectureElement</param>
        void Load(IArchitectureElementOwner architectureElementOwner, IKernel kernelInstance, string architectureElementId, 
            XmlDocument architectureElementConfiguration, string dtFolderRelativePath);

        /// <summary>
        /// Cette méthode doit être appelée juste avant la libération de l'élément courant.
        /// </summary>
        void BeforeRelease();

        /// <summary>
        /// Méthode appelée après l'initialisation pour recevoir la configuration d'initialisation d'un élément conteneur.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Méthode de post-initialisation réalisée par l'architecture. Elle est appelée à la suite de l'initialisation.
        /// </summary>
        void PostInitialize();

        /// <summary>
        /// Methode call pour loader le data relatif a l'architecture element.
        /// </summary>
        /// <param name="elementData">Data a load.</param>
        void LoadData(XmlElement elementData);

        /// <summary>
        /// Methode appeler apres chargement de data.
        /// </summary>
        void PostLoadData();

        /// <summary>
        /// Méthode d'initialisation des données relatives à l'élément d'architecture.
        /// </summary>
        /// <param name="elementContext">Context à charger.</param>
        void LoadContext(XmlElement elementContext);

        /// <summary>
        /// Méthode pour permettre à un élément d'architecture d'être enregistré auprès de l'elementsProvider.
        /// </summary>
        /// <param name="elementContext">Contexte à utiliser pour la déterminer les informations d'enregistrement de l'élément courant.</param>
        void RegisterElement(XmlNode elementContext);

        /// <summary>
        /// Méthode de préparation de l'élément courant à l'initialisation.
        /// </summary>
        void PrepareToInitialize();

        /// <summary>
        /// Methode pour préparer un élément courant à sa libération.
        /// </summary>
        void PrepareToRelease();

        /// <summary>
        /// Methode to save the data for the current element.
        /// </summary>
        /// <param name="parentData">Parent element where the data will be saved.</param>
        void Save(XmlElement parentData);

        /// <summary>
        /// Méthode de fonctionnement réalisée pour lier une interface requise avec son fournisseur.
        /// Cette méthode design pattern  <i>template method</i> réalise la liaison d'une référence avec une
        /// implantation concrète. Cette concrétisation peut échouer si l'implantation fournie n'est pas cast-able
        /// en le type de la référence.<br></br>
        /// </summary>
        /// <param name="consumedPortId">Identifiant du port consommé auquel est attaché la référence.</param>
        /// <param name="functionalPort">Implantation du service réalisé par l'élément d'architecture entrant.</param>
        void SetConsumedPort(string consumedPortId, IFunctionalPort functionalPort);

        /// <summary>
        /// Méthode pour démarrer l'élément.
        /// </summary>
        void Start();

        /// <summary>
        /// Méthode pour stopper l'élément.
        /// </summary>
        void Stop();

        /// <summary>
        /// Methode to be informed of a family of domain information changed onanother domain.
        /// </summary>
        /// <param name="domainId">Domain Id.</param>
        /// <param name="addedInformations">Added informations.</param>
        /// <param name="removedInformations">Removed informations.</param>
        void NotifyDomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations);

        /// <summary>
        /// Methode call to notify that a new domain has been add.
        /// </summary>
        /// <param name="addedRemoteDomainId">ID of the new Remote Domain.</param>
        /// <param name="addedRemoteDomainInformationsList">Id List of the informations on the new Remote Domain.</param>
        void NotifyDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList);

        /// <summary>
        /// Methode call to notify that a Remote Domain has been removed.
        /// </summary>
        /// <param name="removedRemoteDomainId">ID of the removed Remote Domain.</param>
        void NotifyDomainRemoved(string removedRemoteDomainId);

        /// <summary>
        /// Method call to check if a dataElement is compatible with the element.
        /// </summary>
        /// <param name="dataToCheck">Data to check.</param>
        /// <returns>Boolean true is the dataElement is compatible with the element.</returns>
        bool CheckDataCompatibility(XmlElement dataToCheck);
    }

}
