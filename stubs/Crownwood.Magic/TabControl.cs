// Stand-in for the Crownwood Magic tab control (no package serves the library), on the Windows Forms tab control.
// With ShowClose each tab draws a close mark; clicking it selects that tab and raises ClosePressed, and the
// owner closes the selected tab.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.Magic.Controls
{
    public class TabControl : System.Windows.Forms.TabControl
    {
        private const int CloseMarkSize = 8;
        private bool showClose;

        public event EventHandler ClosePressed;

        /// <summary>Kept for the designer: the page area is drawn by Windows Forms.</summary>
        public bool IDEPixelArea { get; set; }

        public bool PositionTop
        {
            get { return Alignment == TabAlignment.Top; }
            set { Alignment = value ? TabAlignment.Top : TabAlignment.Bottom; }
        }

        public bool ShowClose
        {
            get { return showClose; }
            set
            {
                showClose = value;
                DrawMode = value ? TabDrawMode.OwnerDrawFixed : TabDrawMode.Normal;
                Padding = new Point(value ? 12 + CloseMarkSize : 6, 3);
                Invalidate();
            }
        }

        private Rectangle CloseMark(int index)
        {
            Rectangle tab = GetTabRect(index);
            return new Rectangle(tab.Right - CloseMarkSize - 5, tab.Top + (tab.Height - CloseMarkSize) / 2, CloseMarkSize, CloseMarkSize);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Rectangle tab = GetTabRect(e.Index);
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, new Rectangle(tab.Left + 4, tab.Top, tab.Width - CloseMarkSize - 9, tab.Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            Rectangle mark = CloseMark(e.Index);
            e.Graphics.DrawLine(SystemPens.ControlText, mark.Left, mark.Top, mark.Right, mark.Bottom);
            e.Graphics.DrawLine(SystemPens.ControlText, mark.Left, mark.Bottom, mark.Right, mark.Top);
            base.OnDrawItem(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!showClose || e.Button != MouseButtons.Left)
            {
                return;
            }
            for (int i = 0; i < TabCount; i++)
            {
                if (CloseMark(i).Contains(e.Location))
                {
                    SelectedIndex = i;
                    if (ClosePressed != null)
                    {
                        ClosePressed(this, EventArgs.Empty);
                    }
                    return;
                }
            }
        }
    }
}
