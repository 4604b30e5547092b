/*
 * Internal notification that an asynchronous service run finished, without a result.
 */
namespace ArchitectureLayer.Services
{
    interface IThreadListener
    {
        void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner serviceOwner);
    }
}
