/*
 * Gives the system device its topology service by forwarding the owner to TopologyService, keeping
 * its dispatch and empty hooks unchanged.
 */
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Topology service of the system device
    /// </summary>
    [DefaultService(true)]
    class SystemTopologyService:TopologyService
    {
        public SystemTopologyService(IDeviceBrick serviceOwner):base(serviceOwner)
        {
        }        
    }
}
