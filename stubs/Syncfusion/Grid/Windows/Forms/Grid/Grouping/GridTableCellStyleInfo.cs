// Stand-in for the Syncfusion grouping grid: the style of a table cell with the identity of the cell (its
// row element, column and kind), the column header cell type, and the events of the table control.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    /// <summary>
    /// This stub keeps only a few cell kinds. The Syncfusion enum also has kinds for group rows,
    /// such as GroupCaptionCell, so a switch over this enum here covers fewer cases than it would
    /// against the library.
    /// </summary>
    public enum GridTableCellType
    {
        None,
        ColumnHeaderCell,
        RecordFieldCell,
        AlternateRecordFieldCell,
        RecordRowHeaderCell,
        ColumnHeaderRowHeaderCell,
        ResultCaptionCell,
        SummaryCaptionCell
    }

    public class GridTableCellStyleInfoIdentity : GridStyleInfoIdentity
    {
        public GridTableCellStyleInfoIdentity(GridTableControl tableControl, int rowIndex, int colIndex, Element displayElement,
                                              GridColumnDescriptor column, GridTableCellType tableCellType)
            : base(rowIndex, colIndex)
        {
            TableControl = tableControl;
            DisplayElement = displayElement;
            Column = column;
            TableCellType = tableCellType;
        }

        public GridTableControl TableControl { get; }

        public Element DisplayElement { get; }

        public GridColumnDescriptor Column { get; }

        public GridTableCellType TableCellType { get; }
    }

    public class GridTableCellStyleInfo : GridStyleInfo
    {
        public GridTableCellStyleInfoIdentity TableCellIdentity
        {
            get { return CellIdentity as GridTableCellStyleInfoIdentity; }
        }
    }

    public class GridTableCellStyleInfoEventArgs : EventArgs
    {
        public GridTableCellStyleInfoEventArgs(GridTableCellStyleInfo style)
        {
            Style = style;
        }

        public GridTableCellStyleInfo Style { get; }

        public GridTableCellStyleInfoIdentity TableCellIdentity
        {
            get { return Style.TableCellIdentity; }
        }
    }

    public delegate void GridTableCellStyleInfoEventHandler(object sender, GridTableCellStyleInfoEventArgs e);

    /// <summary>An event of the table control, with the grid event it wraps.</summary>
    public class GridTableControlEventArgs<T> : EventArgs
    {
        public GridTableControlEventArgs(GridTableControl tableControl, T inner)
        {
            TableControl = tableControl;
            Inner = inner;
        }

        public GridTableControl TableControl { get; }

        public T Inner { get; }
    }

    public class GridTableControlEventArgs : GridTableControlEventArgs<EventArgs>
    {
        public GridTableControlEventArgs(GridTableControl tableControl, EventArgs inner) : base(tableControl, inner) { }
    }

    public class GridTableControlCancelEventArgs : GridTableControlEventArgs<CancelEventArgs>
    {
        public GridTableControlCancelEventArgs(GridTableControl tableControl, CancelEventArgs inner) : base(tableControl, inner) { }
    }

    public class GridTableControlCellClickEventArgs : GridTableControlEventArgs<GridCellClickEventArgs>
    {
        public GridTableControlCellClickEventArgs(GridTableControl tableControl, GridCellClickEventArgs inner) : base(tableControl, inner) { }
    }

    public class GridTableControlCellButtonClickedEventArgs : GridTableControlEventArgs<GridCellButtonClickedEventArgs>
    {
        public GridTableControlCellButtonClickedEventArgs(GridTableControl tableControl, GridCellButtonClickedEventArgs inner) : base(tableControl, inner) { }
    }

    public class GridTableControlPrepareViewStyleInfoEventArgs : GridTableControlEventArgs<GridPrepareViewStyleInfoEventArgs>
    {
        public GridTableControlPrepareViewStyleInfoEventArgs(GridTableControl tableControl, GridPrepareViewStyleInfoEventArgs inner) : base(tableControl, inner) { }
    }

    public class GridTableControlDrawCellDisplayTextEventArgs : GridTableControlEventArgs<GridDrawCellDisplayTextEventArgs>
    {
        public GridTableControlDrawCellDisplayTextEventArgs(GridTableControl tableControl, GridDrawCellDisplayTextEventArgs inner) : base(tableControl, inner) { }
    }

    public class GridTableControlDrawCellEventArgs : GridTableControlEventArgs<GridDrawCellEventArgs>
    {
        public GridTableControlDrawCellEventArgs(GridTableControl tableControl, GridDrawCellEventArgs inner) : base(tableControl, inner) { }
    }

    public class GridTableControlKeyEventArgs : GridTableControlEventArgs<KeyEventArgs>
    {
        public GridTableControlKeyEventArgs(GridTableControl tableControl, KeyEventArgs inner) : base(tableControl, inner) { }
    }

    public class GridTableControlMouseEventArgs : GridTableControlEventArgs<MouseEventArgs>
    {
        public GridTableControlMouseEventArgs(GridTableControl tableControl, MouseEventArgs inner) : base(tableControl, inner) { }
    }

    public delegate void GridTableControlEventHandler(object sender, GridTableControlEventArgs e);
    public delegate void GridTableControlCancelEventHandler(object sender, GridTableControlCancelEventArgs e);
    public delegate void GridTableControlCellClickEventHandler(object sender, GridTableControlCellClickEventArgs e);
    public delegate void GridTableControlCellButtonClickedEventHandler(object sender, GridTableControlCellButtonClickedEventArgs e);
    public delegate void GridTableControlPrepareViewStyleInfoEventHandler(object sender, GridTableControlPrepareViewStyleInfoEventArgs e);
    public delegate void GridTableControlDrawCellDisplayTextEventHandler(object sender, GridTableControlDrawCellDisplayTextEventArgs e);
    public delegate void GridTableControlDrawCellEventHandler(object sender, GridTableControlDrawCellEventArgs e);
    public delegate void GridTableControlKeyEventHandler(object sender, GridTableControlKeyEventArgs e);
    public delegate void GridTableControlMouseEventHandler(object sender, GridTableControlMouseEventArgs e);

    [Serializable]
    public class GridTableColumnHeaderCellModel : GridStaticCellModel
    {
        public GridTableColumnHeaderCellModel(GridModel grid) : base(grid)
        {
        }

        protected GridTableColumnHeaderCellModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new GridTableColumnHeaderCellRenderer(control, this);
        }
    }

    /// <summary>Draws a column header with its sort direction; a click sorts the table by the column.</summary>
    public class GridTableColumnHeaderCellRenderer : GridStaticCellRenderer
    {
        public GridTableColumnHeaderCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel)
        {
        }

        protected override void OnDraw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            base.OnDraw(g, clientRectangle, rowIndex, colIndex, style);
            GridTableCellStyleInfo tableStyle = style as GridTableCellStyleInfo;
            if (tableStyle != null && tableStyle.TableCellIdentity != null && tableStyle.TableCellIdentity.Column != null)
            {
                SortColumnDescriptor sort = tableStyle.TableCellIdentity.DisplayElement.ParentTableDescriptor.SortedColumns[tableStyle.TableCellIdentity.Column.MappingName];
                if (sort != null && clientRectangle.Width > 20)
                {
                    int x = clientRectangle.Right - 10, y = clientRectangle.Top + clientRectangle.Height / 2;
                    Point[] glyph = sort.SortDirection == ListSortDirection.Ascending
                        ? new[] { new Point(x - 4, y + 2), new Point(x + 4, y + 2), new Point(x, y - 2) }
                        : new[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) };
                    g.FillPolygon(SystemBrushes.ControlDark, glyph);
                }
            }
        }

        protected override void OnMouseUp(int rowIndex, int colIndex, MouseEventArgs e)
        {
            GridTableControl tableControl = Grid as GridTableControl;
            if (Grid.RaiseCellClick(rowIndex, colIndex, e, false) && tableControl != null && e.Button == MouseButtons.Left &&
                tableControl.GroupingControl.TableOptions.AllowSortColumns)
            {
                GridTableCellStyleInfoIdentity identity = tableControl.Model[rowIndex, colIndex].TableCellIdentity;
                if (identity.Column != null)
                {
                    SortColumnDescriptorCollection sorted = identity.DisplayElement.ParentTableDescriptor.SortedColumns;
                    SortColumnDescriptor sort = sorted[identity.Column.MappingName];
                    if (sort != null && sort.SortDirection == ListSortDirection.Ascending)
                    {
                        sort.SortDirection = ListSortDirection.Descending;
                    }
                    else
                    {
                        sorted.Clear();
                        sorted.Add(identity.Column.MappingName, ListSortDirection.Ascending);
                    }
                }
            }
        }
    }
}
