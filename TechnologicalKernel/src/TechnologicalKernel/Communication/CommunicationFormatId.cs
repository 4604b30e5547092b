namespace TechnologicalKernel.Communication
{
    /// <summary>
    /// The buffers that the communication convertor turns between the FDT and the kernel formats.
    /// </summary>
    public enum CommunicationFormatId
    {
        ConnectRequest,
        ConnectResponse,
        DisconnectRequest,
        DisconnectResponse,
        TransactionRequest,
        TransactionResponse,
        AbortRequest,
        OnAbortedConnection,
        SetSupportedProtocolsArgs,
        PrepareToReleaseCurrentProtocolArgs,
        ReleaseCurrentProtocolArgs,
        GetSupportedDevicesArgs,
        SupportedDevices,
        UploadRequest,
        DownloadRequest,
        CompareOnline
    }
}
