using System.Windows.Forms;

namespace ExtGUILibrary.Panels.FlatGridPanel
{
  /// <summary>
  /// Event arguments raised when the mouse is pressed on a grid cell.
  /// </summary>
  public class CellMouseDownEventArgs : RowSelectedEventArgs
  {
    #region Constructor

    /// <summary>
    /// Adds the row index under the mouse to the selected rows passed to the base class.
    /// </summary>
    public CellMouseDownEventArgs(DataGridViewSelectedRowCollection selectionData, int index)
      : base(selectionData)
    {
      RowIndex = index;
    }

    #endregion

    #region Properties

    /// <summary>Index of the row under the mouse.</summary>
    public int RowIndex { get; set; }

    #endregion
  }
}
