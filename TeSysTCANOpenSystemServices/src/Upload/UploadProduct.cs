using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysTCANOpenSystemServices.Upload
{
  /// <summary>
  /// This service enables  to upload datas from the (sub)device
  /// </summary>
  [DefaultService(true)]
  public class UploadProduct : TransfertProduct
  {
   
    #region Constants
    /// <summary>
    /// Service Id
    /// </summary>
    private const string UPLOAD_DEVICE_SERVICE_ID = "UploadDevice";

    /// <summary>
    /// Passed to the base class as the system service id. Because it is not DownloadSystem, the
    /// base class skips the download checks, always launches the transfer, and runs UploadDevice on
    /// each sub device.
    /// </summary>
    private const string UPLOAD_SYSTEM_SERVICE_ID = "UploadSystem";

    #endregion Constants

    /// <summary>
    /// Constructor's class
    /// </summary>
    /// <param name="serviceOwner">serviceOwner SystemDevice </param>
    public UploadProduct(SystemDeviceBrick serviceOwner)
        : base(UPLOAD_SYSTEM_SERVICE_ID, serviceOwner, UPLOAD_DEVICE_SERVICE_ID)
    {
    }

  }
}
