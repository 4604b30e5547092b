using System;

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>
    /// Raised by the system device once a new topology is applied.
    /// </summary>
    public delegate void TopologyApplied();

    /// <summary>
    /// The system device as its devices see it.
    /// </summary>
    public interface ISystemDevice : IDeviceBrick
    {
        Boolean IsTopologyInitialized { get; }
        bool IsInSynchroMode { get; }
        event TopologyApplied TopologyApplied;
        void RegisterDevice(IDeviceBrick newDevice);
        void UnregisterDevice(IDeviceBrick deviceToUnregister);
        void RegisterAdditionalModule(IAdditionalModule newModule);
        void UnregisterAdditionalModule(IAdditionalModule moduleToUnregister);
    }
}
