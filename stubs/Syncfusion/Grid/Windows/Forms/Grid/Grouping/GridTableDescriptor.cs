// Stand-in for the Syncfusion grouping grid: the table descriptor with its columns, visible columns and
// options, and the grid's table of records with the rows it displays.
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    /// <summary>A column: the field it maps, its header, width, read-only state and cell styles.</summary>
    public class GridColumnDescriptor
    {
        private string mappingName;

        public GridColumnDescriptor()
        {
            Appearance = new GridColumnDescriptorAppearance();
        }

        public GridColumnDescriptor(string name) : this()
        {
            Name = name;
        }

        public string Name { get; set; }

        public string MappingName
        {
            get { return mappingName ?? Name; }
            set { mappingName = value; }
        }

        public string HeaderText { get; set; }

        public bool ReadOnly { get; set; }

        public int Width { get; set; } = -1;

        public GridColumnDescriptorAppearance Appearance { get; }
    }

    /// <summary>The styles a column gives its header cell and its record cells.</summary>
    public class GridColumnDescriptorAppearance
    {
        public GridTableCellStyleInfo AnyRecordFieldCell { get; } = new GridTableCellStyleInfo();

        public GridTableCellStyleInfo ColumnHeaderCell { get; } = new GridTableCellStyleInfo();
    }

    public class GridColumnDescriptorCollection : IEnumerable
    {
        private readonly List<GridColumnDescriptor> items = new List<GridColumnDescriptor>();

        public int Count { get { return items.Count; } }

        public GridColumnDescriptor this[int index] { get { return items[index]; } }

        public GridColumnDescriptor this[string name] { get { return items.Find(c => c.Name == name); } }

        public void Add(GridColumnDescriptor column)
        {
            items.Add(column);
        }

        public void Add(string name)
        {
            items.Add(new GridColumnDescriptor(name));
        }

        public void Clear()
        {
            items.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    /// <summary>A column that is shown, by name.</summary>
    public class GridVisibleColumnDescriptor
    {
        public GridVisibleColumnDescriptor(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>The columns that are shown, in display order.</summary>
    public class GridVisibleColumnDescriptorCollection : IEnumerable
    {
        private readonly List<GridVisibleColumnDescriptor> items = new List<GridVisibleColumnDescriptor>();

        public int Count { get { return items.Count; } }

        public GridVisibleColumnDescriptor this[int index] { get { return items[index]; } }

        public GridVisibleColumnDescriptor this[string name] { get { return items.Find(c => c.Name == name); } }

        public void Add(string name)
        {
            items.Add(new GridVisibleColumnDescriptor(name));
        }

        public void Insert(int index, string name)
        {
            items.Insert(index, new GridVisibleColumnDescriptor(name));
        }

        public void Remove(string name)
        {
            items.RemoveAll(c => c.Name == name);
        }

        public bool Contains(string name)
        {
            return IndexOf(name) >= 0;
        }

        public int IndexOf(string name)
        {
            return items.FindIndex(c => c.Name == name);
        }

        public void Clear()
        {
            items.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return items.ToArray().GetEnumerator();
        }
    }

    /// <summary>Options of a table: row header, indent, selection and sorting.</summary>
    public class GridTableOptionsStyleInfo
    {
        public bool ShowTableIndent { get; set; }

        public int IndentWidth { get; set; } = 16;

        public bool ShowRowHeader { get; set; } = true;

        public int RowHeaderWidth { get; set; } = 16;

        public bool AllowSortColumns { get; set; } = true;

        public SelectionMode ListBoxSelectionMode { get; set; } = SelectionMode.One;
    }

    public class GridTableDescriptor : TableDescriptor
    {
        public GridColumnDescriptorCollection Columns { get; } = new GridColumnDescriptorCollection();

        public GridVisibleColumnDescriptorCollection VisibleColumns { get; } = new GridVisibleColumnDescriptorCollection();

        /// <summary>The columns shown: the visible columns, else every column, else every field of the source.</summary>
        internal List<GridColumnDescriptor> GetShownColumns(object sourceList)
        {
            List<GridColumnDescriptor> shown = new List<GridColumnDescriptor>();
            if (VisibleColumns.Count > 0)
            {
                foreach (GridVisibleColumnDescriptor visible in VisibleColumns)
                {
                    shown.Add(Columns[visible.Name] ?? GetFieldColumn(visible.Name));
                }
            }
            else if (Columns.Count > 0)
            {
                foreach (GridColumnDescriptor column in Columns)
                {
                    shown.Add(column);
                }
            }
            else
            {
                DataTable table = sourceList is DataView ? ((DataView)sourceList).Table : sourceList as DataTable;
                if (table != null)
                {
                    foreach (DataColumn column in table.Columns)
                    {
                        shown.Add(GetFieldColumn(column.ColumnName));
                    }
                }
            }
            return shown;
        }

        private readonly Dictionary<string, GridColumnDescriptor> fieldColumns = new Dictionary<string, GridColumnDescriptor>();

        private GridColumnDescriptor GetFieldColumn(string name)
        {
            GridColumnDescriptor column;
            if (!fieldColumns.TryGetValue(name, out column))
            {
                column = new GridColumnDescriptor(name);
                fieldColumns.Add(name, column);
            }
            return column;
        }
    }

    /// <summary>A record of the grouping grid.</summary>
    public class GridRecord : Record
    {
        public GridRecord(Table parentTable, object source, int sourceIndex) : base(parentTable, source, sourceIndex)
        {
        }
    }

    /// <summary>The displayed row of a record.</summary>
    public class GridRecordRow : Element
    {
        private readonly Record record;

        public GridRecordRow(Record record) : base(record.ParentTable)
        {
            this.record = record;
        }

        public override Record ParentRecord
        {
            get { return record; }
        }
    }

    /// <summary>The displayed row of column headers of a table.</summary>
    public class GridColumnHeaderRow : Element
    {
        public GridColumnHeaderRow(Table table) : base(table)
        {
        }
    }

    /// <summary>The grid's table: its records and the rows it displays (column headers, records and,
    /// under expanded records, the records of their nested tables).</summary>
    public class GridTable : Table
    {
        private List<Element> displayElements;

        public GridTable(GridTableDescriptor tableDescriptor) : base(tableDescriptor)
        {
            Changed += (sender, e) => displayElements = null;
        }

        public new GridTableDescriptor TableDescriptor
        {
            get { return (GridTableDescriptor)base.TableDescriptor; }
        }

        /// <summary>
        /// This stub lists only the column header row followed by record rows. Records of the
        /// nested tables under an expanded record come right after that record, with no header rows
        /// of their own. The Syncfusion table also yields caption, group and summary elements, so
        /// an index into this list need not match the row index the library would give for the same
        /// record.
        /// </summary>
        public IList<Element> DisplayElements
        {
            get
            {
                if (displayElements == null)
                {
                    List<Element> elements = new List<Element>();
                    elements.Add(new GridColumnHeaderRow(this));
                    AddRecords(elements, FilteredRecords);
                    displayElements = elements;
                }
                return displayElements.AsReadOnly();
            }
        }

        public IList<Element> Elements
        {
            get { return DisplayElements; }
        }

        /// <summary>The element of the current cell; setting null leaves the current cell.</summary>
        public Element CurrentElement
        {
            get
            {
                GridTableControl control = TableControl;
                if (control != null && control.CurrentCell.HasCurrentCell && control.CurrentCell.RowIndex < DisplayElements.Count)
                {
                    return DisplayElements[control.CurrentCell.RowIndex];
                }
                return null;
            }
            set
            {
                GridTableControl control = TableControl;
                if (control != null)
                {
                    int index = value == null ? -1 : DisplayElements.IndexOf(value);
                    if (index > 0)
                    {
                        control.CurrentCell.MoveTo(index, 1);
                    }
                    else
                    {
                        control.CurrentCell.Deactivate();
                    }
                }
            }
        }

        internal GridTableControl TableControl { get; set; }

        protected override Record CreateRecord(object source, int sourceIndex)
        {
            return new GridRecord(this, source, sourceIndex);
        }

        protected override Table CreateChildTable(string name)
        {
            return CreateChildTable(new GridTableDescriptor { Name = name });
        }

        protected override Table CreateChildTable(TableDescriptor descriptor)
        {
            return new GridTable(descriptor as GridTableDescriptor ?? new GridTableDescriptor { Name = descriptor.Name });
        }

        private static void AddRecords(List<Element> elements, IList<Record> records)
        {
            foreach (Record record in records)
            {
                elements.Add(new GridRecordRow(record));
                if (record.IsExpanded)
                {
                    foreach (NestedTable nested in record.NestedTables)
                    {
                        AddRecords(elements, nested.Records);
                    }
                }
            }
        }
    }
}
