using System;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// The new edit value of the cell at a row and column.
    /// </summary>
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(string rowId, string colId, string value)
        {
            RowId = rowId;
            ColId = colId;
            Value = value;
        }

        public string RowId { get; private set; }

        public string ColId { get; private set; }

        public string Value { get; private set; }
    }
}
