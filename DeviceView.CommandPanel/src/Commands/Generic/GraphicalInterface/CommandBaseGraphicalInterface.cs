/*
 * Builds a command panel tile: a title bar holding a picture and a label, above a controls panel
 * that other code fills. The title picture is chosen from an enabled image and a disabled image.
 * While auto-update is on, it is re-chosen when either image is set, when auto-update is toggled,
 * and, once Initialize has attached the handlers, on any Enabled or Visible change. Title text and
 * colors go through helpers that use Invoke to reach the control's UI thread, so other threads may
 * call them. The stored default size also feeds the DefaultSize override.
 */
using System;
using System.Drawing;

using System.Windows.Forms;


namespace DeviceView.CommandPanel.Commands.Generic.GraphicalInterface
{
	public partial class CommandBaseGraphicalInterface : UserControl, ICommandBaseGraphicalInterface
	{
		/// <summary>
		/// Width and height start at the designer size of 108 by 108 and are what DefaultSize
		/// returns; SetDefaultSize changes them without resizing the control.
		/// </summary>
		private int defaultWidth= 108;
		private int defaultHeight= 108;

		private System.Drawing.Image commandEnabledTitlePicture= null;
		private System.Drawing.Image commandDisabledTitlePicture= null;
		private bool titlePictureAutoUpdate= true;

		public CommandBaseGraphicalInterface()
		{
			InitializeComponent();
			TitlePictureVisible= true;
			TitlePicture= null;//-- To ensure default empty image
		}

		public int DefaultWidth { get { return defaultWidth; } }
		public int DefaultHeight { get { return defaultHeight; } }
		public void SetDefaultSize(int defaultWidth, int defaultHeight)
		{
			this.defaultWidth= defaultWidth;
			this.defaultHeight= defaultHeight;
		}
		public void SetDefaultAndCurrentSize(int defaultWidth, int defaultHeight)
		{
			this.defaultWidth= defaultWidth;
			this.defaultHeight= defaultHeight;

			if (InvokeRequired)
			{
				// Off the UI thread the fields are already written by this point. Invoke then
				// re-runs this method on the UI thread and blocks until it finishes, and the early
				// return keeps Size from being set on the calling thread.
				Invoke(new SetSizeWidthAndHeightDelegate(SetDefaultAndCurrentSize), new object[] { defaultWidth, defaultHeight });
				return;
			}

			Size= new Size(defaultWidth, defaultHeight);
		}
		public void SetDefaultSize(Size defaultSize) { SetDefaultSize(defaultSize.Width, defaultSize.Height); }
		public void SetDefaultAndCurrentSize(Size defaultSize) { SetDefaultAndCurrentSize(defaultSize.Width, defaultSize.Height); }

		public Image CommandEnabledTitlePicture { get { return commandEnabledTitlePicture; } set { commandEnabledTitlePicture= value; AutoUpdateTitlePicture(); } }
		public Image CommandDisabledTitlePicture { get { return commandDisabledTitlePicture; } set { commandDisabledTitlePicture= value; AutoUpdateTitlePicture(); } }

		protected void AutoUpdateTitlePicture() { if (TitlePictureAutoUpdate) { UpdateTitlePicture(); } }
		/// <summary>
		/// Starts from the disabled picture and swaps in the enabled one only when Enabled is true;
		/// a null choice leaves the picture box empty. Example: with Enabled false, the disabled
		/// image is shown even when it is null.
		/// </summary>
		public virtual void UpdateTitlePicture()
		{
			Image image= CommandDisabledTitlePicture;
			if (Enabled) { image= CommandEnabledTitlePicture; }

			TitlePicture= image;
		}

		/// <summary>
		/// These handlers run only after Initialize attaches them, so before that, changing Enabled
		/// or Visible leaves the picture as it was.
		/// </summary>
		protected virtual void EnabledChangedHandler(object sender, EventArgs eventArguments) { AutoUpdateTitlePicture(); }
		protected virtual void VisibleChangedHandler(object sender, EventArgs eventArguments) { AutoUpdateTitlePicture(); }

