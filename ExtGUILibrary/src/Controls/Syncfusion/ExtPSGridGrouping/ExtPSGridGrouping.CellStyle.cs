using System.Data;
using System.Drawing;
using ExtGUILibrary.Common;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// The cell styling and the service access of the grid.
    /// </summary>
    public partial class ExtPSGridGrouping
    {
        /// <summary>
        /// Edition widget (cell type) of each data type of the edit attributes.
        /// </summary>
        private readonly EditionWidgetDictionary m_editionWidgets = new EditionWidgetDictionary();

        /// <summary>
        /// Styles a leaf cell: the cell element goes in the Tag, where the custom cell models look
        /// for it. Invalid and bitmap cells are static, check box columns show check boxes, and
        /// other cells get the widget of their edit attribute's data type. Read-only cells and
        /// columns take the read-only colours, and selected cells a selection tint.
        /// </summary>
        private void SetCellStyle(CellElement cellElt, DataRow dataRow, GridTableCellStyleInfoEventArgs e)
        {
            GridTableCellStyleInfo style = e.Style;
            style.Tag = cellElt;

            StyleDefinitionSetting cellStyle = cellElt.Style;
            if (!cellElt.IsValid || cellElt.DefaultStyleType == StyleDefinitionSetting.eStyleType.BmpStyle)
            {
                style.CellType = GridCellTypeName.Static;
            }
            else if (cellElt.ColumnDisplayType == ColumnSetting.eColumnDisplayType.CheckBox)
            {
                style.CellType = GridCellTypeName.CheckBox;
            }
            else if (cellElt.Type != null && cellElt.Type.Id != null && m_editionWidgets.ContainsKey(cellElt.Type.Id))
            {
                style.CellType = m_editionWidgets[cellElt.Type.Id].WidgetCtrlId;
            }
            // A cell without an edit attribute only displays its value.
            style.ReadOnly = cellElt.IsReadOnly || !cellElt.IsValid || cellElt.Type == null;

            Color backColor = style.BackColor;
            if (cellStyle != null && cellStyle.Type == StyleDefinitionSetting.eStyleType.TextStyle)
            {
                style.TextColor = cellStyle.FontColor;
                backColor = cellStyle.BackColor;
                if (cellStyle.FontName != string.Empty && cellStyle.FontSize > 0)
                {
                    style.Font.Facename = cellStyle.FontName;
                    style.Font.Size = cellStyle.FontSize;
                    style.Font.Bold = cellStyle.Bold;
                    style.Font.Italic = cellStyle.Italic;
                }
            }
            else if (cellStyle != null && cellStyle.Type == StyleDefinitionSetting.eStyleType.BmpStyle && m_Kernel != null)
            {
                style.BackgroundImage = cellStyle.GetBitmapImage(m_Kernel.GetFullAbsoluteBitmapsPath);
            }

            if (cellElt.IsColumnReadOnly)
            {
                backColor = ReadOnlyColumnBackColor;
            }
            else if (cellElt.IsReadOnly)
            {
                backColor = ReadOnlyCellBackColor;
            }
            if (cellElt.IsSelected)
            {
                backColor = StyleDefinitionSetting._GetSelectionBackColor(backColor);
            }
            style.BackColor = backColor;
        }

        /// <summary>
        /// The internal services of the kernel, through which the cells read and write the
        /// attributes in edit and display mode; null while the grid has no kernel.
        /// </summary>
        private ServicesManagerExecuteInternalService GetServicesManagerExecuteInternalService()
        {
            ServicesManagerExecuteInternalService executeInternalService = null;
            if (m_Kernel != null && m_Kernel.ServicesManager != null)
            {
                executeInternalService = m_Kernel.ServicesManager.ExecuteInternalService;
            }
            return executeInternalService;
        }
    }
}
