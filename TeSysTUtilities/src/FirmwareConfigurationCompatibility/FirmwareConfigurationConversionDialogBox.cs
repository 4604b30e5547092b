/*
 * Shows a firmware conversion's source and target controller and expansion versions, plus a grid
 * of the affected parameters and their status. It can write the same content to a tab-separated
 * text file. SetUserData must run before a save, because it stores both the device whose
 * FunctionManager opens the file dialog and the list the report walks. Grid and report take their
 * status words from one mapping, so they always match. Both buttons share a single handler that
 * saves first when asked.
 */
using RENLAVO.SysDev.Architecture;
using GUILibraryInterfaces.DialogBox;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using TeSysTResources.Properties;

namespace TeSysTUtilities.FirmwareConfigurationCompatibility
{
	public class FirmwareConfigurationConversionDialogBox : PSDialogBoxGeneric
	{
		/// <summary>
		/// Assigned only in SetUserData. Only DisplayFileDialog reads it.
		/// </summary>
		private SystemDeviceBrick systemDevice;

		/// <summary>
		/// Grid and report both walk this list in its stored order, so row n of the grid is report
		/// line n.
		/// </summary>
		private List<Parameter> differentParamInfoList;

		private IContainer components;

		private TableLayoutPanel tableLayoutPanel;

		private TableLayoutPanel tlpTop;

		private Label lblSourceConfiguration;

		private Label lblTargetedConfiguration;

		private GroupBox gbController;

		private GroupBox gbExpansion;

		private TableLayoutPanel tlpController;

		private TableLayoutPanel tlpExpansion;

		private Label lblControllerFirmwareVersion;

		private Label lblSourceControllerFirmwareVersionInfo;

		private Label lblTargetedControllerFirmwareVersionInfo;

		private Label lblExpansionFirmwareVersion;

		private Label lblSourceExpansionFirmwareVersionInfo;

		private Label lblTargetedExpansionFirmwareVersionInfo;

		private TableLayoutPanel tlpFooter;

		private Button btnSaveReport;

		private Button btnClose;

		private DataGridView dgvInfo;

		private DataGridViewTextBoxColumn clmLongLabel;

		private DataGridViewTextBoxColumn clmStatus;

		private DataGridViewTextBoxColumn clmAddress;

		public FirmwareConfigurationConversionDialogBox()
		{
			// UpdateControlTextFromResource writes into controls that InitializeComponent creates,
			// so this order must hold.
			InitializeComponent();
			UpdateControlTextFromResource();
		}

		public override void SetUserData(params object[] userData)
		{
			// Any other argument count leaves the dialog unfilled, with placeholder label text.
			// differentParamInfoList then stays null, so a later report save throws.
			if (userData.Length != 6)
			{
				return;
			}
			// The first two arguments are cast, so other types throw InvalidCastException. Indexes
			// 2 to 5 go through ToString, so a null there throws NullReferenceException.
			systemDevice = (SystemDeviceBrick)userData[0];
			differentParamInfoList = (List<Parameter>)userData[1];
			// Indexes 2 to 5 are read as source controller, source expansion, target controller,
			// target expansion, in that order. Reordering the callers' arguments would swap labels
			// and report lines.
			UpdateFirmwareVersion(userData[2].ToString(), userData[3].ToString(), userData[4].ToString(), userData[5].ToString());
			// Rows are only appended, so a second call adds every parameter again.
			UpdateDifferentInfo();
		}

		private void UpdateFirmwareVersion(string sourceConfigurationControllerVersion, string sourceConfigurationExpansionVersion, string targetedConfigurationControllerVersion, string targetedConfigurationExpansionVersion)
		{
			lblSourceControllerFirmwareVersionInfo.Text = sourceConfigurationControllerVersion;
			lblSourceExpansionFirmwareVersionInfo.Text = sourceConfigurationExpansionVersion;
			lblTargetedControllerFirmwareVersionInfo.Text = targetedConfigurationControllerVersion;
			lblTargetedExpansionFirmwareVersionInfo.Text = targetedConfigurationExpansionVersion;
		}

