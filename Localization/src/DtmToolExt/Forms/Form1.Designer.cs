namespace DtmToolExt.Forms
{
    partial class Form1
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.btnGenerateSlp = new System.Windows.Forms.Button();
            this.btnBrowseSlpFile = new System.Windows.Forms.Button();
            this.outputsaveFileDlg = new System.Windows.Forms.SaveFileDialog();
            this.gbSlpGeneration = new System.Windows.Forms.GroupBox();
            this.lblCSVFile = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.gbDtmInfo = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblDataDir = new System.Windows.Forms.TextBox();
            this.btnBrowseDataDir = new System.Windows.Forms.Button();
            this.lblSrcDir = new System.Windows.Forms.Label();
            this.dtmSourceDirDlg = new System.Windows.Forms.FolderBrowserDialog();
            this.dtmDataDirDlg = new System.Windows.Forms.FolderBrowserDialog();
            this.gbPMLocalization = new System.Windows.Forms.GroupBox();
            this.Traces = new System.Windows.Forms.ListBox();
            this.btnDEGenerate = new System.Windows.Forms.Button();
            this.Commands = new System.Windows.Forms.GroupBox();
            this.Optimise = new System.Windows.Forms.CheckBox();
            this.NewProfil = new System.Windows.Forms.Button();
            this.SaveProfil = new System.Windows.Forms.Button();
            this.btnStatistic = new System.Windows.Forms.Button();
            this.CSVFileDlg = new System.Windows.Forms.OpenFileDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblDriveName = new System.Windows.Forms.TextBox();
            this.cbProfilDrive = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.backFileOperation = new System.ComponentModel.BackgroundWorker();
            this.gbSlpGeneration.SuspendLayout();
            this.gbDtmInfo.SuspendLayout();
            this.gbPMLocalization.SuspendLayout();
            this.Commands.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnGenerateSlp
            // 
            this.btnGenerateSlp.Location = new System.Drawing.Point(14, 108);
            this.btnGenerateSlp.Name = "btnGenerateSlp";
            this.btnGenerateSlp.Size = new System.Drawing.Size(151, 23);
            this.btnGenerateSlp.TabIndex = 13;
            this.btnGenerateSlp.Text = "Create CSV Project";
            this.btnGenerateSlp.UseVisualStyleBackColor = true;
            this.btnGenerateSlp.Click += new System.EventHandler(this.btnGenerateCSV_Click);
            // 
            // btnBrowseSlpFile
            // 
            this.btnBrowseSlpFile.Location = new System.Drawing.Point(436, 38);
            this.btnBrowseSlpFile.Name = "btnBrowseSlpFile";
            this.btnBrowseSlpFile.Size = new System.Drawing.Size(29, 23);
            this.btnBrowseSlpFile.TabIndex = 12;
            this.btnBrowseSlpFile.Text = "...";
            this.btnBrowseSlpFile.UseVisualStyleBackColor = true;
            this.btnBrowseSlpFile.Click += new System.EventHandler(this.btnOutputFile_Click_1);
            // 
            // outputsaveFileDlg
            // 
            this.outputsaveFileDlg.Filter = "csv files|*.csv";
            this.outputsaveFileDlg.Title = "Create CSV project...";
            // 
            // gbSlpGeneration
            // 
            this.gbSlpGeneration.Controls.Add(this.lblCSVFile);
            this.gbSlpGeneration.Controls.Add(this.label2);
            this.gbSlpGeneration.Controls.Add(this.btnBrowseSlpFile);
            this.gbSlpGeneration.Location = new System.Drawing.Point(12, 157);
            this.gbSlpGeneration.Name = "gbSlpGeneration";
            this.gbSlpGeneration.Size = new System.Drawing.Size(477, 73);
            this.gbSlpGeneration.TabIndex = 23;
            this.gbSlpGeneration.TabStop = false;
            this.gbSlpGeneration.Text = "CSV";
            // 
            // lblCSVFile
            // 
            this.lblCSVFile.Location = new System.Drawing.Point(14, 40);
            this.lblCSVFile.Name = "lblCSVFile";
            this.lblCSVFile.Size = new System.Drawing.Size(419, 20);
            this.lblCSVFile.TabIndex = 17;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(102, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "CSV File translated :";
            // 
            // gbDtmInfo
            // 
            this.gbDtmInfo.Controls.Add(this.label1);
            this.gbDtmInfo.Controls.Add(this.lblDataDir);
            this.gbDtmInfo.Controls.Add(this.btnBrowseDataDir);
            this.gbDtmInfo.Controls.Add(this.lblSrcDir);
            this.gbDtmInfo.Location = new System.Drawing.Point(12, 78);
            this.gbDtmInfo.Name = "gbDtmInfo";
            this.gbDtmInfo.Size = new System.Drawing.Size(477, 73);
            this.gbDtmInfo.TabIndex = 24;
            this.gbDtmInfo.TabStop = false;
            this.gbDtmInfo.Text = "Dtm information";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 13);
            this.label1.TabIndex = 30;
            this.label1.Text = "DTM Directory :";
            // 
            // lblDataDir
            // 
            this.lblDataDir.Location = new System.Drawing.Point(14, 37);
            this.lblDataDir.Name = "lblDataDir";
            this.lblDataDir.Size = new System.Drawing.Size(419, 20);
            this.lblDataDir.TabIndex = 29;
            // 
            // btnBrowseDataDir
            // 
            this.btnBrowseDataDir.Location = new System.Drawing.Point(436, 35);
            this.btnBrowseDataDir.Name = "btnBrowseDataDir";
            this.btnBrowseDataDir.Size = new System.Drawing.Size(29, 23);
            this.btnBrowseDataDir.TabIndex = 27;
            this.btnBrowseDataDir.Text = "...";
            this.btnBrowseDataDir.UseVisualStyleBackColor = true;
            this.btnBrowseDataDir.Click += new System.EventHandler(this.BrowseDataDir_Click);
            // 
            // lblSrcDir
            // 
            this.lblSrcDir.AutoSize = true;
            this.lblSrcDir.Location = new System.Drawing.Point(137, 20);
            this.lblSrcDir.Name = "lblSrcDir";
            this.lblSrcDir.Size = new System.Drawing.Size(0, 13);
            this.lblSrcDir.TabIndex = 25;
            // 
            // dtmSourceDirDlg
            // 
            this.dtmSourceDirDlg.ShowNewFolderButton = false;
            // 
            // dtmDataDirDlg
            // 
            this.dtmDataDirDlg.ShowNewFolderButton = false;
            // 
            // gbPMLocalization
            // 
            this.gbPMLocalization.Controls.Add(this.Traces);
            this.gbPMLocalization.Location = new System.Drawing.Point(12, 236);
            this.gbPMLocalization.Name = "gbPMLocalization";
            this.gbPMLocalization.Size = new System.Drawing.Size(477, 172);
            this.gbPMLocalization.TabIndex = 27;
            this.gbPMLocalization.TabStop = false;
            this.gbPMLocalization.Text = "Traces";
            // 
            // Traces
            // 
            this.Traces.FormattingEnabled = true;
            this.Traces.HorizontalScrollbar = true;
            this.Traces.Location = new System.Drawing.Point(13, 21);
            this.Traces.Name = "Traces";
            this.Traces.Size = new System.Drawing.Size(452, 147);
            this.Traces.TabIndex = 13;
            // 
            // btnDEGenerate
            // 
            this.btnDEGenerate.Location = new System.Drawing.Point(14, 190);
            this.btnDEGenerate.Name = "btnDEGenerate";
            this.btnDEGenerate.Size = new System.Drawing.Size(151, 23);
            this.btnDEGenerate.TabIndex = 15;
            this.btnDEGenerate.Text = "Generate Dependencies";
            this.btnDEGenerate.UseVisualStyleBackColor = true;
            this.btnDEGenerate.Click += new System.EventHandler(this.btnDEGenerate_Click);
            // 
            // Commands
            // 
            this.Commands.Controls.Add(this.Optimise);
            this.Commands.Controls.Add(this.NewProfil);
            this.Commands.Controls.Add(this.SaveProfil);
            this.Commands.Controls.Add(this.btnStatistic);
            this.Commands.Controls.Add(this.btnGenerateSlp);
            this.Commands.Controls.Add(this.btnDEGenerate);
            this.Commands.Location = new System.Drawing.Point(495, 5);
            this.Commands.Name = "Commands";
            this.Commands.Size = new System.Drawing.Size(178, 403);
            this.Commands.TabIndex = 28;
            this.Commands.TabStop = false;
            this.Commands.Text = "Commands";
            // 
            // Optimise
            // 
            this.Optimise.AutoSize = true;
            this.Optimise.Location = new System.Drawing.Point(51, 219);
            this.Optimise.Name = "Optimise";
            this.Optimise.Size = new System.Drawing.Size(66, 17);
            this.Optimise.TabIndex = 33;
            this.Optimise.Text = "Reserve";
            this.Optimise.UseVisualStyleBackColor = true;
            this.Optimise.Visible = false;
            // 
            // NewProfil
            // 
            this.NewProfil.Location = new System.Drawing.Point(14, 15);
            this.NewProfil.Name = "NewProfil";
            this.NewProfil.Size = new System.Drawing.Size(151, 23);
            this.NewProfil.TabIndex = 32;
            this.NewProfil.Text = "Add new profil";
            this.NewProfil.UseVisualStyleBackColor = true;
            this.NewProfil.Click += new System.EventHandler(this.NewProfil_Click);
            // 
            // SaveProfil
            // 
            this.SaveProfil.Location = new System.Drawing.Point(14, 44);
            this.SaveProfil.Name = "SaveProfil";
            this.SaveProfil.Size = new System.Drawing.Size(151, 23);
            this.SaveProfil.TabIndex = 32;
            this.SaveProfil.Text = "Save current profil";
            this.SaveProfil.UseVisualStyleBackColor = true;
            this.SaveProfil.Click += new System.EventHandler(this.SaveProfil_Click);
            // 
            // btnStatistic
            // 
            this.btnStatistic.AccessibleName = "";
            this.btnStatistic.Location = new System.Drawing.Point(14, 376);
            this.btnStatistic.Name = "btnStatistic";
            this.btnStatistic.Size = new System.Drawing.Size(151, 23);
            this.btnStatistic.TabIndex = 15;
            this.btnStatistic.Text = "Statistic";
            this.btnStatistic.UseVisualStyleBackColor = true;
            this.btnStatistic.Click += new System.EventHandler(this.btnStatistic_Click);
            // 
            // CSVFileDlg
            // 
            this.CSVFileDlg.Filter = "csv files|*.csv";
            this.CSVFileDlg.Title = "Select CSV project file";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblDriveName);
            this.groupBox1.Controls.Add(this.cbProfilDrive);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Location = new System.Drawing.Point(12, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(477, 67);
            this.groupBox1.TabIndex = 24;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Profil drive";
            // 
            // lblDriveName
            // 
            this.lblDriveName.Location = new System.Drawing.Point(280, 24);
            this.lblDriveName.Name = "lblDriveName";
            this.lblDriveName.Size = new System.Drawing.Size(130, 20);
            this.lblDriveName.TabIndex = 32;
            // 
            // cbProfilDrive
            // 
            this.cbProfilDrive.FormattingEnabled = true;
            this.cbProfilDrive.Location = new System.Drawing.Point(55, 24);
            this.cbProfilDrive.Name = "cbProfilDrive";
            this.cbProfilDrive.Size = new System.Drawing.Size(131, 21);
            this.cbProfilDrive.TabIndex = 31;
            this.cbProfilDrive.SelectedIndexChanged += new System.EventHandler(this.CbProfilDrive_SelectedIndexChanged);
            this.cbProfilDrive.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CbProfilDrive_KeyDown);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(236, 27);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(38, 13);
            this.label4.TabIndex = 30;
            this.label4.Text = "Drive :";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(11, 27);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(36, 13);
            this.label3.TabIndex = 30;
            this.label3.Text = "Profil :";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(137, 20);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(0, 13);
            this.label5.TabIndex = 25;
            // 
            // backFileOperation
            // 
            this.backFileOperation.WorkerReportsProgress = true;
            this.backFileOperation.WorkerSupportsCancellation = true;
            this.backFileOperation.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backFileOperation_DoWork);
            this.backFileOperation.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backFileOperation_RunWorkerCompleted);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(683, 413);
            this.Controls.Add(this.Commands);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.gbDtmInfo);
            this.Controls.Add(this.gbSlpGeneration);
            this.Controls.Add(this.gbPMLocalization);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Dtm tool external   -  version  1.0.0.1";
            this.gbSlpGeneration.ResumeLayout(false);
            this.gbSlpGeneration.PerformLayout();
            this.gbDtmInfo.ResumeLayout(false);
            this.gbDtmInfo.PerformLayout();
            this.gbPMLocalization.ResumeLayout(false);
            this.Commands.ResumeLayout(false);
            this.Commands.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnGenerateSlp;
        private System.Windows.Forms.Button btnBrowseSlpFile;
        private System.Windows.Forms.SaveFileDialog outputsaveFileDlg;
        private System.Windows.Forms.GroupBox gbSlpGeneration;
        private System.Windows.Forms.GroupBox gbDtmInfo;
        private System.Windows.Forms.Button btnBrowseDataDir;
        private System.Windows.Forms.FolderBrowserDialog dtmSourceDirDlg;
        private System.Windows.Forms.FolderBrowserDialog dtmDataDirDlg;
        private System.Windows.Forms.Label lblSrcDir;
        private System.Windows.Forms.GroupBox gbPMLocalization;
        private System.Windows.Forms.ListBox Traces;
        private System.Windows.Forms.Button btnDEGenerate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox lblDataDir;
        private System.Windows.Forms.TextBox lblCSVFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox Commands;
        private System.Windows.Forms.OpenFileDialog CSVFileDlg;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox cbProfilDrive;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button SaveProfil;
        private System.Windows.Forms.Button NewProfil;
        private System.ComponentModel.BackgroundWorker backFileOperation;
        private System.Windows.Forms.Button btnStatistic;
        private System.Windows.Forms.TextBox lblDriveName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox Optimise;
    }
}
