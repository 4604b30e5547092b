using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;

namespace TeSysTCANOpenSystemServices.Identification
{
  /// <summary>
  /// Check physical Reference
  /// </summary>
  [DefaultService(true)]
  internal class CheckPhysicalReference : SynchronousService
  {
    /// <summary>
    /// Service ID
    /// </summary>
    private const string SERVICE_ID = "CheckPhysicalReference";

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="serviceOwner">Argument to instanciate</param>
    public CheckPhysicalReference(IDeviceBrick serviceOwner)
        : base(SERVICE_ID, serviceOwner)
    {
    }

    /// <summary>
    /// returns a list containning :
    /// - the services execution result, if it is succeed or not.
    /// Only for device --> returns TRUE or FALSE, this service has no effect on the selected deviceName
    /// </summary>
    /// <param name="arguments"></param>
    /// <returns></returns>
    protected override object[] DoExecute(params object[] arguments)
    { 
      // Always succeeds without reading the device. The arguments are ignored, so every physical
      // reference is accepted.
      return new object[] { true };  
    }
  }
}
