namespace ScopePanel.Widgets.Trigger
{
    partial class TriggerControl
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TriggerControl));
            this.mainTableLayoutPanel = new ScopePanel.CommonControls.DBTableLayout();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new ScopePanel.CommonControls.DBTableLayout();
            this.lblType = new System.Windows.Forms.Label();
            this.cmbFilter = new ScopePanel.CommonControls.ComboBox();
            this.cmbTriggerType = new ScopePanel.CommonControls.ComboBox();
            this.lblLevelH = new System.Windows.Forms.Label();
            this.lblFilter = new System.Windows.Forms.Label();
            this.lblLevelL = new System.Windows.Forms.Label();
            this.lblTriggerName = new Syncfusion.Windows.Forms.Tools.GradientLabel();
            this.tableLayoutPanel2 = new ScopePanel.CommonControls.DBTableLayout();
            this.cbEnable = new Syncfusion.Windows.Forms.Tools.CheckBoxAdv();
            this.lblDelay = new System.Windows.Forms.Label();
            this.cmbDelay = new ScopePanel.CommonControls.ComboBox();
            this.lblCondition = new System.Windows.Forms.Label();
            this.pnlCondition = new System.Windows.Forms.Panel();
            this.txtLevelH = new ScopePanel.CommonControls.ExtTextBox();
            this.txtLevelL = new ScopePanel.CommonControls.ExtTextBox();
            this.mainTableLayoutPanel.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbEnable)).BeginInit();
            this.pnlCondition.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainTableLayoutPanel
            // 
            resources.ApplyResources(this.mainTableLayoutPanel, "mainTableLayoutPanel");
            this.mainTableLayoutPanel.Controls.Add(this.groupBox1, 1, 0);
            this.mainTableLayoutPanel.Controls.Add(this.lblCondition, 0, 1);
            this.mainTableLayoutPanel.Controls.Add(this.pnlCondition, 0, 0);
            this.mainTableLayoutPanel.Name = "mainTableLayoutPanel";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.lblType, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.cmbFilter, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.cmbTriggerType, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblLevelH, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblFilter, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblLevelL, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.lblTriggerName, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // lblType
            // 
            resources.ApplyResources(this.lblType, "lblType");
            this.lblType.Name = "lblType";
            // 
            // cmbFilter
            // 
            resources.ApplyResources(this.cmbFilter, "cmbFilter");
            this.cmbFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFilter.FormattingEnabled = true;
            this.cmbFilter.Name = "cmbFilter";
            this.cmbFilter.SelectionChangeCommitted += new System.EventHandler(this.cmbFilter_SelectionChangeCommitted);
            this.cmbFilter.Click += new System.EventHandler(this.OnTriggerSelected);
            // 
            // cmbTriggerType
            // 
            resources.ApplyResources(this.cmbTriggerType, "cmbTriggerType");
            this.cmbTriggerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTriggerType.FormattingEnabled = true;
            this.cmbTriggerType.Name = "cmbTriggerType";
            this.cmbTriggerType.SelectionChangeCommitted += new System.EventHandler(this.cmbTriggerType_SelectionChangeCommitted);
            this.cmbTriggerType.Click += new System.EventHandler(this.OnTriggerSelected);
            // 
            // lblLevelH
            // 
            resources.ApplyResources(this.lblLevelH, "lblLevelH");
            this.lblLevelH.Name = "lblLevelH";
            // 
            // lblFilter
            // 
            resources.ApplyResources(this.lblFilter, "lblFilter");
            this.lblFilter.Name = "lblFilter";
            // 
            // lblLevelL
            // 
            resources.ApplyResources(this.lblLevelL, "lblLevelL");
            this.lblLevelL.Name = "lblLevelL";
            // 
            // lblTriggerName
            // 
            this.lblTriggerName.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.BackwardDiagonal, System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(240)))), ((int)(((byte)(247))))), System.Drawing.Color.Khaki);
            this.lblTriggerName.BorderSides = System.Windows.Forms.Border3DSide.All;
            this.lblTriggerName.BorderStyle = System.Windows.Forms.Border3DStyle.Flat;
            this.tableLayoutPanel1.SetColumnSpan(this.lblTriggerName, 4);
            resources.ApplyResources(this.lblTriggerName, "lblTriggerName");
            this.lblTriggerName.Name = "lblTriggerName";
            this.lblTriggerName.Click += new System.EventHandler(this.OnTriggerSelected);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 4);
            this.tableLayoutPanel2.Controls.Add(this.cbEnable, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblDelay, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.cmbDelay, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // cbEnable
            // 
            this.cbEnable.BorderColor = System.Drawing.SystemColors.WindowFrame;
            this.cbEnable.CheckedImage = global::ScopePanel.Properties.Resources.trigger_enable;
            this.cbEnable.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.cbEnable, "cbEnable");
            this.cbEnable.GradientEnd = System.Drawing.SystemColors.ControlDark;
            this.cbEnable.GradientStart = System.Drawing.SystemColors.Control;
            this.cbEnable.HotBorderColor = System.Drawing.SystemColors.WindowFrame;
            this.cbEnable.ImageCheckBox = true;
            this.cbEnable.ImageCheckBoxSize = new System.Drawing.Size(13, 13);
            this.cbEnable.Name = "cbEnable";
            this.cbEnable.ShadowColor = System.Drawing.Color.Black;
            this.cbEnable.ShadowOffset = new System.Drawing.Point(2, 2);
            this.cbEnable.ThemesEnabled = false;
            this.cbEnable.UncheckedImage = global::ScopePanel.Properties.Resources.trigger_disable;
            this.cbEnable.Click += new System.EventHandler(this.OnTriggerSelected);
            this.cbEnable.CheckedChanged += new Syncfusion.Windows.Forms.Tools.CheckedChangedEventHandler(this.cbEnable_CheckedChanged);
            // 
            // lblDelay
            // 
            resources.ApplyResources(this.lblDelay, "lblDelay");
            this.lblDelay.Name = "lblDelay";
            // 
            // cmbDelay
            // 
            resources.ApplyResources(this.cmbDelay, "cmbDelay");
            this.cmbDelay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDelay.FormattingEnabled = true;
            this.cmbDelay.Name = "cmbDelay";
            this.cmbDelay.SelectionChangeCommitted += new System.EventHandler(this.cmbDelay_SelectionChangeCommitted);
            this.cmbDelay.Click += new System.EventHandler(this.OnTriggerSelected);
            // 
            // lblCondition
            // 
            resources.ApplyResources(this.lblCondition, "lblCondition");
            this.lblCondition.BackColor = System.Drawing.SystemColors.ControlDark;
            this.lblCondition.Name = "lblCondition";
            this.lblCondition.Click += new System.EventHandler(this.lblCondition_Click);
            // 
            // pnlCondition
            // 
            this.pnlCondition.Controls.Add(this.txtLevelH);
            this.pnlCondition.Controls.Add(this.txtLevelL);
            resources.ApplyResources(this.pnlCondition, "pnlCondition");
            this.pnlCondition.Name = "pnlCondition";
            this.pnlCondition.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintPanelCondition);
            // 
            // txtLevelH
            // 
            this.txtLevelH.BackColor = System.Drawing.SystemColors.Control;
            this.txtLevelH.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.txtLevelH, "txtLevelH");
            this.txtLevelH.IsLoading = false;
            this.txtLevelH.Name = "txtLevelH";
            this.txtLevelH.TextBoxType = ScopePanel.CommonControls.TextBoxType.Byte32;
            this.txtLevelH.Click += new System.EventHandler(this.OnTriggerSelected);
            this.txtLevelH.TextValueChanged += new System.EventHandler(this.txtLevelH_TextValueChangedEvent);
            // 
            // txtLevelL
            // 
            this.txtLevelL.BackColor = System.Drawing.SystemColors.Control;
            this.txtLevelL.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.txtLevelL, "txtLevelL");
            this.txtLevelL.IsLoading = false;
            this.txtLevelL.Name = "txtLevelL";
            this.txtLevelL.TextBoxType = ScopePanel.CommonControls.TextBoxType.Byte32;
            this.txtLevelL.Click += new System.EventHandler(this.OnTriggerSelected);
            this.txtLevelL.TextValueChanged += new System.EventHandler(this.txtLevelL_TextValueChangedEvent);
            // 
            // TriggerControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainTableLayoutPanel);
            this.Name = "TriggerControl";
            this.mainTableLayoutPanel.ResumeLayout(false);
            this.mainTableLayoutPanel.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbEnable)).EndInit();
            this.pnlCondition.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblCondition;
        private Syncfusion.Windows.Forms.Tools.GradientLabel lblTriggerName;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.Label lblLevelL;
        private ScopePanel.CommonControls.ExtTextBox txtLevelL;
        private System.Windows.Forms.Label lblFilter;
        private ScopePanel.CommonControls.ComboBox cmbFilter;
        private ScopePanel.CommonControls.ComboBox cmbDelay;
        private System.Windows.Forms.Label lblDelay;
        private ScopePanel.CommonControls.ExtTextBox txtLevelH;
        private System.Windows.Forms.Label lblLevelH;
        private ScopePanel.CommonControls.ComboBox cmbTriggerType;
        private Syncfusion.Windows.Forms.Tools.CheckBoxAdv cbEnable;
        private System.Windows.Forms.GroupBox groupBox1;
        private ScopePanel.CommonControls.DBTableLayout tableLayoutPanel1;
        private ScopePanel.CommonControls.DBTableLayout tableLayoutPanel2;
        private ScopePanel.CommonControls.DBTableLayout mainTableLayoutPanel;
        private System.Windows.Forms.Panel pnlCondition;
    }
}
