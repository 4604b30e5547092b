using System.Collections.Generic;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// A cell of the grid, named by its row (the parameter path) and its column id.
    /// </summary>
    public class CellDescriptor
    {
        public CellDescriptor(string rowId, string columnId)
        {
            RowId = rowId;
            ColumnId = columnId;
        }

        public string RowId { get; private set; }

        public string ColumnId { get; private set; }
    }

    public class CellDescriptorCollection : List<CellDescriptor>
    {
    }
}
