/*
 * Reads informations of other domains and subscribes to their changes, each named by a domain id
 * and an information id.
 */
namespace KernelInterfaces.Techno
{
    /// <summary>
    /// Informations of the other domains, reached through the techno layer.
    /// </summary>
    public interface IRemoteInformationProvider
    {
        string GetDtmID();

        string GetRemoteInformation(string domainId, string infoId);

        string GetRemoteInformationList(string domainId);

        /// <summary>
        /// Unlike the reads and subscriptions, the change notifications take no domain id.
        /// </summary>
        void NotifyInformationChanged(string infoId, string newValue);

        void NotifyInformationListChanged(string newValue);

        bool SubscribeToRemoteInformationChange(string domainId, string infoId);

        bool UnsubscribeToRemoteInformationChange(string domainId, string infoId);
    }
}
