/*
 * Ports expose a settable Id, a read-only PortType and their owning element; both event delegates
 * pass the port that raised them.
 */
namespace ArchitectureLayer.Architecture
{
    public delegate void IReleasingHandler(IFunctionalPort releasingFunctionalPort);

    public delegate void InitializedHandler(IFunctionalPort initializedFunctionalPort);

    public interface IFunctionalPort
    {
        string Id
        {
            get;
            set;
        }

        string PortType
        {
            get;
        }

        event IReleasingHandler Releasing;

        event InitializedHandler Initialized;

        void Release();

        void Initialize();

        IArchitectureElement Owner
        {
            get;
        }
    }
}
