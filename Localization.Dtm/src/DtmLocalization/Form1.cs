/*
 * A WinForms front end that keeps named profiles of folders, a project file and dictionary files
 * through RegistryTools, and runs localization steps on a single BackgroundWorker. Each action
 * button saves the current profile, shows the waiting form, disables the controls and passes a
 * CommandBackground value to the worker. DoWork sends that value either to a controller call or to
 * the external tool at pathSisu. The completion handler then shows the collected trace and enables
 * the controls again. An auto run walks AutoState from label update through scan, filter and build
 * to dependency generation, starting each step from the previous step's completion and stopping at
 * the first failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using Localization.Dtm.src;
using LocalizationTools;
using Localization.Tools.dependency;
using Localization.Tools.PS3DB;
using Localization.Dtm.Controller;
using Localization.Tools;
using System.Xml;

namespace DtmLocalization
{
    public partial class Form1 : Form, ILog
    {
        /// <summary>
        /// Steps of an auto run. The declared order is not the run order: AutoNextCmd sets each
        /// following state itself, going UPDATE_LABEL, SCAN, FILTER, BUILD, GEN_DEPENDENCE.
        /// TERMINER means no auto run is in progress, so the completion handler treats the finished
        /// command as a manual one.
        /// </summary>
        private enum AutoState
        {
            TERMINER,
            UPDATE_LABEL,
            SCAN,
            FILTER,
            BUILD,
            GEN_DEPENDENCE
        }
        /// <summary>
        /// Values the worker takes as its argument. COMMAND_REPOS is the idle value lastCommand
        /// returns to after each completion, and DoWork has no case for it.
        /// </summary>
        private enum CommandBackground { COMMAND_REPOS, COMMAND_GENERATE_SISU, COMMAND_UPDATE_LABEL, COMMAND_DEPENDENCY, COMMAND_FILTER, COMMAND_SCAN, COMMAND_BUILD}
        /// <summary>
        /// Signature used with Invoke so that DoWork can set the waiting form's text on the UI
        /// thread.
        /// </summary>
        private delegate void UpdateProgressBar_Invoke(string mess);
        /// <summary>
        /// Running number for output lines from the external tool. Nothing resets it, so the
        /// numbering goes on across scan and build runs.
        /// </summary>
        private static int numOutputLines = 0;
        /// <summary>
        /// Output lines of the current external run. StartSisu replaces the list before each start,
        /// and the static handler appends to it.
        /// </summary>
        private static List<string> cmdLineOutput;
        /// <summary>
        /// Trace lines shown in resultTrace. Only btnAutoGenerate_Click clears the list, so manual
        /// runs add to the earlier entries and the trace shows them all.
        /// </summary>
        private static List<string> resultMess = new List<string>();

        /// <summary>
        /// Command of the current or last run. DoWork sets it from the worker argument; the
        /// completion handler reads it to decide on the statistics dialog and then resets it to
        /// COMMAND_REPOS.
        /// </summary>
        CommandBackground lastCommand = CommandBackground.COMMAND_REPOS;

        /// <summary>
        /// One waiting form is reused for every run: it is shown before a start and finished when a
        /// run or a whole auto chain ends.
        /// </summary>
        Localization.Dtm.src.WaitingForm waitingForm = new Localization.Dtm.src.WaitingForm();

        /// <summary>
        /// Buffer that Log fills and DisplayLogList empties.
        /// </summary>
        List<string> ListLog = new List<string>();
        /// <summary>
        /// Statistics dialog reused across runs; UpdateList refreshes its content before each modal
        /// display.
        /// </summary>
        Localization.Dtm.StatForm displayResultDlg = new Localization.Dtm.StatForm();

        AutoState modeAuto = AutoState.TERMINER;

        // The config file's "pathSisu" setting points at the builder on this machine, from the program's folder.
        readonly string pathSisu = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            System.Configuration.ConfigurationManager.AppSettings["pathSisu"] ?? "C:\\Program Files\\Sisulizer 2008\\SlMake.exe ");

        public Form1()
        {
            // Must come first: ReadConfig fills cbProfilDrive and sets its index, which also
            // raises the change handler wired up here.
            InitializeComponent();
            ReadConfig();
            CfgFile.initCfgFileList();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Replaces the title set in InitializeComponent with one that carries the assembly
            // version.
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            this.Text = string.Format("Dtm localization tool - version {0}", version);
        }

        #region Interface

        public void Log(string message)
        {
            // Messages are only buffered here; DisplayLogList writes them to the debug output
            // later.
            ListLog.Add(message);
        }

        public void DisplayLog(string message) {
        	Debug.WriteLine("Message : " + message);
        }

        public void DisplayLogList() {
            // Writes each buffered message to the debug output, then empties the buffer so no
            // message is written twice.
            foreach (string str in ListLog)
            {
                Debug.WriteLine("Log : " + str);
            }
            ListLog.Clear();
        }
        #endregion

        #region Events
        private void BrowseDataDir_Click(object sender, EventArgs e)
        {
            // Opens the dialog at the current path, so browsing starts where the profile points.
            dtmDataDirDlg.SelectedPath = lblDataDir.Text;
            if (dtmDataDirDlg.ShowDialog(this) == DialogResult.OK)
            {
                lblDataDir.Text = dtmDataDirDlg.SelectedPath;
            }
        }

        private void btnOutputFile_Click_1(object sender, EventArgs e)
        {
            sisulizerFileDlg.FileName = lblSlpFile.Text;
            if (sisulizerFileDlg.ShowDialog(this) == DialogResult.OK)
            {
                lblSlpFile.Text = sisulizerFileDlg.FileName;
            }
        }

        private void btnGenerateSlp_Click_1(object sender, EventArgs e)
        {
            // Only the data folder is checked here, because the project path comes from the save
            // dialog below.
            if (lblDataDir.Text == "")
            {
                MessageBox.Show("You have to set information of DTM", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // Cancelling the save dialog returns before anything is stored or started.
                if (outputsaveFileDlg.ShowDialog(this) == DialogResult.OK)
                {
                    lblSlpFile.Text = outputsaveFileDlg.FileName;
                }
                else
                    return;

                // Saved after the new path is in lblSlpFile, so the profile keeps that path.
                SaveConfig();

                // This is the start sequence every action uses: show the waiting form, disable the
                // controls, then start the worker with the command.
                waitingForm.Show();
                DisableCommand();
                backFileOperation.RunWorkerAsync(CommandBackground.COMMAND_GENERATE_SISU);
            }
        }

        private void AddDicoClick(object sender, EventArgs e)
        {
            if (ixbetecDicoFileDlg.ShowDialog(this) == DialogResult.OK)
            {
                // Multiselect is on, so several files can be added at once; names already in the
                // list are not checked.
                foreach (string file in ixbetecDicoFileDlg.FileNames)
                {
                    lbxDriveDicos.Items.Add(file);
                }
            }
        }

        private void UpdateLabel_Click(object sender, EventArgs e)
        {
            if (lblDataDir.Text == "")
            {
                MessageBox.Show("You have to set information of DTM and Sisulizer project", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                SaveConfig();

                waitingForm.Show();
                DisableCommand();
                // The worker runs UpdateLabel on the paths just saved.
                backFileOperation.RunWorkerAsync(CommandBackground.COMMAND_UPDATE_LABEL);
            }
        }

        private void ctxLogClear_Click(object sender, EventArgs e)
        {
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            // No field check here: FilterProject works on whatever lblSlpFile holds.
            SaveConfig();
            waitingForm.Show();
            DisableCommand();
            backFileOperation.RunWorkerAsync(CommandBackground.COMMAND_FILTER);
        }

        private void btnRemoveDriveDico_Click(object sender, EventArgs e)
        {
            // Each removal shrinks SelectedItems, so taking index 0 until the collection is empty
            // removes every selected entry.
            while (lbxDriveDicos.SelectedItems.Count > 0)
            {
                lbxDriveDicos.Items.Remove(lbxDriveDicos.SelectedItems[0]);
            }
        }

        private void btnDEGenerate_Click(object sender, EventArgs e)
        {
            // Both paths are needed, because GenerateDependency reads the data folder and the
            // project file.
            if (lblDataDir.Text == "" || lblSlpFile.Text == "")
            {
                MessageBox.Show("You have to set information of DTM and Sisulizer project", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // The confirmation text follows Device_PM_Direct, which decides whether
                // GenerateDependency also rewrites the PM files. Within an auto run this asks
                // again, after btnAutoGenerate_Click has asked once.
                if (Device_PM_Direct.Checked == true)
                {
                    if (MessageBox.Show("You'll generate translation in PM files directly, do you want to continue  ?", "Sure ?", MessageBoxButtons.OKCancel) == DialogResult.Cancel) return;
                }
                else
                {
                    if (MessageBox.Show("You'll generate translation in dependency files, do you want to continue  ?", "Sure ?", MessageBoxButtons.OKCancel) == DialogResult.Cancel) return;
                }

                SaveConfig();

                waitingForm.Show();
                DisableCommand();
                backFileOperation.RunWorkerAsync(CommandBackground.COMMAND_DEPENDENCY);
            }
        }

        private void btnStatistic_Click(object sender, EventArgs e)
        {
            // Shows the statistics of the last command only, since DoWork clears StatTrad at the
            // start of each run.
            displayResultDlg.UpdateList();
            displayResultDlg.ShowDialog(this);
        }

        private void btnAutoGenerate_Click(object sender, EventArgs e)
        {
            if (Device_PM_Direct.Checked == true)
            {
                if (MessageBox.Show("You'll generate translation in PM files directly, do you want to continue  ?", "Sure ?", MessageBoxButtons.OKCancel) == DialogResult.Cancel) return;
            }
            else
            {
                if (MessageBox.Show("You'll generate translation in dependency files, do you want to continue  ?", "Sure ?", MessageBoxButtons.OKCancel) == DialogResult.Cancel) return;
            }

            // Only the first step starts from here; each later step starts from the completion
            // handler through AutoNextCmd.
            modeAuto = AutoState.UPDATE_LABEL;

            // Drops the trace of earlier runs, so the final trace holds only this run's steps.
            resultMess.Clear();

            AutoNextCmd();
        }
        #endregion

        #region private

        private void ReadConfig()
        {
            try
            {
                // A count is stored under Configuration, and each profile has its own section
                // named Profil0, Profil1 and so on. A missing count reads as 0 and loads nothing.
                int nbProfil = Convert.ToInt32(Localization.Dtm.tools.RegistryTools.GetSetting("Configuration", "nbProfil", "0"));
                if (nbProfil > 0)
                {
                    for (int i = 0; i < nbProfil; i++)
                    {
                        string profilName = Localization.Dtm.tools.RegistryTools.GetSetting("Profil" + i, "name", "noName");
                        cbProfilDrive.Items.Add(profilName);
                    }

                    // A missing index reads as -1 and leaves no profile selected. An index outside
                    // the list throws and lands in the catch.
                    int CurrentIdx = Convert.ToInt32(Localization.Dtm.tools.RegistryTools.GetSetting("Configuration", "CurrentProfilIdx", "-1"));
                    if (CurrentIdx != -1)
                    {
                        cbProfilDrive.SelectedIndex = CurrentIdx;
                        ReadProfilIdx(CurrentIdx);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as a count that is not a number, stops loading here; profiles
                // added before it stay in the list.
                MessageBox.Show("Problem Read profile data", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
        }

        private void ReadProfilIdx(int idx)
        {
            try
            {
                // Missing values read as empty strings, which clear the fields.
                lblDriveName.Text = Localization.Dtm.tools.RegistryTools.GetSetting("Profil" + idx, "drivename", "");
                lblDataDir.Text = Localization.Dtm.tools.RegistryTools.GetSetting("Profil" + idx, "lblDataDir", "");
                lblSlpFile.Text = Localization.Dtm.tools.RegistryTools.GetSetting("Profil" + idx, "lblSlpFile", "");
                string option = Localization.Dtm.tools.RegistryTools.GetSetting("Profil" + idx, "Device_PM_Direct", "false");
                // Only the exact text True ticks the box. SaveConfig writes True or False, and a
                // missing value reads as false.
                Device_PM_Direct.Checked = option == "True";

                // Cleared first, so one profile's dictionaries never mix with another's.
                lbxDriveDicos.Items.Clear();
                // Dictionaries are stored as nbDico plus the keys Dico0 up to Dico(n-1); for
                // nbDico 2, the keys Dico0 and Dico1 are read.
                short nbDico = Convert.ToInt16(Localization.Dtm.tools.RegistryTools.GetSetting("Profil" + idx, "nbDico", "0"));
                for (int i = 0; i < nbDico; i++)
                {
                    string dico = Localization.Dtm.tools.RegistryTools.GetSetting("Profil" + idx, "Dico" + i, "");
                    lbxDriveDicos.Items.Add(dico);
                }

            }
            catch (Exception)
            {
                MessageBox.Show("Problem Read profile data", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
        }

        private void SaveConfig()
        {
            try
            {
                // Only the count and the selected profile's section are written here; every other
                // profile keeps its stored values.
                Localization.Dtm.tools.RegistryTools.SaveSetting("Configuration", "nbProfil", cbProfilDrive.Items.Count.ToString());

                int idx = cbProfilDrive.SelectedIndex;
                Localization.Dtm.tools.RegistryTools.SaveSetting("Configuration", "CurrentProfilIdx", idx.ToString());
                // With nothing selected, idx is -1 and SelectedItem is null, so this line throws
                // into the catch. By then the count and the -1 index are already stored.
                Localization.Dtm.tools.RegistryTools.SaveSetting("Profil" + idx, "name", cbProfilDrive.SelectedItem.ToString());
                Localization.Dtm.tools.RegistryTools.SaveSetting("Profil" + idx, "drivename", lblDriveName.Text);

                Localization.Dtm.tools.RegistryTools.SaveSetting("Profil" + idx, "lblDataDir", lblDataDir.Text);
                Localization.Dtm.tools.RegistryTools.SaveSetting("Profil" + idx, "lblSlpFile", lblSlpFile.Text);
                Localization.Dtm.tools.RegistryTools.SaveSetting("Profil" + idx, "Device_PM_Direct", Device_PM_Direct.Checked ? "True" : "False");

                // Entries beyond the new count from an earlier save stay stored but are not read,
                // because loading stops at nbDico.
                Localization.Dtm.tools.RegistryTools.SaveSetting("Profil" + idx, "nbDico", lbxDriveDicos.Items.Count.ToString());
                for (int i = 0; i < lbxDriveDicos.Items.Count; i++)
                {
                    Localization.Dtm.tools.RegistryTools.SaveSetting("Profil" + idx, "Dico"+i,lbxDriveDicos.Items[i].ToString());
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Problem save profile data", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
        }

        private void CopyAdditionalDll()
        {
            try
            {
                // Copies every file under the data folder's additionalFilesEncoders tree,
                // subfolders included, flat into the program's folder of that name, overwriting
                // existing files. When several subfolders hold the same file name, the file copied
                // last is the one kept.
                string destination = AppDomain.CurrentDomain.BaseDirectory + "additionalFilesEncoders\\";
                string[] files = System.IO.Directory.GetFiles(lblDataDir.Text + "\\additionalFilesEncoders", "*.*", System.IO.SearchOption.AllDirectories);

                foreach (string file in files)
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(file);
                    System.IO.File.Copy(file, destination + fi.Name, true);
                }
            }
            catch (Exception)
            {
                // Every failure, whatever its cause, shows this one message.
                MessageBox.Show("Copy of Dll impossible because they are already loaded !\n Restart application");
            }
        }

        private void EnableCommand()
        {
            // Must list the same controls as DisableCommand. The two checkboxes are in neither
            // list and stay usable during a run.
            NewProfil.Enabled = true;
            SaveProfil.Enabled = true;
            btnDEGenerate.Enabled = true;
            btnRemoveDriveDico.Enabled = true;
            btnFilter.Enabled = true;
            btnUpdateLabels.Enabled = true;
            btnBrowseIxbetecDico.Enabled = true;
            btnBrowseDataDir.Enabled = true;
            btnGenerateSlp.Enabled = true;
            btnBrowseSlpFile.Enabled = true;
            cbProfilDrive.Enabled = true;
            lblDataDir.Enabled = true;
            lblDriveName.Enabled = true;
            lblSlpFile.Enabled = true;
            lblSrcDir.Enabled = true;
            lbxDriveDicos.Enabled = true;
            btnAutoGenerate.Enabled = true;
            btnStatistic.Enabled = true;
        }

        private void DisableCommand()
        {
            // Called before each start from the buttons; calling RunWorkerAsync while the worker
            // is busy throws InvalidOperationException.
            NewProfil.Enabled = false;
            SaveProfil.Enabled = false;
            btnDEGenerate.Enabled = false;
            btnRemoveDriveDico.Enabled = false;
            btnFilter.Enabled = false;
            btnUpdateLabels.Enabled = false;
            btnBrowseIxbetecDico.Enabled = false;
            btnBrowseDataDir.Enabled = false;
            btnGenerateSlp.Enabled = false;
            btnBrowseSlpFile.Enabled = false;
            cbProfilDrive.Enabled = false;
            lblDataDir.Enabled = false;
            lblDriveName.Enabled = false;
            lblSlpFile.Enabled = false;
            lblSrcDir.Enabled = false;
            lbxDriveDicos.Enabled = false;
            btnAutoGenerate.Enabled = false;
            btnStatistic.Enabled = false;
        }
        #endregion
        #region events profil

        private void NewProfil_Click(object sender, EventArgs e)
        {
            ProfilName newprofildlg = new ProfilName();
            if (newprofildlg.ShowDialog(this) == DialogResult.OK)
            {
                // AddProfil ignores a name that is already in the list.
                AddProfil(newprofildlg.profilName);
            }
        }

        private void SaveProfil_Click(object sender, EventArgs e)
        {
            SaveConfig();
        }

        private void CbProfilDrive_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs on every selection change, including those made by AddProfil and ReadConfig,
            // and loads that index's stored values into the fields.
            ReadProfilIdx(cbProfilDrive.SelectedIndex);
        }

        private void CbProfilDrive_KeyDown(object sender, KeyEventArgs e)
        {
          
            if (e.KeyCode == Keys.Enter)
            {
                // Pressing Enter on typed text offers to add that text as a new profile.
                if (MessageBox.Show("Do you want to add a new profil ?", "New profil", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    AddProfil(cbProfilDrive.Text);
            }
        }

        private void AddProfil(string newprofil)
        {
            foreach (string str in cbProfilDrive.Items)
            {
                // Exact, case-sensitive match: a name already present leaves the list, the
                // selection and the stored settings unchanged.
                if (str == newprofil) return;
            }
            // The entry is appended, so its index equals the old count and matches the Profil
            // section that SaveConfig writes. Selecting it loads whatever that section holds, and
            // the save then writes the fields back.
            int idx = cbProfilDrive.Items.Add(newprofil);
            cbProfilDrive.SelectedIndex = idx;
            SaveConfig();
        }

        #endregion

        #region command background

        private void backFileOperation_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread. The bool returned by the chosen step becomes e.Result, and
            // an exception that escapes a step reaches the completion handler as e.Error.
            bool result = false;

            // Statistics restart with each command, so the dialog shows only this run's figures.
            Localization.Tools.StatTrad.Clear();

            lastCommand = (CommandBackground)e.Argument;

            switch (lastCommand)
            {
                case CommandBackground.COMMAND_GENERATE_SISU:
                    // Invoke runs UpdateProgressBar on the UI thread and waits for it, because the
                    // waiting form belongs to that thread.
                    this.Invoke(new UpdateProgressBar_Invoke(UpdateProgressBar), new object[] { "Generate Sisulizer project" });
                    result = GenerateSisuProject();
                    break;
                case CommandBackground.COMMAND_UPDATE_LABEL:
                    this.Invoke(new UpdateProgressBar_Invoke(UpdateProgressBar), new object[] { "Updating labels ..." });
                    result = UpdateLabel();
                    break;
                case CommandBackground.COMMAND_DEPENDENCY:
                    this.Invoke(new UpdateProgressBar_Invoke(UpdateProgressBar), new object[] { "Generating dependencies and help.ps3db ..." });
                    result = GenerateDependency();
                    break;
                case CommandBackground.COMMAND_FILTER:
                    this.Invoke(new UpdateProgressBar_Invoke(UpdateProgressBar), new object[] { "Filtering ..." });
                    result = FilterProject();
                    break;
                case CommandBackground.COMMAND_SCAN:
                    this.Invoke(new UpdateProgressBar_Invoke(UpdateProgressBar), new object[] { "Scanning files ..." });
                    result = StartSisu("scan");
                    break;
                case CommandBackground.COMMAND_BUILD:
                    this.Invoke(new UpdateProgressBar_Invoke(UpdateProgressBar), new object[] { "Building dll ..." });
                    result = StartSisu("build");
                    break;
            }

            e.Result = result;
        }

        private void UpdateProgressBar(string mess)
        {
            waitingForm.State = mess;
        }

        private void backFileOperation_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Error is tested first because reading e.Result after a failed worker throws; the
            // short-circuit means Result is read only after a clean finish.
            if (e.Error == null && (bool)e.Result)
            {
                resultMess.Add("=>  Terminé");
                resultMess.Add("");

                // In an auto run the next step starts here, and the trace, waiting form and
                // controls are left as they are until the chain ends. The worker is no longer busy
                // while this handler runs, so a new RunWorkerAsync is accepted.
                if (modeAuto != AutoState.TERMINER)
                {
                    AutoNextCmd();
                    return;
                }

                resultTrace.Items.Clear();
                foreach (String str in resultMess)
                    resultTrace.Items.Add(str);
                waitingForm.Finish();

                // The statistics dialog appears only after the commands that fill the statistics;
                // filter, scan and build finish without it.
                if (lastCommand == CommandBackground.COMMAND_DEPENDENCY || lastCommand == CommandBackground.COMMAND_GENERATE_SISU || lastCommand == CommandBackground.COMMAND_UPDATE_LABEL)
                {
                    displayResultDlg.UpdateList();
                    displayResultDlg.ShowDialog(this);
                }

                lastCommand = CommandBackground.COMMAND_REPOS;
                EnableCommand();
            }
            else
            {
                // A failed step also lands here when e.Error is set, for example when
                // FilterProject meets an exception other than IOException.
                resultMess.Add("=>  Terminé Error !");
                resultMess.Add("");
                MessageBox.Show("there was an error during generation !", "Error");
                resultTrace.Items.Clear();
                foreach (String str in resultMess)
                   resultTrace.Items.Add(str);
                waitingForm.Finish();
                lastCommand = CommandBackground.COMMAND_REPOS;
                // A failed step ends an auto run, so the next command does not go on with its steps.
                modeAuto = AutoState.TERMINER;
                EnableCommand();
            }
        }

        #endregion

        #region controler call

        private bool GenerateSisuProject()
        {
            try
            {
                Controller controller = new Controller();
                // Returns false when the controller reports failure or throws; either way the
                // completion handler takes its error path.
                if (controller.generateSisuProject(lblDataDir.Text, lblSlpFile.Text, this) == false)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Debug.WriteLine(ex);
                return false;
            }
            return true;
        }

        private bool UpdateLabel()
        {
            try
            {
                Controller controller = new Controller();
                // Only an exception makes this step fail.
                controller.updateAndAddLabels(lblDataDir.Text, lblSlpFile.Text, this);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Debug.WriteLine(ex);
                return false;
            }
            return true;
        }

        private bool GenerateDependency()
        {
            try
            {
                // Copies the dictionary paths out of the list box as strings for both generators.
                List<string> listDicoFile = new List<string>();
                foreach (object item in lbxDriveDicos.Items)
                {
                    listDicoFile.Add((string)item);
                }

                List<string> ListPmDir = new List<string>();

                // 1/ Update all the PM files
                if (Device_PM_Direct.Checked == true)
                {
                    // Subfolder names handed to PMUpdator together with the data folder. When
                    // Device_PM_Direct is unchecked the list stays empty, and that empty list
                    // still goes to DEFileGenerator below.
                    ListPmDir.Add("\\FunctionModule\\");
                    ListPmDir.Add("\\LanguagesModule\\");
                    ListPmDir.Add("\\PrintManagerModule\\");
                    ListPmDir.Add("\\SystemDeviceModule\\");
                    ListPmDir.Add("\\TopologyFiles\\");

                    PMUpdator pmUpdator = new PMUpdator(lblSlpFile.Text, listDicoFile, lblDataDir.Text, this);
                    pmUpdator.driveName = lblDriveName.Text;
                    pmUpdator.UpdatePMFiles(ListPmDir);
                }

                // 2/ Update all the DE files
                DEFileGenerator deGenerator = new DEFileGenerator(lblSlpFile.Text, listDicoFile, lblDataDir.Text, Device_PM_Direct.Checked, this);
                deGenerator.driveName = lblDriveName.Text;
                // The generator also gets Device_PM_Direct, so it knows whether the PM files were
                // already rewritten in step one.
                deGenerator.generateDeFiles(ListPmDir);

                // 3/ Generate PS3DB file
                PS3DBReaderWriter ps3DBReaderWriter = new PS3DBReaderWriter(null, lblDataDir.Text);
                // Built from the project file last, after the PM and DE steps.
                ps3DBReaderWriter.GeneratPS3DBFileFromSlp(lblSlpFile.Text);
            }
            catch (Exception ex)
            {
                // Shows the whole exception text, stack included. Returning false sends the
                // completion handler down its error path.
                MessageBox.Show(ex.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private bool FilterProject()
        {

            string slpFile = lblSlpFile.Text;
            int ext = slpFile.IndexOf('.');
            string newFilename = slpFile.Substring(0, ext < 0 ? slpFile.Length : ext) + "_filtred.slp";

            try
            {
                SlpCleaner cleaner = new SlpCleaner(ConsoleLog.INSTANCE);
                // The cleaned document is filtered and then saved over the original project file.
                XmlDocument mergedProject = cleaner.cleanProject(slpFile);
                SlpFilter filter = new SlpFilter(mergedProject);
                mergedProject = filter.AddPixelConstraint();
                mergedProject.Save(slpFile);
            }
            catch (System.IO.IOException)
            {
                // Only IOException is handled here; any other exception leaves DoWork and reaches
                // the completion handler as e.Error.
                MessageBox.Show("The file " + slpFile + " is use by other software", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts the step that modeAuto names, then moves modeAuto to the following step. Updating
        /// the state after the start is sound because the completion event runs on the UI thread,
        /// which stays in this method until it returns.
        /// </summary>
        private bool AutoNextCmd()
        {
            object sender = null;
            EventArgs arg = new EventArgs();

            switch (modeAuto)
            {
                case AutoState.TERMINER:
                    return true;
                case AutoState.UPDATE_LABEL:
                    resultMess.Add("*****  Update Labels  *****");
                    // Going through the click handler reuses its field check, SaveConfig and start
                    // sequence. The null sender is ignored by the handler.
                    UpdateLabel_Click(sender, arg);
                    modeAuto = AutoState.SCAN;
                    return true;
                case AutoState.FILTER:
                    resultMess.Add("*****  Filtre  *****");
                    btnFilter_Click(sender, arg);
                    modeAuto = AutoState.BUILD;
                    return true;
                case AutoState.BUILD:
                    resultMess.Add("*****  Build  *****");
                    // Build and scan have no click handler, so the worker is started directly
                    // here; the controls are still disabled from the first step.
                    backFileOperation.RunWorkerAsync(CommandBackground.COMMAND_BUILD);
                    modeAuto = AutoState.GEN_DEPENDENCE;
                    return true;
                case AutoState.GEN_DEPENDENCE:
                    resultMess.Add("*****  Generate depends  *****");
                    // The handler checks both paths and asks for confirmation before it starts the
                    // worker.
                    btnDEGenerate_Click(sender, arg);
                    // Set to TERMINER before the worker ends, so its completion shows the trace
                    // and the statistics as it does after a manual run.
                    modeAuto = AutoState.TERMINER;
                    // Cancelled at its confirmation, the step starts no worker: the run ends here.
                    if (!backFileOperation.IsBusy)
                    {
                        resultTrace.Items.Clear();
                        foreach (String str in resultMess)
                            resultTrace.Items.Add(str);
                        waitingForm.Finish();
                        EnableCommand();
                    }
                    return true;
                case AutoState.SCAN:
                    resultMess.Add("*****  Scan  *****");
                    backFileOperation.RunWorkerAsync(CommandBackground.COMMAND_SCAN);
                    modeAuto = AutoState.FILTER;
                    return true;
                default:
                    return true;                   
            }
        }

        private bool StartSisu(string cmd)
        {
            // Starts true and turns false when any output line contains error in any letter case,
            // or when an exception is thrown; the exit code is not read.
            bool bRet = true;
            try
            {
                Process proc = new Process();
                // Quotes typed around the path are removed, because the arguments add their own.
                string slpFile = lblSlpFile.Text.Replace("\"", "");
                // Trim drops trailing spaces, such as the one in the fallback path. Path.Combine
                // leaves an absolute configured path unchanged, while a relative one resolves
                // under the program folder.
                proc.StartInfo.FileName = pathSisu.Trim();
                // Without Verbose the -q flag is added: for cmd build and project C:\p\a.slp the
                // arguments are build -q "C:\p\a.slp".
                if (modeVerbose.Checked == true)
                    proc.StartInfo.Arguments = cmd + " \"" + slpFile + "\"";
                else
                    proc.StartInfo.Arguments = cmd + " -q \"" + slpFile + "\"";

                // Redirecting output requires UseShellExecute to be false.
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.RedirectStandardOutput = true;
                // A fresh list for each run; the static handler writes into whichever list is set
                // here.
                cmdLineOutput = new List<string>();
                proc.OutputDataReceived += new DataReceivedEventHandler(SortOutputHandler);
                proc.StartInfo.RedirectStandardInput = true;
                proc.Start();

                // Output lines then arrive one at a time on a pool thread through
                // SortOutputHandler.
                proc.BeginOutputReadLine();

                // WaitForExit with no timeout also waits for the redirected output events to
                // finish, so cmdLineOutput is complete when it is read below. This blocks only the
                // worker thread.
                proc.WaitForExit();
                foreach (string mess in cmdLineOutput)
                {
                    resultMess.Add(mess);
                    if (mess.ToLower().Contains("error")) bRet = false;
                }
                proc.Close();
            }
            catch (System.Exception)
            {
                bRet = false;
            }

            return bRet;
        }

        private static void SortOutputHandler(object sendingProcess, DataReceivedEventArgs outLine)
        {
            // A null Data marks the end of the stream, and empty lines are skipped. Other lines
            // are numbered: with numOutputLines at 2, the line Done is stored as [3] - Done.
            if (!String.IsNullOrEmpty(outLine.Data))
            {
                ++numOutputLines;
                cmdLineOutput.Add("[" + numOutputLines + "] - " + outLine.Data);
            }
        }
        #endregion
    }
}
