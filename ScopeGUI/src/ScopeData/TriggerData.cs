using System.Collections.Generic;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.ScopeData
{
	/// <summary>
	/// A provider class for getting data for Trigger.
	/// </summary>
	public class TriggerData : WidgetData
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public TriggerData( ServiceManager serviceManager )
		    : base( serviceManager )
		{
		}

		/// <summary>
		/// Gets or sets the supported modes
		/// </summary>
		public List<EnumDataObject> SupportedModes
		{
			get
			{
				// All trigger lists follow one rule: the capability's own list when capabilities
				// exist, otherwise a fresh empty list.
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerModes
				           : new List<EnumDataObject>();
			}
		}

		/// <summary>
		///  Gets or sets the supported types
		/// </summary>
		public List<EnumDataObject> SupportedTypes
		{
			get
			{
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerTypes
				           : new List<EnumDataObject>();
			}
		}

		/// <summary>
		/// /Gets or sets the supported trigger conditions
		/// </summary>
		public List<EnumDataObject> SupportedTriggerConditions
		{
			get
			{
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerConditions
				           : new List<EnumDataObject>();
			}
		}

		/// <summary>
		///  Gets or sets the supported delays, this is the delay trigger also known has temporal occurrence
		/// </summary>
		public List<RateDuration> SupportedDelays
		{
			get
			{
				// Delays and filters share the RateDuration type with channel rates and durations.
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerDelays
				           : new List<RateDuration>();
			}
		}

		/// <summary>
		/// Gets or sets the supported filter values
		/// </summary>
		public List<RateDuration> SupportedFilters
		{
			get
			{
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerFilters
				           : new List<RateDuration>();
			}
		}

		/// <summary>
		/// Gets or sets if this force trigger is supported for the device or not
		/// </summary>
		public bool IsForceTriggerSupported
		{
			get
			{
				// Trigger features default to unsupported when no capabilities are available.
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.ForceTriggerSupported
				           : false;
			}
		}

		/// <summary>
		/// Gets or sets if disable trigger is supported for the device or not
		/// </summary>
		public bool IsTriggerDisableSupported
		{
			get
			{
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.TriggerDisableSupported
				           : false;
			}
		}

		/// <summary>
		/// Gets or sets the multi-Trigger device support or not
		/// </summary>
		public bool MultiTriggerSupported
		{
			get
			{
				return DeviceParameterService.ActiveScopeCapabilities != null
				           ? DeviceParameterService.ActiveScopeCapabilities.MultiTriggerSupported
				           : false;
			}
		}
	}
}
