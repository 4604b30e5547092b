// Stand-in for the GongSolutions.Shell library (no package serves it): the list of a file dialog's filters;
// the chosen one sets which files its ShellView shows.
using System;
using System.Windows.Forms;

namespace GongSolutions.Shell
{
    public class FileFilterComboBox : ComboBox
    {
        private string filterItems = string.Empty;

        public FileFilterComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public ShellView ShellView { get; set; }

        public string FilterItems
        {
            get { return filterItems; }
            set
            {
                filterItems = value ?? string.Empty;
                Items.Clear();
                Items.AddRange(FilterItem.ParseFilterString(filterItems));
                if (Items.Count > 0)
                {
                    SelectedIndex = 0;
                }
            }
        }

        /// <summary>The patterns in force: those of the chosen entry, or patterns typed in the file name box.</summary>
        public string Filter
        {
            get { return ShellView != null ? ShellView.Filter : SelectedItem is FilterItem ? ((FilterItem)SelectedItem).Filter : "*.*"; }
            set
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if (((FilterItem)Items[i]).Filter == value)
                    {
                        SelectedIndex = i;
                        return;
                    }
                }
                if (ShellView != null)
                {
                    ShellView.Filter = value;
                }
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (ShellView != null && SelectedItem is FilterItem)
            {
                ShellView.Filter = ((FilterItem)SelectedItem).Filter;
            }
        }
    }
}
