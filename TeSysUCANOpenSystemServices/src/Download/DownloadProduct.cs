/*
 * Download variant of the shared transfer service. It registers under the system download ID and
 * names the per-device download service, so the base class checks whether a download may start and
 * then runs that service on each sub-device.
 */
using TeSysUResources;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using TeSysUCANOpenSystemServices.Upload;
using ParametersManager.Valorizations;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using TeSysUUtilities;
using ArchitectureLayer.Architecture.Attributes;


namespace TeSysUCANOpenSystemServices.Download
{
    [DefaultServiceAttribute(true)]
    public class DownloadProduct : TransfertProduct
    {
        #region INVARIANTS

        private const string DOWNLOAD_DEVICE_SERVICE_ID = "DownloadDevice";
        private const string DOWNLOAD_SYSTEM_SERVICE_ID = "DownloadSystem";

        #endregion INVARIANTS

        #region CONSTRUCTEURS


        public DownloadProduct(SystemDeviceBrick serviceOwner)
            : base(DOWNLOAD_SYSTEM_SERVICE_ID, serviceOwner,DOWNLOAD_DEVICE_SERVICE_ID )
        {
            systemDevice = serviceOwner;
        }

        #endregion CONSTRUCTEURS
    }
}
