/*
 * Windows Forms control that fills itself with one docking manager and exposes it through a
 * read-only property, so callers can dock windows into it. The constructor builds the manager,
 * then subscribes empty handlers to its content added and removed events. At design time, a
 * companion designer removes all verbs, disables drop, sets a white background and draws help text
 * showing the current Dock value.
 */
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Zallanex.Windows.Forms.Docker;

namespace FBEditor
{
	/// <summary>
	/// Control that hosts a dock manager so that windows can be docked.
	/// </summary>
	[Description("This UI controls allows to dock the windows")]
	[Designer(typeof(DockHolderDesigner) )]
	[ToolboxItem(true)]
	public class DockHolder : System.Windows.Forms.Control
	{
		private Zallanex.Windows.Forms.Docker.DockManager dockManager1;
		private System.ComponentModel.Container components = null;

		public DockHolder()
		{
			InitializeComponent();
			dockManager1.ContentAdded += new Zallanex.Windows.Forms.Docker.DockManager.ContentEventHandler(dockManager1_ContentAdded);
			dockManager1.ContentRemoved += new Zallanex.Windows.Forms.Docker.DockManager.ContentEventHandler(dockManager1_ContentRemoved);	
			
		}

		protected override void Dispose(bool disposing)
		{
			// Only the components container is disposed here; dockManager1 is a child control, so
			// base.Dispose releases it.
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.dockManager1 = new Zallanex.Windows.Forms.Docker.DockManager();
			this.SuspendLayout();
			// 
			// dockManager1
			// 
			this.dockManager1.ActiveAutoHideContent = null;
			this.dockManager1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dockManager1.Location = new System.Drawing.Point(0, 0);
			this.dockManager1.Name = "dockManager1";
			this.dockManager1.Size = new System.Drawing.Size(272, 696);
			this.dockManager1.TabIndex = 0;
			this.dockManager1.AutoScroll = false ;
			
			this.Controls.Add(this.dockManager1);
			this.Name = "TabHolder";
			this.Size = new System.Drawing.Size(272, 696);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Returns the manager instance created in InitializeComponent, so content docked through
		/// it appears inside this control.
		/// </summary>
		public Zallanex.Windows.Forms.Docker.DockManager Docker
		{
			get	{	return dockManager1 ;	}
		}		
		
		private void dockManager1_ContentAdded(object sender, Zallanex.Windows.Forms.Docker.ContentEventArgs e)
		{
	
		}

		private void dockManager1_ContentRemoved(object sender, Zallanex.Windows.Forms.Docker.ContentEventArgs e)
		{

		}

	}

	/// <summary>
	/// Design-time support for the dock holder.
	/// </summary>
	internal class DockHolderDesigner : ControlDesigner
	{
		#region Verb
		public override DesignerVerbCollection Verbs
		{
			// A new empty collection on each read means the designer offers no verbs.
			get { return new DesignerVerbCollection(); }
		}
		#endregion
		
		public DockHolderDesigner()
		{ 
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize (component);
			
			(component as Control).AllowDrop = false ;
			(component as Control).BackColor = System.Drawing.Color.White ;
			
		}

		protected override void OnPaintAdornments( PaintEventArgs pe )
		{
			base.OnPaintAdornments (pe);

			pe.Graphics.DrawString( "Use this to stack your windows, \n provided so as to allow docking", new System.Drawing.Font( "Verdana", 10.0f ), System.Drawing.Brushes.White, new PointF( 10, 10 ) );
			// Dock is read on each paint, so the text follows changes to the control's Dock
			// property.
			pe.Graphics.DrawString( "Currently Docked to " + this.Control.Dock.ToString(), new System.Drawing.Font( "Verdana", 10.0f ), System.Drawing.Brushes.White, new PointF( 10, 50 ) );
		}

		
	}

}
