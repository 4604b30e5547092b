/*
 * Declares what a loader frame calls on the techno layer: start it with a frame, a config folder
 * and saved data, stop it, save its state to a string, run services by id in string, object-array
 * or asynchronous form, list the service ids, and get a service's screen.
 */
using System.Collections.Generic;
using KernelInterfaces.Architecture;

namespace AKLoaderTechnoLayer
{
    /// <summary>
    /// The techno layer as the architecture loader frame drives it.
    /// </summary>
    public interface IAKLoaderTL
    {
        bool StartArchi(AKLoaderTL.IDemoFrame frame, string configFolder, string savedData);

        bool StopArchi();

        string Save();

        string ExecuteInternalService(string serviceId, string arguments);

        object[] ExecuteInternalService(string serviceId, params object[] arguments);

        string ExecuteAsynchronousService(string serviceId, string arguments);

        List<string> GetSynchronousServices();

        List<string> GetAsynchronousServices();

        IScreen GetGraphicalServiceScreen(string serviceId);
    }
}
