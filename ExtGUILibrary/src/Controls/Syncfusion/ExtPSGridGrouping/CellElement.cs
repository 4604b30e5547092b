/*
 * Keeps one grid cell in step with the parameter attributes its column names: a display attribute,
 * an edit attribute, a dependent attribute, read-only sources, a style element and a hide-row
 * element. The constructor resolves these from the parameter, caches their string values and
 * subscribes to their ValueChanged events. It also subscribes to the column's ReadOnlyChanged
 * event. Later changes refresh the caches and raise EditValueChanged or HideRowChanged for the
 * grid. Cell state is a set of flags (valid, read-only, selected, edited), each changed through
 * Before/After transition events. Values are converted by a lazily fetched internal service,
 * falling back to the attribute's own methods, and Release must run to drop the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Services;
using ParametersManager.Valorizations.Parameters;
using ExtGUILibrary.Common;

using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;
using System.Globalization;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    internal sealed class CellElement : CustomCellModels.ICellConversion
    {
        /// <summary>
        /// First argument of every ExecuteInternalService call, selecting the parameters-manager
        /// service; the second is the PMServicesType operation.
        /// </summary>
        public const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";

        #region Events

        /// <summary>
        /// Raised before a state flag flips. Handlers may set Cancel, which is honoured for
        /// selection and edit transitions and ignored for read-only transitions.
        /// </summary>
        public event EventHandler<StateTransitionEventArgs> BeforeStateTransition;
        public event EventHandler<StateTransitionEventArgs> AfterStateTransition;
        /// <summary>
        /// Carries row id, column id and the current edit value, or the style element value when
        /// the cell sorts by style.
        /// </summary>
        public event EventHandler<CellValueChangedEventArgs> EditValueChanged;
        /// <summary>
        /// Raised on every hide-row element change with the recomputed HideRow, whether or not the
        /// result differs from before.
        /// </summary>
        public event EventHandler<HideRowChangedEventArgs> HideRowChanged;
        #endregion

        #region Variables

        //used in indexation of the dictionary
        private string m_rowId;
        private string m_colId;
        private IExtendedAttribute m_displayAttrib;
        /// <summary>
        /// Cached display string; handlers compare a freshly computed value against it so unchanged
        /// values raise no notification.
        /// </summary>
        private string m_displayAttribValue;
        /// <summary>
        /// Guards reads and writes of m_displayAttribValue; the edit and style values have their
        /// own lock objects so the three caches do not block one another.
        /// </summary>
        private object m_displayAttribSyncObject = new object();
        private string m_displayWidgetId;
        private IExtendedAttribute m_editAttrib = null;
        /// <summary>
        /// Cached edit string, also written optimistically by the EditValue setter and restored if
        /// the write fails.
        /// </summary>
        private string m_editAttribValue;
        private object m_editAttribSyncObject = new object();
        private string m_editWidgetId;
        /// <summary>
        /// Only its ValueChanged event is used: when it fires, the edit and display values are
        /// recomputed.
        /// </summary>
        private IExtendedAttribute m_dependentAttrib = null;
        /// <summary>
        /// Read-only property taken from the edit attribute; when its value parses to true, the
        /// cell is forced read-only.
        /// </summary>
        private IAttribute m_readOnlyProperty = null;
        /// <summary>
        /// Read-only attribute taken from the parameter; when its value parses to true, the cell is
        /// forced read-only.
        /// </summary>
        private IAttribute m_readOnlyAttribute = null;
        /// <summary>
        /// Either a property of the edit attribute or an attribute of the parameter, depending on
        /// the column's StyleElementType; its string value selects the style.
        /// </summary>
        private IAttribute m_styleElement = null;
        private string m_styleElementValue;
        private object m_styleElementSyncObject = new object();
        private StyleDefinitionSetting.eStyleType m_styleType;
        /// <summary>
        /// Shared from the column setting. Its keys are style element values, and the empty-string
        /// key is the fallback style.
        /// </summary>
        private Dictionary<string,StyleDefinitionSetting> m_ElementValueStyleDict = null;
        private IAttribute m_hideRowElement = null;
        /// <summary>
        /// The value the hide-row element must equal for the row to be hidden; stays empty when the
        /// cell has no edit attribute.
        /// </summary>
        private string m_hideRowElementValue = string.Empty;

        private CellDataType m_type = null;
        /// <summary>
        /// Bit flags; single flags are flipped with XOR, so each transition method first checks
        /// that the flag really needs to change.
        /// </summary>
        private CellStates m_state = CellStates.None;
        private ColumnSetting.eColumnDisplayType m_columnDisplayType;
        /// <summary>
        /// Resolved on first use through m_GetExecuteInternalService and kept once non-null.
        /// </summary>
        private ServicesManagerExecuteInternalService m_ExecuteInternalService = null;
        private GetServicesManagerExecuteInternalService m_GetExecuteInternalService = null;

        /// <summary>
        /// Re-entrancy flag for WriteEditModeValueOfEditionAttribute; a nested call made while a
        /// write is running returns false without writing.
        /// </summary>
        private bool m_isInWriteEditModeValueOfEditionAttribute = false;

        private ColumnSetting m_columnSetting = null;
        /// <summary>
        /// When true, and the column allows sorting and the cell is read-only, EditValue and
        /// notifications report the style element value instead of the edit value.
        /// </summary>
        private bool m_bSortByStylePropertyValue = false;

        #endregion

        #region Constructors/Destructor

        /// <summary>
        /// Order matters: the edit attribute must be resolved before the style and hide-row
        /// elements taken from it, the style element value before Style is read for the style type,
        /// and all fields before the handlers are attached at the end.
        /// </summary>
        public CellElement(string rowId, string colId, IParameter param, ColumnSetting colSetting,
                       string displayWidgetId, string editWidgetId, GetServicesManagerExecuteInternalService getServicesManagerExecuteInternalService)
        {
            m_rowId = rowId;
            m_colId = colId;
            m_columnSetting = colSetting;
            m_columnDisplayType = colSetting.ColumnDisplayType;
            m_GetExecuteInternalService = getServicesManagerExecuteInternalService;
            IsCancelEditInvoked = false;

            // Display
            m_displayAttrib = param.GetAttribute(colSetting.DisplayParamAttribName);
            m_displayWidgetId = displayWidgetId;

            // Edit
            m_editAttrib = param.GetAttribute(colSetting.EditParamAttribName);
            m_editWidgetId = editWidgetId;
            
            //Dependent Attribut
            m_dependentAttrib = param.GetAttribute(colSetting.DependentParamAttribName);

            // Style indexes this dictionary whenever the style element has a value.
            m_ElementValueStyleDict = colSetting.ElementValueStyleDictionary;

            // A cell with neither a display nor an edit attribute stays without CSValid, so it can
            // never enter edit mode.
            if (m_displayAttrib != null || m_editAttrib != null)
                m_state = CellStates.CSValid;
            if (colSetting.IsReadOnly)
                m_state |= CellStates.CSReadOnly;

            //ReadOnly attribute
            m_readOnlyAttribute = param.GetAttribute(colSetting.ReadOnlyAttributeName);
            // If the read-only attribute is absent, the configured name itself is parsed; a name
            // such as "true" or "1" makes the cell read-only.
            UpdateReadOnlyState(m_readOnlyAttribute, colSetting.ReadOnlyAttributeName);
            
            if (m_editAttrib != null)
            {
                // Data type is derived only from the edit attribute; cells without one keep a null
                // Type.
                m_type = new CellDataType(m_editAttrib);
                
                //ReadOnly Property
                m_readOnlyProperty = m_editAttrib.GetProperty(colSetting.ReadOnlyPropertyName);
                // Can only add the read-only flag; a property reading false does not undo a
                // read-only column.
                UpdateReadOnlyState(m_readOnlyProperty, colSetting.ReadOnlyPropertyName);
                
                //Style Attribute
                if (colSetting.StyleElementType == eElementType.Property)
                {
                    m_styleElement = m_editAttrib.GetProperty(colSetting.StyleElementName);
                }
                else if (colSetting.StyleElementType == eElementType.Attribute)
                {
                    m_styleElement = param.GetAttribute(colSetting.StyleElementName);
                }

                if (m_styleElement != null)
                    m_styleElementValue = m_styleElement.AsString();

                //Hide Row 
                if (colSetting.HideRowElementType == eElementType.Property)
                {
                    m_hideRowElement = m_editAttrib.GetProperty(colSetting.HideRowElementName);
                }
                else if (colSetting.HideRowElementType == eElementType.Attribute)
                {
                    m_hideRowElement = param.GetAttribute(colSetting.HideRowElementName);
                }
                // Copied only here, so a cell without an edit attribute keeps an empty match value
                // and a null hide-row element, and HideRow stays false.
                m_hideRowElementValue = colSetting.HideRowElementValue;

                // Initial edit string; the change handlers later compare against this value.
                m_editAttribValue = GetEditModeValueOfEditionAttribute();

            }
            // The display attribute takes priority; without one, the display string is derived
            // from the edit attribute. Without either, it stays null.
            if (m_displayAttrib != null)
                m_displayAttribValue = GetDisplayModeValueOfDisplayAttribute();
            else if (m_editAttrib != null)
                m_displayAttribValue = GetDisplayModeValueOfEditionAttribute();

 
            m_styleType = colSetting.StyleType;
            // For Bitmap_OR_Text columns the style type follows the style matched by the current
            // element value, falling back to text when none matches.
            if (colSetting.ColumnDisplayType == ColumnSetting.eColumnDisplayType.Bitmap_OR_Text)
            {
                // Adapt the Style to the datatype of the DataCell
                StyleDefinitionSetting currentStyle = Style;
                if (currentStyle != null)
                {
                    m_styleType = currentStyle.Type;
                }
                else
                    m_styleType = StyleDefinitionSetting.eStyleType.TextStyle;
            }

            // Sorting by style value applies only to Bitmap_XOR_Text columns whose bitmap style is
            // driven by a property of the edit attribute.
            if (m_styleElement != null && colSetting.ColumnDisplayType == ColumnSetting.eColumnDisplayType.Bitmap_XOR_Text &&
                colSetting.StyleType == StyleDefinitionSetting.eStyleType.BmpStyle && colSetting.StyleElementType == eElementType.Property)
            {
                m_bSortByStylePropertyValue = true;
            }
            
            // Subscriptions are made last so no handler runs against a half-built cell.
            AddEventHandlers();

        }
        /// <summary>
        /// Cannot be called from outside the class; cells are built through the public constructor.
        /// </summary>
        private CellElement()
        {
        }

        /// <summary>
        /// Unsubscribes from every source. Each removal builds a new delegate that compares equal
        /// to the subscribed one (same target and method), so the removal matches; removing an
        /// absent handler does nothing, so repeated calls are harmless.
        /// </summary>
        public void Release()
        {
            RemoveEventHandlers();
        }

        /// <summary>
        /// The finalizer also calls Release, so an unreleased cell drops its subscriptions when it
        /// is collected.
        /// </summary>
        ~CellElement()
        {
            Release();
        }
        #endregion

        #region Methods

        #region Check widget validity
        /// <summary>
        /// Recomputes the display string under its lock and notifies only when the string actually
        /// changed.
        /// </summary>
        private void m_displayAttrib_ValueChanged(object sender, IAttribute attribute)
        {
            string newDisplayAttribValue = string.Empty;
            lock (m_displayAttribSyncObject)
            {
                newDisplayAttribValue = GetDisplayModeValueOfDisplayAttribute();
            }
            if (m_displayAttribValue != newDisplayAttribValue)
            {
                m_displayAttribValue = newDisplayAttribValue;
                NotifyEditValueChanged();
            }
        }

        /// <summary>
        /// Without a display attribute, the display string derives from the edit attribute, so it
        /// is refreshed here too. Both checks feed one flag so at most one EditValueChanged is
        /// raised.
        /// </summary>
        private void m_editAttrib_ValueChanged(object sender, IAttribute attribute)
        {
            string newEditAttribValue = string.Empty;
            bool newValueOccurred = false;
            lock (m_editAttribSyncObject)
            {
                newEditAttribValue = GetEditModeValueOfEditionAttribute();
            }
            if (m_editAttribValue != newEditAttribValue)
            {
                m_editAttribValue = newEditAttribValue;
                newValueOccurred = true;
            }

            if (m_displayAttrib == null)
            {
                string newDisplayAttribValue = string.Empty;
                lock (m_displayAttribSyncObject)
                {
                    newDisplayAttribValue = GetDisplayModeValueOfEditionAttribute();
                }
                if (m_displayAttribValue != newDisplayAttribValue)
                {
                    m_displayAttribValue = newDisplayAttribValue;
                    newValueOccurred = true;
                }
            }

            if (newValueOccurred)
            {
                NotifyEditValueChanged();
            }
        }

        /// <summary>
        /// The dependent attribute has no cached value of its own; its change only forces the edit
        /// and display strings to be recomputed and compared.
        /// </summary>
        private void m_dependentAttrib_ValueChanged(object sender, IAttribute attribute)
        {
            if (m_editAttrib != null)
            {
                m_editAttrib_ValueChanged(sender, m_editAttrib);
            }
            
            if (m_displayAttrib != null)
                m_displayAttrib_ValueChanged(sender, m_displayAttrib);
        }

        /// <summary>
        /// The parameter argument is ignored. Both read-only sources are read again, and the
        /// current state is passed as old, with the column setting as the requested value, so a
        /// read-only column keeps the cell read-only.
        /// </summary>
        private void m_readOnlyAttrib_ValueChanged(object sender, IAttribute attribute)
        {
            lock (this)
            {
                ParseAndChangeReadOnlyState(IsReadOnly, IsColumnReadOnly);
            }
            

        }

        /// <summary>
        /// The column's new flag is the requested value; ParseAndChangeReadOnlyState can still keep
        /// the cell read-only if a read-only source reads true.
        /// </summary>
        private void m_colSetting_ReadOnlyChanged(object sender, ReadOnlyChangedEventArgs e)
        {
            lock (this)
            {
                ParseAndChangeReadOnlyState(IsReadOnly, e.IsReadOnly);
            }
        }

        /// <summary>
        /// Updates the cached style value and, for Bitmap_OR_Text, re-derives the style type. The
        /// grid is notified only when the cell is not being edited, so an open editor is not
        /// refreshed mid-edit.
        /// </summary>
        private void m_styleElement_ValueChanged(object sender, IAttribute attribute)
        {
            lock (m_styleElementSyncObject)
            {
                m_styleElementValue = attribute.AsString();
                if( m_columnDisplayType == ColumnSetting.eColumnDisplayType.Bitmap_OR_Text)
                {
                    // Adapt the Style to the datatype of the DataCell
                    StyleDefinitionSetting currentStyle = Style;
                    if (currentStyle != null)
                    {
                        m_styleType = currentStyle.Type;
                    }
                    else
                        m_styleType = StyleDefinitionSetting.eStyleType.TextStyle;
                }
            }

            if (! IsEdited)
            {
                NotifyEditValueChanged();
            }

        }

        /// <summary>
        /// Only subscribed when the cell has an edit attribute, since the hide-row element is only
        /// resolved from one.
        /// </summary>
        private void m_hideRowElement_ValueChanged(object sender, IAttribute attribute)
        {
            if (HideRowChanged != null)
            {
                HideRowChanged(this, new HideRowChangedEventArgs(m_rowId, HideRow));
            }
        }
        #endregion

        #region ToString override

        /// <summary>
        /// Bitmap-styled cells return an empty string. Text cells return the edit value while
        /// edited and the display value otherwise, which can be null for a cell without attributes.
        /// </summary>
        public override string ToString()
        {
            string retValue = string.Empty;
            // Return real attribute only if style type is text
            if (m_styleType == StyleDefinitionSetting.eStyleType.TextStyle)
            {
                if (IsEdited)
                    retValue = EditValue;
                else
                    retValue = DisplayValue;
            }
            return retValue;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Null when the cell has neither a display nor an edit attribute.
        /// </summary>
        public string DisplayValue
        {
            get
            {
                string retVal = null;
                if (m_displayAttrib != null || m_editAttrib != null)
                {
                    lock (m_displayAttribSyncObject)
                    {
                        retVal = m_displayAttribValue;
                    }
                }
                return retVal;
            }
        }

        public string EditValue
        {
            get
            {
                string retVal = null;
                // Same condition as in NotifyEditValueChanged, so the value read here matches the
                // value sent to the grid.
                if (m_bSortByStylePropertyValue && m_columnSetting.AllowSort && IsReadOnly && m_styleElement != null)
                {
                    lock (m_styleElementSyncObject)
                    {
                        retVal = m_styleElementValue;
                    }
                }
                else if (m_editAttrib != null)
                {
                    lock (m_editAttribSyncObject)
                    {
                        retVal = m_editAttribValue;
                    }
                }
                return retVal;
            }

            // Stores the new value first, then writes it through to the attribute; a false result,
            // including one from the re-entrancy guard or a failing service, restores the previous
            // cached string.
            set
            {
                string oldValue;
                
                lock (m_editAttribSyncObject)
                {
                    oldValue = m_editAttribValue;
                    m_editAttribValue = value;
                }
                // m_editAttrib is not checked for null here. Cells built without an edit attribute
                // rely on the edit state never being entered, which SetEditedStateInternal refuses
                // for them.
                if (!WriteEditModeValueOfEditionAttribute(value))
                {
                    lock (m_editAttribSyncObject)
                    {
                        m_editAttribValue = oldValue;
                    }                    
                }
            }
        }

        public CellStates State
        {
            get
            {
                return m_state;
            }
        }

         public bool IsValid
         {
            get
            {
                return _isValid( m_state);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly( m_state);
            }
        }

        /// <summary>
        /// Reads the column's own flag, false without a column setting; the cell's effective flag
        /// is IsReadOnly.
        /// </summary>
        public bool IsColumnReadOnly
        {
            get
            {
                bool retVal = false;
                if (m_columnSetting != null)
                {
                    retVal = m_columnSetting.IsReadOnly;
                } 
                return retVal;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected( m_state);
            }
        }

        public bool IsEdited
        {
            get
            {
                return _isEdited( m_state);
            }
        }

        public string DisplayWidgetId
        {
            get
            {
                return m_displayWidgetId;
            }
        }

        public string EditWidgetId
        {
            get
            {
                return m_editWidgetId;
            }
        }

        public CellDataType Type
        {
            get
            {
                return m_type;
            }
        }

        /// <summary>
        /// Example: with value "Alarm" and a dictionary holding only "" and "Ok", the "" style is
        /// returned; without a "" key the result is null. It is also null when there is no style
        /// element or its cached value is null.
        /// </summary>
        public StyleDefinitionSetting Style
        {
            get
            {
                StyleDefinitionSetting retVal = null ;
                string styleElementValue = null;
                if (m_styleElement != null)
                {
                    lock (m_styleElementSyncObject)
                    {
                        styleElementValue = m_styleElementValue;
                    }
                }
                if(styleElementValue != null)
                {
                    // An exact key match is preferred over the empty-string fallback.
                    if (m_ElementValueStyleDict.ContainsKey(styleElementValue))
                        retVal = m_ElementValueStyleDict[styleElementValue];
                    else if (m_ElementValueStyleDict.ContainsKey(string.Empty))
                        retVal = m_ElementValueStyleDict[string.Empty];
                }
                return retVal;
            }
        }

        public string RowId
        {
            get
            {
                return m_rowId;
            }
        }

        public string ColId
        {
            get
            {
                return m_colId;
            }
        }

        public StyleDefinitionSetting.eStyleType DefaultStyleType
        {
            get
            {
                return m_styleType;
            }
        }

        public GridSetting.ColumnSetting.eColumnDisplayType ColumnDisplayType
        {
            get
            {
                return m_columnDisplayType;
            }
        }

        /// <summary>
        /// For a BooleanAttribute the configured value is parsed: "True" hides the row while Value
        /// is true, and an unparseable value such as "yes" never hides it. Other attributes compare
        /// the string form exactly and case-sensitively.
        /// </summary>
        public bool HideRow
        {
            get
            {
                bool retVal = false;
                if (m_hideRowElement != null)
                {
                    if (m_hideRowElement is BooleanAttribute)
                    {
                        bool bValue = false;
                        if (bool.TryParse(m_hideRowElementValue, out bValue))
                        {
                            retVal = ((BooleanAttribute)m_hideRowElement).Value == bValue;
                        }
                    }
                    else
                        retVal = m_hideRowElement.AsString() == m_hideRowElementValue;
                }
                return retVal;
            }
        }

        /// <summary>
        /// When true, SetEditedState runs the transition without taking the lock on this cell.
        /// </summary>
        public bool IsCancelEditInvoked
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Returns true only when entering edit mode succeeded; leaving edit mode, or a request
        /// that changes nothing, returns false.
        /// </summary>
        public bool SetEditedState(bool isEditedNew)
        {
            bool cancel = false;

            if (!IsCancelEditInvoked)
            {
                lock (this)
                {
                    cancel = SetEditedStateInternal(isEditedNew);
                }
            }
            else
            {
                cancel = SetEditedStateInternal(isEditedNew);
            }
            
            return isEditedNew && !cancel;
        }

        /// <summary>
        /// Only selecting can be cancelled; a deselection goes ahead even if a handler sets Cancel.
        /// Returns true only when the cell was asked to be selected and no handler cancelled it.
        /// </summary>
        public bool SetSelectedState(bool isSelectedNew)
        {
            bool cancel = false;
            lock(this)
            {
                bool isSelectedOld = IsSelected;

                if (isSelectedOld != isSelectedNew)
                {
                    CellStates oldState = m_state;
                    CellStates newState = m_state ^ CellStates.CSSelected;

                    if (BeforeStateTransition != null)
                    {
                        StateTransitionEventArgs transitionEventArgs = new StateTransitionEventArgs(CellStates.CSSelected, _isSelected(newState), oldState, m_editAttrib);
                        BeforeStateTransition(this, transitionEventArgs);
                        // Recomputed after the handlers because they may have changed m_state; the
                        // lock is re-entrant for the same thread.
                        oldState = m_state;
                        newState = m_state ^ CellStates.CSSelected;
                        cancel = transitionEventArgs.Cancel;
                    }

                    if (!(isSelectedNew && cancel))
                    {
                        m_state = newState;
                        if (AfterStateTransition != null)
                        {
                            AfterStateTransition(this, new StateTransitionEventArgs(CellStates.CSSelected, _isSelected(newState), newState,m_editAttrib));
                        }
                        
                    }                    
                }
            }
            return isSelectedNew && !cancel;
        }

        /// <summary>
        /// Returns the resulting flag, which may be true even when false was requested, because a
        /// read-only source reading true wins.
        /// </summary>
        public bool SetReadOnlyState(bool isReadOnlyNew)
        {
            lock (this)
            {
                ParseAndChangeReadOnlyState(IsReadOnly, isReadOnlyNew);               

                return IsReadOnly;
            }
        }

        /// <summary>
        /// Method to trigger an event for updating Grid Display
        /// </summary>
        public void NotifyEditValueChanged()
        {
            if (EditValueChanged != null)
            {
                string strEditAttribvalue;
                // Reports the style element value for cells sorting by style, matching the
                // EditValue getter.
                if (m_bSortByStylePropertyValue && m_columnSetting.AllowSort && IsReadOnly && m_styleElement != null)
                {
                    lock (m_styleElementSyncObject)
                    {
                        strEditAttribvalue = m_styleElementValue;
                    }
                }
                else
                {
                    lock (m_editAttribSyncObject)
                    {
                        strEditAttribvalue = m_editAttribValue;
                    }
                }
                // Sent even when the value is unchanged; callers are expected to check for change
                // before calling.
                EditValueChanged(this, new CellValueChangedEventArgs(m_rowId, m_colId, strEditAttribvalue));
            }
        }

        /// <summary>
        /// Rebuilds Type from the current edit attribute.
        /// </summary>
        public void UpdateDataType()
        {
            m_type = new CellDataType(m_editAttrib);
        }

        /// <summary>
        /// Recomputes the cached strings and notifies on change. The edit handler is called without
        /// a null check, unlike the display path.
        /// </summary>
        public void UpdateAttributes()
        {
            m_editAttrib_ValueChanged(this, m_editAttrib);
            
            if (m_displayAttrib != null)
                m_displayAttrib_ValueChanged(this, m_displayAttrib);
        }

        /// <summary>
        /// Collects every value of the set ranges in AllowedValues, then removes the values of
        /// forbidden set ranges; ranges that are not sets are skipped. Example: allowed {1,2,3} and
        /// forbidden {2} give "1","3". Remove drops only the first matching entry, so a value
        /// listed by two allowed sets keeps one copy.
        /// </summary>
        public StringCollection GetPossibleValuesOfEditionAttribute()
        {
            StringCollection retVal = new StringCollection();
            if (m_editAttrib != null && m_editAttrib.Range != null)
            {
                foreach (IValueRange allowedRange in m_editAttrib.Range.AllowedValues)
                {
                    ISetRange set = allowedRange as ISetRange;
                    if (set != null)
                    {
                        foreach (object val in set.Values)
                            retVal.Add(Convert.ToString(val, CultureInfo.InvariantCulture));
                    }
                }

                foreach (IValueRange forbiddenRange in m_editAttrib.Range.ForbiddenValues)
                {
                    ISetRange set = forbiddenRange as ISetRange;
                    if (set != null)
                    {
                        foreach (object val in set.Values)
                            retVal.Remove(Convert.ToString(val, CultureInfo.InvariantCulture));
                    }
                }
                // Enumerated attributes store codes; each remaining code is replaced by its
                // displayed text, keeping the order.
                if (m_editAttrib is IEnumerableAttribute)
                {
                    IEnumerableAttribute enumAttrib = m_editAttrib as IEnumerableAttribute;
                    StringCollection withCodes = retVal;
                    retVal = new StringCollection();
                    foreach (string code in withCodes)
                    {
                        retVal.Add(enumAttrib.GetDisplayedValueFromCode(code));
                    }
                }
            }            
            return retVal;
        }

        /// <summary>
        /// Starts from the attribute's displayed value; when the service exists and returns a
        /// non-empty array, its first element replaces it. A thrown exception or empty result keeps
        /// the fallback. The two methods below follow the same pattern for display mode.
        /// </summary>
        public string GetEditModeValueOfEditionAttribute()
        {
            string retVal = m_editAttrib.AsDisplayedValue();
            if (ExecuteInternalService != null)
            {
                object[] edValue = null;
                try
                {
                    edValue = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.GetEditModeValueOfAttribute, m_editAttrib });
                }
                catch
                {
                    edValue = null;
                }
                if (edValue != null)
                    if (edValue.Length > 0)
                        retVal = (string)edValue[0];
            }
            return retVal;
        }

        /// <summary>
        /// Used for the display string when the cell has no display attribute of its own.
        /// </summary>
        public string GetDisplayModeValueOfEditionAttribute()
        {
            string retVal = m_editAttrib.AsDisplayedValue();
            if (ExecuteInternalService != null)
            {
                object[] edValue = null;
                try
                {
                    edValue = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.GetDisplayModeValueOfAttribute, m_editAttrib });
                }
                catch
                {
                    edValue = null;
                }
                if (edValue != null)
                    if (edValue.Length > 0)
                        retVal = (string)edValue[0];
            }
            return retVal;
        }

        /// <summary>
        /// Reads the display attribute.
        /// </summary>
        public string GetDisplayModeValueOfDisplayAttribute()
        {
            string retVal = m_displayAttrib.AsDisplayedValue();
            if (ExecuteInternalService != null)
            {
                object[] edValue = null;
                try
                {
                    edValue = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.GetDisplayModeValueOfAttribute, m_displayAttrib });
                }
                catch
                {
                    edValue = null;
                }
                if (edValue != null)
                    if (edValue.Length > 0)
                        retVal = (string)edValue[0];
            }
            return retVal;
        }

        /// <summary>
        /// Without a service, a numeric step of plus one is applied. For example "2.5" gives "3.5".
        /// Text that does not parse, such as "2,5", returns the attribute's
        /// current displayed value.
        /// </summary>
        public string GetEditModeIncrementedValueOfEditionAttribute(string oldValue)
        {
            string retVal = m_editAttrib.AsDisplayedValue(); ;
            if (ExecuteInternalService != null)
            {
                object[] edValue = null;
                try
                {
                    // With a service, the service computes the step from oldValue; the numeric
                    // fallback below is not used.
                    edValue = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.GetEditModeIncrementedValue, m_editAttrib, oldValue });
                }
                catch
                {
                    edValue = null;
                }
                if (edValue != null)
                    if (edValue.Length > 0)
                        retVal = (string)edValue[0];
            }
            else
            {
                double retNumVal = 0;
                if (Double.TryParse(oldValue, NumberStyles.Float, CultureInfo.InvariantCulture, out retNumVal))
                {
                    // Parsing and formatting both use the invariant culture.
                    retVal = (retNumVal + 1).ToString(CultureInfo.InvariantCulture);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Mirror of the increment method: without a service, "2.5" gives "1.5" and "0" gives "-1";
        /// unparseable text returns the attribute's current displayed value.
        /// </summary>
        public string GetEditModeDecrementedValueOfEditionAttribute(string oldValue)
        {
            string retVal = m_editAttrib.AsDisplayedValue(); ;
            if (ExecuteInternalService != null)
            {
                object[] edValue = null;
                try
                {
                    edValue = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.GetEditModeDecrementedValue, m_editAttrib, oldValue });
                }
                catch
                {
                    edValue = null;
                }
                if (edValue != null)
                    if (edValue.Length > 0)
                        retVal = (string)edValue[0];
            }
            else
            {
                double retNumVal = 0;
                if (Double.TryParse(oldValue, NumberStyles.Float, CultureInfo.InvariantCulture, out retNumVal))
                {
                    retVal = (retNumVal - 1).ToString(CultureInfo.InvariantCulture) ;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Without a service, or when the call throws or returns an empty array, every value is
        /// reported out of range.
        /// </summary>
        public bool IsValueInRangeOfEditionAttribute(string value)
        {
            bool retVal = false;
            if (ExecuteInternalService != null)
            {
                object[] edValue = null;
                try
                {
                    edValue = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.IsValueInRangeOfAttribute, m_editAttrib, value });
                }
                catch
                {
                    edValue = null;
                }
                if (edValue != null)
                    if (edValue.Length > 0)
                        retVal = (bool)edValue[0];
            }
            return retVal;
        }

        /// <summary>
        /// Passes this cell to the write so the attribute change carries its origin. While a write
        /// is running, nested calls return false. Without a service, the attribute parses the
        /// displayed string itself.
        /// </summary>
        public bool WriteEditModeValueOfEditionAttribute(string newValue)
        {
            bool retVal = false;
            if (!m_isInWriteEditModeValueOfEditionAttribute)
            {
                m_isInWriteEditModeValueOfEditionAttribute = true;
                if (ExecuteInternalService != null)
                {
                    object[] edValue = null;
                    try
                    {
                        edValue = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.WriteEditModeValueToAttribute, m_editAttrib, newValue, this });
                    }
                    catch
                    {
                        edValue = null;
                    }
                    if (edValue != null)
                        if (edValue.Length > 0)
                            retVal = (bool)edValue[0];
                }
                else
                {
                    retVal = m_editAttrib.ChangeFromDisplayedString(this, newValue);
                }
                m_isInWriteEditModeValueOfEditionAttribute = false;
            }
            return retVal;
        }
        #region Private Methods

        /// <summary>
        /// The read-only, style and hide-row subscriptions are made only when an edit attribute
        /// exists, so a read-only attribute on a cell without one is never watched.
        /// RemoveEventHandlers follows the same conditions.
        /// </summary>
        private void AddEventHandlers()
        {
            if (m_editAttrib != null)
            {
                m_editAttrib.ValueChanged += new IAttributeValueChangedHandler(m_editAttrib_ValueChanged);
                if (m_readOnlyAttribute != null)
                {
                    m_readOnlyAttribute.ValueChanged += new IAttributeValueChangedHandler(m_readOnlyAttrib_ValueChanged);
                }
                if (m_readOnlyProperty != null)
                {
                    m_readOnlyProperty.ValueChanged += new IAttributeValueChangedHandler(m_readOnlyAttrib_ValueChanged);
                }
                if (m_styleElement != null)
                {
                    m_styleElement.ValueChanged += new IAttributeValueChangedHandler(m_styleElement_ValueChanged);
                }
                if (m_hideRowElement != null)
                {
                    m_hideRowElement.ValueChanged += new IAttributeValueChangedHandler(m_hideRowElement_ValueChanged);
                }
            }
            if (m_displayAttrib != null)
            {
                m_displayAttrib.ValueChanged += new IAttributeValueChangedHandler(m_displayAttrib_ValueChanged);
            }
            if (m_dependentAttrib != null)
            {
                m_dependentAttrib.ValueChanged += new IAttributeValueChangedHandler(m_dependentAttrib_ValueChanged);
            }
            if (m_columnSetting != null)
            {
                m_columnSetting.ReadOnlyChanged += m_colSetting_ReadOnlyChanged;
            }
        }

        private void RemoveEventHandlers()
        {
            if (m_editAttrib != null)
            {
                m_editAttrib.ValueChanged -= new IAttributeValueChangedHandler(m_editAttrib_ValueChanged);
                if (m_readOnlyAttribute != null)
                {
                    m_readOnlyAttribute.ValueChanged -= new IAttributeValueChangedHandler(m_readOnlyAttrib_ValueChanged);
                }
                if (m_readOnlyProperty != null)
                {
                    m_readOnlyProperty.ValueChanged -= new IAttributeValueChangedHandler(m_readOnlyAttrib_ValueChanged);
                }
                if (m_styleElement != null)
                {
                    m_styleElement.ValueChanged -= new IAttributeValueChangedHandler(m_styleElement_ValueChanged);
                }
                if (m_hideRowElement != null)
                {
                    m_hideRowElement.ValueChanged -= new IAttributeValueChangedHandler(m_hideRowElement_ValueChanged);
                }
            }
            if (m_displayAttrib != null)
            {
                m_displayAttrib.ValueChanged -= new IAttributeValueChangedHandler(m_displayAttrib_ValueChanged);
            }
            if (m_dependentAttrib != null)
            {
                m_dependentAttrib.ValueChanged -= new IAttributeValueChangedHandler(m_dependentAttrib_ValueChanged);
            }
            if (m_columnSetting != null)
            {
                m_columnSetting.ReadOnlyChanged -= m_colSetting_ReadOnlyChanged;
            }
        }

        /// <summary>
        /// Returns whether the transition was cancelled. A request equal to the current state does
        /// nothing and returns false.
        /// </summary>
        private bool SetEditedStateInternal(bool isEditedNew)
        {
            bool cancel = false;
            bool isEditedOld = IsEdited;

            if (isEditedOld != isEditedNew)
            {
                CellStates oldState = m_state;
                CellStates newState = m_state ^ CellStates.CSEdited;

                // A read-only or invalid cell, or one without an edit attribute, refuses to enter
                // edit mode without asking the Before handlers. Leaving edit mode still proceeds,
                // because of the check below.
                if (IsReadOnly || !IsValid || m_editAttrib == null)
                {
                    cancel = true;
                }
                else if (BeforeStateTransition != null)
                {
                    StateTransitionEventArgs transitionEventArgs = new StateTransitionEventArgs(CellStates.CSEdited, _isEdited(newState), oldState, m_editAttrib);
                    BeforeStateTransition(this, transitionEventArgs);
                    // Recomputed after the handlers in case they changed m_state during the
                    // callback.
                    oldState = m_state;
                    newState = m_state ^ CellStates.CSEdited;
                    cancel = transitionEventArgs.Cancel;

                }

                // Leaving edit mode always proceeds; entering happens only when nothing cancelled
                // it.
                if (!isEditedNew || !cancel)
                {
                    m_state = newState;
                    // Notify that all cells from the column should be updated (if needed).
                    if (!isEditedNew)
                    {
                        NotifyEditValueChanged();
                    }

                    if (AfterStateTransition != null)
                    {
                        AfterStateTransition(this, new StateTransitionEventArgs(CellStates.CSEdited, _isEdited(newState), newState, m_editAttrib));
                    }
                }

            }

            return cancel;
        }

        /// <summary>
        /// Read-only transitions cannot be cancelled: Before handlers are only informed, then the
        /// flag flips, the grid is notified and After handlers run.
        /// </summary>
        private void ChangeReadOnlyState(bool isReadOnlyOld, bool isReadOnlyNew)
        {
            if (isReadOnlyOld != isReadOnlyNew)
            {
                CellStates oldState = m_state;
                CellStates newState = m_state ^ CellStates.CSReadOnly;

                if (BeforeStateTransition != null)
                {
                    BeforeStateTransition(this, new StateTransitionEventArgs(CellStates.CSReadOnly, _isReadOnly(newState), oldState, m_editAttrib));
                    oldState = m_state;
                    newState = m_state ^ CellStates.CSReadOnly;
                }

                m_state = newState;
                //update grid display
                NotifyEditValueChanged();
                if (AfterStateTransition != null)
                {
                    AfterStateTransition(this, new StateTransitionEventArgs(CellStates.CSReadOnly, _isReadOnly(newState), newState, m_editAttrib));
                }
            }
        }

        /// <summary>
        /// Read-only is the OR of the requested value with every parseable source, so a source
        /// reading true keeps the cell read-only whatever is requested. If no source parses,
        /// the requested value applies alone.
        /// </summary>
        private void ParseAndChangeReadOnlyState(bool isReadOnlyOld, bool isReadOnlyNew)
        {
            if (m_readOnlyAttribute != null)
            {
                bool newvalue = false;
                if (ParseBoolFromString(m_readOnlyAttribute.AsString(), out newvalue))
                {
                    isReadOnlyNew |= newvalue;
                }
            }
            if (m_readOnlyProperty != null)
            {
                bool newvalue = false;
                if (ParseBoolFromString(m_readOnlyProperty.AsString(), out newvalue))
                {
                    isReadOnlyNew |= newvalue;
                }
            }
            // With neither a read-only attribute nor property, or when neither parses, the
            // requested value applies alone.
            ChangeReadOnlyState(isReadOnlyOld, isReadOnlyNew);
        }

        /// <summary>
        /// Accepts "true"/"false" in any letter case, then integers parsed with NumberStyles.Any
        /// and the invariant culture: "0" gives false, "2" or " 1 " gives true. Null, empty or
        /// other text gives false and returns false.
        /// </summary>
        private bool ParseBoolFromString(string strBoolean, out bool bBoolean)
        {
            bool bSuccess = false;
            bBoolean = false;

            if (!String.IsNullOrEmpty(strBoolean))
            {
                try
                {
                    bSuccess = Boolean.TryParse(strBoolean, out bBoolean);
                }
                catch (FormatException)
                {
                }

                // strBoolean is not a Boolean value. Check if it's an integer.
                if (!bSuccess)
                {
                    int actualInt = 0;
                    try
                    {
                        bSuccess = Int32.TryParse(strBoolean, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out actualInt);
                        if (bSuccess)
                        {
                            if (actualInt != 0)
                            {
                                bBoolean = true;
                            }
                            else
                            {
                                bBoolean = false;
                            }
                        }
                        else
                        {
                            bBoolean = false;
                        }
                    }
                    catch (FormatException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Flag tests used both on m_state and on a state about to be applied.
        /// </summary>
        private static bool _isValid(CellStates state)
        {
            return (state & CellStates.CSValid) == CellStates.CSValid;
        }

        private static bool _isReadOnly(CellStates state)
        {
            return (state & CellStates.CSReadOnly) == CellStates.CSReadOnly;
        }

        private static bool _isSelected(CellStates state)
        {
            return (state & CellStates.CSSelected) == CellStates.CSSelected;
        }

        private static bool _isEdited(CellStates state)
        {
            return (state & CellStates.CSEdited) == CellStates.CSEdited;
        }

        /// <summary>
        /// Only ever sets the read-only flag, never clears it. When the source is missing the
        /// configured name itself is parsed, so a name like "$IsReadOnly$" has no effect.
        /// </summary>
        private void UpdateReadOnlyState(IAttribute readOnlyAttrib, string attribName)
        {
            if (readOnlyAttrib != null)
            {
                bool newValue = false;
                if (ParseBoolFromString(readOnlyAttrib.AsString(), out newValue))
                {
                    if (newValue)
                        m_state |= CellStates.CSReadOnly;
                }
            }
            else// p.e $IsReadOnly$ 
            { 
                bool bReadOnlyFromAttr = false;
                if (ParseBoolFromString(attribName, out bReadOnlyFromAttr))
                {
                    if (bReadOnlyFromAttr)
                        m_state |= CellStates.CSReadOnly;
                }
            }
        }
        #endregion

        /// <summary>
        /// Resolved on demand; if the getter yields null, it is asked again on the next access, and
        /// a non-null result is kept for the life of the cell.
        /// </summary>
        private ServicesManagerExecuteInternalService ExecuteInternalService
        {
            get
            {
                if (m_ExecuteInternalService == null)
                {
                    if (m_GetExecuteInternalService != null)
                    {
                        m_ExecuteInternalService = m_GetExecuteInternalService();
                    }
                }
                return m_ExecuteInternalService;
            }
        }

        #endregion
    }
}
