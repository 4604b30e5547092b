/*
 * Binds one parameter to an editing widget. The parameter's edit and display attributes are looked
 * up by name, and a text box or combo box is chosen from the edit attribute's data type. The value
 * is kept in three forms (raw, edit and display), which the parameter manager service converts
 * into each other. The child shows the display form at rest and the edit form once entered; on
 * validation its text is converted back, range-checked and, with synchronisation on, written to
 * the edit attribute. With synchronisation on, attribute change events also refresh the cached
 * forms.
 */
using System.Windows.Forms;
using System.Diagnostics;
using System;
using ParametersManager.Valorizations.Attributes;
using ScopeGUI.Services;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries;
using ScopeGUI.Architecture.ScopeModel;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Controller;

namespace ScopePanel.CommonControls
{
    /// <summary>
    /// Draws nothing itself; its widget is exposed through ChildControl. Callers learn of applied
    /// edits through ValueChanged.
    /// </summary>
    public class DynamicTextControl : System.Windows.Forms.Control
    {
        /// <summary>
        /// Raised once per validated edit, after the new value has been stored and shown in the
        /// child control.
        /// </summary>
        public event EventHandler ValueChanged = delegate { }; 

        public const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";

        private Control childControl;
        private IParameter parameter;
        private ScopeGUI.Architecture.ScopeModel.DeviceScopeAttributeMapping scopeAttributeMapping;
        private ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries.EditionWidgetDictionary widgetType;
        private IExtendedAttribute m_displayAttrib;
        private IExtendedAttribute m_editAttrib;
        private readonly object m_displayAttribSyncObject = new object();
        private readonly object m_editAttribSyncObject = new object();
        /// <summary>
        /// Cached raw form of the value. DisplayValue, RawValue, EditValue and the change handlers
        /// rewrite it together with the edit and display forms.
        /// </summary>
        private string m_RawValue;
        private ScopeParameterManagerService parameterManagerService;
        private string m_editAttribValue;
        private string m_displayAttribValue;
        /// <summary>
        /// When false, the control never writes the edit attribute, never subscribes to attribute
        /// changes and never sets the 'editing' attribute; values are only converted locally.
        /// </summary>
        private bool bParameterSynchonized;
        /// <summary>
        /// Backing field of Editing. While true, m_editAttrib_ValueChanged ignores notifications
        /// and DynamicControl_Validated processes the child's text.
        /// </summary>
        private bool editing = false;

        /// <summary>
        /// Copies the delegate to a local before testing it, so the check and the call see the same
        /// value. The null test matters after Dispose has cleared the event.
        /// </summary>
        private void InvokeValueChanged(EventArgs e)
        {
            EventHandler handle = ValueChanged;
            if (handle != null) handle(this, e);
        }

        /// <summary>
        /// The asserts run only in debug builds. Init is called last because it needs every field
        /// set: it resolves the attributes and builds the child immediately.
        /// </summary>
        public DynamicTextControl(IParameter parameter, DeviceScopeAttributeMapping scopeAttributeMapping, EditionWidgetDictionary widgetType, ScopeParameterManagerService parameterManagerService, bool bParameterSynchonized)
        {
            Debug.Assert(parameter != null);
            Debug.Assert(scopeAttributeMapping != null);
            Debug.Assert(widgetType != null);
            Debug.Assert(parameterManagerService != null);
            this.parameter = parameter;
            this.scopeAttributeMapping = scopeAttributeMapping;
            this.widgetType = widgetType;
            this.parameterManagerService = parameterManagerService;
            this.bParameterSynchonized = bParameterSynchonized;
            Init();
        }

