using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Informations
{
    /// <summary>
    /// Receives information changes from a domain; Owner is the key used for bulk unsubscribe.
    /// </summary>
    public interface IInformationSubscriber
    {
        /// <summary>
        /// Méthode de notification.
        /// </summary>
        /// <param name="domainId">Domain Id.</param>
        /// <param name="infoId">Information ID.</param>
        /// <param name="newValue">Nouvelle valeur de l'information ayant changé.</param>
        void NotifyDomainInformationChanged(string domainId, string infoId, string newValue);

        /// <summary>
        /// Used by UnsubscribeInformationChanges to find this subscriber's subscriptions.
        /// </summary>
        IArchitectureElement Owner
        {
            get;
        }
    }
}
