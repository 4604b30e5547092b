using System.Windows.Forms;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;

namespace AKLoader.Src
{
	/// <summary>
	/// Modal window that shows a screen of the architecture
	/// </summary>
	public class ScreenDialog : Form, IScreenContainer
	{
		private readonly IScreen screen;
		private readonly IPanelLoader hmiManager;
		private bool released;

		public ScreenDialog(IScreen screen, IPanelLoader hmiManager)
		{
			this.screen = screen;
			this.hmiManager = hmiManager;
			Control control = (Control)screen;
			this.ClientSize = control.Size;
			control.Dock = DockStyle.Fill;
			this.Controls.Add(control);
			screen.Display(this, null);
		}

		/// <summary>
		/// A screen that is still busy keeps the window open; it says OnReadyToRelease once done
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The screen is asked once the closing message is done: a button's DialogResult closes the
			// window (under Mono before the button's Click has run), and that Click may release the screen.
			if (!released)
				BeginInvoke(new MethodInvoker(() => { if (!released && screen.Releasing()) { released = true; Close(); } }));
			e.Cancel = !released;
			base.OnFormClosing(e);
		}

		/// <summary>
		/// The window closes only once its screen is released; the HMI manager of the screen goes with it
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			hmiManager.Release();
			base.OnFormClosed(e);
		}

		public void OnReadyToRelease()
		{
			released = true;
			this.Close();
		}

		public bool RequestToReleaseScreen()
		{
			this.Close();
			return released;
		}
	}
}
