namespace KernelInterfaces.Architecture
{
    /// <summary>
    /// The kernel's public informations, as the techno layer reads and follows them.
    /// </summary>
    public interface IInformationsProvider
    {
        string GetInformation(string infoId);

        string GetInformationList();

        void NotifyARemoteInformationChanged(string infoId, string newValue, string domainId);

        void NotifyRemoteInformationListChanged(string domainId, string newInfoList);

        void NotifyDomainAdded(string remoteDomainId);

        void NotifyDomainRemoved(string remoteDomainId);

        bool SubscribeToInformationChange(string infoId);

        bool UnsubscribeToInformationChange(string infoId);
    }
}
