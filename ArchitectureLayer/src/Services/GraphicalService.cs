using System.Windows.Forms;
using System.Drawing;
using ArchitectureLayer.HMI;

namespace ArchitectureLayer.Services
{
	/// <summary>
	/// A graphical service instanciate a screen. The screen can later be used by the service owner.
	/// Inherit from this class to building your own service
	/// </summary>
	public abstract class GraphicalService : Service
	{
        /// <summary>
        /// Holds at most one screen; releasing or unloading only clears this reference.
        /// </summary>
        private IDomainScreen screen;
		
		/// <summary>
		/// Id and owner are passed to the base Service.
		/// </summary>
		protected GraphicalService(string serviceId,IServiceOwner serviceOwner) : base(serviceId,serviceOwner)
		{
		}
		
		/// <summary>
		/// The service creates a screen. At this time, the service has no possibility to 
		/// set its size, it will be done later by the owner service.
		/// The services implements at least this method, that has not to wait for user inputs.
		/// </summary>
		public virtual bool CreateScreen()
		{
			// Runs on the caller's thread; the subclass decides whether it blocks.
			return InstanciateNewScreen();
		}
		/// <summary>
		/// The service creates a screen. At this time, it can set its size to the size of the returned control size.
		/// The implemantation awaited by the user is returning a size and directly updating the size of the screen provided by 
		/// this method.
		/// If it is not the case (If a user want to wait for a inputs (graphically or physically)
		/// This method becomes blocking. It is the designer responsibility to manage the 
		/// waiting for user input.
		/// </summary>
		public virtual bool CreateScreen(out Size controlSize)
		{
			// The size is returned so the owner can size its container; the implementation may
			// block for user input.
			return InstanciateNewScreen(out controlSize);
		}
        protected abstract bool InstanciateNewScreen();
        protected abstract bool InstanciateNewScreen(out Size controlSize);


        public void ScreenReleased(ArchitectureLayer.HMI.IDomainScreen releasedScreen)
		{
			// Compared by reference, so releasing a different screen leaves the stored one
			// untouched.
			if(screen == releasedScreen)
			{
				screen = null;
			}
		}

		/// <summary>
		/// Releases all screens owned by service.
		/// </summary>
		public virtual void UnloadAllScreens()
		{
			// Only the reference is dropped; nothing is disposed here.
			screen = null;
		}

		/// <summary>
		/// Allows to set the content of a screen to a panel
		/// </summary>
		/// <param name="panel">The panel of the screen</param>
		public virtual void SetPanel(Control panel)
		{
		}

	}
}
