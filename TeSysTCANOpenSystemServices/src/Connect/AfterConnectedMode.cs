using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysTCANOpenSystemServices.Connect
{
  /// <summary>
  /// This service is executed after connected mode: applicative state changes to Disconnected state.
  /// </summary>
  internal class AfterConnectedMode : SynchronousService
  {

    #region Constants

    /// <summary>
    /// Service Id
    /// </summary>
    private const string SERVICE_ID = "AfterConnectedMode";

    /// <summary>
    /// Disconnected ConnectionStatus
    /// </summary>
    private const uint DISCONNECTED_STATE = 0;

    #endregion Constants

    /// <summary>
    /// Path of the value of the associated parameter of the connexion status attribute ofthe device
    /// </summary>
    private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

    /// <summary>
    /// The System device holder of the service.
    /// </summary>
    private readonly IDeviceBrick systemDevice;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="serviceOwner">SystemDevice holder of service</param>
    public AfterConnectedMode(IDeviceBrick serviceOwner)
      : base(SERVICE_ID, serviceOwner)
    {
      this.systemDevice = serviceOwner;
    }

    /// <summary>
    /// Execution service 
    /// </summary>
    /// <param name="arguments">List of object arguments.</param>
    /// <returns>List of object arguments</returns>
    protected override object[] DoExecute(params object[] arguments)
    {
      // Writes 0 (Disconnected) to the same path that BeforeConnectedMode and
      // MonitoreParametersProduct use. The value is passed as a uint, like theirs.
      systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).ChangeFrom(this, DISCONNECTED_STATE);
      // Always reports success.
      return new object[] { true };
    }
  }
}
