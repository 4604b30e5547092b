namespace DeviceViewSynchronizationStatusPanel
{
    partial class SynchronizationStatusPanel
    {
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SynchronizationStatusPanel));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.synchronizationBitmap = new GUILibrary.Controls.Syncfusion.PSGradientLabel();
            this.synchronizationLabel = new GUILibrary.Controls.Syncfusion.PSGradientLabel();
            this.synchronizationLine = new GUILibrary.Controls.Syncfusion.PSGradientLabel();
            this.rightBitmap = new GUILibrary.Controls.Syncfusion.PSGradientLabel();
            this.gridBagLayout = new GUILibrary.Controls.Syncfusion.PSGridBagLayout(this.components);
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.synchronizationBitmap, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.synchronizationLabel, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.synchronizationLine, 2, 0);
            this.tableLayoutPanel.Controls.Add(this.rightBitmap, 3, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // synchronizationBitmap
            // 
            resources.ApplyResources(this.synchronizationBitmap, "synchronizationBitmap");
            this.synchronizationBitmap.BackgroundColor = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Transparent);
            this.synchronizationBitmap.BorderSides = System.Windows.Forms.Border3DSide.Middle;
            this.synchronizationBitmap.BorderStyle = System.Windows.Forms.Border3DStyle.Adjust;
            this.synchronizationBitmap.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.gridBagLayout.SetMinimumSize(this.synchronizationBitmap, ((System.Drawing.Size)(resources.GetObject("synchronizationBitmap.MinimumSize"))));
            this.synchronizationBitmap.MinimumSize = new System.Drawing.Size(24, 10);
            this.synchronizationBitmap.Name = "synchronizationBitmap";
            this.gridBagLayout.SetPreferredSize(this.synchronizationBitmap, ((System.Drawing.Size)(resources.GetObject("synchronizationBitmap.PreferredSize"))));
            // 
            // synchronizationLabel
            // 
            resources.ApplyResources(this.synchronizationLabel, "synchronizationLabel");
            this.synchronizationLabel.BackgroundColor = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Transparent);
            this.synchronizationLabel.BorderSides = ((System.Windows.Forms.Border3DSide)((((System.Windows.Forms.Border3DSide.Left | System.Windows.Forms.Border3DSide.Top)
            | System.Windows.Forms.Border3DSide.Right)
            | System.Windows.Forms.Border3DSide.Bottom)));
            this.synchronizationLabel.BorderStyle = System.Windows.Forms.Border3DStyle.Adjust;
            this.gridBagLayout.SetMinimumSize(this.synchronizationLabel, ((System.Drawing.Size)(resources.GetObject("synchronizationLabel.MinimumSize"))));
            this.synchronizationLabel.MinimumSize = new System.Drawing.Size(2, 10);
            this.synchronizationLabel.Name = "synchronizationLabel";
            this.gridBagLayout.SetPreferredSize(this.synchronizationLabel, ((System.Drawing.Size)(resources.GetObject("synchronizationLabel.PreferredSize"))));
            // 
            // synchronizationLine
            // 
            resources.ApplyResources(this.synchronizationLine, "synchronizationLine");
            this.synchronizationLine.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.ForwardDiagonal, System.Drawing.Color.FromArgb(237, 240, 247), System.Drawing.SystemColors.ActiveCaptionText);
            this.synchronizationLine.BorderSides = System.Windows.Forms.Border3DSide.Middle;
            this.synchronizationLine.BorderStyle = System.Windows.Forms.Border3DStyle.Adjust;
            this.gridBagLayout.SetConstraints(this.synchronizationLine, ((Syncfusion.Windows.Forms.Tools.GridBagConstraints)(resources.GetObject("synchronizationLine.Constraints"))));
            this.synchronizationLine.MaximumSize = new System.Drawing.Size(0, 10);
            this.gridBagLayout.SetMinimumSize(this.synchronizationLine, ((System.Drawing.Size)(resources.GetObject("synchronizationLine.MinimumSize"))));
            this.synchronizationLine.MinimumSize = new System.Drawing.Size(586, 10);
            this.synchronizationLine.Name = "synchronizationLine";
            this.gridBagLayout.SetPreferredSize(this.synchronizationLine, ((System.Drawing.Size)(resources.GetObject("synchronizationLine.PreferredSize"))));
            // 
            // rightBitmap
            // 
            resources.ApplyResources(this.rightBitmap, "rightBitmap");
            this.rightBitmap.BackgroundColor = new Syncfusion.Drawing.BrushInfo(System.Drawing.Color.Transparent);
            this.rightBitmap.BorderSides = System.Windows.Forms.Border3DSide.Middle;
            this.rightBitmap.BorderStyle = System.Windows.Forms.Border3DStyle.Adjust;
            this.rightBitmap.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.gridBagLayout.SetMinimumSize(this.rightBitmap, ((System.Drawing.Size)(resources.GetObject("rightBitmap.MinimumSize"))));
            this.rightBitmap.Name = "rightBitmap";
            this.gridBagLayout.SetPreferredSize(this.rightBitmap, ((System.Drawing.Size)(resources.GetObject("rightBitmap.PreferredSize"))));
            // 
            // gridBagLayout
            // 
            this.gridBagLayout.ContainerControl = this.tableLayoutPanel;
            // 
            // SynchronizationStatusPanel
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.tableLayoutPanel);
            this.MinimumSize = new System.Drawing.Size(0, 26);
            this.Name = "SynchronizationStatusPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private GUILibrary.Controls.Syncfusion.PSGradientLabel synchronizationBitmap;
        private GUILibrary.Controls.Syncfusion.PSGridBagLayout gridBagLayout;
        private GUILibrary.Controls.Syncfusion.PSGradientLabel synchronizationLine;
        private GUILibrary.Controls.Syncfusion.PSGradientLabel synchronizationLabel;
        private GUILibrary.Controls.Syncfusion.PSGradientLabel rightBitmap;
    }
}
