/*
 * Provides a system-device parameters manager service that only forwards its owner to
 * ParametersManagerServices and adds no behaviour of its own.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using ParametersManager.Services;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Service used in "Device.Core\SystemDevice" to override ParameterManagerServices
    /// </summary>
    [DefaultService(true)]
    public class SystemParametersManagerServices: ParametersManagerServices
    {
        public SystemParametersManagerServices(IServiceOwner serviceOwner) : base(serviceOwner)
        {         
        }
    }
}
