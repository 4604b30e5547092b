/*
 * Defines the system-level download service. TransfertProduct receives "DownloadSystem" as this
 * service's id and "DownloadDevice" as the per-device service id, and the owner is kept as the
 * system device.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture;

using RENLAVO.SysDev.System;
using TeSysTSystemServices.Upload;
using RENLAVO.SysDev.Architecture;

namespace TeSysTSystemServices.Download
{
	[DefaultServiceAttribute(true)]
	public class DownloadProduct : TransfertProduct
	{
		#region Constants
		private const string DOWNLOAD_DEVICE_SERVICE_ID = "DownloadDevice";
		private const string DOWNLOAD_SYSTEM_SERVICE_ID = "DownloadSystem";
		#endregion

		#region Constructors
		public DownloadProduct(SystemDeviceBrick serviceOwner)
			: base(DOWNLOAD_SYSTEM_SERVICE_ID, serviceOwner, DOWNLOAD_DEVICE_SERVICE_ID)
		{
			systemDevice = serviceOwner;
		}
		#endregion
	}
}
