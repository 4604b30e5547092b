namespace DeviceView.CommandPanel.Panels.Generic
{
    partial class MultiCommandPanelStandard
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.SplitContainer mainSplitContainer;
        private System.Windows.Forms.ListBox commandPanelsListBox;
        private System.Windows.Forms.Panel commandPanelsPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.commandPanelsListBox = new System.Windows.Forms.ListBox();
            this.commandPanelsPanel = new System.Windows.Forms.Panel();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.mainSplitContainer.Margin = new System.Windows.Forms.Padding(0);
            this.mainSplitContainer.Name = "mainSplitContainer";
            // 
            // mainSplitContainer.Panel1
            // 
            this.mainSplitContainer.Panel1.Controls.Add(this.commandPanelsListBox);
            // 
            // mainSplitContainer.Panel2
            // 
            this.mainSplitContainer.Panel2.Controls.Add(this.commandPanelsPanel);
            this.mainSplitContainer.Size = new System.Drawing.Size(1010, 120);
            this.mainSplitContainer.SplitterDistance = 150;
            this.mainSplitContainer.TabIndex = 0;
            // 
            // commandPanelsListBox
            // 
            this.commandPanelsListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commandPanelsListBox.FormattingEnabled = true;
            this.commandPanelsListBox.Location = new System.Drawing.Point(0, 0);
            this.commandPanelsListBox.Margin = new System.Windows.Forms.Padding(0);
            this.commandPanelsListBox.Name = "commandPanelsListBox";
            this.commandPanelsListBox.Size = new System.Drawing.Size(336, 108);
            this.commandPanelsListBox.Sorted = true;
            this.commandPanelsListBox.TabIndex = 0;
            this.commandPanelsListBox.SelectedIndexChanged += new System.EventHandler(this.commandPanelsListBox_SelectedIndexChanged);
            // 
            // commandPanelsPanel
            // 
            this.commandPanelsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commandPanelsPanel.Location = new System.Drawing.Point(0, 0);
            this.commandPanelsPanel.Name = "commandPanelsPanel";
            this.commandPanelsPanel.Size = new System.Drawing.Size(670, 120);
            this.commandPanelsPanel.TabIndex = 0;
            // 
            // MultiCommandPanelStandard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainSplitContainer);
            this.Name = "MultiCommandPanelStandard";
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            this.mainSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
