namespace ArchitectureLayer.Services
{
    /// <summary>
    /// Start sets this to Accepted, Cancelled when stopped on request, or Rejected. SUCCESS is
    /// what a caller reports for work that finished at once, with nothing left running.
    /// </summary>
    public enum ServiceResult
    {
        Rejected,
        Cancelled,
        Accepted,
        SUCCESS
    }
}
