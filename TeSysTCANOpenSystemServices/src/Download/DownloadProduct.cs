using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysTCANOpenSystemServices.Download
{
  /// <summary>
  /// This service enables to initiate transfer to the (sub)device
  /// </summary>
  [DefaultService(true)]
  public class DownloadProduct : Upload.TransfertProduct
  {
    #region Constants

    /// <summary>
    /// Service Id
    /// </summary>
    private const string DOWNLOAD_DEVICE_SERVICE_ID = "DownloadDevice";

    /// <summary>
    /// This id equals the DownloadSystem id tested in the base class. That match enables the
    /// CanLaunchDownload pre-check and, after the transfer, the reset mode register comparison with
    /// the marker bit clearing.
    /// </summary>
    private const string DOWNLOAD_SYSTEM_SERVICE_ID = "DownloadSystem";

    #endregion Constants
    /// <summary>
    /// Constructor's class
    /// </summary>
    /// <param name="serviceOwner">serviceOwner SystemDevice </param>
    public DownloadProduct(SystemDeviceBrick serviceOwner)
        : base(DOWNLOAD_SYSTEM_SERVICE_ID, serviceOwner, DOWNLOAD_DEVICE_SERVICE_ID)
    {
      this.systemDevice = serviceOwner;
    }

  }
}
