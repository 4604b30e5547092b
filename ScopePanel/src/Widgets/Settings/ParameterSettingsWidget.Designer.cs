using System;
using GUILibraryInterfaces.Architecture;
using ScopeGUI;
using ScopeGUI.Services;
using ScopePanel.CommonControls;
using ScopePanel.Properties;
using Syncfusion.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ScopeGUI.Controller;
using ScopeGUI.IView;
using ScopeGUI.Architecture.ScopeModel;
using System.Globalization;

namespace ScopePanel.Widgets.Settings
{
    [ToolboxItem(false)]
    public sealed class ParameterSettingsWidget : WidgetBase, ISettingsView, IUICulture
    {
        private delegate void InvokeLoadData
            (ScopeGUI.ScopeData.SettingsData settingsData,
             IScopeConfiguration iScopeConfiguration,
             DeviceScopeAttributeMapping scopeAttribMapping);

        readonly ToolTip toopTip = new ToolTip();

        private readonly ButtonAdv btnApplyOnKeepTrace;
        private SettingsController presenter;
        private IScopeConfiguration scopeConfiguration;
        private bool isSuspendedEditingMode;
        private int settingCount;
        private bool clearHMI;
        private bool keepTrace;
        private string selectedTraceId;
        private ScopeStates scopesStatusManagement;
        private DeviceScopeAttributeMapping scopeAttributeMapping;
        private readonly ScopeParameterManagerService parameterManagerService;
        private readonly ServiceManager servicesManager;
        private int maxSettingsAllowed;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Public constructor for the Settings widget. Will create the Settings 
        /// widget and its "Apply" button for kept traces
        /// </summary>
        /// <param name="kernel">A reference to the kernel provided by the framework</param>
        public ParameterSettingsWidget(ArchitectureLayer.Architecture.IKernel kernel) : base(kernel)
        {
            InitializeComponent();

            // Get services
            IList<ScopeGUIBrick> scopeBricks = Kernel.ElementsProvider.GetElements<ScopeGUIBrick>();
            Debug.Assert(scopeBricks.Count == 1);
            servicesManager = scopeBricks[0].ServicesManager;
            parameterManagerService = servicesManager.GetService<ScopeParameterManagerService>();

            //  Create "Apply" ButtonAdv
            btnApplyOnKeepTrace = new ButtonAdv
            {
                Anchor = AnchorStyles.Right | AnchorStyles.Top,
                Appearance = ButtonAppearance.Metro,
                Size = new Size(55, 23) // Width: 55 Height: 23
            };
            btnApplyOnKeepTrace.Location = new Point(pnlButtonsContainer.Width - btnApplyOnKeepTrace.Width - 10, 4);
            btnApplyOnKeepTrace.Name = "btnApplyOnKeepTrace";
            btnApplyOnKeepTrace.TabIndex = 5;
            btnApplyOnKeepTrace.Visible = false;
            btnApplyOnKeepTrace.Text = Resources.Command_KeepTrace_Apply;
            btnApplyOnKeepTrace.Click += btnApplyOnKeepTrace_Click;
            pnlButtonsContainer.Controls.Add(btnApplyOnKeepTrace);

            flpWorkspace.FlowDirection = FlowDirection.TopDown;
            flpWorkspace.WrapContents = false;
            SetLanguage();
        }

        /// <summary>
        /// Sets the displayed language for the View controls
        /// </summary>
        internal void SetLanguage()
        {
            TitleText = Resources.Title_Settings;
            toopTip.SetToolTip(btnAdd, Resources.Tooltip_Command_SettingsAdd);
            toopTip.SetToolTip(btnDelete, Resources.Tooltip_Command_SettingsRemove);
            toopTip.SetToolTip(btnEdit, Resources.Tooltip_Command_SettingsEdit);
            toopTip.SetToolTip(btnHelp, Resources.Tooltip_Command_SettingsHelp);
            toopTip.SetToolTip(btnCloseWindow, Resources.Tooltip_Command_Widget_Close);
            toopTip.SetToolTip(btnApplyOnKeepTrace, Resources.Tooltip_Command_KeepTrace_Apply);
        }

