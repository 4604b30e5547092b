/*
 * Contract for the owner of architecture elements: its ids and data folder, port registration
 * keyed by element id, and error reporting.
 */
using System;

namespace ArchitectureLayer.Architecture
{
    public interface IArchitectureElementOwner
    {
        string Id
        {
            get;
        }

        string FullId
        {
            get;
        }

        /// <summary>
        /// Consumed ports are given by Type, provided ports as instances; the unregister methods
        /// take only the element id.
        /// </summary>
        void RegisterConsumedPort(string architectureElementId, string consumedPortId, Type consumedportType);

        void RegisterProvidedPort(string architectureElementId, string providedPortId, IFunctionalPort providedPort);

        void UnregisterConsumedPorts(string architectureElementId);

        void UnregisterProvidedPorts(string architectureElementId);

        string DataFolderRelativePath
        {
            get;
        }

        void NotifyErrorMessage(ErrorMessage errorMessage);
    }
}
