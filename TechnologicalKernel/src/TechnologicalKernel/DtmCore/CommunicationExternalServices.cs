namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    /// The kernel's external services that the communication manager executes.
    /// </summary>
    public enum CommunicationExternalServices
    {
        ComRequest
    }
}
