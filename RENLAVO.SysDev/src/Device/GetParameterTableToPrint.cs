/*
 * Builds an XML description of a parameter table for printing, from a group or configuration in a
 * parameters model and a grid setting loaded from a system configuration model. DoExecute reads
 * the call arguments into shared fields (title, online flag, table setting, filters, element to
 * print), and GetXmlDataTable then writes the header parts and hands the rows to a flat or a
 * hierarchized writer, chosen by the grid mode. Both writers walk the element tree through
 * GetChildDataElements, which can also drop groups with nothing to print. Both end in
 * WriteParameters, which sorts, filters and writes one Parameter element per row. The writing
 * methods read the fields that DoExecute fills, so they only make sense after it has run; derived
 * classes can change column alignment and supply document variable ids.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using Tools;
using kernel = ArchitectureLayer.Kernel;
using RENLAVO.SysDev.Architecture;
using System.Drawing;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;
using ExtGUILibrary.Common;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor;
using System.ComponentModel;
using System.Collections.Generic;
using ParametersManager.Services;

namespace RENLAVO.SysDev.Device
{
    public abstract partial class GetParameterTableToPrint : ArchitectureLayer.Services.SynchronousService
    {
        /// <summary>
        /// Identifier handed to the base service constructor, the id this service is created under.
        /// </summary>
        private const string SERVICE_ID = "DeviceGetParameterTableToPrint";

        /// <summary>
        /// Signature of a call that runs a service by id with free arguments and returns its
        /// results; IParameterComparer uses it to ask for an attribute's display-mode text.
        /// </summary>
        public delegate object[] ServicesManagerExecuteInternalService(string serviceId, params object[] arguments);

        /// <summary>
        /// Orders column settings by ascending SortOrder, so the column with the lowest positive
        /// SortOrder becomes the first sort key in IParameterComparer.
        /// </summary>
        private class IColumnSettingComparer : Comparer<ColumnSetting>
        {

            #region IColumnSettingComparer Members

            public override int Compare(ColumnSetting x, ColumnSetting y)
            {
                // Columns with equal SortOrder have no defined relative order, because List.Sort
                // is not stable.
                return x.SortOrder.CompareTo(y.SortOrder);
            }

            #endregion
        }

        /// <summary>
        /// Sorts parameters row by row as the grid would, using the visible columns whose SortOrder
        /// is above zero as keys. Keys are tried from the lowest SortOrder up, and the first key
        /// that tells two rows apart decides. Each key can be flipped by its SortDirection, and
        /// text is compared with PSRecordComparer on the displayed or display-mode strings.
        /// </summary>
        protected class IParameterComparer : Comparer<IParameter>
        {
            /// <summary>
            /// Grid setting whose column list supplies the sort keys.
            /// </summary>
            private PSGridSetting m_tableSetting = null;
            /// <summary>
            /// Optional service call used by GetDisplayModeValueOfAttribute; null means plain
            /// displayed values are compared.
            /// </summary>
            private ServicesManagerExecuteInternalService m_executeInternalService = null;

            public IParameterComparer(PSGridSetting tableSetting,
                ServicesManagerExecuteInternalService executeInternalService)
            {
                m_tableSetting = tableSetting;
                m_executeInternalService = executeInternalService;
            }

            #region IParameterComparer Members

            public override int Compare(IParameter x, IParameter y)
            {
                int nSortResult = -1;
                PSRecordComparer recordComparer = new PSRecordComparer();
                // The key columns are rebuilt on each comparison from the current column settings,
                // so a change to the setting takes effect at the next Compare.
                List<ColumnSetting> sortedColumnSetting = new List<ColumnSetting>();

                // The same reference is equal before any attribute is read.
                if (x == y)
                {
                    nSortResult = 0;
                }
                else if (m_tableSetting != null)
                {
                    // With a setting, rows that tie on every key, or a setting with no key columns
                    // at all, compare as 0.
                    nSortResult = 0;

                    foreach (ColumnSetting columnSetting in m_tableSetting.ColumnSettings)
                    {
                        if (columnSetting.Hidden)
                        {
                            continue;
                        }

                        // Only a SortOrder above zero makes a column a sort key; zero or negative
                        // values leave it out, as do hidden columns.
                        if (columnSetting.SortOrder > 0)
                        {
                            sortedColumnSetting.Add(columnSetting);
                        }
                    }

                    // Example: columns A (SortOrder 2) and B (SortOrder 1) give the key order B,
                    // then A.
                    sortedColumnSetting.Sort(new IColumnSettingComparer());

                    foreach (ColumnSetting columnSetting in sortedColumnSetting)
                    {
                        bool bUseStyleElement = false;
                        IAttribute attribX = x.GetAttribute(columnSetting.EditParamAttribName);
                        IAttribute attribY = y.GetAttribute(columnSetting.EditParamAttribName);

                        // When a column shows a style element that is a sub-property of its edit
                        // attribute, rows are compared on that sub-property. The cast requires
                        // both attributes to be IExtendedAttribute, and the step is skipped if
                        // either one is null.
                        if (attribX != null && attribY != null &&
                            !string.IsNullOrEmpty(columnSetting.StyleElementName) &&
                            columnSetting.ColumnDisplayType == ColumnSetting.eColumnDisplayType.Bitmap_XOR_Text &&
                            columnSetting.StyleType == StyleDefinitionSetting.eStyleType.BmpStyle &&
                            columnSetting.StyleElementType == eElementType.Property)
                        {
                            IAttribute subAttribX = ((IExtendedAttribute)attribX).GetProperty(columnSetting.StyleElementName);
                            IAttribute subAttribY = ((IExtendedAttribute)attribY).GetProperty(columnSetting.StyleElementName);

                            if (subAttribX != null && subAttribY != null)
                            {
                                attribX = subAttribX;
                                attribY = subAttribY;
                            }

                            // The flag is set even when a sub-property is missing and the
                            // attributes stay unchanged, so the comparison below then uses plain
                            // displayed values rather than the display-mode service.
                            bUseStyleElement = true;
                        }

                        // sortingFactor is 1 for ascending and -1 for descending; it scales every
                        // non-zero result, the null cases included.
                        int sortingFactor = 1;

                        if (columnSetting.SortDirection == ListSortDirection.Descending)
                        {
                            sortingFactor = -sortingFactor;
                        }

                        // Both attributes missing counts as a tie and moves on to the next key.
                        // One missing ends the comparison: ascending puts the row lacking the
                        // attribute first, descending puts it last. Example: x lacks it and the
                        // column is descending, so the result is -1 * -1 = 1 and x comes after y.
                        if (attribX == null && attribY == null)
                        {
                            nSortResult = 0;
                        }
                        else if (attribX == null)
                        {
                            nSortResult = (-1 * sortingFactor);
                            break;
                        }
                        else if (attribY == null)
                        {
                            nSortResult = (1 * sortingFactor);
                            break;
                        }
                        else
                        {
                            // Displayed values are the default; for columns not using a style
                            // element they are replaced by the display-mode text, so the order
                            // follows what is printed.
                            string attribXString = attribX.AsDisplayedValue();
                            string attribYString = attribY.AsDisplayedValue();

                            if (!bUseStyleElement)
                            {
                                attribXString = GetDisplayModeValueOfAttribute(attribX);
                                attribYString = GetDisplayModeValueOfAttribute(attribY);
                            }

                            // A tie here falls through to the next key column; a difference is
                            // scaled by the direction and stops the loop.
                            nSortResult = recordComparer.Compare(attribXString, attribYString);

                            if (nSortResult != 0)
                            {
                                nSortResult = nSortResult * sortingFactor;
                                break;
                            }
                        }
                    }
                }

                return nSortResult;
            }

            /// <summary>
            /// Returns the attribute's display-mode text from the ParametersManagerServices
            /// service. It falls back to AsDisplayedValue when no service call was given, when the
            /// call throws, or when it returns null or an empty array. The first result element is
            /// taken as the text.
            /// </summary>
            public string GetDisplayModeValueOfAttribute(IAttribute attribute)
            {
                string displayModeValue = attribute.AsDisplayedValue();

                if (m_executeInternalService != null)
                {
                    object[] valuesResult = null;
                    // Any exception from the service is swallowed and treated as no result.
                    try
                    {
                        valuesResult = m_executeInternalService("ParametersManagerServices", PMServicesType.GetDisplayModeValueOfAttribute, attribute);
                    }
                    catch
                    {
                        valuesResult = null;
                    }

                    if (valuesResult != null)
                    {
                        if (valuesResult.Length >= 1)
                        {
                            displayModeValue = (string)valuesResult[0];
                        }
                    }
                }

                return displayModeValue;
            }

            #endregion
        }

        /// <summary>
        /// Document variables that can be mapped to ids in the FdtDocumentVariables section;
        /// GetXmlDataTable pairs each one with an XML attribute name and asks
        /// GetFdtDocumentVariableMapping for its id.
        /// </summary>
        protected enum eFdtDocVariable
        {
            FdtDocVar_Name = 0,
            FdtDocVar_Descriptor,
            FdtDocVar_Display,
            FdtDocVar_Unit,
            FdtDocVar_LowerRange,
            FdtDocVar_UpperRange,
            FdtDocVar_StatusFlag
        }

        /// <summary>
        /// Element names of the produced XML: ParameterTable is the root, with
        /// FdtDocumentVariables, TableHeader and then Parameter rows below it, possibly inside
        /// NestedTable elements.
        /// </summary>
        protected const string _XMLELEMENT_PARAMTABLE = "ParameterTable";
        protected const string _XMLELEMENT_FDTDOCVAR = "FdtDocumentVariables";
        protected const string _XMLELEMENT_FDTMAPPING = "FdtMapping";
        protected const string _XMLELEMENT_TABLEHEADER = "TableHeader";
        protected const string _XMLELEMENT_COLUMNHEADER = "ColumnHeader";
        protected const string _XMLELEMENT_NESTEDTABLE = "NestedTable";
        protected const string _XMLELEMENT_PARAMETER = "Parameter";
        protected const string _XMLELEMENT_ATTRIBUTE = "Attribute";

        /// <summary>
        /// Attribute names written on those elements; colId ties a row cell to the id of its
        /// ColumnHeader.
        /// </summary>
        protected const string _XMLELEMENTATTRIB_ID = "id";
        protected const string _XMLELEMENTATTRIB_LABEL = "label";
        protected const string _XMLELEMENTATTRIB_FDTID = "fdtId";
        protected const string _XMLELEMENTATTRIB_COLID = "colId";
        protected const string _XMLELEMENTATTRIB_VALUE = "value";
        protected const string _XMLELEMENTATTRIB_ALIGN = "align";
        protected const string _XMLELEMENTATTRIB_BMPPATH = "bitmapPath";
        protected const string _XMLELEMENTATTRIB_PREFIX = "prefix";
        protected const string _XMLELEMENTATTRIB_COLSPAN = "colspan";
        protected const string _XMLELEMENTATTRIB_BGCOLOR = "bgcolor";

        /// <summary>
        /// Values written as fdtId in FdtMapping elements, one for each eFdtDocVariable member.
        /// </summary>
        protected const string _XMLELEMENTATTRIB_FDTNAME = "name";
        protected const string _XMLELEMENTATTRIB_FDTDESC = "descriptor";
        protected const string _XMLELEMENTATTRIB_FDTDISP = "display";
        protected const string _XMLELEMENTATTRIB_FDTUNIT = "Unit";
        protected const string _XMLELEMENTATTRIB_FDTMIN = "LowerRange";
        protected const string _XMLELEMENTATTRIB_FDTMAX = "UpperRange";
        protected const string _XMLELEMENTATTRIB_FDTSTATUS = "statusFlag";

        /// <summary>
        /// Values for the align attribute of each cell; GetColumnAlignment here produces only left
        /// and center.
        /// </summary>
        protected const string _ALIGN_LEFT = "left";
        protected const string _ALIGN_CENTER = "center";
        protected const string _ALIGN_RIGHT = "right";

        /// <summary>
        /// Owner passed to the constructor, also handed to the base service.
        /// </summary>
        private readonly DeviceBrick m_deviceBrick;
        /// <summary>
        /// Set by DoExecute from the second argument; chooses the orange or the blue theme of the
        /// table setting.
        /// </summary>
        protected bool m_isDeviceOnLine = false;
        /// <summary>
        /// Label of the root ParameterTable element.
        /// </summary>
        protected string m_title = String.Empty;
        /// <summary>
        /// Grid setting loaded in DoExecute. Its column settings drive sorting, filtering, column
        /// headers and cell content, and its grid mode picks the flat or the hierarchized layout.
        /// </summary>
        protected PSGridSetting m_tableSetting = null;
        /// <summary>
        /// Optional map from column id to the displayed value a row must show in that column's
        /// style element; rows showing a different value are left out. Null means no such filter.
        /// </summary>
        private Dictionary<string, string> m_filterSettings = null;
        /// <summary>
        /// Group or configuration whose parameters are printed, found in DoExecute by element id.
        /// </summary>
        protected IElement m_elementToPrint = null;

        protected GetParameterTableToPrint(DeviceBrick serviceOwner)
            : base(GetParameterTableToPrint.SERVICE_ID, serviceOwner)
        {
            m_deviceBrick = serviceOwner;
        }

        /// <summary>
        /// Tells whether a column's hide element hides a row. A null element never hides. A
        /// BooleanAttribute hides when its Value equals hideRowValue parsed as a bool, and an
        /// unparsable value never hides it. Any other attribute hides when its AsString text equals
        /// hideRowValue exactly.
        /// </summary>
        private bool IsHidden( IAttribute hideRowElement, string hideRowValue)
        {
            bool hideFlag =false;

            if( hideRowElement != null)
            { 
                if (hideRowElement is BooleanAttribute)
                {
                    bool value;
                    if (bool.TryParse(hideRowValue, out value))
                        hideFlag = ((BooleanAttribute)hideRowElement).Value == value;
                }
                else
                    hideFlag = hideRowElement.AsString() == hideRowValue;
            }
            return hideFlag;
        }
        /// <summary>
        /// Writes one Parameter element for each row of paramList that no column hides, in the
        /// order given by ParameterComparer. The list is sorted in place. Each row is checked
        /// against every visible column and left out as soon as one column hides it; otherwise each
        /// visible column gives one Attribute cell.
        /// </summary>
        private void WriteParameters(XmlTextWriter xmlWriter, List<IParameter> paramList )
        {
            Comparer<IParameter> parameterComparer = ParameterComparer;

            // With no comparer, the rows keep the order in which the tree walk produced them.
            if (parameterComparer != null)
            {
                paramList.Sort(parameterComparer);
            }

            foreach (IParameter param in paramList)
            {
                bool hideRow = false;

                foreach (ColumnSetting columnSetting in m_tableSetting.ColumnSettings)
                {
                    if (columnSetting.Hidden)
                        continue;

                    IAttribute hideRowElement = null;
                    IExtendedAttribute editElement = null;
                    IExtendedAttribute displayElement = null;

                    // The casts expect IExtendedAttribute or null. A missing attribute gives null,
                    // and the checks below skip any test that needs it.
                    editElement = (IExtendedAttribute)param.GetAttribute(columnSetting.EditParamAttribName);
                    displayElement = (IExtendedAttribute)param.GetAttribute(columnSetting.DisplayParamAttribName);
                  
                    // First test: a filter entry for this column hides the row when the column's
                    // style element (a property of the edit attribute or an attribute of the
                    // parameter) has a displayed value other than the entry. Example: an entry of
                    // "Off" and a style value displayed as "On" drops the row. A row without the
                    // style element passes.
                    if (m_filterSettings != null && m_filterSettings.ContainsKey(columnSetting.Id))
                    {
                        IAttribute defaultFilter = null;

                        if (columnSetting.StyleElementType == eElementType.Property)
                        {
                            if (editElement != null)
                            {
                                defaultFilter = editElement.GetProperty(columnSetting.StyleElementName);
                            }
                        }
                        else if (columnSetting.StyleElementType == eElementType.Attribute)
                        {
                            defaultFilter = param.GetAttribute(columnSetting.StyleElementName);
                        }

                        if (defaultFilter != null &&
                            !defaultFilter.AsDisplayedValue().Equals(m_filterSettings[columnSetting.Id]))
                        {
                            hideRow = true;
                            break;
                        }
                    }
                    // Second test: a non-empty FilterValue on the column must equal the displayed
                    // value of the display attribute; rows lacking that attribute pass.
                    if (columnSetting.FilterValue != string.Empty && displayElement != null)
                    {
                        if (columnSetting.FilterValue != displayElement.AsDisplayedValue())
                        {
                            hideRow = true;
                            break;
                        }
                    }
                    // Third test: the hide element, read as a property of the edit attribute or as
                    // an attribute of the parameter, is handed to IsHidden together with the
                    // column's HideRowElementValue.
                    if (columnSetting.HideRowElementType == eElementType.Property)
                    {
                        if (editElement != null)
                        {
                            hideRowElement = editElement.GetProperty(columnSetting.HideRowElementName);
                        }
                    }
                    else if (columnSetting.HideRowElementType == eElementType.Attribute)
                    {
                        hideRowElement = param.GetAttribute(columnSetting.HideRowElementName);
                    }

                    if (IsHidden(hideRowElement, columnSetting.HideRowElementValue))
                    {
                        hideRow = true;
                        break;
                    }
                }

                if (!hideRow)
                {
                    xmlWriter.WriteStartElement(_XMLELEMENT_PARAMETER);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, param.Id);

                    foreach (ColumnSetting columnSetting in m_tableSetting.ColumnSettings)
                    {
                        if (columnSetting.Hidden)
                            continue;

                        // The cell shows the display attribute, or the edit attribute when the
                        // parameter has no display attribute.
                        IExtendedAttribute currentParamAttribute = (IExtendedAttribute)param.GetAttribute(columnSetting.DisplayParamAttribName);

                        if (currentParamAttribute == null)
                        {
                            currentParamAttribute = (IExtendedAttribute)param.GetAttribute(columnSetting.EditParamAttribName);
                        }

                        xmlWriter.WriteStartElement(_XMLELEMENT_ATTRIBUTE);
                        xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_COLID, columnSetting.Id);

                        // With neither attribute, only a cell in the first configured column
                        // carries the parameter id as its value; other cells get no value
                        // attribute.
                        if (currentParamAttribute == null)
                        {
                            if (columnSetting == m_tableSetting.ColumnSettings[0])
                            {
                                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_VALUE, param.Id);
                            }
                        }
                        else
                        {
                            StyleDefinitionSetting styleDefinitionSetting = null;
                            IAttribute styleElementAttribute = null;

                            // Both style types look up the style element the same way and take the
                            // style whose dictionary key equals the element's AsString text; with
                            // no match, or no style element, the style stays null.
                            if (columnSetting.StyleType == StyleDefinitionSetting.eStyleType.BmpStyle)
                            {
                                if (columnSetting.StyleElementType == eElementType.Property)
                                {
                                    styleElementAttribute = currentParamAttribute.GetProperty(columnSetting.StyleElementName);
                                }
                                else if (columnSetting.StyleElementType == eElementType.Attribute)
                                {
                                    styleElementAttribute = param.GetAttribute(columnSetting.StyleElementName);
                                }

                                if (styleElementAttribute != null)
                                {
                                    string styleKey = styleElementAttribute.AsString();

                                    foreach (string dictKey in columnSetting.ElementValueStyleDictionary.Keys)
                                    {
                                        if (dictKey == styleKey)
                                        {
                                            styleDefinitionSetting = columnSetting.ElementValueStyleDictionary[dictKey];
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (columnSetting.StyleType == StyleDefinitionSetting.eStyleType.TextStyle)
                            {
                                if (columnSetting.StyleElementType == eElementType.Property)
                                {
                                    styleElementAttribute = currentParamAttribute.GetProperty(columnSetting.StyleElementName);
                                }
                                else if (columnSetting.StyleElementType == eElementType.Attribute)
                                {
                                    styleElementAttribute = param.GetAttribute(columnSetting.StyleElementName);
                                }

                                if (styleElementAttribute != null)
                                {
                                    string styleKey = styleElementAttribute.AsString();

                                    foreach (string dictKey in columnSetting.ElementValueStyleDictionary.Keys)
                                    {
                                        if (dictKey == styleKey)
                                        {
                                            styleDefinitionSetting = columnSetting.ElementValueStyleDictionary[dictKey];
                                            break;
                                        }
                                    }
                                }
                            }

                            // A bitmap style that found a match writes the absolute bitmap path
                            // and the style element's text, not the value of the cell attribute.
                            if (columnSetting.StyleType == StyleDefinitionSetting.eStyleType.BmpStyle &&
                                styleDefinitionSetting != null)
                            {
                                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_BMPPATH, kernel.GetFullAbsoluteBitmapsPath(styleDefinitionSetting.BitmapPath));

                                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_VALUE, styleElementAttribute.AsString());
                            }
                            else if (columnSetting.StyleType == StyleDefinitionSetting.eStyleType.TextStyle ||
                                columnSetting.ColumnDisplayType == ColumnSetting.eColumnDisplayType.Bitmap_OR_Text)
                            {
                                // Text styles and Bitmap_OR_Text columns write text; a
                                // bitmap-styled cell whose style was not found reaches this branch
                                // only when its column is Bitmap_OR_Text.
                                string valueToDisplay = currentParamAttribute.AsDisplayedValue();

                                // When the ParametersManagerServices service is registered, its
                                // display-mode text replaces the displayed value. A thrown
                                // exception, or a null or empty result, keeps the displayed value,
                                // as in IParameterComparer.GetDisplayModeValueOfAttribute.
                                if (kernel.ServicesManager.SynchronousServiceRegistered("ParametersManagerServices"))
                                {
                                    object[] valuesResult = null;
                                    try
                                    {
                                        valuesResult = kernel.ServicesManager.ExecuteInternalService("ParametersManagerServices", PMServicesType.GetDisplayModeValueOfAttribute, currentParamAttribute);
                                    }
                                    catch
                                    {
                                        valuesResult = null;
                                    }

                                    if (valuesResult != null)
                                    {
                                        if (valuesResult.Length >= 1)
                                        {
                                            valueToDisplay = (string)valuesResult[0];
                                        }
                                    }
                                }


                                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_VALUE, valueToDisplay);

                                // Only a matched text style with a non-empty back color adds
                                // bgcolor.
                                if (styleDefinitionSetting != null &&
                                    columnSetting.StyleType == StyleDefinitionSetting.eStyleType.TextStyle &&
                                    !styleDefinitionSetting.BackColor.IsEmpty)
                                {
                                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_BGCOLOR, ColorToHtml(styleDefinitionSetting.BackColor));
                                }
                            }
                            else
                            {
                                // The remaining cases, such as a bitmap style with no matching
                                // entry in a column that is not Bitmap_OR_Text, write an empty
                                // value.
                                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_VALUE, string.Empty);
                            }
                        }

                        // Every cell gets an align attribute, including cells written without a
                        // value.
                        xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ALIGN, GetColumnAlignment(columnSetting.Id));
                        xmlWriter.WriteEndElement();
                    }

                    xmlWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Formats the RGB channels as #RRGGBB and drops alpha; example: R 10, G 200, B 255 gives
        /// #0AC8FF.
        /// </summary>
        private string ColorToHtml(Color color)
        {
            return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        /// <summary>
        /// Returns the label of a group or configuration, with its children to print. A group is
        /// labelled with its displayed GroupName attribute, or with its Id when it has none, and
        /// returns its own parameters. With HideNodeWithNoChild set, a subgroup is left out when
        /// its HideGroupStatus attribute reads true or when HideNodeWithNoChild finds nothing to
        /// print in it. Any other element gives its Id, an empty child list and null parameters.
        /// </summary>
        private string GetChildDataElements(IElement dataSet,
            out IList<IElement> subDataSets,
            out IList<IParameter> subParams)
        {
            string setLabel = dataSet.Id;
            subDataSets = new List<IElement>();
            subParams = null;

            if (dataSet is IGroup)
            {
                IExtendedAttribute groupNameAttr = ((IGroup)dataSet).GetAttribute("GroupName");
                IList<IGroup> childSubGroups = ((IGroup)dataSet).GetSubgroups();
                IList<IParameter> childParameters = ((IGroup)dataSet).GetParameters();

                if (m_tableSetting.HideNodeWithNoChild)
                {
                    foreach (IGroup subGroup in childSubGroups)
                    {
                        bool subGroupHiden = false;

                        IAttribute hideGroupStatus = subGroup.GetAttribute("HideGroupStatus");
                        if (hideGroupStatus != null)
                        {
                            subGroupHiden = hideGroupStatus.AsBoolean();
                        }

                        if (!subGroupHiden)
                        {
                            bool subGroupParamHiden = HideNodeWithNoChild(subGroup);

                            if (!subGroupParamHiden)
                            {
                                subDataSets.Add(subGroup);
                            }
                        }
                    }

                    subParams = childParameters;

                    if (groupNameAttr != null)
                    {
                        setLabel = groupNameAttr.AsDisplayedValue();
                    }
                }
                else
                {
                    foreach (IElement subGroup in childSubGroups)
                    {
                        subDataSets.Add(subGroup);
                    }

                    subParams = childParameters;

                    if (groupNameAttr != null)
                    {
                        setLabel = groupNameAttr.AsDisplayedValue();
                    }
                }
            }
            else if (dataSet is IConfiguration)
            {
                IList<IConfiguration> childSubConfigs = ((IConfiguration)dataSet).GetSubConfigurations();
                IList<IParameter> childParameters = ((IGroup)dataSet).GetParameters();

                // A configuration returns its subconfigurations and parameters unless hiding is on
                // and it has neither.
                if ((!m_tableSetting.HideNodeWithNoChild) || (childSubConfigs.Count != 0) || (childParameters.Count != 0))
                {
                    foreach (IElement subConfig in childSubConfigs)
                    {
                        subDataSets.Add(subConfig);
                    }

                    subParams = childParameters;
                }
                else
                {
                    // A null label tells WriteHierarchizedParameterTable not to open a NestedTable
                    // for this node; the parameters stay null.
                    setLabel = null;
                }
            }

            return setLabel;
        }

        /// <summary>
        /// Returns true when a group has nothing to print: no counted parameter of its own and no
        /// subgroup that would itself be kept. Subgroups are checked recursively, as deep as the
        /// group tree goes. Example: when a column names a hide element, a group whose three
        /// parameters all have flags reading true and whose one subgroup is empty returns true; a
        /// single parameter with a flag reading false makes it return false.
        /// </summary>
        private bool HideNodeWithNoChild(IGroup group)
        {
            IList<IGroup> subGroups = group.GetSubgroups();
            IList<IParameter> parameters = group.GetParameters();
            bool hasParameters = (parameters.Count > 0);
            bool hasGroups = (subGroups.Count > 0);

            if (hasParameters)
            {
                // hasParameters stays true only if GetParameterHiddenStatus reports a parameter to
                // print.
                hasParameters &= GetParameterHiddenStatus(parameters);
            }

            // A group with no subgroups and no counted parameters is dropped without further
            // checks.
            if (!hasGroups && !hasParameters)
            {
                return true;
            }

            // Stays true only while every subgroup is itself dropped; one kept subgroup keeps this
            // group.
            bool noSubGroupParameters = true;

            foreach (IGroup subGroup in subGroups)
            {
                bool subGroupParamHiden = HideNodeWithNoChild(subGroup);
                noSubGroupParameters &= subGroupParamHiden;
            }

            if (noSubGroupParameters && !hasParameters)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Returns true when the hide element leaves something in the list to print. The hide
        /// element comes from the first column setting with a non-empty HideRowElementName, hidden
        /// columns included, and the result is true when no column names one. A Property hide
        /// element is read from the parameter's attribute named by that column's
        /// EditParamAttribName; if that name is empty, no element is read and the result is false.
        /// Parameters without the element don't count.
        /// </summary>
        private bool GetParameterHiddenStatus(IList<IParameter> parameters)
        {
            string hideAttribute = String.Empty;
            string hideAttributeSub = String.Empty;
            bool hideInPrint = false;
            eElementType hideElementType = eElementType.Property;
            IAttribute hideInPrintDataAttribute = null;

            foreach (ColumnSetting columnSetting in m_tableSetting.ColumnSettings)
            {
                hideAttribute = columnSetting.HideRowElementName;
                if (!String.IsNullOrEmpty(hideAttribute))
                {
                    hideElementType = columnSetting.HideRowElementType;
                    if (hideElementType == eElementType.Property)
                    {
                        hideAttributeSub = columnSetting.EditParamAttribName;
                    }
                    break;
                }
            }
                         
            if (String.IsNullOrEmpty(hideAttribute))
                return true;

            foreach (IParameter subParam in parameters)
            {
                if (hideElementType == eElementType.Attribute && !String.IsNullOrEmpty(hideAttribute))
                {
                    hideInPrintDataAttribute = subParam.GetAttribute(hideAttribute);
                }
                else if (hideElementType == eElementType.Property && !String.IsNullOrEmpty(hideAttribute) && !String.IsNullOrEmpty(hideAttributeSub))
                {
                    // A parameter that lacks the edit attribute that the column names has no
                    // hide attribute.
                    IExtendedAttribute hideEditAttribute = (IExtendedAttribute)subParam.GetAttribute(hideAttributeSub);
                    hideInPrintDataAttribute = (hideEditAttribute != null) ? hideEditAttribute.GetProperty(hideAttribute) : null;
                }

                if (hideInPrintDataAttribute != null)
                {
                    // A hide element that reads false through AsBoolean turns the result true and
                    // stops the search.
                    hideInPrint |= !hideInPrintDataAttribute.AsBoolean();
                    if (hideInPrint)
                        break;
                }
            }

            return hideInPrint;
        }

        /// <summary>
        /// Collects every parameter below dataSet, depth first: a node's own parameters come before
        /// those of its children, in child order. Example: group A with parameter a1 and subgroup B
        /// with parameter b1 gives a1, b1. Children that GetChildDataElements leaves out, and their
        /// parameters, are not included.
        /// </summary>
        private IList<IParameter> GetParametersList(IElement dataSet)
        {
            List<IParameter> parametersList = new List<IParameter>();
            IList<IElement> childGroups = null;
            IList<IParameter> childParameters = null;

            GetChildDataElements(dataSet, out childGroups, out childParameters);

            if (childParameters != null)
            {
                parametersList.AddRange(childParameters);
            }

            if (childGroups != null)
            {
                foreach (IElement subGroup in childGroups)
                {
                    parametersList.AddRange(GetParametersList(subGroup));
                }
            }

            return parametersList;
        }

        /// <summary>
        /// Writes every parameter of the tree as one list, so ParameterComparer sorts across all
        /// groups and no group rows are written.
        /// </summary>
        private void WriteFlatParameterTable(XmlTextWriter xmlWriter, IElement dataSet)
        {
            List<IParameter> parametersList = new List<IParameter>();
            parametersList.AddRange(GetParametersList(dataSet));
            WriteParameters(xmlWriter, parametersList);
        }

        /// <summary>
        /// Entry point for the tree layout: the root is written at level -1 without a NestedTable
        /// of its own, so its direct children are at level 0.
        /// </summary>
        private void WriteHierarchizedParameterTable(XmlTextWriter xmlWriter, IElement dataSet)
        {
            WriteHierarchizedParameterTable(xmlWriter, dataSet,false,-1);
        }

        /// <summary>
        /// Writes a node's own parameter rows and then its children, recursively. A nested node
        /// with a label is wrapped in a NestedTable element that spans all visible columns and
        /// holds its rows and descendants; a nested node without a label writes its content
        /// directly in the parent. Sorting happens per node, so rows are ordered only within their
        /// own group.
        /// </summary>
        private void WriteHierarchizedParameterTable(XmlTextWriter xmlWriter, IElement dataSet, bool bNested, int level)
        {
            string setLabel = String.Empty;
            IList<IElement> childGroups = null;
            IList<IParameter> childParameters = null;

            setLabel = GetChildDataElements(dataSet, out childGroups, out childParameters);

            if (bNested && (!String.IsNullOrEmpty(setLabel)))
            {
                // The indent grows by six non-breaking spaces per level before the marker, with
                // two after it; level 0 gives ">" plus two spaces, level 2 puts twelve spaces
                // before it.
                string prefix = (new String('\u00A0', (int)(level * 6)) + ">" + new String('\u00A0', 2));
                // ToArgb formatted as X8 gives AARRGGBB; dropping the first two characters leaves
                // #RRGGBB.
                string groupBarMainColor = "#" + m_tableSetting.GroupBarMainColor.ToArgb().ToString("X8").Substring(2);

                xmlWriter.WriteStartElement(_XMLELEMENT_NESTEDTABLE);
                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, dataSet.Id);
                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_PREFIX, prefix);
                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, setLabel);
                // Invariant culture keeps the count in plain digits whatever the current culture.
                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_COLSPAN, m_tableSetting.GetVisibleColumnCount().ToString(global::System.Globalization.CultureInfo.InvariantCulture));
                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_BGCOLOR, groupBarMainColor);
            }

            // The copy keeps the list returned by the group out of the in-place sort in
            // WriteParameters.
            if (childParameters != null)
            {
                List<IParameter> parametersList = new List<IParameter>();
                parametersList.AddRange(childParameters);
                WriteParameters(xmlWriter, parametersList);
            }

            if (childGroups != null)
            {
                foreach (IGroup subGroup in childGroups)
                {
                    WriteHierarchizedParameterTable(xmlWriter, subGroup, true, level + 1);
                }
            }

            // Closes the NestedTable under the same condition that opened it, so the elements stay
            // balanced.
            if (bNested && (!String.IsNullOrEmpty(setLabel)))
            {
                xmlWriter.WriteEndElement(); // NestedTable
            }
        }

        /// <summary>
        /// Builds the placeholder returned when the arguments are too few or the element or setting
        /// is missing: a ParameterTable with id and label Empty, empty FdtDocumentVariables and
        /// TableHeader sections, and no rows.
        /// </summary>
        private string GetXmlEmptyDataTable()
        {
            StringBuilder docBuilder = new StringBuilder();
            StringWriter stringWriter = new StringWriter(docBuilder);
            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);

            xmlWriter.WriteStartElement(_XMLELEMENT_PARAMTABLE);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, "Empty");
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, "Empty");

            xmlWriter.WriteStartElement(_XMLELEMENT_FDTDOCVAR);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement(_XMLELEMENT_TABLEHEADER);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement(); //ParameterTable

            return docBuilder.ToString();
        }

        /// <summary>
        /// Bitmap-styled columns are centered; every other column, and an id with no column
        /// setting, is left-aligned.
        /// </summary>
        protected virtual string GetColumnAlignment(string columnId)
        {
            string columnAlignement = _ALIGN_LEFT;
            ColumnSetting columnSetting = m_tableSetting.GetColumnSetting(columnId);

            if ((columnSetting != null) && (columnSetting.StyleType == StyleDefinitionSetting.eStyleType.BmpStyle))
            {
                columnAlignement = _ALIGN_CENTER;
            }

            return columnAlignement;
        }

        /// <summary>
        /// Returns the id to map a document variable to; null or empty leaves that variable out of
        /// FdtDocumentVariables, so with this default the section stays empty.
        /// </summary>
        protected virtual string GetFdtDocumentVariableMapping(eFdtDocVariable fdtDocVariable)
        {
            return null;
        }

        /// <summary>
        /// Writes the full table for m_elementToPrint and m_tableSetting, which DoExecute sets
        /// first. The header lists each visible column once, in setting order, and the row cells
        /// follow the same order. A grid mode other than Flat or Hierarchized yields headers
        /// without rows.
        /// </summary>
        protected virtual string GetXmlDataTable()
        {
            StringBuilder docBuilder = new StringBuilder();
            StringWriter stringWriter = new StringWriter(docBuilder);
            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
            // Pairs each document variable with the name written as fdtId; a variable is written
            // only when the mapping method returns an id for it.
            Dictionary<eFdtDocVariable, string> fdtDocVarMapping = new Dictionary<eFdtDocVariable, string>()
            {
                {eFdtDocVariable.FdtDocVar_Name,_XMLELEMENTATTRIB_FDTNAME},
                {eFdtDocVariable.FdtDocVar_Descriptor,_XMLELEMENTATTRIB_FDTDESC},
                {eFdtDocVariable.FdtDocVar_Display,_XMLELEMENTATTRIB_FDTDISP},
                {eFdtDocVariable.FdtDocVar_Unit,_XMLELEMENTATTRIB_FDTUNIT},
                {eFdtDocVariable.FdtDocVar_LowerRange,_XMLELEMENTATTRIB_FDTMIN},
                {eFdtDocVariable.FdtDocVar_UpperRange,_XMLELEMENTATTRIB_FDTMAX},
                {eFdtDocVariable.FdtDocVar_StatusFlag,_XMLELEMENTATTRIB_FDTSTATUS},
            };

            xmlWriter.WriteStartElement(_XMLELEMENT_PARAMTABLE);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, m_elementToPrint.Id);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, m_title);

            xmlWriter.WriteStartElement(_XMLELEMENT_FDTDOCVAR);
            foreach (eFdtDocVariable fdtDocVar in fdtDocVarMapping.Keys)
            {
                string fdtDocValue = GetFdtDocumentVariableMapping(fdtDocVar);

                if (!String.IsNullOrEmpty(fdtDocValue))
                {
                    xmlWriter.WriteStartElement(_XMLELEMENT_FDTMAPPING);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_FDTID,
                        fdtDocVarMapping[fdtDocVar]);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, fdtDocValue);
                    xmlWriter.WriteEndElement(); // FdtMapping
                }
            }
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement(_XMLELEMENT_TABLEHEADER);

            foreach (ColumnSetting colSetting in m_tableSetting.ColumnSettings)
            {               
                if (colSetting.Hidden)
                    continue;

                xmlWriter.WriteStartElement(_XMLELEMENT_COLUMNHEADER);
                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID,colSetting.Id);
                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, colSetting.Label);
                xmlWriter.WriteEndElement(); // ColumnHeader
            }

            xmlWriter.WriteEndElement(); // TableHeader

            if (m_tableSetting.GridMode == eGridMode.Flat)
            {
                WriteFlatParameterTable(xmlWriter, m_elementToPrint);
            }
            else if (m_tableSetting.GridMode == eGridMode.Hierarchized)
            {
                WriteHierarchizedParameterTable(xmlWriter, m_elementToPrint);
            }


            xmlWriter.WriteEndElement(); //ParameterTable

            return docBuilder.ToString();
        }

        /// <summary>
        /// Expected arguments: the parameters model, the online flag, the title, the id of the
        /// element to print, and the model the grid setting is loaded from, with an optional sixth
        /// filter map. With fewer than five arguments, or when the element or setting is missing,
        /// the empty placeholder table is returned. The result is always a one-element array
        /// holding the XML string, and arguments of the wrong type throw InvalidCastException at
        /// the casts.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            string xmlDataTable = GetXmlEmptyDataTable();

            if ((arguments != null) && (arguments.Length >= 5))
            {
                IModel parametersModel = (IModel)arguments[0];
                m_isDeviceOnLine = (bool)arguments[1];
                m_title = (string)arguments[2];
                string elementId = (string)arguments[3];
                IModel parametersManagerSystemConfiguration_SystemDeviceModel = (IModel)arguments[4];
                m_tableSetting = new PSGridSetting();
                m_tableSetting.LoadConfiguration(parametersManagerSystemConfiguration_SystemDeviceModel);

                // m_filterSettings is taken from the sixth argument when one is passed. Otherwise
                // it is cleared.
                if (arguments.Length > 5)
                    m_filterSettings  = (Dictionary<string, string>) arguments[5];
                else
                    m_filterSettings = null;

                // The theme follows the online flag: orange when the device is online, blue
                // otherwise.
                if (m_tableSetting != null)
                {
                    if (m_isDeviceOnLine)
                    {
                        m_tableSetting.SetDefaultOrangeTheme();
                    }
                    else
                    {
                        m_tableSetting.SetDefaultBlueTheme();
                    }
                }

                if (parametersModel != null)
                {
                    // The id is looked up as a group first, and as a configuration only when no
                    // group has it.
                    m_elementToPrint = (IElement)parametersModel.GetGroup(elementId);

                    if (m_elementToPrint == null)
                    {
                        m_elementToPrint = (IElement)parametersModel.GetConfiguration(elementId);
                    }
                }

                if ((m_elementToPrint != null) && (m_tableSetting != null))
                {
                    xmlDataTable = GetXmlDataTable();
                }
            }

            return new object[] { xmlDataTable };
        }
    }
}
