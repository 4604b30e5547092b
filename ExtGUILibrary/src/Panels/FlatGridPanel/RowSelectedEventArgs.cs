using System;
using System.Windows.Forms;

namespace ExtGUILibrary.Panels.FlatGridPanel
{
    /// <summary>
    /// The rows of the flat grid selected when the event was raised.
    /// </summary>
    public class RowSelectedEventArgs : EventArgs
    {
        public RowSelectedEventArgs(DataGridViewSelectedRowCollection selectionData)
        {
            SelectionData = selectionData;
        }

        public DataGridViewSelectedRowCollection SelectionData { get; set; }
    }
}
