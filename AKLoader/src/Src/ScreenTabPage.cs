using System.Windows.Forms;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;

namespace AKLoader.Src
{
	/// <summary>
	/// Tab page of the frame that shows a screen of the HMI
	/// </summary>
	public class ScreenTabPage : TabPage, IScreenContainer
	{
		private readonly AKLoaderFrame frame;
		private readonly IScreen screen;
		private readonly IPanelLoader hmiManager;

		public ScreenTabPage(AKLoaderFrame frame, IScreen screen, string title, IPanelLoader hmiManager) : base(title)
		{
			this.frame = frame;
			this.screen = screen;
			this.hmiManager = hmiManager;
			Control control = (Control)screen;
			control.Dock = DockStyle.Fill;
			this.Controls.Add(control);
			screen.Display(this, null);
		}

		/// <summary>
		/// Release the screen, and its HMI manager with it
		/// </summary>
		/// <returns>False when the screen is still busy; it says OnReadyToRelease once done</returns>
		public bool Release()
		{
			bool released = screen.Releasing();
			if (released)
				hmiManager.Release();
			return released;
		}

		public void OnReadyToRelease()
		{
			hmiManager.Release();
			frame.TabCloseRequestedEvent(this);
		}

		public bool RequestToReleaseScreen()
		{
			bool released = Release();
			if (released)
				frame.TabCloseRequestedEvent(this);
			return released;
		}
	}
}