        /// <summary>
        /// Attribute handlers are detached only on an explicit dispose. The references, including
        /// ValueChanged subscribers, are dropped in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if (m_editAttrib != null) m_editAttrib.ValueChanged -= m_editAttrib_ValueChanged;
                if (m_displayAttrib != null) m_displayAttrib.ValueChanged -= m_displayAttrib_ValueChanged;
            }
            childControl = null;
            parameter = null;
            scopeAttributeMapping = null;
            widgetType = null;
            m_displayAttrib = null;
            m_editAttrib = null;
            parameterManagerService = null;
            ValueChanged = null;
            base.Dispose(disposing);
        }

        #region Properties

        public Control ChildControl
        {
            get { return childControl; }
        }

        /// <summary>
        /// Setting it derives the raw form from the display attribute, then the edit form from that
        /// raw value, all under the display lock. The child control's text is not updated here.
        /// </summary>
        public string DisplayValue
        {
            get
            {
                lock (m_displayAttribSyncObject)
                {
                    return m_displayAttribValue;
                }
            }
            set
            {
                lock (m_displayAttribSyncObject)
                {
                    m_displayAttribValue = value;
                    m_RawValue = parameterManagerService.GetRawValueFromDisplayModeValue((IAttribute)m_displayAttrib, m_displayAttribValue);
                    m_editAttribValue = parameterManagerService.GetEditModeValueFromRawValue(m_editAttrib, m_editAttribValue, m_RawValue);
                }
            }
        }

        /// <summary>
        /// Setting it recomputes both the display and edit forms from the new raw string and
        /// immediately shows the display form in the child control. This setter takes no lock.
        /// </summary>
        public string RawValue
        {
            get { return m_RawValue; }
            set
            {
                m_RawValue = value;
                // The display form is derived with the edit attribute, passing the current display
                // value together with the new raw value.
                m_displayAttribValue = parameterManagerService.GetDisplayModeValueFromRawValue(m_editAttrib, m_displayAttribValue, m_RawValue);
                m_editAttribValue = parameterManagerService.GetEditModeValueFromRawValue(m_editAttrib, m_editAttribValue, m_RawValue);
                childControl.Text = m_displayAttribValue;
                childControl.Refresh();
            }
        }

        /// <summary>
        /// Takes an edit-form string, converts it to raw and then to edit form, and ignores an
        /// empty string. An out-of-range result falls back to the previous edit value; if that is
        /// also out of range, it falls back to the attribute's current value.
        /// </summary>
        public string EditValue
        {
            get { return m_editAttribValue; }
            set
            {
                // An empty string is ignored entirely: nothing is converted, written or
                // redisplayed.
                if (value == String.Empty) return;
                lock (m_editAttribSyncObject)
                {
                    string edition_old = m_editAttribValue;
                    // Round-trips the input through the raw form, so the stored edit value is the
                    // one the service produces from the raw value, not the string as typed.
                    string newRawValue = parameterManagerService.GetRawValueFromEditModeValue(m_editAttrib, value);
                    string edition_new = parameterManagerService.GetEditModeValueFromRawValue(m_editAttrib, String.Empty, newRawValue);
                    m_editAttribValue = edition_new;
                    try
                    {
                        if(!parameterManagerService.IsValueInRangeOfEditionAttribute(m_editAttrib,m_editAttribValue))
                        {
                            m_editAttribValue = edition_old;
                            if (!parameterManagerService.IsValueInRangeOfEditionAttribute(m_editAttrib, m_editAttribValue))
                            {
                                m_editAttribValue = m_editAttrib.AsString();
                                // Editing is set around the write so the parameter's 'editing'
                                // attribute is true while it happens. It also makes
                                // m_editAttrib_ValueChanged skip any notification raised during
                                // the write.
                                Editing = true;
                                if (bParameterSynchonized)
                                {
                                    parameterManagerService.WriteEditModeValueOfEditionAttribute(m_editAttrib, m_editAttribValue);
                                }
                                // Editing is left false after each writing branch, even if it was
                                // true on entry.
                                Editing = false;
                                // The raw and display forms are refreshed from the final edit
                                // value. If the service returns null for the raw value, the
                                // previous display form is kept.
                                m_RawValue = parameterManagerService.GetRawValueFromEditModeValue(m_editAttrib, m_editAttribValue);
                                if (m_RawValue != null)
                                {
                                    m_displayAttribValue = parameterManagerService.GetDisplayModeValueFromRawValue(m_editAttrib, m_displayAttribValue, m_RawValue);
                                }
                            }
                        }
                        else
                        {
                            Editing = true;
                            if (bParameterSynchonized)
                            {
                                parameterManagerService.WriteEditModeValueOfEditionAttribute(m_editAttrib, edition_new);
                            }
                            Editing = false;
                            m_RawValue = parameterManagerService.GetRawValueFromEditModeValue(m_editAttrib, m_editAttribValue);
                            if (m_RawValue != null)
                            {
                                m_displayAttribValue = parameterManagerService.GetDisplayModeValueFromRawValue(m_editAttrib, m_displayAttribValue, m_RawValue);
                            }
                        }
                        // Reads DisplayValue, which takes the display lock while the edit lock is
                        // still held. The edit change handler uses the same order: edit, then
                        // display.
                        childControl.Text = DisplayValue;
                    }
                    catch (Exception )
                    {
                        // Any exception from the service restores the edit value held before the
                        // call and redisplays. The raw and display forms keep whatever was
                        // assigned before the failure.
                        m_editAttribValue = edition_old;
                        childControl.Text = DisplayValue;
                    }
                }
            }
        }

        #endregion

        private void Relasese()
        {
            childControl.Validated -= DynamicControl_Validated;
            childControl.Enter -= DynamicControl_Enter;
            childControl.KeyDown -= DynamicControl_KeyDown;
            childControl.MouseWheel -= DynamicControl_MouseWheel;
            if (m_editAttrib != null & m_displayAttrib != null)
            {
                m_editAttrib.ValueChanged -= m_editAttrib_ValueChanged;
                m_displayAttrib.ValueChanged -= m_displayAttrib_ValueChanged;
            }
        }

        /// <summary>
        /// Both mapped names must resolve to attributes. The edit attribute's data type Id is the
        /// key into widgetType, and both attributes are dereferenced below.
        /// </summary>
        private void Init()
        {
            m_editAttrib = parameter.GetAttribute(scopeAttributeMapping.EditParamAttribName);
            m_displayAttrib = parameter.GetAttribute(scopeAttributeMapping.DisplayParamAttribName);
            // Only the widget ids "TextBox" and "ComboBox" are recognised. Any other id gets a
            // text box set up exactly as in the "TextBox" case.
            switch (widgetType[m_editAttrib.DataType.Id].WidgetCtrlId)
            {
                case "TextBox":
                    {
                        childControl = new TextBox();
                        childControl.KeyDown += DynamicControl_KeyDown;
                        childControl.MouseWheel += DynamicControl_MouseWheel;
                        childControl.Validated += DynamicControl_Validated; ;
                        childControl.Width = 80;
                        ((TextBox)childControl).AutoSize = true;
                    }
                    break;
                case "ComboBox":
                    {
                        // This resolves to the ComboBox of this namespace, whose
                        // OnDataSourceChanged sizes the box to the longest string in the
                        // possible-values array assigned below. DropDownList allows no free
                        // typing, and committing a selection validates just as leaving the field
                        // does.
                        childControl = new ComboBox();
                        childControl.Width = 80;
                        ((ComboBox)childControl).DataSource = (object[])parameterManagerService.GetPossibleValuesOfEditionAttribute(m_editAttrib);
                        ((ComboBox)childControl).DropDownStyle = ComboBoxStyle.DropDownList;
                        ((ComboBox)childControl).AutoSize = true;
                        ((ComboBox)childControl).SelectionChangeCommitted += DynamicControl_Validated;
                    }
                    break;
                default:
                    {
                        childControl = new TextBox();
                        childControl.KeyDown += DynamicControl_KeyDown;
                        childControl.MouseWheel += DynamicControl_MouseWheel;
                        childControl.Validated += DynamicControl_Validated; ;
                        childControl.Width = 80;
                        ((TextBox)childControl).AutoSize = true;
                    }
                    break;
            }

            // Creates the child before docking and wiring it. Leave is wired for every widget, so
            // losing focus also runs validation.
            childControl.CreateControl();
            childControl.Dock = DockStyle.Fill;
            childControl.Enter += DynamicControl_Enter;
            childControl.Leave += DynamicControl_Validated;
            // The initial edit and display forms are read straight from their attributes before
            // the change handlers are attached. The raw form is then derived from the edit form.
            m_editAttribValue = parameterManagerService.GetEditModeValueOfEditionAttribute(m_editAttrib);
            m_displayAttribValue = parameterManagerService.GetDisplayModeValueOfDisplayAttribute(m_displayAttrib);
            if (bParameterSynchonized)
            {
                m_editAttrib.ValueChanged += m_editAttrib_ValueChanged;
                m_displayAttrib.ValueChanged += m_displayAttrib_ValueChanged;
            }
            m_RawValue = parameterManagerService.GetRawValueFromEditModeValue(m_editAttrib, m_editAttribValue);
            string edit = parameterManagerService.GetRawValueFromDisplayModeValue(m_displayAttrib, m_displayAttribValue);
            string display = parameterManagerService.GetDisplayModeValueFromRawValue(m_editAttrib, m_displayAttribValue, m_RawValue);
            string edition = parameterManagerService.GetEditModeValueFromRawValue(m_editAttrib, m_editAttribValue, m_RawValue);
            // Starts in the display form; DynamicControl_Enter switches to the edit form when the
            // field is entered.
            childControl.Text = DisplayValue;
        }

        /// <summary>
        /// Marks editing first, which with synchronisation sets the 'editing' attribute. It then
        /// replaces the shown display form with the edit form.
        /// </summary>
        void DynamicControl_Enter(object sender, EventArgs e)
        {
            Editing = true;
            childControl.Text = EditValue;
        }

        /// <summary>
        /// Write-only. Only a real change is propagated, so assigning the same value twice does not
        /// write the 'editing' attribute again.
        /// </summary>
        public bool Editing
        {
            set
            {
                if (editing != value)
                {
                    editing = value;
                    if (bParameterSynchonized)
                    {
                        Debug.Assert(parameter.GetAttribute("editing") != null);
                        // Passes this control as the source of the change, along with the new
                        // flag.
                        parameter.GetAttribute("editing").ChangeFrom(this, editing);
                    }
                }
            }
        }

        /// <summary>
        /// Down and Up step the value once through the service. Return applies the current text,
        /// then focuses the sender's parent.
        /// </summary>
        void DynamicControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                IncrementDecrement(false);
                // The EditValue setter inside IncrementDecrement leaves editing false in its
                // writing branches. Setting the field back to true keeps the next validation
                // processing the text, without another 'editing' attribute write.
                editing = true;
            }
            else if (e.KeyCode == Keys.Up)
            {
                IncrementDecrement(true);
                editing = true;
            }
            else if (e.KeyCode == Keys.Return)
            {
                DynamicControl_Validated(sender, e);
                if ((Control)sender != null)
                {
                    ((Control)sender).Parent.Focus();
                }
            }
        }

        void DynamicControl_MouseWheel(object sender, MouseEventArgs e)
        {
            // One wheel notch is 120 units, and integer division truncates. Delta 240 gives 2 and
            // increments; Delta -120 gives -1 and decrements; a partial Delta such as 60 gives 0
            // and also decrements.
            int delta = e.Delta / 120;
            if (delta > 0)
            {
                IncrementDecrement(true);
                editing = true;
            }
            else
            {
                IncrementDecrement(false);
                editing = true;
            }
        }

        /// <summary>
        /// Steps from the current edit form and stores the result through the EditValue setter, so
        /// it is range-checked and, when synchronised, written. The edit form is then shown in the
        /// child.
        /// </summary>
        private void IncrementDecrement(bool increment)
        {
            string edition = EditValue;
            m_editAttribValue = parameterManagerService.GetEditModeIncDecrementedValue(m_editAttrib, edition, increment);
            EditValue = m_editAttribValue;
            childControl.Text = EditValue;
        }

        /// <summary>
        /// Does nothing unless editing is true, so a Leave that follows an already applied Return
        /// or combo commit is ignored.
        /// </summary>
        protected virtual void DynamicControl_Validated(object sender, EventArgs e)
        {
            if (editing)
            {
                // The child's text is read as a display-mode value and converted to raw, then to
                // the edit form, before going through the EditValue setter.
                string newRawValue = parameterManagerService.GetRawValueFromDisplayModeValue(m_displayAttrib, childControl.Text);
                string edition_new = parameterManagerService.GetEditModeValueFromRawValue(m_editAttrib, m_editAttribValue, newRawValue);
                EditValue = edition_new;
                childControl.Text = DisplayValue;
                // Fires even when the setter rejected the input and kept an earlier value.
                InvokeValueChanged(EventArgs.Empty);
                Editing = false;
            }
        }

        /// <summary>
        /// Refreshes the cached forms from the display attribute; the child's text is left as it
        /// is.
        /// </summary>
        void m_displayAttrib_ValueChanged(object sender, IAttribute attribute)
        {
            if (bParameterSynchonized)
            {
                DisplayValue = parameterManagerService.GetDisplayModeValueOfDisplayAttribute(m_displayAttrib);
            }
        }

        /// <summary>
        /// Ignored while editing, so an external change does not overwrite typed input. Otherwise,
        /// under the edit lock, an edit form that differs from the cache is adopted, and the
        /// display form and child text are refreshed from the display attribute.
        /// </summary>
        void m_editAttrib_ValueChanged(object sender, IAttribute attribute)
        {
            if (bParameterSynchonized & !editing)
            {
                string edition;
                lock (m_editAttribSyncObject)
                {
                    edition = parameterManagerService.GetEditModeValueOfEditionAttribute(m_editAttrib);
                    if (m_editAttribValue != edition)
                    {
                        m_editAttribValue = edition;
                        DisplayValue = parameterManagerService.GetDisplayModeValueOfDisplayAttribute(m_displayAttrib);
                        ChildControl.Text = DisplayValue;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The same control with synchronisation always on, so it writes to and listens to the
    /// parameter's attributes.
    /// </summary>
    public class DynamicControl : DynamicTextControl
    {
        public DynamicControl(IParameter parameter, DeviceScopeAttributeMapping scopeAttributeMapping, EditionWidgetDictionary widgetType, ScopeParameterManagerService parameterManagerService)
            :base(parameter,scopeAttributeMapping,widgetType,parameterManagerService,true)
        {
        }
    }
}
