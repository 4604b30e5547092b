/*
 * Event delegate for row selection, carrying the sender and RowSelectedEventArgs.
 */
namespace ExtGUILibrary.Panels.FlatGridPanel
{
    #region Event Delegates
    public delegate void RowSelected(object sender, RowSelectedEventArgs args);
    #endregion
}
