using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.ScopeData
{
	/// <summary>
	/// A provider class for getting data for Capture.
	/// </summary>
	public class CaptureData : WidgetData
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public CaptureData( ServiceManager serviceManager )
		    : base( serviceManager )
		{
		}

		/// <summary>
		/// Gets and sets capture supported status
		/// </summary>
		public bool CaptureDataSupported
		{
			get
			{
				// Capabilities can be null before a device is active; capture is then reported as
				// unsupported.
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.CaptureDataSupported
				           : false;
			}
		}

		/// <summary>
		/// A positive value - max channels get user configured(device dependent)
		/// </summary>
		public int ScopeMaxParameters
		{
			get
			{
				// Hides the base ScopeMaxParameters; the value returned depends on the static type
				// of the reference used.
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.MaxSupportedCapturedData
				           : 0;
			}
		}
	}
}
