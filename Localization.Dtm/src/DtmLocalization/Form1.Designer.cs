namespace DtmLocalization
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.outputsaveFileDlg = new System.Windows.Forms.SaveFileDialog();
            this.btnUpdateLabels = new System.Windows.Forms.Button();
            this.dtmSourceDirDlg = new System.Windows.Forms.FolderBrowserDialog();
            this.dtmDataDirDlg = new System.Windows.Forms.FolderBrowserDialog();
            this.ixbetecDicoFileDlg = new System.Windows.Forms.OpenFileDialog();
            this.ctxLogMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxLogClear = new System.Windows.Forms.ToolStripMenuItem();
            this.btnFilter = new System.Windows.Forms.Button();
            this.filterProjectDlg = new System.Windows.Forms.OpenFileDialog();
            this.btnDEGenerate = new System.Windows.Forms.Button();
            this.Device_PM_Direct = new System.Windows.Forms.CheckBox();
            this.modeVerbose = new System.Windows.Forms.CheckBox();
            this.btnAutoGenerate = new System.Windows.Forms.Button();
            this.btnStatistic = new System.Windows.Forms.Button();
            this.sisulizerFileDlg = new System.Windows.Forms.OpenFileDialog();
            this.backFileOperation = new System.ComponentModel.BackgroundWorker();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label_Autogenerate = new System.Windows.Forms.Label();
            this.label_HelpStep5 = new System.Windows.Forms.Label();
            this.label_HelpStep3 = new System.Windows.Forms.Label();
            this.label_HelpStep1 = new System.Windows.Forms.Label();
            this.label_HelpStep2 = new System.Windows.Forms.Label();
            this.label_HelpStep4 = new System.Windows.Forms.Label();
            this.label_Step5 = new System.Windows.Forms.Label();
            this.label_Step4 = new System.Windows.Forms.Label();
            this.label_Step3 = new System.Windows.Forms.Label();
            this.label_Step2 = new System.Windows.Forms.Label();
            this.label_Step1 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.NewProfil = new System.Windows.Forms.Button();
            this.SaveProfil = new System.Windows.Forms.Button();
            this.lblDriveName = new System.Windows.Forms.TextBox();
            this.cbProfilDrive = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.gbDtmInfo = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblDataDir = new System.Windows.Forms.TextBox();
            this.btnBrowseDataDir = new System.Windows.Forms.Button();
            this.lblSrcDir = new System.Windows.Forms.Label();
            this.gbSlpGeneration = new System.Windows.Forms.GroupBox();
            this.lblSlpFile = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnBrowseSlpFile = new System.Windows.Forms.Button();
            this.btnGenerateSlp = new System.Windows.Forms.Button();
            this.gbPMLocalization = new System.Windows.Forms.GroupBox();
            this.btnRemoveDriveDico = new System.Windows.Forms.Button();
            this.lbxDriveDicos = new System.Windows.Forms.ListBox();
            this.btnBrowseIxbetecDico = new System.Windows.Forms.Button();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.resultTrace = new System.Windows.Forms.ListBox();
            this.ctxLogMenu.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gbDtmInfo.SuspendLayout();
            this.gbSlpGeneration.SuspendLayout();
            this.gbPMLocalization.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // outputsaveFileDlg
            // 
            this.outputsaveFileDlg.Filter = "slp files|*.slp|All files|*.*";
            this.outputsaveFileDlg.Title = "Create sisulizer project...";
            // 
            // btnUpdateLabels
            // 
            this.btnUpdateLabels.Location = new System.Drawing.Point(71, 16);
            this.btnUpdateLabels.Name = "btnUpdateLabels";
            this.btnUpdateLabels.Size = new System.Drawing.Size(151, 28);
            this.btnUpdateLabels.TabIndex = 13;
            this.btnUpdateLabels.Text = "Update Project";
            this.btnUpdateLabels.UseVisualStyleBackColor = true;
            this.btnUpdateLabels.Click += new System.EventHandler(this.UpdateLabel_Click);
            // 
            // dtmSourceDirDlg
            // 
            this.dtmSourceDirDlg.ShowNewFolderButton = false;
            // 
            // dtmDataDirDlg
            // 
            this.dtmDataDirDlg.ShowNewFolderButton = false;
            // 
            // ixbetecDicoFileDlg
            // 
            this.ixbetecDicoFileDlg.Filter = "Ixbetec files|*.xml|All files|*.*";
            this.ixbetecDicoFileDlg.Multiselect = true;
            this.ixbetecDicoFileDlg.Title = "Open Ixbetec dico file";
            // 
            // ctxLogMenu
            // 
            this.ctxLogMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxLogClear});
            this.ctxLogMenu.Name = "ctxLogMenu";
            this.ctxLogMenu.Size = new System.Drawing.Size(124, 26);
            // 
            // ctxLogClear
            // 
            this.ctxLogClear.Name = "ctxLogClear";
            this.ctxLogClear.Size = new System.Drawing.Size(123, 22);
            this.ctxLogClear.Text = "Clear all";
            this.ctxLogClear.Click += new System.EventHandler(this.ctxLogClear_Click);
            // 
            // btnFilter
            // 
            this.btnFilter.Location = new System.Drawing.Point(71, 92);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(151, 28);
            this.btnFilter.TabIndex = 3;
            this.btnFilter.Text = "Filter Project";
            this.btnFilter.UseVisualStyleBackColor = true;
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // filterProjectDlg
            // 
            this.filterProjectDlg.Filter = "Sisulizer projects (*.slp)|*.slp|All files|*.*";
            // 
            // btnDEGenerate
            // 
            this.btnDEGenerate.Location = new System.Drawing.Point(71, 199);
            this.btnDEGenerate.Name = "btnDEGenerate";
            this.btnDEGenerate.Size = new System.Drawing.Size(151, 28);
            this.btnDEGenerate.TabIndex = 15;
            this.btnDEGenerate.Text = "Generate Specific Data";
            this.btnDEGenerate.UseVisualStyleBackColor = true;
            this.btnDEGenerate.Click += new System.EventHandler(this.btnDEGenerate_Click);
            // 
            // Device_PM_Direct
            // 
            this.Device_PM_Direct.AutoSize = true;
            this.Device_PM_Direct.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Device_PM_Direct.ForeColor = System.Drawing.Color.Red;
            this.Device_PM_Direct.Location = new System.Drawing.Point(74, 176);
            this.Device_PM_Direct.Name = "Device_PM_Direct";
            this.Device_PM_Direct.Size = new System.Drawing.Size(174, 19);
            this.Device_PM_Direct.TabIndex = 33;
            this.Device_PM_Direct.Text = "Translation in PM  files";
            this.Device_PM_Direct.UseVisualStyleBackColor = true;
            // 
            // modeVerbose
            // 
            this.modeVerbose.AutoSize = true;
            this.modeVerbose.Checked = true;
            this.modeVerbose.CheckState = System.Windows.Forms.CheckState.Checked;
            this.modeVerbose.Location = new System.Drawing.Point(71, 19);
            this.modeVerbose.Name = "modeVerbose";
            this.modeVerbose.Size = new System.Drawing.Size(65, 17);
            this.modeVerbose.TabIndex = 33;
            this.modeVerbose.Text = "Verbose";
            this.modeVerbose.UseVisualStyleBackColor = true;
            // 
            // btnAutoGenerate
            // 
            this.btnAutoGenerate.AccessibleName = "";
            this.btnAutoGenerate.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAutoGenerate.ForeColor = System.Drawing.Color.Red;
            this.btnAutoGenerate.Location = new System.Drawing.Point(71, 256);
            this.btnAutoGenerate.Name = "btnAutoGenerate";
            this.btnAutoGenerate.Size = new System.Drawing.Size(151, 28);
            this.btnAutoGenerate.TabIndex = 15;
            this.btnAutoGenerate.Text = "Auto Generate";
            this.btnAutoGenerate.UseVisualStyleBackColor = true;
            this.btnAutoGenerate.Click += new System.EventHandler(this.btnAutoGenerate_Click);
            // 
            // btnStatistic
            // 
            this.btnStatistic.AccessibleName = "";
            this.btnStatistic.Location = new System.Drawing.Point(71, 58);
            this.btnStatistic.Name = "btnStatistic";
            this.btnStatistic.Size = new System.Drawing.Size(151, 28);
            this.btnStatistic.TabIndex = 15;
            this.btnStatistic.Text = "Statistic";
            this.btnStatistic.UseVisualStyleBackColor = true;
            this.btnStatistic.Click += new System.EventHandler(this.btnStatistic_Click);
            // 
            // sisulizerFileDlg
            // 
            this.sisulizerFileDlg.Filter = "slp files|*.slp|All files|*.*";
            this.sisulizerFileDlg.Title = "Select Sisulizer project file";
            // 
            // backFileOperation
            // 
            this.backFileOperation.WorkerReportsProgress = true;
            this.backFileOperation.WorkerSupportsCancellation = true;
            this.backFileOperation.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backFileOperation_DoWork);
            this.backFileOperation.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backFileOperation_RunWorkerCompleted);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.panel2);
            this.groupBox3.Controls.Add(this.panel1);
            this.groupBox3.Controls.Add(this.btnUpdateLabels);
            this.groupBox3.Controls.Add(this.btnAutoGenerate);
            this.groupBox3.Controls.Add(this.Device_PM_Direct);
            this.groupBox3.Controls.Add(this.label_Autogenerate);
            this.groupBox3.Controls.Add(this.label_HelpStep5);
            this.groupBox3.Controls.Add(this.label_HelpStep3);
            this.groupBox3.Controls.Add(this.label_HelpStep1);
            this.groupBox3.Controls.Add(this.label_HelpStep2);
            this.groupBox3.Controls.Add(this.label_HelpStep4);
            this.groupBox3.Controls.Add(this.label_Step5);
            this.groupBox3.Controls.Add(this.label_Step4);
            this.groupBox3.Controls.Add(this.label_Step3);
            this.groupBox3.Controls.Add(this.label_Step2);
            this.groupBox3.Controls.Add(this.label_Step1);
            this.groupBox3.Controls.Add(this.btnFilter);
            this.groupBox3.Controls.Add(this.btnDEGenerate);
            this.groupBox3.Location = new System.Drawing.Point(13, 19);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(878, 302);
            this.groupBox3.TabIndex = 34;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Translation Process";
            // 
            // panel2
            // 
            this.panel2.BackgroundImage = global::Localization.Dtm.Properties.Resources.Build;
            this.panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panel2.Location = new System.Drawing.Point(600, 135);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(265, 23);
            this.panel2.TabIndex = 34;
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panel1.Location = new System.Drawing.Point(600, 50);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(264, 42);
            this.panel1.TabIndex = 34;
            // 
            // label_Autogenerate
            // 
            this.label_Autogenerate.Location = new System.Drawing.Point(249, 261);
            this.label_Autogenerate.Name = "label_Autogenerate";
            this.label_Autogenerate.Size = new System.Drawing.Size(383, 23);
            this.label_Autogenerate.TabIndex = 16;
            this.label_Autogenerate.Text = "Perfomed automatically the Generation of Translations  from Step1 to Step5";
            // 
            // label_HelpStep5
            // 
            this.label_HelpStep5.Location = new System.Drawing.Point(303, 179);
            this.label_HelpStep5.Name = "label_HelpStep5";
            this.label_HelpStep5.Size = new System.Drawing.Size(383, 23);
            this.label_HelpStep5.TabIndex = 16;
            this.label_HelpStep5.Text = "Generate the Dependencies files and help.ps3db file";
            // 
            // label_HelpStep3
            // 
            this.label_HelpStep3.Location = new System.Drawing.Point(249, 100);
            this.label_HelpStep3.Name = "label_HelpStep3";
            this.label_HelpStep3.Size = new System.Drawing.Size(383, 23);
            this.label_HelpStep3.TabIndex = 16;
            this.label_HelpStep3.Text = "Filter some labels which could not be translated.";
            // 
            // label_HelpStep1
            // 
            this.label_HelpStep1.Location = new System.Drawing.Point(249, 24);
            this.label_HelpStep1.Name = "label_HelpStep1";
            this.label_HelpStep1.Size = new System.Drawing.Size(371, 23);
            this.label_HelpStep1.TabIndex = 16;
            this.label_HelpStep1.Text = "New files (PM files, ps3db files) are imported to Sisulizer Project (*.4slp files)";
            // 
            // label_HelpStep2
            // 
            this.label_HelpStep2.Location = new System.Drawing.Point(71, 62);
            this.label_HelpStep2.Name = "label_HelpStep2";
            this.label_HelpStep2.Size = new System.Drawing.Size(615, 23);
            this.label_HelpStep2.TabIndex = 16;
            this.label_HelpStep2.Text = "Scanning : Open Sisulizer project. In the “Project” menu, click “Scan for changes”  [F5]";
            // 
            // label_HelpStep4
            // 
            this.label_HelpStep4.Location = new System.Drawing.Point(71, 138);
            this.label_HelpStep4.Name = "label_HelpStep4";
            this.label_HelpStep4.Size = new System.Drawing.Size(615, 30);
            this.label_HelpStep4.TabIndex = 16;
            this.label_HelpStep4.Text = "Building : Build Localizables Ressources to .Net Satellites Assemblies (*.ressources.dll) [Ctrl+F6]";
            // 
            // label_Step5
            // 
            this.label_Step5.AutoSize = true;
            this.label_Step5.Location = new System.Drawing.Point(11, 176);
            this.label_Step5.Name = "label_Step5";
            this.label_Step5.Size = new System.Drawing.Size(41, 13);
            this.label_Step5.TabIndex = 16;
            this.label_Step5.Text = "Step5 :";
            // 
            // label_Step4
            // 
            this.label_Step4.AutoSize = true;
            this.label_Step4.Location = new System.Drawing.Point(11, 138);
            this.label_Step4.Name = "label_Step4";
            this.label_Step4.Size = new System.Drawing.Size(41, 13);
            this.label_Step4.TabIndex = 16;
            this.label_Step4.Text = "Step4 :";
            // 
            // label_Step3
            // 
            this.label_Step3.AutoSize = true;
            this.label_Step3.Location = new System.Drawing.Point(11, 100);
            this.label_Step3.Name = "label_Step3";
            this.label_Step3.Size = new System.Drawing.Size(41, 13);
            this.label_Step3.TabIndex = 16;
            this.label_Step3.Text = "Step3 :";
            // 
            // label_Step2
            // 
            this.label_Step2.AutoSize = true;
            this.label_Step2.Location = new System.Drawing.Point(11, 62);
            this.label_Step2.Name = "label_Step2";
            this.label_Step2.Size = new System.Drawing.Size(41, 13);
            this.label_Step2.TabIndex = 16;
            this.label_Step2.Text = "Step2 :";
            // 
            // label_Step1
            // 
            this.label_Step1.AutoSize = true;
            this.label_Step1.Location = new System.Drawing.Point(11, 24);
            this.label_Step1.Name = "label_Step1";
            this.label_Step1.Size = new System.Drawing.Size(41, 13);
            this.label_Step1.TabIndex = 16;
            this.label_Step1.Text = "Step1 :";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.ItemSize = new System.Drawing.Size(96, 30);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(920, 628);
            this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControl1.TabIndex = 29;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox1);
            this.tabPage1.Controls.Add(this.gbDtmInfo);
            this.tabPage1.Controls.Add(this.gbSlpGeneration);
            this.tabPage1.Controls.Add(this.gbPMLocalization);
            this.tabPage1.Location = new System.Drawing.Point(4, 34);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(912, 590);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Settings";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.NewProfil);
            this.groupBox1.Controls.Add(this.SaveProfil);
            this.groupBox1.Controls.Add(this.lblDriveName);
            this.groupBox1.Controls.Add(this.cbProfilDrive);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Location = new System.Drawing.Point(28, 15);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(845, 77);
            this.groupBox1.TabIndex = 31;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Profil drive";
            // 
            // NewProfil
            // 
            this.NewProfil.Location = new System.Drawing.Point(646, 17);
            this.NewProfil.Name = "NewProfil";
            this.NewProfil.Size = new System.Drawing.Size(151, 23);
            this.NewProfil.TabIndex = 34;
            this.NewProfil.Text = "Add new profil";
            this.NewProfil.UseVisualStyleBackColor = true;
            this.NewProfil.Click += new System.EventHandler(this.NewProfil_Click);
            // 
            // SaveProfil
            // 
            this.SaveProfil.Location = new System.Drawing.Point(646, 46);
            this.SaveProfil.Name = "SaveProfil";
            this.SaveProfil.Size = new System.Drawing.Size(151, 23);
            this.SaveProfil.TabIndex = 35;
            this.SaveProfil.Text = "Save current profil";
            this.SaveProfil.UseVisualStyleBackColor = true;
            this.SaveProfil.Click += new System.EventHandler(this.SaveProfil_Click);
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
            // gbDtmInfo
            // 
            this.gbDtmInfo.Controls.Add(this.label1);
            this.gbDtmInfo.Controls.Add(this.lblDataDir);
            this.gbDtmInfo.Controls.Add(this.btnBrowseDataDir);
            this.gbDtmInfo.Controls.Add(this.lblSrcDir);
            this.gbDtmInfo.Location = new System.Drawing.Point(28, 98);
            this.gbDtmInfo.Name = "gbDtmInfo";
            this.gbDtmInfo.Size = new System.Drawing.Size(845, 97);
            this.gbDtmInfo.TabIndex = 32;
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
            this.lblDataDir.Location = new System.Drawing.Point(14, 54);
            this.lblDataDir.Name = "lblDataDir";
            this.lblDataDir.Size = new System.Drawing.Size(509, 20);
            this.lblDataDir.TabIndex = 29;
            // 
            // btnBrowseDataDir
            // 
            this.btnBrowseDataDir.Location = new System.Drawing.Point(529, 52);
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
            // gbSlpGeneration
            // 
            this.gbSlpGeneration.Controls.Add(this.lblSlpFile);
            this.gbSlpGeneration.Controls.Add(this.label2);
            this.gbSlpGeneration.Controls.Add(this.btnBrowseSlpFile);
            this.gbSlpGeneration.Controls.Add(this.btnGenerateSlp);
            this.gbSlpGeneration.Location = new System.Drawing.Point(28, 201);
            this.gbSlpGeneration.Name = "gbSlpGeneration";
            this.gbSlpGeneration.Size = new System.Drawing.Size(845, 91);
            this.gbSlpGeneration.TabIndex = 30;
            this.gbSlpGeneration.TabStop = false;
            this.gbSlpGeneration.Text = "Sisulizer";
            // 
            // lblSlpFile
            // 
            this.lblSlpFile.Location = new System.Drawing.Point(14, 40);
            this.lblSlpFile.Name = "lblSlpFile";
            this.lblSlpFile.Size = new System.Drawing.Size(509, 20);
            this.lblSlpFile.TabIndex = 17;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(87, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "Sisulizer Project :";
            // 
            // btnBrowseSlpFile
            // 
            this.btnBrowseSlpFile.Location = new System.Drawing.Point(529, 40);
            this.btnBrowseSlpFile.Name = "btnBrowseSlpFile";
            this.btnBrowseSlpFile.Size = new System.Drawing.Size(29, 23);
            this.btnBrowseSlpFile.TabIndex = 12;
            this.btnBrowseSlpFile.Text = "...";
            this.btnBrowseSlpFile.UseVisualStyleBackColor = true;
            this.btnBrowseSlpFile.Click += new System.EventHandler(this.btnOutputFile_Click_1);
            // 
            // btnGenerateSlp
            // 
            this.btnGenerateSlp.Location = new System.Drawing.Point(646, 37);
            this.btnGenerateSlp.Name = "btnGenerateSlp";
            this.btnGenerateSlp.Size = new System.Drawing.Size(151, 23);
            this.btnGenerateSlp.TabIndex = 33;
            this.btnGenerateSlp.Text = "Create Sisulizer Project";
            this.btnGenerateSlp.UseVisualStyleBackColor = true;
            this.btnGenerateSlp.Click += new System.EventHandler(this.btnGenerateSlp_Click_1);
            // 
            // gbPMLocalization
            // 
            this.gbPMLocalization.Controls.Add(this.btnRemoveDriveDico);
            this.gbPMLocalization.Controls.Add(this.lbxDriveDicos);
            this.gbPMLocalization.Controls.Add(this.btnBrowseIxbetecDico);
            this.gbPMLocalization.Location = new System.Drawing.Point(28, 316);
            this.gbPMLocalization.Name = "gbPMLocalization";
            this.gbPMLocalization.Size = new System.Drawing.Size(845, 262);
            this.gbPMLocalization.TabIndex = 33;
            this.gbPMLocalization.TabStop = false;
            this.gbPMLocalization.Text = "Ixbetec";
            // 
            // btnRemoveDriveDico
            // 
            this.btnRemoveDriveDico.Location = new System.Drawing.Point(529, 48);
            this.btnRemoveDriveDico.Name = "btnRemoveDriveDico";
            this.btnRemoveDriveDico.Size = new System.Drawing.Size(75, 23);
            this.btnRemoveDriveDico.TabIndex = 14;
            this.btnRemoveDriveDico.Text = "Del Dico";
            this.btnRemoveDriveDico.UseVisualStyleBackColor = true;
            this.btnRemoveDriveDico.Click += new System.EventHandler(this.btnRemoveDriveDico_Click);
            // 
            // lbxDriveDicos
            // 
            this.lbxDriveDicos.FormattingEnabled = true;
            this.lbxDriveDicos.HorizontalScrollbar = true;
            this.lbxDriveDicos.Location = new System.Drawing.Point(13, 21);
            this.lbxDriveDicos.Name = "lbxDriveDicos";
            this.lbxDriveDicos.Size = new System.Drawing.Size(510, 225);
            this.lbxDriveDicos.TabIndex = 13;
            // 
            // btnBrowseIxbetecDico
            // 
            this.btnBrowseIxbetecDico.Location = new System.Drawing.Point(529, 19);
            this.btnBrowseIxbetecDico.Name = "btnBrowseIxbetecDico";
            this.btnBrowseIxbetecDico.Size = new System.Drawing.Size(75, 23);
            this.btnBrowseIxbetecDico.TabIndex = 12;
            this.btnBrowseIxbetecDico.Text = "Add Dico";
            this.btnBrowseIxbetecDico.UseVisualStyleBackColor = true;
            this.btnBrowseIxbetecDico.Click += new System.EventHandler(this.AddDicoClick);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox3);
            this.tabPage2.Controls.Add(this.groupBox2);
            this.tabPage2.Location = new System.Drawing.Point(4, 34);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(912, 590);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Generation";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.resultTrace);
            this.groupBox2.Controls.Add(this.modeVerbose);
            this.groupBox2.Controls.Add(this.btnStatistic);
            this.groupBox2.Location = new System.Drawing.Point(13, 327);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(878, 255);
            this.groupBox2.TabIndex = 35;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Traces";
            // 
            // resultTrace
            // 
            this.resultTrace.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.resultTrace.FormattingEnabled = true;
            this.resultTrace.HorizontalScrollbar = true;
            this.resultTrace.Location = new System.Drawing.Point(12, 95);
            this.resultTrace.Name = "resultTrace";
            this.resultTrace.Size = new System.Drawing.Size(853, 147);
            this.resultTrace.TabIndex = 14;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(920, 628);
            this.Controls.Add(this.tabControl1);
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Dtm localization tool   - version  1.8";
            this.ctxLogMenu.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gbDtmInfo.ResumeLayout(false);
            this.gbDtmInfo.PerformLayout();
            this.gbSlpGeneration.ResumeLayout(false);
            this.gbSlpGeneration.PerformLayout();
            this.gbPMLocalization.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SaveFileDialog outputsaveFileDlg;
        private System.Windows.Forms.Button btnUpdateLabels;
        private System.Windows.Forms.FolderBrowserDialog dtmSourceDirDlg;
        private System.Windows.Forms.FolderBrowserDialog dtmDataDirDlg;
        private System.Windows.Forms.OpenFileDialog ixbetecDicoFileDlg;
        private System.Windows.Forms.ContextMenuStrip ctxLogMenu;
        private System.Windows.Forms.ToolStripMenuItem ctxLogClear;
        private System.Windows.Forms.OpenFileDialog filterProjectDlg;
        private System.Windows.Forms.Button btnFilter;
        private System.Windows.Forms.Button btnDEGenerate;
        private System.Windows.Forms.OpenFileDialog sisulizerFileDlg;
        private System.ComponentModel.BackgroundWorker backFileOperation;
        private System.Windows.Forms.Button btnStatistic;
        private System.Windows.Forms.Button btnAutoGenerate;
        private System.Windows.Forms.CheckBox modeVerbose;
        private System.Windows.Forms.CheckBox Device_PM_Direct;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label_Step2;
        private System.Windows.Forms.Label label_Step1;
        private System.Windows.Forms.Label label_HelpStep4;
        private System.Windows.Forms.Label label_Step5;
        private System.Windows.Forms.Label label_Step3;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button NewProfil;
        private System.Windows.Forms.Button SaveProfil;
        private System.Windows.Forms.TextBox lblDriveName;
        private System.Windows.Forms.Button btnGenerateSlp;
        private System.Windows.Forms.ComboBox cbProfilDrive;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox gbDtmInfo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox lblDataDir;
        private System.Windows.Forms.Button btnBrowseDataDir;
        private System.Windows.Forms.Label lblSrcDir;
        private System.Windows.Forms.GroupBox gbSlpGeneration;
        private System.Windows.Forms.TextBox lblSlpFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnBrowseSlpFile;
        private System.Windows.Forms.GroupBox gbPMLocalization;
        private System.Windows.Forms.Button btnRemoveDriveDico;
        private System.Windows.Forms.ListBox lbxDriveDicos;
        private System.Windows.Forms.Button btnBrowseIxbetecDico;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ListBox resultTrace;
        private System.Windows.Forms.Label label_HelpStep1;
        private System.Windows.Forms.Label label_HelpStep3;
        private System.Windows.Forms.Label label_HelpStep5;
        private System.Windows.Forms.Label label_HelpStep2;
        private System.Windows.Forms.Label label_Step4;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label_Autogenerate;
    }
}
