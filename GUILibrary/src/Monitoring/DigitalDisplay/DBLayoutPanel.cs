using System.ComponentModel;
using System.Windows.Forms;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay
{
	/// <summary>
	/// Table layout panel with reduced flicker on redraw.
	/// </summary>
	public class DBLayoutPanel : System.Windows.Forms.TableLayoutPanel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public DBLayoutPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// UserPaint with AllPaintingInWmPaint makes the panel paint itself within WM_PAINT;
			// ResizeRedraw repaints the whole panel on resize.
			SetStyle( ControlStyles.AllPaintingInWmPaint , true);
			SetStyle( ControlStyles.UserPaint , true);
			SetStyle( ControlStyles.OptimizedDoubleBuffer , true);
			SetStyle( ControlStyles.ResizeRedraw , true);
		}
		protected override void OnPaint( PaintEventArgs pe )
		{  
			base.OnPaint (pe);
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			// 
			// DBLayoutPanel
			// 
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
