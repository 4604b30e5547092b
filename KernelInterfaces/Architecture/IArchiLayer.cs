using System;

namespace KernelInterfaces.Architecture
{
    /// <summary>
    /// The architecture layer as the techno layer drives it.
    /// </summary>
    public interface IArchiLayer
    {
        event Action ArchitectureUpdated;

        void PrepareToRelease();

        bool SetDataToLoad(string dataToLoad);

        string GetDataToSave();

        IInternalServicesProvider GetServiceProvider();

        IInformationsProvider GetInformationProvider();
    }
}
