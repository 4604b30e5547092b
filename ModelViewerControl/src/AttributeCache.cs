using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using ParametersManager.Valorizations;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;

namespace ModelViewerControl.Dialog
{
    /// <summary>
    /// AttributeCache.
    /// </summary>
    public class AttributeCache
    {
        private delegate bool MatchDelegate(string text1, string text2);

        IAttribute[,] attributes;
        int attributesColumnsCount;
        int attributesRowsCount;
        DataGridView dataGrid;

        Color foreColor;
        UpdateCellValueDelegate updateCellValueDelegate;

        /// <summary>
        ///  gets or sets the Datagrid.
        /// </summary>
        public DataGridView Datagrid
        {
            get
            {
                return dataGrid;
            }
            set
            {
                dataGrid = value;

                if (dataGrid != null)
                    updateCellValueDelegate = dataGrid.UpdateCellValue;
                else
                    updateCellValueDelegate = null;

                // Only read when a grid is attached; a null grid keeps the previous colour.
                if (dataGrid != null)
                    foreColor = dataGrid.DefaultCellStyle.ForeColor;
            }
        }

        /// <summary>
        /// Gets the rows count.
        /// </summary>
        /// <value>
        /// The rows count.
        /// </value>
        public int RowsCount => attributesRowsCount;

        /// <summary>
        /// Gets the columns count.
        /// </summary>
        /// <value>
        /// The columns count.
        /// </value>
        public int ColumnsCount => attributesColumnsCount;

        /// <summary>
        /// Sets the size of the parameters cache.
        /// </summary>
        /// <param name="myRowsCount">The rows count.</param>
        /// <param name="myColumnsCount">The columns count.</param>
        public void SetSize(int myRowsCount, int myColumnsCount)
        {
            attributesRowsCount = myRowsCount;
            attributesColumnsCount = myColumnsCount;

            // Replaces the whole array, so every attribute must be set again after a resize;
            // handlers hooked by earlier SetAttribute calls stay attached.
            attributes = new IAttribute[myRowsCount, myColumnsCount];
        }

        /// <summary>
        /// Sets the parameter.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="attribute">The attribute.</param>
        public void SetAttribute(int row, int column, IAttribute attribute)
        {
            attributes[row, column] = attribute;
            // Subscribes on every call, so setting the same attribute twice makes UpdateCell run
            // twice per change.
            attribute.ValueChanged += UpdateCell;
        }

        /// <summary>
        /// Updates the cell.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="attribute">The attribute.</param>
        protected void UpdateCell(object sender, IAttribute attribute)
        {
            var grid = sender as DataGridView;

            if (grid?.CurrentCell != null)
            {
                // Key holds the row and Value holds the column, while UpdateCellValue takes the
                // column first; the two calls below therefore pass Value before Key.
                var rowColumn = new KeyValuePair<int, int>(grid.CurrentCell.RowIndex, grid.CurrentCell.ColumnIndex);

                // A change raised by this grid needs no repaint, since the grid is already showing
                // the edit; only another grid's edit forces a refresh, marshalled onto the UI
                // thread when needed.
                if (sender != dataGrid)
                {
                    if (dataGrid.InvokeRequired)
                        dataGrid.Invoke(updateCellValueDelegate, rowColumn.Value, rowColumn.Key);
                    else
                        dataGrid.UpdateCellValue(rowColumn.Value, rowColumn.Key);
                }
                // Formats this grid's cell at the sender's current position, so both grids are
                // assumed to share the same layout.
                FormatCell(rowColumn.Key, rowColumn.Value, attribute);
            }
        }

        /// <summary>
        /// Formats the cell.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="attribute">The attribute.</param>
        protected void FormatCell(int row, int column, IAttribute attribute)
        {
            var cell = dataGrid.Rows[row].Cells[column];
            if (cell.Style.ForeColor != foreColor)
                cell.Style.ForeColor = foreColor;
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="eventDatas">Cell Event datas.</param>
        public void SetValue(DataGridViewCellValueEventArgs eventDatas)
        {
            var c = attributes[eventDatas.RowIndex, eventDatas.ColumnIndex];
            // The pushed value is cast straight to string, so a non-string cell value throws.
            c.ChangeFromString(dataGrid, (string)eventDatas.Value);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="eventDatas">Cell Event datas.</param>
        public void GetValue(DataGridViewCellValueEventArgs eventDatas)
        {
            var lockCell = false;
            var cellText = "";
            var cell = dataGrid.Rows[eventDatas.RowIndex].Cells[eventDatas.ColumnIndex];
            // When there is no cache or it has no columns, the cell is treated as empty and
            // locked.
            if (attributes != null && attributes.GetLength(1) != 0)
            {
                var attribute = attributes[eventDatas.RowIndex, eventDatas.ColumnIndex];
                if (attribute == null)
                {
                    lockCell = true;
                }
                else
                {
                    cellText = attribute.AsString();
                }
            }
            else
            {
                lockCell = true;
            }

            if (lockCell)
            {
                //Change this cell background to gray and make it read-only.
                if (!cell.ReadOnly)
                {
                    cell.ReadOnly = true;
                    cell.Style.BackColor = Color.LightGray;
                }
            }

            eventDatas.Value = cellText;
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            attributes = null;
            updateCellValueDelegate = null;
        }

        /// <summary>
        /// Searches a parameter in the list.
        /// </summary>
        /// <param name="startingRow">The row index to start search.</param>
        /// <param name="column">The column index.</param>
        /// <param name="text">The text to find.</param>
        /// <param name="caseSensitive">if set to <c>true</c> [case sensitive].</param>
        /// <param name="useRegExp">if set to <c>true</c> [use reg exp].</param>
        public void Search(int startingRow, int column, string text, bool caseSensitive, bool useRegExp)
        {
            MatchDelegate match;

            if (useRegExp)
                match = MatchRegExp;
            else if (caseSensitive)
                match = MatchCase;
            else
                match = MatchNoCase;

            // Clears the old selection first so only the match ends up selected.
            foreach (DataGridViewCell cell in dataGrid.SelectedCells)
                cell.Selected = false;

            // Searches down from startingRow to the last row and stops at the first match; there
            // is no wrap-around, and if nothing matches the old selection stays cleared.
            for (var r = startingRow; r <= attributes.GetUpperBound(0); r++)
            {
                var attribute = attributes[r, column];
                if (attribute != null)
                    if (match(attribute.AsString(), text))
                    {
                        dataGrid.CurrentCell = dataGrid.Rows[r].Cells[column];
                        dataGrid.CurrentCell.Selected = true;
                        break;
                    }
                }
        }

        bool MatchCase(string text1, string text2)
        {
            return text1.Equals(text2);
        }

        bool MatchNoCase(string text1, string text2)
        {
            // Lower-cases with the current culture, so results follow the user's locale.
            return text1.ToLower().Equals(text2.ToLower());
        }

        bool MatchRegExp(string text, string regExp)
        {
            // The text is used as a pattern without escaping and is not anchored, so "ab" matches
            // "xaby", and an invalid pattern throws ArgumentException.
            var rg = new Regex(regExp);
            return rg.IsMatch(text);
        }

        private delegate void UpdateCellValueDelegate(int columnIndex, int rowIndex);
    }
}
