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

		public ScreenTabPage(AKLoaderFrame frame, IScreen screen, string title) : base(title)
		{
			this.frame = frame;
			this.screen = screen;
			Control control = (Control)screen;
			control.Dock = DockStyle.Fill;
			this.Controls.Add(control);
			screen.Display(this, null);
		}

		/// <summary>
		/// Release the screen
		/// </summary>
		/// <returns>False when the screen is still busy; it says OnReadyToRelease once done</returns>
		public bool Release()
		{
			return screen.Releasing();
		}

		public void OnReadyToRelease()
		{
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
