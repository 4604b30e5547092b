namespace ScopePanel.Widgets.CaptureData
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Collections.Generic;
    using Properties;
    using ScopeGUI;
    using ScopeGUI.Controller;
    using ScopeGUI.IView;
    using ScopeGUI.ScopeData;
    using CaptureData = ScopeGUI.ScopeData.CaptureData;
    using ScopeGUI.Services;
    using ScopeGUI.Architecture;
    using ScopeGUI.Architecture.ScopeModel;
    using ScopePanel.CommonControls;
    using GUILibraryInterfaces.Architecture;
    using ArchitectureLayer.Architecture;

    /// <summary>
    /// Represents widget to display capture data parameters and their values.
    /// </summary>
    [ToolboxItem(false)]
    public sealed partial class CaptureDataWidget : WidgetBase, ICaptureView, IUICulture
    {

        /// <summary>
        /// To know if capture data is supported by the attached instrument(s).
        /// </summary>
        private bool isCaptureSupported;

        /// <summary>
        /// The parameter count
        /// </summary>
        private int parameterCount;

        /// <summary>
        /// The publisher of the modification of the scope status.
        /// </summary>
        private ScopeStates scopesStatusManagement;

        /// <summary>
        /// The scope configuration the displayed data comes from.
        /// </summary>
        private IScopeConfiguration scopeConfiguration;

        /// <summary>
        /// To know if capture data is supported by the attached instrument(s).
        /// </summary>
        public bool IsCaptureSupported
        {
            get
            {
                return isCaptureSupported;
            }

            set
            {
                // True is kept only while the widget is visible; any other case hides the widget
                // and leaves the flag as it was.
                if (value && IsVisible)
                {
                    isCaptureSupported = true;
                }
                else
                {
                    this.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Controller for this widget instance.
        /// </summary>
        private CaptureDataController presenter;

        /// <summary>
        /// Gets / sets the presenter/controller for this widget's instance.
        /// </summary>
        public CaptureDataController Presenter
        {
            get
            {
                return presenter;
            }

            set
            {
                presenter = value;
                // Links the controller back to this view; assigning null throws here.
                presenter.View = this;
            }
        }

        /// <summary>
        /// Maximum parameter allowed
        /// </summary>
        private int maxParameterAllowed = 1;

        /// <summary>
        /// Toop tip
        /// </summary>
        private readonly ToolTip toopTip;

        #region ctor/dtor

        /// <summary>
        /// Initializes an instance of CaptureDataWidget.
        /// </summary>
        /// <param name="kernel">Kernel instance to be used</param>
        public CaptureDataWidget(IKernel kernel)
            : base(kernel)
        {
            InitializeComponent();

            // Top-down with no wrapping keeps one row per line so row order matches parameter
            // order.
            flpWorkspace.FlowDirection = FlowDirection.TopDown;
            flpWorkspace.WrapContents = false;

            toopTip = new ToolTip();

            SetLanguage();

            UpdateButtonStatus();
        }
        #endregion

        #region IView implementation
        /// <summary>
        /// Sets the language to be used.
        /// </summary>
        internal void SetLanguage()
        {
            TitleText = Resources.Title_Capture_Data;
            toopTip.SetToolTip(btnAdd, Resources.Tooltip_Command_CaptureData_Add);
            toopTip.SetToolTip(btnDelete, Resources.Tooltip_Command_CaptureData_Remove);
            toopTip.SetToolTip(btnEdit, Resources.Tooltip_Command_CaptureData_Edit);
            toopTip.SetToolTip(btnHelp, Resources.Tooltip_Command_CaptureData_Help);
            toopTip.SetToolTip(btnCloseWindow, Resources.Tooltip_Command_Widget_Close);
        }

        /// <summary>
        /// The publisher of the modification of the scope status will set this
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
            }
        }

        /// <summary>
        /// Loads the data
        /// </summary>
        public void LoadData(CaptureData captureData, IScopeConfiguration iScopeConfiguration)
        {
            Debug.Assert(captureData != null);
            Debug.Assert(iScopeConfiguration != null);
            
            // Capture data can arrive off the UI thread; the call is marshalled and re-enters this
            // method on the UI thread.
            if (this.InvokeRequired)
            {
                Invoke(new InvokeLoadData(this.LoadData), captureData, iScopeConfiguration);
            }
            else
            {

                scopeConfiguration = iScopeConfiguration;
                // Existing rows are removed first so reloading never duplicates them and
                // parameterCount returns to its base.
                ClearHMI();

                // Set before rows are added so the Add button state computed while adding uses the
                // new limit.
                maxParameterAllowed = captureData.ScopeMaxParameters;
                IsCaptureSupported = captureData.CaptureDataSupported;

                // Removing before adding keeps exactly one subscription when LoadData runs more
                // than once for the same scope.
                scopeConfiguration.ActiveScope.Capture.CaptureDataValueChanged -= new EventHandler<CaptureDataValueChangeEventArgs>(Capture_CaptureDataValueChanged);
                scopeConfiguration.ActiveScope.Capture.CaptureDataValueChanged += new EventHandler<CaptureDataValueChangeEventArgs>(Capture_CaptureDataValueChanged);
                foreach (CaptureDataParameterInfo parameter in scopeConfiguration.ActiveScope.Capture.ParametersList)
                {
                    AddParameter(parameter);
                }

                // Runs after rows exist because it indexes rows by position; it assumes the values
                // list is no longer than the row list and in the same order.
                SetCaptureDataFromModel();

                // After a load the last row is selected.
                ChangeControlSelection();
            }
        }

        /// <summary>
        /// Sets the Capture Data from the Model of the scope.
        /// </summary>
        private void SetCaptureDataFromModel()
        {
            for (int index = 0; index < scopeConfiguration.ActiveScope.Capture.ParametersValues.Count; index++)
            {
                (flpWorkspace.Controls[index] as CaptureRowControl).Controls[0].Text = scopeConfiguration.ActiveScope.Capture.ParametersValues[index];
            }
        }

        /// <summary>
        /// Handler for the Capture Data value change event
        /// </summary>
        /// <param name="sender">The object that has raises the event.</param>
        /// <param name="e">Event arguments</param>
        private void Capture_CaptureDataValueChanged(object sender, CaptureDataValueChangeEventArgs e)
        {
            // Matches on both path and device name, since the same path can exist on several
            // devices.
            if (e == null)
            {
                return;
            }

            foreach (CaptureRowControl rowControl in flpWorkspace.Controls)
            {
                if (rowControl == null)
                {
                    continue;
                }
                // Every matching row is updated, not just the first.
                if (rowControl.ParameterPath.Equals(e.ParameterPath) &
                    rowControl.ParameterDeviceName.Equals(e.DeviceName))
                {
                    rowControl.CaptureValue = e.CaptureValue;
                }
            }
        }

        /// <summary>
        /// Delegate for the   LoadData 
        /// </summary>
        /// <param name="captureData">The capture data to be loaded.</param>
        /// <param name="iScopeConfiguration">The scope configuration to be used.</param>
        private delegate void InvokeLoadData(CaptureData captureData, IScopeConfiguration iScopeConfiguration);

        /// <summary>
        /// Overrides the on size changed to set the height for the row in the flow layout panel.
        /// </summary>
        /// <param name="e">Event args for the event</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            Invalidate();
            base.OnSizeChanged(e);

            foreach (Control c in flpWorkspace.Controls)
            {
                // Six pixels are kept free so rows fit inside the panel without a horizontal
                // scrollbar.
                c.Width = flpWorkspace.ClientSize.Width - 6;
            }
        }

        /// <summary>
        /// Changes the displayed list according the scope chosen type.
        /// </summary>
        /// <param name="scopeType">The scope type selected</param>
        internal void ScopeTypeChanged(ScopeType scopeType)
        {
            ClearHMI();
            presenter.ReloadData();
        }

        /// <summary>
        /// Removes all parameters from the workspace (Display).
        /// </summary>
        private void ClearHMI()
        {
            // Walks backwards because rows are removed from the collection being indexed.
            for (int index = flpWorkspace.Controls.Count - 1; index >= 0; index--)
            {
                CaptureRowControl captureRowControl = flpWorkspace.Controls[index] as CaptureRowControl;
                if (captureRowControl != null)
                {
                    flpWorkspace.Controls.Remove(captureRowControl);
                    // Removed rows are disposed here; the panel no longer owns them after Remove.
                    captureRowControl.Dispose();
                    parameterCount--;
                }
            }
            UpdateButtonStatus();
        }

        /// <summary>
        /// Adds a new parameter to the parameters list.
        /// </summary>
        public override void AddItem()
        {
            TreeNode nodes = presenter.GetParameterList();
            List<ParameterInfo> list = presenter.GetSelectedParameters();
            using (SelectParameter selectDataParameter = new SelectParameter(nodes, list, WidgetType.CaptureData, this.Kernel))
            {
                // The dialog may offer only the remaining slots, for example a limit of 8 with 5
                // rows leaves 3.
                selectDataParameter.MaxParameterAllowed = maxParameterAllowed - parameterCount;
                if (selectDataParameter.ShowDialog() == DialogResult.OK)
                {
                    foreach (CaptureDataParameterInfo parameterInfo in selectDataParameter.SelectedNodes)
                    {
                        // Stops at the first parameter the controller rejects; rows already added
                        // stay, and selection is not updated.
                        if (!presenter.AddParameter(parameterInfo))
                        {
                            return;
                        }

                        AddParameter(parameterInfo);
                    }

                    ChangeControlSelection();
                }
            }
        }

        /// <summary>
        /// Deletes the selected parameter from the parameters list.
        /// </summary>
        public override void DeleteItem()
        {
            int index = 0;
            foreach (CaptureRowControl rControl in flpWorkspace.Controls)
            {
                if (rControl == null)
                {
                    continue;
                }
                if (rControl.IsSelected)
                {
                    // A row is removed from the view only when the controller confirms it removed
                    // the parameter.
                    if (presenter.GetSelectedParameters().Count > 0)
                    {
                        if (presenter.RemoveParameter(rControl.CaptureParameterInfo))
                        {
                            parameterCount--;
                            flpWorkspace.Controls.Remove(rControl);
                            rControl.Dispose();
                            ChangeControlSelection();
                            // Only the first selected row is removed per call.
                            break;
                        }
                    }
                }
                index++;
            }
            UpdateButtonStatus();
        }

        /// <summary>
        /// Edits the selected parameter.
        /// </summary>
        public override void EditItem()
        {
            CaptureRowControl rowControl = null;
            int index = 0;

            TreeNode nodes = presenter.GetParameterList();
            List<ParameterInfo> list = presenter.GetSelectedParameters();

            using (SelectParameter selectDataParameter = new SelectParameter(nodes, list, WidgetType.CaptureData, this.Kernel))
            {
                // Editing replaces exactly one parameter, so the dialog allows a single choice.
                selectDataParameter.MaxParameterAllowed = 1;
                if (selectDataParameter.ShowDialog() != DialogResult.OK)
                    return;
                if (selectDataParameter.SelectedNodes.Count <= 0)
                    return;
                // Retrieve the original layout (index + row control)
                foreach (CaptureRowControl captureRowControl in flpWorkspace.Controls)
                {
                    if (captureRowControl == null)
                    {
                        continue;
                    }
                    if (captureRowControl.IsSelected)
                    {
                        rowControl = captureRowControl;
                        break;
                    }
                    index++;
                }
                if (rowControl == null)
                    return;
                CaptureDataParameterInfo orignal = presenter.GetParameter(rowControl.ParameterPath, rowControl.ParameterDeviceName);
                CaptureDataParameterInfo modified = selectDataParameter.SelectedNodes[0] as CaptureDataParameterInfo;

                if(orignal == null & modified == null)
                {
                    return;
                }

                if (presenter.ModifyParameter(orignal, modified))
                {
                    // The row is rebound only after the controller accepts the change, so view and
                    // model stay consistent.
                    rowControl.CaptureParameterInfo = modified;
                }
                UpdateButtonStatus();
            }
        }

        /// <summary>
        /// Adds the parameter.
        /// </summary>
        /// <param name="parameter">The parameter to be added.</param>
        private void AddParameter(CaptureDataParameterInfo parameter)
        {
            CaptureRowControl c = new CaptureRowControl(parameter);
            // Subscribed before loading so the row reports clicks as soon as it is shown.
            c.ParameterSelectionChanged += new EventHandler(captureRow_ParameterSelectionChanged);
            c.LoadParameterInfo();

            // Same six-pixel margin as in OnSizeChanged so new rows match resized ones.
            c.Width = flpWorkspace.ClientSize.Width - 6;
            flpWorkspace.Controls.Add(c);
            parameterCount++;
            UpdateButtonStatus();
        }

        /// <summary>
        /// Updates the button status according to the number of parameters selected.
        /// </summary>
        private void UpdateButtonStatus()
        {
            btnEdit.Enabled = flpWorkspace.Controls.Count > 0;
            btnDelete.Enabled = flpWorkspace.Controls.Count > 0;
            // Add is enabled only while fewer rows exist than the scope allows.
            btnAdd.Enabled = parameterCount < maxParameterAllowed;
        }

        /// <summary>
        /// Controls the parameter selection.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void captureRow_ParameterSelectionChanged(object sender, EventArgs e)
        {
            CaptureRowControl c = sender as CaptureRowControl;
            if (c != null)
            {
                ChangeControlSelection(c);
            }
        }

        /// <summary>
        /// Changes the control selection with the specified capture control.  This method is called when a row is selected.
        /// </summary>
        /// <param name="captureControl">The capture control/</param>
        private void ChangeControlSelection(CaptureRowControl captureControl)
        {
            foreach (Control control in flpWorkspace.Controls)
            {
                CaptureRowControl c = control as CaptureRowControl;
                if (c == null)
                {
                    continue;
                }

                // Rows are compared by path and device name, so every row with the same pair is
                // selected together.
                c.IsSelected = captureControl.ParameterPath.Equals(c.ParameterPath) &
                               captureControl.ParameterDeviceName.Equals(c.ParameterDeviceName);
            }
        }

        /// <summary>
        /// Changes the control selection.  This method is called when the list of parameters changes.
        /// The last item is selected.
        /// </summary>
        private void ChangeControlSelection()
        {
            int index = 0;
            foreach (Control control in flpWorkspace.Controls)
            {
                index++;
                CaptureRowControl c = control as CaptureRowControl;
                if (c == null)
                {
                    continue;
                }
                // The counter runs before the check, so only the last control in the panel is
                // selected; with no rows nothing happens.
                c.IsSelected = (index == flpWorkspace.Controls.Count);
            }
        }

        #endregion

        #region IUICulture implementation
        /// <summary>
        /// Change the UI Culture of this control.
        /// </summary>
        /// <param name="newCulture">The new UI culture to be used.</param>
        public void ChangeUICulture(System.Globalization.CultureInfo newCulture)
        {
            SetLanguage();

            ComponentResourceManager resources = new ComponentResourceManager(GetType());
            foreach (Control c in Controls)
            {
                resources.ApplyResources(c, c.Name, newCulture);
                if (c is IUICulture)
                {
                    (c as IUICulture).ChangeUICulture(newCulture);
                }

                // Walks nested children too, since ApplyResources above only covers direct
                // children.
                ChangeCulture(c, resources, newCulture);

            }
            // The widget itself is updated last, after all its children.
            resources.ApplyResources(this, "$this", newCulture);
        }

        /// <summary>
        /// Loops through all child controls recursively to Change the UI Culture.
        /// </summary>
        /// <param name="control1">Control to search child controls</param>
        /// <param name="resources">Resource Manager</param>
        /// <param name="newCulture">CultureInfo instance to be used.</param>
        private void ChangeCulture(Control control1, ComponentResourceManager resources, System.Globalization.CultureInfo newCulture)
        {
            foreach (Control c in control1.Controls)
            {
                if (c is IUICulture)
                {
                    (c as IUICulture).ChangeUICulture(newCulture);
                }
                else
                {
                    // A child with no matching resource entry is skipped so one missing entry does
                    // not stop the walk.
                    try
                    {
                        resources.ApplyResources(c, c.Name, newCulture);
                    }
                    catch
                    {
                    }
                }
                ChangeCulture(c, resources, newCulture);
            }
        }

        /// <summary>
        /// Suspends the UI layout.
        /// </summary>
        public void SuspendUI()
        {
            SuspendLayout();
        }

        /// <summary>
        /// Resumes the UI layout.
        /// </summary>
        public void ResumeUI()
        {
            ResumeLayout();
        }

        #endregion
    }
}
