/*
 * Windows Forms front end that keeps named profiles (drive name, DTM directory, CSV file and the
 * Traces list) in settings through RegistryTools, and runs two long jobs on a BackgroundWorker. A
 * command button checks its inputs, saves the current profile, shows the waiting form, disables
 * the controls and starts the worker with a CommandBackground value. DoWork dispatches that value
 * to GenerateCSVProject or GenerateDependency, and RunWorkerCompleted closes the waiting form,
 * shows the statistics dialog and re-enables the controls. Both jobs read the PS3DB data from the
 * DTM directory into a CSVManager and load data\fmk.csv from the application folder.
 */
using System;
using System.Windows.Forms;
using Localization.Tools.PM;
using System.Collections.Generic;
using Localization.Dtm.src;
using Microsoft.Win32;
using System.Reflection;
using System.ComponentModel;
using Localization.Tools.Dico;
using Localization.Tools.Dico.PS3;
using Localization.Tools;
using Localization.Tools.PS3DB;
using Localization.Tools.CSV;
using Localization.Tools.dependency;
using Localization.Dtm.tools;

namespace DtmToolExt.Forms
{
    public partial class Form1 : Form
    {
        public ListBox TracesList { get { return Traces; } }
        /// <summary>
        /// Passed as the worker argument; COMMAND_REPOS marks that no job is running.
        /// </summary>
        private enum CommandBackground
        {
            COMMAND_REPOS,
            COMMAND_GENERATE_CSV,
            COMMAND_DEPENDENCY
        }
        /// <summary>
        /// Set in DoWork from the worker argument and read in RunWorkerCompleted to decide whether
        /// to show statistics, then reset to COMMAND_REPOS.
        /// </summary>
        private CommandBackground lastCommand = CommandBackground.COMMAND_REPOS;
        /// <summary>
        /// Output path chosen in btnGenerateCSV_Click before the worker starts; GenerateCSVProject
        /// reads it on the worker thread.
        /// </summary>
        private string csvFile = "";
        /// <summary>
        /// One instance is reused for every job: shown when a job starts and finished when the
        /// worker completes.
        /// </summary>
        private WaitingForm waitingForm = new WaitingForm();
        /// <summary>
        /// Filled by Log and only written out, then emptied, by DisplayLogList.
        /// </summary>
        private List<string> ListLog = new List<string>();
        private StatForm displayResultDlg = new StatForm();

        public Form1()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it fills the combo box and text fields
            // that the designer creates.
            ReadConfig();

            Localization.Tools.CfgFile.initCfgFileList();
            
            
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Replaces the designer title with the version from the assembly metadata.
            Version vNum = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            this.Text = string.Format("Dtm tool external - version {0}", vNum);
        }

        public void Log(string message)
        {
            ListLog.Add(message);
        }

        /// <summary>
        /// Writes straight to debug output, bypassing the ListLog buffer.
        /// </summary>
        public void DisplayLog(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }

        public void DisplayLogList()
        {
            foreach (string s in ListLog)
            {
                System.Diagnostics.Debug.WriteLine(s);
            }

            ListLog.Clear();
        }

        #region Event manager
        private void BrowseDataDir_Click(object sender, EventArgs e)
        {
            // Opens the dialog at the path already typed; on cancel the text box keeps its value.
            dtmDataDirDlg.SelectedPath = lblDataDir.Text;
            if (dtmDataDirDlg.ShowDialog(this) == DialogResult.OK)
            {
                lblDataDir.Text = dtmDataDirDlg.SelectedPath;
            }
        }

        private void btnOutputFile_Click_1(object sender, EventArgs e)
        {
            CSVFileDlg.FileName = lblCSVFile.Text;
            if (CSVFileDlg.ShowDialog(this) == DialogResult.OK)
            {
                lblCSVFile.Text = CSVFileDlg.FileName;
            }
        }

