// Stand-in for the GongSolutions.Shell library (no package serves it): one entry of a file dialog filter, a
// caption and its patterns, read from a filter string such as "Text Files (*.txt)|*.txt|All Files (*.*)|*.*".
using System.Collections.Generic;

namespace GongSolutions.Shell
{
    public class FilterItem
    {
        public FilterItem(string caption, string filter)
        {
            Caption = caption;
            Filter = filter;
        }

        public string Caption { get; private set; }

        public string Filter { get; private set; }

        public override string ToString()
        {
            return Caption;
        }

        /// <summary>Reads caption|patterns pairs; a last entry alone, such as "*.*", is its own caption.</summary>
        public static FilterItem[] ParseFilterString(string filterString)
        {
            List<FilterItem> items = new List<FilterItem>();
            if (string.IsNullOrEmpty(filterString))
            {
                return items.ToArray();
            }
            string[] parts = filterString.Split('|');
            for (int i = 0; i < parts.Length; i += 2)
            {
                items.Add(new FilterItem(parts[i], (i + 1 < parts.Length ? parts[i + 1] : parts[i]).Trim()));
            }
            return items.ToArray();
        }
    }
}
