/*
 * Holds the leaf rows of the grouping grid and tracks which of their cells are selected; each row
 * carries a RowCellDictionary that maps column names to CellElement objects. A grid cell is
 * resolved by taking the first primary key of its grid record, finding the row with FindRow, then
 * reading the element from the row dictionary by column name. SelectCell keeps the selection list,
 * an anchor cell and each element's selected state in step for plain, Control and Shift clicks.
 * Release, which the finalizer also runs, calls Release on every cell element the table holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.DataTables
{
    sealed class LeafDataTable
          : BaseDataTable
    {
        #region Fields
        /// Table Name
        public const string _TABLE_NAME = "ExtPSGridGrouping_LeafTable";
        /// Row Cell Dictionary Column Name
        public const string _ROWDICT_COLUMN = "ExtPSGridGrouping_RowDictionary";
        /// Gives the range of CellElement currently selected
        private List<SelectedCellIdentity> m_cellSelectionRange = new List<SelectedCellIdentity>();
        /// <summary>
        /// Anchor for Shift ranges. A plain click sets it, and so does a Control click that adds a
        /// cell; Shift clicks and Control clicks that remove a cell leave it unchanged.
        /// </summary>
        SelectedCellIdentity m_lastSelectedCell = new SelectedCellIdentity();
        #endregion
        #region Constructors/Destructors
        /// <summary>
        /// Passing typeof(RowCellDictionary) gives the data column that type, so each row stores
        /// one dictionary of cell elements.
        /// </summary>
        public LeafDataTable()
            : base(LeafDataTable._TABLE_NAME, LeafDataTable._ROWDICT_COLUMN, typeof(RowCellDictionary))
        {
        }
        
        /// <summary>
        /// Rows whose dictionary column holds no RowCellDictionary are skipped; the rows themselves
        /// stay in the table.
        /// </summary>
        public void Release()
        {
            DataRow leafRow = null;
            for( int i = 0; i < InnerTable.Rows.Count; ++i)
            {
                leafRow = InnerTable.Rows[i];
                RowCellDictionary rowCell = leafRow[_ROWDICT_COLUMN] as RowCellDictionary;
                if (rowCell != null)
                {
                    foreach(CellElement elem in rowCell.Dictionary.Values)
                    {
                        elem.Release();
                    }
                }
            }
        }
        /// <summary>
        /// Calls Release when the object is collected, so cell elements are released even if no
        /// caller invokes Release.
        /// </summary>
        ~LeafDataTable()
        {
            Release();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the internal list itself, so callers see the live selection and can change it.
        /// </summary>
        public List<SelectedCellIdentity> SelectedCellRange
        {
            get { return m_cellSelectionRange; }
        }
        #endregion
        #region public methods

        /// <summary>
        /// Reads the style at (rowIndex, colIndex) from the grid model and resolves it through its
        /// table cell identity. The result is null for any cell that is not a leaf record field.
        /// </summary>
        public CellElement GetCell(GridTableControl tableControl, int rowIndex, int colIndex)
        {
            DataRow leafRow;
            GridTableCellStyleInfo styleInfo = tableControl.Model[rowIndex, colIndex];
            return this.GetCell(styleInfo.TableCellIdentity, out leafRow);
        }

        /// <summary>
        /// Returns null when GetDataRow finds no row or the row's dictionary has no entry for the
        /// column name. In the second case dataRow is still set to the found row. The dictionary
        /// column is expected to hold a RowCellDictionary.
        /// </summary>
        public CellElement GetCell(GridTableCellStyleInfoIdentity cellIdentity,
                                   out DataRow dataRow)
        {
            CellElement cellElement = null;
            dataRow = this.GetDataRow(cellIdentity);
            if(dataRow != null)
            {
                RowCellDictionary rowDescriptor = dataRow[_ROWDICT_COLUMN] as RowCellDictionary;

                if (rowDescriptor.Dictionary.ContainsKey(cellIdentity.Column.Name))
                {
                    cellElement = rowDescriptor.Dictionary[cellIdentity.Column.Name];
                }
            }
            return cellElement;

        }

        /// <summary>
        /// Same lookup as above, keyed directly by item id and column id instead of a grid cell.
        /// </summary>
        public CellElement GetCell(string rowId, string ColId)
        {
            CellElement cellElement = null;
            DataRow dataRow = this.FindRow(rowId);
            if(dataRow != null)
            {
                RowCellDictionary rowDescriptor = dataRow[_ROWDICT_COLUMN] as RowCellDictionary;

                if (rowDescriptor.Dictionary.ContainsKey(ColId))
                {
                    cellElement = rowDescriptor.Dictionary[ColId];
                }

            }
            return cellElement;
        }



        /// <summary>
        /// Only plain or alternate record field cells are resolved, and only when they belong to a
        /// table whose descriptor name equals this table's name. Headers, captions and cells of
        /// other tables give null.
        /// </summary>
        public DataRow GetDataRow(GridTableCellStyleInfoIdentity cellIdentity)
        {
            DataRow dataRow = null;

            // our element has to be comming from the leaftable.
            if (cellIdentity.DisplayElement.ParentTableDescriptor.Name == this.InnerTable.TableName)
            {
                // we want only the real cell.
                if ((cellIdentity.TableCellType == (GridTableCellType.RecordFieldCell)) ||
                    (cellIdentity.TableCellType == (GridTableCellType.AlternateRecordFieldCell)))
                {
                    // Get the record in which is the cell.

                    Record record = Element.GetRecord(cellIdentity.DisplayElement);
                    string itemId = String.Empty;
                    if (record.PrimaryKeys.Length > 0)
                    {
                        // The DataTable's primary key is the item id column, so the first key
                        // value is the id that FindRow expects.
                        itemId = record.PrimaryKeys[0].ToString();
                    }
                    dataRow = this.FindRow(itemId);
                }
            }
            return dataRow;
        }
        /// <summary>
        /// With Keys.None neither modifier branch runs, so the selection is replaced by this cell.
        /// </summary>
        public void SelectCell(SelectedCellIdentity cellIdentity, bool bAllowMultiSelection)
        {
            SelectCell(cellIdentity, Keys.None, bAllowMultiSelection);
        }

        /// <summary>
        /// Works out which cells to unselect and which to select, then applies both lists. A null
        /// cellIdentity clears the whole selection. Modifiers count only when bAllowMultiSelection
        /// is true and the target has a CellElement; otherwise the click replaces the selection.
        /// </summary>
        public void SelectCell(SelectedCellIdentity cellIdentity, Keys modifiers, bool bAllowMultiSelection)
        {
            if (cellIdentity != null)
            {
                // Changes are first gathered in separate lists, so entries can be removed from
                // m_cellSelectionRange while these lists are enumerated.
                List<SelectedCellIdentity>cellToAdd = new List<SelectedCellIdentity>();
                List<SelectedCellIdentity> cellToDelete = new List<SelectedCellIdentity>();
                // Control key Management
                if ((bAllowMultiSelection == true) && 
                    (cellIdentity.CellElement != null) && 
                    ((modifiers & Keys.Control) == Keys.Control))
                {
                    // toggle 
                    if (cellIdentity.CellElement.IsSelected)
                    {
                        cellToDelete.Add(cellIdentity);
                    }
                    else
                    {
                        cellToAdd.Add(cellIdentity);
                        m_lastSelectedCell = cellIdentity;
                    }
                }
                // Shift Key Management
                else if ((bAllowMultiSelection == true) && 
                         (cellIdentity.CellElement != null) && 
                         ((modifiers & Keys.Shift) == Keys.Shift))
                {
                    // Shift extends from the anchor only within the same owner. If the owners
                    // differ, both lists stay empty and nothing changes.
                    if (m_lastSelectedCell.Owner == cellIdentity.Owner)
                    {
                        // The steps are +1 or -1, so the loops walk from the anchor toward the
                        // target in either direction. Example: anchor (2,3) and target (4,1) give
                        // row step 1 and column step -1, visiting rows 2..4 and columns 3..1. That
                        // is nine cells, and the eight besides the anchor are added when they have
                        // elements.
                        int iIndexRow = 1;
                        int iIndexCol = 1;
                        if (cellIdentity.RowIndex < m_lastSelectedCell.RowIndex)
                        {
                            iIndexRow = -iIndexRow;
                        }
                        if (cellIdentity.ColIndex < m_lastSelectedCell.ColIndex)
                        {
                            iIndexCol = -iIndexCol;

                        }
                        // Drops the previous Shift range: every selected cell of the anchor's
                        // owner except the anchor itself is unselected, while selections in other
                        // owners stay.
                        foreach (SelectedCellIdentity selectedCell in m_cellSelectionRange)
                        {
                            if ((selectedCell.Owner == m_lastSelectedCell.Owner) && 
                                ((selectedCell.RowIndex != m_lastSelectedCell.RowIndex) ||
                                 (selectedCell.ColIndex != m_lastSelectedCell.ColIndex)))
                            {
                                cellToDelete.Add(selectedCell);
                            }
                        }
                        // Each loop stops at target plus step, so the target row and column are
                        // included.
                        for (int iRow = m_lastSelectedCell.RowIndex; iRow != cellIdentity.RowIndex + iIndexRow; iRow += iIndexRow)
                        {
                            for (int iCol = m_lastSelectedCell.ColIndex; iCol != cellIdentity.ColIndex + iIndexCol; iCol += iIndexCol)
                            {
                                // The anchor is skipped because it is still selected from earlier.
                                if ((m_lastSelectedCell.RowIndex != iRow) ||
                                     (m_lastSelectedCell.ColIndex != iCol))
                                {
                                    CellElement currentCell = this.GetCell(cellIdentity.TableControl, iRow, iCol);
                                    // Cells without an element, such as non-record cells or
                                    // columns missing from the row dictionary, are not selected.
                                    if (currentCell != null)
                                    {
                                        cellToAdd.Add(new SelectedCellIdentity(cellIdentity.TableControl, iRow, iCol, currentCell));
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // AddRange copies the current entries into the delete list, which is why they
                    // can be removed from m_cellSelectionRange in the loop below.
                    cellToDelete.AddRange(m_cellSelectionRange);
                    if (cellIdentity.CellElement != null)
                    {
                        cellToAdd.Add(cellIdentity);
                    }
                    // The anchor moves even when the target has no element.
                    m_lastSelectedCell = cellIdentity;
                }
                foreach (SelectedCellIdentity cellDeleted in cellToDelete)
                {
                    // Exceptions from unselecting or refreshing are swallowed, and the cell is
                    // still removed from the selection list.
                    try
                    {
                        cellDeleted.CellElement.SetSelectedState(false);
                        cellDeleted.Refresh(cellIdentity);
                    }
                    catch {}
                    this.m_cellSelectionRange.Remove(cellDeleted);
                }
                foreach (SelectedCellIdentity cellAdded in cellToAdd)
                {
                    // Only cells whose SetSelectedState(true) returns true are refreshed and
                    // recorded.
                    if (cellAdded.CellElement.SetSelectedState(true))
                    {
                        cellAdded.Refresh();
                        m_cellSelectionRange.Add(cellAdded);
                    }
                }
            }
            else
            {
                // With no target, every selected cell is unselected and refreshed against itself,
                // errors are ignored, and the list is then emptied. The anchor is left as it was.
                foreach (SelectedCellIdentity selectedCell in m_cellSelectionRange)
                {
                    try
                    {
                        selectedCell.CellElement.SetSelectedState(false);
                        selectedCell.Refresh(selectedCell);
                    }
                    catch { }
                }
                m_cellSelectionRange.Clear();
            }
        }
        #endregion
    }
}
