using KernelInterfaces.Architecture;

// Technical layer, generic code

namespace ArchitectureLayer.Services
{
	/// <summary>
	/// Services are synchronous or asynchronous, graphical or not.
	/// Asynchronous services can be launched in a new Thread.
	/// Graphical services manage screens : They can instanciate new screens.
	/// This abstract class will be inherit by all the services you will build inside the platform
	/// </summary>
	public abstract class Service
	{
		protected string id;
		protected bool isRunning;
		protected IServiceOwner owner;
		protected ArchitectureLayer.Architecture.IKernel kernel;
		/// <summary>
		/// Defaults to true; subclasses clear it to skip access-rights checks.
		/// </summary>
		protected bool checkAuthorization = true; //For example, a login window doesn't check the access rights
	
		//constructor
		protected Service(string serviceId, IServiceOwner serviceOwner)
		{
			this.id = serviceId;
			owner = serviceOwner;
			// Services start not running; the asynchronous subclasses set and clear isRunning.
			isRunning = false;
		}
		
		public string Id
		{
			set
			{
				id = value;
			}
			get
			{
				return id;
			}
		}
		public bool IsRunning 
		{
			get
			{
				return isRunning;
			}
		}
		public IServiceOwner Owner 
		{
			get
			{
				return owner;
			}
		}
		/// <summary>
		/// Set-only; it is left null until someone assigns it, and Run asserts that it is set.
		/// </summary>
		public ArchitectureLayer.Architecture.IKernel Kernel
		{
			set
			{
				kernel = value;
			}
		}
		public bool CheckAuthorization
		{
			get
			{
				return checkAuthorization;
			}
		}

	}

}