		private void UpdateDifferentInfo()
		{
			foreach (Parameter differentParamInfo in differentParamInfoList)
			{
				// The cells follow the designer's column order: long label, status text, then Id
				// under the Address header.
				dgvInfo.Rows.Add(differentParamInfo.LongLabel, GetDiffStatusString(differentParamInfo.DiffStatus), differentParamInfo.Id);
			}
		}

		private static string GetDiffStatusString(DiffStatus diffStatus)
		{
			// Strings are read from the current UI culture on each call, so the grid and the
			// report use the culture active when each is produced.
			switch (diffStatus)
			{
			case DiffStatus.CreatedWithDefault:
				return Resources.ResourceManager.GetString("REPORT_CONVERTCREATE", Thread.CurrentThread.CurrentUICulture);
			case DiffStatus.Removed:
				return Resources.ResourceManager.GetString("REPORT_CONVERTREMOVE", Thread.CurrentThread.CurrentUICulture);
			case DiffStatus.ResetToDefault:
				return Resources.ResourceManager.GetString("REPORT_CONVERTVALDEF", Thread.CurrentThread.CurrentUICulture);
			default:
				// A status other than the three handled ones shows as the fixed, untranslated text
				// "none" in both grid and report.
				return "none";
			}
		}

		private void DisplayFileDialog()
		{
			// The dialog is asked to start on the Desktop with a .txt-only filter and an empty
			// default file name.
			string initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			object[] array = systemDevice.FunctionManager.DisplayFileDialogBox(new FileDialogSettings("SaveFileDialog", initialDirectory, string.Empty, "Text Files (*.txt)|*.txt", false));
			string text = string.Empty;
			// array[0] == 1 is taken as the confirmed result and array[1] as the settings holding
			// the chosen path. A null result or any other code saves nothing.
			if (array != null && (int)array[0] == 1)
			{
				text = ((FileDialogSettings)array[1]).SelectedFile;
				if (!string.IsNullOrEmpty(text))
				{
					SaveFirmwareConfigurationConversionReport(text);
				}
			}
		}

		/// <summary>
		/// This runs after InitializeComponent, replacing the designer placeholder texts with the
		/// current UI culture's resource strings.
		/// </summary>
		private void UpdateControlTextFromResource()
		{
			// Both firmware labels get the same CHARACID_FWV text. Only the group box titles tell
			// controller from expansion.
			gbController.Text = Resources.ResourceManager.GetString("SLOTID_CONTROLLER", Thread.CurrentThread.CurrentUICulture);
			gbExpansion.Text = Resources.ResourceManager.GetString("SLOTID_EXPANSION", Thread.CurrentThread.CurrentUICulture);
			lblControllerFirmwareVersion.Text = Resources.ResourceManager.GetString("CHARACID_FWV", Thread.CurrentThread.CurrentUICulture);
			lblExpansionFirmwareVersion.Text = Resources.ResourceManager.GetString("CHARACID_FWV", Thread.CurrentThread.CurrentUICulture);
		}

