// Stand-in for the Silver.UI toolbox (a modified copy that no package serves): a tab of the toolbox, the
// items it holds and the one selected in it.
using System.Collections.Generic;

namespace Silver.UI
{
    public class ToolBoxTabTeSys
    {
        private readonly List<ToolBoxItem> items = new List<ToolBoxItem>();

        public ToolBoxTabTeSys(string caption, int imageIndex)
        {
            Caption = caption;
            ImageIndex = imageIndex;
        }

        public string Caption { get; set; }

        public int ImageIndex { get; set; }

        public ViewMode View { get; set; }

        public bool ShowOnlyOneItemPerRow { get; set; }

        public ToolBoxItem SelectedItem { get; set; }

        public int ItemCount
        {
            get { return items.Count; }
        }

        public ToolBoxItem this[int index]
        {
            get { return items[index]; }
        }

        internal ToolBoxTeSys Owner { get; set; }

        internal IList<ToolBoxItem> Items
        {
            get { return items; }
        }

        public void AddItem(ToolBoxItem item)
        {
            items.Add(item);
            Changed();
        }

        public bool Contains(ToolBoxItem item)
        {
            return items.Contains(item);
        }

        public void DeleteItem(int index)
        {
            if (items[index] == SelectedItem)
            {
                SelectedItem = null;
            }
            items.RemoveAt(index);
            Changed();
        }

        public void DeleteAllItems()
        {
            items.Clear();
            SelectedItem = null;
            Changed();
        }

        private void Changed()
        {
            if (Owner != null)
            {
                Owner.LayoutItems();
            }
        }
    }
}
