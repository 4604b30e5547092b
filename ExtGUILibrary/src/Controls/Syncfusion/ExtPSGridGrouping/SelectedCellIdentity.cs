using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// A selected cell: its CellElement and, when it was selected in the grid, the table control
    /// and the row and column indexes it was shown at.
    /// </summary>
    internal sealed class SelectedCellIdentity
    {
        public SelectedCellIdentity()
        {
        }

        public SelectedCellIdentity(CellElement cellElement)
        {
            CellElement = cellElement;
        }

        public SelectedCellIdentity(GridTableControl tableControl, int rowIndex, int colIndex, CellElement cellElement)
        {
            TableControl = tableControl;
            RowIndex = rowIndex;
            ColIndex = colIndex;
            CellElement = cellElement;
        }

        public CellElement CellElement { get; private set; }

        public GridTableControl TableControl { get; private set; }

        /// <summary>
        /// The table control the cell was selected in; ranges are only built within one owner.
        /// </summary>
        public object Owner
        {
            get { return TableControl; }
        }

        public int RowIndex { get; private set; }

        public int ColIndex { get; private set; }

        /// <summary>
        /// Redraws the row of the cell, when its position is known.
        /// </summary>
        public void Refresh()
        {
            if (TableControl != null)
            {
                TableControl.InvalidateRange(GridRangeInfo.Row(RowIndex));
            }
        }

        /// <summary>
        /// Redraws the cell after the selection moved to another one; a cell whose position is not
        /// known redraws the table control of the new selection.
        /// </summary>
        public void Refresh(SelectedCellIdentity newSelection)
        {
            if (TableControl != null)
            {
                Refresh();
            }
            else if (newSelection != null && newSelection.TableControl != null)
            {
                newSelection.TableControl.Invalidate();
            }
        }
    }
}
