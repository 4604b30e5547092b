namespace ScopePanel.Widgets.Trigger
{
    partial class StartStopTrigger
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartStopTrigger));
            this.grpStart = new System.Windows.Forms.GroupBox();
            this.grpStop = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpStart
            // 
            resources.ApplyResources(this.grpStart, "grpStart");
            this.grpStart.Name = "grpStart";
            this.grpStart.TabStop = false;
            // 
            // grpStop
            // 
            resources.ApplyResources(this.grpStop, "grpStop");
            this.grpStop.Name = "grpStop";
            this.grpStop.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.grpStart, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpStop, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // StartStopTrigger
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "StartStopTrigger";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox grpStart;
        private System.Windows.Forms.GroupBox grpStop;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
