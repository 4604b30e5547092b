// Stand-in for the Syncfusion grouping engine: record filters (a column name with compare conditions) and
// sort columns, as a table descriptor applies them to its records.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Syncfusion.Grouping
{
    public enum FilterCompareOperator { Equals, NotEquals, LessThan, LessThanOrEqualTo, GreaterThan, GreaterThanOrEqualTo, Like }

    /// <summary>One compare condition of a record filter.</summary>
    public class FilterCondition
    {
        public FilterCondition(FilterCompareOperator compareOperator, object compareValue)
        {
            CompareOperator = compareOperator;
            CompareValue = compareValue;
        }

        public FilterCompareOperator CompareOperator { get; set; }

        public object CompareValue { get; set; }

        public string CompareText
        {
            get { return CompareValue == null ? string.Empty : Convert.ToString(CompareValue, CultureInfo.InvariantCulture); }
        }

        /// <summary>Compares a field value with this condition, as text without case, or as numbers when both are.</summary>
        public bool Matches(object value)
        {
            string text = (value == null || value is DBNull) ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
            int compare = SortColumnDescriptor.CompareValues(text, CompareText);
            switch (CompareOperator)
            {
                case FilterCompareOperator.Equals: return compare == 0;
                case FilterCompareOperator.NotEquals: return compare != 0;
                case FilterCompareOperator.LessThan: return compare < 0;
                case FilterCompareOperator.LessThanOrEqualTo: return compare <= 0;
                case FilterCompareOperator.GreaterThan: return compare > 0;
                case FilterCompareOperator.GreaterThanOrEqualTo: return compare >= 0;
                // Like only strips '*' and '%' from the ends of the compare text and then looks
                // for the rest as a case-insensitive substring, so a wildcard inside the pattern
                // is matched as a literal character, unlike the grouping engine's Like, which
                // treats wildcards as patterns.
                default: return text.IndexOf(CompareText.Trim('*', '%'), StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }
    }

    public class FilterConditionCollection : List<FilterCondition>
    {
    }

    /// <summary>A filter on one field: a record passes when one of the conditions holds.</summary>
    public class RecordFilterDescriptor
    {
        public RecordFilterDescriptor(string name, params FilterCondition[] conditions)
        {
            Name = name;
            Conditions = new FilterConditionCollection();
            Conditions.AddRange(conditions);
        }

        public string Name { get; set; }

        public FilterConditionCollection Conditions { get; }

        public bool Matches(Record record)
        {
            object value = record.GetValue(Name);
            foreach (FilterCondition condition in Conditions)
            {
                if (condition.Matches(value))
                {
                    return true;
                }
            }
            return Conditions.Count == 0;
        }
    }

    /// <summary>The filters of a table; a record is shown when it passes all of them.</summary>
    public class RecordFilterDescriptorCollection : IEnumerable
    {
        private readonly List<RecordFilterDescriptor> items = new List<RecordFilterDescriptor>();

        public event EventHandler Changed;

        public int Count { get { return items.Count; } }

        public RecordFilterDescriptor this[int index] { get { return items[index]; } }

        public void Add(RecordFilterDescriptor filter)
        {
            items.Add(filter);
            OnChanged();
        }

        public void Add(string name, FilterCompareOperator compareOperator, object compareValue)
        {
            Add(new RecordFilterDescriptor(name, new FilterCondition(compareOperator, compareValue)));
        }

        public bool Contains(string name)
        {
            return items.Exists(f => f.Name == name);
        }

        public void Remove(string name)
        {
            int index = items.FindIndex(f => f.Name == name);
            if (index >= 0)
            {
                items.RemoveAt(index);
                OnChanged();
            }
        }

        public void Remove(RecordFilterDescriptor filter)
        {
            if (items.Remove(filter))
            {
                OnChanged();
            }
        }

        public void Clear()
        {
            items.Clear();
            OnChanged();
        }

        public bool Matches(Record record)
        {
            return items.TrueForAll(f => f.Matches(record));
        }

        public IEnumerator GetEnumerator()
        {
            return items.ToArray().GetEnumerator();
        }

        private void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>A field the records are sorted by.</summary>
    public class SortColumnDescriptor
    {
        public SortColumnDescriptor(string name)
        {
            Name = name;
        }

        public SortColumnDescriptor(string name, ListSortDirection sortDirection)
        {
            Name = name;
            this.sortDirection = sortDirection;
        }

        public string Name { get; set; }

        /// <summary>Compares the field values in place of CompareValues, when set.</summary>
        public IComparer Comparer { get; set; }

        private ListSortDirection sortDirection;

        internal SortColumnDescriptorCollection Owner { get; set; }

        public ListSortDirection SortDirection
        {
            get { return sortDirection; }
            set
            {
                sortDirection = value;
                if (Owner != null)
                {
                    Owner.OnChanged();
                }
            }
        }

        /// <summary>Compares two values as numbers when both are, else as text without case.</summary>
        public static int CompareValues(object x, object y)
        {
            string a = (x == null || x is DBNull) ? string.Empty : Convert.ToString(x, CultureInfo.InvariantCulture);
            string b = (y == null || y is DBNull) ? string.Empty : Convert.ToString(y, CultureInfo.InvariantCulture);
            double da, db;
            if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out da) &&
                double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out db))
            {
                return da.CompareTo(db);
            }
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>The sort fields of a table, the first one first.</summary>
    public class SortColumnDescriptorCollection : IEnumerable
    {
        private readonly List<SortColumnDescriptor> items = new List<SortColumnDescriptor>();

        public event EventHandler Changed;

        public int Count { get { return items.Count; } }

        public SortColumnDescriptor this[int index] { get { return items[index]; } }

        public SortColumnDescriptor this[string name] { get { return items.Find(s => s.Name == name); } }

        public void Add(string name)
        {
            Add(new SortColumnDescriptor(name));
        }

        public void Add(string name, ListSortDirection sortDirection)
        {
            Add(new SortColumnDescriptor(name, sortDirection));
        }

        public void Add(SortColumnDescriptor descriptor)
        {
            descriptor.Owner = this;
            items.Add(descriptor);
            OnChanged();
        }

        public bool Contains(string name)
        {
            return items.Exists(s => s.Name == name);
        }

        public void Remove(string name)
        {
            if (items.RemoveAll(s => s.Name == name) > 0)
            {
                OnChanged();
            }
        }

        public void Clear()
        {
            items.Clear();
            OnChanged();
        }

        /// <summary>Compares two records field by field in sort order.</summary>
        public int Compare(Record x, Record y)
        {
            foreach (SortColumnDescriptor sort in items)
            {
                int result = sort.Comparer != null ? sort.Comparer.Compare(x.GetValue(sort.Name), y.GetValue(sort.Name)) : SortColumnDescriptor.CompareValues(x.GetValue(sort.Name), y.GetValue(sort.Name));
                if (result != 0)
                {
                    return sort.SortDirection == ListSortDirection.Ascending ? result : -result;
                }
            }
            return x.SourceIndex.CompareTo(y.SourceIndex);
        }

        public IEnumerator GetEnumerator()
        {
            return items.ToArray().GetEnumerator();
        }

        internal void OnChanged()
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }
}
