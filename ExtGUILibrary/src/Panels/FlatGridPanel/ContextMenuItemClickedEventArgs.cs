using System.Windows.Forms;

namespace ExtGUILibrary.Panels.FlatGridPanel
{
  /// <summary>
  /// Event arguments raised when a context menu item of the grid is clicked.
  /// </summary>
  public class ContextMenuItemClickedEventArgs : RowSelectedEventArgs
  {
    #region Constructor

    /// <summary>
    /// Adds the clicked menu item text to the selected rows passed to the base class.
    /// </summary>
    public ContextMenuItemClickedEventArgs(DataGridViewSelectedRowCollection selectionData, string menuItem)
      : base(selectionData)
    {
      SelectedMenuItem = menuItem;
    }

    #endregion

    #region Properties

    /// <summary>The clicked menu item.</summary>
    public string SelectedMenuItem { get; set; }

    #endregion
  }
}
