// Stand-in for the Silver.UI toolbox (a modified copy that no package serves), on plain Windows Forms: tabs
// stacked as headers, the selected tab's items shown below its header, an item selected by a click and dragged
// out with the object that it carries.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Silver.UI
{
    public class ToolBoxTeSys : ScrollableControl
    {
        private readonly List<ToolBoxTabTeSys> tabs = new List<ToolBoxTabTeSys>();
        private readonly List<Rectangle> headers = new List<Rectangle>();
        private readonly Dictionary<ToolBoxItem, Rectangle> itemAreas = new Dictionary<ToolBoxItem, Rectangle>();
        private readonly ToolTip toolTip = new ToolTip();
        private int selectedTabIndex = -1;
        private ToolBoxItem hoverItem;
        private ToolBoxItem pressedItem;
        private Point pressedAt;

        public ToolBoxTeSys()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            AutoScroll = true;
            TabHeight = 18;
            ItemSpacing = 2;
            TabSpacing = 1;
            SmallItemSize = new Size(32, 32);
            LargeItemSize = new Size(64, 64);
            ItemNormalColor = SystemColors.Control;
            ItemHoverColor = SystemColors.ControlLight;
            ItemSelectedColor = Color.White;
            ItemNormalTextColor = ItemHoverTextColor = ItemSelectedTextColor = SystemColors.ControlText;
            TabNormalTextColor = TabHoverTextColor = TabSelectedTextColor = SystemColors.ControlText;
        }

        public ImageList LargeImageList { get; set; }
        public ImageList SmallImageList { get; set; }
        public Size LargeItemSize { get; set; }
        public Size SmallItemSize { get; set; }
        public int TabHeight { get; set; }
        public int TabSpacing { get; set; }
        public int ItemSpacing { get; set; }
        public bool ShowOnlyOneItemPerRow { get; set; }
        public Color ItemNormalColor { get; set; }
        public Color ItemHoverColor { get; set; }
        public Color ItemSelectedColor { get; set; }
        public Color ItemNormalTextColor { get; set; }
        public Color ItemHoverTextColor { get; set; }
        public Color ItemSelectedTextColor { get; set; }
        public Color TabNormalTextColor { get; set; }
        public Color TabHoverTextColor { get; set; }
        public Color TabSelectedTextColor { get; set; }

        // Kept for the designer: items are drawn in the colours above, are neither renamed nor swapped, and the
        // list scrolls with the control's scroll bar.
        public bool AllowSwappingByDragDrop { get; set; }
        public int InitialScrollDelay { get; set; }
        public Color ItemBackgroundColor { get; set; }
        public Color ItemBorderColor { get; set; }
        public int ItemHeight { get; set; }
        public int LayoutDelay { get; set; }
        public int ScrollDelay { get; set; }
        public bool SelectAllTextWhileRenaming { get; set; }
        public bool UseItemColorInRename { get; set; }

        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            set
            {
                selectedTabIndex = value;
                LayoutItems();
            }
        }

        public void AddTab(ToolBoxTabTeSys tab)
        {
            tab.Owner = this;
            tabs.Add(tab);
            if (selectedTabIndex < 0)
            {
                selectedTabIndex = tabs.Count - 1;
            }
            LayoutItems();
        }

        /// <summary>Removes every tab; with redraw set the toolbox is drawn again at once.</summary>
        public void DeleteAllTabs(bool redraw)
        {
            foreach (ToolBoxTabTeSys tab in tabs)
            {
                tab.Owner = null;
            }
            tabs.Clear();
            selectedTabIndex = -1;
            LayoutItems();
            if (redraw)
            {
                Update();
            }
        }

        internal void LayoutItems()
        {
            headers.Clear();
            itemAreas.Clear();
            int width = ClientSize.Width;
            int y = 0;
            for (int i = 0; i < tabs.Count; i++)
            {
                headers.Add(new Rectangle(0, y, width, TabHeight));
                y += TabHeight + TabSpacing;
                if (i != selectedTabIndex)
                {
                    continue;
                }
                ToolBoxTabTeSys tab = tabs[i];
                bool onePerRow = tab.ShowOnlyOneItemPerRow || ShowOnlyOneItemPerRow;
                Size cell = new Size(onePerRow ? width - 2 * ItemSpacing : SmallItemSize.Width, SmallItemSize.Height);
                int x = ItemSpacing;
                foreach (ToolBoxItem item in tab.Items)
                {
                    if (x > ItemSpacing && x + cell.Width > width)
                    {
                        x = ItemSpacing;
                        y += cell.Height + ItemSpacing;
                    }
                    itemAreas[item] = new Rectangle(new Point(x, y + ItemSpacing), cell);
                    x += cell.Width + ItemSpacing;
                }
                if (tab.Items.Count > 0)
                {
                    y += cell.Height + 2 * ItemSpacing;
                }
            }
            AutoScrollMinSize = new Size(0, y);
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutItems();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            for (int i = 0; i < tabs.Count; i++)
            {
                ControlPaint.DrawButton(g, headers[i], ButtonState.Normal);
                TextRenderer.DrawText(g, tabs[i].Caption, Font, headers[i], i == selectedTabIndex ? TabSelectedTextColor : TabNormalTextColor);
            }
            if (selectedTabIndex < 0 || selectedTabIndex >= tabs.Count)
            {
                return;
            }
            ToolBoxTabTeSys tab = tabs[selectedTabIndex];
            foreach (ToolBoxItem item in tab.Items)
            {
                Rectangle area = itemAreas[item];
                bool selected = item == tab.SelectedItem;
                using (Brush back = new SolidBrush(selected ? ItemSelectedColor : item == hoverItem ? ItemHoverColor : ItemNormalColor))
                {
                    g.FillRectangle(back, area);
                }
                if (selected || item == hoverItem)
                {
                    ControlPaint.DrawBorder(g, area, SystemColors.Highlight, ButtonBorderStyle.Solid);
                }
                Image image = ImageOf(item);
                Rectangle imageArea = new Rectangle(area.Location, SmallItemSize);
                if (image != null)
                {
                    g.DrawImage(image, imageArea);
                }
                if (area.Width > SmallItemSize.Width)
                {
                    Rectangle textArea = new Rectangle(imageArea.Right + ItemSpacing, area.Top, area.Width - imageArea.Width - ItemSpacing, area.Height);
                    TextRenderer.DrawText(g, item.Caption, Font, textArea, selected ? ItemSelectedTextColor : item == hoverItem ? ItemHoverTextColor : ItemNormalTextColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                }
            }
        }

        private Image ImageOf(ToolBoxItem item)
        {
            if (LargeImageList != null && item.LargeImageIndex >= 0 && item.LargeImageIndex < LargeImageList.Images.Count)
            {
                return LargeImageList.Images[item.LargeImageIndex];
            }
            if (SmallImageList != null && item.ImageIndex >= 0 && item.ImageIndex < SmallImageList.Images.Count)
            {
                return SmallImageList.Images[item.ImageIndex];
            }
            return null;
        }

        private ToolBoxItem ItemAt(Point location)
        {
            foreach (KeyValuePair<ToolBoxItem, Rectangle> pair in itemAreas)
            {
                if (pair.Value.Contains(location))
                {
                    return pair.Key;
                }
            }
            return null;
        }

        private Point ContentPoint(Point location)
        {
            return new Point(location.X - AutoScrollPosition.X, location.Y - AutoScrollPosition.Y);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            Point at = ContentPoint(e.Location);
            for (int i = 0; i < headers.Count; i++)
            {
                if (headers[i].Contains(at))
                {
                    SelectedTabIndex = i;
                    return;
                }
            }
            pressedItem = ItemAt(at);
            pressedAt = e.Location;
            if (pressedItem != null && pressedItem.Enabled)
            {
                tabs[selectedTabIndex].SelectedItem = pressedItem;
                Invalidate();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left && pressedItem != null && pressedItem.Enabled && pressedItem.Object != null)
            {
                Size drag = SystemInformation.DragSize;
                if (Math.Abs(e.X - pressedAt.X) > drag.Width || Math.Abs(e.Y - pressedAt.Y) > drag.Height)
                {
                    ToolBoxItem dragged = pressedItem;
                    pressedItem = null;
                    DoDragDrop(dragged.Object, DragDropEffects.Copy | DragDropEffects.Move);
                }
                return;
            }
            ToolBoxItem hover = ItemAt(ContentPoint(e.Location));
            if (hover != hoverItem)
            {
                hoverItem = hover;
                toolTip.SetToolTip(this, hover == null ? null : hover.Caption);
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            pressedItem = null;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hoverItem = null;
            Invalidate();
        }
    }
}
