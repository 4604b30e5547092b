using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace DefaultServicesModbus.Common
{
	/// <summary>
	/// This type implements the service used by a device to check if an operation is allowed.
	/// </summary>
	
	public class CheckOperationAllowed : SynchronousService
	{
		
		/// <summary>
		/// This must match the literal given to the base constructor, so rename both together.
		/// </summary>
		private const string SERVICE_ID = "CheckOperationAllowed";
		
		/// <summary>
		/// Constructor of the Service.
		/// </summary>
		public CheckOperationAllowed( IDeviceBrick serviceOwner) : base("CheckOperationAllowed", serviceOwner)
		{
		
		}
		
		/// <summary>
		/// Called to execute the service.
		/// </summary>
		/// <param name="arguments">The arguments used by the service.</param>
		protected override object[] DoExecute(params object[] arguments)
		{
			// The arguments are never read, so every operation is allowed, even with null or empty
			// arguments. Callers get a one-element array holding true.
			object[] result = {true};
			return result;
		}       
		
	}
}
