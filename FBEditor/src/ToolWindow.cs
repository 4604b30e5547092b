/*
 * A dockable window holding one toolbox control that fills its client area and lets items be
 * reordered by drag and drop. Callers fill the toolbox through the ToolBox property. Display shows
 * the window inside the dock manager given to the constructor, or hides it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Zallanex.Windows.Forms.Docker;
using Silver.UI;

namespace FBEditor
{
	/// <summary>
	/// Summary description for ToolWindow.
	/// </summary>
	public class ToolWindow : Content
	{
        private Silver.UI.ToolBoxTeSys toolBox1;
        DockManager dockParent = null;
        public ToolWindow(DockManager docker)
		{
            InitializeComponent();
            dockParent = docker;   
 		}

        void resService_CultureChanged(object sender, EventArgs e)
        {

           
        }

        private void InitializeComponent()
        {
            this.toolBox1 = new Silver.UI.ToolBoxTeSys();
            this.SuspendLayout();
            // 
            // toolBox1
            // 
            this.toolBox1.AllowDrop = true;
            this.toolBox1.AllowSwappingByDragDrop = true;
            this.toolBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolBox1.InitialScrollDelay = 500;
            this.toolBox1.ItemBackgroundColor = System.Drawing.Color.Empty;
            this.toolBox1.ItemBorderColor = System.Drawing.Color.Empty;
            this.toolBox1.ItemHeight = 20;
            this.toolBox1.ItemHoverColor = System.Drawing.SystemColors.Control;
            this.toolBox1.ItemHoverTextColor = System.Drawing.SystemColors.ControlText;
            this.toolBox1.ItemNormalColor = System.Drawing.SystemColors.Control;
            this.toolBox1.ItemNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.toolBox1.ItemSelectedColor = System.Drawing.Color.White;
            this.toolBox1.ItemSelectedTextColor = System.Drawing.SystemColors.ControlText;
            this.toolBox1.ItemSpacing = 2;
            this.toolBox1.LargeItemSize = new System.Drawing.Size(64, 64);
            this.toolBox1.LayoutDelay = 10;
            this.toolBox1.Location = new System.Drawing.Point(0, 0);
            this.toolBox1.Name = "toolBox1";
            this.toolBox1.ScrollDelay = 60;
            this.toolBox1.SelectAllTextWhileRenaming = true;
            this.toolBox1.SelectedTabIndex = -1;
            this.toolBox1.ShowOnlyOneItemPerRow = false;
            this.toolBox1.Size = new System.Drawing.Size(256, 300);
            this.toolBox1.SmallItemSize = new System.Drawing.Size(32, 32);
            this.toolBox1.TabHeight = 18;
            this.toolBox1.TabHoverTextColor = System.Drawing.SystemColors.ControlText;
            this.toolBox1.TabIndex = 0;
            this.toolBox1.TabNormalTextColor = System.Drawing.SystemColors.ControlText;
            this.toolBox1.TabSelectedTextColor = System.Drawing.SystemColors.ControlText;
            this.toolBox1.TabSpacing = 1;
            this.toolBox1.UseItemColorInRename = false;
            // 
            // ToolWindow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(256, 300);
            this.Controls.Add(this.toolBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ToolWindow";
            this.Text = " Toolbox";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ToolWindow_Closing);
            this.Load += new System.EventHandler(this.ToolWindow_Load);
            this.ResumeLayout(false);
        }

        private void ToolWindow_Load(object sender, System.EventArgs e)
        {
        }
        public ToolBoxTeSys ToolBox
        {
            get
            { 
				return toolBox1;
            }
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

        private void ToolWindow_Closing(object sender, CancelEventArgs e)
        {
            this.Hide();
            // Turning the close into a hide keeps the form and its toolbox contents alive for the
            // next Display(true).
            e.Cancel = true;
        }
        
	}
}
