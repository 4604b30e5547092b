// Stand-in for the Silver.UI toolbox (a modified copy that no package serves): one item of a tab, with its
// caption, images and the object that dragging it onto another control carries.
namespace Silver.UI
{
    public class ToolBoxItem
    {
        public ToolBoxItem(string caption, int imageIndex, bool enabled)
        {
            Caption = caption;
            ImageIndex = imageIndex;
            LargeImageIndex = -1;
            Enabled = enabled;
        }

        public string Caption { get; set; }

        public int ImageIndex { get; set; }

        public int LargeImageIndex { get; set; }

        public bool Enabled { get; set; }

        /// <summary>Set by the callers on items that stand for shapes already in the diagram.</summary>
        public bool MouseDown { get; set; }

        public object Object { get; set; }
    }
}
