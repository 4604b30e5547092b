/*
 * A dockable tool window holding one property grid that fills its client area. Callers reach the
 * grid through InformationGrid and switch the window on or off with Display. Closing the window
 * only hides it, so the same instance and its grid can be shown again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Zallanex.FunctionBlock.Core;
using Zallanex.Windows.Forms.Docker;

namespace FBEditor
{
	/// <summary>
	/// Summary description for PropertyWindow.
	/// </summary>
	public class PropertyWindow : Content
    {
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        /// <summary>
        /// Kept from the constructor so that Display can show the window inside this dock manager.
        /// </summary>
        DockManager dockParent = null;
     

		private void InitializeComponent()
		{
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 300);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(274, 300);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.Click += new System.EventHandler(this.propertyGrid1_Click);
            // 
            // PropertyWindow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(274, 300);
            this.Controls.Add(this.propertyGrid1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "PropertyWindow";
            this.Text = " Properties";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.PropertyWindow_Closing);
            this.ResumeLayout(false);
        }
        
        public PropertyWindow( DockManager docker)
		{
			//
			// Required for Windows Form Designer support
			//
            InitializeComponent();

            dockParent = docker;
 		}

         void resService_CultureChanged(object sender, EventArgs e)
         {
         }

        public void Display(bool visible)
        {
            if (visible)
            {
                Show(dockParent);
            }
            else
            {
                Hide();
            }
        }

        public PropertyGrid InformationGrid
        {
            get
            {
                return propertyGrid1;
            }
            
        }

        private void PropertyWindow_Closing(object sender, CancelEventArgs e)
        {
            this.Hide();
            // Cancelling the close keeps the form from being closed and disposed, so a later
            // Display(true) reuses it.
            e.Cancel = true;
        }

        private void propertyGrid1_Click(object sender, EventArgs e)
        {

        }
	}
}
