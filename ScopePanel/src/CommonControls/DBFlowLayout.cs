using System.Windows.Forms;
using System.ComponentModel;

namespace ScopePanel.CommonControls
{
	/// <summary>
	/// Flow layout panel with the same paint styles as DBTableLayout. Unlike it, this panel still
	/// scrolls to a child that receives focus.
	/// </summary>
	public class DBFlowLayout : FlowLayoutPanel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		public DBFlowLayout()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			SetStyle(ControlStyles.AllPaintingInWmPaint, true );
			SetStyle(ControlStyles.UserPaint, true );
			SetStyle(ControlStyles.ResizeRedraw, true );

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
