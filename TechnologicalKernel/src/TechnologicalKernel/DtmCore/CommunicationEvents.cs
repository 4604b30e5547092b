namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    /// The kernel's events that the communication manager handles.
    /// </summary>
    public enum CommunicationEvents
    {
        OnUploadFinished,
        OnDownloadFinished,
        OnReadyToReleaseProtocol,
        OnTopologyChanged
    }
}
