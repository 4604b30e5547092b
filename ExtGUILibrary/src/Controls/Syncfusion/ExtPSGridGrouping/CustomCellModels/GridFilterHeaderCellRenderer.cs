/*
 * Draws a filter image in grouping-grid column headers and turns a click on it into an equality
 * record filter. Hover callbacks record whether the mouse is over a header and which column it is
 * over, then repaint the header row. OnDraw then draws the image and, while a header is hovered,
 * stores the image bounds in m_filterRect. Grid_CellClick tests clicks against that rectangle,
 * fills a shared ListBox with the column's distinct values and stores the column name. list_Click
 * later reads that name to add or remove the filter in both the grid descriptor and
 * m_AddFilterColumnCollection, so a list can only open after a hovered paint has set m_filterRect.
 */
using System;
using System.Collections.Generic;
using Syncfusion.Windows.Forms.Grid;
using System.Windows.Forms;
using System.Drawing;
using Syncfusion.Styles;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Diagnostics;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Grouping;
using System.Data;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    /// <summary>
    /// GridFilterHeaderCellRenderer
    /// </summary>
    internal sealed class GridFilterHeaderCellRenderer : GridTableColumnHeaderCellRenderer
    {
        #region Member variable
        private GridFilterHeaderCellModel m_cellModel;
        /// <summary>
        /// Bounds of the filter image in the last header painted under the mouse, in grid client
        /// coordinates; Grid_CellClick opens the list only for clicks inside it.
        /// </summary>
        private Rectangle m_filterRect = Rectangle.Empty;

        private bool m_isMouseOver = false;
        /// <summary>
        /// Column under the mouse; -1 until the first hover callback.
        /// </summary>
        private int m_colIndex = -1;
        /// <summary>
        /// One list box per renderer, shared by every header cell it draws and reused each time a
        /// list opens.
        /// </summary>
        private ListBox m_listBox = null;
        /// <summary>
        /// Maps a filtered column name to the value it is filtered on; a key can appear only once,
        /// so each column carries at most one filter from this renderer.
        /// </summary>
        private Dictionary<String, String> m_AddFilterColumnCollection = null;
        /// <summary>
        /// Column whose list is open; set in Grid_CellClick and read in list_Click.
        /// </summary>
        private string m_CurrentColumnName = string.Empty;
        #endregion

        #region Initialize
        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="cellModel"></param>
        public GridFilterHeaderCellRenderer(GridControlBase grid, GridFilterHeaderCellModel cellModel)
            : base(grid, cellModel)
        {
            m_listBox = new ListBox();
            m_listBox.Hide();
            m_AddFilterColumnCollection = new Dictionary<string, string>();
            m_cellModel = cellModel;
            // The list starts hidden and is parented to the grouping control; child index 0 puts
            // it in front of the other child controls so it shows over the grid.
            m_cellModel.ParentGridControl.Controls.Add(m_listBox);
            m_cellModel.ParentGridControl.Controls.SetChildIndex(m_listBox, 0);

            // Any cell activation, in either the grouping control's table or this renderer's grid,
            // hides an open list.
            m_cellModel.ParentGridControl.TableControl.CurrentCellActivating += new GridCurrentCellActivatingEventHandler(Grid_CurrentCellActivating);
            base.Grid.CurrentCellActivating += new GridCurrentCellActivatingEventHandler(Grid_CurrentCellActivating);
            base.Grid.CellClick += new GridCellClickEventHandler(Grid_CellClick);
        }

        /// <summary>
        /// Detaches the three handlers; removing with new delegates works because delegates for the
        /// same method and instance compare equal.
        /// </summary>
        ~GridFilterHeaderCellRenderer()
        {
            m_cellModel.ParentGridControl.TableControl.CurrentCellActivating -= new GridCurrentCellActivatingEventHandler(Grid_CurrentCellActivating);
            base.Grid.CurrentCellActivating -= new GridCurrentCellActivatingEventHandler(Grid_CurrentCellActivating);
            base.Grid.CellClick -= new GridCellClickEventHandler(Grid_CellClick);
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Override OnMouseHoverEnter
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        protected override void OnMouseHoverEnter(int rowIndex, int colIndex)
        {
            // Invalidating the whole header row makes OnDraw run again with the new hover state;
            // the grid also takes focus on entry.
            m_isMouseOver = true;
            m_colIndex = colIndex;
            Grid.InvalidateRange(GridRangeInfo.Row(rowIndex));
            base.Grid.Focus();
            base.OnMouseHoverEnter(rowIndex, colIndex);
        }

        protected override void OnMouseHover(int rowIndex, int colIndex, MouseEventArgs e)
        {
            // Tracks the column on every move and repaints the row so the highlight follows the
            // cursor onto or off the image.
            m_colIndex = colIndex;

            Grid.InvalidateRange(GridRangeInfo.Row(rowIndex));

            base.OnMouseHover(rowIndex, colIndex, e);
        }

        protected override void OnMouseHoverLeave(int rowIndex, int colIndex, EventArgs e)
        {
            // With the flag cleared, the next paint draws the image only for columns that are
            // already filtered.
            m_isMouseOver = false;
            m_colIndex = colIndex;
            Grid.InvalidateRange(GridRangeInfo.Row(rowIndex));

            base.OnMouseHoverLeave(rowIndex, colIndex, e);
        }

        protected override void OnDraw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            base.OnDraw(g, clientRectangle, rowIndex, colIndex, style);

            Image image = m_cellModel.FilterHeaderSetting.ActiveImage;
            Image inactiveImage = m_cellModel.FilterHeaderSetting.InactiveImage;

            // Example: a 20 px high cell at X=10, Y=0 with a 16x16 image gives Y = 0 - 2 + (20 -
            // 8) / 2 = 4, so the rectangle is (12, 4, 16, 16), then (13, 4) after the offset; the
            // image is drawn only when the cell is wider than 32.
            Rectangle rect = new Rectangle(clientRectangle.X + 2, clientRectangle.Y - 2 + (clientRectangle.Height - image.Height / 2) / 2, image.Width, image.Height);

            rect.Offset(1, 0);

            //Have sufficient space to be drawn.
            if (clientRectangle.Width > image.Width * 2)
            {
                GridTableCellStyleInfo tableCellStyleInfo = style as GridTableCellStyleInfo;

                // The hovered column always draws an image (active if filtered, inactive
                // otherwise) and records its bounds.
                if (m_isMouseOver && m_colIndex == colIndex)
                {
                    Point cursor = Cursor.Position;

                    // The cursor is converted to grid client coordinates; a zero-size rectangle
                    // intersects only when the point lies strictly past rect's left and top edges
                    // and before its right and bottom ones.
                    if (rect.IntersectsWith(new Rectangle(base.Grid.PointToClient(cursor), Size.Empty)))
                    {
                        // Half-transparent system colors for the highlight behind the image.
                        Color backColor = Color.FromArgb(128, SystemColors.ButtonHighlight);
                        Color foreColor = Color.FromArgb(128, SystemColors.ButtonShadow);
                        Brush brush = new SolidBrush(backColor);
                        Pen pen = new Pen(foreColor);
                        Rectangle innerRect = Rectangle.FromLTRB(rect.Left - 1, rect.Top - 1, rect.Right - 1, rect.Bottom - 1);

                        // Octagon on the image rectangle moved up-left by one pixel, with each
                        // corner cut by two pixels, giving a rounded button look.
                        Point[] points = new Point[] 
                        {
                            new Point(innerRect.Left, innerRect.Top + 2),
                            new Point(innerRect.Left + 2, innerRect.Top),
                            new Point(innerRect.Right - 2, innerRect.Top),
                            new Point(innerRect.Right, innerRect.Top + 2),
                            new Point(innerRect.Right, innerRect.Bottom - 2),
                            new Point(innerRect.Right - 2, innerRect.Bottom),
                            new Point(innerRect.Left+2, innerRect.Bottom),
                            new Point(innerRect.Left, innerRect.Bottom -2)
                        };

                        g.FillPolygon(brush, points);
                        g.DrawPolygon(pen, points);
                        // Brush and pen are created on each paint and disposed right after use.
                        brush.Dispose();
                        pen.Dispose();
                    }

                    // Stored even when the cursor is off the image, so a later click anywhere
                    // inside the image opens the list.
                    m_filterRect = rect;

                    // A column in the dictionary shows the active image; the null check covers
                    // header cells that have no column.
                    if (tableCellStyleInfo.TableCellIdentity.Column != null &&
                        m_AddFilterColumnCollection.ContainsKey(tableCellStyleInfo.TableCellIdentity.Column.Name))
                    {
                        g.DrawImage(image, rect);
                    }
                    else
                    {
                        g.DrawImage(inactiveImage, rect);
                    }
                }
                else
                {
                    //indicate that column already filtered
                    if (tableCellStyleInfo.TableCellIdentity.Column != null &&
                        m_AddFilterColumnCollection.ContainsKey(tableCellStyleInfo.TableCellIdentity.Column.Name))
                    {
                        // Headers that are not hovered show the image only for filtered columns
                        // and draw nothing otherwise.
                        g.DrawImage(image, rect);
                    }
                }
            }
            else
            {
                //Have no sufficient space to be drawn, only remember the filter area.
                if (m_isMouseOver && m_colIndex == colIndex)
                {
                    // Narrow headers draw no image but still get a clickable filter area while
                    // hovered.
                    m_filterRect = rect;
                }

            }

        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Runs when the user clicks the open list; the list is hidden first, so it closes whatever
        /// was picked.
        /// </summary>
        private void list_Click(object sender, EventArgs e)
        {
            m_listBox.Hide();

            object selObj = m_listBox.SelectedItem;
            // A click with no selected item leaves the filters, repaint and focus untouched.
            if (selObj != null)
            {
                // The "<...>" entry clears the current column's filter and does nothing if the
                // column has none.
                if (selObj.ToString() == "<...>")
                {
                    if (m_AddFilterColumnCollection.ContainsKey(m_CurrentColumnName))
                    {
                        //Remove Current Filter Column from  filter collection
                        m_AddFilterColumnCollection.Remove(m_CurrentColumnName);

                        // The descriptor's filter collection is fetched, changed and set back, so
                        // the change goes through SetRecordFilters.
                        RecordFilterDescriptorCollection recordFilters = m_cellModel.ParentGridDescriptor.GetRecordFilters();
                        recordFilters.Remove(m_CurrentColumnName);
                        m_cellModel.ParentGridDescriptor.SetRecordFilters(recordFilters);
                    }
                }
                else
                {
                    // Any other value adds a filter only when the column has none; a filtered
                    // column's list shows just "<...>" and its current value, so picking that
                    // value again changes nothing.
                    if (!m_AddFilterColumnCollection.ContainsKey(m_CurrentColumnName))
                    {
                        m_AddFilterColumnCollection.Add(m_CurrentColumnName, selObj.ToString());

                        RecordFilterDescriptorCollection recordFilters = m_cellModel.ParentGridDescriptor.GetRecordFilters();
                        // Example: picking "Open" in column Status adds Status Equals "Open", with
                        // the selected object itself, not its string, as the operand.
                        recordFilters.Add(m_CurrentColumnName, FilterCompareOperator.Equals, selObj);
                        m_cellModel.ParentGridDescriptor.SetRecordFilters(recordFilters);
                    }
                }

                // Repainting makes OnDraw switch the header image between active and inactive.
                base.Grid.Refresh();
                
                //Focus to the control, let it not lost focusing
                base.Grid.Focus();
            }
        }

        /// <summary>
        /// Closes the list whenever a current cell starts activating.
        /// </summary>
        private void Grid_CurrentCellActivating(object sender, GridCurrentCellActivatingEventArgs e)
        {
            m_listBox.Hide();
        }

        private void Grid_CellClick(object sender, GridCellClickEventArgs e)
        {
            //Hide combox first
            m_listBox.Hide();
            // Clicks outside the remembered filter image only close the list.
            if (m_filterRect.IntersectsWith(new Rectangle(e.MouseEventArgs.X, e.MouseEventArgs.Y, 0, 0)))
            {
                // Clearing DataSource first lets Items be filled by hand.
                m_listBox.DataSource = null;
                //Get the column name
                GridTableControl gridTableControl = base.Grid as GridTableControl;

                //Calculate the maximum size according to the string length of combox value                
                Image image = m_cellModel.FilterHeaderSetting.ActiveImage;
                SizeF maxSize = SizeF.Empty;

                // The list takes the grouping control's colors and font, so the measurements below
                // match what it draws.
                m_listBox.BackColor = m_cellModel.ParentGridControl.BackColor;
                m_listBox.ForeColor = m_cellModel.ParentGridControl.ForeColor;
                m_listBox.Font = m_cellModel.ParentGridControl.Font;
                m_listBox.BorderStyle = BorderStyle.Fixed3D;

                using (Graphics g = m_listBox.CreateGraphics())
                {
                    m_listBox.Items.Clear();
                    // Rows are read by the clicked header's column name, so this table needs a
                    // column of that name or the DataRow indexer throws.
                    DataTable dataTable = m_cellModel.FilterHeaderSetting.ParentDataTable;
                    // The column is taken from the clicked cell's style, so indent columns are
                    // accounted for.
                    m_CurrentColumnName = gridTableControl.Model[e.RowIndex, e.ColIndex].TableCellIdentity.Column.Name;

                    // stringSize tracks the widest measured entry, starting from "<...>".
                    SizeF stringSize = g.MeasureString("<...>", m_listBox.Font);
                    m_listBox.Items.Add("<...>");
                    // A filtered column lists only "<...>" and its current value.
                    if (m_AddFilterColumnCollection.ContainsKey(m_CurrentColumnName))
                    {
                        string cellString = m_AddFilterColumnCollection[m_CurrentColumnName];
                        SizeF size = g.MeasureString(cellString, m_listBox.Font);
                        if (stringSize.Width < size.Width)
                        {
                            stringSize = size;
                        }
                        m_listBox.Items.Add(cellString);
                    }
                    else
                    {
                        // An unfiltered column lists distinct, non-empty string forms in row
                        // order; DBNull converts to an empty string and is skipped.
                        List<string> addedStrings = new List<string>();
                        foreach (DataRow eachRow in dataTable.Rows)
                        {
                            string cellString = null;
                            if (eachRow[m_CurrentColumnName] != null)
                            {
                                cellString = eachRow[m_CurrentColumnName].ToString();
                            }
                            if (!String.IsNullOrEmpty(cellString) && !addedStrings.Contains(cellString))
                            {
                                addedStrings.Add(cellString);
                                SizeF size = g.MeasureString(cellString, m_listBox.Font);
                                if (stringSize.Width < size.Width)
                                {
                                    stringSize = size;
                                }

                                // The raw cell object is added, not its string, so list_Click
                                // filters on the column's own value type.
                                m_listBox.Items.Add(eachRow[m_CurrentColumnName]);
                            }
                        }
                    }

                    // Width is the widest entry plus the font size in points as margin, and height
                    // fits five entries; e.g. a widest entry of 80x15 with a 9 pt font gives
                    // 89x75, plus a scroll bar's width when there are more than five items.
                    maxSize = new SizeF(stringSize.Width + m_listBox.Font.SizeInPoints, stringSize.Height * 5);
                    //Add vscroller
                    if (m_listBox.Items.Count > 5)
                    {
                        maxSize.Width = maxSize.Width + new VScrollBar().Width;
                    }
                }

                // The list opens half an image size below and to the right of the click.
                m_listBox.Location = new Point(e.MouseEventArgs.X + image.Width / 2, e.MouseEventArgs.Y + image.Height / 2);
                m_listBox.Size = new Size((int)maxSize.Width, (int)maxSize.Height);

                //Modify the combox to showing at certain position 
                
                if ((m_listBox.Right) > (m_listBox.Parent.ClientRectangle.Right))
                {
                    // Overflow example: parent right edge 500, list at X=450 and 100 wide, so
                    // right = 550 and overflow = 50; since 450 > 50 the list moves to X=400.
                    if (m_listBox.Location.X > (m_listBox.Right - m_listBox.Parent.ClientRectangle.Right))
                    {
                        m_listBox.Location = new Point(m_listBox.Location.X - (m_listBox.Right - m_listBox.Parent.ClientRectangle.Right), m_listBox.Location.Y);
                    }
                    else
                    {
                        // If the shift would pass the left edge, the list is pinned at x = 0
                        // instead.
                        m_listBox.Location = new Point(0,
                                                        m_listBox.Location.Y);
                    }
                }

                m_listBox.Show();
                // Removing before adding keeps exactly one list_Click handler, however often the
                // list opens.
                m_listBox.Click -= new EventHandler(list_Click);
                m_listBox.Click += new EventHandler(list_Click);

                // Marks the click as cancelled so the grid does not process it further.
                e.Cancel = true;
            }
        }
        #endregion
    }
}
