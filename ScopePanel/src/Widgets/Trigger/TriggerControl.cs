/*
 * Edits one trigger's settings: its enabled flag, trigger type, delay, filter, high and low
 * levels, and the link condition to the next trigger. After construction, LoadParameterInfo
 * (called directly or through the TriggerParameter setter) builds two DynamicTextControl editors,
 * swaps their child controls in for any earlier ones, and pushes the parameter's values into the
 * UI through the properties. The SelectedType setter picks the level editors to show: the dynamic
 * editors for edge and window types, or the binary text boxes for BinaryAnd and BinaryOr. User
 * edits are written back into triggerParameter and announced through TriggerDataChanged, which is
 * muted while isLoading is set. Delay and filter changes raise their own events instead.
 */
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries;
using GUILibraryInterfaces.Architecture;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Descriptors.DataTypes.Mixed;
using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.Services;
using ScopePanel.CommonControls;
using ScopePanel.Properties;
using Syncfusion.Windows.Forms.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ScopePanel.Widgets.Trigger
{
    [ToolboxItem(false)]
    public sealed partial class TriggerControl : UserControl, IUICulture
    {
        #region Private Member
        /// <summary>
        /// A single ToolTip instance is reused. The Tooltip setter clears it before attaching the
        /// new text to the name label.
        /// </summary>
        private readonly ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Holds the link option shown on lblCondition. A null value is replaced by the first
        /// supported link when links are available.
        /// </summary>
        private EnumDataObject conditionWithNext;
        private Boolean destination;
        private String deviceName;
        private Boolean drawConditionLine;
        private Boolean isLoading;
        private Boolean isSelected;
        private String path;
        private Double selectedDelay;
        private Double selectedFilter;
        private EnumDataObject selectedType;
        private Boolean showCondition;
        private Boolean showDelay;
        private Boolean source;
        private List<RateDuration> supportedTriggerDelay;
        private List<RateDuration> supportedTriggerFilter;
        private List<EnumDataObject> supportedTriggerType;
        private List<EnumDataObject> supportedTriggerLinks;
        private String triggerName;
        private TriggerParameterInfo triggerParameter;
        private TriggerType trigView;
        private IDataType dataType;
        readonly ScopeParameterManagerService parameterManagerService;
        readonly EditionWidgetDictionary EditionWidgetSettings = new EditionWidgetDictionary();
        readonly ArchitectureLayer.Architecture.IKernel kernel;
        private DeviceScopeAttributeMapping scopeAttributeMapping;
        /// <summary>
        /// Stays true until the first LoadParameterInfo call. That call then only adds the editors.
        /// Later calls must first remove the editors added before.
        /// </summary>
        Boolean newControl;
        /// <summary>
        /// Child controls of the dynamic editors that are actually placed in the layout. They are
        /// replaced on every LoadParameterInfo call, and the resize handler and the SelectedType
        /// setter use them.
        /// </summary>
        private Control controlH;
        private Control controlL;
        /// <summary>
        /// One editor per level, both built from the same parameter. The HighLevel and LowLevel
        /// properties read and write their RawValue for all types except the binary ones.
        /// </summary>
        private DynamicTextControl dynamicTextControlH;
        private DynamicTextControl dynamicTextControlL;
        private Boolean multiTriggerSupported;
        private Boolean showConditionPanel = true;
        /// <summary>
        /// Set only while the TriggerParameter setter runs. It stops the TriggerParameter getter
        /// from copying half-loaded UI values back into the parameter when events fire during
        /// loading.
        /// </summary>
        private Boolean isTriggerParameterInLoading;
        /// <summary>
        /// Last value accepted by the BinaryTextBoxEnable setter. The setter only changes txtLevelH
        /// when the value differs from this one.
        /// </summary>
        private Boolean binaryTextBoxEnable;
        /// <summary>
        /// Position of the next link option that a click on lblCondition will show. It wraps to
        /// zero once it passes the end of supportedTriggerLinks.
        /// </summary>
        private int selectedLinkIndex;
        #endregion

        /// <summary>
        /// Both events start with an empty handler, so raising them needs no subscriber. The null
        /// checks further down always pass.
        /// </summary>
        public event EventHandler TriggerSelected = (c, e) => { };
        public event EventHandler<TriggerInfoUpdatedEventArgs> TriggerDataChanged = (c, e) => { };

        #region Constructor
        /// <summary>
        /// Only stores the dependencies. No trigger values reach the UI until LoadParameterInfo
        /// runs or TriggerParameter is assigned, and that call also creates controlH and controlL,
        /// which the SelectedType setter relies on.
        /// </summary>
        public TriggerControl(ArchitectureLayer.Architecture.IKernel kernel, TriggerParameterInfo parameter, DeviceScopeAttributeMapping scopeAttributeMapping, ScopeParameterManagerService parameterManagerService)
        {
            InitializeComponent();
            // UserPaint together with AllPaintingInWmPaint makes the control do all its painting
            // in WM_PAINT, which cuts down on flicker. ResizeRedraw repaints the whole control on
            // every resize.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            this.kernel = kernel;
            this.scopeAttributeMapping = scopeAttributeMapping;
            triggerParameter = parameter;
            this.parameterManagerService = parameterManagerService;
            newControl = true;
            // Keeps the dynamic editors lined up with their labels when the group box changes
            // size.
            groupBox1.Resize += new EventHandler(groupBox1_Resize);
        }

        private void groupBox1_Resize(Object sender, EventArgs e)
        {
            // Does nothing until LoadParameterInfo has created both editors.
            if (controlH != null & controlL != null)
            {
                Debug.WriteLine("ScopeTriggerControl::groupBox1_Resize()");
                // Adding a Size to a Point offsets it, so each editor sits at the label's
                // lower-right corner, raised by 15 pixels. Example: a label at (10,20) with size
                // (50,23) puts the editor at (60,28).
                controlH.Location = lblLevelH.Location + lblLevelH.Size - new Size(0, 15);
                controlL.Location = lblLevelL.Location + lblLevelL.Size - new Size(0, 15);
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Can be called more than once. Each call builds new editors, removes the old ones from
        /// the table and from this control, then reloads every value from triggerParameter.
        /// </summary>
        internal void LoadParameterInfo()
        {
            if (triggerParameter != null)
            {
                // The old references are kept because controlH and controlL are overwritten below.
                // The old controls are still needed for removal from this.Controls.
                Control formerControlH = controlH;
                Control formerControlL = controlL;

                // The link condition and enabled state are set once early here and again at the
                // end. Setting Enable can fire cbEnable_CheckedChanged, which writes to
                // triggerParameter.
                ConditionWithNext = triggerParameter.ConditionLinkWithNext;
                Enable = triggerParameter.Enabled;

                this.dynamicTextControlH = new DynamicTextControl(triggerParameter.Parameter, ScopeAttributeMapping, EditionWidgetSettings, parameterManagerService, false);
                this.dynamicTextControlL = new DynamicTextControl(triggerParameter.Parameter, ScopeAttributeMapping, EditionWidgetSettings, parameterManagerService, false);
                this.dynamicTextControlL.ValueChanged += new EventHandler(dynamicTextControlL_ValueChanged);
                this.dynamicTextControlH.ValueChanged += new EventHandler(dynamicTextControlH_ValueChanged);

                // Frees the table cells used by the previous editors so the SelectedType setter
                // can place the new ones there.
                if (this.tableLayoutPanel1.Controls.Contains(this.controlH))
                {
                    this.tableLayoutPanel1.Controls.Remove(this.controlH);
                }

                if (this.tableLayoutPanel1.Controls.Contains(this.controlL))
                {
                    this.tableLayoutPanel1.Controls.Remove(this.controlL);
                }

                this.controlH = dynamicTextControlH.ChildControl;
                this.controlL = dynamicTextControlL.ChildControl;

                // Clicking inside an editor selects this trigger, just like clicking the other
                // child controls wired in the designer.
                controlL.Click += OnTriggerSelected;
                controlH.Click += OnTriggerSelected;

                this.controlH.Name = "dynamicEdit_ControlH";
                this.controlL.Name = "dynamicEdit_ControlL";

                // The binary text boxes start hidden. The SelectedType setter shows them again for
                // BinaryAnd and BinaryOr.
                txtLevelH.Visible = false;
                txtLevelL.Visible = false;

                // On the first call nothing was added before. On later calls the former editors
                // are removed from this control before the new ones are added.
                if (newControl)
                {
                    this.Controls.Add(this.controlH);
                    this.Controls.Add(this.controlL);
                }
                else
                {
                    this.Controls.Remove(formerControlH);
                    this.Controls.Remove(formerControlL);

                    this.Controls.Add(this.controlH);
                    this.Controls.Add(this.controlL);
                }

                // Keeps the editors above the table panel while they are still direct children of
                // this control.
                this.controlH.BringToFront();
                this.controlL.BringToFront();

                path = triggerParameter.Path;
                deviceName = triggerParameter.DeviceName;
                // DataType is set before SelectedType, and the levels are set after it. The level
                // setters send values to the text boxes or to the dynamic editors depending on the
                // selected type id.
                DataType = triggerParameter.DataType;
                Enable = triggerParameter.Enabled;
                SelectedDelay = triggerParameter.Delay;
                SelectedFilter = triggerParameter.Filter;
                SelectedType = triggerParameter.Type;
                ConditionWithNext = triggerParameter.ConditionLinkWithNext;
                LowLevel = triggerParameter.LowLevel;
                HighLevel = triggerParameter.HighLevel;
                // From now on, a reload removes the editors added by this call.
                newControl = false;
                // Refreshes the name label and tooltip from the parameter's captions.
                SetLanguage();
            }
        }
        #endregion
        #region Properties

        /// <summary>
        /// Setting this can raise CheckedChanged on cbEnable. That copies the value into
        /// triggerParameter and may raise TriggerDataChanged.
        /// </summary>
        public Boolean Enable
        {
            get { return cbEnable.Checked; }

            set { cbEnable.Checked = value; }
        }

        public String TriggerName
        {
            get
            { return triggerName; }
            set
            {
                triggerName = value;
                lblTriggerName.Text = triggerName;
            }
        }

        /// <summary>
        /// The filter combo and its label follow the same flag as the delay controls.
        /// </summary>
        public Boolean ShowDelay
        {
            get { return showDelay; }
            set { showDelay = value; lblDelay.Visible = showDelay; cmbDelay.Visible = showDelay; lblFilter.Visible = showDelay; cmbFilter.Visible = showDelay; }
        }
        public TriggerType TrigView
        {
            get { return trigView; }
            set
            {
                trigView = value;
                // The condition panel shows only when the view is not Standard and
                // ShowConditionPanel is true. ShowConditionPanel uses the same rule.
                pnlCondition.Visible = trigView != TriggerType.Standard & ShowConditionPanel;
                this.Invalidate();
            }
        }

        /// <summary>
        /// DataSource is cleared first so the combo rebinds. It binds to a copy of the list, so
        /// later changes to the caller's list do not show. Items display Label and expose Id as
        /// their value.
        /// </summary>
        public List<EnumDataObject> SupportedTriggerTypes
        {
            get { return this.supportedTriggerType; }
            set
            {
                this.supportedTriggerType = value;
                this.cmbTriggerType.DataSource = null;
                this.cmbTriggerType.DataSource = new List<EnumDataObject>(this.supportedTriggerType);
                this.cmbTriggerType.DisplayMember = "Label";
                this.cmbTriggerType.ValueMember = "Id";
            }
        }

        /// <summary>
        /// The label gradient is rebuilt only when the selection state actually changes.
        /// </summary>
        public Boolean IsSelected
        {
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;

                    if (this.isSelected)
                    {
                        this.lblTriggerName.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.BackwardDiagonal, Color.White, Color.Khaki);
                    }
                    else
                    {
                        this.lblTriggerName.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Color.White);
                    }
                }
            }
            get { return this.isSelected; }
        }

        public Boolean ShowCondition
        {
            get { return this.showCondition; }
            set
            {
                if (this.showCondition != value)
                {
                    this.showCondition = value;
                    this.lblCondition.Visible = this.showCondition;
                }
            }
        }

        /// <summary>
        /// Same binding pattern as SupportedTriggerTypes. Here the combo value is the Value
        /// property of a RateDuration, which SelectedFilter matches against.
        /// </summary>
        public List<RateDuration> SupportedTriggerFilter
        {
            get { return this.supportedTriggerFilter; }

            set
            {
                this.supportedTriggerFilter = value;
                this.cmbFilter.DataSource = null;
                this.cmbFilter.DataSource = new List<RateDuration>(this.supportedTriggerFilter);
                this.cmbFilter.DisplayMember = "Label";
                this.cmbFilter.ValueMember = "Value";
            }
        }

        /// <summary>
        /// Binds the delay combo the same way. SelectedDelay and SelectedTriggerDelay rely on this
        /// binding.
        /// </summary>
        public List<RateDuration> SupportedTriggerDelay
        {
            get { return this.supportedTriggerDelay; }
            set
            {
                this.supportedTriggerDelay = value;
                this.cmbDelay.DataSource = null;
                this.cmbDelay.DataSource = new List<RateDuration>(this.supportedTriggerDelay);
                this.cmbDelay.DisplayMember = "Label";
                this.cmbDelay.ValueMember = "Value";

            }
        }
        public Boolean MultiTriggerSupported
        {
            get { return this.multiTriggerSupported; }
            set
            {
                this.multiTriggerSupported = value;
            }
        }
        /// <summary>
        /// RemoveAll drops every tooltip this ToolTip holds. As a result only lblTriggerName keeps
        /// one.
        /// </summary>
        public String Tooltip
        {
            set
            {
                this.toolTip.RemoveAll();
                this.toolTip.SetToolTip(this.lblTriggerName, value);
            }
        }

        /// <summary>
        /// Read by OnPaintPanelCondition. Setting it does not invalidate, so the change shows on
        /// the next repaint.
        /// </summary>
        public Boolean DrawConditionLine
        {
            get { return this.drawConditionLine; }
            set
            {
                this.drawConditionLine = value;
            }
        }

        public Boolean Source
        {
            get { return this.source; }
            set { this.source = value; }
        }

        /// <summary>
        /// Unlike Source, setting this repaints at once.
        /// </summary>
        public Boolean Destination
        {
            get { return this.destination; }
            set
            {
                this.destination = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Reading this copies the current UI state into the stored parameter (delay, filter, type,
        /// link, levels, enabled) before returning it. The copy is skipped while the setter is
        /// loading.
        /// </summary>
        public TriggerParameterInfo TriggerParameter
        {
            get
            {
                if (!this.isTriggerParameterInLoading)
                {
                    this.triggerParameter.Delay = this.SelectedDelay;
                    this.triggerParameter.Filter = this.SelectedFilter;
                    this.triggerParameter.Type = this.SelectedType;
                    this.triggerParameter.ConditionLinkWithNext = this.ConditionWithNext;
                    this.triggerParameter.LowLevel = this.LowLevel;
                    this.triggerParameter.HighLevel = this.HighLevel;
                    this.triggerParameter.Enabled = this.Enable;
                }
                return this.triggerParameter;
            }

            // Assigning null stores null and skips loading, so the UI keeps its previous values.
            set
            {
                this.isTriggerParameterInLoading = true;
                this.triggerParameter = value;
                if (this.triggerParameter != null)
                {
                    this.LoadParameterInfo();
                }
                this.isTriggerParameterInLoading = false;
            }
        }

        /// <summary>
        /// The getter returns the stored field, not the combo's current item. The setter also
        /// selects the combo entry whose Value equals the number.
        /// </summary>
        public Double SelectedFilter
        {
            get
            {
                return this.selectedFilter;
            }
            set
            {
                this.selectedFilter = value;
                this.cmbFilter.SelectedValue = this.selectedFilter;
            }
        }

        public Double SelectedDelay
        {
            get
            {
                return this.selectedDelay;
            }
            set
            {
                this.selectedDelay = value;
                this.cmbDelay.SelectedValue = this.selectedDelay;
            }
        }

        /// <summary>
        /// BinaryAnd and BinaryOr keep the level in txtLevelH. Every other type uses the dynamic
        /// editor's RawValue. SelectedType and the matching editor must exist before this is read.
        /// </summary>
        public string HighLevel
        {
            get
            {
                if (SelectedType.Id.Equals("BinaryAnd") || SelectedType.Id.Equals("BinaryOr"))
                {
                    return txtLevelH.Text;
                }
                else
                {
                    return this.dynamicTextControlH.RawValue;
                }
            }
            set
            {

                // A null or empty value leaves the current level unchanged, so a level cannot be
                // cleared through this setter.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                if (SelectedType.Id.Equals("BinaryAnd") || SelectedType.Id.Equals("BinaryOr"))
                {
                    this.txtLevelH.Text = value;
                }
                else
                {
                    this.dynamicTextControlH.RawValue = value;
                }
            }
        }

        /// <summary>
        /// Mirrors HighLevel. For binary types it reads txtLevelL, otherwise the low dynamic
        /// editor.
        /// </summary>
        public string LowLevel
        {
            get
            {
                if (SelectedType.Id.Equals("BinaryAnd") || SelectedType.Id.Equals("BinaryOr"))
                {
                    return txtLevelL.Text;
                }
                else
                {
                    return this.dynamicTextControlL.RawValue;
                }
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                if (SelectedType.Id.Equals("BinaryAnd") || SelectedType.Id.Equals("BinaryOr"))
                {
                    this.txtLevelL.Text = value;
                }
                else
                {
                    this.dynamicTextControlL.RawValue = value;
                }
            }
        }

        /// <summary>
        /// Rebuilds the level area for the chosen type. Layout is suspended on the parent, this
        /// control and the table, then resumed in reverse order, so the control moves happen in one
        /// layout pass.
        /// </summary>
        public EnumDataObject SelectedType
        {
            get { return this.selectedType; }
            set
            {
                if (Parent != null) { Parent.SuspendLayout(); }
                this.SuspendLayout();
                tableLayoutPanel1.SuspendLayout();

                this.selectedType = value;
                // Syncs the combo only for a non-null value that differs from the current item.
                // The fallback to the first item below comes after this step, so it does not
                // change the combo selection.
                if (this.selectedType != null && (EnumDataObject)this.cmbTriggerType.SelectedItem != this.selectedType)
                {
                    this.cmbTriggerType.SelectedItem = this.selectedType;
                }
                // With no trigger types bound, only the field is stored and the layout stays as it
                // is.
                if (cmbTriggerType.Items.Count > 0)
                {
                    if (this.selectedType == null)
                    {
                        selectedType = (EnumDataObject)cmbTriggerType.Items[0];
                    }
                    // Removes the binary text boxes from the table on every change. Only the
                    // binary case adds them back.
                    if (this.tableLayoutPanel1.Controls.Contains(this.txtLevelH))
                    {
                        this.tableLayoutPanel1.Controls.Remove(this.txtLevelH);
                    }
                    if (this.tableLayoutPanel1.Controls.Contains(this.txtLevelL))
                    {
                        this.tableLayoutPanel1.Controls.Remove(this.txtLevelL);
                    }
                    // Labels are reset to the level captions first. The binary case then renames
                    // them to mask and value.
                    this.lblLevelL.Text = Resources.LEVELL_LABLE;
                    this.lblLevelH.Text = Resources.LEVELH_LABEL;
                    // An id outside these seven cases keeps the default captions but changes no
                    // visibility or placement.
                    switch (this.selectedType.Id)
                    {
                        case "GrowingEdge":
                        case "FallingEdge":
                        case "FallingGrowingEdge":
                            this.lblLevelL.Visible = false;
                            this.lblLevelH.Visible = true;
                            this.txtLevelL.Visible = false;
                            this.txtLevelH.Visible = false;
                            this.controlL.Visible = false;
                            this.controlH.Visible = true;
                            // Adding to the table re-parents the editor from this control into
                            // column 3, row 2, next to lblLevelH.
                            this.tableLayoutPanel1.Controls.Add(controlH, 3, 2);
                            break;
                        case "WindowsIn":
                        case "WindowsOut":
                            this.lblLevelL.Visible = true;
                            this.lblLevelH.Visible = true;
                            this.txtLevelL.Visible = false;
                            this.txtLevelH.Visible = false;
                            this.controlL.Visible = true;
                            this.controlH.Visible = true;
                            tableLayoutPanel1.Controls.Add(controlH, 3, 2);
                            tableLayoutPanel1.Controls.Add(controlL, 3, 3);
                            break;
                        // Binary types hide the dynamic editors and edit the raw value and mask in
                        // txtLevelH and txtLevelL instead.
                        case "BinaryAnd":
                        case "BinaryOr":
                            this.lblLevelL.Visible = true;
                            this.lblLevelH.Visible = true;
                            this.lblLevelL.Text = Resources.MASK_LABEL;
                            this.lblLevelH.Text = Resources.VALUE_LABEL;
                            this.controlH.Visible = false;
                            this.controlL.Visible = false;
                            this.txtLevelH.Visible = true;
                            this.txtLevelL.Visible = true;
                            this.tableLayoutPanel1.Controls.Add(this.txtLevelH, 3, 2);
                            this.tableLayoutPanel1.Controls.Add(this.txtLevelL, 3, 3);
                            break;
                    }
                }

                tableLayoutPanel1.ResumeLayout(true);
                this.ResumeLayout(true);
                if (Parent != null) { Parent.ResumeLayout(true); }
            }
        }

        /// <summary>
        /// A null value falls back to the first supported link. Without any supported links the
        /// label shows "?". This setter does not move selectedLinkIndex.
        /// </summary>
        public EnumDataObject ConditionWithNext
        {
            get { return this.conditionWithNext; }
            set
            {
                this.conditionWithNext = value;
                if (this.conditionWithNext == null && (this.supportedTriggerLinks != null && this.supportedTriggerLinks.Count > 0))
                {
                    this.conditionWithNext = this.supportedTriggerLinks[0];
                }
                if (this.conditionWithNext != null && (this.supportedTriggerLinks != null && this.supportedTriggerLinks.Count > 0))
                {
                    this.lblCondition.Text = this.conditionWithNext.Label;
                }
                else
                {
                    this.lblCondition.Text = "?";
                }
            }
        }

        public Boolean IsLoading
        {
            get { return isLoading; }
            set { isLoading = value; }
        }

        public String DeviceName
        {
            get { return deviceName; }
        }

        public String ParameterPath
        {
            get { return path; }
        }

        /// <summary>
        /// Reads the combo directly, unlike SelectedDelay, and returns 0 when no RateDuration is
        /// selected.
        /// </summary>
        public double SelectedTriggerDelay
        {
            get
            {
                var duration = this.cmbDelay.SelectedItem as RateDuration;
                return duration != null ? duration.Value : 0;
            }
        }

        /// <summary>
        /// Sets the bit width of the binary text boxes. The 16-bit integer, enum, register and
        /// mixed types use Byte16, and their 32-bit versions use Byte32. Any other type only turns
        /// the binary box off.
        /// </summary>
        public IDataType DataType
        {
            get { return this.dataType; }
            set
            {
                dataType = value;

                if (dataType is Int16Type || dataType is UInt16Type || dataType is EnumType<ushort> || dataType is EnumType<short>
                    || dataType is RegisterDataTypeTemplate<ushort> || dataType is RegisterDataTypeTemplate<short>
                    || dataType is MixedType<ushort> || dataType is MixedType<short>)
                {
                    BinaryTextBoxEnable = true;
                    this.txtLevelH.TextBoxType = TextBoxType.Byte16;
                    this.txtLevelL.TextBoxType = TextBoxType.Byte16;
                }
                else if (dataType is Int32Type || dataType is UInt32Type || dataType is EnumType<int> || dataType is EnumType<uint>
                         || dataType is RegisterDataTypeTemplate<int> || dataType is RegisterDataTypeTemplate<uint>
                         || dataType is MixedType<int> || dataType is MixedType<uint>)
                {
                    BinaryTextBoxEnable = true;
                    this.txtLevelH.TextBoxType = TextBoxType.Byte32;
                    this.txtLevelL.TextBoxType = TextBoxType.Byte32;
                }
                else
                {
                    Debug.WriteLine("Scope::TriggerContorl::DataType not found. DataType=" + ((Object)dataType).GetType());
                    BinaryTextBoxEnable = false;
                }
            }
        }

        public List<EnumDataObject> SupportedTriggerLinks
        {
            set
            {
                this.supportedTriggerLinks = value;
            }
            get { return this.supportedTriggerLinks; }
        }

        public DeviceScopeAttributeMapping ScopeAttributeMapping
        {
            get { return this.scopeAttributeMapping; }
            set { this.scopeAttributeMapping = value; }
        }

        /// <summary>
        /// Has no getter. While SelectedType is null it returns before storing the value. It only
        /// touches txtLevelH, and only when a binary type is selected.
        /// </summary>
        private bool BinaryTextBoxEnable
        {
            set
            {
                if (this.binaryTextBoxEnable != value)
                {
                    if (this.SelectedType == null)
                    {
                        return;
                    }
                    this.binaryTextBoxEnable = value;
                    if (this.SelectedType.Id.Equals("BinaryAnd") | this.SelectedType.Id.Equals("BinaryOr"))
                    {
                        this.txtLevelH.Enabled = this.binaryTextBoxEnable;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same visibility rule as TrigView and repaints.
        /// </summary>
        public Boolean ShowConditionPanel
        {
            get { return this.showConditionPanel; }
            set
            {
                this.showConditionPanel = value;
                pnlCondition.Visible = trigView != TriggerType.Standard & this.showConditionPanel;
                this.Invalidate();
            }

        }
        #endregion

        #region PluginKernel Controls Interface
        /// <summary>
        /// Rebuilds the name and tooltip, then applies the culture's resources to each direct
        /// child. Children that implement IUICulture also switch themselves. Descendants are
        /// handled recursively, and the control's own "$this" resources are applied last.
        /// </summary>
        public void ChangeUICulture(System.Globalization.CultureInfo newCulture)
        {
            this.SetLanguage();
            ComponentResourceManager resources = new ComponentResourceManager(this.GetType());
            foreach (Control ctrl in this.Controls)
            {
                resources.ApplyResources(ctrl, ctrl.Name, newCulture);
                if (ctrl is IUICulture)
                {
                    (ctrl as IUICulture).ChangeUICulture(newCulture);
                }
                this.ChangeCulture(ctrl, resources, newCulture);
            }
            resources.ApplyResources(this, "$this", newCulture);
        }

        private void SetLanguage()
        {
            // Joins the first two captions with " : " when the second is not empty. Example:
            // "Speed" and "Axis1" give "Speed : Axis1", while "Speed" and "" give "Speed".
            this.TriggerName = this.triggerParameter.ParameterCaption(0) + (string.IsNullOrEmpty(this.triggerParameter.ParameterCaption(1)) ? "" : " : " + this.triggerParameter.ParameterCaption(1));
            this.Tooltip = this.triggerParameter.GetTooltip();
        }

        /// <summary>
        /// Walks the control tree depth-first. Children that implement IUICulture switch
        /// themselves. For the rest, missing or failing resources are ignored, so one control
        /// cannot stop the walk. Recursion goes on into every child either way.
        /// </summary>
        private void ChangeCulture(Control control1, ComponentResourceManager resources, System.Globalization.CultureInfo newCulture)
        {
            foreach (Control ctrl in control1.Controls)
            {
                if (ctrl is IUICulture)
                {
                    (ctrl as IUICulture).ChangeUICulture(newCulture);
                }
                else
                {
                    try
                    {
                        resources.ApplyResources(ctrl, ctrl.Name, newCulture);
                    }
                    catch
                    {
                    }
                }
                this.ChangeCulture(ctrl, resources, newCulture);
            }
        }

        #endregion

        /// <summary>
        /// These two events have no default handler and may be null, so they are checked before
        /// raising.
        /// </summary>
        public event EventHandler TriggerControlDelayChanged;

        public event EventHandler TriggerControlFilterChanged;

        /// <summary>
        /// Meant to be paired with ResumeUI, which resumes layout without arguments.
        /// </summary>
        public void SuspendUI()
        {
            this.SuspendLayout();
        }

        public void ResumeUI()
        {
            this.ResumeLayout();
        }

        /// <summary>
        /// Wired to the Click events of most child controls, so clicking anywhere in the trigger
        /// reports this control as the sender.
        /// </summary>
        private void OnTriggerSelected(Object sender, EventArgs e)
        {
            if (TriggerSelected != null)
            {
                TriggerSelected(this, e);
            }
        }

        private void cmbTriggerType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Ignores selections while the owner has marked the control as loading.
            if (this.isLoading)
            {
                return;
            }
            if (this.cmbTriggerType.SelectedIndex != -1)
            {
                // Going through the setter relayouts the level editors before TriggerDataChanged
                // reads them.
                this.SelectedType = (EnumDataObject)this.cmbTriggerType.SelectedItem;
            }
            this.OnTriggerDataChanged();
        }

        private void cmbFilter_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (this.isLoading)
            {
                return;
            }
            // Only the field is updated. Calling the SelectedFilter setter here would set the
            // combo again. This raises the filter event but not TriggerDataChanged.
            RateDuration duration = this.cmbFilter.SelectedItem as RateDuration;
            if (duration != null)
            {
                this.selectedFilter = duration.Value;
                if (this.TriggerControlFilterChanged != null)
                {
                    this.TriggerControlFilterChanged(this, EventArgs.Empty);
                }
            }
        }

        private void cmbDelay_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (this.isLoading)
            {
                return;
            }
            // Same pattern as the filter handler, but it raises TriggerControlDelayChanged.
            RateDuration duration = this.cmbDelay.SelectedItem as RateDuration;
            if (duration != null)
            {
                this.selectedDelay = duration.Value;
                if (this.TriggerControlDelayChanged != null)
                {
                    this.TriggerControlDelayChanged(this, EventArgs.Empty);
                }
            }
        }

        private void cbEnable_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Writes straight into the stored parameter, even while loading. Only the notification
            // below is muted by isLoading.
            this.triggerParameter.Enabled = this.cbEnable.Checked;
            this.OnTriggerDataChanged();
        }

        private void OnTriggerDataChanged()
        {
            if (this.isLoading)
            {
                return;
            }
            if (TriggerDataChanged != null)
            {
                // Building the event arguments reads TriggerParameter, which first copies every UI
                // value into the parameter.
                TriggerDataChanged(this, new TriggerInfoUpdatedEventArgs(this.TriggerParameter));
            }
        }

        /// <summary>
        /// Each click moves to the next supported link and wraps around. Example: with three links,
        /// clicks show links 0, 1 and 2, and the fourth click resets the index to 0. The first
        /// click always starts from the stored index, whatever ConditionWithNext currently shows.
        /// </summary>
        private void lblCondition_Click(object sender, EventArgs e)
        {
            if (supportedTriggerLinks.Count == 0)
            {
                return;
            }
            if (selectedLinkIndex >= supportedTriggerLinks.Count)
            {
                selectedLinkIndex = 0;
            }
            this.lblCondition.Text = supportedTriggerLinks[selectedLinkIndex].Label;
            this.conditionWithNext = supportedTriggerLinks[selectedLinkIndex];
            this.triggerParameter.ConditionLinkWithNext = this.conditionWithNext;
            selectedLinkIndex++;

            this.OnTriggerDataChanged();
        }

        private void txtLevelH_TextValueChangedEvent(object sender, EventArgs e)
        {
            if (this.triggerParameter != null)
            {
                this.triggerParameter.HighLevel = this.txtLevelH.Text;
                this.OnTriggerDataChanged();
                // Focus is put back on the box after the change is raised, in case handlers moved
                // it.
                this.txtLevelH.Focus();
            }
        }

        private void txtLevelL_TextValueChangedEvent(object sender, EventArgs e)
        {
            if (this.triggerParameter != null)
            {
                this.triggerParameter.LowLevel = this.txtLevelL.Text;
                this.OnTriggerDataChanged();
                this.txtLevelL.Focus();
            }
        }

        /// <summary>
        /// The new level is accepted only if the window check passes. It is stored and raised only
        /// when it differs from the stored value. A rejected value is replaced by the stored high
        /// level, unless that value is empty, which the HighLevel setter ignores.
        /// </summary>
        private void dynamicTextControlH_ValueChanged(object sender, EventArgs e)
        {
            if (this.triggerParameter != null)
            {
                if (this.ValidateLevelValues(Resources.Message_LevelHValuesValidation))
                {
                    if (this.triggerParameter.HighLevel != HighLevel)
                    {
                        this.triggerParameter.HighLevel = HighLevel;
                        this.OnTriggerDataChanged();
                    }
                }
                else
                {
                    this.HighLevel = this.triggerParameter.HighLevel;
                }
            }
        }

        private void dynamicTextControlL_ValueChanged(object sender, EventArgs e)
        {
            if (this.triggerParameter != null)
            {
                if (this.ValidateLevelValues(Resources.Message_LevelLValuesValidation))
                {
                    if (this.triggerParameter.LowLevel != LowLevel)
                    {
                        this.triggerParameter.LowLevel = LowLevel;
                        this.OnTriggerDataChanged();
                    }
                }
                else
                {
                    this.LowLevel = this.triggerParameter.LowLevel;
                }
            }
        }

        /// <summary>
        /// Checks only WindowsIn and WindowsOut with Int16, UInt16, Int32 or UInt32 data. Both
        /// levels must parse as Int32. Example: low "50" and high "10" show the warning and return
        /// false. Any text that does not parse passes the check.
        /// </summary>
        private bool ValidateLevelValues(string messageText)
        {
            bool validationStatus = true;
            var isBetween = this.selectedType != null && (this.selectedType.Id.Equals("WindowsIn") || this.selectedType.Id.Equals("WindowsOut"));
            if (isBetween && (this.dataType != null && this.dataType is Int16Type || this.dataType is UInt16Type || this.dataType is Int32Type || this.dataType is UInt32Type))
            {
                int lowLevel;
                int highLevel;
                if (Int32.TryParse(LowLevel, out lowLevel) && Int32.TryParse(HighLevel, out highLevel))
                {
                    if (lowLevel > highLevel)
                    {
                        var commentsList = new List<string>();
                        commentsList.Add(messageText);
                        var messageConf = new RENLAVO.FM.MsgConf(RENLAVO.FM.MsgIco.Warning, RENLAVO.FM.MsgStyle.Ok, RENLAVO.FM.MsgBt.Ok, Resources.Message_Title_Warning);
                        DialogService.DisplayMessageDialogBox(messageConf, this.kernel, commentsList);
                        validationStatus = false;
                    }
                }
            }

            return validationStatus;
        }

        /// <summary>
        /// Draws the link line to the neighbouring trigger. Example: a panel of 40x200 with the
        /// group box at Top 5 and Height 100 gives right=(40,60) and bottom=(20,200). A source
        /// draws from (40,60) to (20,60), then down to (20,200). A destination draws the same line
        /// across, then up to (20,0).
        /// </summary>
        private void OnPaintPanelCondition(object sender, PaintEventArgs e)
        {
            if (DesignMode)
            {
                // Skipped in the designer, where the runtime state used for drawing is not set.
                return;
            }
            Point right = new Point(this.pnlCondition.Width, this.groupBox1.Top + this.groupBox1.Top + this.groupBox1.Height / 2);
            Point bottom = new Point(this.pnlCondition.Width / 2, this.pnlCondition.Height);
            if (this.drawConditionLine)
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                if (this.source)
                {
                    e.Graphics.DrawLine(new Pen(Color.DarkGray, 0.1f), right.X, right.Y, bottom.X, right.Y);
                    e.Graphics.DrawLine(new Pen(Color.DarkGray, 0.1f), bottom.X, right.Y, bottom.X, bottom.Y);
                }
                if (this.destination)
                {
                    e.Graphics.DrawLine(new Pen(Color.DarkGray, 0.1f), right.X, right.Y, bottom.X, right.Y);
                    e.Graphics.DrawLine(new Pen(Color.DarkGray, 0.1f), bottom.X, right.Y, bottom.X, 0);
                }
            }
        }
    }
}
