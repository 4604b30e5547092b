using System;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// A cell's hide-row element changed: the row and whether the cell now asks to hide it.
    /// </summary>
    public class HideRowChangedEventArgs : EventArgs
    {
        public HideRowChangedEventArgs(string rowId, bool hideRow)
        {
            RowId = rowId;
            HideRow = hideRow;
        }

        public string RowId { get; private set; }

        public bool HideRow { get; private set; }
    }
}
