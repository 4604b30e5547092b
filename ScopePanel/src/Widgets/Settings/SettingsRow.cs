/*
 * Lays out a fixed-height row from the right edge inward: the kept-trace label first, then the
 * editor that DynamicControl supplies, then the name label filling the rest. Clicking the name or
 * entering the editor marks the row selected and raises ParameterSelectionChanged. An editor
 * change raises ParameterValueChanged only while Loading is false, so values set while the row is
 * being filled are not reported. ApplyKeepTrace goes through SetDisplayedValue and always raises
 * the change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries;
using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Services;
using ScopePanel.CommonControls;

namespace ScopePanel.Widgets.Settings
{
    /// <summary>
    /// One row of the parameter-settings widget: the parameter's label, its value editor bound to the device's
    /// parameter (an edit is written back to the device) and, while traces are kept, the value the selected trace
    /// was recorded with.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class SettingsRow : UserControl
    {
        private const int RowHeight = 22;
        private readonly Label lblName = new Label();
        private readonly Label lblKeepTrace = new Label();
        /// <summary>
        /// The row creates this and disposes it. Only its ChildControl is placed in the row.
        /// </summary>
        private readonly DynamicControl valueControl;
        private readonly ToolTip toolTip = new ToolTip();
        private bool isSelected;
        /// <summary>
        /// This is the text compared against DisplayValue when ApplyKeepTrace runs.
        /// </summary>
        private string keepTraceParameterValue;
        private int editingMinimumWidth;

        public event EventHandler ParameterValueChanged = delegate { };
        public event EventHandler ParameterSelectionChanged = delegate { };

        public SettingsRow(IKernel kernel, SettingParameterInfo parameter, DeviceScopeAttributeMapping scopeAttributeMapping, ScopeParameterManagerService parameterManagerService)
        {
            SettingsParameterInfo = parameter;
            Height = RowHeight;
            // This records the width the control has at construction, before any child is added.
            DefaultWidth = Width;
            lblName.Text = parameter.LongLabel;
            lblName.AutoEllipsis = true;
            lblName.Dock = DockStyle.Fill;
            lblName.TextAlign = ContentAlignment.MiddleLeft;
            lblKeepTrace.Dock = DockStyle.Right;
            lblKeepTrace.Width = 80;
            lblKeepTrace.Visible = false;
            valueControl = new DynamicControl(parameter.Parameter, scopeAttributeMapping, new EditionWidgetDictionary(), parameterManagerService);
            valueControl.ValueChanged += (s, e) => { if (!Loading) ParameterValueChanged(this, EventArgs.Empty); };
            Control editor = valueControl.ChildControl;
            editor.Dock = DockStyle.Right;
            editor.Width = 100;
            // Starts at the editor's 100 pixels. Setting EditingMinimumWidth later resizes the
            // editor directly.
            editingMinimumWidth = editor.Width;
            // Added in this order, the kept-trace label docks right first, the editor docks next
            // to it and the name label fills what remains.
            Controls.Add(lblName);
            Controls.Add(editor);
            Controls.Add(lblKeepTrace);
            // Both handlers only ever set IsSelected to true on this row. Clearing a selection has
            // to come through the setter.
            lblName.Click += (s, e) => { IsSelected = true; ParameterSelectionChanged(this, EventArgs.Empty); };
            editor.Enter += (s, e) => { IsSelected = true; ParameterSelectionChanged(this, EventArgs.Empty); };
        }

        public bool Loading { get; set; }

        public string ParameterPath { get; set; }

        public string DeviceName { get; set; }

        public SettingParameterInfo SettingsParameterInfo { get; set; }

        public int DefaultWidth { get; private set; }

        /// <summary>
        /// The setter is write-only and attaches the text to the name label, not to the editor.
        /// </summary>
        public string Tooltip
        {
            set { toolTip.SetToolTip(lblName, value); }
        }

        public string DisplayValue
        {
            get { return valueControl.DisplayValue; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                lblName.BackColor = value ? SystemColors.Highlight : SystemColors.Control;
                lblName.ForeColor = value ? SystemColors.HighlightText : SystemColors.ControlText;
            }
        }

        public bool EnableEditingControl
        {
            get { return valueControl.ChildControl.Enabled; }
            set { valueControl.ChildControl.Enabled = value; }
        }

        public bool KeepTraceLabelVisible
        {
            get { return lblKeepTrace.Visible; }
            set { lblKeepTrace.Visible = value; }
        }

        public string KeepTraceParameterValue
        {
            get { return keepTraceParameterValue; }
            set
            {
                keepTraceParameterValue = value;
                lblKeepTrace.Text = value;
            }
        }

        public int EditingMinimumWidth
        {
            get { return editingMinimumWidth; }
            set
            {
                editingMinimumWidth = value;
                valueControl.ChildControl.Width = value;
            }
        }

        /// <summary>
        /// Shows the value the scope configuration holds for the parameter, as the device displays it.
        /// </summary>
        public void SetDisplayedValue(string value)
        {
            // A null or empty value leaves the editor unchanged, so it can never blank the shown
            // value. The method sets both DisplayValue and the editor's Text so the two agree.
            if (!string.IsNullOrEmpty(value))
            {
                valueControl.DisplayValue = value;
                valueControl.ChildControl.Text = value;
            }
        }

        /// <summary>
        /// Gives the parameter back the value the selected kept trace was recorded with.
        /// </summary>
        public void ApplyKeepTrace()
        {
            // Nothing happens when there is no kept value or it already matches. For example, a
            // kept "50" against a shown "40" sets "50" and raises ParameterValueChanged once,
            // whatever Loading is.
            if (!string.IsNullOrEmpty(keepTraceParameterValue) && keepTraceParameterValue != DisplayValue)
            {
                SetDisplayedValue(keepTraceParameterValue);
                ParameterValueChanged(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // valueControl and toolTip are not in Controls, so base.Dispose would not reach
                // them. They are disposed here.
                valueControl.Dispose();
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
