using System;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;

namespace TeSysTSystemServices.Common
{
	/// <summary>
	/// Synchronous service registered as "CheckCompatibilityData"; its owner must be a
	/// SystemDeviceBrick.
	/// </summary>
	public class CheckCompatibilityData : SynchronousService
	{
		#region Members
		/// <summary>
		/// Link to SystemDeviceBrick for device management
		/// </summary>
		private readonly SystemDeviceBrick systemDeviceBrick;
		#endregion
		#region Constructor
		/// <summary>
		/// Constructor of Class CheckCompatibilityData.  
		/// </summary> 
		/// <param name="serviceOwner"> service owner element</param> 
		public CheckCompatibilityData(IArchitectureElement serviceOwner)
			: base("CheckCompatibilityData", serviceOwner)
		{
			// The owner must be both an IServiceOwner and a SystemDeviceBrick; any other owner
			// makes one of the casts throw InvalidCastException.
			systemDeviceBrick = (SystemDeviceBrick)serviceOwner;
		}
		#endregion
		#region Methods
		
		/// <summary>
		/// Returns the compatibility test result.
		/// </summary>
		/// <param name="arguments">Service arguments.</param>
		/// <returns>Array holding the compatibility test result.</returns>
		protected override object[] DoExecute(params object[] arguments)
		{
			// The result is the type's default value, so it never depends on the arguments or the
			// device.
			CompatibilityTestResult result = default(CompatibilityTestResult);
			return new object[] { result };
			
		} // DoExecute
		#endregion
	}
}
