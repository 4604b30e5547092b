namespace ArchitectureLayer.Services
{
    /// <summary>
    /// Start sets this to Accepted, Cancelled when stopped on request, or Rejected.
    /// </summary>
    public enum ServiceResult
    {
        Rejected,
        Cancelled,
        Accepted
    }
}
