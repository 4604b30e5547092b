using System.Collections.Generic;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// A column of the grid: its id, its header label and whether a search may target it. Two
    /// descriptors of the same column are equal, and a descriptor shows as its label.
    /// </summary>
    public class ColumnDescriptor
    {
        public ColumnDescriptor(string id, string label) : this(id, label, true)
        {
        }

        public ColumnDescriptor(string id, string label, bool searchable)
        {
            Id = id;
            Label = label;
            Searchable = searchable;
        }

        public string Id { get; private set; }

        public string Label { get; private set; }

        public bool Searchable { get; private set; }

        public override bool Equals(object obj)
        {
            ColumnDescriptor other = obj as ColumnDescriptor;
            return other != null && other.Id == Id && other.Label == Label && other.Searchable == Searchable;
        }

        public override int GetHashCode()
        {
            return (Id ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return Label;
        }
    }

    public class ColumnDescriptorCollection : List<ColumnDescriptor>
    {
    }
}
