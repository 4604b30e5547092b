using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using TeSysTUtilities;

namespace TeSysTCANOpenSystemServices.Connect
{

  /// <summary>
  /// This service enables cyclic IO and services masters to read status data from devices and refresh attributes values and captor data
  /// </summary>
  internal class MonitoreParametersProduct : AsynchronousServiceLoop
  {
    #region Constants

    /// <summary>
    /// Sub Synchro Monitoring Service Id of device 
    /// </summary>
    private const string MONITORING_SYNCHRO_SERVICE_ID = "Monitoring";

    /// <summary>
    /// Sub Service Id
    /// </summary>
    private const string SUB_SERVICE_ID = "Monitoring";

    #endregion Constants

    /// <summary>
    /// Path of the value of the associated parameter of the connexion status attribute ofthe device
    /// </summary>
    private const string CONNECTION_STATUS_ATTRIBUT_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

    /// <summary>
    /// Connected state
    /// </summary>
    private const uint CONNECTED_STATE = 1;

    #region Private Fields

    /// <summary>
    /// The device running the monitoring service.
    /// The monitoring service is executed on all its sub devices.
    /// </summary>
    private readonly IDeviceBrick systemDevice;

    /// <summary>
    /// The current device
    /// </summary>
    private IDeviceBrick currentDevice;

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="serviceOwner">Device holder of software application service</param>
    public MonitoreParametersProduct(IDeviceBrick serviceOwner)
        : base(MONITORING_SYNCHRO_SERVICE_ID, serviceOwner)
    {
      this.systemDevice = serviceOwner;
    }

    #endregion

    /// <summary>
    /// Execution of service before corresponding product is launched
    /// </summary>
    /// <param name="arguments">List of object arguments.</param>
    /// <returns>True if Ok</returns>
    public override bool BeforeRun(params object[] arguments)
    {
      // The system is marked Connected (1) before monitoring is initialised on the sub devices.
      systemDevice.ExtraDataParametersManager.GetAttribute(CONNECTION_STATUS_ATTRIBUT_PATH).ChangeFrom( this, CONNECTED_STATE);

      if (systemDevice != null && systemDevice.SubDevices != null)
      {
        // launch monitoring for all subdevices
        foreach (IDeviceBrick _device in systemDevice.SubDevices.Values)
        {
          currentDevice = _device;
          // Only sub devices that offer the Monitoring service are initialised.
          if (currentDevice.SynchronousServiceExists(SUB_SERVICE_ID))
            currentDevice.InitSynchronousDeviceService(SUB_SERVICE_ID, arguments);
        }
      }
      return true;
    }

    /// <summary>
    /// Execution of service after corresponding product is ended
    /// </summary>
    /// <param name="interupted">True if corresponding product has been interupted</param>
    /// <param name="arguments">List of object arguments.</param>
    /// <returns>List of object arguments</returns>
    public override object[] AfterRun(bool interupted, params object[] arguments)
    {
      // Stop monitoring for all subdevices
      foreach (IDeviceBrick _device in systemDevice.SubDevices.Values)
      {
        currentDevice = _device;
        // End is called on every sub device, without the existence check used in BeforeRun.
        currentDevice.EndSynchronousDeviceService(SUB_SERVICE_ID, arguments);
      }
      return new object[0];
    }

    /// <summary>
    /// Execution of service while corresponding product is running
    /// It must be used to read status data from devices and refresh attributes values
    /// </summary>
    protected override void DoOneStep()
    {
      //--------------
      // 1st Wait for the mutex
      ThreadingUtilities.GetInstance().CustomLogicTransactionEvent.WaitOne();

      // Launch monitoring for all subdevices
      foreach (IDeviceBrick _device in systemDevice.SubDevices.Values)
       {
         // Each step runs only after CustomLogicTransactionEvent lets the wait through, and then
         // polls every sub device once.
         currentDevice = _device;
         object[] result = currentDevice.ExecuteSynchronousDeviceService(SUB_SERVICE_ID);
          // Only a single-element false result stops the loop. A null result, another length or
          // true keeps it running. The remaining devices in this step are still polled after Stop,
          // and result[0] must be a bool or the cast throws.
          if (result != null && result.Length == 1 && !((bool)result[0]))
           Stop();
       }
      //--------------
    }
  }
}
