using ArchitectureLayer.Architecture;

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>
    /// A module of the topology that is no device but joins one (its associated device).
    /// </summary>
    public interface IAdditionalModule : IArchitectureElement
    {
        string AdditionalModuleId { get; }
        IDeviceBrick AssociatedDevice { get; set; }
        void InitializeModule();
    }
}
