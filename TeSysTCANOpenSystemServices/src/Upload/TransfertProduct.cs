using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.FM;
using TeSysTUtilities;

namespace TeSysTCANOpenSystemServices.Upload
{
  /// <summary>
  /// This class enables services to transfer datas between PC and device
  /// </summary>
  public abstract class TransfertProduct : AsynchronousService
  {
    /// <summary>
    /// Correspond au TeSys T CAN Open System Device Brick
    /// </summary>
    protected SystemDeviceBrick systemDevice;

    /// <summary>
    /// Vrai si le transfert c'est bien passé
    /// </summary>
    private Boolean tranferSuceeded;

    /// <summary>
    /// Identifiant pour lancer le service de haut niveau de download
    /// </summary>
    private const string DOWNLOAD_SYSTEM_SERVICE_ID = "DownloadSystem";

    /// <summary>
    /// Identifiant pour lancer le service de haut niveau d'upload
    /// </summary>
    private const string UPLOAD_SYSTEM_SERVICE_ID = "UploadSystem";

    /// <summary>
    /// Identifiant du service de haut niveau (UploadSystem ou DownloadSystem)
    /// </summary>
    private string msSystemServiceId = "";

    /// <summary>
    /// Identifiant du service de bas niveau (UploadDevice ou DownloadDevice)
    /// </summary>
    private string msDeviceServiceId = "";

    /// <summary>
    /// Nom du Groupe dans le Reference Model utilisé pour transfer
    /// </summary>
    private readonly string DOWNLOAD_GROUP = "ModbusSL_DownloadDevice";

    /// <summary>
    /// Identifiant du reset mode register
    /// </summary>
    private readonly string _ResetModeRegId = "00602";

    /// <summary>
    /// name of the value attribute
    /// </summary>
    private readonly string _ValueAttributeName = "Value";

    /// <summary>
    /// lance le transfert ?
    /// </summary>
    private Boolean mbLaunchTransfer;

    #region Public Methods
    
    /// <summary>
    /// Constructor's class
    /// </summary>
    /// <param name="serviceId">Internal service ID</param>
    /// <param name="serviceOwner">Architecture element owner of service</param>
    /// <param name="deviceServiceId"></param>
    protected TransfertProduct(String serviceId, SystemDeviceBrick serviceOwner, String deviceServiceId)
        : base(serviceId, serviceOwner)
    {
      // The system service id decides whether BeforeRun and AfterRun apply the download-only
      // checks. The device service id is the per-device service that LaunchTransfer runs on each
      // sub device.
      this.systemDevice = serviceOwner;
      msSystemServiceId = serviceId;
      msDeviceServiceId = deviceServiceId;
    }

    /// <summary>
    /// Execution of service before corresponding product is launched
    /// </summary>
    /// <param name="arguments">List of object arguments.</param>
    /// <returns>True if Ok</returns>
    public override bool BeforeRun(params object[] arguments)
    {
      // Reset on every run so that a refusal, acceptance or result from an earlier run does not
      // carry over.
      mbLaunchTransfer = false;
      tranferSuceeded = false;
      if (msSystemServiceId == DOWNLOAD_SYSTEM_SERVICE_ID)
      {
        // Only a download asks the device whether it may start. Any other system service id always
        // launches the transfer.
        IReadWriteUtils _rwUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
        // When no read/write utilities can be created, BeforeRun still succeeds, but
        // mbLaunchTransfer stays false, so OnRun transfers nothing.
        if (_rwUtils == null)
          return true;

        mbLaunchTransfer = _rwUtils.CanLaunchDownload(systemDevice);
      }
      else
        mbLaunchTransfer = true;
      
      // Always true. A refused download is carried by mbLaunchTransfer, not by this return value.
      return true;
    }

    /// <summary>
    /// Get value of reset mode register current
    /// </summary>
    private ushort GetCurrentValueofResetModeReg()
    {
      // Stays null when no sub device model has the group or the parameter, and the method then
      // returns 0.
      IParameter _resetModeRegister = null;
      ushort _usInValue = 0;

      foreach (IDeviceBrick _device in systemDevice.SubDevices.Values)
      {
        foreach(IModel _model in _device.ParametersManager.GetModels())
        {
          IGroup _currentGroup = _model.GetGroup(DOWNLOAD_GROUP);
          if (_currentGroup != null)
          {
            _resetModeRegister = _currentGroup.GetParameter(_ResetModeRegId);
            if (_resetModeRegister != null)
            {
              break;
            }
          }
        }
        // The inner break only leaves the model loop, so this break is needed to stop searching
        // the other sub devices once the register is found.
        if (_resetModeRegister != null)
          break;
      }

      if (_resetModeRegister != null)
      {
        IAttribute _valueAttribute = _resetModeRegister.GetAttribute(_ValueAttributeName);
        // If the value cannot be parsed as an unsigned 16-bit number, TryParse sets _usInValue to
        // 0, so a missing or unparsable value reads as 0.
        if (_valueAttribute != null)
          ushort.TryParse(_valueAttribute.AsObject().ToString(), out _usInValue);
      }
      
      return _usInValue;
    }