        private void btnGenerateCSV_Click(object sender, EventArgs e)
        {
            // Only the DTM directory is checked here, because the output file comes from the save
            // dialog below, not from the CSV field.
            if (lblDataDir.Text == "")
            {
                MessageBox.Show("You have to set information of DTM", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (outputsaveFileDlg.ShowDialog(this) == DialogResult.OK)
            {
                csvFile = outputsaveFileDlg.FileName;
            }
            else
                return;
            
            // Persists the current profile before the job starts, so the settings survive even if
            // the job fails.
            SaveConfig();

            waitingForm.Show();
           
            // Blocks a second start while the worker is busy, since RunWorkerAsync throws if the
            // worker is already running.
            DisableCommand();
            backFileOperation.RunWorkerAsync(CommandBackground.COMMAND_GENERATE_CSV);
        }

        private void btnDEGenerate_Click(object sender, EventArgs e)
        {
            // Dependency generation reads both the DTM directory and the translated CSV file, so
            // both fields must be set.
            if (lblDataDir.Text == "" || lblCSVFile.Text == "")
            {
                MessageBox.Show("You have to set information of DTM and CSV project", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            SaveConfig();

            waitingForm.Show();

            DisableCommand();
            backFileOperation.RunWorkerAsync(CommandBackground.COMMAND_DEPENDENCY);
        }

        private void btnStatistic_Click(object sender, EventArgs e)
        {
            // Shows the statistics of the last job; DoWork clears StatTrad at the start of each
            // run.
            displayResultDlg.UpdateList();
            displayResultDlg.ShowDialog(this);
        }

        /// <summary>
        /// Profiles are stored as keys Profil0 to Profil(n-1), with the count n and the selected
        /// index under Configuration. For example, nbProfil "2" and CurrentProfilIdx "1" add both
        /// names and select the second. A stored -1 means no selection. A bad number or an index
        /// beyond the list throws and is reported by the message box.
        /// </summary>
        private void ReadConfig()
        {
            try
            {
                int nbProfil = Convert.ToInt32(RegistryTools.GetSetting("Configuration", "nbProfil", "0"));
                if (nbProfil > 0)
                {
                    for (int i = 0; i < nbProfil; i++)
                    {
                        string profilname = RegistryTools.GetSetting("Profil" + i, "name", "noName");
                        cbProfilDrive.Items.Add(profilname);
                    }

                    int idxProfil = Convert.ToInt32(RegistryTools.GetSetting("Configuration", "CurrentProfilIdx", "-1"));
                    if (idxProfil != -1)
                    {
                        // Setting SelectedIndex raises SelectedIndexChanged, which already calls
                        // ReadProfilIdx, so the next line reads the same profile a second time.
                        cbProfilDrive.SelectedIndex = idxProfil;
                        ReadProfilIdx(idxProfil);
                    }
                }
            }
            catch(Exception)
            {
                MessageBox.Show("Problem Read profile data", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Loads the three text fields, then rebuilds Traces from Dico0 to Dico(nbDico-1).
        /// Convert.ToInt16 throws on counts above 32767, and the catch reports it.
        /// </summary>
        private void ReadProfilIdx(int idx)
        {
            try
            {
                lblDriveName.Text = RegistryTools.GetSetting("Profil" + idx, "drivename", "");
                lblDataDir.Text = RegistryTools.GetSetting("Profil" + idx, "lblDataDir", "");
                lblCSVFile.Text = RegistryTools.GetSetting("Profil" + idx, "lblSlpFile", "");

                Traces.Items.Clear();
                int nbTrace = Convert.ToInt16(RegistryTools.GetSetting("Profil" + idx, "nbDico", "0"));
                for (int i = 0; i < nbTrace; i++)
                {
                    string str = RegistryTools.GetSetting("Profil" + idx, "Dico" + i, "");
                    Traces.Items.Add(str);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Problem Read profile data", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Writes the profile count and the selected index, then only the selected profile's
        /// fields. With no selection, SelectedItem is null, the ToString call throws and the catch
        /// reports it. Dico keys left over beyond the new nbDico stay stored, but ReadProfilIdx
        /// never reads them because nbDico bounds its loop.
        /// </summary>
        private void SaveConfig()
        {
            try
            {
                RegistryTools.SaveSetting("Configuration", "nbProfil", cbProfilDrive.Items.Count.ToString());
                int idxProfil = cbProfilDrive.SelectedIndex;
                RegistryTools.SaveSetting("Configuration", "CurrentProfilIdx", idxProfil.ToString());

                RegistryTools.SaveSetting("Profil" + idxProfil, "name", cbProfilDrive.SelectedItem.ToString());
                RegistryTools.SaveSetting("Profil" + idxProfil, "drivename", lblDriveName.Text);
                RegistryTools.SaveSetting("Profil" + idxProfil, "lblDataDir", lblDataDir.Text);
                RegistryTools.SaveSetting("Profil" + idxProfil, "lblSlpFile", lblCSVFile.Text);
                RegistryTools.SaveSetting("Profil" + idxProfil, "nbDico", Traces.Items.Count.ToString());
                for (int i = 0; i < Traces.Items.Count; i++)
                {
                    RegistryTools.SaveSetting("Profil" + idxProfil, "Dico" + i, Traces.Items[i].ToString());
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Problem save profile data", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Mirror of DisableCommand; btnStatistic and Optimise appear in neither list, so their
        /// state never changes during a job.
        /// </summary>
        private void EnableCommand()
        {
            NewProfil.Enabled = true;
            SaveProfil.Enabled = true;
            btnDEGenerate.Enabled = true;
            btnBrowseDataDir.Enabled = true;
            btnGenerateSlp.Enabled = true;
            btnBrowseSlpFile.Enabled = true;
            cbProfilDrive.Enabled = true;
            lblDataDir.Enabled = true;
            lblDriveName.Enabled = true;
            lblCSVFile.Enabled = true;
            lblSrcDir.Enabled = true;
            Traces.Enabled = true;
        }

        private void DisableCommand()
        {
            NewProfil.Enabled = false;
            SaveProfil.Enabled = false;
            btnDEGenerate.Enabled = false;
            btnBrowseDataDir.Enabled = false;
            btnGenerateSlp.Enabled = false;
            btnBrowseSlpFile.Enabled = false;
            cbProfilDrive.Enabled = false;
            lblDataDir.Enabled = false;
            lblDriveName.Enabled = false;
            lblCSVFile.Enabled = false;
            lblSrcDir.Enabled = false;
            Traces.Enabled = false;
        }

        private void NewProfil_Click(object sender, System.EventArgs e)
        {
            ProfilName profilName = new ProfilName();
            if (profilName.ShowDialog(this) == DialogResult.OK)
            {
                AddProfil(profilName.profilName);
            }
        }

        private void SaveProfil_Click(object sender, System.EventArgs e)
        {
            SaveConfig();
        }

        private void CbProfilDrive_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ReadProfilIdx(cbProfilDrive.SelectedIndex);         
        }

        /// <summary>
        /// Pressing Return treats the text typed in the combo box as the name of a new profile.
        /// </summary>
        private void CbProfilDrive_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (MessageBox.Show("Do you want to add a new profil ?", "New profil", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    AddProfil(cbProfilDrive.Text);
            }
        }

        /// <summary>
        /// Exact, case-sensitive duplicates are ignored. Otherwise the name is appended and
        /// selected. Selecting raises SelectedIndexChanged, which reloads the fields from the new
        /// index's keys before SaveConfig writes them back under that index.
        /// </summary>
        private void AddProfil(string newprofil)
        {
            foreach (string str in cbProfilDrive.Items)
            {
                if (str == newprofil)
                    return;
            }

            int idx = cbProfilDrive.Items.Add(newprofil);
            cbProfilDrive.SelectedIndex = idx;
            SaveConfig();
        }

        #endregion

        #region Backgroud operation
        /// <summary>
        /// Runs on the worker thread. The bool results of the generators are discarded and e.Result
        /// is not set, so the completion handler cannot tell success from failure.
        /// </summary>
        private void backFileOperation_DoWork(object sender, DoWorkEventArgs e)
        {
            StatTrad.Clear();
            lastCommand = (CommandBackground)e.Argument;    
            switch (lastCommand)
            {
                case CommandBackground.COMMAND_GENERATE_CSV:
                    GenerateCSVProject();
                    break;
                case CommandBackground.COMMAND_DEPENDENCY:
                    GenerateDependency();
                    break;
            }
        }

        /// <summary>
        /// Runs after DoWork returns, whether the job succeeded or not, so the statistics dialog
        /// also appears after a failed job.
        /// </summary>
        private void backFileOperation_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            waitingForm.Finish();

            if (lastCommand==CommandBackground.COMMAND_DEPENDENCY ||
                lastCommand == CommandBackground.COMMAND_GENERATE_CSV)
            {
                displayResultDlg.UpdateList();
                displayResultDlg.ShowDialog(this);
            }

            lastCommand = CommandBackground.COMMAND_REPOS;
            EnableCommand();
        }

        #endregion

        #region file treatment
        /// <summary>
        /// Builds the project CSV from the PS3DB data, extracts label information for its labels,
        /// loads fmk.csv, calls DeleteIfPresent on it with the project, and finally writes the
        /// project with Generate.
        /// </summary>
        private bool GenerateCSVProject()
        {
            try
            {
                CSVManager VarCSVproject = new CSVManager(csvFile);
                
                PS3DBReaderWriter reader = new PS3DBReaderWriter(null, lblDataDir.Text);
                reader.GeneratePS3DBFileToCSV(VarCSVproject);
                PMExtractor extractor = new PMExtractor(lblDataDir.Text,VarCSVproject.Labels);
                extractor.ExtractLabelInfo();

                string csvFMK = AppDomain.CurrentDomain.BaseDirectory + "data\\fmk.csv";
                CSVManager VarCSVFMK = new CSVManager(csvFMK);
                // If fmk.csv cannot be imported, the job stops before Generate, so no output file
                // is written.
                if (VarCSVFMK.Import(CSVElement.TypeImport.IMPORT_NONE) == false)
                {
                    return false;
                }

                VarCSVFMK.DeleteIfPresent(VarCSVproject);

                VarCSVproject.Generate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                System.Diagnostics.Debug.WriteLine(ex);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Builds the project from the PS3DB data, appends fmk.csv and the translated CSV (imported
        /// with IMPORT_SHORT), and generates the DE files from the combined data. The PS3DB files
        /// are written back from the same combined manager last, after the DE files.
        /// </summary>
        private bool GenerateDependency()
        {
            try
            {
                CSVManager VarCSVproject = new CSVManager(lblCSVFile.Text);
                PS3DBReaderWriter reader = new PS3DBReaderWriter(null, lblDataDir.Text);
                reader.GeneratePS3DBFileToCSV(VarCSVproject);
                PMExtractor extractor = new PMExtractor(lblDataDir.Text, VarCSVproject.Labels);
                extractor.ExtractLabelInfo();

                string csvFMK = AppDomain.CurrentDomain.BaseDirectory + "data\\fmk.csv";
                CSVManager VarCSVFMK = new CSVManager(csvFMK);
                if (VarCSVFMK.Import(CSVElement.TypeImport.IMPORT_NONE) == false)
                {
                   
                    return false;
                }

                VarCSVproject.Concat(VarCSVFMK);
                // A second manager on the same file as VarCSVproject, used to read the
                // translations, which are then merged in with Concat.
                CSVManager VarCSVSlp = new CSVManager(lblCSVFile.Text);
                if (VarCSVSlp.Import(CSVElement.TypeImport.IMPORT_SHORT) == false)
                {
                    
                    return false;
                }
                VarCSVproject.Concat(VarCSVSlp);

                // The Optimise box ("Reserve") is hidden in the designer, so it stays unchecked
                // unless code elsewhere changes it.
                DEFileGenerator depGen = new DEFileGenerator(lblDataDir.Text, lblDriveName.Text, VarCSVproject,Optimise.Checked);
                depGen.generateDeFiles();
                PS3DBReaderWriter writer = new PS3DBReaderWriter(null, lblDataDir.Text);
                writer.GeneratePS3DBFileFromCSV(VarCSVproject);
            }
            catch (Exception e)
            {
                // Shows the full exception text including the stack, whereas GenerateCSVProject
                // shows only the message.
                MessageBox.Show(e.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }


        #endregion

    }
}