		private void SaveFirmwareConfigurationConversionReport(string fileFullPath)
		{
			// append false overwrites an existing file of the same name.
			using (StreamWriter streamWriter = new StreamWriter(fileFullPath, append: false))
			{
				// The report's line order is fixed. Two blank lines separate each block, and the
				// table sits between dashed rulers. Each row is tab-separated as count, status,
				// label, id, which differs from the grid's label, status, id column order.
				streamWriter.WriteLine("TeSysT " + Resources.ResourceManager.GetString("CETC_FWCONVERT", Thread.CurrentThread.CurrentUICulture));
				streamWriter.WriteLine(string.Empty);
				streamWriter.WriteLine(string.Empty);
				// The report reuses the label texts already shown, so it carries whatever
				// UpdateControlTextFromResource and SetUserData put there.
				streamWriter.WriteLine(gbController.Text);
				streamWriter.WriteLine(lblControllerFirmwareVersion.Text + "\t" + lblSourceControllerFirmwareVersionInfo.Text + "\t=>\t" + lblTargetedControllerFirmwareVersionInfo.Text);
				streamWriter.WriteLine(string.Empty);
				streamWriter.WriteLine(string.Empty);
				streamWriter.WriteLine(gbExpansion.Text);
				streamWriter.WriteLine(lblExpansionFirmwareVersion.Text + "\t" + lblSourceExpansionFirmwareVersionInfo.Text + "\t=>\t" + lblTargetedExpansionFirmwareVersionInfo.Text);
				streamWriter.WriteLine(string.Empty);
				streamWriter.WriteLine(string.Empty);
				streamWriter.WriteLine("---------------------------------------------------------------------------");
				// The header's column titles follow the row field order of count, status,
				// description, then address.
				streamWriter.WriteLine("Count\t" + Resources.ResourceManager.GetString("TCOL_CONVERT", Thread.CurrentThread.CurrentUICulture) + "\t" + Resources.ResourceManager.GetString("TCOL_DESC", Thread.CurrentThread.CurrentUICulture) + "\t" + Resources.ResourceManager.GetString("TCOL_ADDR", Thread.CurrentThread.CurrentUICulture));
				streamWriter.WriteLine("---------------------------------------------------------------------------");
				// The count is 1-based and follows list order, e.g. three parameters give rows
				// numbered 1, 2, 3.
				int num = 0;
				foreach (Parameter differentParamInfo in differentParamInfoList)
				{
					num++;
					// For example, a removed second parameter writes "2", the REPORT_CONVERTREMOVE
					// text, its long label and its Id, joined by tabs.
					streamWriter.WriteLine(num.ToString() + "\t" + GetDiffStatusString(differentParamInfo.DiffStatus) + "\t" + differentParamInfo.LongLabel + "\t" + differentParamInfo.Id);
				}
				streamWriter.WriteLine("---------------------------------------------------------------------------");
			}
		}

