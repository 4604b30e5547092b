/*
 * Download service for the system device. It gives the base class its own system service id and
 * the id of the device-level download service, and it is marked as a default service.
 */
namespace TesysUSystemServices.Download
{
    using ArchitectureLayer.Architecture.Attributes;
    using RENLAVO.SysDev.Architecture;
    using TesysUSystemServices.Upload;

    [DefaultService(true)]
    public class DownloadProduct : TransfertProduct
    {
        private const string DOWNLOAD_DRIVE_SERVICE_ID = "DownloadDevice";

        private const string DOWNLOAD_SYSTEM_SERVICE_ID = "DownloadSystem";

        public DownloadProduct(SystemDeviceBrick serviceOwner) :
            base(DOWNLOAD_SYSTEM_SERVICE_ID, serviceOwner, DOWNLOAD_DRIVE_SERVICE_ID)
        {
            this.systemDevice = serviceOwner;
        }
    }
}
