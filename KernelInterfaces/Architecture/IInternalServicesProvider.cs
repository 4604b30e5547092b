using System.Drawing;

namespace KernelInterfaces.Architecture
{
    /// <summary>
    /// The kernel's services, as the techno layer calls them.
    /// </summary>
    public interface IInternalServicesProvider
    {
        string ExecuteInternalService(string serviceId, string arguments);

        object[] ExecuteInternalService(string serviceId, params object[] arguments);

        bool GetGraphicalServiceScreen(string serviceId);

        bool GetGraphicalServiceScreen(string serviceId, out Size controlSize);
    }
}
