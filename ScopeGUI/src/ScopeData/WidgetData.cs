using System.Diagnostics;
using ScopeGUI.Architecture;
using ScopeGUI.Services;

namespace ScopeGUI.ScopeData
{
	/// <summary>
	/// Wrapper abstract Class for widget data provider class. Wrapper to hold the common data
	/// </summary>
	public abstract class WidgetData
	{
		private readonly IDeviceParameterService iDeviceParameterService;
		/// <summary>
		/// -1 marks "no maximum set"; derived classes hide this property with their own getter.
		/// </summary>
		private int scopeMaxParameters = -1;

		/// <summary>
		/// Default constructor.
		/// </summary>
		protected WidgetData( ServiceManager serviceManager )
		{
			iDeviceParameterService = serviceManager.GetService<IDeviceParameterService>();
			// Only checked in debug builds; in release a missing service surfaces later as a
			// NullReferenceException on first property access.
			Debug.Assert( iDeviceParameterService != null );
		}

		// Max channels device supports. -1 if not maximum channels device supports
		public int ScopeMaxParameters
		{
			get
			{
				return scopeMaxParameters;
			}
			set
			{
				scopeMaxParameters = value;
			}
		}

		/// <summary>
		/// Gets the device parameter iDeviceParameterService
		/// </summary>
		protected IDeviceParameterService DeviceParameterService
		{
			get
			{
				return iDeviceParameterService;
			}
		}
	}
}
