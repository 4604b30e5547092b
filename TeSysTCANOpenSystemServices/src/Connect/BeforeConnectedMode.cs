using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysTCANOpenSystemServices.Connect
{
  /// <summary>
  /// This service is executed before connected mode: applicative state changes to Connecting state.
  /// </summary>
  internal class BeforeConnectedMode : SynchronousService
  {

    #region Constants

    /// <summary>
    /// Service Id
    /// </summary>
    private const string SERVICE_ID = "BeforeConnectedMode";

    /// <summary>
    /// Path of the value of the associated parameter of the connexion status attribute ofthe device
    /// </summary>
    private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

    /// <summary>
    /// Connecting ConnectionStatus
    /// </summary>
    private const uint CONNECTING_STATE = 2;

    #endregion Constants

    /// <summary>
    /// The System device holder of the service.
    /// </summary>
    private readonly IDeviceBrick systemDevice;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="serviceOwner">SystemDevice holder of service</param>
    public BeforeConnectedMode(IDeviceBrick serviceOwner)
      : base(SERVICE_ID, serviceOwner)
    {
      // Kept to reach the ExtraDataParametersManager that holds the connection status.
      this.systemDevice = serviceOwner;
    }

    /// <summary>
    /// Execution service 
    /// </summary>
    /// <param name="arguments">List of object arguments.</param>
    /// <returns>List of object arguments</returns>
    protected override object[] DoExecute(params object[] arguments)
    {
      // Writes 2 (Connecting). AfterConnectedMode writes 0 and MonitoreParametersProduct writes 1
      // to this same path, so the path and the values must stay identical across the three
      // services.
      systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).ChangeFrom(this, CONNECTING_STATE);
      // Always reports success.
      return new object[] { true };
    }
  }
}
