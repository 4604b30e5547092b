/*
 * Declares a default service with the identifier UploadSystem for a system device, and passes
 * UploadDevice, the service that BeforeConnectedMode runs, to its TransfertProduct base.
 */
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;

namespace TesysUSystemServices.Upload
{
    [DefaultService(true)]
    public class UploadProduct : TransfertProduct
    {
        private const string UPLOAD_DRIVE_SERVICE_ID = "UploadDevice";
        private const string UPLOAD_SYSTEM_SERVICE_ID = "UploadSystem";

        public UploadProduct(SystemDeviceBrick serviceOwner) : base(UPLOAD_SYSTEM_SERVICE_ID, serviceOwner, UPLOAD_DRIVE_SERVICE_ID)
        {
        }
    }
}
