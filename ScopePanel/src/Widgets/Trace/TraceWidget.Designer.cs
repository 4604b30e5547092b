namespace ScopePanel.Widgets.Trace
{
    partial class TraceWidget
    {
        private Syncfusion.Windows.Forms.Tools.GradientPanel pnlTraceToolbar;
        private System.Windows.Forms.Label lblRecordingStatus;
        private ScopePanel.CommonControls.ToggleButton btnFullScreen;
        private ScopePanel.CommonControls.ToggleButton btnShowGrid;
        private ScopePanel.CommonControls.ToggleButton btnMultiView;
        private System.Windows.Forms.Button btnForceTrigger;
        private System.Windows.Forms.Button btnStopTrace;
        private System.Windows.Forms.Button btnStartTrace;
        private System.Windows.Forms.Panel pnlChart;
        private Oscilloscope.Graph.Components.ScopeControl scopeControl;
        private ScopePanel.CommonControls.ToggleButton btnKeepTrace;
        private ScopePanel.CommonControls.PSProgressBar pbRemainingTime;
        private System.Windows.Forms.Button btnHelp;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The released widget lets go of the acquisition events that LoadData hooked.
            if (disposing && scopeConfiguration != null)
            {
                scopeConfiguration.Acquisition.RemainingTimeChange -= Acquisition_RemainingTimeChange;
                scopeConfiguration.Acquisition.RunChange -= Acquisition_RunChange;
                scopeConfiguration.Acquisition.StartEnableChange -= Acquisition_StartEnableChange;
                scopeConfiguration.Acquisition.StatusChange -= Acquisition_StatusChange;
                scopeConfiguration.Acquisition.StopEnableChange -= Acquisition_StopEnableChange;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceWidget));
            this.pnlTraceToolbar = new Syncfusion.Windows.Forms.Tools.GradientPanel();
            this.btnHelp = new System.Windows.Forms.Button();
            this.pbRemainingTime = new ScopePanel.CommonControls.PSProgressBar();
            this.btnKeepTrace = new ScopePanel.CommonControls.ToggleButton();
            this.lblRecordingStatus = new System.Windows.Forms.Label();
            this.btnFullScreen = new ScopePanel.CommonControls.ToggleButton();
            this.btnShowGrid = new ScopePanel.CommonControls.ToggleButton();
            this.btnMultiView = new ScopePanel.CommonControls.ToggleButton();
            this.btnForceTrigger = new System.Windows.Forms.Button();
            this.btnStopTrace = new System.Windows.Forms.Button();
            this.btnStartTrace = new System.Windows.Forms.Button();
            this.pnlChart = new System.Windows.Forms.Panel();
            this.scopeControl = new Oscilloscope.Graph.Components.ScopeControl();
            ((System.ComponentModel.ISupportInitialize)(this.pnlTraceToolbar)).BeginInit();
            this.pnlTraceToolbar.SuspendLayout();
            this.pnlChart.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTraceToolbar
            // 
            this.pnlTraceToolbar.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.BackwardDiagonal, System.Drawing.Color.LightGray, System.Drawing.Color.Silver);
            this.pnlTraceToolbar.Border3DStyle = System.Windows.Forms.Border3DStyle.Flat;
            this.pnlTraceToolbar.BorderColor = System.Drawing.Color.Black;
            this.pnlTraceToolbar.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.pnlTraceToolbar.Controls.Add(this.btnHelp);
            this.pnlTraceToolbar.Controls.Add(this.pbRemainingTime);
            this.pnlTraceToolbar.Controls.Add(this.btnKeepTrace);
            this.pnlTraceToolbar.Controls.Add(this.lblRecordingStatus);
            this.pnlTraceToolbar.Controls.Add(this.btnFullScreen);
            this.pnlTraceToolbar.Controls.Add(this.btnShowGrid);
            this.pnlTraceToolbar.Controls.Add(this.btnMultiView);
            this.pnlTraceToolbar.Controls.Add(this.btnForceTrigger);
            this.pnlTraceToolbar.Controls.Add(this.btnStopTrace);
            this.pnlTraceToolbar.Controls.Add(this.btnStartTrace);
            resources.ApplyResources(this.pnlTraceToolbar, "pnlTraceToolbar");
            this.pnlTraceToolbar.Name = "pnlTraceToolbar";
            // 
            // btnHelp
            // 
            resources.ApplyResources(this.btnHelp, "btnHelp");
            this.btnHelp.Image = global::ScopePanel.Properties.Resources.help;
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Tag = "HHID=DTMHelp::IDH_SCOPE_DISPLAY;";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // pbRemainingTime
            // 
            resources.ApplyResources(this.pbRemainingTime, "pbRemainingTime");
            this.pbRemainingTime.MarqueeAnimationSpeed = 100;
            this.pbRemainingTime.Maximum = 100;
            this.pbRemainingTime.Minimum = 0;
            this.pbRemainingTime.Name = "pbRemainingTime";
            this.pbRemainingTime.Step = 10;
            this.pbRemainingTime.Style = System.Windows.Forms.ProgressBarStyle.Blocks;
            this.pbRemainingTime.Value = 0;
            // 
            // btnKeepTrace
            // 
            resources.ApplyResources(this.btnKeepTrace, "btnKeepTrace");
            this.btnKeepTrace.Image = global::ScopePanel.Properties.Resources.keep_trace;
            this.btnKeepTrace.Name = "btnKeepTrace";
            this.btnKeepTrace.UseVisualStyleBackColor = true;
            this.btnKeepTrace.Click += new System.EventHandler(this.btnKeepTrace_Click);
            // 
            // lblRecordingStatus
            // 
            this.lblRecordingStatus.BackColor = System.Drawing.Color.Transparent;
            this.lblRecordingStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.lblRecordingStatus, "lblRecordingStatus");
            this.lblRecordingStatus.ForeColor = System.Drawing.Color.Black;
            this.lblRecordingStatus.Name = "lblRecordingStatus";
            // 
            // btnFullScreen
            // 
            resources.ApplyResources(this.btnFullScreen, "btnFullScreen");
            this.btnFullScreen.Image = global::ScopePanel.Properties.Resources.fullscreen;
            this.btnFullScreen.Name = "btnFullScreen";
            this.btnFullScreen.UseVisualStyleBackColor = true;
            this.btnFullScreen.Click += new System.EventHandler(this.btnFullScreen_Click);
            // 
            // btnShowGrid
            // 
            resources.ApplyResources(this.btnShowGrid, "btnShowGrid");
            this.btnShowGrid.Checked = true;
            this.btnShowGrid.CheckState = System.Windows.Forms.CheckState.Checked;
            this.btnShowGrid.Image = global::ScopePanel.Properties.Resources.show_grid;
            this.btnShowGrid.Name = "btnShowGrid";
            this.btnShowGrid.UseVisualStyleBackColor = true;
            this.btnShowGrid.Click += new System.EventHandler(this.btnShowGrid_Click);
            // 
            // btnMultiView
            // 
            resources.ApplyResources(this.btnMultiView, "btnMultiView");
            this.btnMultiView.Image = global::ScopePanel.Properties.Resources.multiview;
            this.btnMultiView.Name = "btnMultiView";
            this.btnMultiView.UseVisualStyleBackColor = true;
            this.btnMultiView.Click += new System.EventHandler(this.btnMultiView_Click);
            // 
            // btnForceTrigger
            // 
            resources.ApplyResources(this.btnForceTrigger, "btnForceTrigger");
            this.btnForceTrigger.Image = global::ScopePanel.Properties.Resources.force_trigger;
            this.btnForceTrigger.Name = "btnForceTrigger";
            this.btnForceTrigger.UseVisualStyleBackColor = true;
            this.btnForceTrigger.Click += new System.EventHandler(this.btnForceTrigger_Click);
            // 
            // btnStopTrace
            // 
            resources.ApplyResources(this.btnStopTrace, "btnStopTrace");
            this.btnStopTrace.Image = global::ScopePanel.Properties.Resources.stop_trace;
            this.btnStopTrace.Name = "btnStopTrace";
            this.btnStopTrace.UseVisualStyleBackColor = true;
            this.btnStopTrace.Click += new System.EventHandler(this.btnStopTrace_Click);
            // 
            // btnStartTrace
            // 
            this.btnStartTrace.Image = global::ScopePanel.Properties.Resources.start_trace;
            resources.ApplyResources(this.btnStartTrace, "btnStartTrace");
            this.btnStartTrace.Name = "btnStartTrace";
            this.btnStartTrace.UseVisualStyleBackColor = true;
            this.btnStartTrace.Click += new System.EventHandler(this.btnStartTrace_Click);
            // 
            // pnlChart
            // 
            this.pnlChart.Controls.Add(this.scopeControl);
            resources.ApplyResources(this.pnlChart, "pnlChart");
            this.pnlChart.Name = "pnlChart";
            // 
            // scopeControl
            // 
            this.scopeControl.AllowMultiview = false;
            resources.ApplyResources(this.scopeControl, "scopeControl");
            this.scopeControl.BackColor = System.Drawing.SystemColors.ControlDark;
            this.scopeControl.DisplayType = ScopeGUI.TraceDisplayType.Time;
            this.scopeControl.FifthTraceReached = false;
            this.scopeControl.IsTracePresent = false;
            this.scopeControl.LegendsVisible = false;
            this.scopeControl.Name = "scopeControl";
            this.scopeControl.PanChecked = false;
            this.scopeControl.ScopesStatusManagement = ScopeGUI.ScopeStates.STOPPED;
            this.scopeControl.ShowGridlines = false;
            this.scopeControl.ShowLegendChecked = false;
            this.scopeControl.ZoomAreaChecked = false;
            // 
            // TraceWidget
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pnlChart);
            this.Controls.Add(this.pnlTraceToolbar);
            this.Name = "TraceWidget";
            ((System.ComponentModel.ISupportInitialize)(this.pnlTraceToolbar)).EndInit();
            this.pnlTraceToolbar.ResumeLayout(false);
            this.pnlTraceToolbar.PerformLayout();
            this.pnlChart.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
