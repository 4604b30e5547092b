using System.Collections.Generic;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.ScopeData
{
	/// <summary>
	/// A provider class for getting data for Channels.
	/// </summary>
	public class ChannelData : WidgetData
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public ChannelData( ServiceManager serviceManager )
		    : base( serviceManager )
		{
		}

		/// <summary>
		/// Gets or sets the supported durations. These value are presents to user as available duration compatible with the device
		/// </summary>
		public List<RateDuration> SupportedDurations
		{
			get
			{
				// Each call returns a new empty list when there are no capabilities, so adding to
				// it has no lasting effect.
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.SupportedDurations
				           : new List<RateDuration>();
			}
		}

		/// <summary>
		/// Positive value - max channels device supports
		/// </summary>
		public int ScopeMaxParameters
		{
			get
			{
				// Hides the base property and reports 0 channels when no capabilities are
				// available.
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.MaxSupportedChannels
				           : 0;
			}
		}

		/// <summary>
		/// Gets or sets the supported rates. These value are presents to user as available rates compatible with the device
		/// </summary>
		public List<RateDuration> SupportedRates
		{
			get
			{
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.SupportedRates
				           : new List<RateDuration>();
			}
		}

		/// <summary>
		/// Gets or sets the list of pre-defined caluse rates for Channel component.
		/// </summary>
		public List<Preset> SupportedPresetRates
		{
			get
			{
				// Returns the capability list itself when present, so changes made by callers
				// affect the shared capabilities.
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.SupportedPresetRates
				           : new List<Preset>();
			}
		}

		/// <summary>
		/// Holds the supported Rdc
		/// </summary>
		public List<Rdc> SupportedRdc
		{
			get
			{
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.SupportedRdc
				           : new List<Rdc>();
			}
		}
	}
}
