using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace TeSysTSystemServices.Upload
{
    /// <summary>
    /// Provide the Upload product service to the client.
    /// </summary>
    [DefaultService(true)]
    public class UploadProduct : TransfertProduct
	{
		#region Variables

		private const string UPLOAD_DEVICE_SERVICE_ID = "UploadDevice";
        /// <summary>
        /// Must match the base class's UPLOAD_SYSTEM_SERVICE_ID, or AfterRun skips the config-mode
        /// 601 update.
        /// </summary>
        private const string UPLOAD_SYSTEM_SERVICE_ID = "UploadSystem";

        #endregion

        /// <summary>
        /// Constructs a new UploadProduct.
        /// </summary>
        /// <param name="serviceOwner">The owner of the service instance.</param>
        public UploadProduct(SystemDeviceBrick serviceOwner) : base(UPLOAD_SYSTEM_SERVICE_ID, serviceOwner, UPLOAD_DEVICE_SERVICE_ID)
        { }

    }
}