        /// <summary>
        /// Load a Scope Configuration into the HMI for scope parameter editing
        /// </summary>
        /// <param name="settingsData">The Scope Settings </param> 
        /// <param name="iScopeConfiguration">The scope configuration to load</param>  
        /// <param name="scopeAttribMapping">The scope attribute mapping of the device</param>  
        public void LoadData(ScopeGUI.ScopeData.SettingsData settingsData, IScopeConfiguration iScopeConfiguration, DeviceScopeAttributeMapping scopeAttribMapping)
        {
            Debug.Assert(settingsData != null);
            Debug.Assert(iScopeConfiguration != null);
            Debug.Assert(scopeAttribMapping != null);

            if (InvokeRequired)
            {
                Invoke(new InvokeLoadData(LoadData), new object[] { settingsData, iScopeConfiguration, scopeAttribMapping });
            }
            else
            {
                ClearHMI();
                scopeConfiguration = iScopeConfiguration;
                scopeAttributeMapping = scopeAttribMapping;
                maxSettingsAllowed = settingsData.ScopeMaxParameters;
                flpWorkspace.SuspendLayout();
                foreach (SettingParameterInfo parameter in scopeConfiguration.ActiveScope.SettingsData.ParameterList)
                {
                    AddParameter(parameter);
                }
                flpWorkspace.ResumeLayout();
                ChangeControlSelection();
                UpdateButtonStatus();
            }
        }

        /// <summary>
        /// This function calls the Invalidate methode to refresh the HMI.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            Invalidate();
            base.OnSizeChanged(e);
            foreach (var control in this.flpWorkspace.Controls)
            {
                ((Control)control).Width = flpWorkspace.ClientSize.Width - 6;
            }
        }

        /// <summary>
        /// Handles the ParameterValueChanged event of the Parameter Row component
        /// </summary>
        /// <param name="sender">The object that resulted in the event being called</param>
        /// <param name="e">The event arguments</param>
        private void settingsRow_ParameterValueChangedEvent(object sender, EventArgs e)
        {
            if (!clearHMI)
            {
                var row = (SettingsRow)sender;// Cast to settings control
                // Request the presenter to modify the parameter of the row.
                // The trace parameters will then be updated on the graph.
                var parameter = presenter.GetParameter(row.ParameterPath, row.DeviceName);
                presenter.ModifyParameter(parameter, parameter);
                UpdateButtonStatus();
            }
        }

        /// <summary>
        /// Handles the ParameterSelectionChanged event of the settingsRow controls
        /// </summary>
        /// <param name="sender">The object that resulted in the event being called</param>
        /// <param name="e">The event arguments</param>
        private void settingsRow_ParameterSelectionChanged(object sender, EventArgs e)
        {
            var row = sender as SettingsRow;
            if (row != null)
            {
                ChangeControlSelection(row);
            }
        }

        /// <summary>
        /// Changes the control selection in the HMI
        /// </summary>
        /// <param name="settingControl">The Setting ParameterInfo Control with the current selection</param>
        private void ChangeControlSelection(SettingsRow settingControl)
        {
            foreach (Control control in flpWorkspace.Controls)
            {

                if (control is SettingsRow row)
                {
                    row.IsSelected =
                        settingControl.ParameterPath.Equals(row.ParameterPath)
                        & settingControl.DeviceName.Equals(row.DeviceName);
                }
            }
        }

        private void ChangeControlSelection()
        {
            var count = 0;
            foreach (var control in flpWorkspace.Controls)
            {
                count++;
                if (control is SettingsRow row)
                {
                    row.IsSelected = (count == flpWorkspace.Controls.Count);
                }
            }
        }

        /// <summary>
        /// Hides and disables the editing controls on all the controls in the HMI
        /// </summary>
        public void SuspendEditing()
        {
            isSuspendedEditingMode = true;
            foreach (var control in flpWorkspace.Controls)
            {
                if (control is SettingsRow)
                {
                    ((SettingsRow)control).EnableEditingControl = false;
                }
            }
        }

        /// <summary>
        /// Shows and enables the editing controls on all the controls in the HMI
        /// </summary>
        public void ResumeEditing()
        {
            foreach (var control in flpWorkspace.Controls)
            {
                if (control is SettingsRow)
                {
                    ((SettingsRow)control).EnableEditingControl = true;
                }
            }
            isSuspendedEditingMode = false;
        }

        // The window size can be reduced in this widget by hiding the single editing cell of any out of the range marker.
        // This code block implements a poll-mechanism to ensure that the minimum size is always set correctly to the hide-state of the editing cell
        private void Settings_Paint(object sender, PaintEventArgs e) {
            foreach (var control in this.flpWorkspace.Controls) {
                foreach (Control control1 in ((Control) control).Controls) {
                    if (control1.TabIndex == 1 & !control1.Visible) {
                        ((ParameterSettingsWidget) sender).MinimumSize = ((ParameterSettingsWidget) sender).Size;
                    }
                }
            }
        }

        #region Specific view methods