		public bool TitlePictureAutoUpdate { get { return titlePictureAutoUpdate; } set { titlePictureAutoUpdate= value; AutoUpdateTitlePicture(); } }

		protected override Size DefaultSize { get { return new Size(DefaultWidth, DefaultHeight); } }
		public TableLayoutPanel TableLayoutPanel { get { return tableLayoutPanel; } }
		public Label TitleLabel { get { return titleLabel; } }
		public Panel ControlsPanel { get { return controlsPanel; } }

		#region ICommandBaseGraphicalInterface Members

		public Color TitleBackColor { get { return titleLabel.BackColor; } set { SetTitleBackColor(value); } }
		public Color TitleForeColor { get { return titleLabel.ForeColor; } set { SetTitleForeColor(value); } }
		public virtual string Title { get { return titleLabel.Text; } set { SetTitle(value); } }

		#region ICommandGraghicalInterface Members

		public virtual Control Control { get { return this; } }

		#endregion //-- ICommandGraghicalInterface Members

		#region ILockableObject Members

		public virtual void Initialize()
		{
			EnabledChanged += new EventHandler(EnabledChangedHandler);
			VisibleChanged += new EventHandler(VisibleChangedHandler);
		}

		/// <summary>
		/// Detaching with new delegate instances works because delegate removal matches on target
		/// and method, not on the instance.
		/// </summary>
		public virtual void Release()
		{
			EnabledChanged -= new EventHandler(EnabledChangedHandler);
			VisibleChanged -= new EventHandler(VisibleChangedHandler);
		}

		#endregion //-- ILockableObject Members

		/// <summary>
		/// Writes the picture box directly and bypasses the enabled/disabled choice; while
		/// TitlePictureAutoUpdate is on, the next automatic update overwrites it.
		/// </summary>
		public Image TitlePicture { get { return titlePictureBox.Image; } set { titlePictureBox.Image= value; } }
		public bool TitlePictureVisible { get { return titlePicturePanel.Visible; } set { titlePicturePanel.Visible= value; } }

		/// <summary>
		/// Forwards to the Control properties, so setting Enabled here raises EnabledChanged and,
		/// once initialized, refreshes the title picture.
		/// </summary>
		bool ICommandBaseGraphicalInterface.Enabled { get { return Enabled; } set { Enabled= value; } }
		bool ICommandBaseGraphicalInterface.Visible { get { return Visible; } set { Visible= value; } }

		#endregion //-- ICommandBaseGraphicalInterface Members

		#region Thread-safe methods
		protected delegate void SetBoolDelegate(bool value);
		protected delegate void SetBoolSenderDelegate(object sender, bool value);
		protected delegate void SetColorDelegate(Color color);
		protected delegate void SetColorSenderDelegate(object sender, Color color);
		protected delegate void SetSizeWidthAndHeightDelegate(int width, int height);
		protected delegate void SetSizeWidthAndHeightSenderDelegate(object sender, int width, int height);
		protected delegate void SetTextDelegate(string text);
		protected delegate void SetTextSenderDelegate(object sender, string text);
		protected delegate void SetVoidDelegate();
		protected delegate void SetVoidSenderDelegate(object sender);

		protected void SetTitleBackColor(Color color)
		{
			// All three setters follow one pattern: off the UI thread, Invoke re-enters the method
			// synchronously on the UI thread and the calling thread returns, so only the UI thread
			// touches the label.
			if (InvokeRequired)
			{
				Invoke(new SetColorDelegate(SetTitleBackColor), new object[] { color });
				return;
			}

			titleLabel.BackColor= color;
		}

		protected void SetTitleForeColor(Color color)
		{
			if (InvokeRequired)
			{
				Invoke(new SetColorDelegate(SetTitleForeColor), new object[] { color });
				return;
			}

			titleLabel.ForeColor= color;
		}

		protected void SetTitle(string title)
		{
			if (InvokeRequired)
			{
				Invoke(new SetTextDelegate(SetTitle), new object[] { title });
				return;
			}

			titleLabel.Text= title;
		}
		#endregion
	}
}