		private void OnButtonClicked(object sender, EventArgs args)
		{
			// Both buttons share this handler, so the sender is compared by reference. btnClose
			// skips the save.
			if (sender == btnSaveReport)
			{
				DisplayFileDialog();
			}
			// The dialog always closes, also after a cancelled or failed save. Clicking the save
			// button never leaves it open.
			CloseDialogBox();
		}

		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; the base class handles the rest.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out a 3×6 table whose middle 90% column holds the content. Rows 1 to 5 hold the
		/// header, controller, expansion, grid and footer, while row 0 and the two 5% columns stay
		/// empty as margins. The column headers and button texts are read from resources here. The
		/// group box titles and firmware labels keep their designer placeholders until
		/// UpdateControlTextFromResource runs. The Address column header stays a fixed English
		/// text.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.tlpTop = new System.Windows.Forms.TableLayoutPanel();
			this.lblSourceConfiguration = new System.Windows.Forms.Label();
			this.lblTargetedConfiguration = new System.Windows.Forms.Label();
			this.gbController = new System.Windows.Forms.GroupBox();
			this.tlpController = new System.Windows.Forms.TableLayoutPanel();
			this.lblControllerFirmwareVersion = new System.Windows.Forms.Label();
			this.lblSourceControllerFirmwareVersionInfo = new System.Windows.Forms.Label();
			this.lblTargetedControllerFirmwareVersionInfo = new System.Windows.Forms.Label();
			this.gbExpansion = new System.Windows.Forms.GroupBox();
			this.tlpExpansion = new System.Windows.Forms.TableLayoutPanel();
			this.lblExpansionFirmwareVersion = new System.Windows.Forms.Label();
			this.lblSourceExpansionFirmwareVersionInfo = new System.Windows.Forms.Label();
			this.lblTargetedExpansionFirmwareVersionInfo = new System.Windows.Forms.Label();
			this.tlpFooter = new System.Windows.Forms.TableLayoutPanel();
			this.btnSaveReport = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.dgvInfo = new System.Windows.Forms.DataGridView();
			this.clmLongLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tableLayoutPanel.SuspendLayout();
			this.tlpTop.SuspendLayout();
			this.gbController.SuspendLayout();
			this.tlpController.SuspendLayout();
			this.gbExpansion.SuspendLayout();
			this.tlpExpansion.SuspendLayout();
			this.tlpFooter.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvInfo)).BeginInit();
			base.SuspendLayout();
			this.tableLayoutPanel.ColumnCount = 3;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5f));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 90f));
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5f));
			this.tableLayoutPanel.Controls.Add(this.tlpTop, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.gbController, 1, 2);
			this.tableLayoutPanel.Controls.Add(this.gbExpansion, 1, 3);
			this.tableLayoutPanel.Controls.Add(this.tlpFooter, 1, 5);
			this.tableLayoutPanel.Controls.Add(this.dgvInfo, 1, 4);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 6;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 4.607238f));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 9.214477f));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15.54943f));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15.54943f));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 42.68802f));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 12.3914f));
			this.tableLayoutPanel.Size = new System.Drawing.Size(617, 419);
			this.tableLayoutPanel.TabIndex = 2;
			this.tlpTop.ColumnCount = 3;
			this.tlpTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
			this.tlpTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
			this.tlpTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
			this.tlpTop.Controls.Add(this.lblSourceConfiguration, 1, 0);
			this.tlpTop.Controls.Add(this.lblTargetedConfiguration, 2, 0);
			this.tlpTop.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpTop.Location = new System.Drawing.Point(33, 22);
			this.tlpTop.Name = "tlpTop";
			this.tlpTop.RowCount = 1;
			this.tlpTop.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
			this.tlpTop.Size = new System.Drawing.Size(549, 32);
			this.tlpTop.TabIndex = 0;
			this.lblSourceConfiguration.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblSourceConfiguration.AutoSize = true;
			this.lblSourceConfiguration.Location = new System.Drawing.Point(186, 9);
			this.lblSourceConfiguration.Name = "lblSourceConfiguration";
			this.lblSourceConfiguration.Size = new System.Drawing.Size(106, 13);
			this.lblSourceConfiguration.TabIndex = 1;
			this.lblSourceConfiguration.Text = global::TeSysTResources.Properties.Resources.ResourceManager.GetString("TCOL_SOURCE", System.Threading.Thread.CurrentThread.CurrentUICulture);
			this.lblTargetedConfiguration.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblTargetedConfiguration.AutoSize = true;
			this.lblTargetedConfiguration.Location = new System.Drawing.Point(369, 9);
			this.lblTargetedConfiguration.Name = "lblTargetedConfiguration";
			this.lblTargetedConfiguration.Size = new System.Drawing.Size(115, 13);
			this.lblTargetedConfiguration.TabIndex = 2;
			this.lblTargetedConfiguration.Text = global::TeSysTResources.Properties.Resources.ResourceManager.GetString("TCOL_TARGET", System.Threading.Thread.CurrentThread.CurrentUICulture);
			this.gbController.Controls.Add(this.tlpController);
			this.gbController.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbController.Location = new System.Drawing.Point(33, 60);
			this.gbController.Name = "gbController";
			this.gbController.Size = new System.Drawing.Size(549, 59);
			this.gbController.TabIndex = 1;
			this.gbController.TabStop = false;
			this.gbController.Text = "gbController";
			this.tlpController.ColumnCount = 3;
			this.tlpController.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
			this.tlpController.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
			this.tlpController.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
			this.tlpController.Controls.Add(this.lblControllerFirmwareVersion, 0, 0);
			this.tlpController.Controls.Add(this.lblSourceControllerFirmwareVersionInfo, 1, 0);
			this.tlpController.Controls.Add(this.lblTargetedControllerFirmwareVersionInfo, 2, 0);
			this.tlpController.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpController.Location = new System.Drawing.Point(3, 16);
			this.tlpController.Name = "tlpController";
			this.tlpController.RowCount = 1;
			this.tlpController.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
			this.tlpController.Size = new System.Drawing.Size(543, 40);
			this.tlpController.TabIndex = 0;
			this.lblControllerFirmwareVersion.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblControllerFirmwareVersion.AutoSize = true;
			this.lblControllerFirmwareVersion.Location = new System.Drawing.Point(3, 13);
			this.lblControllerFirmwareVersion.Name = "lblControllerFirmwareVersion";
			this.lblControllerFirmwareVersion.Size = new System.Drawing.Size(87, 13);
			this.lblControllerFirmwareVersion.TabIndex = 0;
			this.lblControllerFirmwareVersion.Text = "Firmware Version";
			this.lblSourceControllerFirmwareVersionInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblSourceControllerFirmwareVersionInfo.AutoSize = true;
			this.lblSourceControllerFirmwareVersionInfo.Location = new System.Drawing.Point(184, 13);
			this.lblSourceControllerFirmwareVersionInfo.Name = "lblSourceControllerFirmwareVersionInfo";
			this.lblSourceControllerFirmwareVersionInfo.Size = new System.Drawing.Size(25, 13);
			this.lblSourceControllerFirmwareVersionInfo.TabIndex = 1;
			this.lblSourceControllerFirmwareVersionInfo.Text = "Info";
			this.lblTargetedControllerFirmwareVersionInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblTargetedControllerFirmwareVersionInfo.AutoSize = true;
			this.lblTargetedControllerFirmwareVersionInfo.Location = new System.Drawing.Point(365, 13);
			this.lblTargetedControllerFirmwareVersionInfo.Name = "lblTargetedControllerFirmwareVersionInfo";
			this.lblTargetedControllerFirmwareVersionInfo.Size = new System.Drawing.Size(25, 13);
			this.lblTargetedControllerFirmwareVersionInfo.TabIndex = 2;
			this.lblTargetedControllerFirmwareVersionInfo.Text = "Info";
			this.gbExpansion.Controls.Add(this.tlpExpansion);
			this.gbExpansion.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbExpansion.Location = new System.Drawing.Point(33, 125);
			this.gbExpansion.Name = "gbExpansion";
			this.gbExpansion.Size = new System.Drawing.Size(549, 59);
			this.gbExpansion.TabIndex = 2;
			this.gbExpansion.TabStop = false;
			this.gbExpansion.Text = "gbExpansion";
			this.tlpExpansion.ColumnCount = 3;
			this.tlpExpansion.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
			this.tlpExpansion.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
			this.tlpExpansion.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
			this.tlpExpansion.Controls.Add(this.lblExpansionFirmwareVersion, 0, 0);
			this.tlpExpansion.Controls.Add(this.lblSourceExpansionFirmwareVersionInfo, 1, 0);
			this.tlpExpansion.Controls.Add(this.lblTargetedExpansionFirmwareVersionInfo, 2, 0);
			this.tlpExpansion.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpExpansion.Location = new System.Drawing.Point(3, 16);
			this.tlpExpansion.Name = "tlpExpansion";
			this.tlpExpansion.RowCount = 1;
			this.tlpExpansion.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.tlpExpansion.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50f));
			this.tlpExpansion.Size = new System.Drawing.Size(543, 40);
			this.tlpExpansion.TabIndex = 0;
			this.lblExpansionFirmwareVersion.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblExpansionFirmwareVersion.AutoSize = true;
			this.lblExpansionFirmwareVersion.Location = new System.Drawing.Point(3, 13);
			this.lblExpansionFirmwareVersion.Name = "lblExpansionFirmwareVersion";
			this.lblExpansionFirmwareVersion.Size = new System.Drawing.Size(87, 13);
			this.lblExpansionFirmwareVersion.TabIndex = 0;
			this.lblExpansionFirmwareVersion.Text = "Firmware Version";
			this.lblSourceExpansionFirmwareVersionInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblSourceExpansionFirmwareVersionInfo.AutoSize = true;
			this.lblSourceExpansionFirmwareVersionInfo.Location = new System.Drawing.Point(184, 13);
			this.lblSourceExpansionFirmwareVersionInfo.Name = "lblSourceExpansionFirmwareVersionInfo";
			this.lblSourceExpansionFirmwareVersionInfo.Size = new System.Drawing.Size(25, 13);
			this.lblSourceExpansionFirmwareVersionInfo.TabIndex = 1;
			this.lblSourceExpansionFirmwareVersionInfo.Text = "Info";
			this.lblTargetedExpansionFirmwareVersionInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblTargetedExpansionFirmwareVersionInfo.AutoSize = true;
			this.lblTargetedExpansionFirmwareVersionInfo.Location = new System.Drawing.Point(365, 13);
			this.lblTargetedExpansionFirmwareVersionInfo.Name = "lblTargetedExpansionFirmwareVersionInfo";
			this.lblTargetedExpansionFirmwareVersionInfo.Size = new System.Drawing.Size(25, 13);
			this.lblTargetedExpansionFirmwareVersionInfo.TabIndex = 2;
			this.lblTargetedExpansionFirmwareVersionInfo.Text = "Info";
			this.tlpFooter.ColumnCount = 3;
			this.tlpFooter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
			this.tlpFooter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
			this.tlpFooter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333f));
			this.tlpFooter.Controls.Add(this.btnSaveReport, 1, 0);
			this.tlpFooter.Controls.Add(this.btnClose, 2, 0);
			this.tlpFooter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpFooter.Location = new System.Drawing.Point(33, 368);
			this.tlpFooter.Name = "tlpFooter";
			this.tlpFooter.RowCount = 1;
			this.tlpFooter.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
			this.tlpFooter.Size = new System.Drawing.Size(549, 48);
			this.tlpFooter.TabIndex = 3;
			this.btnSaveReport.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.btnSaveReport.AutoSize = true;
			this.btnSaveReport.Location = new System.Drawing.Point(186, 11);
			this.btnSaveReport.Name = "btnSaveReport";
			this.btnSaveReport.Size = new System.Drawing.Size(77, 25);
			this.btnSaveReport.TabIndex = 0;
			this.btnSaveReport.Text = global::TeSysTResources.Properties.Resources.ResourceManager.GetString("BUTTON_SAVEREPORT", System.Threading.Thread.CurrentThread.CurrentUICulture);
			this.btnSaveReport.UseVisualStyleBackColor = true;
			this.btnSaveReport.Click += new System.EventHandler(OnButtonClicked);
			this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.btnClose.AutoSize = true;
			this.btnClose.Location = new System.Drawing.Point(369, 11);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 25);
			this.btnClose.TabIndex = 1;
			this.btnClose.Text = global::TeSysTResources.Properties.Resources.ResourceManager.GetString("BUTTON_CANCEL", System.Threading.Thread.CurrentThread.CurrentUICulture);
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(OnButtonClicked);
			this.dgvInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvInfo.Columns.AddRange(this.clmLongLabel, this.clmStatus, this.clmAddress);
			this.dgvInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgvInfo.Location = new System.Drawing.Point(33, 190);
			this.dgvInfo.Name = "dgvInfo";
			this.dgvInfo.RowHeadersVisible = false;
			this.dgvInfo.Size = new System.Drawing.Size(549, 172);
			this.dgvInfo.TabIndex = 4;
			this.clmLongLabel.HeaderText = global::TeSysTResources.Properties.Resources.ResourceManager.GetString("TCOL_DESC", System.Threading.Thread.CurrentThread.CurrentUICulture);
			this.clmLongLabel.Name = "clmLongLabel";
			this.clmLongLabel.ReadOnly = true;
			this.clmStatus.HeaderText = global::TeSysTResources.Properties.Resources.ResourceManager.GetString("TCOL_CONVERT", System.Threading.Thread.CurrentThread.CurrentUICulture);
			this.clmStatus.Name = "clmStatus";
			this.clmStatus.ReadOnly = true;
			this.clmAddress.HeaderText = "Address";
			this.clmAddress.Name = "clmAddress";
			this.clmAddress.ReadOnly = true;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.tableLayoutPanel);
			base.Name = "FirmwareConfigurationConversionDialogBox";
			base.PSBackColor.AttributeName = "";
			base.PSBackColor.AttributeType = "";
			base.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			base.PSVisible.AttributeName = "";
			base.PSVisible.AttributeType = "";
			base.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			base.PSWidgetIdentifer.AttributeName = "";
			base.PSWidgetIdentifer.AttributeType = "";
			base.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.tableLayoutPanel.ResumeLayout(false);
			this.tlpTop.ResumeLayout(false);
			this.tlpTop.PerformLayout();
			this.gbController.ResumeLayout(false);
			this.tlpController.ResumeLayout(false);
			this.tlpController.PerformLayout();
			this.gbExpansion.ResumeLayout(false);
			this.tlpExpansion.ResumeLayout(false);
			this.tlpExpansion.PerformLayout();
			this.tlpFooter.ResumeLayout(false);
			this.tlpFooter.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvInfo)).EndInit();
			base.ResumeLayout(false);
		}
	}
}