        /// <summary>
        /// Handles scope type change event
        /// </summary>
        /// <param name="scopeType">new scope type</param>
        internal void ScopeTypeChanged(ScopeType scopeType)
        {
            ClearHMI();
            presenter.ReloadData();
        }

        /// <summary>
        /// Clears the HMI of the controls.
        /// </summary>
        private void ClearHMI()
        {
            try
            {
                clearHMI = true;
                settingCount = 0;
                flpWorkspace.SuspendLayout();
                for (var count = flpWorkspace.Controls.Count - 1; count >= 0; count--)
                {
                    var row = flpWorkspace.Controls[count] as SettingsRow;
                    if (row != null)
                    {
                        flpWorkspace.Controls.Remove(row);
                        row.Dispose();
                    }
                }
                flpWorkspace.ResumeLayout();
            }
            finally
            {
                clearHMI = false;
            }
        }

        #endregion

        #region Keep Trace Functionality
        /// <summary>
        /// Gets or sets if keep trace settings are visible
        /// </summary>
        public bool KeepTrace
        {
            get
            {
                return keepTrace;
            }
            set
            {
                keepTrace = value;
                foreach (Control control in flpWorkspace.Controls)
                {
                    if (control is SettingsRow)
                    {
                        ((SettingsRow)control).KeepTraceLabelVisible = keepTrace;
                    }
                }
                pnlButtonsContainer.Height = keepTrace ? 56 : 26;
                UpdateButtonStatus();
            }
        }

        /// <summary>
        /// Gets or sets selected trace id
        /// </summary>
        public string SelectedTraceId
        {
            get
            {
                return selectedTraceId;
            }
            set
            {
                selectedTraceId = value;
                if (keepTrace && !string.IsNullOrEmpty(selectedTraceId))
                {
                    foreach (TraceData traceData in scopeConfiguration.TraceDataList)
                    {
                        if (traceData != null)
                        {
                            if (traceData.Id.Equals(selectedTraceId))
                            {
                                var count = 0;
                                foreach (var parameterPath in traceData.ParametersSettingsPathsList)
                                {
                                    foreach (SettingsRow control in flpWorkspace.Controls)
                                    {
                                        if (control != null)
                                        {
                                            if (control.ParameterPath.Equals(parameterPath))
                                            {
                                                control.KeepTraceParameterValue = traceData.ParametersSettingsValuesList[count];
                                                break;
                                            }
                                        }
                                    }
                                    count++;
                                }
                            }
                        }
                    }
                }
                UpdateButtonStatus();
            }
        }