    /// <summary>
    /// Execution of service when corresponding product is ended
    /// </summary>
    /// <param name="interupted">True if corresponding product has been interupted</param>
    /// <param name="arguments">List of object arguments.</param>
    /// <returns>List of object arguments</returns>
    public override object[] AfterRun(bool interupted, params object[] arguments)
    {
      // Only a download that was actually launched is checked afterwards. An upload returns the
      // result left by LaunchTransfer.
      if (msSystemServiceId == DOWNLOAD_SYSTEM_SERVICE_ID && mbLaunchTransfer)
      {
        UInt16 usMarkerBitsCondTest = 0;
        // Read Config Register conditional test
        IReadWriteUtils _rwUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
        // Without read/write utilities the check cannot run, so the transfer is reported as
        // failed.
        if (_rwUtils == null)
        {
          tranferSuceeded = false;
          return new object[] { tranferSuceeded };
        }
        // If the connection fails, nothing is compared and the result from LaunchTransfer is
        // returned unchanged.
        if (_rwUtils.ConnectToDevice())
        {
          _rwUtils.ReadResetModeRegister(ref usMarkerBitsCondTest);
          ushort _uBitFieldInPc = GetCurrentValueofResetModeReg(); // Current value of Download mode register in PC software
          bool _match = true;
          // Only bits 0 to 2 are compared. For example, a PC value of 0x0005 and a device value of
          // 0x000D match, because they differ only in bit 3.
          for (ushort i = 0; i < 3; i++)
          { 
            if (RegisterUtilities.GetBitState(_uBitFieldInPc, i) != RegisterUtilities.GetBitState(usMarkerBitsCondTest, i))
            {
              _match = false;
              break;
            }
          }
          if (_match)
          {
            //Disable marker bits
            ushort _usConfigRegValueAux = 0;
            // Only bit 0 is cleared and the other bits are kept as read, so 0x0007 becomes 0x0006.
            // A failed read writes nothing, so the device's other bits are not wiped.
            if (_rwUtils.ReadConfigRegister(ref _usConfigRegValueAux))
            {
              _usConfigRegValueAux = RegisterUtilities.SetBitValue(_usConfigRegValueAux, 0, false);
              _rwUtils.WriteConfigRegister(_usConfigRegValueAux);
            }
             _rwUtils.DisconnectFromDevice();
          }
          else
          {
            // The connection is released before the modal dialog, which waits for the user.
            _rwUtils.DisconnectFromDevice();
            MsgConf _messageConfig = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, TeSysTResources.Properties.Resources.ResourceManager.GetString("MENUID_TRANSFPC2D", System.Threading.Thread.CurrentThread.CurrentUICulture));
            System.Collections.Generic.List<string> messageList = new System.Collections.Generic.List<string>();
            messageList.Add(TeSysTResources.Properties.Resources.ResourceManager.GetString("REPORT_TRANSFPC2DNOK", System.Threading.Thread.CurrentThread.CurrentUICulture));
            messageList.Add(TeSysTResources.Properties.Resources.ResourceManager.GetString("REPORT_STAYCONF", System.Threading.Thread.CurrentThread.CurrentUICulture));
            systemDevice.FunctionManager.DisplayMessageDialogBox(_messageConfig, messageList);
            // A mismatch turns the result into a failure even when every device service succeeded.
            tranferSuceeded = false;
          }
        }
      }
      return new object[] { tranferSuceeded };
    }

    #endregion

    /// <summary>
    /// Execution of service while corresponding product is running
    /// </summary>
    /// <param name="arguments">List of object arguments.</param>
    protected override void OnRun(params object[] arguments)
    {
      // OnRun does nothing when BeforeRun did not allow the transfer.
      if (mbLaunchTransfer)
      {
        // launch Bottom-up or Top-Down transfer for all SubDevices
        LaunchTransfer();
      }
    }

    #region Private Methods

    /// <summary>
    /// Launch Bottom-up or Top-Down transfer for all SubDevices
    /// </summary>
    private void LaunchTransfer()
    {
      // Starts false, so if no sub device offers the service, the transfer is reported as failed.
      tranferSuceeded = false;
      foreach (IDeviceBrick _device in systemDevice.SubDevices.Values)
      {
        if (_device.SynchronousServiceExists(msDeviceServiceId))
        {
          // Execute synchronous service UploadDevice or DownloadDevice for all Device
          object[] result = _device.ExecuteSynchronousDeviceService(msDeviceServiceId, null);
          // The first device that fails ends the transfer, so a later success cannot hide it.
          // result[0] must be a bool or the cast throws.
          tranferSuceeded = (bool)result[0];
          if (!tranferSuceeded)
          {
            break;
          }
        }
      }
    }
    #endregion
  }
}
