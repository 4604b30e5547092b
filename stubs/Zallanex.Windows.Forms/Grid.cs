// Stand-in for the in-house Zallanex.Windows.Forms library's Grid (the library is not in the tree and no package
// serves it): a panel that holds controls and draws its border and the lines of Rows x Columns cells.
using System.Drawing;
using System.Windows.Forms;

namespace Zallanex.Windows.Forms
{
    public class Grid : Panel
    {
        private bool border;
        private int columns;
        private int rows;
        private Color gridColor = SystemColors.ControlDark;
        private float gridLineWidth = 1F;

        public Grid()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public bool Border
        {
            get { return border; }
            set { border = value; Invalidate(); }
        }

        public int Columns
        {
            get { return columns; }
            set { columns = value; Invalidate(); }
        }

        public int Rows
        {
            get { return rows; }
            set { rows = value; Invalidate(); }
        }

        public Color GridColor
        {
            get { return gridColor; }
            set { gridColor = value; Invalidate(); }
        }

        public float GridLineWidth
        {
            get { return gridLineWidth; }
            set { gridLineWidth = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle area = ClientRectangle;
            using (Pen pen = new Pen(gridColor, gridLineWidth))
            {
                for (int column = 1; column < columns; column++)
                {
                    int x = area.Width * column / columns;
                    e.Graphics.DrawLine(pen, x, 0, x, area.Height);
                }
                for (int row = 1; row < rows; row++)
                {
                    int y = area.Height * row / rows;
                    e.Graphics.DrawLine(pen, 0, y, area.Width, y);
                }
            }
            if (border)
            {
                ControlPaint.DrawBorder(e.Graphics, area, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
        }
    }
}
