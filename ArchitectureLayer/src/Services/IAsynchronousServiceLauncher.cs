/*
 * Receives the result array of a finished asynchronous service, identified by service id and
 * owner.
 */
namespace ArchitectureLayer.Services
{
    public interface IAsynchronousServiceLauncher
    {
        void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result);
    }
}