        /// <summary>
        /// Applies the selected trace to the repository
        /// </summary>
        /// <param name="sender">obj</param>
        /// <param name="e">event data</param>
        private void btnApplyOnKeepTrace_Click(object sender, EventArgs e)
        {
            foreach (SettingsRow control in flpWorkspace.Controls)
            {
                control.ApplyKeepTrace();
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the presenter for this view.
        /// </summary>
        public SettingsController Presenter
        {
            get { return presenter; }
            set { presenter = value; presenter.View = this; }
        }

        /// <summary>
        /// Gets or sets the begin edit authorization for this window
        /// </summary>
        public ScopeStates ScopesStatusManagement
        {
            get
            {
                return scopesStatusManagement;
            }
            set
            {
                scopesStatusManagement = value;
                UpdateButtonStatus();
            }
        }
        #endregion

        /// <summary>
        /// Opens the select parameter dialog and adds the selected parameters.
        /// </summary>
        public override void AddItem()
        {
            TreeNode rootNode = presenter.GetParameterList();
            List<ParameterInfo> parameterList = presenter.GetSelectedParameters();
            using (SelectParameter selectParameter = new SelectParameter(rootNode, parameterList, WidgetType.Settings, Kernel))
            {
                selectParameter.MaxParameterAllowed = -1;
                if (selectParameter.ShowDialog() == DialogResult.OK)
                {
                    foreach (SettingParameterInfo selectedParameter in selectParameter.SelectedNodes)
                    {
                        if (selectedParameter != null)
                        {
                            if (presenter.AddParameter(selectedParameter))
                            {
                                AddParameter(selectedParameter);
                            }
                        }
                    }
                    ChangeControlSelection();
                }
            }
        }

        /// <summary>
        /// Clears the Keeptrace Paramter Value Label
        /// </summary>
        public void ClearKeeptraceLabel()
        {
            foreach (SettingsRow row in flpWorkspace.Controls)
            {
                if (row != null)
                {
                    row.KeepTraceParameterValue = string.Empty;
                }
            }
        }
        /// <summary>
        /// Handles the Delete widget command button being pressed in the settings widget. 
        /// Deletes the selected parameter from the Scope.
        /// </summary>
        public override void DeleteItem()
        {
            foreach (Control control in flpWorkspace.Controls)
            {
                if (control is SettingsRow)
                {
                    var row = (SettingsRow)control;
                    if (row.IsSelected
                        && presenter.GetSelectedParameters().Count > 0
                        && presenter.RemoveParameter(row.SettingsParameterInfo))
                    {
                        flpWorkspace.Controls.Remove(row);
                        row.Dispose();
                        ChangeControlSelection();
                        settingCount--;
                        break;
                    }
                }
            }
            UpdateButtonStatus();
        }

        public override void EditItem()
        {
            SettingsRow selectedControl = null;

            TreeNode rootNode = presenter.GetParameterList();
            List<ParameterInfo> parameterList = presenter.GetSelectedParameters();
            using (SelectParameter selectParameter = new SelectParameter(rootNode, parameterList, WidgetType.Settings, Kernel))
            {
                selectParameter.MaxParameterAllowed = 1;
                if (selectParameter.ShowDialog() == DialogResult.OK)
                {
                    if (selectParameter.SelectedNodes.Count > 0)
                    {
                        SettingParameterInfo changedControl
                            = selectParameter.SelectedNodes[0] as SettingParameterInfo;

                        //Get selected control
                        foreach (Control control in flpWorkspace.Controls)
                        {
                            if (control is SettingsRow)
                            {
                                var row = (SettingsRow)control;
                                if (row.IsSelected)
                                {
                                    selectedControl = row;
                                    break;
                                }
                            }
                        }

                        if (selectedControl != null)
                        {
                            //Request the presenter to modify the parameter 
                            SettingParameterInfo oldParameter = presenter.GetParameter
                                          (selectedControl.ParameterPath, selectedControl.DeviceName);
                            if (presenter.ModifyParameter(oldParameter, changedControl))
                            {
                                if (changedControl != null)
                                {
                                    selectedControl.SettingsParameterInfo = changedControl;
                                    selectedControl.ParameterPath = changedControl.Path;
                                    selectedControl.DeviceName = changedControl.DeviceName;
                                    selectedControl.Tooltip = changedControl.Tooltip;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void AddParameter(SettingParameterInfo parameter)
        {
            var parameterControl = new SettingsRow(Kernel, parameter, scopeAttributeMapping, parameterManagerService);
            parameterControl.Loading = true;
            parameterControl.ParameterValueChanged += settingsRow_ParameterValueChangedEvent;
            parameterControl.ParameterSelectionChanged += settingsRow_ParameterSelectionChanged;
            parameterControl.SizeChanged += settingsRow_SizeChanged;

            parameterControl.Width = this.flpWorkspace.ClientSize.Width - 6;
            parameterControl.ParameterPath = parameter.Path;
            parameterControl.DeviceName = parameter.DeviceName;
            parameterControl.Tooltip = parameter.Tooltip;
            parameterControl.KeepTraceLabelVisible = KeepTrace;
            parameterControl.SetDisplayedValue(scopeConfiguration.ActiveScope.SettingsData.ParameterValue(parameter));
            parameterControl.Loading = false;
            if (isSuspendedEditingMode)
            {
                parameterControl.EnableEditingControl = false;
            }

            flpWorkspace.Controls.Add(parameterControl);
            settingCount++;
            UpdateButtonStatus();
        }

        /// <summary>
        /// Handles parameter row size changed because of selection or deselection
        /// 
        /// We have to keep the editing-control with the maximum width of all other rows.
        /// </summary>
        /// <param name="sender">SettingsRow that raised the event</param>
        /// <param name="e">EventArgs</param>
        private void settingsRow_SizeChanged(object sender, EventArgs e)
        {
            var row = (SettingsRow)sender;
            int maxWidth = 0;

            if (row != null && row.Width != row.DefaultWidth)
            {
                foreach (Control control in flpWorkspace.Controls)
                {
                    if (!(control is SettingsRow currentRow))
                    {
                        continue;
                    }

                    maxWidth = Math.Max(maxWidth, currentRow.EditingMinimumWidth);
                }

                foreach (Control control in flpWorkspace.Controls)
                {
                    if (!(control is SettingsRow currentRow))
                    {
                        continue;
                    }

                    currentRow.EditingMinimumWidth = maxWidth;
                }
            }
        }

        private void UpdateButtonStatus()
        {
            btnAdd.Enabled = !keepTrace && (scopesStatusManagement == ScopeStates.STOPPED)
                                            && (settingCount < maxSettingsAllowed);

            btnEdit.Enabled = !keepTrace && (flpWorkspace.Controls.Count > 0) &&
                                    (scopesStatusManagement == ScopeStates.STOPPED) &&
                                     (settingCount < maxSettingsAllowed);

            btnDelete.Enabled = !keepTrace && (flpWorkspace.Controls.Count > 0) &&
                    (scopesStatusManagement == ScopeStates.STOPPED);

            btnApplyOnKeepTrace.Visible = keepTrace;
            btnApplyOnKeepTrace.Enabled =
                keepTrace &&
                (flpWorkspace.Controls.Count > 0) &&
                (scopesStatusManagement == ScopeStates.STOPPED) &&
                GetApplyButtonStatus();
        }

        /// <summary>
        /// Verify whether any parameter value differs from the value
        /// of the keep trace
        /// </summary>
        /// <returns>True, if at least one value differs. False, else.</returns>
        private bool GetApplyButtonStatus()
        {
            bool status = false;
            foreach (SettingsRow controls in flpWorkspace.Controls)
            {
                if (controls == null)
                {
                    continue;
                }

                if (controls.DisplayValue == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(controls.KeepTraceParameterValue))
                {
                    continue;
                }
                if (controls.DisplayValue.Equals(controls.KeepTraceParameterValue))
                {
                    continue;
                }
                else
                {
                    status = true;
                    break;
                }
            }
            return status;
        }

        public void ChangeUICulture(CultureInfo newCulture)
        {
            SetLanguage();

            ComponentResourceManager resources =
                new ComponentResourceManager(typeof(ParameterSettingsWidget));

            foreach (Control control in Controls)
            {
                resources.ApplyResources(control, control.Name, newCulture);

                if (control is IUICulture)
                {
                    (control as IUICulture).ChangeUICulture(newCulture);
                }

                ChangeCulture(control, resources, newCulture);
            }

            resources.ApplyResources(this, "$this", newCulture);
        }

        private void ChangeCulture(Control control1, ComponentResourceManager resources, CultureInfo newCulture)
        {
            foreach (Control control in control1.Controls)
            {
                if (control is IUICulture)
                {
                    (control as IUICulture).ChangeUICulture(newCulture);
                }
                else
                {
                    try
                    {
                        resources.ApplyResources(control, control.Name, newCulture);
                    }
                    catch
                    {
                    }
                }

                ChangeCulture(control, resources, newCulture);
            }
        }

        public void SuspendUI()
        {
            SuspendLayout();
        }

        public void ResumeUI()
        {
            ResumeLayout();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ParameterSettingsWidget));
            this.pnlButtonsContainer.SuspendLayout();
            ((ISupportInitialize)(this.pnlHeader)).BeginInit();
            this.pnlHeader.SuspendLayout();
            this.pnlParent.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonsContainer
            // 
            resources.ApplyResources(this.pnlButtonsContainer, "pnlButtonsContainer");
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.btnHelp.FlatAppearance.MouseOverBackColor = Color.Transparent;
            this.btnHelp.Tag = "HHID=DTMHelp::IDH_SETTING_WINDOW;";
            // 
            // btnAdd
            // 
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.btnAdd.FlatAppearance.MouseOverBackColor = Color.Transparent;
            // 
            // btnDelete
            // 
            this.btnDelete.FlatAppearance.BorderSize = 0;
            this.btnDelete.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.btnDelete.FlatAppearance.MouseOverBackColor = Color.Transparent;
            // 
            // btnEdit
            // 
            this.btnEdit.FlatAppearance.BorderSize = 0;
            this.btnEdit.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.btnEdit.FlatAppearance.MouseOverBackColor = Color.Transparent;
            // 
            // pnlWidgetSpecificControls
            // 
            resources.ApplyResources(this.pnlWidgetSpecificControls, "pnlWidgetSpecificControls");
            // 
            // btnCloseWindow
            // 
            this.btnCloseWindow.FlatAppearance.BorderSize = 0;
            this.btnCloseWindow.FlatAppearance.MouseDownBackColor = Color.Transparent;
            this.btnCloseWindow.FlatAppearance.MouseOverBackColor = Color.Transparent;
            // 
            // ParameterSettingsWidget
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "ParameterSettingsWidget";
            this.TitleText = "Settings";
            this.WidgetIcon = Resources.settings;
            this.Paint += new PaintEventHandler(this.Settings_Paint);
            this.pnlButtonsContainer.ResumeLayout(false);
            ((ISupportInitialize)(this.pnlHeader)).EndInit();
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.pnlParent.ResumeLayout(false);
            this.pnlParent.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
