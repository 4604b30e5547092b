/*
 * Asynchronous "UploadSystem" service that runs the "UploadDevice" synchronous service on the
 * owner and each sub-device, depth-first, and returns from AfterRun whether every run succeeded.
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
	public class DefaultUploadDrive : AsynchronousService
	{
		private const string SERVICE_ID = "UploadSystem";
		private const string UPLOAD_DEVICE_SERVICE_ID = "UploadDevice";
		private readonly IDeviceBrick systemDevice;
 		private bool uploadSuceeded;
		private delegate object[] ExecSyncService( string serviceId,params object[] arguments);
		public DefaultUploadDrive( IDeviceBrick serviceOwner)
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
			// Holds OnRun's result, which is false by default when OnRun did not assign it.
			return new object[] { uploadSuceeded};
		}
		protected override void OnRun( params object[] arguments)
		{
			uploadSuceeded = LaunchUpload( systemDevice);
		}
		#endregion

		/// <summary>
		/// Devices lacking the service count as success, and the reply's first element must be a
		/// boxed bool. &amp;= evaluates every subtree, so one failure does not stop uploads from
		/// later devices.
		/// </summary>
		private bool LaunchUpload( IDeviceBrick device)
		{
			object[] resDevice = new object[] { true};
			if( device.SynchronousServiceExists( UPLOAD_DEVICE_SERVICE_ID))
			{
				resDevice = device.ExecuteSynchronousDeviceService( 
					UPLOAD_DEVICE_SERVICE_ID);
			}
			bool finalRes = (bool)resDevice[ 0];
			foreach( IDeviceBrick subdevice in device.SubDevices.Values)
			{
				finalRes &= LaunchUpload( subdevice);
			}
			return finalRes;
		}
	}
}
