using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Informations
{
    public interface IInformationsManager
    {
        /// <summary>
        /// Method call to allow information.
        /// </summary>
        /// <param name="allow">True if information are allow.</param>
        void AllowNotifications(bool allow);

        /// <summary>
        /// Reads one value of one information in the given domain.
        /// </summary>
        string GetDomainInformation(string domainId, string infoId);

        /// <summary>
        /// Return all the id from the information in the domainId given.
        /// </summary>
        /// <param name="domainId">Domain id to get the info list.</param>
        /// <returns>All the informations id form the domain id.</returns>
        string GetDomainInformationList(string domainId);

        void RegisterInformation(Information informationToRegister);

        /// <summary>
        /// Returns false when the subscription is not made.
        /// </summary>
        bool SubscribeToDomainInformationChange(string domainId, string infoId, IInformationSubscriber subscriber);

        void UnregisterInformation(string infoId);

        /// <summary>
        /// Removes every information this owner registered.
        /// </summary>
        void UnregisterInformations(IArchitectureElement owner);

        bool UnsubscribeFromDomainInformationChange(string domainId, string infoId, IInformationSubscriber subscriber);

        void UnsubscribeInformationChanges(IArchitectureElement owner);

        string GetDtmId();
    }
}
