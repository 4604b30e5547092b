using ScopeGUI.Services;

namespace ScopeGUI.ScopeData
{
	/// <summary>
	/// A provider class for getting data for Settings.
	/// </summary>
	public class SettingsData : WidgetData
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public SettingsData( ServiceManager serviceManager )
		    : base( serviceManager )
		{
		}

		/// <summary>
		/// Positive value - max channels that user can configure for a device
		/// </summary>
		public int ScopeMaxParameters
		{
			get
			{
				// Hides the base property; 0 settings when no capabilities are available.
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.MaxSupportedSettings
				           : 0;
			}
		}
	}
}
