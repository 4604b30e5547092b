namespace ArchitectureLayer.Services
{
	/// <summary>
	/// A service that runs on the caller's thread and returns its results at once.
	/// Inherit from this class and implement DoExecute to build your own service.
	/// </summary>
	public abstract class SynchronousService : Service
	{
		protected SynchronousService(string serviceId, IServiceOwner serviceOwner) : base(serviceId, serviceOwner)
		{
		}

		// the work done by the service
		protected abstract object[] DoExecute(params object[] arguments);

		// called before the service is used, returns false when it cannot be used
		public virtual bool BeforeExecute()
		{
			return true;
		}

		// called when the caller has finished using the service
		public virtual void EndExecute()
		{
		}

		/// <summary>
		/// Runs the service; IsRunning is true while DoExecute works.
		/// </summary>
		public object[] Execute(params object[] arguments)
		{
			isRunning = true;
			try
			{
				return DoExecute(arguments);
			}
			finally
			{
				isRunning = false;
			}
		}
	}
}
