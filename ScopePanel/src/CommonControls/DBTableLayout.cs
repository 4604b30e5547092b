using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace ScopePanel.CommonControls
{
	/// <summary>
	/// Table layout panel that paints everything in WM_PAINT through its own painting and repaints
	/// entirely on resize.
	/// </summary>
	public class DBTableLayout : TableLayoutPanel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		public DBTableLayout()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			SetStyle(ControlStyles.AllPaintingInWmPaint, true );
			SetStyle(ControlStyles.UserPaint, true );
			SetStyle(ControlStyles.ResizeRedraw, true );

		}

		/// <summary>
		/// When a child component gets the focus, this method prevents the
		/// containing panel from scrolling.
		/// </summary>
		/// <param name="activeControl">window of the child control that is getting the focus</param>
		/// <returns>the point where the child control is located</returns>
		protected override Point ScrollToControl(Control activeControl)
		{
			// DisplayRectangle.Location already includes the current scroll offset, so returning
			// it leaves the scroll position unchanged.
			return DisplayRectangle.Location;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(  bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
