using KernelInterfaces.Architecture;

namespace ArchitectureLayer.Services
{
	/// <summary>
	/// A service that runs asynchronously and only once.
	/// This abstract class will have to be inherited by the classes needing to be launched as async services - and run only once - .
	/// </summary>
	public abstract class AsynchronousServiceSingle : AsynchronousService
	{
		/// <summary>
		/// Adds nothing to the base class; the subclass's OnRun runs once per Run call.
		/// </summary>
		protected AsynchronousServiceSingle(string serviceId,IServiceOwner serviceOwner): base(serviceId,serviceOwner)
		{
		}

	}
}
