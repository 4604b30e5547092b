/*
 * Asynchronous "DownloadSystem" service that runs the "DownloadDevice" synchronous service on the
 * owner and every sub-device, depth-first, and reports in AfterRun whether all of them succeeded.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.DefaultServicesModbus
{
	[DefaultService( true)]
	public class DefaultDownloadDrive : AsynchronousService
	{
		private const string SERVICE_ID = "DownloadSystem";
		private const string DOWNLOAD_DEVICE_SERVICE_ID = "DownloadDevice";
		private readonly IDeviceBrick systemDevice;
 		private bool downloadSuceeded;
		private delegate object[] ExecSyncService( string serviceId,params object[] arguments);
		public DefaultDownloadDrive( IDeviceBrick serviceOwner)
			: base( SERVICE_ID, serviceOwner)
		{
			systemDevice = serviceOwner;
		}
		#region Expert Methods
		public override bool BeforeRun( params object[] arguments)
		{
			return true;
		}
		public override object[] AfterRun( bool interupted, params object[] arguments)
		{
			// Holds OnRun's result; if OnRun never assigned it, the field keeps its default,
			// false.
			return new object[] { downloadSuceeded};
		}
		protected override void OnRun( params object[] arguments)
		{
			downloadSuceeded = LaunchDownload( systemDevice);
		}
		#endregion

		/// <summary>
		/// A device without the service counts as success, and the first reply element must be a
		/// boxed bool. Because &amp;= evaluates its right side every time, one failing device does
		/// not stop the walk.
		/// </summary>
		private bool LaunchDownload( IDeviceBrick device)
		{
			object[] resDevice = new object[] { true};
			if( device.SynchronousServiceExists( DOWNLOAD_DEVICE_SERVICE_ID))
			{
				resDevice = device.ExecuteSynchronousDeviceService( 
					DOWNLOAD_DEVICE_SERVICE_ID);
			}
			bool finalRes = (bool)resDevice[ 0];
			foreach( IDeviceBrick subdevice in device.SubDevices.Values)
			{
				finalRes &= LaunchDownload( subdevice);
			}
			return finalRes;
		}
	}
}
