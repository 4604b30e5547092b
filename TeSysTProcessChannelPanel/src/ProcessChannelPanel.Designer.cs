namespace TeSysTProcessChannelPanel
{
    partial class ProcessChannelPanel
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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbOutputIOScanner = new System.Windows.Forms.GroupBox();
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.gbStaticIOScannerOption = new System.Windows.Forms.GroupBox();
            this.rbNone = new System.Windows.Forms.RadioButton();
            this.rbSlowIOScanner = new System.Windows.Forms.RadioButton();
            this.rbFastIOScanner = new System.Windows.Forms.RadioButton();
            this.btnApply = new System.Windows.Forms.Button();
            this.gbOutputIOScanner.SuspendLayout();
            this.tlpMain.SuspendLayout();
            this.gbStaticIOScannerOption.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbOutputIOScanner
            // 
            this.gbOutputIOScanner.Controls.Add(this.tlpMain);
            this.gbOutputIOScanner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbOutputIOScanner.Location = new System.Drawing.Point(0, 0);
            this.gbOutputIOScanner.Name = "gbOutputIOScanner";
            this.gbOutputIOScanner.Size = new System.Drawing.Size(645, 475);
            this.gbOutputIOScanner.TabIndex = 0;
            this.gbOutputIOScanner.TabStop = false;
            this.gbOutputIOScanner.Text = "Output IO Scanner";
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 3;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.Controls.Add(this.gbStaticIOScannerOption, 1, 1);
            this.tlpMain.Controls.Add(this.btnApply, 1, 2);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(3, 16);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 3;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.Size = new System.Drawing.Size(639, 456);
            this.tlpMain.TabIndex = 0;
            // 
            // gbStaticIOScannerOption
            // 
            this.gbStaticIOScannerOption.AutoSize = true;
            this.gbStaticIOScannerOption.Controls.Add(this.rbNone);
            this.gbStaticIOScannerOption.Controls.Add(this.rbSlowIOScanner);
            this.gbStaticIOScannerOption.Controls.Add(this.rbFastIOScanner);
            this.gbStaticIOScannerOption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbStaticIOScannerOption.Location = new System.Drawing.Point(66, 94);
            this.gbStaticIOScannerOption.Name = "gbStaticIOScannerOption";
            this.gbStaticIOScannerOption.Size = new System.Drawing.Size(249, 267);
            this.gbStaticIOScannerOption.TabIndex = 0;
            this.gbStaticIOScannerOption.TabStop = false;
            this.gbStaticIOScannerOption.Text = "Static IO Scanner";
            // 
            // rbNone
            // 
            this.rbNone.AutoSize = true;
            this.rbNone.Checked = true;
            this.rbNone.Location = new System.Drawing.Point(6, 100);
            this.rbNone.Name = "rbNone";
            this.rbNone.Size = new System.Drawing.Size(51, 17);
            this.rbNone.TabIndex = 2;
            this.rbNone.TabStop = true;
            this.rbNone.Tag = "NONE";
            this.rbNone.Text = "None";
            this.rbNone.UseVisualStyleBackColor = true;
            // 
            // rbSlowIOScanner
            // 
            this.rbSlowIOScanner.AutoSize = true;
            this.rbSlowIOScanner.Location = new System.Drawing.Point(7, 64);
            this.rbSlowIOScanner.Name = "rbSlowIOScanner";
            this.rbSlowIOScanner.Size = new System.Drawing.Size(93, 17);
            this.rbSlowIOScanner.TabIndex = 1;
            this.rbSlowIOScanner.TabStop = true;
            this.rbSlowIOScanner.Tag = "SLOW_STATIC";
            this.rbSlowIOScanner.Text = "EIOS_TeSysT";
            this.rbSlowIOScanner.UseVisualStyleBackColor = true;
            // 
            // rbFastIOScanner
            // 
            this.rbFastIOScanner.AutoSize = true;
            this.rbFastIOScanner.Location = new System.Drawing.Point(6, 28);
            this.rbFastIOScanner.Name = "rbFastIOScanner";
            this.rbFastIOScanner.Size = new System.Drawing.Size(136, 17);
            this.rbFastIOScanner.TabIndex = 0;
            this.rbFastIOScanner.TabStop = true;
            this.rbFastIOScanner.Tag = "FAST_STATIC";
            this.rbFastIOScanner.Text = "E_TeSysT Fast Access";
            this.rbFastIOScanner.UseVisualStyleBackColor = true;
            // 
            // btnApply
            // 
            this.btnApply.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnApply.Location = new System.Drawing.Point(66, 398);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 1;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // ProcessChannelPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbOutputIOScanner);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "ProcessChannelPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.Size = new System.Drawing.Size(645, 475);
            this.gbOutputIOScanner.ResumeLayout(false);
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.gbStaticIOScannerOption.ResumeLayout(false);
            this.gbStaticIOScannerOption.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code

        private System.Windows.Forms.GroupBox gbOutputIOScanner;
        private System.Windows.Forms.TableLayoutPanel tlpMain;
        private System.Windows.Forms.GroupBox gbStaticIOScannerOption;
        private System.Windows.Forms.RadioButton rbSlowIOScanner;
        private System.Windows.Forms.RadioButton rbFastIOScanner;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.RadioButton rbNone;
    }
}
