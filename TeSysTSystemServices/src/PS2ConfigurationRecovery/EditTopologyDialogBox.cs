/*
 * Shows the current controller and expansion topology beside drop-down lists of suggested values,
 * and hands the user's choice back to the dialog framework. BuildLayout loads the label texts from
 * resources. SetUserData fills the read-only current labels and preselects each list, locking the
 * lists whose values matched. Selecting a reference fires a handler that reshapes the matching
 * version list, so each reference must be set before its version. ValidateDialog refuses OK until
 * a controller version is chosen, then stores a status and four strings in Result[0]; cancelling
 * stores only a cancel status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using GUILibraryInterfaces.DialogBox;
using TeSysTResources.Properties;
using TeSysTUtilities;

namespace TeSysTSystemServices.PS2ConfigurationRecovery
{
    /// <summary>
    /// Dialog that shows the current controller and expansion topology next to drop-down
    /// suggestions and writes the user's choice or a cancel status into Result[0].
    /// </summary>
    public class EditTopologyDialogBox : PSDialogBoxStandard
    {
        /// <summary>
        /// Used both as the expansion reference meaning no module and as a placeholder entry in the
        /// expansion version list; every comparison with it is an exact, case-sensitive string
        /// match.
        /// </summary>
        private const string EMPTY = "empty";
        /// <summary>
        /// These two statuses are the first element of the Result[0] array and tell the caller
        /// which path closed the dialog.
        /// </summary>
        private const string STATUS_OK = "OK";
        private const string STATUS_CANCEL = "Cancel";
        
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel tlpTop;
        private System.Windows.Forms.Label lblCurrent;
        private System.Windows.Forms.Label lblSuggested;
        private System.Windows.Forms.GroupBox gbController;
        private System.Windows.Forms.TableLayoutPanel tlpController;
        private System.Windows.Forms.GroupBox gbExpansion;
        private System.Windows.Forms.TableLayoutPanel tlpExpansion;
        private System.Windows.Forms.TableLayoutPanel tlpInfo;
        private System.Windows.Forms.Label lblControllerVersion;
        private System.Windows.Forms.Label lblControllerVersionInfo;
        private System.Windows.Forms.Label lblControllerReference;
        private System.Windows.Forms.Label lblControllerReferenceInfo;
        private System.Windows.Forms.Label lblExpansionReference;
        private System.Windows.Forms.Label lblExpansionReferenceInfo;
        private System.Windows.Forms.Label lblExpansionVersionInfo;
        private System.Windows.Forms.Label lblExpansionVersion;
        private System.Windows.Forms.PictureBox pbWarning;
        private System.Windows.Forms.Label lblInfo;
        /// <summary>
        /// Its items shrink and grow with the controller reference, and a null selection here is
        /// what keeps OK from closing the dialog.
        /// </summary>
        private System.Windows.Forms.ComboBox cbControllerVersion;
        private System.Windows.Forms.ComboBox cbControllerReference;
        /// <summary>
        /// This is the only list that can stay editable after its value matched, because of the
        /// EMPTY rule in UpdateComboBoxInfo.
        /// </summary>
        private System.Windows.Forms.ComboBox cbExpansionReference;
        private System.Windows.Forms.ComboBox cbExpansionVersion;

        /// <summary>
        /// These are the last two entries of the controller version list. They are removed for
        /// EBD/EFM controller references and appended again for the others, so re-adding at the end
        /// keeps the list in its original order.
        /// </summary>
        private List<string> extraControllerVersionList = new List<string> {"v1.8","v1.7"};
        

        #region Constructors

        /// <summary>
        /// Only the controls and their fixed item lists exist here; localized texts come from
        /// BuildLayout and the selections come from SetUserData.
        /// </summary>
        public EditTopologyDialogBox()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
        }

        #endregion

        #region InitData

        /// <summary>
        /// The base layout is built first, and the resource texts then replace the placeholder
        /// texts set in InitializeComponent.
        /// </summary>
        public override void BuildLayout(string context)
        {
            // BuildLayout
            base.BuildLayout(context);

            // Updates controls texts according to current language
            this.UpdateControlTextFromResource();

            // CenterImage draws the warning image at its own size in the middle of its docked cell
            // instead of stretching it.
            pbWarning.SizeMode = PictureBoxSizeMode.CenterImage;
        }

        public override void SetUserData(params object[] userData)
        {
            // Only exactly four items are used, in this order: controller reference, controller
            // version, expansion reference, expansion version. Any other count leaves every
            // drop-down without a selection.
            if(userData.Length == 4)
            {
                // ToString is called on each item, so none of the four may be null; the current
                // labels show the strings as given, even when no drop-down contains them.
                this.UpdateCurrentTopologyInfo(userData[0].ToString(),
                                               userData[1].ToString(),
                                               userData[2].ToString(),
                                               userData[3].ToString());

                // The controller reference must be set before the controller version. Selecting a
                // reference fires CBControllerReferenceSelectedIndexChanged, which clears the
                // version selection. The same applies to the expansion reference, which may insert
                // EMPTY into the version list before the expansion version is set.
                this.UpdateSuggestedTopologyInfo(userData[0].ToString(),
                                                 userData[1].ToString(),
                                                 userData[2].ToString(),
                                                 userData[3].ToString());
            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Called when the PSDialogBox frame will be closed in OK mode
        /// </summary>
        /// <returns>true in order to validate the modification and close the dialogbox</returns>
        protected override bool ValidateDialog()
        {
            // Only the controller version is checked. Every reference change resets it to no
            // selection, so the user has to pick a version again after changing the reference.
            if (cbControllerVersion.SelectedItem == null)
            {
                return false; // keep dialogbox open until a version is selected
            }

            // Update result
            Result[0] = new object[] { STATUS_OK,
                                                   cbControllerReference.SelectedItem.ToString(),
                                                   cbControllerVersion.SelectedItem.ToString(),
                                                   cbExpansionReference.SelectedItem.ToString(),
                                                   cbExpansionVersion.SelectedItem.ToString()};

            // Result[0] holds five strings in this order: status, controller reference, controller
            // version, expansion reference, expansion version. The cancel path stores only the
            // status.
            return true; // close dialogbox
        }

        /// <summary>
        /// Cancels the modification.
        /// </summary>
        protected override void CancelOrCloseDialog()
        {
            // Update result
            Result[0] = new object[] { STATUS_CANCEL };
        }

        /// <summary>
        /// Displays the help of the Topology Information of the Configuration
        /// </summary>
        protected override void HelpDialog()
        {
            // Display help
            new HelpUtilities().DisplayHelp(this);
        }

        /// <summary>
        /// This function updates controls texts according to current language
        /// </summary>
        private void UpdateControlTextFromResource()
        {
            // Texts are looked up in the current UI culture, so they follow the language active
            // when BuildLayout runs.
            lblCurrent.Text = Resources.ResourceManager.GetString("TCOL_RECOVER", Thread.CurrentThread.CurrentUICulture);
            lblSuggested.Text = Resources.ResourceManager.GetString("TCOL_SUGGEST", Thread.CurrentThread.CurrentUICulture);
            gbController.Text = Resources.ResourceManager.GetString("SLOTID_CONTROLLER", Thread.CurrentThread.CurrentUICulture);
            gbExpansion.Text = Resources.ResourceManager.GetString("SLOTID_EXPANSION", Thread.CurrentThread.CurrentUICulture);
            
            // Both groups use the same reference and version keys, so their captions read alike. A
            // key missing from the resources gives null, which leaves the label blank.
            lblControllerReference.Text = Resources.ResourceManager.GetString("CHARACID_COMREF", Thread.CurrentThread.CurrentUICulture);
            lblControllerVersion.Text = Resources.ResourceManager.GetString("CHARACID_FWV", Thread.CurrentThread.CurrentUICulture);
            lblExpansionReference.Text = Resources.ResourceManager.GetString("CHARACID_COMREF", Thread.CurrentThread.CurrentUICulture);
            lblExpansionVersion.Text = Resources.ResourceManager.GetString("CHARACID_FWV", Thread.CurrentThread.CurrentUICulture);

            lblInfo.Text = Resources.ResourceManager.GetString("ASK_CONFRECOVER", Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// These labels are only display; nothing reads them back, so the result depends only on
        /// the drop-downs.
        /// </summary>
        private void UpdateCurrentTopologyInfo(string controllerReference, string controllerVersion, string expansionReference, string expansionVersion)
        {
            lblControllerReferenceInfo.Text = controllerReference;
            lblControllerVersionInfo.Text   = controllerVersion;
            lblExpansionReferenceInfo.Text  = expansionReference;
            lblExpansionVersionInfo.Text    = expansionVersion;
        }

        /// <summary>
        /// The order of the four calls matters, because the two reference calls can change the
        /// contents and enabled state of the version lists set after them.
        /// </summary>
        private void UpdateSuggestedTopologyInfo(string controllerReference, string controllerVersion, string expansionReference, string expansionVersion)
        {
            this.UpdateComboBoxInfo(cbControllerReference, controllerReference);
            // Example: with reference LTMR27EBD the handler has already removed v1.8 and v1.7. A
            // current version of v1.8 is then not found, so v3.1 at index 0 is shown, and the list
            // stays enabled for the user to choose.
            this.UpdateComboBoxInfo(cbControllerVersion, controllerVersion);
            this.UpdateComboBoxInfo(cbExpansionReference, expansionReference);
            // When the expansion reference is EMPTY, the version list already starts with a locked
            // EMPTY. An unmatched version then falls back to EMPTY at index 0 and stays disabled,
            // because the fallback never changes Enabled.
            this.UpdateComboBoxInfo(cbExpansionVersion, expansionVersion);
        }

        /// <summary>
        /// A value found in the list is selected and locked. An unknown value falls back to the
        /// first entry and stays editable so the user can correct it.
        /// </summary>
        private void UpdateComboBoxInfo(ComboBox comboBox, string value)
        {
            // On a reference list this assignment fires its SelectedIndexChanged handler whenever
            // the index changes, including the first selection from -1.
            comboBox.SelectedItem = value;

            // Assigning a SelectedItem that is not in Items leaves SelectedIndex at -1.
            if (comboBox.SelectedIndex == -1)
            {
                // This relies on the list being non-empty, which the designer item lists provide.
                comboBox.SelectedIndex = 0;
            }
            else
            {
                // Only a match locks the list. The fallback branch leaves Enabled as it was, which
                // for a version list may be the state its reference handler just set.
                comboBox.Enabled = false;
            }

            // An expansion reference of EMPTY stays editable even when it matched, so a module can
            // still be added.
            if (comboBox.Equals(cbExpansionReference) && comboBox.SelectedItem.ToString().Equals(EMPTY))
            {
                comboBox.Enabled = true;
            }
        }

        #endregion

        #region ComboBox Event
        /// <summary>
        /// Runs both for user choices and for the programmatic selection made in
        /// UpdateComboBoxInfo. Six of the listed references end in EBD or EFM.
        /// </summary>
        private void CBControllerReferenceSelectedIndexChanged(Object sender, EventArgs args)
        {
            // Controllers whose reference ends in EBD or EFM are not offered v1.8 or v1.7.
            if (cbControllerReference.SelectedItem.ToString().EndsWith("EBD") ||
                cbControllerReference.SelectedItem.ToString().EndsWith("EFM"))
            {
                // The Contains checks make both loops safe to repeat. Switching between two
                // EBD/EFM references removes nothing the second time.
                foreach (var value in extraControllerVersionList)
                {
                    if (cbControllerVersion.Items.Contains(value))
                    {
                        cbControllerVersion.Items.Remove(value);
                    }
                }
            }
            else
            {
                foreach (var value in extraControllerVersionList)
                {
                    if (!cbControllerVersion.Items.Contains(value))
                    {
                        // Add appends, so v1.8 then v1.7 land after v2.1 again, which gives back
                        // the designer order.
                        cbControllerVersion.Items.Add(value);
                    }
                }
            }
            
            // The version list may have changed, so the previous choice is dropped and must be
            // re-selected before OK is accepted.
            cbControllerVersion.SelectedIndex = -1; //reset selecetd index and display
            cbControllerVersion.Enabled = true; // enable it to select other version
        }

        /// <summary>
        /// Switching between the two module references changes nothing here; only a move into or
        /// out of EMPTY edits the version list.
        /// </summary>
        private void CBExpansionReferenceSelectedIndexChanged(Object sender, EventArgs args)
        {
            if (cbExpansionReference.SelectedItem.ToString().Equals(EMPTY))
            {
                // The Contains check keeps EMPTY from being inserted twice when EMPTY is selected
                // again. EMPTY goes at index 0 and is locked, because no module means no version.
                if (!cbExpansionVersion.Items.Contains(EMPTY))
                {
                    // Example: switching from LTMEV40BD to empty turns the list into empty, v1.9,
                    // v1.8, v1.7, v1.5, v1.4, with empty selected.
                    cbExpansionVersion.Items.Insert(0, EMPTY);
                    cbExpansionVersion.SelectedIndex = 0;
                    cbExpansionVersion.Enabled = false;
                }
            }
            else
            {
                // Leaving EMPTY removes the placeholder and selects the first real version so the
                // result never carries EMPTY with a module reference.
                if (cbExpansionVersion.Items.Contains(EMPTY))
                {
                    cbExpansionVersion.Items.Remove(EMPTY);
                    // With the placeholder gone, index 0 is v1.9 again, so leaving EMPTY always
                    // shows the newest listed version.
                    cbExpansionVersion.SelectedIndex = 0;
                    cbExpansionVersion.Enabled = true;
                }
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Disposes the designer container only on explicit disposal, and always passes the call on
        /// to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) 
            {
                components.Dispose();

            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer
        
        /// <summary>
        /// Builds a five-row grid with 5/90/5 percent columns. Row 0 is a top margin, row 1 holds
        /// the current and suggested headers, rows 2 and 3 hold the controller and expansion
        /// groups, and row 4 holds the warning image and prompt. Each group has a reference row and
        /// a version row, each with a caption, the current value and a drop-down. Every drop-down
        /// uses DropDownList, so only listed items can be selected. Selection handlers are attached
        /// only to the two reference lists.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.tlpTop = new TableLayoutPanel();
            this.lblCurrent = new Label();
            this.lblSuggested = new Label();
            this.gbController = new GroupBox();
            this.tlpController = new TableLayoutPanel();
            this.cbControllerVersion = new ComboBox();
            this.lblControllerVersion = new Label();
            this.lblControllerVersionInfo = new Label();
            this.lblControllerReference = new Label();
            this.lblControllerReferenceInfo = new Label();
            this.cbControllerReference = new ComboBox();
            this.gbExpansion = new GroupBox();
            this.tlpExpansion = new TableLayoutPanel();
            this.lblExpansionReference = new Label();
            this.lblExpansionReferenceInfo = new Label();
            this.lblExpansionVersionInfo = new Label();
            this.lblExpansionVersion = new Label();
            this.cbExpansionReference = new ComboBox();
            this.cbExpansionVersion = new ComboBox();
            this.tlpInfo = new TableLayoutPanel();
            this.lblInfo = new Label();
            this.pbWarning = new PictureBox();
            this.tableLayoutPanel.SuspendLayout();
            this.tlpTop.SuspendLayout();
            this.gbController.SuspendLayout();
            this.tlpController.SuspendLayout();
            this.gbExpansion.SuspendLayout();
            this.tlpExpansion.SuspendLayout();
            this.tlpInfo.SuspendLayout();
            ((ISupportInitialize)this.pbWarning).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 5F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 90F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 5F));
            this.tableLayoutPanel.Controls.Add(this.tlpTop, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.gbController, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.gbExpansion, 1, 3);
            this.tableLayoutPanel.Controls.Add(this.tlpInfo, 1, 4);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 5;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 4.444445F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 8.888889F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            this.tableLayoutPanel.Size = new Size(600, 350);
            this.tableLayoutPanel.TabIndex = 1;
            // 
            // tlpTop
            // 
            this.tlpTop.ColumnCount = 3;
            this.tlpTop.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            this.tlpTop.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            this.tlpTop.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            this.tlpTop.Controls.Add(this.lblCurrent, 1, 0);
            this.tlpTop.Controls.Add(this.lblSuggested, 2, 0);
            this.tlpTop.Dock = DockStyle.Fill;
            this.tlpTop.Location = new System.Drawing.Point(33, 18);
            this.tlpTop.Name = "tlpTop";
            this.tlpTop.RowCount = 1;
            this.tlpTop.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpTop.Size = new Size(534, 25);
            this.tlpTop.TabIndex = 0;
            // 
            // lblCurrent
            // 
            this.lblCurrent.Anchor = AnchorStyles.Left;
            this.lblCurrent.AutoSize = true;
            this.lblCurrent.Location = new System.Drawing.Point(163, 6);
            this.lblCurrent.Name = "lblCurrent";
            this.lblCurrent.Size = new Size(105, 13);
            this.lblCurrent.TabIndex = 1;
            this.lblCurrent.Text = "Current configuration";
            // 
            // lblSuggested
            // 
            this.lblSuggested.Anchor = AnchorStyles.Left;
            this.lblSuggested.AutoSize = true;
            this.lblSuggested.Location = new System.Drawing.Point(323, 6);
            this.lblSuggested.Name = "lblSuggested";
            this.lblSuggested.Size = new Size(122, 13);
            this.lblSuggested.TabIndex = 2;
            this.lblSuggested.Text = "Suggested configuration";
            // 
            // gbController
            // 
            this.gbController.Controls.Add(this.tlpController);
            this.gbController.Dock = DockStyle.Fill;
            this.gbController.Location = new System.Drawing.Point(33, 49);
            this.gbController.Name = "gbController";
            this.gbController.Size = new Size(534, 110);
            this.gbController.TabIndex = 1;
            this.gbController.TabStop = false;
            this.gbController.Text = "gbController";
            // 
            // tlpController
            // 
            this.tlpController.ColumnCount = 3;
            this.tlpController.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            this.tlpController.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            this.tlpController.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            this.tlpController.Controls.Add(this.cbControllerVersion, 2, 1);
            this.tlpController.Controls.Add(this.lblControllerVersion, 0, 1);
            this.tlpController.Controls.Add(this.lblControllerVersionInfo, 0, 1);
            this.tlpController.Controls.Add(this.lblControllerReference, 0, 0);
            this.tlpController.Controls.Add(this.lblControllerReferenceInfo, 1, 0);
            this.tlpController.Controls.Add(this.cbControllerReference, 2, 0);
            this.tlpController.Dock = DockStyle.Fill;
            this.tlpController.Location = new System.Drawing.Point(3, 16);
            this.tlpController.Name = "tlpController";
            this.tlpController.RowCount = 2;
            this.tlpController.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tlpController.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tlpController.Size = new Size(528, 91);
            this.tlpController.TabIndex = 0;
            // 
            // cbControllerVersion
            //
            this.cbControllerVersion.Anchor = AnchorStyles.Left;
            this.cbControllerVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbControllerVersion.FormattingEnabled = true;
            this.cbControllerVersion.Items.AddRange(new object[] {
            "v3.1",
            "v3.0",
            "v2.9",
            "v2.8",
            "v2.7",
            "v2.6",
            "v2.5",
            "v2.4",
            "v2.3",
            "v2.2",
            "v2.1",
            "v1.8",
            "v1.7"});
            this.cbControllerVersion.Location = new System.Drawing.Point(319, 57);
            this.cbControllerVersion.Name = "cbControllerVersion";
            this.cbControllerVersion.Size = new Size(121, 21);
            this.cbControllerVersion.TabIndex = 6;          
            // 
            // lblControllerVersion
            //
            this.lblControllerVersion.Anchor = AnchorStyles.Left;
            this.lblControllerVersion.AutoSize = true;
            this.lblControllerVersion.Location = new System.Drawing.Point(3, 61);
            this.lblControllerVersion.Name = "lblControllerVersion";
            this.lblControllerVersion.Size = new Size(42, 13);
            this.lblControllerVersion.TabIndex = 4;
            this.lblControllerVersion.Text = "Version";
            // 
            // lblControllerVersionInfo
            // 
            this.lblControllerVersionInfo.Anchor = AnchorStyles.Left;
            this.lblControllerVersionInfo.AutoSize = true;
            this.lblControllerVersionInfo.Location = new System.Drawing.Point(161, 61);
            this.lblControllerVersionInfo.Name = "lblControllerVersionInfo";
            this.lblControllerVersionInfo.Size = new Size(25, 13);
            this.lblControllerVersionInfo.TabIndex = 3;
            this.lblControllerVersionInfo.Text = "Info";
            // 
            // lblControllerReference
            // 
            this.lblControllerReference.Anchor = AnchorStyles.Left;
            this.lblControllerReference.AutoSize = true;
            this.lblControllerReference.Location = new System.Drawing.Point(3, 16);
            this.lblControllerReference.Name = "lblControllerReference";
            this.lblControllerReference.Size = new Size(57, 13);
            this.lblControllerReference.TabIndex = 1;
            this.lblControllerReference.Text = "Reference";
            // 
            // lblControllerReferenceInfo
            // 
            this.lblControllerReferenceInfo.Anchor = AnchorStyles.Left;
            this.lblControllerReferenceInfo.AutoSize = true;
            this.lblControllerReferenceInfo.Location = new System.Drawing.Point(161, 16);
            this.lblControllerReferenceInfo.Name = "lblControllerReferenceInfo";
            this.lblControllerReferenceInfo.Size = new Size(25, 13);
            this.lblControllerReferenceInfo.TabIndex = 2;
            this.lblControllerReferenceInfo.Text = "Info";
            // 
            // cbControllerReference
            //
            this.cbControllerReference.Anchor = AnchorStyles.Left;
            this.cbControllerReference.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbControllerReference.FormattingEnabled = true;
            this.cbControllerReference.Items.AddRange(new object[] {
            "LTMR08CBD",
            "LTMR08CFM",
            "LTMR27CBD",
            "LTMR27CFM",
            "LTMR100CBD",
            "LTMR100CFM",
            "LTMR08DBD",
            "LTMR08DFM",
            "LTMR27DBD",
            "LTMR27DFM",
            "LTMR100DBD",
            "LTMR100DFM",
            "LTMR08EBD",
            "LTMR08EFM",
            "LTMR27EBD",
            "LTMR27EFM",
            "LTMR100EBD",
            "LTMR100EFM",
            "LTMR08MBD",
            "LTMR08MFM",
            "LTMR27MBD",
            "LTMR27MFM",
            "LTMR100MBD",
            "LTMR100MFM",
            "LTMR08PBD",
            "LTMR08PFM",
            "LTMR27PBD",
            "LTMR27PFM",
            "LTMR100PBD",
            "LTMR100PFM"});
            this.cbControllerReference.Location = new System.Drawing.Point(319, 12);
            this.cbControllerReference.Name = "cbControllerReference";
            this.cbControllerReference.Size = new Size(121, 21);
            this.cbControllerReference.TabIndex = 5;
            this.cbControllerReference.SelectedIndexChanged += new EventHandler(CBControllerReferenceSelectedIndexChanged);
            // 
            // gbExpansion
            // 
            this.gbExpansion.Controls.Add(this.tlpExpansion);
            this.gbExpansion.Dock = DockStyle.Fill;
            this.gbExpansion.Location = new System.Drawing.Point(33, 165);
            this.gbExpansion.Name = "gbExpansion";
            this.gbExpansion.Size = new Size(534, 110);
            this.gbExpansion.TabIndex = 2;
            this.gbExpansion.TabStop = false;
            this.gbExpansion.Text = "gbExpansion";
            // 
            // tlpExpansion
            // 
            this.tlpExpansion.ColumnCount = 3;
            this.tlpExpansion.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            this.tlpExpansion.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            this.tlpExpansion.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            this.tlpExpansion.Controls.Add(this.lblExpansionReference, 0, 0);
            this.tlpExpansion.Controls.Add(this.lblExpansionReferenceInfo, 1, 0);
            this.tlpExpansion.Controls.Add(this.lblExpansionVersionInfo, 1, 1);
            this.tlpExpansion.Controls.Add(this.lblExpansionVersion, 0, 1);
            this.tlpExpansion.Controls.Add(this.cbExpansionReference, 2, 0);
            this.tlpExpansion.Controls.Add(this.cbExpansionVersion, 2, 1);
            this.tlpExpansion.Dock = DockStyle.Fill;
            this.tlpExpansion.Location = new System.Drawing.Point(3, 16);
            this.tlpExpansion.Name = "tlpExpansion";
            this.tlpExpansion.RowCount = 2;
            this.tlpExpansion.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tlpExpansion.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tlpExpansion.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tlpExpansion.Size = new Size(528, 91);
            this.tlpExpansion.TabIndex = 0;
            // 
            // lblExpansionReference
            // 
            this.lblExpansionReference.Anchor = AnchorStyles.Left;
            this.lblExpansionReference.AutoSize = true;
            this.lblExpansionReference.Location = new System.Drawing.Point(3, 16);
            this.lblExpansionReference.Name = "lblExpansionReference";
            this.lblExpansionReference.Size = new Size(57, 13);
            this.lblExpansionReference.TabIndex = 2;
            this.lblExpansionReference.Text = "Reference";
            // 
            // lblExpansionReferenceInfo
            // 
            this.lblExpansionReferenceInfo.Anchor = AnchorStyles.Left;
            this.lblExpansionReferenceInfo.AutoSize = true;
            this.lblExpansionReferenceInfo.Location = new System.Drawing.Point(161, 16);
            this.lblExpansionReferenceInfo.Name = "lblExpansionReferenceInfo";
            this.lblExpansionReferenceInfo.Size = new Size(25, 13);
            this.lblExpansionReferenceInfo.TabIndex = 6;
            this.lblExpansionReferenceInfo.Text = "Info";
            // 
            // lblExpansionVersionInfo
            // 
            this.lblExpansionVersionInfo.Anchor = AnchorStyles.Left;
            this.lblExpansionVersionInfo.AutoSize = true;
            this.lblExpansionVersionInfo.Location = new System.Drawing.Point(161, 61);
            this.lblExpansionVersionInfo.Name = "lblExpansionVersionInfo";
            this.lblExpansionVersionInfo.Size = new Size(25, 13);
            this.lblExpansionVersionInfo.TabIndex = 7;
            this.lblExpansionVersionInfo.Text = "Info";
            // 
            // lblExpansionVersion
            // 
            this.lblExpansionVersion.Anchor = AnchorStyles.Left;
            this.lblExpansionVersion.AutoSize = true;
            this.lblExpansionVersion.Location = new System.Drawing.Point(3, 61);
            this.lblExpansionVersion.Name = "lblExpansionVersion";
            this.lblExpansionVersion.Size = new Size(42, 13);
            this.lblExpansionVersion.TabIndex = 5;
            this.lblExpansionVersion.Text = "Version";
            // 
            // cbExpansionReference
            //
            this.cbExpansionReference.Anchor = AnchorStyles.Left;
            this.cbExpansionReference.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbExpansionReference.FormattingEnabled = true;
            this.cbExpansionReference.Items.AddRange(new object[] {
            EMPTY,
            "LTMEV40BD",
            "LTMEV40FM"});
            this.cbExpansionReference.Location = new System.Drawing.Point(319, 12);
            this.cbExpansionReference.Name = "cbExpansionReference";
            this.cbExpansionReference.Size = new Size(121, 21);
            this.cbExpansionReference.TabIndex = 9;
            this.cbExpansionReference.SelectedIndexChanged += new EventHandler(CBExpansionReferenceSelectedIndexChanged);
            // 
            // cbExpansionVersion
            // 
            this.cbExpansionVersion.Anchor = AnchorStyles.Left;
            this.cbExpansionVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbExpansionVersion.FormattingEnabled = true;
            this.cbExpansionVersion.Items.AddRange(new object[] {
            "v1.9",
            "v1.8",
            "v1.7",
            "v1.5",
            "v1.4"});
            this.cbExpansionVersion.Location = new System.Drawing.Point(319, 57);
            this.cbExpansionVersion.Name = "cbExpansionVersion";
            this.cbExpansionVersion.Size = new Size(121, 21);
            this.cbExpansionVersion.TabIndex = 10;
            // 
            // tlpInfo
            // 
            this.tlpInfo.ColumnCount = 2;
            this.tlpInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            this.tlpInfo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70F));
            this.tlpInfo.Controls.Add(this.lblInfo, 0, 0);
            this.tlpInfo.Controls.Add(this.pbWarning, 0, 0);
            this.tlpInfo.Dock = DockStyle.Fill;
            this.tlpInfo.Location = new System.Drawing.Point(33, 281);
            this.tlpInfo.Name = "tlpInfo";
            this.tlpInfo.RowCount = 1;
            this.tlpInfo.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpInfo.RowStyles.Add(new RowStyle(SizeType.Absolute, 66F));
            this.tlpInfo.Size = new Size(534, 66);
            this.tlpInfo.TabIndex = 3;
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = AnchorStyles.Left;
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(163, 26);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new Size(25, 13);
            this.lblInfo.TabIndex = 2;
            this.lblInfo.Text = "Info";
            // 
            // pbWarning
            // 
            this.pbWarning.Dock = DockStyle.Fill;
            this.pbWarning.Image = global::TeSysTSystemServices.Properties.Resources.Warning;
            this.pbWarning.Location = new System.Drawing.Point(3, 3);
            this.pbWarning.Name = "pbWarning";
            this.pbWarning.Size = new Size(154, 60);
            this.pbWarning.TabIndex = 1;
            this.pbWarning.TabStop = false;
            // 
            // EditTopologyDialogBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "EditTopologyDialogBox";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.Size = new Size(600, 400);
            this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tlpTop.ResumeLayout(false);
            this.tlpTop.PerformLayout();
            this.gbController.ResumeLayout(false);
            this.tlpController.ResumeLayout(false);
            this.tlpController.PerformLayout();
            this.gbExpansion.ResumeLayout(false);
            this.tlpExpansion.ResumeLayout(false);
            this.tlpExpansion.PerformLayout();
            this.tlpInfo.ResumeLayout(false);
            this.tlpInfo.PerformLayout();
            ((ISupportInitialize)this.pbWarning).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
