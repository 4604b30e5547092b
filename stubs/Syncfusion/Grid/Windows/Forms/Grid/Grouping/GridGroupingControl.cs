// Stand-in for the Syncfusion grouping grid: the grouping control over a data source, its table control
// that draws the table's rows, and the table model that gives each cell its style and saves edited values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    /// <summary>The source lists that relations of the table name.</summary>
    public class GridEngine
    {
        public SourceListSet SourceListSet { get; } = new SourceListSet();
    }

    /// <summary>Source lists by name; adding a name again replaces its list.</summary>
    public class SourceListSet : Hashtable
    {
        public override void Add(object key, object value)
        {
            this[key] = value;
        }
    }

    public class GridGroupingControl : Control, ISupportInitialize
    {
        private object dataSource;

        public GridGroupingControl()
        {
            Engine = new GridEngine();
            TableDescriptor = new GridTableDescriptor();
            Table = new GridTable(TableDescriptor);
            Table.SourceListSet = Engine.SourceListSet;
            TableOptions = new GridTableOptionsStyleInfo();
            TableControl = new GridTableControl(this);
            TableControl.Dock = DockStyle.Fill;
            Table.TableControl = TableControl;
            Table.Changed += (sender, e) =>
            {
                if (TableControl.CurrentCell.RowIndex > TableModel.RowCount)
                {
                    TableControl.CurrentCell.Deactivate();
                }
                TableControl.Invalidate();
            };
            Controls.Add(TableControl);
        }

        public event GridTableCellStyleInfoEventHandler QueryCellStyleInfo;
        public event GridTableControlPrepareViewStyleInfoEventHandler TableControlPrepareViewStyleInfo;
        public event GridTableControlDrawCellDisplayTextEventHandler TableControlDrawCellDisplayText;
        public event GridTableControlDrawCellEventHandler TableControlDrawCell;
        public event GridTableControlCancelEventHandler TableControlCurrentCellStartEditing;
        public event GridTableControlEventHandler TableControlCurrentCellEditingComplete;
        public event GridTableControlCellClickEventHandler TableControlCheckBoxClick;
        public event GridTableControlCancelEventHandler TableControlCurrentCellChanging;
        public event GridTableControlEventHandler TableControlCurrentCellChanged;
        public event GridTableControlCellButtonClickedEventHandler TableControlCellButtonClicked;
        public event GridTableControlCellClickEventHandler TableControlCellClick;
        public event GridTableControlKeyEventHandler TableControlKeyDown;

        public GridEngine Engine { get; }

        public GridTable Table { get; }

        public GridTableDescriptor TableDescriptor { get; }

        public GridTableControl TableControl { get; }

        public GridTableModel TableModel
        {
            get { return TableControl.Model; }
        }

        public GridTableOptionsStyleInfo TableOptions { get; }

        /// <summary>The DataTable, DataView or list whose rows the grid shows.</summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                TableControl.CurrentCell.Deactivate();
                dataSource = value;
                System.Data.DataTable table = value as System.Data.DataTable;
                if (table != null)
                {
                    TableDescriptor.Name = table.TableName;
                }
                Table.SourceList = value;
            }
        }

        /// <summary>
        /// This value is only stored here, so setting it does not change how the grid looks.
        /// Syncfusion's control restyles the grid to the chosen visual style.
        /// </summary>
        public GridVisualStyles GridVisualStyles { get; set; }

        public string VersionInfo { get; set; }

        /// <summary>
        /// This value is only stored here, so setting it to true shows no drop area. Syncfusion's
        /// control shows an area above the table where column headers can be dropped to group
        /// records.
        /// </summary>
        public bool ShowGroupDropArea { get; set; }

        public bool InvalidateAllWhenListChanged { get; set; }

        public bool UseDefaultsForFasterDrawing { get; set; }

        public void CancelEdit()
        {
            TableControl.CurrentCell.CancelEdit();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public override void Refresh()
        {
            Table.OnChanged();
            base.Refresh();
        }

        /// <summary>Scrolls three rows for each wheel notch.</summary>
        protected virtual void OnTableControlMouseWheel(GridTableControlMouseEventArgs e)
        {
            e.TableControl.SetTopRow(e.TableControl.TopRowIndex - Math.Sign(e.Inner.Delta) * 3);
        }

        internal void RaiseQueryCellStyleInfo(GridTableCellStyleInfo style)
        {
            if (QueryCellStyleInfo != null) QueryCellStyleInfo(this, new GridTableCellStyleInfoEventArgs(style));
        }

        internal void RaiseMouseWheel(GridTableControlMouseEventArgs e) { OnTableControlMouseWheel(e); }

        internal void Raise(GridTableControlPrepareViewStyleInfoEventArgs e) { if (TableControlPrepareViewStyleInfo != null) TableControlPrepareViewStyleInfo(this, e); }

        internal void Raise(GridTableControlDrawCellDisplayTextEventArgs e) { if (TableControlDrawCellDisplayText != null) TableControlDrawCellDisplayText(this, e); }

        internal void Raise(GridTableControlDrawCellEventArgs e) { if (TableControlDrawCell != null) TableControlDrawCell(this, e); }

        internal void Raise(GridTableControlCellButtonClickedEventArgs e) { if (TableControlCellButtonClicked != null) TableControlCellButtonClicked(this, e); }

        internal void Raise(GridTableControlKeyEventArgs e) { if (TableControlKeyDown != null) TableControlKeyDown(this, e); }

        internal void Raise(GridTableControlCellClickEventArgs e, bool checkBox)
        {
            GridTableControlCellClickEventHandler handler = checkBox ? TableControlCheckBoxClick : TableControlCellClick;
            if (handler != null) handler(this, e);
        }

        internal void Raise(GridTableControlCancelEventArgs e, bool startEditing)
        {
            GridTableControlCancelEventHandler handler = startEditing ? TableControlCurrentCellStartEditing : TableControlCurrentCellChanging;
            if (handler != null) handler(this, e);
        }

        internal void Raise(GridTableControlEventArgs e, bool editingComplete)
        {
            GridTableControlEventHandler handler = editingComplete ? TableControlCurrentCellEditingComplete : TableControlCurrentCellChanged;
            if (handler != null) handler(this, e);
        }
    }

    /// <summary>The control inside the grouping control that draws the table and takes mouse and keys.</summary>
    public class GridTableControl : GridControlBase
    {
        internal GridTableControl(GridGroupingControl groupingControl)
        {
            GroupingControl = groupingControl;
            base.Model = new GridTableModel(this);
        }

        public GridGroupingControl GroupingControl { get; }

        public new GridTableModel Model
        {
            get { return (GridTableModel)base.Model; }
        }

        public GridTable Table
        {
            get { return GroupingControl.Table; }
        }

        public GridTableDescriptor TableDescriptor
        {
            get { return GroupingControl.TableDescriptor; }
        }

        /// <summary>Scrolls the row of the record into view.</summary>
        public void ScrollInView(Record record)
        {
            IList<Element> elements = Table.DisplayElements;
            for (int i = 1; i < elements.Count; i++)
            {
                if (Element.GetRecord(elements[i]) == record)
                {
                    ScrollCellInView(i);
                    break;
                }
            }
        }

        protected override void OnPrepareViewStyleInfo(GridPrepareViewStyleInfoEventArgs e)
        {
            base.OnPrepareViewStyleInfo(e);
            GroupingControl.Raise(new GridTableControlPrepareViewStyleInfoEventArgs(this, e));
        }

        protected override void OnDrawCell(GridDrawCellEventArgs e)
        {
            base.OnDrawCell(e);
            GroupingControl.Raise(new GridTableControlDrawCellEventArgs(this, e));
        }

        protected override void OnDrawCellDisplayText(GridDrawCellDisplayTextEventArgs e)
        {
            base.OnDrawCellDisplayText(e);
            GroupingControl.Raise(new GridTableControlDrawCellDisplayTextEventArgs(this, e));
        }

        protected override void OnCellClick(GridCellClickEventArgs e)
        {
            base.OnCellClick(e);
            GroupingControl.Raise(new GridTableControlCellClickEventArgs(this, e), false);
        }

        protected override void OnCheckBoxClick(GridCellClickEventArgs e)
        {
            base.OnCheckBoxClick(e);
            GroupingControl.Raise(new GridTableControlCellClickEventArgs(this, e), true);
        }

        protected override void OnCellButtonClicked(GridCellButtonClickedEventArgs e)
        {
            base.OnCellButtonClicked(e);
            GroupingControl.Raise(new GridTableControlCellButtonClickedEventArgs(this, e));
        }

        protected override void OnCurrentCellStartEditing(CancelEventArgs e)
        {
            base.OnCurrentCellStartEditing(e);
            GroupingControl.Raise(new GridTableControlCancelEventArgs(this, e), true);
        }

        protected override void OnCurrentCellChanging(CancelEventArgs e)
        {
            base.OnCurrentCellChanging(e);
            GroupingControl.Raise(new GridTableControlCancelEventArgs(this, e), false);
        }

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            GroupingControl.Raise(new GridTableControlEventArgs(this, e), false);
        }

        protected override void OnCurrentCellEditingComplete(EventArgs e)
        {
            base.OnCurrentCellEditingComplete(e);
            GroupingControl.Raise(new GridTableControlEventArgs(this, e), true);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            GroupingControl.Raise(new GridTableControlKeyEventArgs(this, e));
            base.OnKeyDown(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (!CurrentCell.IsEditing || !CurrentCell.Renderer.ProcessMouseWheel(e))
            {
                GroupingControl.RaiseMouseWheel(new GridTableControlMouseEventArgs(this, e));
            }
        }
    }

    /// <summary>The model of the table control: row 0 holds the column headers, column 0 the row headers,
    /// and the other cells the fields of the displayed records, styled by their column and by QueryCellStyleInfo.</summary>
    public class GridTableModel : GridModel
    {
        private readonly GridTableControl tableControl;

        internal GridTableModel(GridTableControl tableControl)
        {
            this.tableControl = tableControl;
            CellModels.Add(GridCellTypeName.ColumnHeaderCell, new GridTableColumnHeaderCellModel(this));
            ColWidths.Provider = GetColWidth;
        }

        public override int RowCount
        {
            get { return tableControl.Table.DisplayElements.Count - 1; }
            set { }
        }

        public override int ColCount
        {
            get { return ShownColumns(tableControl.Table).Count; }
            set { }
        }

        public new GridTableCellStyleInfo this[int rowIndex, int colIndex]
        {
            get { return (GridTableCellStyleInfo)GetCellStyle(rowIndex, colIndex); }
        }

        protected override GridStyleInfo GetCellStyle(int rowIndex, int colIndex)
        {
            IList<Element> elements = tableControl.Table.DisplayElements;
            Element element = rowIndex >= 0 && rowIndex < elements.Count ? elements[rowIndex] : null;
            Table table = element == null ? tableControl.Table : element.ParentTable;
            List<GridColumnDescriptor> columns = ShownColumns(table);
            GridColumnDescriptor column = colIndex >= 1 && colIndex <= columns.Count ? columns[colIndex - 1] : null;
            Record record = Element.GetRecord(element);
            GridTableCellType cellType = element is GridColumnHeaderRow
                ? (column == null ? GridTableCellType.ColumnHeaderRowHeaderCell : GridTableCellType.ColumnHeaderCell)
                : (record == null ? GridTableCellType.None : column == null ? GridTableCellType.RecordRowHeaderCell : GridTableCellType.RecordFieldCell);

            GridTableCellStyleInfo style = new GridTableCellStyleInfo();
            style.CellIdentity = new GridTableCellStyleInfoIdentity(tableControl, rowIndex, colIndex, element, column, cellType);
            if (cellType == GridTableCellType.ColumnHeaderCell)
            {
                style.CellType = GridCellTypeName.ColumnHeaderCell;
                style.BackColor = SystemColors.Control;
                style.CellValue = column.HeaderText ?? column.Name;
                style.ModifyStyle(column.Appearance.ColumnHeaderCell);
            }
            else if (cellType == GridTableCellType.RecordFieldCell)
            {
                style.CellType = GridCellTypeName.TextBox;
                style.ReadOnly = column.ReadOnly;
                style.CellValue = record.GetValue(column.MappingName);
                style.ModifyStyle(column.Appearance.AnyRecordFieldCell);
            }
            else
            {
                style.CellType = GridCellTypeName.Header;
                style.BackColor = SystemColors.Control;
            }
            style.Font.Facename = tableControl.GroupingControl.Font.Name;
            style.Font.Size = tableControl.GroupingControl.Font.Size;
            style.TextColor = tableControl.GroupingControl.ForeColor;
            tableControl.GroupingControl.RaiseQueryCellStyleInfo(style);
            return style;
        }

        /// <summary>Saves an edited value into the field of the cell's record.</summary>
        public override void SetCellValue(int rowIndex, int colIndex, object value)
        {
            GridTableCellStyleInfoIdentity identity = this[rowIndex, colIndex].TableCellIdentity;
            Record record = Element.GetRecord(identity.DisplayElement);
            if (record != null && identity.Column != null && identity.TableCellType == GridTableCellType.RecordFieldCell)
            {
                record.SetValue(identity.Column.MappingName, value);
            }
        }

        internal int GetColWidth(int colIndex)
        {
            GridTableOptionsStyleInfo options = tableControl.GroupingControl.TableOptions;
            if (colIndex == 0)
            {
                return (options.ShowRowHeader ? options.RowHeaderWidth : 0) + (options.ShowTableIndent ? options.IndentWidth : 0);
            }
            List<GridColumnDescriptor> columns = ShownColumns(tableControl.Table);
            return colIndex <= columns.Count && columns[colIndex - 1].Width >= 0 ? columns[colIndex - 1].Width : ColWidths.DefaultSize;
        }

        private static List<GridColumnDescriptor> ShownColumns(Table table)
        {
            GridTableDescriptor descriptor = table.TableDescriptor as GridTableDescriptor;
            return descriptor == null ? new List<GridColumnDescriptor>() : descriptor.GetShownColumns(table.SourceList);
        }
    }
}
