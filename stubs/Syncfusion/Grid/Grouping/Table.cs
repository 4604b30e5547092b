// Stand-in for the Syncfusion grouping engine: a table of records over a DataTable or list, sorted and
// filtered by its table descriptor, with the elements (records and nested tables) that the grid shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace Syncfusion.Grouping
{
    /// <summary>Anything the table shows: a record, a row of a record, a nested table, a header.</summary>
    public abstract class Element
    {
        protected Element(Table parentTable)
        {
            ParentTable = parentTable;
        }

        public Table ParentTable { get; }

        public TableDescriptor ParentTableDescriptor
        {
            get { return ParentTable == null ? null : ParentTable.TableDescriptor; }
        }

        /// <summary>The record this element belongs to, or null.</summary>
        public virtual Record ParentRecord
        {
            get { return null; }
        }

        public static bool IsRecord(Element element)
        {
            return element != null && element.ParentRecord != null;
        }

        public static Record GetRecord(Element element)
        {
            return element == null ? null : element.ParentRecord;
        }
    }

    /// <summary>One row of the source list.</summary>
    public class Record : Element
    {
        private bool isExpanded;

        public Record(Table parentTable, object source, int sourceIndex) : base(parentTable)
        {
            Source = source;
            SourceIndex = sourceIndex;
        }

        public object Source { get; }

        public int SourceIndex { get; internal set; }

        public override Record ParentRecord
        {
            get { return this; }
        }

        /// <summary>The values of the primary key columns of the source row.</summary>
        public object[] PrimaryKeys
        {
            get
            {
                DataRow row = Source as DataRow;
                if (row == null || row.RowState == DataRowState.Detached || row.RowState == DataRowState.Deleted)
                {
                    return new object[0];
                }
                DataColumn[] keys = row.Table.PrimaryKey;
                object[] values = new object[keys.Length];
                for (int i = 0; i < keys.Length; i++)
                {
                    values[i] = row[keys[i]];
                }
                return values;
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (isExpanded != value)
                {
                    isExpanded = value;
                    ParentTable.OnChanged();
                }
            }
        }

        public bool HasNestedTables
        {
            get { return NestedTables.Count > 0; }
        }

        /// <summary>The child tables of this record, one per relation of the table descriptor.</summary>
        public IList<NestedTable> NestedTables
        {
            get { return ParentTable.GetNestedTables(this); }
        }

        public void SetExpanded(bool expanded, bool expandNestedTables, bool expandChildRecords)
        {
            IsExpanded = expanded;
            if (expandChildRecords)
            {
                foreach (NestedTable nested in NestedTables)
                {
                    foreach (Record record in nested.Records)
                    {
                        record.IsExpanded = expanded;
                    }
                }
            }
        }

        public object GetValue(string fieldName)
        {
            DataRow row = Source as DataRow;
            if (row != null)
            {
                if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached || !row.Table.Columns.Contains(fieldName))
                {
                    return null;
                }
                return row[fieldName];
            }
            PropertyDescriptor property = TypeDescriptor.GetProperties(Source)[fieldName];
            return property == null ? null : property.GetValue(Source);
        }

        public void SetValue(string fieldName, object value)
        {
            DataRow row = Source as DataRow;
            if (row != null)
            {
                row[fieldName] = value ?? DBNull.Value;
            }
            else
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(Source)[fieldName];
                if (property != null && !property.IsReadOnly)
                {
                    property.SetValue(Source, value);
                }
            }
            ParentTable.OnChanged();
        }
    }

    /// <summary>The records of a child table that belong to one parent record.</summary>
    public class NestedTable : Element
    {
        private readonly Record parent;

        public NestedTable(Table childTable, Record parent) : base(childTable)
        {
            this.parent = parent;
        }

        public IList<Record> Records
        {
            get { return ParentTable.GetChildRecords(parent); }
        }
    }

    /// <summary>A relation from the records of a table to the records of a child source list.</summary>
    public class RelationDescriptor
    {
        public string Name { get; set; }

        public string ChildTableName { get; set; }

        /// <summary>The field of the parent record whose value the child records hold.</summary>
        public string ParentKeyField { get; set; }

        /// <summary>The field of the child records that holds the parent's key.</summary>
        public string ChildKeyField { get; set; }

        /// <summary>The description of the child tables, with their own relations; a new one when not set.</summary>
        public TableDescriptor ChildTableDescriptor { get; set; }
    }

    /// <summary>The description of a table: its name, sorting, filters and relations.</summary>
    public class TableDescriptor
    {
        private SortColumnDescriptorCollection sortedColumns = new SortColumnDescriptorCollection();
        private RecordFilterDescriptorCollection recordFilters = new RecordFilterDescriptorCollection();

        public TableDescriptor()
        {
            sortedColumns.Changed += OnDescriptorChanged;
            recordFilters.Changed += OnDescriptorChanged;
            Relations = new List<RelationDescriptor>();
        }

        public event EventHandler Changed;

        public string Name { get; set; }

        public List<RelationDescriptor> Relations { get; }

        public SortColumnDescriptorCollection SortedColumns
        {
            get { return sortedColumns; }
            set
            {
                sortedColumns.Changed -= OnDescriptorChanged;
                sortedColumns = value ?? new SortColumnDescriptorCollection();
                sortedColumns.Changed += OnDescriptorChanged;
                OnDescriptorChanged(this, EventArgs.Empty);
            }
        }

        public RecordFilterDescriptorCollection RecordFilters
        {
            get { return recordFilters; }
            set
            {
                recordFilters.Changed -= OnDescriptorChanged;
                recordFilters = value ?? new RecordFilterDescriptorCollection();
                recordFilters.Changed += OnDescriptorChanged;
                OnDescriptorChanged(this, EventArgs.Empty);
            }
        }

        protected void OnDescriptorChanged(object sender, EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>The records of a source list, sorted, and those that pass the filters.</summary>
    public class Table
    {
        private readonly Dictionary<object, Record> recordsBySource = new Dictionary<object, Record>();
        private readonly Dictionary<string, Table> childTables = new Dictionary<string, Table>();
        private List<Record> records = new List<Record>();
        private List<Record> filteredRecords = new List<Record>();
        private bool dirty = true;
        private object sourceList;

        public Table(TableDescriptor tableDescriptor)
        {
            TableDescriptor = tableDescriptor;
            tableDescriptor.Changed += (sender, e) => OnChanged();
        }

        /// <summary>Raised when records, sorting, filters or expanded states change.</summary>
        public event EventHandler Changed;

        public TableDescriptor TableDescriptor { get; }

        /// <summary>The source lists that relations name, by name.</summary>
        public IDictionary SourceListSet { get; set; }

        public object SourceList
        {
            get { return sourceList; }
            set
            {
                DataTable oldTable = GetDataTable(sourceList);
                if (oldTable != null)
                {
                    oldTable.RowChanged -= OnSourceRowChanged;
                    oldTable.RowDeleted -= OnSourceRowChanged;
                    oldTable.TableCleared -= OnSourceTableCleared;
                }
                sourceList = value;
                recordsBySource.Clear();
                foreach (Table child in childTables.Values)
                {
                    child.SourceList = null;
                }
                childTables.Clear();
                DataTable newTable = GetDataTable(sourceList);
                if (newTable != null)
                {
                    newTable.RowChanged += OnSourceRowChanged;
                    newTable.RowDeleted += OnSourceRowChanged;
                    newTable.TableCleared += OnSourceTableCleared;
                    if (string.IsNullOrEmpty(TableDescriptor.Name))
                    {
                        TableDescriptor.Name = newTable.TableName;
                    }
                }
                OnChanged();
            }
        }

        /// <summary>All records in sort order.</summary>
        public IList<Record> Records
        {
            get { EnsureRecords(); return records.AsReadOnly(); }
        }

        /// <summary>The records that pass the filters, in sort order.</summary>
        public IList<Record> FilteredRecords
        {
            get { EnsureRecords(); return filteredRecords.AsReadOnly(); }
        }

        public void ExpandAllRecords()
        {
            SetAllExpanded(true);
        }

        public void CollapseAllRecords()
        {
            SetAllExpanded(false);
        }

        protected virtual Record CreateRecord(object source, int sourceIndex)
        {
            return new Record(this, source, sourceIndex);
        }

        protected virtual Table CreateChildTable(string name)
        {
            return CreateChildTable(new TableDescriptor { Name = name });
        }

        protected virtual Table CreateChildTable(TableDescriptor descriptor)
        {
            return new Table(descriptor);
        }

        /// <summary>Marks the records as out of date and raises Changed.</summary>
        public void OnChanged()
        {
            dirty = true;
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        internal IList<NestedTable> GetNestedTables(Record record)
        {
            List<NestedTable> nested = new List<NestedTable>();
            foreach (RelationDescriptor relation in TableDescriptor.Relations)
            {
                Table child = GetChildTable(relation);
                if (child != null && child.GetChildRecords(record).Count > 0)
                {
                    nested.Add(new NestedTable(child, record));
                }
            }
            return nested;
        }

        internal IList<Record> GetChildRecords(Record parent)
        {
            List<Record> children = new List<Record>();
            if (ParentRelation != null)
            {
                object key = parent.GetValue(ParentRelation.ParentKeyField);
                foreach (Record record in FilteredRecords)
                {
                    if (Equals(Convert.ToString(record.GetValue(ParentRelation.ChildKeyField)), Convert.ToString(key)))
                    {
                        children.Add(record);
                    }
                }
            }
            return children;
        }

        internal RelationDescriptor ParentRelation { get; private set; }

        private Table GetChildTable(RelationDescriptor relation)
        {
            Table child;
            if (!childTables.TryGetValue(relation.Name, out child))
            {
                if (SourceListSet == null || !SourceListSet.Contains(relation.ChildTableName))
                {
                    return null;
                }
                child = relation.ChildTableDescriptor != null ? CreateChildTable(relation.ChildTableDescriptor) : CreateChildTable(relation.ChildTableName);
                child.ParentRelation = relation;
                child.SourceListSet = SourceListSet;
                child.SourceList = SourceListSet[relation.ChildTableName];
                child.Changed += (sender, e) => OnChanged();
                childTables.Add(relation.Name, child);
            }
            return child;
        }

        private void SetAllExpanded(bool expanded)
        {
            foreach (Record record in Records)
            {
                SetExpandedWithChildren(record, expanded);
            }
            OnChanged();
        }

        /// <summary>Expands or collapses a record and the records under it, through their own nested tables
        /// only: a child table can hold the records of every parent, and a table can nest in itself.</summary>
        private static void SetExpandedWithChildren(Record record, bool expanded)
        {
            record.SetExpanded(expanded, true, false);
            foreach (NestedTable nested in record.NestedTables)
            {
                foreach (Record child in nested.Records)
                {
                    SetExpandedWithChildren(child, expanded);
                }
            }
        }

        private void EnsureRecords()
        {
            if (!dirty)
            {
                return;
            }
            dirty = false;
            List<Record> list = new List<Record>();
            int index = 0;
            foreach (object source in GetSourceItems())
            {
                Record record;
                if (!recordsBySource.TryGetValue(source, out record))
                {
                    record = CreateRecord(source, index);
                    recordsBySource.Add(source, record);
                }
                record.SourceIndex = index++;
                list.Add(record);
            }
            list.Sort(TableDescriptor.SortedColumns.Compare);
            records = list;
            filteredRecords = list.FindAll(TableDescriptor.RecordFilters.Matches);
        }

        private IEnumerable GetSourceItems()
        {
            DataTable table = GetDataTable(sourceList);
            if (table != null)
            {
                List<object> rows = new List<object>();
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                    {
                        rows.Add(row);
                    }
                }
                return rows;
            }
            IList list = sourceList is IListSource ? ((IListSource)sourceList).GetList() : sourceList as IList;
            return list == null ? new object[0] : new ArrayList(list);
        }

        private static DataTable GetDataTable(object source)
        {
            if (source is DataView)
            {
                return ((DataView)source).Table;
            }
            return source as DataTable;
        }

        private void OnSourceRowChanged(object sender, DataRowChangeEventArgs e)
        {
            OnChanged();
        }

        private void OnSourceTableCleared(object sender, DataTableClearEventArgs e)
        {
            recordsBySource.Clear();
            OnChanged();
        }
    }
}
